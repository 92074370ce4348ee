/*
 * Groups an index, an array of border lines and a bounding rectangle.
 */
using System.Drawing;
using Spire.Spreadsheet.Forms.Utility;

internal class CellBorders
{
	public int Index;

	public BorderLine[] Lines;

	public Rectangle Bounds = default(Rectangle);

	public CellBorders()
	{
		
	}
}
