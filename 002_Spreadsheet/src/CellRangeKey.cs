/*
 * Identifies a rectangular range on one worksheet so it can be used as a hash key. Equality
 * compares the four bounds and the worksheet reference. Cells is ignored by both Equals and
 * GetHashCode.
 */
using System;

internal class CellRangeKey
{
	public int FirstRow;
	public  int FirstColumn;
	public int LastRow;
	public int LastColumn;
	public Worksheet2 Worksheet;
	public Object[,] Cells;

	public CellRangeKey( Worksheet2 worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Worksheet = worksheet;
		FirstRow = firstRow;
		FirstColumn = firstColumn;
		LastRow = lastRow;
		LastColumn = lastColumn;
		Cells = null;
	}

	public override bool Equals( object o )
	{
		if ( o == null ) 
		{
			return false;
		}
		if ( !( o is CellRangeKey ) )
		{
			return false;
		}

		CellRangeKey f = (CellRangeKey)o;

		if ( FirstColumn != f.FirstColumn )
		{
			return false;
		}
		if ( LastRow != f.LastRow )
		{
			return false;
		}
		if ( FirstRow != f.FirstRow )
		{
			return false;
		}
		if ( LastColumn != f.LastColumn )
		{
			return false;
		}
		// The cast to object forces a reference comparison, so two distinct worksheet objects
		// never match.
		return (object)Worksheet == (object)f.Worksheet;
	}

	public override int GetHashCode()
	{
		// XOR lets (1,2,1,2) and (2,1,2,1) hash alike, and Equals still tells them apart. A null
		// Worksheet throws here.
		return FirstRow ^ FirstColumn ^ LastRow ^ LastColumn ^ Worksheet.GetHashCode();
	}
}
