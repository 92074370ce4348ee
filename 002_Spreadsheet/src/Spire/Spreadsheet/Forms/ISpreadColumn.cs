using System;
using System.Drawing;
using System.Collections;

namespace Spire.Spreadsheet.Forms
{
    public interface ISpreadColumn
    {
        int OutlineLevel { get; set; }

        IWorksheet Worksheet { get; }

        int Index { get; }

        Spire.Spreadsheet.Forms.Utility.CellStyle Style { get; }

        Font Font { get; set; }

        Color FontColor { get; set; }

        int Width { get; set; }

        bool IsHidden { get; set; }

        string Text { get; set; }

        FilterOptions FilterOptions { get; }

        /// <summary>
        ///  Gets the ActiveXControl instance of the sheet, corresponding to the column.
        /// </summary>
        /// <remarks>
        ///  Gets the OLE instance of the sheet, corresponding to the column.
        /// </remarks>
        IOleControl OleControl { get; }

        IButtonControl AddButtonControl(int width, int height, string caption);

        ICheckBoxControl AddCheckBox();

        void AddComboBoxControl(IList items);

        void RemoveOleControl();
    }
}
