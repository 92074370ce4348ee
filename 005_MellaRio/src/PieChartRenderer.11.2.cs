/*
 * Measures and draws the data label of one pie slice. Both methods rebuild the same label text in
 * the same way. They look up the point, falling back to the series' default point when the index
 * finds none, and choose an axis and item list by the series' axis kind. They then format the
 * category, value and percentage and join the enabled parts with the label's separator.
 * MeasureContent returns the text size plus padding and an optional legend-key width. DrawContent
 * removes that same padding and key width from the bounds it is given, after painting the label
 * background and key.
 */
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Sets the two static values once, before the type is first used; neither MeasureContent nor
    /// DrawContent reads them.
    /// </summary>
    static PieChartRenderer()
    {
        PaddingFactor = 0.05f;
        FontScale = 0.6f;
    }

    /// <summary>
    /// Returns the size a slice label needs, or zero when the label has no text. A pointIndex of -1
    /// means no concrete point: the category becomes a fixed string and the value comes from the
    /// value argument.
    /// </summary>
    internal static SizeF MeasureContent(RenderContext context, SeriesCollection seriesList, int seriesIndex, int pointIndex, double percentage, float maxWidth, float maxHeight, double value)
    {
        DataSeries series = seriesList.aqql(seriesIndex);
        ChartModel chart = series.mmt();
        DataPoint3 point = series.mnb().ong(pointIndex);
        // A point index with no entry falls back to the series' default point, so the label
        // settings still come from somewhere.
        if (point == null)
        {
            point = series.mms();
        }

        AxisKind axisKind = series.mnm();
        ValueAxis axis;
        ArrayList items;
        // Any non-primary axis kind selects the other axis and item list. pointIndex indexes both
        // the axis' opc list and this item list.
        if (axisKind != AxisKind.Primary)
        {
            axis = chart.agax();
            items = chart.agbb().aqqk();
        }
        else
        {
            axis = chart.agaw();
            items = chart.agbb().aqqi();
        }

        SliceLabel label = point.xie();
        bool showLegendKey = label.__n8527a891e224136950ff32ca();
        bool useSourceFormat = label.__n3fdba35f04dc8c462986c992();

        // When the label flag that later appends the percentage is set, the number format is
        // emptied, so category and value use the default formatting.
        string numberFormat = label.__nb17ef6d19c7a5b1ee83b907c() ? "" : label.__n6b51d431df5d7f141cbececc();
        // The percentage gets a fixed fallback format when the label's format is empty.
        string percentFormat = label.__n6b51d431df5d7f141cbececc() == ""
            ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)
            : label.__n6b51d431df5d7f141cbececc();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();

        string categoryText = "";
        if (pointIndex == -1)
        {
            categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (pointIndex < axis.opc.Count)
        {
            categoryText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), axis.opc[pointIndex], numberFormat, showLegendKey);
        }

        // With source formatting, the category is formatted again using the matching item's format
        // and flag. hasItem guards against an out-of-range index, which gives an empty format and
        // false.
        if (useSourceFormat)
        {
            bool hasItem = pointIndex >= 0 && pointIndex < items.Count;
            string categoryFormat = hasItem ? ((LabelItem2)items[pointIndex]).__nd4735e3a265e16eee03f5971() : "";
            bool categoryFlag = hasItem && ((LabelItem2)items[pointIndex]).__n6b86b273ff34fce19d6b804e();
            if (pointIndex == -1)
            {
                categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            }
            else if (pointIndex < axis.opc.Count)
            {
                categoryText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), axis.opc[pointIndex], categoryFormat, categoryFlag);
            }
        }

        string valueText;
        if (pointIndex == -1)
        {
            valueText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), (object)value, numberFormat, showLegendKey);
        }
        else
        {
            valueText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), (object)point.__n8527a891e224136950ff32ca(), numberFormat, showLegendKey);
        }

        // The point's own format pair overrides the label's format, but only for a real point.
        if (useSourceFormat && pointIndex != -1)
        {
            valueText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), (object)point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
        }

        string percentText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), (object)percentage, percentFormat, showLegendKey);
        string separator = TextFormatter.azyd(label);
        Font font = label.aaqc().__n5f9c4ab08cac7457e9111a30();
        int rotation = label.__n19581e27de7ced00ff1ce50b();
        TextAlignment horizontalAlignment = label.__n4a44dc15364204a80fe80e90();
        TextAlignment verticalAlignment = label.__n4fc82b26aecb47d2868c4efb();
        SizeF legendKeySize = new SizeF((float)label.aaqg(), (float)label.aaqh());

        // Custom text, when not null, replaces everything. Otherwise the parts are appended in the
        // fixed order series name, category, value, percentage. A separator goes in only after
        // text already exists, so with just name and percentage enabled the result is the name,
        // the separator, then the percentage text.
        string text = "";
        if (label.__ne629fa6598d732768f7c726b() != null)
        {
            text = label.__ne629fa6598d732768f7c726b();
        }
        else
        {
            if (label.__nef2d127de37b942baad06145())
            {
                text += seriesName;
            }
            if (label.__n6b86b273ff34fce19d6b804e())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (label.__n4b227777d4dd1fc61c6f884f())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (label.__nb17ef6d19c7a5b1ee83b907c())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
        }

        SizeF maxSize = new SizeF(maxWidth, maxHeight);
        Size textSize = TextMeasurer.mkb(context, text, rotation, font, maxSize, horizontalAlignment, verticalAlignment);
        // Empty text yields a zero size with no padding, so an unlabeled slice takes no space.
        if (text == "")
        {
            return new SizeF(0f, 0f);
        }

        // Example with padding azyc = 2, key width 8 and text measured at 40 by 12: the key is
        // added to give width 48, padding then gives 52 by 16. Without the key flag the size would
        // be 40 by 16.
        SizeF size;
        if (label.__n8527a891e224136950ff32ca())
        {
            size = new SizeF(textSize.Width + legendKeySize.Width, (float)textSize.Height);
        }
        else
        {
            size = new SizeF((float)textSize.Width, (float)textSize.Height);
        }

        if (label.__n8527a891e224136950ff32ca())
        {
            size.Width += 2 * TextFormatter.azyc;
        }
        size.Height += 2 * TextFormatter.azyc;
        return size;
    }

    /// <summary>
    /// Paints the label into bounds: first the background over the full bounds, then the legend key
    /// if enabled, then the text. Text and formats are built exactly as in MeasureContent, so a
    /// size measured there fits here.
    /// </summary>
    internal static void DrawContent(RenderContext context, ChartModel chart, int seriesIndex, int pointIndex, double percentage, RectangleF bounds, double value)
    {
        DataSeries series = chart.agbb().aqql(seriesIndex);
        DataPoint3 point = series.mnb().ong(pointIndex);
        if (point == null)
        {
            point = series.mms();
        }

        AxisKind axisKind = series.mnm();
        ValueAxis axis;
        ArrayList items;
        if (axisKind != AxisKind.Primary)
        {
            axis = chart.agax();
            items = chart.agbb().aqqk();
        }
        else
        {
            axis = chart.agaw();
            items = chart.agbb().aqqi();
        }

        SliceLabel label = point.xie();
        bool showLegendKey = label.__n8527a891e224136950ff32ca();
        bool useSourceFormat = label.__n3fdba35f04dc8c462986c992();

        string numberFormat = label.__nb17ef6d19c7a5b1ee83b907c() ? "" : label.__n6b51d431df5d7f141cbececc();
        string percentFormat = label.__n6b51d431df5d7f141cbececc() == ""
            ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)
            : label.__n6b51d431df5d7f141cbececc();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();

        string categoryText = "";
        if (pointIndex == -1)
        {
            categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
        }
        else if (pointIndex < axis.opc.Count)
        {
            categoryText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), axis.opc[pointIndex], numberFormat, showLegendKey);
        }

        // These two flags stay false unless source formatting is on. When either becomes true, the
        // text colour is overridden below.
        bool categoryHighlighted = false;
        if (useSourceFormat)
        {
            bool hasItem = pointIndex >= 0 && pointIndex < items.Count;
            string categoryFormat = hasItem ? ((LabelItem2)items[pointIndex]).__nd4735e3a265e16eee03f5971() : "";
            bool categoryFlag = hasItem && ((LabelItem2)items[pointIndex]).__n6b86b273ff34fce19d6b804e();
            if (pointIndex == -1)
            {
                categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            }
            else if (pointIndex < axis.opc.Count)
            {
                categoryText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), axis.opc[pointIndex], categoryFormat, categoryFlag);
            }

            // This needs its own range check because the check above it allows an index past the
            // end of opc.
            if (pointIndex >= 0 && pointIndex < axis.opc.Count)
            {
                categoryHighlighted = TextFormatter.azyd(axis.opc[pointIndex], categoryFormat);
            }
        }

        string valueText;
        if (pointIndex == -1)
        {
            valueText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), (object)value, numberFormat, showLegendKey);
        }
        else
        {
            valueText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), (object)point.__n8527a891e224136950ff32ca(), numberFormat, showLegendKey);
        }

        bool valueHighlighted = false;
        if (useSourceFormat && pointIndex != -1)
        {
            valueText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), (object)point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
            valueHighlighted = TextFormatter.azyd((object)point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835());
        }

        string percentText = TextFormatter.azyd(chart.__n02d20bbd7e394ad5999a4ceb(), (object)percentage, percentFormat, showLegendKey);
        string separator = TextFormatter.azyd(label);
        Font font = label.aaqc().__n5f9c4ab08cac7457e9111a30();
        Color fontColor = label.aaqc().__n4e07408562bedb8b60ce05c1();
        int rotation = label.__n19581e27de7ced00ff1ce50b();
        TextAlignment horizontalAlignment = label.__n4a44dc15364204a80fe80e90();
        TextAlignment verticalAlignment = label.__n4fc82b26aecb47d2868c4efb();
        SizeF legendKeySize = new SizeF((float)label.aaqg(), (float)label.aaqh());

        // The bounds are truncated to integers and stored in both fields before the background is
        // painted under the text.
        label.aaqc().afxv = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        label.aaqc().afxu = label.aaqc().afxv;
        BoundsPainter.akbv(context, label.aaqc());

        // This undoes MeasureContent's padding. Example: bounds (10, 20, 60, 18), azyc 2, key
        // width 8. The result is left 12 + 8 = 20, top 22, width 56 − 8 = 48 and height 14.
        // Horizontal padding applies only when the key flag is set, and vertical padding always
        // applies.
        int left = label.__n8527a891e224136950ff32ca() ? (int)(bounds.X + TextFormatter.azyc) : (int)bounds.X;
        int top = (int)bounds.Y + TextFormatter.azyc;
        int width = label.__n8527a891e224136950ff32ca() ? (int)(bounds.Width - 2 * TextFormatter.azyc) : (int)bounds.Width;
        int height = (int)bounds.Height - 2 * TextFormatter.azyc;

        // The key is drawn at the padded top-left corner at its full size, and the text area is
        // then shifted right past it.
        if (label.__n8527a891e224136950ff32ca())
        {
            RectangleF keyBounds = new RectangleF(bounds.X + TextFormatter.azyc, bounds.Y + TextFormatter.azyc, legendKeySize.Width, legendKeySize.Height);
            BackgroundPainter.mkn(context, keyBounds, series, pointIndex);
            left += (int)legendKeySize.Width;
            width -= (int)legendKeySize.Width;
        }

        string text = "";
        if (label.__ne629fa6598d732768f7c726b() != null)
        {
            text = label.__ne629fa6598d732768f7c726b();
        }
        else
        {
            if (label.__nef2d127de37b942baad06145())
            {
                text += seriesName;
            }
            if (label.__n6b86b273ff34fce19d6b804e())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (label.__n4b227777d4dd1fc61c6f884f())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (label.__nb17ef6d19c7a5b1ee83b907c())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
        }

        // The background and key have already been painted by this point, so an empty label still
        // leaves them drawn.
        if (text == "")
        {
            return;
        }

        Rectangle textBounds = new Rectangle(left, top, width, height);
        // If either source-format check returns true, the text is drawn in red instead of the
        // label font's colour.
        if (categoryHighlighted || valueHighlighted)
        {
            fontColor = Color.Red;
        }
        TextFormatter.azyd(context, label, textBounds, text, rotation, font, fontColor, horizontalAlignment, verticalAlignment);
    }
}
