using System.Drawing;

// GraphicsMeasure: the measuring steps that the chart label code calls on a context's surface (RenderContext.GetGraphics),
// written from those callers (TextMeasurer's wrapped text, the pie label routes): a font's line height on that surface,
// and whether a region covers no point of it.
internal static class GraphicsMeasure
{
    internal static float GetFontHeight(this Graphics graphics, Font font)
    {
        return font.GetHeight(graphics);
    }

    internal static bool IsEmpty(this Graphics graphics, Region region)
    {
        return region.IsEmpty(graphics);
    }

    internal static bool IsRegionEmpty(this Graphics graphics, Region region)
    {
        return region.IsEmpty(graphics);
    }
}
