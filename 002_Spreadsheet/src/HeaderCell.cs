/*
 * Pairs a rectangle with display text and an integer level for one header cell.
 */
using System.Drawing;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal class HeaderCell
{
    public Rectangle Bounds = new Rectangle();
    public string Text;
    public int Level;
}
