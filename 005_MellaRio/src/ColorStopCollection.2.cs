/*
 * Stores ColorStop entries in the base list. Add builds a stop from a color and a position, the
 * indexer and GetStop read stops back, and ContentEquals compares two collections stop by stop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ColorStopCollection : CollectionBase
{
	public ColorStop this[int index]
	{
		get
		{
			return (ColorStop)base.InnerList[index];
		}
	}

	public void Add(Color color, float position)
	{
		ColorStop colorStop = new ColorStop();
		colorStop.bbet(color);
		colorStop.bbet(position);
		base.InnerList.Add(colorStop);
	}

	internal ColorStop GetStop(int index)
	{
		return (ColorStop)base.InnerList[index];
	}

	/// <summary>
	/// Returns false on a count mismatch or at the first pair of stops whose bbet check fails, and
	/// true otherwise, so two empty collections are equal.
	/// </summary>
	internal bool ContentEquals(ColorStopCollection other)
	{
		if (base.Count != other.Count)
		{
			return false;
		}
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			if (!GetStop(i).bbet(other.GetStop(i)))
			{
				return false;
			}
		}
		return true;
	}
}
