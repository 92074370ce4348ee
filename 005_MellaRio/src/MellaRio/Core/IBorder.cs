/*
 * A border's line style, diagonal-line flag and colour, where the colour can be given as a known
 * Excel colour, a drawing colour or a theme colour with a tint.
 */
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core
{
    public interface IBorder : IExcelApplication
    {
        ExcelColors KnownColor { get; set; }

        OColor OColor { get; }

        System.Drawing.Color Color { get; set; }

        LineStyleType LineStyle { get; set; }

        bool ShowDiagonalLine { get; set; }

        void SetThemeColor(ThemeColorType type, double tint);

        bool GetThemeColor(out ThemeColorType type, out double tint);
    }
}
