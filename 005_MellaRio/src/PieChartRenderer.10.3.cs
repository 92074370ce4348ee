/*
 * Computes the outline box of a pie slice, and measures and draws a chart data label for one point
 * of a series. MeasureCellText and DrawCellText build the label text the same way. Each picks the
 * primary or secondary category data, formats the category and value (optionally with cell
 * formats), then joins the parts with the label's separator. MeasureCellText returns the text size
 * plus margins. DrawCellText paints the label frame into given bounds, then an optional legend
 * key, then the text, turning it red where a cell format calls for it. A pointIndex of -1 makes
 * both use summaryValue in place of a point's value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Returns the box covered by a 1-unit stroke of the slice outline, not the bare pie geometry;
    /// the pen is disposed in the finally block even if building the path throws.
    /// </summary>
    internal static RectangleF PieOutlineBounds(RectangleF rect, double startAngle, double sweepAngle)
    {
        Pen drawPen = new Pen(System.Drawing.Color.Black, 1.0F);
        try
        {
            GraphicsPath path = new GraphicsPath();
            path.AddPie(rect.X, rect.Y, rect.Width, rect.Height, (float)startAngle, (float)sweepAngle);
            // Widen turns the outline into the area the pen's stroke covers, so the bounds include
            // the stroke around the arc and both radii.
            path.Widen(drawPen);
            return PathBounds.GetBounds(path);
        }
        finally
        {
            if (drawPen != null)
                drawPen.Dispose();
        }
    }

    /// <summary>
    /// Returns the size a label box needs for this point: rotated text size within maxWidth by
    /// maxHeight, plus margins and any legend key width. Returns zero when the label text comes out
    /// empty.
    /// </summary>
    internal static SizeF MeasureCellText(RenderContext context, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, double secondaryValue, float maxWidth, float maxHeight, double summaryValue)
    {
        ChartData series = seriesCollection.GetChartData(seriesIndex);
        LayoutContext layout = series.GetLayoutContext();
        DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
        // A point with no entry of its own falls back to the series' default point for both its
        // label settings and its value.
        if (point == null)
        {
            point = series.GetDefaultPoint();
        }

        AxisRange categoryRange;
        ArrayList categoryValues;
        // Secondary-axis series read category labels and cell values from the secondary
        // collections, so pointIndex indexes the axis the series uses.
        if (series.GetScaleMode() == ScaleMode.Secondary)
        {
            categoryRange = layout.GetSecondaryCategoryRange();
            categoryValues = layout.GetSeriesCollection().GetSecondaryCategoryValues();
        }
        else
        {
            categoryRange = layout.GetCategoryRange();
            categoryValues = layout.GetSeriesCollection().GetCategoryValues();
        }

        LabelInfo label = point.GetDataLabel();
        bool sourceLinked = label.IsSourceLinked();
        bool useCellFormats = label.UsesCellFormats();

        // When the series name is shown, labelFormat is empty, so category and value are then
        // formatted without the label's number format.
        string labelFormat = label.ShowSeriesName() ? "" : label.GetNumberFormat();
        // The extra value uses the label's number format, or a string from RecordTableEnumerator
        // when that format is empty.
        string valueFormat = label.GetNumberFormat() == "" ? RecordTableEnumerator.GetString("", 1) : label.GetNumberFormat();
        string seriesName = series.GetName();

        string categoryText = "";
        // Index -1 gets a fixed text; an index at or past the label count leaves categoryText
        // empty.
        if (pointIndex == -1)
        {
            categoryText = RecordTableEnumerator.GetString("", 1);
        }
        else if (pointIndex < categoryRange.Labels.Count)
        {
            categoryText = FormatService.FormatValue(layout.GetFormatProvider(), categoryRange.Labels[pointIndex], labelFormat, sourceLinked);
        }

        if (useCellFormats)
        {
            // hasCell guards the cast and lookup; out of range, the category is formatted with an
            // empty format and not linked. For example, pointIndex 5 with 3 cell values but 6
            // labels still formats label 5, with "".
            bool hasCell = pointIndex >= 0 && pointIndex < categoryValues.Count;
            string cellFormat = hasCell ? ((CellValue2)categoryValues[pointIndex]).GetNumberFormat() : "";
            bool cellLinked = hasCell ? ((CellValue2)categoryValues[pointIndex]).IsSourceLinked() : false;

            if (pointIndex == -1)
            {
                categoryText = RecordTableEnumerator.GetString("", 1);
            }
            else if (pointIndex < categoryRange.Labels.Count)
            {
                categoryText = FormatService.FormatValue(layout.GetFormatProvider(), categoryRange.Labels[pointIndex], cellFormat, cellLinked);
            }
        }

        string valueText;
        if (pointIndex == -1)
        {
            valueText = FormatService.FormatValue(layout.GetFormatProvider(), (object)summaryValue, labelFormat, sourceLinked);
        }
        else
        {
            valueText = FormatService.FormatValue(layout.GetFormatProvider(), (object)point.GetValue(), labelFormat, sourceLinked);
        }

        // With cell formats, a real point uses its own number format and link flag; index -1 keeps
        // summaryValue with the label format.
        if (useCellFormats)
        {
            if (pointIndex == -1)
            {
                valueText = FormatService.FormatValue(layout.GetFormatProvider(), (object)summaryValue, labelFormat, sourceLinked);
            }
            else
            {
                valueText = FormatService.FormatValue(layout.GetFormatProvider(), (object)point.GetValue(), point.GetNumberFormat(), point.IsSourceLinked());
            }
        }

        string extraText = FormatService.FormatValue(layout.GetFormatProvider(), (object)secondaryValue, valueFormat, sourceLinked);
        string separator = FormatService.GetSeparator(label);
        Font font = label.GetFrame().GetFont();
        int rotation = label.GetRotation();
        TextAlignment horizontalAlignment = label.GetHorizontalAlignment();
        TextAlignment verticalAlignment = label.GetVerticalAlignment();
        SizeF legendKeySize = new SizeF((float)label.GetLegendKeyWidth(), (float)label.GetLegendKeyHeight());

        // Custom text replaces every part. Otherwise each part is appended with a separator only
        // when text already precedes it. For example, name "S", category "Q1", value "10" and
        // separator ", " give "S, Q1, 10, " followed by the extra text, which ShowSeriesName also
        // controls.
        string labelText = "";
        if (label.GetCustomText() != null)
        {
            labelText = label.GetCustomText();
        }
        else
        {
            if (label.ShowSeriesName())
            {
                labelText += seriesName;
            }
            if (label.ShowCategoryName())
            {
                if (labelText != "")
                    labelText += separator;
                labelText += categoryText;
            }
            if (label.ShowValue())
            {
                if (labelText != "")
                    labelText += separator;
                labelText += valueText;
            }
            if (label.ShowSeriesName())
            {
                if (labelText != "")
                    labelText += separator;
                labelText += extraText;
            }
        }

        SizeF availableSize = new SizeF(maxWidth, maxHeight);
        Size textSize = TextMeasurer.MeasureRotatedText(context, labelText, rotation, font, availableSize, horizontalAlignment, verticalAlignment);
        // An empty label reserves no space at all, not even margins.
        if (labelText == "")
        {
            return new SizeF(0f, 0f);
        }

        SizeF sizeF;
        // A legend key adds its width plus a margin on each side; height always gets top and
        // bottom margins. For example, 40x12 text with an 8-wide key gives 48 + 2*Margin by 12 +
        // 2*Margin.
        if (label.ShowLegendKey())
        {
            sizeF = new SizeF(textSize.Width + legendKeySize.Width, (float)textSize.Height);
            sizeF.Width += 2 * FormatService.Margin;
        }
        else
        {
            sizeF = new SizeF((float)textSize.Width, (float)textSize.Height);
        }
        sizeF.Height += 2 * FormatService.Margin;
        return sizeF;
    }

    /// <summary>
    /// Paints the label for one point into bounds, building the text exactly as MeasureCellText
    /// does but finding the series through layout. The margins it subtracts match those
    /// MeasureCellText adds, so a box of the measured size leaves room for the measured text.
    /// </summary>
    internal static void DrawCellText(RenderContext context, LayoutContext layout, int seriesIndex, int pointIndex, double secondaryValue, RectangleF bounds, double summaryValue)
    {
        ChartData series = layout.GetSeriesCollection().GetChartData(seriesIndex);
        DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
        if (point == null)
        {
            point = series.GetDefaultPoint();
        }

        AxisRange categoryRange;
        ArrayList categoryValues;
        if (series.GetScaleMode() == ScaleMode.Secondary)
        {
            categoryRange = layout.GetSecondaryCategoryRange();
            categoryValues = layout.GetSeriesCollection().GetSecondaryCategoryValues();
        }
        else
        {
            categoryRange = layout.GetCategoryRange();
            categoryValues = layout.GetSeriesCollection().GetCategoryValues();
        }

        LabelInfo label = point.GetDataLabel();
        bool sourceLinked = label.IsSourceLinked();
        bool useCellFormats = label.UsesCellFormats();

        string labelFormat = label.ShowSeriesName() ? "" : label.GetNumberFormat();
        string valueFormat = label.GetNumberFormat() == "" ? RecordTableEnumerator.GetString("", 2) : label.GetNumberFormat();
        string seriesName = series.GetName();

        string categoryText = "";
        if (pointIndex == -1)
        {
            categoryText = RecordTableEnumerator.GetString("", 2);
        }
        else if (pointIndex < categoryRange.Labels.Count)
        {
            categoryText = FormatService.FormatValue(layout.GetFormatProvider(), categoryRange.Labels[pointIndex], labelFormat, sourceLinked);
        }

        // Stays false unless cell formats are on and the index falls within the category labels.
        bool categoryInRed = false;
        if (useCellFormats)
        {
            bool hasCell = pointIndex >= 0 && pointIndex < categoryValues.Count;
            string cellFormat = hasCell ? ((CellValue2)categoryValues[pointIndex]).GetNumberFormat() : "";
            bool cellLinked = hasCell ? ((CellValue2)categoryValues[pointIndex]).IsSourceLinked() : false;

            if (pointIndex == -1)
            {
                categoryText = RecordTableEnumerator.GetString("", 2);
            }
            else if (pointIndex < categoryRange.Labels.Count)
            {
                categoryText = FormatService.FormatValue(layout.GetFormatProvider(), categoryRange.Labels[pointIndex], cellFormat, cellLinked);
            }

            // ShowsInRed checks the category label against the cell's format; index -1 and indexes
            // past the labels skip the check.
            if (pointIndex >= 0 && pointIndex < categoryRange.Labels.Count)
            {
                categoryInRed = FormatService.ShowsInRed(categoryRange.Labels[pointIndex], cellFormat);
            }
        }

        string valueText;
        if (pointIndex == -1)
        {
            valueText = FormatService.FormatValue(layout.GetFormatProvider(), (object)summaryValue, labelFormat, sourceLinked);
        }
        else
        {
            valueText = FormatService.FormatValue(layout.GetFormatProvider(), (object)point.GetValue(), labelFormat, sourceLinked);
        }

        bool valueInRed = false;
        if (useCellFormats)
        {
            if (pointIndex == -1)
            {
                valueText = FormatService.FormatValue(layout.GetFormatProvider(), (object)summaryValue, labelFormat, sourceLinked);
            }
            else
            {
                valueText = FormatService.FormatValue(layout.GetFormatProvider(), (object)point.GetValue(), point.GetNumberFormat(), point.IsSourceLinked());
                // Only a real point with cell formats can turn the value red; the summary value
                // never does.
                valueInRed = FormatService.ShowsInRed((object)point.GetValue(), point.GetNumberFormat());
            }
        }

        string extraText = FormatService.FormatValue(layout.GetFormatProvider(), (object)secondaryValue, valueFormat, sourceLinked);
        string separator = FormatService.GetSeparator(label);
        Font font = label.GetFrame().GetFont();
        Color textColor = label.GetFrame().GetColor();
        int rotation = label.GetRotation();
        TextAlignment horizontalAlignment = label.GetHorizontalAlignment();
        TextAlignment verticalAlignment = label.GetVerticalAlignment();
        SizeF legendKeySize = new SizeF((float)label.GetLegendKeyWidth(), (float)label.GetLegendKeyHeight());

        // The frame's bounds and clip are set on the label's own frame object before painting,
        // truncated to whole pixels, so the shape is clipped to this label's box.
        label.GetFrame().Bounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        label.GetFrame().ClipBounds = label.GetFrame().Bounds;
        RoundedRectanglePainter.PaintShape(context, label.GetFrame());

        // With a legend key, the text box is inset by a margin on the left and right; the top and
        // bottom margins apply either way.
        int textX;
        if (label.ShowLegendKey())
        {
            textX = (int)(bounds.X + FormatService.Margin);
        }
        else
        {
            textX = (int)bounds.X;
        }
        int textY = (int)bounds.Y + FormatService.Margin;

        // For example, bounds X=10 and Width=60 with Margin 2 and a key give textX 12 and width
        // 56.
        int width;
        if (label.ShowLegendKey())
        {
            width = (int)(bounds.Width - 2 * FormatService.Margin);
        }
        else
        {
            width = (int)bounds.Width;
        }
        int height = (int)bounds.Height - 2 * FormatService.Margin;

        // The key sits at the top-left inside the margins, and the text box then loses its width.
        // Continuing the example with an 8-wide key: textX 20, width 48.
        if (label.ShowLegendKey())
        {
            RectangleF legendKeyBounds = new RectangleF(bounds.X + FormatService.Margin, bounds.Y + FormatService.Margin, legendKeySize.Width, legendKeySize.Height);
            BorderPainter.DrawLegendKey(context, legendKeyBounds, series, pointIndex);

            // shift the text past the legend key
            textX += (int)legendKeySize.Width;
            width -= (int)legendKeySize.Width;
        }

        string labelText = "";
        if (label.GetCustomText() != null)
        {
            labelText = label.GetCustomText();
        }
        else
        {
            if (label.ShowSeriesName())
            {
                labelText += seriesName;
            }
            if (label.ShowCategoryName())
            {
                if (labelText != "")
                    labelText += separator;
                labelText += categoryText;
            }
            if (label.ShowValue())
            {
                if (labelText != "")
                    labelText += separator;
                labelText += valueText;
            }
            if (label.ShowSeriesName())
            {
                if (labelText != "")
                    labelText += separator;
                labelText += extraText;
            }
        }

        // When the text is empty, the frame and any legend key are still drawn, but no text is.
        if (labelText != "")
        {
            Rectangle r = new Rectangle(textX, textY, width, height);
            // Either part being red colours the whole label text red, overriding the frame's
            // colour.
            if (categoryInRed || valueInRed)
            {
                textColor = Color.Red;
            }
            FormatService.DrawLabelText(context, label, r, labelText, rotation, font, textColor, horizontalAlignment, verticalAlignment);
        }
    }
}
