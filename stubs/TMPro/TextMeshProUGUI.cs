// TextMeshPro stand-in: TMPro.TextMeshProUGUI.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
