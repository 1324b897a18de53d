// Replacement for the TextMeshPro plug-in: the UI text component, which keeps the text it is given.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }
}
