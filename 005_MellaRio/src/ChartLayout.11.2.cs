internal partial struct ChartLayout {
	/// <summary>
	/// Returns the pixel offset, within the span starting at A_1 and A_2 long, where this axis's
	/// crossing value falls, and stores the clamped crossing back on A_0 through SetCrossing. An
	/// empty series list yields 0 and leaves the crossing unchanged.
	/// </summary>
	internal static float InterpolatePosition(ChartAxis A_0, int A_1, int A_2, bool A_3, SeriesList A_4) {
		if (A_4.Count == 0) {
			return 0f;
		}
		float result = 0f;
		// A_3 flips the axis's own reversal, so the offset is measured from the far end (A_1 +
		// A_2) when exactly one of the two is set.
		bool flag = A_3 ? !A_0.IsReversed() : A_0.IsReversed();
		DataSeriesSource source = A_0.GetSource();
		// For hidden storage, min, max and crossing are whole base units counted through
		// FormatHelper, and the crossing is aligned to a unit before clamping.
		if (A_0.GetStorageMode() == StorageMode.Hidden) {
			LegendPosition position = A_0.GetPosition();
			int num3 = (int)A_0.GetMaximum();
			int num7 = (int)A_0.GetMinimum();
			int num;
			if (A_0.IsBetweenTicks() || source.HasSpacing()) {
				// Between ticks or with spacing, the maximum is pushed out by one base unit so the
				// last item gets a full slot.
				num3 = FormatHelper.AddUnits(position, position, 1, num3, source.GetBaseUnit());
				num = FormatHelper.CountUnits(position, num3, num7, A_0.GetSource().GetBaseUnit());
			} else {
				num = FormatHelper.CountUnits(position, num3, num7, A_0.GetSource().GetBaseUnit());
				// In this branch, a zero unit span is raised to 1 so the division on the later
				// lines has a non-zero divisor.
				if (num == 0) {
					num = 1;
				}
			}
			int num10 = FormatHelper.AlignToUnit(position, (int)A_0.GetCrossValue(), source.GetBaseUnit());
			if (A_0.GetValueType() == ValueType.Fixed) {
				num10 = num3;
			}
			if (num10 > num3) {
				num10 = num3;
			} else if (num10 < num7) {
				num10 = num7;
			}
			A_0.SetCrossing((double)num10);
			if (flag) {
				result = A_1 + A_2 - (float)FormatHelper.CountUnits(position, num10, num7, A_0.GetSource().GetBaseUnit()) / (float)num * A_2;
			} else {
				result = A_1 + (float)FormatHelper.CountUnits(position, num10, num7, A_0.GetSource().GetBaseUnit()) / (float)num * A_2;
			}
			return result;
		}
		// For category data, the scale runs from 1 to the largest group size, plus one slot when
		// between ticks or spaced, and is never below 2. For example, 3 categories between ticks
		// give 4, and a crossing of 2 maps to A_1 + (2-1)/(4-1)*A_2.
		int num15 = LargestGroupSize(A_4.GetItems());
		if (A_0.IsBetweenTicks() || source.HasSpacing()) {
			num15++;
		}
		int num14 = 1;
		if (num15 <= num14) {
			num15 = 2;
		}
		double num16 = A_0.GetCrossValue();
		if (A_0.GetValueType() == ValueType.Fixed) {
			num16 = num15;
		}
		if (num16 > num15) {
			num16 = num15;
		} else if (num16 < num14) {
			num16 = num14;
		}
		if (!A_4.GetSeries(0).IsNumeric()) {
			A_0.SetCrossing(num16);
			if (flag) {
				result = (float)(A_1 + (num15 - num16) / (num15 - num14) * A_2);
			} else {
				result = (float)(A_1 + (num16 - num14) / (num15 - num14) * A_2);
			}
			return result;
		}
		// Numeric data is interpolated linearly in scaled space when the axis is logarithmic, and
		// the crossing is converted back with FromScale before it is stored. For example, with min
		// 0, max 100, crossing 25, A_1 10 and A_2 200, the result is 60, or 160 when flagged.
		double num8 = A_0.IsLogarithmic() ? A_0.ToScale(A_0.GetCrossValue()) : A_0.GetCrossValue();
		double num12 = A_0.IsLogarithmic() ? A_0.ToScale(A_0.GetMaximum()) : A_0.GetMaximum();
		double num17 = A_0.IsLogarithmic() ? A_0.ToScale(A_0.GetMinimum()) : A_0.GetMinimum();
		if (A_0.GetValueType() == ValueType.Fixed) {
			num8 = num12;
		}
		if (num8 > num12) {
			num8 = num12;
		}
		if (num8 < num17) {
			num8 = num17;
		}
		A_0.SetCrossing(A_0.IsLogarithmic() ? A_0.FromScale(num8) : num8);
		if (flag) {
			result = (float)(A_1 + (num12 - num8) / (num12 - num17) * A_2);
		} else {
			result = (float)(A_1 + (num8 - num17) / (num12 - num17) * A_2);
		}
		return result;
	}

	/// <summary>
	/// Sets A_0.Placement from A_0's axis kind and from how the other axis A_1 crosses. These are
	/// the same Placement codes ArrangeDockedBounds switches on.
	/// </summary>
	private static void ResolveAnchors(ChartAxis A_0, ChartAxis A_1, SeriesList A_2, DataSeriesSource A_3) {
		TokenKind kind = A_2.GetSeries(0).GetKind();
		switch (A_0.GetAxisKind()) {
		case AxisKind.Horizontal:
			A_0.Placement = A_1.IsReversed() ? 1 : 2;
			return;
		case AxisKind.Vertical:
			A_0.Placement = A_1.IsReversed() ? 2 : 1;
			return;
		case AxisKind.Horizontal2:
			A_0.Placement = 0;
			return;
		// Only the Depth case falls through. It starts at code 3 and may be overridden by the
		// rules below.
		case AxisKind.Depth:
			break;
		default:
			return;
		}
		A_0.Placement = 3;
		if (A_1.GetValueType() == ValueType.Fixed) {
			A_0.Placement = A_1.IsReversed() ? 1 : 2;
		} else if (A_1.GetValueType() == ValueType.Auto) {
			if (A_1.GetEdgeKind() == EdgeKind.Minimum || A_1.GetEdgeKind() == EdgeKind.Custom) {
				A_1.SetCrossing(0.0);
			} else if (A_1.GetEdgeKind() == EdgeKind.Auto || A_1.GetEdgeKind() == EdgeKind.Maximum) {
				if (kind == TokenKind.Literal || kind == TokenKind.Text2) {
					A_1.SetCrossing(0.0);
				} else {
					A_1.SetCrossing(A_1.GetMinimum());
				}
			}
		}
		if (A_1.GetValueType() != ValueType.Custom) {
			return;
		}
		// Here the placement changes only if the crossing is at or below A_1's minimum.
		if (A_1.GetStorageMode() == StorageMode.Hidden
			|| (A_1.GetEdgeKind() != EdgeKind.Auto && A_1.GetEdgeKind() != EdgeKind.Maximum)
			|| A_2.GetSeries(0).GetKind() == TokenKind.Text2
			|| A_2.GetSeries(0).GetKind() == TokenKind.Literal) {
			double minimum = A_1.GetMinimum();
			if (A_1.GetCrossValue() <= minimum) {
				A_0.Placement = A_1.IsReversed() ? 2 : 1;
			}
			return;
		}
		// Repeats the category-slot clamp from InterpolatePosition, and it changes the placement
		// only when the crossing clamps to the first slot (1).
		int result = LargestGroupSize(A_2.GetItems());
		if (A_1.IsBetweenTicks() || A_3.HasSpacing()) {
			result++;
		}
		int num2 = 1;
		if (result <= num2) {
			result = 2;
		}
		double num4 = A_1.GetCrossValue();
		if (A_1.GetValueType() == ValueType.Fixed) {
			num4 = result;
		}
		if (num4 > result) {
			num4 = result;
		} else if (num4 < num2) {
			num4 = num2;
		}
		if (num4 == num2) {
			A_0.Placement = A_1.IsReversed() ? 2 : 1;
		}
	}

	/// <summary>
	/// Reserves room for two docked sizes, A_3 and A_4, around the plot. When A_6 is set it works
	/// on heights and Y, otherwise on widths and X. An automatic plot area with an inner layout, or
	/// a secondary source, grows the source's stored plot bounds; otherwise the ref rectangle A_5
	/// shrinks.
	/// </summary>
	private static void ArrangeDockedBounds(DataSeriesSource A_0, RenderContext2 A_1, ChartAxis A_2, System.Drawing.Size A_3, System.Drawing.Size A_4, ref System.Drawing.Rectangle A_5, bool A_6) {
		if (A_6) {
			switch (A_2.Placement) {
			case 1:
				if (!A_0.GetPlotArea().IsManual() && (A_0.GetPlotLayout().IsInner() || A_0.IsSecondary())) {
					A_0.PlotHeight += A_3.Height;
					A_0.PlotHeight += A_4.Height;
					// The title is shifted down by the same amount the plot height grew, so it
					// stays below the added space.
					A_0.GetTitle().Location.Y += A_3.Height + A_4.Height;
				} else {
					A_5.Height -= A_3.Height;
					A_5.Height -= A_4.Height;
				}
				break;
			case 2:
				if (!A_0.GetPlotArea().IsManual() && (A_0.GetPlotLayout().IsInner() || A_0.IsSecondary())) {
					A_0.PlotY -= A_3.Height;
					A_0.PlotHeight += A_3.Height;
					A_0.PlotY -= A_4.Height;
					A_0.PlotHeight += A_4.Height;
				} else {
					A_5.Y += A_3.Height;
					A_5.Height -= A_3.Height;
					A_5.Y += A_4.Height;
					A_5.Height -= A_4.Height;
				}
				break;
			case 3:
				if (A_0.GetPlotArea().IsManual() && A_0.HasSpacing()) {
					A_5.Height -= 5;
				}
				break;
			}
			return;
		}
		switch (A_2.Placement) {
		case 1:
			if (!A_0.GetPlotArea().IsManual() && (A_0.GetPlotLayout().IsInner() || A_0.IsSecondary())) {
				if (A_0.HasSpacing()) {
					System.Drawing.Size size2 = A_0.GetTitle().GetSize();
					// With spacing, only the part of the combined widths beyond the title width is
					// taken. For example, widths 30 and 20 against a title width of 40 shift by
					// 10.
					if (A_3.Width + A_4.Width > size2.Width) {
						A_0.PlotX -= A_3.Width + A_4.Width - size2.Width;
						A_0.PlotWidth += A_3.Width + A_4.Width - size2.Width;
					}
				} else {
					A_0.PlotX -= A_3.Width;
					A_0.PlotWidth += A_3.Width;
					A_0.PlotX -= A_4.Width;
					A_0.PlotWidth += A_4.Width;
				}
			} else if (A_0.HasSpacing()) {
				System.Drawing.Size size = A_0.GetTitle().GetSize();
				if (A_3.Width + A_4.Width > size.Width) {
					A_5.X += A_3.Width + A_4.Width - size.Width;
					A_5.Width -= A_3.Width + A_4.Width - size.Width;
				}
			} else {
				A_5.X += A_3.Width;
				A_5.Width -= A_3.Width;
				A_5.X += A_4.Width;
				A_5.Width -= A_4.Width;
			}
			break;
		case 2:
			if (!A_0.GetPlotArea().IsManual() && (A_0.GetPlotLayout().IsInner() || A_0.IsSecondary())) {
				A_0.PlotWidth += A_3.Width;
				A_0.PlotWidth += A_4.Width;
			} else {
				A_5.Width -= A_3.Width;
				A_5.Width -= A_4.Width;
			}
			break;
		}
	}

	/// <summary>
	/// Pulls the source's plot bounds inside the control and keeps A_1's margins to the plot edges.
	/// The margins are measured before any change.
	/// </summary>
	private static void ClampToMargins(DataSeriesSource A_0, ref System.Drawing.Rectangle A_1) {
		int x = A_1.X - A_0.PlotX;
		int num3 = A_0.PlotX + A_0.PlotWidth - A_1.Right;
		int y = A_1.Y - A_0.PlotY;
		int num4 = A_0.PlotY + A_0.PlotHeight - A_1.Bottom;
		// A negative PlotX is reset to 0, and A_1.X becomes its former offset while its right edge
		// stays fixed. For example, PlotX -10 and A_1.X 5 give A_1.X 15.
		if (A_0.PlotX < 0) {
			A_0.PlotX = 0;
			int right = A_1.Right;
			A_1.X = x;
			A_1.Width = right - A_1.X;
		}
		if (A_0.PlotWidth > A_0.GetWidth()) {
			A_0.PlotWidth = A_0.GetWidth();
		}
		// A_1's right edge is capped so its original right margin still fits inside the control
		// width. The vertical steps below mirror this with Y and height.
		int num2 = A_0.GetWidth() - num3;
		if (A_1.Right > num2) {
			A_1.Width = num2 - A_1.X;
		}
		if (A_0.PlotY < 0) {
			A_0.PlotY = 0;
			int bottom = A_1.Bottom;
			A_1.Y = y;
			A_1.Height = bottom - A_1.Y;
		}
		if (A_0.PlotHeight > A_0.GetHeight()) {
			A_0.PlotHeight = A_0.GetHeight();
		}
		int num = A_0.GetHeight() - num4;
		if (A_1.Bottom > num) {
			A_1.Height = num - A_1.Y;
		}
	}
}
