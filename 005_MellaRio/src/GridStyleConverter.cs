/*
 * Copies a GridView's font and colours onto a style object obtained from a Grid. ASP.NET Unit
 * sizes are converted to points for a given screen DPI along the way.
 */
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

internal class GridStyleConverter
{
    internal static AnimationStep CreateGridStyle(Grid grid, GridView view, int dpi)
    {
        // The style comes from the grid's own chain, so the font and colour changes below are made
        // to that object.
        AnimationStep style = grid.xln().hsj().rau();
        ApplyFontStyle(style.aage(), view.Font, dpi);
        style.aaez(view.ForeColor);
        style.aafc(view.BackColor);
        style.aaez(true);
        return style;
    }

    /// <summary>
    /// Returns points. The result is -1 for an empty unit, Em, Ex or any unlisted type. For
    /// example, 96 px at 96 dpi gives 72, and 10 mm gives about 28.35.
    /// </summary>
    internal static double ConvertUnit(double baseValue, Unit unit, int dpi)
    {
        if (unit.IsEmpty)
        {
            return -1;
        }

        UnitType type = unit.Type;
        switch (type)
        {
            case UnitType.Pixel:
            {
                return unit.Value * 72 / dpi;
            }

            case UnitType.Point:
            {
                return unit.Value;
            }

            case UnitType.Pica:
            {
                return unit.Value * 12;
            }

            case UnitType.Inch:
            {
                return unit.Value * 72;
            }

            case UnitType.Mm:
            {
                return unit.Value * 72 / 25.4;
            }

            case UnitType.Cm:
            {
                return unit.Value * 72 / 2.54;
            }

            case UnitType.Percentage:
            {
                return baseValue * unit.Value;
            }

            case UnitType.Em:
            {
                return -1;
            }

            case UnitType.Ex:
            {
                return -1;
            }

            default:
            {
                return -1;
            }
        }
    }

    internal static void ApplyFontStyle(ContentItem item, FontInfo font, int dpi)
    {
        item.aahn(font.Name);
        double size = 0;
        // The base is 0, so a percentage size yields 0 and em or ex yield -1. Both fail the check
        // below and leave the font size unchanged. A size of 13.5 pt becomes 14 after adding 0.5
        // and truncating.
        size = ConvertUnit(0, font.Size.Unit, dpi);
        if (size > 0)
        {
            item.aahy((int) (size + 0.5));
        }

        item.aahr(font.Bold);
        item.aahj(font.Italic);
        item.aahv(font.Strikeout);
        // Underline is only switched on, never off, so a false value leaves the item as it was.
        if (font.Underline)
        {
            item.aahn(ColorKind.Single);
        }
    }
}
