/*
 * Builds the data-label text for one pie slice and either measures it or draws it. MeasureText and
 * DrawText resolve the same point, axis and formats, then join series name, category, value and
 * percent in that fixed order with the label's separator, unless custom text replaces them.
 * MeasureText returns the text size plus the legend-key width and padding. DrawText stores the
 * label bounds on its text format, draws the legend key when the series name is shown, and renders
 * the text in the padded rectangle that is left. Both methods apply the same padding rules, so a
 * size from MeasureText matches the layout DrawText uses.
 */
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
	/// <summary>
	/// Returns a zero size when the joined text is empty. Otherwise it returns the measured text
	/// size, always two paddings taller, and, when the series name is shown, wider by the legend
	/// key plus two paddings. With pointIndex -1 the value comes from the value argument instead of
	/// the point.
	/// </summary>
	internal static SizeF MeasureText(RenderContext3 context, ChartBuilder seriesCollection, int seriesIndex, int pointIndex, double percent, float maxWidth, float maxHeight, double value)
	{
		ChartSeries2 series = seriesCollection.GetSeries(seriesIndex);
		ChartModel2 chart = series.GetChart();
		DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
		// A point with no entry of its own falls back to the series default point, and that
		// point's label settings then apply.
		if (point == null)
		{
			point = series.GetDefaultPoint();
		}

		ValueAxis axis;
		ArrayList categoryFormats;
		// Category values and per-category formats come from the axis group the series is plotted
		// on.
		if (series.GetAxisGroup() == AxisGroup.Primary)
		{
			axis = chart.GetPrimaryAxis();
			categoryFormats = chart.GetSeriesCollection().GetPrimaryFormats();
		}
		else
		{
			axis = chart.GetSecondaryAxis();
			categoryFormats = chart.GetSeriesCollection().GetSecondaryFormats();
		}

		BoundsHolder label = point.GetLabel();
		bool formatLinked = label.IsFormatLinked();
		bool useSourceFormat = label.UseSourceFormat();
		string valueFormat = label.ShowPercent() ? "" : label.GetNumberFormat();
		string percentFormat = label.GetNumberFormat() == ""
			? Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 12)
			: label.GetNumberFormat();
		string seriesName = series.GetName();

		string categoryText;
		if (pointIndex == -1)
		{
			categoryText = Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 12);
		}
		else
		{
			// axis.Values is indexed here without a range check, so any pointIndex other than -1
			// must be a valid category index.
			categoryText = TableCellPainter.FormatValue(axis.Values[pointIndex], valueFormat, formatLinked);
		}

		// With source-linked formatting, the category is formatted again with its per-category
		// format code. An index outside the formats list keeps an empty format and no link, and an
		// index outside the axis values gives the fixed fallback string.
		if (useSourceFormat)
		{
			string categoryFormat = "";
			bool categoryLinked = false;
			if (pointIndex >= 0 && pointIndex < categoryFormats.Count)
			{
				categoryFormat = ((ChartDataPoint2)categoryFormats[pointIndex]).GetFormatCode();
				categoryLinked = ((ChartDataPoint2)categoryFormats[pointIndex]).IsFormatLinked();
			}

			if (pointIndex >= 0 && pointIndex < axis.Values.Count)
			{
				categoryText = TableCellPainter.FormatValue(axis.Values[pointIndex], categoryFormat, categoryLinked);
			}
			else
			{
				categoryText = Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 12);
			}
		}

		string valueText;
		if (pointIndex == -1)
		{
			valueText = TableCellPainter.FormatValue((object)value, valueFormat, formatLinked);
		}
		else
		{
			valueText = TableCellPainter.FormatValue((object)point.GetValue(), valueFormat, formatLinked);
		}

		// Source-linked formatting switches a real point's value to the point's own number format
		// and link flag. The -1 case is formatted exactly as before.
		if (useSourceFormat)
		{
			if (pointIndex == -1)
			{
				valueText = TableCellPainter.FormatValue((object)value, valueFormat, formatLinked);
			}
			else
			{
				valueText = TableCellPainter.FormatValue((object)point.GetValue(), point.GetNumberFormat(), point.IsFormatLinked());
			}
		}

		string percentText = TableCellPainter.FormatValue((object)percent, percentFormat, formatLinked);
		string separator = TableCellPainter.GetCellText(label);
		Font font = label.GetTextFormat().GetFont();
		int rotation = label.GetRotation();
		TextAlignment horizontalAlignment = label.GetHorizontalAlignment();
		TextAlignment verticalAlignment = label.GetVerticalAlignment();
		SizeF legendKeySize = ShapeDrawer2.MeasureLegendKey(context, chart.GetLegend(), series);

		// Non-null custom text replaces every part. Otherwise each enabled part is appended, and
		// the separator goes in only when the text so far is not empty. For example, with only the
		// series name and percent shown, the result is name, separator, percent.
		string text = "";
		if (label.GetCustomText() != null)
		{
			text = label.GetCustomText();
		}
		else
		{
			if (label.ShowSeriesName())
			{
				text += seriesName;
			}
			if (label.ShowCategoryName())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (label.ShowValue())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (label.ShowPercent())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}

		SizeF available = new SizeF(maxWidth, maxHeight);
		Size textSize = TextMeasurer.MeasureString(context, text, rotation, font, available, horizontalAlignment, verticalAlignment);
		// An empty text gets a zero size, so a missing label adds no padding.
		if (text == "")
		{
			return new SizeF(0f, 0f);
		}

		SizeF result;
		if (label.ShowSeriesName())
		{
			result = new SizeF(textSize.Width + legendKeySize.Width, (float)textSize.Height);
		}
		else
		{
			result = new SizeF((float)textSize.Width, (float)textSize.Height);
		}

		if (label.ShowSeriesName())
		{
			// Horizontal padding applies only when the series name is shown, which matches the
			// inset DrawText places around the legend key.
			result.Width += 2 * TableCellPainter.CellPadding;
		}
		result.Height += 2 * TableCellPainter.CellPadding;
		return result;
	}

	/// <summary>
	/// Builds the text the same way as MeasureText and lays it out inside bounds with the same
	/// padding and key offsets, so bounds sized from MeasureText's result have room for both the
	/// key and the text.
	/// </summary>
	internal static void DrawText(RenderContext3 context, ChartModel2 chart, int seriesIndex, int pointIndex, double percent, RectangleF bounds, double value)
	{
		ChartSeries2 series = chart.GetSeriesCollection().GetSeries(seriesIndex);
		DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
		if (point == null)
		{
			point = series.GetDefaultPoint();
		}

		ValueAxis axis;
		ArrayList categoryFormats;
		if (series.GetAxisGroup() == AxisGroup.Primary)
		{
			axis = chart.GetPrimaryAxis();
			categoryFormats = chart.GetSeriesCollection().GetPrimaryFormats();
		}
		else
		{
			axis = chart.GetSecondaryAxis();
			categoryFormats = chart.GetSeriesCollection().GetSecondaryFormats();
		}

		BoundsHolder label = point.GetLabel();
		bool formatLinked = label.IsFormatLinked();
		bool useSourceFormat = label.UseSourceFormat();
		string valueFormat = label.ShowPercent() ? "" : label.GetNumberFormat();
		string percentFormat = label.GetNumberFormat() == ""
			? Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 9)
			: label.GetNumberFormat();
		string seriesName = series.GetName();

		string categoryText;
		if (pointIndex == -1)
		{
			categoryText = Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 9);
		}
		else
		{
			categoryText = TableCellPainter.FormatValue(axis.Values[pointIndex], valueFormat, formatLinked);
		}

		// This is set only when source-linked formatting applies and
		// TableCellPainter.IsNumericText returns true for the category value and its format.
		// Together with highlightValue, it decides the text color further down.
		bool highlightCategory = false;
		if (useSourceFormat)
		{
			string categoryFormat = "";
			bool categoryLinked = false;
			if (pointIndex >= 0 && pointIndex < categoryFormats.Count)
			{
				categoryFormat = ((ChartDataPoint2)categoryFormats[pointIndex]).GetFormatCode();
				categoryLinked = ((ChartDataPoint2)categoryFormats[pointIndex]).IsFormatLinked();
			}

			if (pointIndex >= 0 && pointIndex < axis.Values.Count)
			{
				categoryText = TableCellPainter.FormatValue(axis.Values[pointIndex], categoryFormat, categoryLinked);
				highlightCategory = TableCellPainter.IsNumericText(axis.Values[pointIndex], categoryFormat);
			}
			else
			{
				categoryText = Spire.Presentation.Collections.TextLineFormatCollection.GetString("", 9);
			}
		}

		string valueText;
		if (pointIndex == -1)
		{
			valueText = TableCellPainter.FormatValue((object)value, valueFormat, formatLinked);
		}
		else
		{
			valueText = TableCellPainter.FormatValue((object)point.GetValue(), valueFormat, formatLinked);
		}

		bool highlightValue = false;
		if (useSourceFormat)
		{
			if (pointIndex == -1)
			{
				valueText = TableCellPainter.FormatValue((object)value, valueFormat, formatLinked);
			}
			else
			{
				valueText = TableCellPainter.FormatValue((object)point.GetValue(), point.GetNumberFormat(), point.IsFormatLinked());
				highlightValue = TableCellPainter.IsNumericText((object)point.GetValue(), point.GetNumberFormat());
			}
		}

		string percentText = TableCellPainter.FormatValue((object)percent, percentFormat, formatLinked);
		string separator = TableCellPainter.GetCellText(label);
		Font font = label.GetTextFormat().GetFont();
		Color color = label.GetTextFormat().GetColor();
		int rotation = label.GetRotation();
		TextAlignment horizontalAlignment = label.GetHorizontalAlignment();
		TextAlignment verticalAlignment = label.GetVerticalAlignment();
		SizeF legendKeySize = ShapeDrawer2.MeasureLegendKey(context, chart.GetLegend(), series);

		// The label bounds are stored on the text format, as both current and last bounds, before
		// anything is drawn, so they are recorded even when the text later turns out empty.
		label.GetTextFormat().Bounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
		label.GetTextFormat().LastBounds = label.GetTextFormat().Bounds;
		ChartBoundsHelper.UpdateBounds(context, label.GetTextFormat());

		// Example: with bounds at X 10 and width 100, padding p and the series name shown, left is
		// 10+p and width is 100-2p. Without the series name, the text spans the full width. Top
		// and height are always inset by p.
		int left = label.ShowSeriesName() ? (int)(bounds.X + TableCellPainter.CellPadding) : (int)bounds.X;
		int top = (int)bounds.Y + TableCellPainter.CellPadding;
		int width = label.ShowSeriesName() ? (int)(bounds.Width - 2 * TableCellPainter.CellPadding) : (int)bounds.Width;
		int height = (int)bounds.Height - 2 * TableCellPainter.CellPadding;

		// The legend key sits at the left edge of bounds, just below the top padding. The text
		// rectangle then moves right and narrows by the key width.
		if (label.ShowSeriesName())
		{
			RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y + TableCellPainter.CellPadding, legendKeySize.Width, legendKeySize.Height);
			ShapeDrawer2.DrawLegendKey(context, keyBounds, series, pointIndex);
			left += (int)legendKeySize.Width;
			width -= (int)legendKeySize.Width;
		}

		string text = "";
		if (label.GetCustomText() != null)
		{
			text = label.GetCustomText();
		}
		else
		{
			if (label.ShowSeriesName())
			{
				text += seriesName;
			}
			if (label.ShowCategoryName())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (label.ShowValue())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (label.ShowPercent())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}

		// An empty label draws nothing more, but a legend key that is shown has already been
		// drawn.
		if (text == "")
		{
			return;
		}

		Rectangle textBounds = new Rectangle(left, top, width, height);
		// The text color chosen by the label format gives way to red when either highlight flag
		// was set.
		if (highlightCategory || highlightValue)
		{
			color = Color.Red;
		}
		TableCellPainter.DrawRotatedText(context, label, textBounds, text, rotation, font, color, horizontalAlignment, verticalAlignment);
	}

	static PieChartRenderer()
	{
		ExplodeScale = 0.05f;
		Gap = 0.6f;
	}
}
