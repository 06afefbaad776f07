// Stands in for TextMesh Pro's UI text (TMPro.TextMeshProUGUI): the text and its colours are
// kept; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;

        /// <summary>The face colour, apart from the vertex colour (color). TextMesh Pro types it
        /// Color32; the game only writes a Color into it and reads r, g, b back, so it is a Color
        /// here.</summary>
        public Color faceColor { get; set; } = Color.white;
    }
}
