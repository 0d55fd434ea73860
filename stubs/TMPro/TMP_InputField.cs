// TextMeshPro stand-in: TMPro.TMP_InputField. One field at a time has the focus; the host types into it.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        private static TMP_InputField _focused;

        public enum LineType
        {
            SingleLine
        }

        public string text { get; set; } = "";
        public TMP_Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public RectTransform textViewport { get; set; }
        public LineType lineType { get; set; }

        public bool isFocused
        {
            get { return ReferenceEquals(_focused, this); }
        }

        public void ActivateInputField()
        {
            // Focus is set at once here; in TextMeshPro the field only gains focus on a later
            // update.
            _focused = this;
        }

        public void DeactivateInputField()
        {
            if (isFocused)
            {
                _focused = null;
            }
        }
    }
}
