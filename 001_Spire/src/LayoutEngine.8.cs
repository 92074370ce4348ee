/*
 * Draws and sizes the value-axis labels of a circular plot. DrawLabels strokes one spoke per inner
 * node from the centre of the bounds to its edge, then draws the major tick labels up the top
 * spoke, just to its left. MeasureLabels walks the same tick list with the same major-tick test,
 * keeps the widest and tallest label, pads one side and records the size on the axis. TickValues
 * hold scaled values, so on logarithmic axes both methods turn them into real values with
 * PowerOfTen.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
	internal static void DrawLabels(RenderContext context, NodeList nodes, AxisRange axis, Rectangle bounds)
	{
		if (GeometryHelper.CheckRectangleSize(bounds))
		{
			return;
		}

		if (!axis.IsVisible())
		{
			return;
		}

		ChartSeries2 series = nodes.GetSeries(0);
		TextFormat format = axis.GetTextFormat();
		DataPoint point = series.Values2().GetItem(0);
		bool usePointFormat = format.IsSourceLinked() && point != null;

		int spokeCount = ListHelper.CountItems((IList)nodes.GetInnerNodes());
		// The angle step is a full turn shared between the spokes, e.g. 5 spokes give 72 degrees
		// each.
		double step = 2 * Math.PI / spokeCount;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		PointF center = new PointF((float)centerX, (float)centerY);
		// Starting one step past straight up makes the first decrement put spoke 0 at the top, and
		// later spokes go clockwise. With 4 spokes the angles are up, right, down, left. Y
		// subtracts the sine because screen Y grows downward.
		double angle = Math.PI / 2 + step;
		// This is integer division on the width, so a width of 101 gives a radius of 50.
		double radius = bounds.Width / 2;

		for (int spoke = 0; spoke < spokeCount; spoke++)
		{
			angle -= step;
			double endX = centerX + radius * Math.Cos(angle);
			double endY = centerY - radius * Math.Sin(angle);
			PointF end = new PointF((float)endX, (float)endY);
			StrokeDrawing.DrawLine(context, end, center, axis.GetLineStyle());
		}

		// The list is sorted in place so that the neighbour comparisons below look at adjacent
		// ticks.
		axis.TickValues.Sort();
		double maximum = axis.GetScaledMaximum();
		double minimum = axis.GetScaledMinimum();
		double majorUnit = axis.GetScaledMajorUnit();
		ArrayList values = axis.TickValues;

		// The spokes are still drawn when there is no quad kind; only the labels are skipped.
		if (axis.GetQuadKind() == QuadKind.None)
		{
			return;
		}

		for (int index = 0; index < axis.TickValues.Count; index++)
		{
			double raw = (double)values[index];
			double value = axis.IsLogarithmic() ? GeometryHelper.PowerOfTen(raw) : raw;

			bool isMajor;
			// Indices 0 and 1 compare with the next tick and later ones with the previous tick. A
			// tick counts as major when that gap equals majorUnit exactly, and a lone tick counts
			// as major. For example, ticks 0, 5, 10 with a unit of 10 skip all three.
			if (index - 1 <= 0)
			{
				isMajor = index + 1 >= values.Count
					|| Math.Abs(GeometryHelper.RoundedDifference(raw, (double)values[index + 1])) == majorUnit;
			}
			else
			{
				isMajor = Math.Abs(GeometryHelper.RoundedDifference(raw, (double)values[index - 1])) == majorUnit;
			}

			if (!isMajor)
			{
				continue;
			}

			double offset = Math.Abs(raw - minimum);
			// The distance grows linearly from minimum to maximum, so with range 0 to 100, raw 25
			// and radius 80 it is 20.
			double distance = radius * offset / (maximum - minimum);
			// Cos(pi/2) is about 0 and sin is 1, so the label sits on the top spoke.
			double labelX = centerX + distance * Math.Cos(Math.PI / 2);
			double labelY = centerY - distance * Math.Sin(Math.PI / 2);

			string text = FormatCellValue(axis, (object)value);
			Color color = axis.GetTextFormat().ForeColor();
			color = TextLayoutHelper.ParseColorOrDefault((object)value, axis.GetTextFormat().Caption(), color);
			if (usePointFormat)
			{
				text = TextLayoutHelper.FormatValue((object)value, point.GetNumberFormat(), point.IsFormatLinked());
				color = TextLayoutHelper.ParseColorOrDefault((object)value, point.GetNumberFormat(), color);
			}

			Font font = axis.GetTextFormat().GetDefaultSpacing();
			int rotation = axis.GetTextFormat().GetRotation();
			Size size = TextMeasurer.MeasureRotatedText(
				axis.GetChart().GetRenderContext(),
				text,
				rotation,
				font,
				new SizeF((float)bounds.Width, (float)bounds.Height),
				TextAlignment.Center,
				TextAlignment.Center);

			// The label's right edge is moved left of the spoke by 1.1% of the chart width, and it
			// is centred on the tick vertically.
			labelX = labelX - size.Width - axis.GetChart().GetWidth() * 0.011;
			labelY -= size.Height / 2;
			Rectangle labelBounds = new Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
			DrawRotatedText(context, labelBounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
		}
	}

	internal static Size MeasureLabels(RenderContext context, AxisRange axis, ChartSeries2 series, bool vertical)
	{
		if (!axis.IsVisible())
		{
			return new Size(0, 0);
		}

		if (axis.GetQuadKind() == QuadKind.None)
		{
			return new Size(0, 0);
		}

		if (axis.GetChart().GetPlotArea().IsEmpty())
		{
			return new Size(0, 0);
		}

		DataPoint point = series.Values2().GetItem(0);
		SymbolSet kind = series.TargetKind();
		TextFormat format = axis.GetTextFormat();
		string numberFormat = point != null ? point.GetNumberFormat() : null;
		bool formatLinked = point != null && point.IsFormatLinked();
		bool usePointFormat = format.IsSourceLinked() && point != null;

		int width = 0;
		int height = 0;
		ArrayList values = axis.TickValues;
		// The gap test uses log10 of the major unit on logarithmic axes, because the ticks hold
		// exponents there.
		double majorUnit = axis.IsLogarithmic()
			? GeometryHelper.ComputeLog10(axis.GetMajorUnit())
			: axis.GetMajorUnit();

		for (int index = 0; index < axis.TickValues.Count; index++)
		{
			double raw = (double)values[index];
			double value = axis.IsLogarithmic() ? GeometryHelper.PowerOfTen(raw) : raw;

			bool isMajor;
			if (index - 1 <= 0)
			{
				isMajor = index + 1 >= values.Count
					|| Math.Abs(GeometryHelper.RoundedDifference(raw, (double)values[index + 1])) == majorUnit;
			}
			else
			{
				isMajor = Math.Abs(GeometryHelper.RoundedDifference(raw, (double)values[index - 1])) == majorUnit;
			}

			if (!isMajor)
			{
				continue;
			}

			// For percent series the value is divided by 100. The replaced numberFormat also stays
			// in place for every later tick.
			if (ListHelper.IsPercent(kind))
			{
				value /= 100d;
				numberFormat = Spire.Presentation.Collections.AnimationEffectCollection.DecryptString("", 6);
			}

			if (!axis.IsLogarithmic())
			{
				// Display units scale the value, e.g. exponent 3 turns 2.5 into 2500.
				value = value * Math.Pow(10d, (double)(int)axis.GetDisplayUnits().GetExponent());
			}

			string text;
			if (usePointFormat)
			{
				text = TextLayoutHelper.FormatValue((object)value, numberFormat, formatLinked);
			}
			else
			{
				text = FormatCellValue(axis, (object)value);
			}

			Size size = TextMeasurer.MeasureRotatedText(
				axis.GetChart().GetRenderContext(),
				text,
				format.GetRotation(),
				format.GetDefaultSpacing(),
				new SizeF((float)axis.GetChart().GetPlotArea().Bounds.Width, (float)axis.GetChart().GetPlotArea().Bounds.Height),
				TextAlignment.Center,
				TextAlignment.Center);

			if (size.Width > width)
			{
				width = size.Width;
			}

			if (size.Height > height)
			{
				height = size.Height;
			}
		}

		// Twice the padding goes on the height when vertical and on the width otherwise, rounded
		// by the +0.5; a padding of 4 adds 8.
		float padding = ScaleTo40Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
		if (vertical)
		{
			height += (int)(2f * padding + 0.5);
		}
		else
		{
			width += (int)(2f * padding + 0.5);
		}

		axis.LabelWidth = width;
		axis.LabelHeight = height;
		return new Size(width, height);
	}
}
