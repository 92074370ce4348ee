/// <summary>
/// Static helpers that carry a Web Forms GridView's font and colors into a cell style, converting
/// ASP.NET Unit sizes to points at a given DPI. ApplyGridStyle takes a style from the grid, fills
/// its font through WriteFont, and sets the foreground and background colors. WriteFont relies on
/// ToPoints for the font size.
/// </summary>
internal class StyleHelper {
    internal static CellStyle5 ApplyGridStyle(CellGrid grid, System.Web.UI.WebControls.GridView view, int dpi) {
        CellStyle5 style = grid.agqu().tcn().afnz();
        WriteFont(style.apcl(), view.Font, dpi);
        style.apbg(view.ForeColor);
        style.apbj(view.BackColor);
        style.apbg(true);
        return style;
    }

    /// <summary>
    /// Returns -1 for an empty unit and for Em, Ex and unknown types, and total × Value for a
    /// percentage. For example, 16px at 96 DPI gives 12 points, and 2.54cm gives 72 points.
    /// </summary>
    internal static double ToPoints(double total, System.Web.UI.WebControls.Unit unit, int dpi) {
        if (unit.IsEmpty) {
            return -1;
        }
        switch (unit.Type) {
            case System.Web.UI.WebControls.UnitType.Pixel:
                return unit.Value * 72 / dpi;
            case System.Web.UI.WebControls.UnitType.Point:
                return unit.Value;
            case System.Web.UI.WebControls.UnitType.Pica:
                return unit.Value * 12;
            case System.Web.UI.WebControls.UnitType.Inch:
                return unit.Value * 72;
            case System.Web.UI.WebControls.UnitType.Mm:
                return unit.Value * 72 / 25.4;
            case System.Web.UI.WebControls.UnitType.Cm:
                return unit.Value * 72 / 2.54;
            case System.Web.UI.WebControls.UnitType.Percentage:
                return total * unit.Value;
            case System.Web.UI.WebControls.UnitType.Em:
            case System.Web.UI.WebControls.UnitType.Ex:
                return -1;
            default:
                return -1;
        }
    }

    internal static void WriteFont(CellData3 font, System.Web.UI.WebControls.FontInfo info, int dpi) {
        font.xpu(info.Name);
        // Total is 0, so a percentage size gives 0 and is skipped like -1; a size of 10.5pt rounds
        // to 11.
        double num = ToPoints(0d, info.Size.Unit, dpi);
        if (num > 0) {
            font.xqd((int)(num + 0.5));
        }
        font.xpx(info.Bold);
        font.xpr(info.Italic);
        font.xpp(info.Strikeout);
        // A false Underline leaves the font's underline setting untouched.
        if (info.Underline) {
            font.xpu(FillType2.Single);
        }
    }
}
