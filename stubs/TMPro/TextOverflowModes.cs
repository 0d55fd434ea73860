// TextMeshPro stand-in: TMPro.TextOverflowModes.
namespace TMPro
{
    /// <summary>
    /// Ellipsis is 0 here; in TextMeshPro it is 1.
    /// </summary>
    public enum TextOverflowModes
    {
        Ellipsis
    }
}
