/*
 * Custom themes get a BoundsSource, and every other kind gets CellRegionStyles, both built from
 * the same font and color.
 */
using System.Drawing;

internal class WTableBorderFactory
{
    public static CellStyleSource CreateTheme(ThemeKind type, Font font, Color color)
    {
        if (type == ThemeKind.Custom)
        {
            return new BoundsSource(font, color);
        }
        return new CellRegionStyles(font, color);
    }
}
