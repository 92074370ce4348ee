/*
 * Pairs an integer index with a rectangle that starts out empty.
 */
using System;
using System.Drawing;
using Spire.Spreadsheet;

internal class CellBounds2
{
	public int Index;

	public Rectangle Bounds = Rectangle.Empty;
}
