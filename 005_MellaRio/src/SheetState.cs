/*
 * Plain holder of row and column limits, first position, depth, flags and a property table.
 */
using System.Collections;

internal class SheetState
{
	internal int RowLimit;
	internal int ColumnLimit;
	internal int FirstRow;
	internal int FirstColumn;
	internal int Depth;
	internal object Tag;
	internal bool IsHidden;
	internal bool IsLocked;
	internal Hashtable Properties;
}
