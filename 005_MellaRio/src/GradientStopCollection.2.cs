/*
 * Keeps gradient stops in an untyped list and adds typed access, appending and content comparison.
 */
using System.Collections;
using System.Drawing;

internal partial class GradientStopCollection : CollectionBase
{
	public GradientStop this[int index]
	{
		get
		{
			return (GradientStop)base.InnerList[index];
		}
	}

	public void Add(Color color, float position)
	{
		// The two azvz overloads set the stop's color and position before the stop is stored.
		GradientStop gradientStop = new GradientStop();
		gradientStop.azvz(color);
		gradientStop.azvz(position);
		base.InnerList.Add(gradientStop);
	}

	internal GradientStop GetAt(int index)
	{
		return (GradientStop)base.InnerList[index];
	}

	internal bool ContentEquals(GradientStopCollection other)
	{
		int i;
		// Counts are compared first so the loop never indexes past the end of other. Pairs are
		// then compared in order through GradientStop.azvz, so the same stops in a different order
		// count as unequal.
		if (Count != other.Count)
		{
			return false;
		}
		for (i = 0; i < base.InnerList.Count; i++)
		{
			if (!GetAt(i).azvz(other.GetAt(i)))
			{
				return false;
			}
		}
		return true;
	}
}
