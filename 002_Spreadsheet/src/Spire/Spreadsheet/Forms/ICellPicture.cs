/*
 * Picture anchored at a worksheet cell position; its image is read-only here, while its horizontal
 * and vertical scale and offset can be set.
 */
using System.Drawing;

namespace Spire.Spreadsheet.Forms
{
    public interface ICellPicture
    {
        IWorksheet Worksheet { get; }

        CellAdressInfo Position { get; }

        Image Image { get; }

        int HorizontalScale { get; set; }

        int VerticalScale { get; set; }

        int HorizontalOffset { get; set; }

        int VerticalOffset { get; set; }

        object Parent { [System.Diagnostics.DebuggerStepThrough] get; }

        void Dispose();
    }
}
