// Unity stand-in: UnityEngine.UI.Button. A copy gets its own, empty click event.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        internal override Component Clone()
        {
            var copy = (Button)base.Clone();
            copy.onClick = new UnityEvent();
            return copy;
        }
    }
}
