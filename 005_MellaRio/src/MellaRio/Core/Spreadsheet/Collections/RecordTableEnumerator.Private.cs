/*
 * Adds a CellForGrow member to the WorksheetRenderer partial class.
 */
namespace MellaRio.Core.Spreadsheet.Collections
{
    partial class WorksheetRenderer
    {
        private void CellForGrow(CellRenderInfo cell, int row, int col, int xRow, int prCount)
        {
        }
    }
}
