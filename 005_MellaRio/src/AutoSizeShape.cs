/*
 * Picks a ChartWriter2 for a format kind: SeriesSource for Series, DataSeriesSource for every
 * other kind, both given the font and color.
 */
using System.Drawing;

internal class AutoSizeShape
{
    public static ChartWriter2 CreateFormat(FormatKind kind, Font font, Color color)
    {
        if (kind == FormatKind.Series)
        {
            return new SeriesSource(font, color);
        }
        return new DataSeriesSource(font, color);
    }

    public AutoSizeShape()
    {
    }
}
