/*
 * Plain data holder pairing an untyped ArrayList of items with a long start and end, all freely
 * settable.
 */
using System.Collections;

internal class PathFigure
{
	// Variables
	private ArrayList items;
	private long start;
	private long end;

	// Properties
	internal ArrayList Items
	{
		get { return items; }
		set { items = value; }
	}

	internal long Start
	{
		get { return start; }
		set { start = value; }
	}

	internal long End
	{
		get { return end; }
		set { end = value; }
	}
}
