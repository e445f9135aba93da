/*
 * Plays the intro animation through its "Start" trigger; LoadNewScene replaces the current scene
 * with "MainScene".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroPopup : MonoBehaviour
{
    #region Unity Methods
    private void Start()
    {
        GetComponent<Animator>().SetTrigger("Start");
    }
    #endregion

    #region Methods
    public void LoadNewScene()
    {
        SceneManager.LoadScene("MainScene");
    }
    #endregion
}
