/*
 * One worksheet cell with its row, column, name and location, a settable value, style and font
 * settings, and a protection flag; FormulaValue and IsFormula expose its formula content.
 */
using System.Drawing;

namespace Spire.Spreadsheet.Forms
{
    public interface ISpreadCell
    {
        IWorksheet Worksheet { get; }

        int Row { get; }

        int Column { get; }

        string Name { get; }

        CellAdressInfo Location { get; }

        object Value { get; set; }

        Spire.Spreadsheet.Forms.Utility.CellStyle Style { get; }

        string FormulaValue { get; }

        Font Font { get; set; }

        Color FontColor { get; set; }

        bool Protected { get; set; }

        void SetCellValue(object value);

        bool IsFormula();
    }
}
