// Unity stand-in: UnityEngine.UI.Image.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
    }
}
