/*
 * Tracks a tri-state flag per range using two RangeFlagSets, one for true and one for false, both
 * keyed by the range's rectangles.
 */
using System.Drawing;
using MellaRio.Core;

internal class RangeStateTracker
{
	public bool? GetRangeState(ICombinedRange range)
	{
		Rectangle[] rectRange = range.GetRectangles();
		bool? result = new bool?();
		// The true set is checked first, so a range matched by both sets reads as true; a range
		// matched by neither gives null.
		if (this.trueRanges.method_0(rectRange))
		{
			result = new bool?(true);
		}
		else if (this.falseRanges.method_0(rectRange))
		{
			result = new bool?(false);
		}
		return result;
	}

	private RangeFlagSet trueRanges = new RangeFlagSet();

	private RangeFlagSet falseRanges = new RangeFlagSet();

	public void SetRangeState(ICombinedRange range, bool? state)
	{
		bool flag = true;
		Rectangle[] rectRange = range.GetRectangles();
		// A null state applies method_14 to both sets. True or false applies method_8 to its own
		// set and method_14 to the other set.
		if (!state.HasValue)
		{
			this.trueRanges.method_14(rectRange);
			this.falseRanges.method_14(rectRange);
			return;
		}
		bool? nullable = state;
		if (nullable.GetValueOrDefault() == flag & nullable != null)
		{
			this.trueRanges.method_8(rectRange);
			this.falseRanges.method_14(rectRange);
			return;
		}
		this.trueRanges.method_14(rectRange);
		this.falseRanges.method_8(rectRange);
	}

	public void Reset()
	{
		this.trueRanges.method_12();
		this.falseRanges.method_12();
	}
}
