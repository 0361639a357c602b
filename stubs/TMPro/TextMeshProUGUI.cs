// Stand-in for TMPro.TextMeshProUGUI: a UI Graphic holding its text, nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; }
    }
}
