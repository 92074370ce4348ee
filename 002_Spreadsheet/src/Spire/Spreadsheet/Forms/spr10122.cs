/*
 * Key handler for a cell; because handled is an out parameter, it must be assigned before
 * returning.
 */
namespace Spire.Spreadsheet.Forms
{
    public delegate void CellKeyEventHandler(object sender, CellAdressInfo info, System.Windows.Forms.Keys key, out bool handled);
}
