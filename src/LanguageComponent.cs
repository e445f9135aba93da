/*
 * On Awake, replaces the sibling Text's content with the localized string for textId.
 */
using UnityEngine.UI;
using UnityEngine;

public class LanguageComponent : MonoBehaviour
{

    public TextIds textId;

    private void Awake ()
    {
        gameObject.GetComponent<Text>().text = TextLoaderManager.GetText(textId.ToString()); 
    }

}
