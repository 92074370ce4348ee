/*
 * Draws numeric axis labels in two layouts: along a horizontal line and around a circle centred in
 * a rectangle. DrawLabelGroup draws the axis line at crossY, then places the title box. It walks
 * the range's values in forward or reversed order and keeps only those a major unit from a
 * neighbour. For each kept value it draws a label and calls PaintTopBorder, then finishes with
 * DrawSegments and the title. DrawRadialLabels reads and resets the chart's label cache, then
 * places one label per category at evenly spaced angles, nudged outward by the measured text size.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
	internal static void DrawLabelGroup(RenderContext context, ValueRange range, bool placeAbove, float crossY, Rectangle plotArea, DataSeries series)
	{
		if (MathHelper2.IsEmpty(plotArea))
		{
			return;
		}

		PenFactory.DrawLine(context, plotArea.X, crossY, plotArea.Right, crossY, range.GetLineColor());

		LabelBox titleBox = range.GetLabelBox();
		float labelTop = 0f;
		float labelOffset = range.GetTextStyle().GetOffset();

		// Position 1 puts labels below the plot area, 2 above it, and 3 beside crossY on the side
		// given by placeAbove. Any other value leaves labelTop at 0. For example, with Position 1,
		// Bottom 200, offset 4 and LabelHeight 12, labelTop is 204 and the title's Y is 216.
		if (range.Position == 1)
		{
			labelTop = plotArea.Bottom + labelOffset;
			titleBox.GetLayout().Bounds.Y = (int)(labelTop + range.LabelHeight);
		}
		else if (range.Position == 2)
		{
			labelTop = plotArea.Y - labelOffset - range.LabelHeight;
			titleBox.GetLayout().Bounds.Y = (int)labelTop - titleBox.GetLayout().Bounds.Height;
		}
		else if (range.Position == 3)
		{
			if (placeAbove)
			{
				labelTop = crossY - labelOffset - range.LabelHeight;
				titleBox.GetLayout().Bounds.Y = (int)labelTop - titleBox.GetLayout().Bounds.Height;
			}
			else
			{
				labelTop = crossY + labelOffset;
				titleBox.GetLayout().Bounds.Y = (int)(labelTop + range.LabelHeight);
			}
		}

		// The title box is right-aligned to the plot area's right edge.
		titleBox.GetLayout().Bounds.X = plotArea.Right - titleBox.GetLayout().Bounds.Width;

		TextStyle seriesFormat = range.GetTextStyle();
		// The first data point's format serves every label when the text style asks for the source
		// format.
		DataPoint3 firstPoint = series.GetDataPoints().GetItem(0);

		string pointFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
		bool pointSourceLinked = firstPoint != null && firstPoint.IsSourceLinked();
		bool usePointFormat = seriesFormat.UseSourceFormat() && firstPoint != null;

		ArrayList values = range.Values;

		// On a log scale the bounds and major unit become exponents, because positions are held as
		// exponents and Pow10 turns them back into label values.
		double maxValue = range.IsLogScale() ? MathHelper2.Log10(range.GetMaximum()) : range.GetMaximum();
		double minValue = range.IsLogScale() ? MathHelper2.Log10(range.GetMinimum()) : range.GetMinimum();
		double majorUnit = range.IsLogScale() ? MathHelper2.Log10(range.GetMajorUnit()) : range.GetMajorUnit();

		if (range.IsReversed())
		{
			for (int index = values.Count - 1; index >= 0; index--)
			{
				double position = Convert.ToDouble(values[index]);
				double labelValue = range.IsLogScale() ? MathHelper2.Pow10(position) : position;

				// A value is kept only if its distance to a neighbour equals majorUnit exactly.
				// Indices 0 and 1 compare with the next value, later indices with the previous
				// one. A value at index 0 or 1 with no next value is always kept.
				if (index - 1 <= 0)
				{
					if (index + 1 < values.Count && Math.Abs(MathHelper2.Difference(position, Convert.ToDouble(values[index + 1]))) != majorUnit)
					{
						continue;
					}
				}
				else if (Math.Abs(MathHelper2.Difference(position, Convert.ToDouble(values[index - 1]))) != majorUnit)
				{
					continue;
				}

				// A reversed axis puts maxValue at the left edge. With min 0, max 100, X 50 and
				// width 400, position 25 maps to 50 + 75/100*400 = 350.
				float x = (float)(plotArea.X + (maxValue - position) / (maxValue - minValue) * plotArea.Width);

				if (range.Position != 0)
				{
					string labelText;
					Color labelColor = seriesFormat.GetColor();

					if (!range.IsLogScale())
					{
						// Linear labels are multiplied by 10 raised to the display unit cast to
						// int, so unit 3 turns 25 into 25000.
						labelValue = labelValue * Math.Pow(10d, (int)range.GetLabelBox().GetDisplayUnit());
					}

					if (!usePointFormat)
					{
						labelText = FormatCellText(range, labelValue);
						labelColor = TextFormatter.ResolveColor(labelValue, seriesFormat.GetNumberFormat(), labelColor);
					}
					else
					{
						labelText = TextFormatter.FormatValue(range.GetChart().GetFormatInfo(), labelValue, pointFormat, pointSourceLinked);
						labelColor = TextFormatter.ResolveColor(labelValue, pointFormat, labelColor);
					}

					// Each label is centred horizontally on x and is LabelWidth wide.
					RectangleF labelBounds = new RectangleF(x - range.LabelWidth / 2f, labelTop, range.LabelWidth, range.LabelHeight);
					DrawRotatedString(context, Rectangle.Round(labelBounds), labelText, seriesFormat.GetRotation(), seriesFormat.GetFont(), labelColor, TextAlignment.Center, TextAlignment.Center);
				}

				// This runs even for Position 0, where no label text is drawn.
				PaintTopBorder(context, range, placeAbove, x, crossY, plotArea);
			}
		}
		else
		{
			for (int index = 0; index < values.Count; index++)
			{
				double position = Convert.ToDouble(values[index]);
				double labelValue = range.IsLogScale() ? MathHelper2.Pow10(position) : position;

				if (index - 1 <= 0)
				{
					if (index + 1 < values.Count && Math.Abs(MathHelper2.Difference(position, Convert.ToDouble(values[index + 1]))) != majorUnit)
					{
						continue;
					}
				}
				else if (Math.Abs(MathHelper2.Difference(position, Convert.ToDouble(values[index - 1]))) != majorUnit)
				{
					continue;
				}

				// Forward mapping: with the same numbers, position 25 maps to 50 + 25/100*400 =
				// 150.
				float x = (float)(plotArea.X + (position - minValue) / (maxValue - minValue) * plotArea.Width);

				if (range.Position != 0)
				{
					string labelText;
					Color labelColor = seriesFormat.GetColor();

					if (!range.IsLogScale())
					{
						labelValue = labelValue * Math.Pow(10d, (int)range.GetLabelBox().GetDisplayUnit());
					}

					if (!usePointFormat)
					{
						labelText = FormatCellText(range, labelValue);
						labelColor = TextFormatter.ResolveColor(labelValue, seriesFormat.GetNumberFormat(), labelColor);
					}
					else
					{
						labelText = TextFormatter.FormatValue(range.GetChart().GetFormatInfo(), labelValue, pointFormat, pointSourceLinked);
						labelColor = TextFormatter.ResolveColor(labelValue, pointFormat, labelColor);
					}

					RectangleF labelBounds = new RectangleF(x - range.LabelWidth / 2f, labelTop, range.LabelWidth, range.LabelHeight);
					DrawRotatedString(context, Rectangle.Round(labelBounds), labelText, seriesFormat.GetRotation(), seriesFormat.GetFont(), labelColor, TextAlignment.Center, TextAlignment.Center);
				}

				PaintTopBorder(context, range, placeAbove, x, crossY, plotArea);
			}
		}

		// Segments span the whole plot width, and the title box is painted last.
		DrawSegments(context, range, placeAbove, crossY, (float)plotArea.X, (float)plotArea.Right, plotArea);
		RotatedTextRenderer.PaintItem(range.GetChart(), titleBox);
	}

	internal static void DrawRadialLabels(RenderContext context, SeriesCollection seriesList, ValueRange range, Rectangle bounds)
	{
		if (MathHelper2.IsEmpty(bounds))
		{
			return;
		}

		// Nothing is drawn for empty bounds or a None layout mode.
		if (range.GetLayoutMode() == LayoutMode2.None)
		{
			return;
		}

		ChartModel2 chart = range.GetChart();
		TextStyle seriesFormat = range.GetTextStyle();
		seriesList.GetSeries(0);

		ArrayList points;

		// The cache list for the axis group is read and then reset, so each call that gets this
		// far empties it.
		if ((int)range.GetAxisGroup() != 0)
		{
			points = chart.GetLabelCache().GetSecondaryItems();
			chart.GetLabelCache().ResetSecondaryItems();
		}
		else
		{
			points = chart.GetLabelCache().GetPrimaryItems();
			chart.GetLabelCache().ResetPrimaryItems();
		}

		float labelOffset = range.GetTextStyle().GetOffset();

		int seriesLength = ChartLayoutHelper.FindMaxOffset((IList)seriesList.GetCategories());

		// The circle is split into equal steps, one per category count returned by FindMaxOffset.
		double angle = Math.PI * 2 / seriesLength;

		double xStart = bounds.X + bounds.Width / 2d;
		double yStart = bounds.Y + bounds.Height / 2d;

		// The angle starts one step past 90° and drops a step before each label, so labels run
		// clockwise from the top. With 4 categories they fall at 90°, 0°, -90° and -180°.
		double newAngle = Math.PI / 2 + angle;

		double radius = bounds.Width / 2;

		for (int i = 0; i < seriesLength; i++)
		{
			newAngle -= angle;

			string text;
			Color color = seriesFormat.GetColor();
			SizeF maxSize = new SizeF(range.LabelWidth, range.LabelHeight);

			// Per-item source formats come from the cache by index. Indices past its end get an
			// empty format and are not source-linked.
			if (seriesFormat.UseSourceFormat() && points.Count > 0)
			{
				string itemFormat = i < points.Count ? ((SeriesItem)points[i]).GetNumberFormat() : "";
				bool itemSourceLinked = i < points.Count ? ((SeriesItem)points[i]).IsSourceLinked() : false;

				text = TextFormatter.FormatValue(range.GetChart().GetFormatInfo(), range.Values[i], itemFormat, itemSourceLinked);
				color = TextFormatter.ResolveColor(range.Values[i], itemFormat, color);
			}
			else
			{
				text = FormatCellText(range, range.Values[i]);
				color = TextFormatter.ResolveColor(range.Values[i], seriesFormat.GetNumberFormat(), color);
			}

			Font font = seriesFormat.GetFont();
			int rotation = seriesFormat.GetRotation();
			Size textSize = TextMeasurer.MeasureText(range.GetChart().GetFont(), text, rotation, font, maxSize, TextAlignment.Center, TextAlignment.Center);

			// The offset is computed with y pointing up. It is flipped when subtracted from
			// yStart.
			double width = (radius + labelOffset) * Math.Cos(newAngle);
			double height = (radius + labelOffset) * Math.Sin(newAngle);

			double angleDeg = newAngle / Math.PI * 180d;

			// Horizontal nudge keeps the text outside the circle. At -90° the shift is -45*w/90 =
			// -w/2, which centres the label. At 90° it subtracts w/2. Between -135° and -225° the
			// whole width is subtracted, so the text ends at the point.
			if (angleDeg >= -135d && angleDeg <= -45d)
			{
				width = (float)(width + (angleDeg + 45d) * textSize.Width / 90d);
			}
			else if (angleDeg <= -225d && angleDeg >= -270d)
			{
				width = (float)(width - (angleDeg + 315d) * textSize.Width / 90d);
			}
			else if (angleDeg <= 90d && angleDeg >= 45d)
			{
				width = (float)(width - (angleDeg - 45d) * textSize.Width / 90d);
			}
			else if (angleDeg <= -135d && angleDeg >= -225d)
			{
				width -= textSize.Width;
			}

			// Vertical nudge: at 0° and -180° the offset rises by h/2, centring the text on the
			// point. From 45° to 90° and from -225° to -270° it rises by the full height, so the
			// text sits above the point.
			if (angleDeg >= -225d && angleDeg <= -135d)
			{
				height = (float)(height - (angleDeg + 135d) * textSize.Height / 90d);
			}
			else if (angleDeg >= -45d && angleDeg <= 45d)
			{
				height = (float)(height + (angleDeg + 45d) * textSize.Height / 90d);
			}
			else if ((angleDeg <= -225d && angleDeg >= -270d) || (angleDeg <= 90d && angleDeg >= 45d))
			{
				height += textSize.Height;
			}

			// Offsets become screen coordinates, with y growing downward.
			width = xStart + width;
			height = yStart - height;

			// The position is truncated to whole pixels, and the box takes the measured text size.
			Rectangle layout = new Rectangle((int)width, (int)height, textSize.Width, textSize.Height);
			DrawRotatedString(context, layout, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
		}
	}
}
