/*
 * Lays out line-type series that share one axis group over integer category values counted in
 * period units. It computes a pixel point for each data point, and draws drop lines, error-bar
 * vertices, line segments, high-low lines and up/down bars. For the passed series only, it records
 * label entries that DrawSegments then turns into labels. Each entry is an object array {series
 * index, point index, location, category axis}, and both methods rely on that slot order.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
	/// <summary>
	/// Unpacks each entry in the slot order written by BuildRowLayout and places one label per
	/// entry; an entry of another shape throws InvalidCastException at the casts. Label size is the
	/// unit size scaled by ShapeLayoutHelper.Tolerance and truncated to int.
	/// </summary>
	internal static void DrawSegments(RenderContext context, PrintLayout layout, ArrayList entries)
	{
		int i = 0;
		while (i < entries.Count) {
			var entry = (object[])entries[i];
			var seriesIndex = (int)entry[0];
			var pointIndex = (int)entry[1];
			var location = (PointF)entry[2];
			var axis = (AnimationEffect6)entry[3];
			var size = (int)(layout.GetUnitSize() * ShapeLayoutHelper.Tolerance);
			PlaceLabel(context, axis, seriesIndex, pointIndex, location, size);
			i++;
		}
		return;
	}

	/// <summary>
	/// Positions every Line or LineMarkers series in the group, but only the passed series gets
	/// drop lines, error-bar vertices, drawn segments and label entries. The other series only feed
	/// the high-low lines and up/down bars.
	/// </summary>
	private static ArrayList BuildRowLayout(RenderContext context, ChartSeries2 series, Rectangle bounds, float baseY, double baseValue)
	{
		PrintLayout layout = series.GetPrintLayout();
		SymbolSet[] tags = new SymbolSet[] { SymbolSet.Line, SymbolSet.LineMarkers };
		ArrowType2 group = series.GetAxisGroup();
		EntryCollection2 entries = layout.GetPageList();
		float gap = series.GetGapWidth() / 100f;
		bool modifiedFlag = layout.IsModifiedFlag();

		AnimationEffect6 categoryAxis;
		AnimationEffect6 valueAxis;
		ArrayList categories;
		// The primary group uses the first and third views as category and value axes; any other
		// group uses the second and fourth.
		if (group == ArrowType2.Primary) {
			categoryAxis = layout.GetPageOneView();
			valueAxis = layout.GetPageThreeView();
			categories = LabelFormatter.ToCategoryValues(layout.GetPageList().PrimaryItems(), modifiedFlag);
		} else {
			categoryAxis = layout.GetPageTwoView();
			valueAxis = layout.GetPageFourView();
			categories = LabelFormatter.ToCategoryValues(layout.GetPageList().SecondaryItems(), modifiedFlag);
		}

		// When IsRunning is true, the axis extremes and the base value pass through ComputeLog
		// before use.
		double maxValue = valueAxis.IsRunning()
			? valueAxis.ComputeLog(valueAxis.StartOffset())
			: valueAxis.StartOffset();
		double minValue = valueAxis.IsRunning()
			? valueAxis.ComputeLog(valueAxis.MoveDistance())
			: valueAxis.MoveDistance();
		baseValue = valueAxis.IsRunning() ? valueAxis.ComputeLog(baseValue) : baseValue;

		bool showDropLines = series.HasDropLines();
		LineFormat dropLines = series.GetDropLines();
		LineFormat highLowLines = series.GetHighLowLines();
		TextAutoFit upBars = series.GetUpBars();
		TextAutoFit downBars = series.GetDownBars();
		int count = categories.Count;
		CropMode unit = categoryAxis.Easing();
		int categoryMin = (int)categoryAxis.MoveDistance();
		int categoryMax = (int)categoryAxis.StartOffset();
		bool centered = categoryAxis.IsBetweenTicks() || layout.IsModified();

		int periods;
		// Centered points count both ends: a span of 4 periods gives 5 slots, otherwise 4. A zero
		// span is forced to 1 so the step below never divides by zero.
		if (centered) {
			periods = AutoFitLayout.DiffInPeriodUnits(unit, categoryMax, categoryMin, modifiedFlag) + 1;
		} else {
			periods = AutoFitLayout.DiffInPeriodUnits(unit, categoryMax, categoryMin, modifiedFlag);
			if (periods == 0) {
				periods = 1;
			}
		}

		// Pixel width per period; for example, a width of 500 over 5 periods gives 100.
		double step = (double)bounds.Width / (double)periods;
		float barWidth = 0f;
		ArrayList result = new ArrayList();
		ArrayList rows = new ArrayList();
		IList selected = entries.SelectByKindAndTags(group, tags);

		for (int s = 0; s < selected.Count; s++) {
			ChartSeries2 current = (ChartSeries2)selected[s];
			entries.IndexOfSelected(current, group, tags);
			int seriesIndex = current.GetSeriesIndex();
			ArrayList points = new ArrayList();

			for (int p = 0; p < count; p++) {
				AnimationSequence2 point = current.GetDataPoints().GetPoint(p);
				// A null placeholder marks a missing or blank point, and the later loops skip it.
				if (point == null || point.IsBlank()) {
					points.Add(null);
					continue;
				}

				// A category of 3 periods past the axis minimum, with a step of 100, lands at 300,
				// or at 350 when centered.
				int date = int.Parse(categories[p].ToString());
				date = AutoFitLayout.NormalizeToPeriodStart(unit, date, modifiedFlag);
				int offset = AutoFitLayout.DiffInPeriodUnits(unit, date, categoryMin, modifiedFlag);
				float position = (float)(step * offset);
				// Pixel width of one repeat step from this date; the value from the last non-blank
				// point is the one used for up/down bars.
				barWidth = (float)(step * AutoFitLayout.DiffInPeriodUnits(unit,
					AutoFitLayout.AddPeriods(categoryAxis.Easing(), categoryAxis.FadeEase(), (int)categoryAxis.RepeatCount(), date, modifiedFlag),
					date, modifiedFlag));
				if (centered) {
					position += (float)(step / 2d);
				}

				// IsLooping measures the position from the right edge instead of the left.
				float x = categoryAxis.IsLooping()
					? bounds.X + bounds.Width - position
					: bounds.X + position;
				float y = baseY;
				float value = (float)point.Offset();
				// For example, with a range of 0 to 100, a height of 200, a value of 30 and a base
				// of 0, delta is 60 pixels.
				float delta = (float)(value - baseValue) / (float)(maxValue - minValue) * bounds.Height;

				ShapeNode errorBars = series.GetErrorBars();
				PointF errorOrigin = new PointF(x, baseY);
				double plus = 0d;
				double minus = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				// Custom reads per-point plus and minus amounts, using 0 when the list is shorter
				// or conversion fails. FixedValue uses the scale both ways. Percentage takes scale
				// percent of the absolute value: a scale of 10 and a value of -40 give 4.
				if (errorBars != null) {
					switch (errorBars.GetStyleMode()) {
					case LabelMode.Custom:
						double amount = 0d;
						try {
							amount = errorBars.GetPrimaryItems().Count <= p
								? 0d
								: Convert.ToDouble(errorBars.GetPrimaryItems()[p]);
						} catch (Exception ex) {
							GraphicsUtils.LogException(ex);
						}
						plus = amount;
						try {
							amount = errorBars.GetSecondaryItems().Count <= p
								? 0d
								: Convert.ToDouble(errorBars.GetSecondaryItems()[p]);
						} catch (Exception ex) {
							GraphicsUtils.LogException(ex);
						}
						minus = amount;
						break;
					case LabelMode.FixedValue:
						plus = errorBars.GetScale();
						minus = plus;
						break;
					case LabelMode.Percentage:
						plus = errorBars.GetScale() * Math.Abs(value) / 100d;
						minus = plus;
						break;
					}
					// Lengths use the same value-range-to-height scaling as delta.
					plusLength = (float)plus / (float)(maxValue - minValue) * bounds.Height;
					minusLength = (float)minus / (float)(maxValue - minValue) * bounds.Height;
					if (valueAxis.IsLooping()) {
						errorOrigin.Y += delta;
					} else {
						errorOrigin.Y -= delta;
					}
				}
				if (errorBars != null && current.Equals(series)) {
					errorBars.AddVertex(errorOrigin, plusLength, minusLength);
				}

				if (valueAxis.IsLooping()) {
					y += delta;
				} else {
					y -= delta;
				}

				PointF location = new PointF(x, y);
				// The insertion keeps non-null points ordered by X; a point not left of any
				// existing point is appended.
				if (points.Count == 0) {
					points.Add(location);
				} else {
					int k = 0;
					for (; k < points.Count; k++) {
						if (points[k] == null) {
							continue;
						}
						if (location.X < ((PointF)points[k]).X) {
							points.Insert(k, location);
							break;
						}
					}
					if (k == points.Count) {
						points.Add(location);
					}
				}

				if (current.Equals(series)) {
					if (showDropLines) {
						dropLines.DrawLine(x, y, x, baseY);
					}
					point.Sequencer().SetLocation(x, y);
					result.Add(new object[] { seriesIndex, p, location, categoryAxis });
				}
			}

			// At least two slots are needed to draw; null gaps count toward this.
			if (current.Equals(series) && points.Count > 1) {
				DrawLineSegments(context, series, points, bounds);
			}
			rows.Add(points);
		}

		// For each category, gathers the Y of every row that has a point there. Open comes from
		// the first row and close from the last row, but only when that row has a point at this
		// slot.
		for (int p = 0; p < count; p++) {
			bool hasHigh = false;
			bool hasLow = false;
			float high = 0f;
			float low = 0f;
			float centerX = 0f;
			bool hasOpen = false;
			bool hasClose = false;
			float open = 0f;
			float close = 0f;

			for (int r = 0; r < rows.Count; r++) {
				ArrayList row = (ArrayList)rows[r];
				if (row.Count <= p || row[p] == null) {
					continue;
				}
				PointF pt = (PointF)row[p];
				centerX = pt.X;
				// The first point sets high, the second decides which one becomes low, and later
				// points widen the range. A lone point leaves hasLow false, so no high-low line is
				// drawn.
				if (!hasHigh) {
					high = pt.Y;
					hasHigh = true;
				} else if (hasLow) {
					if (high < pt.Y) {
						high = pt.Y;
					}
					if (low > pt.Y) {
						low = pt.Y;
					}
				} else if (high < pt.Y) {
					low = high;
					high = pt.Y;
					hasLow = true;
				} else {
					low = pt.Y;
					hasLow = true;
				}

				if (r == 0) {
					open = pt.Y;
					hasOpen = true;
				} else if (r == rows.Count - 1) {
					close = pt.Y;
					hasClose = true;
				}
			}

			if (series.HasHighLowLines() && hasHigh && hasLow) {
				highLowLines.DrawLine(centerX, high, centerX, low);
			}

			if (series.HasUpDownBars() && hasOpen && hasClose) {
				// The gap fraction shrinks the bar: a width of 100 with a 150% gap gives 40.
				int width = (int)(barWidth / (1f + gap));
				RectangleF bar = default(RectangleF);
				// An open Y at or above the close Y in pixels uses the down-bar format; otherwise
				// the up-bar format is used.
				if (open <= close) {
					bar.Width = (float)width;
					bar.Height = close - open;
					bar.X = centerX - bar.Width / 2f;
					bar.Y = open;
					TrimCellBounds(context, downBars, bar);
				} else {
					bar.Width = (float)width;
					bar.Height = open - close;
					bar.X = centerX - bar.Width / 2f;
					bar.Y = close;
					TrimCellBounds(context, upBars, bar);
				}
			}
		}

		return result;
	}
}
