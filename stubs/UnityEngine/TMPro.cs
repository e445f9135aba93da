// Stand-in for TextMesh Pro (TMPro): text components that hold their text and colour.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
