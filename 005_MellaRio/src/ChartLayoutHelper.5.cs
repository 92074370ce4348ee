/*
 * Assigns palette colors to every series of a chart and to each of its non-null data points,
 * setting fill, line and marker colors and resolving Automatic marker shapes. Series are walked in
 * collection order, and each series index picks colors from the palette chosen by UsesFillPalette.
 * Outside the fill palette, the line color is read eight slots past the fill color. A point either
 * copies its series colors or, when colors vary by point, takes colors keyed by its own sample
 * index. The private kind-set helpers decide which chart kinds get line colors, and the hollow
 * helpers decide when a marker fill is left empty.
 */
using System.Drawing;

internal partial class ChartLayoutHelper
{
	internal static void ParseMarkup(ChartModel2 chart)
	{
		// PrepareSeries runs before GetSeries is read, so the loop below sees whatever it
		// produces, but only when the chart area border is in Automatic mode.
		if (chart.GetChartArea().GetBorder().GetMode() == AnchorMode.Automatic)
		{
			chart.PrepareSeries();
		}
		SeriesCollection seriesList = chart.GetSeries();
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries series = seriesList.GetItem(seriesIndex);
			int index = series.GetIndex();
			TokenKind kind = series.GetKind();
			bool hasMarkers = series.HasMarkers();
			Color fillColor = chart.GetPalette(series.UsesFillPalette()).GetColor(index);
			// Example: series index 2 on the non-fill palette takes its fill from slot 2 and its
			// line from slot 10. On the fill palette, both come from slot 2.
			int lineColorIndex = index;
			if (!series.UsesFillPalette())
			{
				lineColorIndex += 8;
			}
			Color lineColor = chart.GetPalette(series.UsesFillPalette()).GetColor(lineColorIndex);
			series.GetFill().SetColor(fillColor);
			if (series.UsesFillPalette())
			{
				// A line is recolored when its mode is Automatic, or when it is visible with a
				// mode other than None. The kind must also be in the six-kind marker-line set.
				if ((series.GetLine().GetMode() == AnchorMode.Automatic || (series.GetLine().IsVisible() && series.GetLine().GetMode() != AnchorMode.None)) && IsMarkerLineKind(kind))
				{
					series.GetLine().ApplyColor(lineColor);
				}
				if (hasMarkers)
				{
					// On the fill palette, a marker that is not None gets a black border and a
					// line-colored fill. Afterwards the shape is forced to Square even if it was
					// None.
					if (series.GetMarker().GetShape() != MarkerShape.None)
					{
						series.GetMarker().GetBorder().ApplyColor(Color.Black);
						series.GetMarker().GetFill().SetColor(lineColor);
					}
					series.GetMarker().SetShape(MarkerShape.Square);
				}
			}
			else
			{
				if ((series.GetLine().GetMode() == AnchorMode.Automatic || (series.GetLine().IsVisible() && series.GetLine().GetMode() != AnchorMode.None)) && IsSeriesLineKind(kind))
				{
					series.GetLine().ApplyColor(lineColor);
				}
				if (hasMarkers)
				{
					// An Automatic marker decides hollowness from the series index, while an
					// explicit shape decides it from the shape itself.
					if (series.GetMarker().GetShape() == MarkerShape.Automatic)
					{
						series.GetMarker().GetBorder().ApplyColor(lineColor);
						series.GetMarker().GetFill().SetColor(IsHollowIndex(index) ? Color.Empty : lineColor);
					}
					else if (series.GetMarker().GetShape() != MarkerShape.None)
					{
						series.GetMarker().GetBorder().ApplyColor(lineColor);
						series.GetMarker().GetFill().SetColor(IsHollowShape(series.GetMarker().GetShape()) ? Color.Empty : lineColor);
					}
					// The shape is resolved only after coloring, so the Automatic check above
					// still sees the unresolved value.
					if (series.GetMarker().GetShape() == MarkerShape.Automatic)
					{
						series.GetMarker().SetShape(CellDrawer.SelectMarkerShape(series, index));
					}
				}
			}
			// Per-point kinds may vary colors by point even when the chart holds several series.
			bool perPoint = IsPerPointKind(series.GetKind());
			SampleCollection samples = series.GetSamples();
			for (int sampleIndex = 0; sampleIndex < samples.Count; sampleIndex++)
			{
				DataPoint3 point = samples.GetSample(sampleIndex);
				// Null samples are skipped but still advance sampleIndex, so later points keep
				// their positional color slot.
				if (point == null)
				{
					continue;
				}
				// Example: with one series, varying by point applies to any kind. With two series,
				// it applies only to the eight per-point kinds.
				if (series.VaryColorsByPoint() && (perPoint || seriesList.Count == 1))
				{
					// Example: sampleIndex 2 on the non-fill palette takes its fill from slot 2
					// and its line from slot 10.
					Color pointFillColor = chart.GetPalette(series.UsesFillPalette()).GetColor(sampleIndex);
					int pointColorIndex = sampleIndex;
					if (!series.UsesFillPalette())
					{
						pointColorIndex += 8;
					}
					Color pointLineColor = chart.GetPalette(series.UsesFillPalette()).GetColor(pointColorIndex);
					point.GetFill().SetColor(pointFillColor);
					if (series.UsesFillPalette())
					{
						if ((point.GetLine().GetMode() == AnchorMode.Automatic || (point.GetLine().IsVisible() && point.GetLine().GetMode() != AnchorMode.None)) && IsMarkerLineKind(kind))
						{
							point.GetLine().ApplyColor(pointLineColor);
						}
						if (hasMarkers)
						{
							if (point.GetMarker().GetShape() != MarkerShape.None)
							{
								point.GetMarker().GetBorder().ApplyColor(pointLineColor);
								point.GetMarker().GetFill().SetColor(Color.Black);
							}
							point.GetMarker().SetShape(MarkerShape.Square);
						}
					}
					else
					{
						// Point lines use the wider IsPointLineKind set, so Kind59 and Kind61
						// recolor point lines but never the series line.
						if ((point.GetLine().GetMode() == AnchorMode.Automatic || (point.GetLine().IsVisible() && point.GetLine().GetMode() != AnchorMode.None)) && IsPointLineKind(kind))
						{
							point.GetLine().ApplyColor(pointLineColor);
						}
						if (hasMarkers)
						{
							if (point.GetMarker().GetShape() == MarkerShape.Automatic)
							{
								point.GetMarker().GetBorder().ApplyColor(pointLineColor);
								point.GetMarker().GetFill().SetColor(IsHollowIndex(sampleIndex) ? Color.Empty : pointLineColor);
							}
							else if (point.GetMarker().GetShape() != MarkerShape.None)
							{
								point.GetMarker().GetBorder().ApplyColor(lineColor);
								point.GetMarker().GetFill().SetColor(IsHollowShape(point.GetMarker().GetShape()) ? Color.Empty : lineColor);
							}
							if (point.GetMarker().GetShape() == MarkerShape.Automatic)
							{
								point.GetMarker().SetShape(CellDrawer.SelectMarkerShape(series, sampleIndex));
							}
						}
					}
				}
				else
				{
					// Without per-point variation, a point reuses the series colors. Hollowness
					// and the Automatic shape choice are both keyed by the series index, not the
					// sample index.
					point.GetFill().SetColor(fillColor);
					if (series.UsesFillPalette())
					{
						if ((point.GetLine().GetMode() == AnchorMode.Automatic || (point.GetLine().IsVisible() && point.GetLine().GetMode() != AnchorMode.None)) && IsMarkerLineKind(kind))
						{
							point.GetLine().ApplyColor(lineColor);
						}
						if (hasMarkers)
						{
							if (point.GetMarker().GetShape() != MarkerShape.None)
							{
								point.GetMarker().GetBorder().ApplyColor(Color.Black);
								point.GetMarker().GetFill().SetColor(lineColor);
							}
							point.GetMarker().SetShape(MarkerShape.Square);
						}
					}
					else
					{
						if ((point.GetLine().GetMode() == AnchorMode.Automatic || (point.GetLine().IsVisible() && point.GetLine().GetMode() != AnchorMode.None)) && IsPointLineKind(kind))
						{
							point.GetLine().ApplyColor(lineColor);
						}
						if (hasMarkers)
						{
							if (point.GetMarker().GetShape() == MarkerShape.Automatic)
							{
								point.GetMarker().GetBorder().ApplyColor(lineColor);
								point.GetMarker().GetFill().SetColor(IsHollowIndex(index) ? Color.Empty : lineColor);
							}
							else if (point.GetMarker().GetShape() != MarkerShape.None)
							{
								point.GetMarker().GetBorder().ApplyColor(lineColor);
								point.GetMarker().GetFill().SetColor(IsHollowShape(point.GetMarker().GetShape()) ? Color.Empty : lineColor);
							}
							if (point.GetMarker().GetShape() == MarkerShape.Automatic)
							{
								point.GetMarker().SetShape(CellDrawer.SelectMarkerShape(series, index));
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Six kinds whose lines are recolored on the fill palette. Every one of them is also in
	/// IsSeriesLineKind.
	/// </summary>
	private static bool IsMarkerLineKind(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.Kind37:
		case TokenKind.Kind38:
		case TokenKind.Kind39:
		case TokenKind.Kind57:
		case TokenKind.Kind62:
		case TokenKind.Kind64:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Twelve kinds whose series line is recolored on the non-fill palette.
	/// </summary>
	private static bool IsSeriesLineKind(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.Kind37:
		case TokenKind.Kind38:
		case TokenKind.Kind39:
		case TokenKind.Kind40:
		case TokenKind.Kind41:
		case TokenKind.Kind42:
		case TokenKind.Kind57:
		case TokenKind.Kind58:
		case TokenKind.Kind60:
		case TokenKind.Kind62:
		case TokenKind.Kind63:
		case TokenKind.Kind64:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Adds Kind59 and Kind61 to the series set, giving fourteen kinds checked for point lines.
	/// </summary>
	private static bool IsPointLineKind(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.Kind37:
		case TokenKind.Kind38:
		case TokenKind.Kind39:
		case TokenKind.Kind40:
		case TokenKind.Kind41:
		case TokenKind.Kind42:
		case TokenKind.Kind57:
		case TokenKind.Kind58:
		case TokenKind.Kind59:
		case TokenKind.Kind60:
		case TokenKind.Kind61:
		case TokenKind.Kind62:
		case TokenKind.Kind63:
		case TokenKind.Kind64:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Eight kinds allowed to vary colors by point even in multi-series charts.
	/// </summary>
	private static bool IsPerPointKind(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.Kind35:
		case TokenKind.Kind36:
		case TokenKind.Kind44:
		case TokenKind.Kind45:
		case TokenKind.Kind46:
		case TokenKind.Kind47:
		case TokenKind.Kind48:
		case TokenKind.Kind49:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Hollowness repeats every nine indices. Example: 12 % 9 = 3 is hollow, while 10 % 9 = 1 is
	/// filled. A negative index gives a non-positive remainder in C#, so it never matches and stays
	/// filled.
	/// </summary>
	private static bool IsHollowIndex(int colorIndex)
	{
		int slot = colorIndex % 9;
		return slot == 3 || slot == 4 || slot == 6 || slot == 7 || slot == 8;
	}

	/// <summary>
	/// These five explicit shapes get Color.Empty as fill, while any other shape is filled with the
	/// line color.
	/// </summary>
	private static bool IsHollowShape(MarkerShape shape)
	{
		return shape == MarkerShape.Cross || shape == MarkerShape.Star || shape == MarkerShape.Plus || shape == MarkerShape.Dash || shape == MarkerShape.LongDash;
	}
}
