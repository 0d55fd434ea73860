// TextMeshPro stand-in: TMPro.TextAlignmentOptions.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center,
        MidlineLeft
    }
}
