/*
 * Places one caption per series segment around the circle inscribed in the rectangle, moving
 * clockwise from the top. After early exits for an empty rectangle, hidden labels or layout mode
 * None, it takes captions from axis label items or series colors. It measures each caption with
 * the style's font and rotation, then shifts its box outside the circle.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelPainter
{
	internal static void DrawRadialLabels2(RenderContext context, ChartSeriesSet seriesSet, ChartCanvas canvas, Rectangle rect)
	{
		if (MathHelper.IsEmpty(rect))
		{
			return;
		}
		if (!canvas.ShowLabels())
		{
			return;
		}
		if (canvas.GetLayoutMode() == LayoutMode.None)
		{
			return;
		}
		PlotArea2 plotArea = canvas.GetPlotArea();
		ChartLabelStyle labelStyle = canvas.GetLabelStyle();
		seriesSet.SelectSeries(0);
		ArrayList items;
		if ((int)canvas.GetLabelSource() != 0)
		{
			items = plotArea.GetAxis().GetLabels();
			plotArea.GetAxis().ResetLabels();
		}
		else
		{
			items = plotArea.GetAxis().GetAlternateLabels();
			plotArea.GetAxis().ResetAlternateLabels();
		}
		float offset = canvas.GetLabelStyle().GetOffset();
		int count = AngleMath.GetSegmentCount(seriesSet.GetSeries());
		double step = 2.0 * Math.PI / count;
		double centerX = rect.X + rect.Width / 2.0;
		double centerY = rect.Y + rect.Height / 2.0;
		// The angle is decremented before use, so label 0 sits at 90 degrees; four segments give
		// 90, 0, -90 and -180.
		double angle = Math.PI / 2.0 + step;
		// Integer division applies here, so a width of 101 gives a radius of 50.
		double radius = rect.Width / 2;
		for (int i = 0; i < count; i++)
		{
			angle -= step;
			string caption = "";
			Color captionColor = labelStyle.Color();
			SizeF maxSize = new SizeF(canvas.LabelMaxWidth, canvas.LabelMaxHeight);
			// Color captions are used when item labels are off or the list is empty; segments past
			// the list's end get empty, non-bold text.
			if (!labelStyle.UseItemLabels() || items.Count <= 0)
			{
				caption = GetColorCaption(canvas, canvas.SeriesColors[i]);
				captionColor = TextFormatter.PickTextColor(canvas.SeriesColors[i], labelStyle.Label(), captionColor);
			}
			else
			{
				string itemText = i < items.Count ? ((LabelItem)items[i]).GetText() : "";
				bool bold = i < items.Count && ((LabelItem)items[i]).IsBold();
				caption = TextFormatter.FormatLabel(plotArea.GetNumberFormat(), canvas.SeriesColors[i], itemText, bold);
				captionColor = TextFormatter.PickTextColor(canvas.SeriesColors[i], itemText, captionColor);
			}
			Font font = labelStyle.Font();
			int rotation = labelStyle.GetRotation();
			Size size = TextMeasurer.MeasureText(canvas.GetPlotArea().GetMeasureContext(), caption, rotation, font, maxSize, Alignment.Center, Alignment.Center);
			double labelX = (radius + offset) * Math.Cos(angle);
			double labelY = (radius + offset) * Math.Sin(angle);
			double degrees = angle / Math.PI * 180.0;
			// These shifts keep the box outside the circle: at 90 degrees x moves by -(90-45)*w/90
			// = -w/2, centering it above; at -180 it moves left by its full width.
			if (degrees >= -135.0 && degrees <= -45.0)
			{
				labelX = (float)(labelX + (degrees + 45.0) * size.Width / 90.0);
			}
			else if (degrees <= -225.0 && degrees >= -270.0)
			{
				labelX = (float)(labelX - (degrees + 315.0) * size.Width / 90.0);
			}
			else if (degrees <= 90.0 && degrees >= 45.0)
			{
				labelX = (float)(labelX - (degrees - 45.0) * size.Width / 90.0);
			}
			else if (degrees <= -135.0 && degrees >= -225.0)
			{
				labelX -= size.Width;
			}
			// At 0 degrees y rises by 45*h/90 = h/2, centering the box; at -90 no case applies, so
			// its top sits radius plus offset below the center.
			if (degrees >= -225.0 && degrees <= -135.0)
			{
				labelY = (float)(labelY - (degrees + 135.0) * size.Height / 90.0);
			}
			else if (degrees >= -45.0 && degrees <= 45.0)
			{
				labelY = (float)(labelY + (degrees + 45.0) * size.Height / 90.0);
			}
			else if (degrees <= -225.0 && degrees >= -270.0)
			{
				labelY += size.Height;
			}
			else if (degrees <= 90.0 && degrees >= 45.0)
			{
				labelY += size.Height;
			}
			// Screen y grows downward, so the vertical offset is subtracted.
			labelX = centerX + labelX;
			labelY = centerY - labelY;
			Rectangle labelRect = new Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
			DrawRotatedText(context, labelRect, caption, rotation, font, captionColor, Alignment.Center, Alignment.Center);
		}
	}
}
