/*
 * Check box anchored at a worksheet cell position, exposing its checked state and caption text.
 */
namespace Spire.Spreadsheet.Forms
{
    public interface ICheckBoxControl
    {
        IWorksheet Worksheet { get; }

        CellAdressInfo Position { get; }

        bool Checked { get; set; }

        string Text { get; set; }

        object Parent { [System.Diagnostics.DebuggerStepThrough] get; }

        void Dispose();
    }
}
