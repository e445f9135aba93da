using UnityEngine;

/// <summary>
/// Set text mesh language
/// </summary>
public class SetTextMeshLanguage : MonoBehaviour
{
    [SerializeField]
    private TextIds textId;
    [SerializeField]
    private TextMesh text;

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        // The table must be loaded before Start. An unknown id puts null into the mesh.
        text.text = TextLoaderManager.GetText(textId.ToString());
    }//end Start()	
}//end class SetTextMeshLanguage
