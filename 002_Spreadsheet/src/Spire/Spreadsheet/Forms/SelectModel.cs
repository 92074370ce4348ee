/*
 * Selection modes, numbered 0 for BOX through 5 for ALL.
 */
namespace Spire.Spreadsheet.Forms
{
    enum SelectModel
    {
        BOX = 0,
        COLUMN = 1,
        ROW = 2,
        COLUMNFLOW = 3,
        ROWFLOW = 4,
        ALL = 5
    }
}
