/*
 * Combo box anchored at a worksheet cell position; Items is an untyped ArrayList, SelectedIndex
 * picks among them, and DropDownType chooses the style.
 */
using System.Collections;

namespace Spire.Spreadsheet.Forms
{
    public interface IComboBoxControl
    {
        IWorksheet Worksheet { get; }

        CellAdressInfo Position { get; }

        int SelectedIndex { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        DropDownType DropDownType { get; set; }

        ArrayList Items { get; }

        string Text { get; set; }

        object Parent { [System.Diagnostics.DebuggerStepThrough] get; }

        void Dispose();
    }
}
