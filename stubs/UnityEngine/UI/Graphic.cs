// Unity stand-in: UnityEngine.UI.Graphic.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }
}
