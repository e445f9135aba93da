using UnityEngine;

/// <summary>
/// Set Text Language
/// </summary>
public class SetTextLanguage : MonoBehaviour
{
    /// <summary>
    /// Serialized so the id can be chosen in the Inspector.
    /// </summary>
    [SerializeField]
    private TextIds textId;

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
    }//end Start()	
}//end class SetTextLanguage
