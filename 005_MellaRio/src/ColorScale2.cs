/*
 * Builds the criteria list for a color scale with two or three points. The constructor starts with
 * two points, and SetConditionCount rebuilds the list with the default colors for that point
 * count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColorScale2 : IColorScale
{
	private static readonly Color[] TwoColorDefaults = new Color[]
	{
		Color.FromArgb(255, 255, 113, 40),
		Color.FromArgb(255, 255, 239, 156)
	};

	private static readonly Color[] ThreeColorDefaults = new Color[]
	{
		Color.FromArgb(255, 248, 105, 107),
		Color.FromArgb(255, 255, 235, 132),
		Color.FromArgb(255, 99, 190, 123)
	};

	/// <summary>
	/// Capacity 3 covers the largest scale allowed, which is Min, Percentile and Max.
	/// </summary>
	private IList<IColorConditionValue> criteria = new List<IColorConditionValue>(3);

	public ColorScale2()
	{
		SetConditionCount(2);
	}

	IList<IColorConditionValue> IColorScale.Criteria
	{
		get
		{
			return criteria;
		}
	}

	public void SetConditionCount(int count)
	{
		// Only 2 or 3 are accepted. Any other count throws before the existing criteria are
		// cleared.
		if (count < 2 || count > 3)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
		}
		ResetCriteria(count);
	}

	private void ResetCriteria(int count)
	{
		criteria.Clear();
		// The points are always added as Min, then Percentile for three points only, then Max.
		// colorIndex walks the chosen palette in that order. For count 3, the points get colors 0,
		// 1 and 2. For count 2, Min gets color 0 and Max gets color 1.
		Color[] colors = (count == 2) ? TwoColorDefaults : ThreeColorDefaults;
		int colorIndex = 0;
		criteria.Add(new ColorConditionValue(ConditionValueType.Min, RecordTableEnumerator.b("", 11), colors[colorIndex++]));
		if (count == 3)
		{
			criteria.Add(new ColorConditionValue(ConditionValueType.Percentile, RecordTableEnumerator.b("", 11), colors[colorIndex++]));
		}
		criteria.Add(new ColorConditionValue(ConditionValueType.Max, RecordTableEnumerator.b("", 11), colors[colorIndex++]));
	}
}
