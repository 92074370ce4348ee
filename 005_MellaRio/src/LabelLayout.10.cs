/*
 * Measures the largest label cell a canvas's axis values need, and grows a size in steps.
 * MeasureCellSize returns an empty size when the canvas is hidden, has no layout mode or has a
 * collapsed label area. Otherwise it formats each value, measures the rotated text and keeps the
 * widest and tallest results. It then pads one dimension and stores both on the canvas.
 * DistributeMergedSize adds steps to a used size by recursion.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct LabelLayout
{
	internal static Size MeasureCellSize(RenderContext context, Canvas2 canvas,
		Series2 series, bool vertical)
	{
		if (!canvas.IsVisible())
			return new Size(0, 0);
		if (canvas.GetLayoutMode() == LayoutMode2.None)
			return new Size(0, 0);
		if (canvas.GetPlotArea().GetLabelArea().IsCollapsed())
			return new Size(0, 0);

		PlotArea2 model = canvas.GetPlotArea();
		DataPoint2 lineStyle = series.GetPoints().GetItem(0);
		TokenKind line = series.GetValueKind();
		LabelStyle opt = canvas.GetLabelStyle();
		// The number format and source-link flag come from the first data point, and fall back to
		// an empty format and false when there is none.
		string f = lineStyle != null ? lineStyle.GetNumberFormat() : "";
		bool h = lineStyle != null && lineStyle.IsSourceLinked();
		bool j = false;
		// Point formatting is chosen only when the label style asks for it and a first point
		// exists; otherwise FormatCellValue formats each value.
		if (opt.UsesPointFormat())
		{
			if (lineStyle != null)
			{
				j = true;
			}
		}
		int m = 0;
		int n = 0;
		ArrayList values = canvas.Values;
		double delta;
		if (canvas.IsLogarithmic())
			delta = canvas.ScaleInterval(canvas.GetMajorUnit());
		else
			delta = canvas.GetMajorUnit();
		double error = 0.0000000001;
		for (int index = 0; index < canvas.Values.Count; index++)
		{
			double value = Convert.ToDouble(values[index]);
			double o;
			if (canvas.IsLogarithmic())
				o = canvas.ScaleValue(value);
			else
				o = value;

			if (index - 1 > 0)
			{
				if (Math.Abs(MathHelper.Subtract(delta,
					Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index - 1])))))
					/ delta
					> 10000000000)
					continue;
			}
			else if (index + 1 < values.Count)
			{
				if (Math.Abs(MathHelper.Subtract(delta,
					Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index + 1])))))
					/ error
					> 10000000000)
					continue;
			}

			if (LayoutEngine.IsNavigationKey(line))
			{
				o /= 100;
				f = MellaRio.Core.Spreadsheet.Collections
					.RecordTableEnumerator.b("", 19);
			}
			if (!canvas.IsLogarithmic())
				o = o * Math.Pow(10, (int)canvas.GetDisplayUnit().GetExponent());

			string text;
			if (j)
				text = TextFormatter2.FormatValue(model.GetFormatProvider(), o,
					f, h);
			else
				text = FormatCellValue(canvas, o);

			Size size = TextLayoutHelper.MeasureTextSize2(
				canvas.GetPlotArea().GetRenderContext(), text,
				opt.GetRotation(), opt.GetFont(),
				canvas.GetPlotArea().GetLabelArea().Bounds.Size,
				TextAlignment.Center, TextAlignment.Center);
			if (size.Width > m)
				m = size.Width;
			if (size.Height > n)
				n = size.Height;
		}
		// Padding counts once per side and is rounded by adding 0.5 before truncating: a padding
		// of 2.3 adds 5.
		if (vertical)
			n += (int)(2 * canvas.GetLabelPadding() + 0.5);
		else
			m += (int)(2 * canvas.GetLabelPadding() + 0.5);

		// Storing the result on the canvas is a side effect beyond the returned size.
		canvas.LabelWidth = m;
		canvas.LabelHeight = n;
		return new Size(m, n);
	}

	internal static Size DistributeMergedSize(Size area, Size used,
		Size step, int limit, int angle)
	{
		// Each pass adds one step to width at angle 90, or to height otherwise, then halves the
		// area width and recurses only while that width is below limit.
		if (used.Width >= area.Width)
			return used;
		if (angle == 90)
			used.Width += step.Width;
		else
			used.Height += step.Height;
		area.Width /= 2;
		if (area.Width < limit)
			used = DistributeMergedSize(area, used, step, limit, angle);
		return used;
	}
}
