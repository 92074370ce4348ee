/*
 * Builds a path from relative moves. Each offset is scaled, converted to an int by DoubleConverter
 * and added to a running position. Each move is stored as a segment holding both the offset and
 * the resulting absolute point, which can be read back by index.
 */
using System;
using System.Collections;

internal partial class PathBuilder2
{
	private int currentX;

	private int currentY;

	private readonly ArrayList segments;

	private readonly float scale;

	public PathSegment2 this[int index]
	{
		get
		{
			if (index >= 0 && index < this.segments.Count)
			{
				return (PathSegment2)this.segments[index];
			}
			// An index outside the range yields null instead of throwing.
			return null;
		}
	}

	public int SegmentCount
	{
		get
		{
			return this.segments.Count;
		}
	}

	public PathBuilder2(float scale)
	{
		this.segments = new ArrayList();
		this.scale = scale;
	}

	public void AddSegment(int dx, int dy, bool flag1, bool flag2)
	{
		int num = DoubleConverter.__n4fc82b26aecb47d2868c4efb(dx * this.scale);
		int num2 = DoubleConverter.__n4fc82b26aecb47d2868c4efb(dy * this.scale);
		// The converted offsets are added rather than the raw ones, so the position always equals
		// the sum of the stored offsets.
		this.currentX += num;
		this.currentY += num2;
		PathSegment2 item = new PathSegment2(num, num2, this.currentX, this.currentY, flag1, flag2);
		this.segments.Add(item);
	}
}
