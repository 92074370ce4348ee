/*
 * Public callback that receives the sender and the affected spreadsheet cell.
 */
namespace Spire.Spreadsheet.Forms
{
    public delegate void CellActionEventHandler(object sender, ISpreadCell cell);
}
