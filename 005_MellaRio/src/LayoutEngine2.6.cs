/*
 * Decides where a value axis sits relative to the axis it crosses, then shrinks a plot rectangle
 * to leave room for that axis's labels and title. ComputeDockMode writes axis.Dock as 0, 1, 2 or 3
 * from the axis's item kind and the cross axis's level, reversal and crossing value, and sometimes
 * sets that crossing value. The shrink methods read Dock to decide which side of the bounds gives
 * up space, so the dock must be computed first. Dock 3 is handed to ScaleToSize, which places the
 * label band at the crossing point. Gap is shared spacing used only when a side area meets a
 * vertical axis.
 */
using System.Drawing;

internal partial class LayoutEngine2 {
	public static int Gap;

	/// <summary>
	/// Low and High pick an edge directly, swapped when the cross axis is reversed, and None sets
	/// 0. NextTo falls through: it starts at 3 and moves to an edge when the crossing lands at an
	/// end. Any other kind leaves Dock as it was.
	/// </summary>
	private static void ComputeDockMode(ValueAxis axis, ValueAxis crossAxis, SeriesCollection series, ChartModel chart) {
		ElementKind2 firstKind;
		// The first series' element kind picks the Auto crossing point for category cross axes
		// below.
		firstKind = series.GetItem(0).GetElementKind();
		switch (axis.GetItemKind()) {
			case ItemKind.Low:
				axis.Dock = 2;
				if (crossAxis.IsReversed()) {
					axis.Dock = 1;
				}
				return;
			case ItemKind.High:
				axis.Dock = 1;
				if (crossAxis.IsReversed()) {
					axis.Dock = 2;
				}
				return;
			case ItemKind.NextTo:
				break;
			case ItemKind.None:
				axis.Dock = 0;
				return;
			default:
				return;
		}
		axis.Dock = 3;
		if (crossAxis.GetLevel() == Level.Maximum) {
			if (crossAxis.IsReversed()) {
				axis.Dock = 1;
			}
			else {
				axis.Dock = 2;
			}
		}
		else if (crossAxis.GetLevel() == Level.Auto) {
			// Under Auto, only the cross axis's crossing value changes; Dock stays 3 and the
			// method returns at the Custom check.
			if (crossAxis.GetCellKind() == CellKind4.Value || crossAxis.GetCellKind() == CellKind4.Series) {
				crossAxis.SetCrossesAt(0d);
			}
			else if (crossAxis.GetCellKind() == CellKind4.Automatic || crossAxis.GetCellKind() == CellKind4.Category) {
				if (IsSeparatorKind(firstKind)) {
					crossAxis.SetCrossesAt(0d);
				}
				else {
					crossAxis.SetCrossesAt(crossAxis.GetMinimum());
				}
			}
		}
		if (crossAxis.GetLevel() != Level.Custom) {
			return;
		}
		// On a non-vertical category cross axis that is not drawn as horizontal bars, the crossing
		// counts category slots. For example, groups of 4 drawn between categories give maxCount
		// 5, so a crossing of 7 clamps to 5 and 0 clamps to 1.
		if (crossAxis.GetOrientation() != Orientation3.Vertical
			&& (crossAxis.GetCellKind() == CellKind4.Automatic || crossAxis.GetCellKind() == CellKind4.Category)
			&& series.GetItem(0).GetElementKind() != ElementKind2.HorizontalBar
			&& series.GetItem(0).GetElementKind() != ElementKind2.HorizontalBar3D) {
			int maxCount;
			maxCount = GetMaxGroupSize(series.GetItems());
			if (crossAxis.IsBetweenCategories() || chart.HasSideArea()) {
				maxCount++;
			}
			int minCount;
			minCount = 1;
			if (maxCount <= minCount) {
				maxCount = 2;
			}
			double crossesAt;
			crossesAt = crossAxis.GetCrossesAt();
			if (crossAxis.GetLevel() == Level.Maximum) {
				crossesAt = maxCount;
			}
			if (crossesAt > maxCount) {
				crossesAt = maxCount;
			}
			else if (crossesAt < minCount) {
				crossesAt = minCount;
			}
			// Only a crossing on the first slot moves the axis to an edge; any other slot keeps
			// Dock 3.
			if (crossAxis.IsReversed()) {
				if (crossesAt == minCount) {
					axis.Dock = 2;
				}
			}
			else if (crossesAt == minCount) {
				axis.Dock = 1;
			}
			return;
		}
		// On other cross axes, a crossing at or below the minimum sends the axis to an edge.
		double minimum;
		minimum = crossAxis.GetMinimum();
		if (crossAxis.GetCrossesAt() <= minimum) {
			if (crossAxis.IsReversed()) {
				axis.Dock = 2;
			}
			else {
				axis.Dock = 1;
			}
		}
	}

	/// <summary>
	/// Takes label and title room off the side named by Dock; with alongY false, dock 3 and dock 0
	/// leave the bounds as they are.
	/// </summary>
	private static void ShrinkByMargins(ChartModel chart, RenderContext context, ValueAxis axis, Size labelSize, Size titleSize, ref Rectangle bounds, bool alongY) {
		if (alongY) {
			switch (axis.Dock) {
				case 1:
					bounds.Height -= labelSize.Height;
					bounds.Height -= titleSize.Height;
					break;
				case 2:
					bounds.Y += labelSize.Height;
					bounds.Height -= labelSize.Height;
					bounds.Y += titleSize.Height;
					bounds.Height -= titleSize.Height;
					break;
				case 3:
					if (chart.HasSideArea()) {
						bounds.Height -= 5;
					}
					break;
			}
		}
		else {
			switch (axis.Dock) {
				case 1:
					// With a side area, only the part wider than that area is taken. For example,
					// a label of 30 and a title of 20 against a 40-wide area move X by 10.
					if (chart.HasSideArea()) {
						Size area;
						area = chart.GetSideArea().GetSize();
						if (labelSize.Width + titleSize.Width > area.Width) {
							bounds.X += labelSize.Width + titleSize.Width - area.Width;
							bounds.Width -= labelSize.Width + titleSize.Width - area.Width;
						}
					}
					else {
						bounds.X += labelSize.Width;
						bounds.Width -= labelSize.Width;
						bounds.X += titleSize.Width;
						bounds.Width -= titleSize.Width;
					}
					break;
				case 2:
					bounds.Width -= labelSize.Width;
					bounds.Width -= titleSize.Width;
					break;
			}
		}
		MathUtil.Normalize(ref bounds);
	}

	/// <summary>
	/// Works like ShrinkByMargins but with one margin in place of a title size; dock 3 is handed to
	/// ScaleToSize.
	/// </summary>
	private static void ShrinkByMargin(ChartModel chart, RenderContext context, ValueAxis axis, Size labelSize, int margin, ref Rectangle bounds, bool alongX) {
		if (alongX) {
			switch (axis.Dock) {
				case 1:
					if (chart.HasSideArea()) {
						Size area;
						area = chart.GetSideArea().GetSize();
						if (labelSize.Width + margin > area.Width) {
							bounds.X += labelSize.Width + margin - area.Width;
							bounds.Width -= labelSize.Width + margin - area.Width;
						}
					}
					else {
						bounds.X += labelSize.Width + margin;
						bounds.Width -= labelSize.Width + margin;
					}
					break;
				case 2:
					bounds.Width -= labelSize.Width + margin;
					break;
				case 3:
					ScaleToSize(DashPainter.ResolveCellFormat(axis), ref bounds, alongX, labelSize, margin);
					break;
			}
		}
		else {
			// A non-vertical axis beside a side area is set to Dock 0, centred, with no margin, so
			// the switch below matches no case.
			if (chart.HasSideArea() && axis.GetOrientation() != Orientation3.Vertical) {
				axis.Dock = 0;
				axis.SetHorizontalAlignment(Alignment3.Center);
				axis.SetVerticalAlignment(Alignment3.Center);
				margin = 0;
			}
			switch (axis.Dock) {
				case 1:
					bounds.Height -= labelSize.Height + margin;
					break;
				case 2:
					if (chart.HasSideArea() && axis.GetOrientation() == Orientation3.Vertical) {
						bounds.Y += labelSize.Height + margin;
						// Next to a side area, a vertical axis docked here also gives up Gap.
						bounds.Height -= labelSize.Height + margin + Gap;
					}
					else {
						bounds.Y += labelSize.Height + margin;
						bounds.Height -= labelSize.Height + margin;
					}
					break;
				case 3:
					if (chart.HasSideArea() && axis.GetOrientation() == Orientation3.Vertical) {
						bounds.Height -= Gap;
					}
					else {
						ScaleToSize(DashPainter.ResolveCellFormat(axis), ref bounds, alongX, labelSize, margin);
					}
					break;
			}
		}
		MathUtil.Normalize(ref bounds);
	}

	/// <summary>
	/// Maps the crossing value, log-scaled on logarithmic axes and clamped to the range, to a pixel
	/// offset along the extent. It then trims whatever the padded label needs beyond that offset.
	/// </summary>
	internal static void ScaleToSize(ValueAxis axis, ref Rectangle bounds, bool alongX, Size size, int margin) {
		Size padded;
		padded = new Size(size.Width, size.Height);
		padded.Width += margin;
		padded.Height += margin;
		float extent;
		extent = bounds.Height;
		if (alongX) {
			extent = bounds.Width;
		}
		double crossing;
		if (axis.IsLogarithmic()) {
			crossing = MathUtil.ToLogScale(axis.GetCrossesAt());
		}
		else {
			crossing = axis.GetCrossesAt();
		}
		double maximum;
		if (axis.IsLogarithmic()) {
			maximum = MathUtil.ToLogScale(axis.GetMaximum());
		}
		else {
			maximum = axis.GetMaximum();
		}
		double minimum;
		if (axis.IsLogarithmic()) {
			minimum = MathUtil.ToLogScale(axis.GetMinimum());
		}
		else {
			minimum = axis.GetMinimum();
		}
		if (axis.GetLevel() == Level.Maximum) {
			crossing = maximum;
		}
		if (crossing > maximum) {
			crossing = maximum;
		}
		if (crossing < minimum) {
			crossing = minimum;
		}
		float position;
		// Example: range 0 to 100, crossing 25, width 200 gives position 50. A padded width of 70
		// gives an excess of 20, so X moves 20 and the width becomes 180. Position rescales to 45,
		// and the second pass moves X by 25 in all.
		position = (float)((crossing - minimum) / (maximum - minimum) * extent);
		if (alongX) {
			Rectangle original;
			original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			// Each pass starts again from the original rectangle, so the second pass only refines
			// position and does not shrink twice.
			for (int attempts = 2; attempts > 0; attempts--) {
				bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
				int excess;
				excess = (int)(padded.Width - position);
				if (excess > 0) {
					if (axis.IsReversed()) {
						bounds.Width -= excess;
					}
					else {
						bounds.X += excess;
						bounds.Width -= excess;
					}
				}
				position = bounds.Width * position / original.Width;
			}
			return;
		}
		Rectangle start;
		start = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		for (int tries = 2; tries > 0; tries--) {
			bounds = new Rectangle(start.X, start.Y, start.Width, start.Height);
			int overflow;
			// The int cast truncates, so a fractional overflow below one pixel leaves the bounds
			// untouched.
			overflow = (int)(padded.Height - position);
			if (overflow > 0) {
				if (axis.IsReversed()) {
					bounds.Y += overflow;
					bounds.Height -= overflow;
				}
				else {
					bounds.Height -= overflow;
				}
			}
			position = bounds.Height * position / start.Height;
		}
	}
}
