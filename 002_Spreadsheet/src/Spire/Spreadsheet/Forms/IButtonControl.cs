/*
 * Button anchored at a worksheet cell position, with settable width, height, visibility, image and
 * text, plus Dispose; the debugger steps over the Parent getter.
 */
using System.Drawing;

namespace Spire.Spreadsheet.Forms
{
    public interface IButtonControl
    {
        IWorksheet Worksheet { get; }

        CellAdressInfo Position { get; }

        int Width { get; set; }

        int Height { get; set; }

        bool Visible { get; set; }

        Image Image { get; set; }

        string Text { get; set; }

        object Parent { [System.Diagnostics.DebuggerStepThrough] get; }

        void Dispose();
    }
}
