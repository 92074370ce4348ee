/*
 * Pairs a sheet item with a rectangle, both held as public fields.
 */
using System.Drawing;


internal class CellBounds
{
	public RankedItem Sheet;

	public Rectangle Bounds;

	public CellBounds(RankedItem sheet, Rectangle bounds)
	{
		Sheet = sheet;
		Bounds = bounds;
	}
}
