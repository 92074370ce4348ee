/*
 * Builds the data label text for one pie point and draws it inside a rectangle. DrawCellText finds
 * the point, falling back to the series default, and picks primary or secondary category cells
 * from the series axis. It formats the category, value and percentage texts through
 * TextFormatter2, joins the enabled parts with the label separator, and may draw a key swatch or
 * append a per-point custom text. DrawRotatedText then draws the string, possibly rotated about
 * the box centre, and afterwards resets the transform and the text rendering hint it changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

internal partial struct PieChartRenderer
{
	/// <summary>
	///  Builds the data label text of a single point and draws it inside the given bounds.
	/// </summary>
	internal static void DrawCellText(
		RenderContext context,
		PlotArea2 plotArea,
		int seriesIndex,
		int pointIndex,
		double percentage,
		RectangleF bounds,
		double value)
	{
		// The adjusted bounds drive all later layout, including the integer Bounds written to the
		// label source.
		plotArea.AdjustLabelBounds(ref bounds);
		Series2 series = plotArea.GetSeriesList().GetSeries(seriesIndex);
		DataPoint2 point = series.GetDataPoints().GetPoint(pointIndex);
		// A null point falls back to the series default point, so the label settings can still be
		// read.
		if (point == null)
		{
			point = series.GetDefaultDataPoint();
		}
		Canvas2 categories;
		ArrayList categoryCells;
		// Every axis kind except Secondary uses the primary canvas and primary category cells.
		if (series.GetAxisKind() != AxisKind.Secondary)
		{
			categories = plotArea.GetPrimaryCanvas();
			categoryCells = plotArea.GetSeriesList().GetPrimaryCategoryCells();
		}
		else
		{
			categories = plotArea.GetSecondaryCanvas();
			categoryCells = plotArea.GetSeriesList().GetSecondaryCategoryCells();
		}
		DocumentRenderer labels = point.GetDataLabels();
		string seriesName = series.GetName();

		string categoryFormat;
		// Each lookup checks its own collection's range, so an index of -1 or one past the end
		// gives an empty format, no link, empty category text and no red instead of an exception.
		if (pointIndex >= 0 && pointIndex < categoryCells.Count)
		{
			categoryFormat = ((CellValue4)categoryCells[pointIndex]).GetNumberFormat();
		}
		else
		{
			categoryFormat = "";
		}
		bool categoryLinked;
		if (pointIndex >= 0 && pointIndex < categoryCells.Count)
		{
			categoryLinked = ((CellValue4)categoryCells[pointIndex]).GetIsLinked();
		}
		else
		{
			categoryLinked = false;
		}
		string categoryText;
		if (pointIndex >= 0 && pointIndex < categories.Values.Count)
		{
			categoryText = TextFormatter2.FormatValue(plotArea.GetWorkbook(), categories.Values[pointIndex], categoryFormat, categoryLinked);
		}
		else
		{
			categoryText = "";
		}
		bool categoryIsRed = false;
		if (pointIndex >= 0 && pointIndex < categories.Values.Count)
		{
			categoryIsRed = TextFormatter2.HasRedColor(categories.Values[pointIndex], categoryFormat);
		}

		// Showing the percentage forces usePointFormat on and blanks valueFormat.
		bool usePointFormat = labels.GetIsEnabled();
		if (labels.GetShowPercentage())
		{
			usePointFormat = true;
		}
		string valueFormat = labels.GetShowPercentage() ? "" : labels.GetNumberFormat();
		bool valueIsRed = false;
		string valueText;
		// Only the last branch, with usePointFormat set and a real point index, uses the point's
		// own format and linked flag and checks for red. The other branches format with
		// valueFormat and labels.GetIsVisible(). An index of -1 formats the passed value rather
		// than the point's value.
		if (!usePointFormat)
		{
			if (pointIndex == -1)
			{
				valueText = TextFormatter2.FormatValue(plotArea.GetWorkbook(), (object)value, valueFormat, labels.GetIsVisible());
			}
			else
			{
				valueText = TextFormatter2.FormatValue(plotArea.GetWorkbook(), (object)point.GetValue(), valueFormat, labels.GetIsVisible());
			}
		}
		else if (pointIndex == -1)
		{
			valueText = TextFormatter2.FormatValue(plotArea.GetWorkbook(), (object)value, valueFormat, labels.GetIsVisible());
		}
		else
		{
			valueText = TextFormatter2.FormatValue(plotArea.GetWorkbook(), (object)point.GetValue(), point.GetNumberFormat(), point.GetIsLinked());
			valueIsRed = TextFormatter2.HasRedColor((object)point.GetValue(), point.GetNumberFormat());
		}

		string percentText;
		if (!labels.GetIsEnabled())
		{
			string percentFormat = labels.GetNumberFormat() == "" ? "" : labels.GetNumberFormat();
			percentText = TextFormatter2.FormatValue(plotArea.GetWorkbook(), (object)percentage, percentFormat, labels.GetIsVisible());
		}
		else
		{
			percentText = TextFormatter2.FormatValue(plotArea.GetWorkbook(), (object)percentage, "", false);
		}

		string separator = TextFormatter2.GetSeparator(labels);
		Font font = labels.GetSource().GetFont();
		Color color = labels.GetSource().GetColor();
		// The angle comes from GetRetryCount and the key size from GetStartIndex and
		// GetRotationQuarter, used as they stand.
		int rotation = labels.GetRetryCount();
		TextAlignment horizontalAlignment = labels.GetPrimaryAlign();
		TextAlignment verticalAlignment = labels.GetSecondaryAlign();
		SizeF keySize = new SizeF((float)labels.GetStartIndex(), (float)labels.GetRotationQuarter());
		labels.GetSource().Bounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
		labels.GetSource().InnerBounds = labels.GetSource().Bounds;
		labels.GetSource().UpdateLayout();

		// Vertical padding always applies. Horizontal padding and the key swatch apply only when
		// GetIsDirty is true. For example, X=10, Width=100 and a key 12 wide give left=22+padding
		// and width=88-2*padding.
		int left = labels.GetIsDirty() ? (int)(bounds.X + TextFormatter2.LabelPadding) : (int)bounds.X;
		int top = (int)bounds.Y + TextFormatter2.LabelPadding;
		int width = labels.GetIsDirty() ? (int)(bounds.Width - 2 * TextFormatter2.LabelPadding) : (int)bounds.Width;
		int height = (int)bounds.Height - 2 * TextFormatter2.LabelPadding;
		if (labels.GetIsDirty())
		{
			RectangleF keyBounds = new RectangleF(bounds.X + TextFormatter2.LabelPadding, bounds.Y + TextFormatter2.LabelPadding, keySize.Width, keySize.Height);
			LayoutHelper.DrawDataPoint(context, keyBounds, series, pointIndex);
			left += (int)keySize.Width;
			width -= (int)keySize.Width;
		}

		string text = "";
		// A non-null name replaces the composed text. Otherwise the text is built in this order:
		// series name, category, value, percentage. A separator is added only when some text
		// already exists.
		if (labels.GetName() != null)
		{
			text = labels.GetName();
		}
		else
		{
			if (labels.GetShowSeriesName())
			{
				text += seriesName;
			}
			if (labels.GetIsLoading())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (labels.GetIsPaused())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (labels.GetShowPercentage())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}

		IList<string> labelTexts = series.GetLabelTexts();
		// Width and height grow by the measured custom text size plus one, truncated. A negative
		// size is replaced outright. Left and top then move back by half the growth so the box
		// stays centred. For example, width 80 and text 41.5 wide give width 122 and left shifted
		// by 21.
		if (labelTexts != null && pointIndex >= 0 && labelTexts.Count > pointIndex)
		{
			string customText = labelTexts[pointIndex];
			SizeF textSize = context.MeasureString(customText, font);
			int oldWidth = width;
			int oldHeight = height;
			if (width >= 0)
			{
				width += (int)(textSize.Width + 1f);
			}
			else
			{
				width = (int)(textSize.Width + 1f);
			}
			if (height >= 0)
			{
				height += (int)(textSize.Height + 1f);
			}
			else
			{
				height = (int)(textSize.Height + 1f);
			}
			left -= (width - oldWidth) / 2;
			top -= (height - oldHeight) / 2;
			if (!string.IsNullOrEmpty(text))
			{
				text = string.Concat(text, separator, customText);
			}
			else
			{
				text = customText;
			}
		}

		// An empty text draws nothing. A red category or value format overrides the label colour.
		if (text != "")
		{
			Rectangle textBounds = new Rectangle(left, top, width, height);
			if (categoryIsRed || valueIsRed)
			{
				color = Color.Red;
			}
			DrawRotatedText(context, labels, textBounds, text, rotation, font, color, horizontalAlignment, verticalAlignment);
		}
	}

	/// <summary>
	///  Draws the text centered in the bounds, rotated by the given angle.
	/// </summary>
	public static void DrawRotatedText(
		RenderContext context,
		DocumentRenderer labels,
		Rectangle bounds,
		string text,
		int angle,
		Font font,
		Color color,
		TextAlignment horizontalAlignment,
		TextAlignment verticalAlignment)
	{
		bool hintChanged = false;
		TextRenderingHint oldHint = context.GetTextRenderingHint();
		// Anti-aliasing is switched on only when both the chart area and the label source are
		// smoothed and the label state is Center. The old hint is restored at the end.
		if (labels.GetSource().GetOwner().GetChartArea().GetTextFormat().GetIsSmoothed()
			&& labels.GetSource().GetTextFormat().GetIsSmoothed()
			&& labels.GetState() == LabelPosition2.Center)
		{
			hintChanged = true;
			context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		StringFormat format = new StringFormat();
		format.Alignment = TextLayoutHelper.ToStringAlignment(horizontalAlignment);
		format.LineAlignment = TextLayoutHelper.ToStringAlignment(verticalAlignment);
		Brush brush = new SolidBrush(color);
		// Only 0 and ±90 get dedicated layouts. The sign is negated for RotateTransform, which in
		// GDI+ turns clockwise for positive angles.
		int absAngle = Math.Abs(angle);
		if (absAngle == 0)
		{
			context.DrawString(text, font, brush, bounds, format);
		}
		else if (absAngle == 90)
		{
			context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			context.RotateTransform((float)(-angle));
			// The box is redrawn at the origin with its width and height swapped, so the text
			// wraps along the rotated side. For example, a 40×100 box becomes (-50,-20,100,40).
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.DrawString(text, font, brush, bounds, format);
			context.ResetTransform();
		}
		else
		{
			// At any other angle the text is measured without wrapping, limited to the box
			// diagonal. It is then drawn in a rectangle of that size centred on the rotation
			// origin.
			double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
			format.FormatFlags = StringFormatFlags.NoWrap;
			SizeF textSize = context.MeasureString(text, font, (int)diagonal, format);
			context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			context.RotateTransform((float)(-angle));
			RectangleF textBounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
			context.DrawString(text, font, brush, textBounds, format);
			context.ResetTransform();
		}
		// Only the brush is disposed here; the transform was already reset in each rotated branch.
		brush.Dispose();
		if (hintChanged)
		{
			context.SetTextRenderingHint(oldHint);
		}
	}
}
