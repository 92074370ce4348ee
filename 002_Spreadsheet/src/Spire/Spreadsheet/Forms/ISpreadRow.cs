/*
 * One worksheet row with a byte outline level, height, hidden flag, text, font and style; font
 * color is exposed both as a property and through GetFontColor.
 */
using System;
using System.Drawing;

namespace Spire.Spreadsheet.Forms
{
    public interface ISpreadRow
    {
        byte OutlineLevel { get; set; }

        IWorksheet Worksheet { get; }

        int Index { get; }

        int Height { get; set; }

        bool IsHidden { get; set; }

        string Text { get; set; }

        Font Font { get; set; }

        Color FontColor { get; set; }

        Color GetFontColor();

        Spire.Spreadsheet.Forms.Utility.CellStyle Style { get; }

    }
}
