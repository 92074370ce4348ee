/// <summary>
/// Holds one ColorPalette, created on construction and exposed read-only through Paths.
/// </summary>
class ArcContext
{
    ColorPalette timing;
    internal ArcContext()
    {
        timing = new ColorPalette();
    }

    internal ColorPalette Paths
    {
        get { return timing; }
    }
}
