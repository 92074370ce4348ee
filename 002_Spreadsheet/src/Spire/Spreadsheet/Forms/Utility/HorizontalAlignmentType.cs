/*
 * Horizontal text alignments for cells, General at 0 through Distributed at 7.
 */
using System.Drawing.Imaging;

namespace Spire.Spreadsheet.Forms.Utility
{
    public enum HorizontalAlignmentType
    {
        General,
        Left,
        Centred,
        Right,
        Filled,
        Justified,
        CentredAcross,
        Distributed
    }
}
