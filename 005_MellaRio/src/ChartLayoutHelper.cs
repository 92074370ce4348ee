/*
 * Lays out and draws a 3D pie chart whose plot area is sized to leave room for its data labels.
 * LayoutChartSeries gives each point of the first chart its fill colour and label text. It then
 * calls ComputeInnerBounds, which places every label around a trial pie and, under auto layout,
 * shrinks the plot area by how far the outside labels stick out. FitRectangleToAngle then trims
 * the area to the pie's projected shape at the model's elevation and depth and stores the
 * resulting depth ratio on the model. Label placement writes each label's Bounds, and the overflow
 * pass reads them back, so placement must run first.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct ChartLayoutHelper
{
	/// <summary>
	/// Applies only to Pie3D and Pie3DExploded charts with a non-empty rectangle. The margin grows
	/// with the smaller of the model's width and height, not the rectangle's: a 400x300 model gives
	/// 6 + round(230 * 14 / 230) = 20.
	/// </summary>
	internal static void AdjustRectangleToMargin(ChartModel4 model, ref Rectangle bounds)
	{
		int size = 0;
		int margin = 0;
		if (bounds.Width <= 0 || bounds.Height <= 0)
		{
			return;
		}
		if (model.ChartType() != TokenKind.Pie3D && model.ChartType() != TokenKind.Pie3DExploded)
		{
			return;
		}
		size = model.Width();
		if (model.Height() < size)
		{
			size = model.Height();
		}
		margin = 6;
		margin += MathHelper.RoundSingle((size - 70) * 14f / 230f);
		// With a border the margin is removed from every side here, and FitRectangleToAngle may
		// remove it a second time if it fits by height.
		if (model.PlotArea().HasBorder())
		{
			bounds.X += margin;
			bounds.Y += margin;
			bounds.Width -= 2 * margin;
			bounds.Height -= 2 * margin;
		}
		FitRectangleToAngle(ref bounds, model, margin);
	}

	/// <summary>
	/// Sets the height a tilted pie of the current width needs against the height available. If the
	/// pie is too tall, the width is narrowed and centred horizontally. Otherwise the inset is
	/// taken off all sides and the height is set from the new width and centred vertically.
	/// Example: elevation 30°, depth 0, bounds 200x80 give a needed height of 200 * 0.5 = 100,
	/// which is more than 80. The width becomes 80 / 0.5 = 160 and X moves right by 20.
	/// </summary>
	internal static void FitRectangleToAngle(ref Rectangle bounds, ChartModel4 model, int inset)
	{
		double depthFactor = 0.14285714285714285 / Math.Cos(0.17453292519943295);
		double elevation = model.ElevationAngle() * System.Math.PI / 180.0;
		double projectedHeight = bounds.Width * (Math.Sin(elevation) + depthFactor * model.DepthPercent() / 100.0 * Math.Cos(elevation));
		double projectedWidth = bounds.Height / (Math.Sin(elevation) + depthFactor * model.DepthPercent() / 100.0 * Math.Cos(elevation));
		// The inset is applied only in the else branch, so a rectangle that is narrowed by width
		// keeps its full height.
		if (!(projectedHeight <= bounds.Height))
		{
			bounds.X = MathHelper.RoundDouble(bounds.X + bounds.Width / 2f - projectedWidth / 2.0);
			bounds.Width = MathHelper.RoundDouble(projectedWidth);
		}
		else
		{
			bounds.X += inset;
			bounds.Y += inset;
			bounds.Width -= 2 * inset;
			bounds.Height -= 2 * inset;
			// The inset changed the width, so the projected height is computed again before
			// centring.
			projectedHeight = bounds.Width * (Math.Sin(elevation) + depthFactor * model.DepthPercent() / 100.0 * Math.Cos(elevation));
			bounds.Y = MathHelper.RoundDouble(bounds.Y + bounds.Height / 2f - projectedHeight / 2.0);
			bounds.Height = MathHelper.RoundDouble(projectedHeight);
		}
		// The depth ratio is the side depth as a fraction of the final height, and it is stored on
		// the model for later drawing.
		double depth = bounds.Width * depthFactor * model.DepthPercent() / 100.0 * Math.Cos(elevation);
		double ratio = depth / bounds.Height;
		model.SetDepthRatio((float)ratio);
	}

	/// <summary>
	/// Only the first chart of the data source is drawn. The plot area's Bounds is replaced with
	/// the label-adjusted rectangle before the border is painted, so the border encloses the
	/// shrunken pie.
	/// </summary>
	internal static void LayoutChartSeries(RenderContext2 context, ChartModel4 model)
	{
		ChartModel3 chart = (ChartModel3)model.DataSource().Charts()[0];
		DataPointCollection2 points = chart.Points();
		Color[] colors = new Color[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint3 point = points.GetAt(i);
			// Without vary-colours every point takes the series colour; with it, each point takes
			// the scheme colour at its own index.
			if (!chart.IsVaryColors())
			{
				point.Fill().SetColor(chart.SeriesFormat().Color());
			}
			else
			{
				point.Fill().SetColor(model.GetColorScheme(chart.StyleIndex()).GetColor(i));
			}
			colors[i] = point.Fill().Color();
		}
		double[] values = new double[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint3 point = points.GetAt(i);
			values[i] = point.Value();
		}
		string[] labels = new string[points.Count];
		double total = 0.0;
		// The total sums absolute values, so a negative point still adds to the share of the
		// others, while its own ratio below keeps its sign.
		for (int i = 0; i < points.Count; i++)
		{
			total += Math.Abs(points.PointAt(i).Value());
		}
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint3 point = points.GetAt(i);
			double value = point.Value();
			double ratio = value / total;
			labels[i] = BuildLabelText(chart, i, ratio);
		}
		Rectangle bounds = model.PlotArea().Bounds;
		// The exploded variant gives up 5 pixels at the top and bottom for the slices that move
		// outward.
		if (model.ChartType() == TokenKind.Pie3DExploded)
		{
			bounds.Y += 5;
			bounds.Height -= 10;
		}
		bounds = ComputeInnerBounds(context, chart, bounds, values, colors, labels);
		model.PlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		BorderPainter.Draw(context, model.PlotArea());
		PieChart pie = new PieChart((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, values, colors, model.Palette(), labels, points);
		pie.SetChart(chart);
		pie.Prepare(context);
		pie.Draw(context);
	}

	/// <summary>
	/// Joins the enabled parts in a fixed order: series name, category, value, then percentage. A
	/// separator goes in only once some text has already been collected. An empty first part
	/// therefore adds no separator, but an empty later part still leaves one behind.
	/// </summary>
	private static string BuildLabelText(ChartModel3 chart, int index, double percent)
	{
		ChartModel4 model = chart.Model();
		DataPoint3 point = chart.Points().GetAt(index);
		ArrayList categories = model.DataSource().Categories();
		ChartSeries2 series = model.CategorySeries();
		LabelInfo label = point.DataLabel();
		bool sourceLinked = label.IsSourceLinked();
		bool useCellFormat = label.UseCellFormat();

		string labelFormat = label.ShowPercentage() ? "" : label.NumberFormat();
		string percentFormat;
		// A label with no number format falls back to a built-in percent format.
		if (label.NumberFormat() == "")
		{
			percentFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("\uebe8耚ℜ㽤軦䮨漪ݬ隮䊰", 7);
		}
		else
		{
			percentFormat = label.NumberFormat();
		}
		string seriesName = chart.SeriesName();

		string categoryText;
		// With cell formatting the category's own number format and link flag are used; otherwise
		// the label's format is used. An index past the category values gives an empty category
		// text.
		if (!useCellFormat)
		{
			categoryText = index < series.CategoryValues.Count ? TextFormatter.Format(model.Culture(), series.CategoryValues[index], labelFormat, sourceLinked) : "";
		}
		else
		{
			bool inCategories = index >= 0 && index < categories.Count;
			string cellFormat = inCategories ? ((CellValue3)categories[index]).NumberFormat() : "";
			bool cellLinked = inCategories && ((CellValue3)categories[index]).IsSourceLinked();
			categoryText = (index >= 0 && index < series.CategoryValues.Count) ? TextFormatter.Format(model.Culture(), series.CategoryValues[index], cellFormat, cellLinked) : "";
		}

		string valueText;
		if (!useCellFormat)
		{
			valueText = TextFormatter.Format(model.Culture(), (object)point.Value(), labelFormat, sourceLinked);
		}
		else
		{
			valueText = TextFormatter.Format(model.Culture(), (object)point.Value(), point.NumberFormat(), point.IsSourceLinked());
		}
		string percentText = TextFormatter.Format(model.Culture(), (object)percent, percentFormat, sourceLinked);
		string separator = TextFormatter.Format(label.SeparatorKind());
		label.TextArea().IsVisible();
		label.ShowLegendKey();
		label.ShowBubbleSize();
		label.ShowLeaderLines();

		string text = "";
		if (label.ShowPercentage())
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
		if (label.ShowPercentage())
		{
			if (text != "")
			{
				text += separator;
			}
			text += percentText;
		}
		return text;
	}

	/// <summary>
	/// A trial pie is built over the full rectangle only so label positions can be measured. Label
	/// bounds are stored even when auto layout is off, in which case the rectangle comes back
	/// unchanged.
	/// </summary>
	internal static Rectangle ComputeInnerBounds(RenderContext2 context, ChartModel3 chart, Rectangle bounds, double[] values, Color[] colors, string[] labels)
	{
		SizeF overflow = default(SizeF);
		ChartModel4 model = chart.Model();
		DataPointCollection2 points = chart.Points();
		PieChart pie = new PieChart((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, values, colors, model.Palette(), labels, points);
		pie.SetChart(chart);
		Rectangle result = bounds;
		ComputeLabelBounds(context, pie);
		if (!chart.Model().PlotArea().IsAutoLayout())
		{
			return result;
		}
		overflow = ComputeLabelOverflow(bounds, chart);
		// Each overflow is capped at 30% of its dimension. Example: width 400 and a label 150 px
		// past an edge give a cap of 120, so the result is X + 120 and width 160.
		if (overflow.Width > bounds.Width * 0.3f)
		{
			overflow.Width = bounds.Width * 0.3f;
		}
		if (overflow.Height > bounds.Height * 0.3f)
		{
			overflow.Height = bounds.Height * 0.3f;
		}
		// The int casts truncate the overflow, and the area is shrunk equally on both sides.
		result.X = bounds.X + (int)overflow.Width;
		result.Width = bounds.Width - 2 * (int)overflow.Width;
		result.Y = bounds.Y + (int)overflow.Height;
		result.Height = bounds.Height - 2 * (int)overflow.Height;
		FitRectangleToAngle(ref result, model, 0);
		return result;
	}

	/// <summary>
	/// Places each element's label around its slice and stores the rectangle on the point's
	/// DataLabel, where ComputeLabelOverflow later reads it. Elements that are null or have no
	/// indices are skipped.
	/// </summary>
	private static ArrayList ComputeLabelBounds(RenderContext2 context, PieChart pie)
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = StringAlignment.Center;
		stringFormat.LineAlignment = StringAlignment.Center;
		ChartModel4 model = pie.Points().Series();
		double total = 0.0;
		double[] values = pie.Values();
		for (int i = 0; i < values.Length; i++)
		{
			double value = values[i];
			total += value;
		}
		ArrayList result = new ArrayList();
		ChartElement[] elements = pie.Elements();
		for (int i = 0; i < elements.Length; i++)
		{
			ChartElement element = elements[i];
			if (element == null || element.Indices().Length < 1)
			{
				continue;
			}
			DataPoint3 point = element.DataPoint();
			ChartModel3 chart = point.Collection().Chart();
			LabelInfo label = point.DataLabel();
			double ratio;
			// The total here is a signed sum; when it is zero every label is measured with a ratio
			// of 0.01.
			if (total != 0.0)
			{
				ratio = Math.Abs(point.Value()) / total;
			}
			else
			{
				ratio = 0.01;
			}
			float maxWidth;
			// Labels whose frame is not automatic may be up to 20% of the model width; automatic
			// ones get 17.5%.
			if (!label.TextArea().Frame().IsAuto())
			{
				maxWidth = model.Width() * 0.2f;
			}
			else
			{
				maxWidth = model.Width() * 0.175f;
			}
			float height = model.Height();
			SizeF size = PieChartRenderer.MeasureCellContent(context, model.DataSource(), chart.SeriesIndex(), point.Index(), ratio, maxWidth, height, 0.0);
			PointF location;
			float angle;
			switch (label.Position())
			{
			case LabelPosition.Center:
				location = element.GetLabelAnchor(0.25f, out angle);
				location.X -= size.Width / 2f;
				location.Y -= size.Height / 2f;
				break;
			case LabelPosition.InsideBase:
			{
				location = element.GetLabelAnchor(0.5f, out angle);
				double radians = angle * System.Math.PI / 180.0;
				// The label is pulled back toward the centre by its width times the cosine on the
				// 270°–90° side, and by its height times the sine for angles between 0° and 180°.
				if (angle > 270f || angle < 90f)
				{
					location.X = location.X - (float)(size.Width * Math.Cos(radians));
				}
				if (angle > 0f && angle < 180f)
				{
					location.Y = location.Y - (float)(size.Height * Math.Sin(radians));
				}
				break;
			}
			default:
				location = element.GetLabelAnchor(0.5f, out angle);
				// Between 67.5° and 112.5° the label slides left in proportion to the angle: at
				// 90° it moves by (90 - 67.5) / 45 = half its width. It moves by a full width from
				// 112.5° to 247.5° and slides back between 247.5° and 292.5°.
				if (angle > 67.5 && angle < 112.5)
				{
					location.X = (float)(location.X - (angle - 67.5) * size.Width / 45.0);
				}
				else if (angle >= 112.5 && angle <= 247.5)
				{
					location.X = location.X - size.Width;
				}
				else if (angle > 247.5 && angle < 292.5)
				{
					location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45.0);
				}
				if (angle >= 0f && angle <= 180f)
				{
					location.Y += element.LabelOffset();
				}
				else if (angle > 180f && angle < 225f)
				{
					// The vertical shift starts at half the height at 180° and reaches the full
					// height at 225°. At 200° it is (200 - 135) / 90 ≈ 0.72 of the height.
					location.Y = (float)(location.Y - (angle - 135f) * size.Height / 90f);
				}
				else if (angle >= 225f && angle <= 315f)
				{
					location.Y = location.Y - size.Height;
				}
				else if (angle > 315f && angle <= 360f)
				{
					// This returns the shift from the full height at 315° to zero at 360°.
					location.Y = (float)(location.Y - size.Height + (angle - 315f) * size.Height / 90f);
				}
				break;
			}
			RectangleF labelBounds = new RectangleF(location, size);
			label.Bounds = new RectangleF(labelBounds.X, labelBounds.Y, labelBounds.Width, labelBounds.Height);
			result.Add(labelBounds);
		}
		return result;
	}

	/// <summary>
	/// Only Automatic, OutsideEnd and BestFit labels count, since these are the positions that are
	/// measured against the plot edges.
	/// </summary>
	private static SizeF ComputeLabelOverflow(RectangleF area, ChartModel3 chart)
	{
		SizeF overflow = new SizeF(0f, 0f);
		for (int i = 0; i < chart.Points().Count; i++)
		{
			DataPoint3 point = chart.Points().GetAt(i);
			LabelInfo label = point.DataLabel();
			if (label.Position() == LabelPosition.Automatic || label.Position() == LabelPosition.OutsideEnd || label.Position() == LabelPosition.BestFit)
			{
				ExpandOverflow(area, label.Bounds, ref overflow);
			}
		}
		return overflow;
	}

	private static SizeF ComputeLabelOverflow(Rectangle area, ChartModel3 chart)
	{
		RectangleF rectangleF = new RectangleF((float)area.X, (float)area.Y, (float)area.Width, (float)area.Height);
		return ComputeLabelOverflow(rectangleF, chart);
	}

	/// <summary>
	/// A label whose bounds are empty (zero or negative width or height) is ignored. Each axis
	/// keeps the largest excess on either side rather than the sum, because the caller removes it
	/// from both sides.
	/// </summary>
	private static void ExpandOverflow(RectangleF area, RectangleF labelBounds, ref SizeF overflow)
	{
		if (labelBounds.IsEmpty)
		{
			return;
		}
		if (labelBounds.Left < area.Left)
		{
			float left = area.Left - labelBounds.Left;
			if (left > overflow.Width)
			{
				overflow.Width = left;
			}
		}
		if (labelBounds.Right > area.Right)
		{
			float right = labelBounds.Right - area.Right;
			if (right > overflow.Width)
			{
				overflow.Width = right;
			}
		}
		if (labelBounds.Top < area.Top)
		{
			float top = area.Top - labelBounds.Top;
			if (top > overflow.Height)
			{
				overflow.Height = top;
			}
		}
		if (labelBounds.Bottom > area.Bottom)
		{
			float bottom = labelBounds.Bottom - area.Bottom;
			if (bottom > overflow.Height)
			{
				overflow.Height = bottom;
			}
		}
	}
}
