/*
 * Lays out pie-chart data labels, giving each one a rectangle from its slice's mid-angle, the pie
 * radius, the slice explosion and its requested position. The ref-bounds entry point runs that
 * layout several times and may shrink the pie rectangle so outside labels fit. It then passes the
 * groups from ᜀ(series, bounds) through ᜀ, ᜂ and ᜀ for up to ten rounds. Each label holds the
 * shared state: vbl gets the mid-angle in radians, and vbg and vbh get the final rectangle, which
 * the inset measurement reads back.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct spr᪴
{
	/// <summary>
	/// When series.ᜯ().ᝄ().ᜋ() holds, bounds is shrunk by the overflow of ungrouped labels at
	/// positions ᜀ or ᜄ, and the caller sees the change through ref. The method returns once
	/// resolved has as many entries as the regrouped lists have indices, and otherwise after ten
	/// rounds.
	/// </summary>
	internal static void ᜀ(hk renderer, ayr chart, ref Rectangle bounds, aul series)
	{
		ᜀ(renderer, chart, bounds, series);
		ArrayList groups;
		if (series.ᜯ().ᝄ().ᜋ())
		{
			float inset = ᜀ(bounds, series);
			// The cap keeps at least 40% of the width: a width of 400 gives a cap of 120, and 400
			// - 2*120 = 160.
			if (inset > bounds.Width * 0.3f)
			{
				inset = bounds.Width * 0.3f;
			}
			RectangleF innerBounds = default(RectangleF);
			innerBounds.X = bounds.X + inset;
			innerBounds.Width = bounds.Width - 2f * inset;
			innerBounds.Y = bounds.Y + inset;
			innerBounds.Height = bounds.Height - 2f * inset;
			// The groups come from the trial inner layout, and the full-bounds layout then
			// replaces the rectangles before the outside inset is measured.
			ᜀ(renderer, chart, innerBounds, series);
			groups = ᜀ(series, bounds);
			ᜀ(renderer, chart, bounds, series);
			float outsideInset = 0f;
			for (int pointIndex = 0; pointIndex < series.ᜏ().Count; pointIndex++)
			{
				bool grouped = false;
				for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
				{
					ArrayList group = (ArrayList)groups[groupIndex];
					for (int memberIndex = 0; memberIndex < group.Count; memberIndex++)
					{
						if ((int)group[memberIndex] == pointIndex)
						{
							grouped = true;
							break;
						}
					}
					if (grouped)
					{
						break;
					}
				}
				if (grouped)
				{
					continue;
				}
				bks point = series.ᜏ().ᜁ(pointIndex);
				bph label = point.ᜠ();
				if (label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜀ || label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜄ)
				{
					ᜀ(bounds, label.vbg, ref outsideInset);
				}
			}
			if (outsideInset > bounds.Width * 0.3f)
			{
				outsideInset = bounds.Width * 0.3f;
			}
			// The casts truncate: an inset of 12.7 moves X by 12 and cuts Width by (int)25.4 = 25.
			bounds.X += (int)outsideInset;
			bounds.Width -= (int)(outsideInset * 2f);
			bounds.Y += (int)outsideInset;
			bounds.Height -= (int)(outsideInset * 2f);
		}
		ᜀ(renderer, chart, bounds, series);
		// The division is integer division done before the cast, so a width of 301 passes 150.
		ᜀ(series, (double)(bounds.Width / 2));
		groups = ᜀ(series, bounds);
		for (int attempt = 0; attempt < 10 && groups.Count > 0; attempt++)
		{
			ᜀ(series, (double)(bounds.Width / 2), groups);
			// ᜂ gets the live groups list, so this copy keeps the membership from before that call
			// for the following ᜀ.
			ArrayList previousGroups = new ArrayList();
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				ArrayList group = (ArrayList)groups[groupIndex];
				ArrayList groupCopy = new ArrayList();
				for (int memberIndex = 0; memberIndex < group.Count; memberIndex++)
				{
					groupCopy.Add(group[memberIndex]);
				}
				previousGroups.Add(groupCopy);
			}
			ArrayList resolved = new ArrayList();
			ᜂ(series, groups, bounds, bounds, resolved);
			ᜀ(series, (double)(bounds.Width / 2), previousGroups, resolved);
			groups = ᜀ(series, bounds);
			int groupedCount = 0;
			foreach (ArrayList group in groups)
			{
				groupedCount += group.Count;
			}
			// Success is judged by count alone: the resolved entries must equal the total number
			// of indices across the recomputed groups.
			if (resolved.Count == groupedCount)
			{
				return;
			}
		}
	}

	internal static float ᜀ(Rectangle bounds, aul series)
	{
		return ᜀ(sprច.ᜁ(bounds), series);
	}

	/// <summary>
	/// Places no labels. It reads each label's current vbg, so it measures whatever the last layout
	/// left, starting from an inset of 0.
	/// </summary>
	internal static float ᜀ(RectangleF bounds, aul series)
	{
		ArrayList groups = ᜀ(series, bounds);
		float inset = 0f;
		for (int pointIndex = 0; pointIndex < series.ᜏ().Count; pointIndex++)
		{
			bool grouped = false;
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				ArrayList group = (ArrayList)groups[groupIndex];
				for (int memberIndex = 0; memberIndex < group.Count; memberIndex++)
				{
					if ((int)group[memberIndex] == pointIndex)
					{
						grouped = true;
						break;
					}
				}
				if (grouped)
				{
					break;
				}
			}
			if (grouped)
			{
				continue;
			}
			bks point = series.ᜏ().ᜁ(pointIndex);
			bph label = point.ᜠ();
			if (label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜀ || label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜄ)
			{
				ᜀ(bounds, label.vbg, ref inset);
			}
		}
		return inset;
	}

	internal static void ᜀ(hk renderer, ayr chart, Rectangle bounds, aul series)
	{
		ᜀ(renderer, chart, new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), series);
	}

	internal static void ᜀ(hk renderer, ayr chart, RectangleF bounds, aul series)
	{
		int seriesIndex = series.pae();
		double total = 0d;
		sprἢ points = series.ᜏ();
		for (int k = 0; k < points.Count; k++)
		{
			total += Math.Abs(points.ᜀ(k).ᜎ());
		}
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// Angles are in degrees, with 0 pointing right and positive counter-clockwise.
		// remainingAngle drops by each sweep, so the slices run clockwise.
		double remainingAngle = 90f - series.__n844e20388dd97f9e974f1348();
		double sweep = 0d;
		double startAngle = -remainingAngle;
		float labelFactor = chart.__n353581f5e56762bc03effb33();
		for (int index = 0; index < points.Count; index++)
		{
			bks point = points.ᜁ(index);
			bph label = point.ᜠ();
			float labelLimit;
			if (label.vbo().ᜣ().ᜂ())
			{
				labelLimit = chart.ᜢ() * 0.175f;
			}
			else
			{
				labelLimit = chart.ᜢ() * 0.2f;
			}
			double share;
			// With a zero total, each share falls back to 0.01.
			if (total == 0d)
			{
				share = 0.01;
			}
			else
			{
				share = Math.Abs(points.ᜀ(index).ᜎ()) / total;
			}
			SizeF labelSize = ᜀ(renderer, chart.ᜪ(), seriesIndex, index, share, labelLimit, labelFactor, 0d);
			sweep = ᜀ(points.ᜀ(index).ᜎ(), total);
			// C# % keeps the dividend's sign, so the angle stays in (-360, 360). Starting at 90, a
			// first sweep of 90 gives 45, and a following sweep of 60 gives -30.
			double midAngle = (remainingAngle - sweep / 2d) % 360d;
			double midRadians = midAngle * Math.PI / 180d;
			label.vbl = midRadians;
			double explosion = point.__n8e460346e8391531988bbcb9() / 100f;
			double radius;
			// Outside mode spr‿.ᜬ the radius is reduced so an exploded slice still fits: a width
			// of 200 and an explosion of 25 give a radius of 80 and an offset of 20, which
			// together reach 100.
			if (chart.__n8b3ded6986c981496ff2e029() == spr‿.ᜬ)
			{
				radius = bounds.Width / 2d;
			}
			else
			{
				radius = bounds.Width / 2d / (1d + explosion);
			}
			double offset = radius * explosion;
			double x = 0d;
			double y = 0d;
			bool placed = false;
			sprᵮ position = label.__n01485efd6a05ab365aec7ee8();
			// Only the default branch can leave placed false, and it then switches to ᜄ, whose
			// branch always places the label, so the loop runs at most twice.
			while (!placed)
			{
				double distance;
				switch (position)
				{
				case sprᵮ.ᜁ:
					distance = offset + radius * 0.5;
					x = distance * Math.Cos(midRadians);
					y = distance * Math.Sin(midRadians);
					x -= labelSize.Width / 2f;
					y += labelSize.Height / 2f;
					placed = true;
					break;
				case sprᵮ.ᜃ:
					distance = offset + radius * 0.96;
					x = distance * Math.Cos(midRadians);
					y = distance * Math.Sin(midRadians);
					ᜀ(ref x, ref y, midAngle, labelSize);
					placed = true;
					break;
				case sprᵮ.ᜄ:
				case sprᵮ.ᜉ:
					distance = offset + radius * 1.04;
					x = distance * Math.Cos(midRadians);
					y = distance * Math.Sin(midRadians);
					ᜁ(ref x, ref y, midAngle, labelSize);
					placed = true;
					break;
				case sprᵮ.ᜂ:
				default:
					{
						distance = offset + radius * 0.96;
						x = distance * Math.Cos(midRadians);
						y = distance * Math.Sin(midRadians);
						ᜀ(ref x, ref y, midAngle, labelSize);
						RectangleF candidate = new RectangleF((float)x, (float)y, labelSize.Width, labelSize.Height);
						// The inside anchor is tried first, then the other ᜀ overload's point. An
						// empty point, with X and Y both zero, counts as no alternative.
						if (ᜀ(renderer, (float)startAngle, (float)remainingAngle, (float)sweep, (float)radius, (float)offset, candidate, label))
						{
							placed = true;
						}
						else
						{
							PointF alternative = ᜀ(renderer, (float)startAngle, (float)remainingAngle, (float)sweep, (float)radius, (float)offset, labelSize, label);
							if (!alternative.IsEmpty)
							{
								x = alternative.X;
								y = alternative.Y;
								placed = true;
							}
							else
							{
								placed = false;
								position = sprᵮ.ᜄ;
							}
						}
						break;
					}
				}
			}
			// The offsets are in y-up coordinates; subtracting y turns them into screen
			// coordinates.
			x = centerX + x;
			y = centerY - y;
			// This tests the stored position, not the local one, so a fallback to ᜄ skips this
			// path.
			if (label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜉ)
			{
				label.vbo().fjl = new Rectangle(sprច.ᜅ(x), sprច.ᜅ(y), sprច.ᜅ(labelSize.Width), sprច.ᜅ(labelSize.Height));
				label.vbo().fkb();
				x = label.vbo().fjk.X;
				y = label.vbo().fjk.Y;
			}
			RectangleF labelBounds = new RectangleF((float)x, (float)y, labelSize.Width, labelSize.Height);
			startAngle += sweep;
			remainingAngle -= sweep;
			label.vbg = labelBounds;
			label.vbh = labelBounds;
		}
	}

	/// <summary>
	/// Places the box for a label outside the pie, measured from the anchor. On the right it
	/// extends rightward, and from -112.5 to -247.5 it shifts a full width left. Near the top and
	/// bottom the shift ramps to half a width at -90, -270 and 90. Vertically the box hangs below
	/// the anchor at the bottom and sits above it at the top; at -180 it is centred, since (-135 +
	/// 180) * h / 90 = h / 2.
	/// </summary>
	private static void ᜁ(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle <= -67.5 && angle >= -112.5)
		{
			x -= (-67.5 - angle) * (double)size.Width / 45.0;
		}
		else if (angle <= -112.5 && angle >= -247.5)
		{
			x -= size.Width;
		}
		else if (angle <= -247.5 && angle >= -292.5)
		{
			x -= (angle - -292.5) * (double)size.Width / 45.0;
		}
		else if (angle >= 67.5 && angle <= 90.0)
		{
			x -= (angle - 67.5) * (double)size.Width / 45.0;
		}
		if (angle <= -135.0 && angle >= -225.0)
		{
			y += (-135.0 - angle) * (double)size.Height / 90.0;
		}
		else if (angle <= -225.0 && angle >= -315.0)
		{
			y += size.Height;
		}
		else if (angle <= 90.0 && angle >= 45.0)
		{
			y += size.Height;
		}
		else if (angle < -315.0 && angle >= -360.0)
		{
			y += (angle - -405.0) * (double)size.Height / 90.0;
		}
		else if (angle <= 45.0 && angle >= -45.0)
		{
			y += (angle - -45.0) * (double)size.Height / 90.0;
		}
	}

	/// <summary>
	/// Places the box for a label inside the pie so it extends toward the centre. On the right side
	/// it shifts a full width left, and near the top and bottom the shift is half a width at -90,
	/// -270 and 90. The box sits above the anchor from -157.5 to -22.5 and below it at the top; at
	/// 0 it is centred, since 22.5 * h / 45 = h / 2.
	/// </summary>
	private static void ᜀ(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle >= -112.5 && angle <= -67.5)
		{
			x -= (angle - -112.5) * (double)size.Width / 45.0;
		}
		else if (angle >= -292.5 && angle <= -247.5)
		{
			x -= (-247.5 - angle) * (double)size.Width / 45.0;
		}
		else if (angle > 67.5 && angle <= 90.0)
		{
			x -= (112.5 - angle) * (double)size.Width / 45.0;
		}
		else if (angle >= -67.5 && angle <= 67.5)
		{
			x -= size.Width;
		}
		else if (angle <= -292.5)
		{
			x -= size.Width;
		}
		if (angle <= 22.5 && angle >= -22.5)
		{
			y += (22.5 - angle) * (double)size.Height / 45.0;
		}
		else if (angle <= -337.5)
		{
			y += (-337.5 - angle) * (double)size.Height / 45.0;
		}
		else if (angle >= -202.5 && angle <= -157.5)
		{
			y += (angle - -202.5) * (double)size.Height / 45.0;
		}
		else if (angle >= -157.5 && angle <= -22.5)
		{
			y += size.Height;
		}
	}
}
