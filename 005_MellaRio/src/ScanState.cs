/*
 * Holds the progress of one scan: its bounds, current position, gathered items and surrounding
 * text.
 */
using System.Collections;

internal class ScanState
{
	internal string Title;
	internal string Prefix;
	internal string Suffix;
	internal ArrayList Items;
	internal int StartIndex;
	internal int CurrentIndex;
	internal int EndIndex;
	internal int Depth = 2;

	internal ScanState()
	{
		// Starts at -1 until a position is assigned.
		this.CurrentIndex = -1;
		this.Items = new ArrayList();
	}
}
