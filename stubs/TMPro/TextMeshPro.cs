// Stand-in for TextMesh Pro: its UI text label keeps its text; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; } = string.Empty;
    }
}
