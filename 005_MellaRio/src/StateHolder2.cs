/*
 * Bundles an untyped ArrayList with two long values as mutable state, exposed through properties
 * that read and write fields without checks.
 */
using System.Collections;

internal class StateHolder2
{
	private ArrayList items;
	private long offset;
	private long size;

	internal ArrayList Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}

	internal long Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	internal long Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}
}
