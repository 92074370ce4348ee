/*
 * Draws one data label for a chart point. DrawCellText resolves the point, falling back to the
 * series default point when none exists. It then picks the primary or secondary axis range and
 * label items by the series axis kind, and formats category, value and percent strings. It joins
 * the enabled parts with the label's separator, may draw a legend key and append a per-point
 * custom label, and passes the result to DrawAlignedText. DrawAlignedText draws the text level, at
 * plus or minus 90 degrees, or at any other angle around the centre of its box.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// Sets the type's two static values once, before the type is first used.
    /// </summary>
    static PieLabelLayout()
    {
        awxe = 0.05f;
        LineSpacingFactor = 0.6f;
    }

    /// <summary>
    /// A pointIndex of -1 stands for no particular point: the value argument is formatted instead
    /// of the point's own value, and red colouring is never taken from the value.
    /// </summary>
    internal static void DrawCellText(RenderContext context, ChartArea chartArea, int seriesIndex, int pointIndex, double percent, RectangleF bounds, double value)
    {
        // The chart area adjusts the rectangle first, so every later position and size comes from
        // the adjusted bounds.
        chartArea.AdjustPlotBounds(ref bounds);
        DataSeries2 series = chartArea.GetSeriesCollection().GetSeries(seriesIndex);
        DataPoint2 point = series.GetDataPoints().GetPoint(pointIndex);
        // Without its own data point, the series default point supplies the label settings and
        // value.
        if (point == null)
        {
            point = series.GetDefaultPoint();
        }

        AxisRange range;
        ArrayList labelItems;
        if (series.GetAxisKind() == AxisKind.Primary)
        {
            range = chartArea.GetPrimaryRange();
            labelItems = chartArea.GetSeriesCollection().GetPrimaryLabelItems();
        }
        else
        {
            range = chartArea.GetSecondaryRange();
            labelItems = chartArea.GetSeriesCollection().GetSecondaryLabelItems();
        }

        LabelInfo labelInfo = point.GetLabelInfo();
        string seriesName = series.GetName();
        bool redCategory = false;

        string categoryFormat;
        // An index outside the label items, including -1, yields an empty, unlinked format, which
        // still feeds the category formatting below.
        if (pointIndex >= 0 && pointIndex < labelItems.Count)
        {
            categoryFormat = ((LabelItem)labelItems[pointIndex]).GetNumberFormat();
        }
        else
        {
            categoryFormat = "";
        }

        bool categoryLinked;
        if (pointIndex >= 0 && pointIndex < labelItems.Count)
        {
            categoryLinked = ((LabelItem)labelItems[pointIndex]).IsFormatLinked();
        }
        else
        {
            categoryLinked = false;
        }

        string categoryText;
        // When the index has no category, the text comes from RecordTableEnumerator.GetString
        // instead of a formatted category.
        if (pointIndex >= 0 && pointIndex < range.Categories.Count)
        {
            categoryText = TextFormatter2.FormatValue(chartArea.GetFormatProvider(), range.Categories[pointIndex], categoryFormat, categoryLinked);
        }
        else
        {
            categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 0);
        }

        // redCategory becomes true only when a category exists and its format calls for red.
        if (pointIndex >= 0 && pointIndex < range.Categories.Count)
        {
            redCategory = TextFormatter2.UsesRedColor(range.Categories[pointIndex], categoryFormat);
        }

        bool useSourceFormat = labelInfo.IsSourceLinked();
        // Showing the percentage forces source formatting, so with a real index the value uses the
        // point's own number format and link flag rather than the label's format.
        if (labelInfo.ShowPercentage())
        {
            useSourceFormat = true;
        }

        string valueFormat;
        if (labelInfo.ShowPercentage())
        {
            valueFormat = "";
        }
        else
        {
            valueFormat = labelInfo.GetNumberFormat();
        }

        bool redValue = false;
        string valueText;
        if (useSourceFormat)
        {
            if (pointIndex == -1)
            {
                valueText = TextFormatter2.FormatValue(chartArea.GetFormatProvider(), (object)value, valueFormat, labelInfo.ShowLegendKey());
            }
            else
            {
                valueText = TextFormatter2.FormatValue(chartArea.GetFormatProvider(), (object)point.GetValue(), point.GetNumberFormat(), point.IsFormatLinked());
            }

            // Red colouring from the value is checked only on the source-format path and only for
            // a real point.
            if (pointIndex != -1)
            {
                redValue = TextFormatter2.UsesRedColor((object)point.GetValue(), point.GetNumberFormat());
            }
        }
        else
        {
            if (pointIndex == -1)
            {
                valueText = TextFormatter2.FormatValue(chartArea.GetFormatProvider(), (object)value, valueFormat, labelInfo.ShowLegendKey());
            }
            else
            {
                valueText = TextFormatter2.FormatValue(chartArea.GetFormatProvider(), (object)point.GetValue(), valueFormat, labelInfo.ShowLegendKey());
            }
        }

        string percentText;
        // A source-linked label formats the percent with a string from
        // RecordTableEnumerator.GetString; otherwise the label's format is used, falling back to
        // that same kind of string when the label's format is empty.
        if (labelInfo.IsSourceLinked())
        {
            percentText = TextFormatter2.FormatValue(chartArea.GetFormatProvider(), (object)percent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 0), false);
        }
        else
        {
            string percentFormat;
            if (labelInfo.GetNumberFormat() == "")
            {
                percentFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 0);
            }
            else
            {
                percentFormat = labelInfo.GetNumberFormat();
            }
            percentText = TextFormatter2.FormatValue(chartArea.GetFormatProvider(), (object)percent, percentFormat, labelInfo.ShowLegendKey());
        }

        string separator = TextFormatter2.GetSeparator(labelInfo);
        Font font = labelInfo.GetFrame().GetFont();
        Color color = labelInfo.GetFrame().GetColor();
        int rotation = labelInfo.GetRotation();
        TextAlignment horizontalAlignment = labelInfo.GetHorizontalAlignment();
        TextAlignment verticalAlignment = labelInfo.GetVerticalAlignment();
        SizeF keySize = new SizeF((float)labelInfo.GetLegendKeyWidth(), (float)labelInfo.GetLegendKeyHeight());
        // The frame's Bounds and OriginalBounds are overwritten with the truncated integer
        // rectangle and its layout is refreshed, so frame state follows this draw call.
        labelInfo.GetFrame().Bounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        labelInfo.GetFrame().OriginalBounds = labelInfo.GetFrame().Bounds;
        labelInfo.GetFrame().UpdateLayout();

        // The text box is inset by Padding at top and bottom always, and at left and right only
        // with a legend key. With bounds X 10, width 100 and a Padding of 2, left is 12 and width
        // 96; an 8-wide key then gives left 20 and width 88.
        int left;
        if (labelInfo.ShowLegendKey())
        {
            left = (int)(bounds.X + TextFormatter2.Padding);
        }
        else
        {
            left = (int)bounds.X;
        }
        int top = (int)bounds.Y + TextFormatter2.Padding;

        int width;
        if (labelInfo.ShowLegendKey())
        {
            width = (int)(bounds.Width - 2 * TextFormatter2.Padding);
        }
        else
        {
            width = (int)bounds.Width;
        }
        int height = (int)bounds.Height - 2 * TextFormatter2.Padding;

        if (labelInfo.ShowLegendKey())
        {
            RectangleF keyRect = new RectangleF(bounds.X + TextFormatter2.Padding, bounds.Y + TextFormatter2.Padding, keySize.Width, keySize.Height);
            CanvasHelper.DrawLegendKey(context, keyRect, series, pointIndex);
            left += (int)keySize.Width;
            width -= (int)keySize.Width;
        }

        // Custom text replaces every composed part; otherwise series, category, value and percent
        // are appended in that order, with the separator only after non-empty text.
        string text = "";
        if (labelInfo.GetCustomText() != null)
        {
            text = labelInfo.GetCustomText();
        }
        else
        {
            if (labelInfo.ShowSeriesName())
            {
                text += seriesName;
            }

            if (labelInfo.ShowCategoryName())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }

            if (labelInfo.ShowValue())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }

            if (labelInfo.ShowPercentage())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
        }

        // A per-point custom label grows the box by its measured size plus one in each dimension,
        // and a negative dimension is replaced by that size. Left and top then move back by half
        // the growth so the box stays centred. A width of 50 with a measured 29.4 becomes 80, and
        // left moves 15.
        if (series.GetCustomLabels() != null && pointIndex >= 0 && series.GetCustomLabels().Count > pointIndex)
        {
            string customLabel = series.GetCustomLabels()[pointIndex];
            SizeF customSize = context.MeasureString(customLabel, font);
            int oldWidth = width;
            int oldHeight = height;

            if (width >= 0)
            {
                width += (int)(customSize.Width + 1f);
            }
            else
            {
                width = (int)(customSize.Width + 1f);
            }

            if (height >= 0)
            {
                height += (int)(customSize.Height + 1f);
            }
            else
            {
                height = (int)(customSize.Height + 1f);
            }

            left -= (width - oldWidth) / 2;
            top -= (height - oldHeight) / 2;

            if (!string.IsNullOrEmpty(text))
            {
                text = string.Concat(text, separator, customLabel);
            }
            else
            {
                text = customLabel;
            }
        }

        // Nothing is drawn for empty text; red from the category or value overrides the frame
        // colour.
        if (text != "")
        {
            Rectangle textRect = new Rectangle(left, top, width, height);
            if (redCategory || redValue)
            {
                color = Color.Red;
            }
            DrawAlignedText(context, labelInfo, textRect, text, rotation, font, color, horizontalAlignment, verticalAlignment);
        }
    }

    /// <summary>
    /// Chooses anti-aliased text only for centred labels whose frame and owner frame both have no
    /// fill, and puts the saved hint back at the end. Both alignments map onto a GDI+ StringFormat.
    /// </summary>
    public static void DrawAlignedText(RenderContext context, LabelInfo labelInfo, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        bool hintChanged = false;
        TextRenderingHint savedHint = context.GetTextRenderingHint();
        if (labelInfo.GetFrame().GetOwner().GetFrame().GetFill().IsNone()
            && labelInfo.GetFrame().GetFill().IsNone()
            && labelInfo.GetPosition() == LabelPosition.Center)
        {
            hintChanged = true;
            context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        StringFormat format = new StringFormat();
        format.Alignment = TextMeasurer2.ToStringAlignment(horizontalAlignment);
        format.LineAlignment = TextMeasurer2.ToStringAlignment(verticalAlignment);
        Brush brush = new SolidBrush(color);
        // Only the size of the angle chooses the branch; its sign still sets the direction. GDI+
        // RotateTransform turns clockwise for positive angles, so the rotation is negated.
        int angle = Math.Abs(rotation);

        if (angle == 0)
        {
            context.DrawString(text, font, brush, bounds, format);
        }
        else if (angle == 90)
        {
            // The origin moves to the box centre, and the box is rebuilt there with width and
            // height swapped. A 40-wide, 100-high box becomes (-50, -20, 100, 40).
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-rotation));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.DrawString(text, font, brush, bounds, format);
            // ResetTransform returns the world transform to identity, which also clears any
            // transform the context carried before this call.
            context.ResetTransform();
        }
        else
        {
            // The box diagonal limits the measured width, and NoWrap keeps the text on one line. A
            // 30 by 40 box gives a limit of 50, and the measured text is then centred on the
            // rotated origin.
            double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF size = context.MeasureString(text, font, (int)diagonal, format);
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-rotation));
            RectangleF textRect = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
            context.DrawString(text, font, brush, textRect, format);
            context.ResetTransform();
        }

        // The brush is disposed, and the rendering hint is restored only if it was changed above.
        brush.Dispose();
        if (hintChanged)
        {
            context.SetTextRenderingHint(savedHint);
        }
    }
}
