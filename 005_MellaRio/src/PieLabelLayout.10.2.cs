/*
 * Measures the size a pie chart data label needs before it is placed. MeasureDataLabel finds the
 * series and its point, or the series default point when that index has none, plus the category
 * range and items of the series' primary or secondary axis. It formats the category, value and
 * percent strings with TextFormatter2 and joins the parts the label turns on with the label
 * separator. It then measures the text with TextMeasurer2 inside maxWidth by maxHeight and adds
 * padding and, when shown, the legend key width.
 */
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct PieLabelLayout
{

    #region [Internal Methods]

    /// <summary>
    /// A pointIndex of -1 formats the passed value instead of a stored point value. The percent
    /// argument is only used for the percent part of the label.
    /// </summary>
    internal static SizeF MeasureDataLabel(RenderContext context, LayoutEngine engine, int seriesIndex, int pointIndex, double percent, float maxWidth, float maxHeight, double value)
    {
        const int stringKey = 7;

        DataSeries2 series = engine.GetSeries(seriesIndex);
        ChartArea area = series.GetChartArea();
        DataPoint2 point = series.GetDataPoints().GetPoint(pointIndex);
        // A missing point falls back to the series default point, so its label settings still
        // drive the text.
        if (point == null)
        {
            point = series.GetDefaultDataPoint();
        }

        AxisRange range;
        ArrayList items;
        if (series.GetAxisKind() == AxisKind.Primary)
        {
            range = area.GetPrimaryCategoryRange();
            items = area.GetCategoryItems().GetPrimaryItems();
        }
        else
        {
            range = area.GetSecondaryCategoryRange();
            items = area.GetCategoryItems().GetSecondaryItems();
        }

        LabelInfo label = point.GetLabelInfo();
        string seriesName = series.GetName();

        string categoryFormat = "";
        bool categoryIsDate = false;
        // When pointIndex is outside the category items, the category format stays empty and is
        // not treated as a date.
        if (pointIndex >= 0 && pointIndex < items.Count)
        {
            LabelItem item = (LabelItem)items[pointIndex];
            categoryFormat = item.GetNumberFormat();
            categoryIsDate = item.IsDateFormat();
        }

        string categoryText;
        // An index outside the range values uses the fixed RecordTableEnumerator string as the
        // category text.
        if (pointIndex >= 0 && pointIndex < range.Values.Count)
        {
            categoryText = TextFormatter2.FormatValue(area.GetCulture(), range.Values[pointIndex], categoryFormat, categoryIsDate);
        }
        else
        {
            categoryText = RecordTableEnumerator.DecryptString("", stringKey);
        }

        // When the label is source linked or shows a percentage, the value keeps the point's own
        // number format and date flag. The label's format is dropped when a percentage is shown.
        bool sourceLinked = label.IsSourceLinked() || label.ShowPercentage();
        string valueFormat = label.ShowPercentage() ? "" : label.GetNumberFormat();

        string valueText;
        // Pie slice layouts pass -1 for the whole-series case, so the caller's value is formatted.
        if (pointIndex == -1)
        {
            valueText = TextFormatter2.FormatValue(area.GetCulture(), value, valueFormat, label.ShowLegendKey());
        }
        else if (sourceLinked)
        {
            valueText = TextFormatter2.FormatValue(area.GetCulture(), point.GetValue(), point.GetNumberFormat(), point.IsDateFormat());
        }
        else
        {
            valueText = TextFormatter2.FormatValue(area.GetCulture(), point.GetValue(), valueFormat, label.ShowLegendKey());
        }

        string percentText;
        if (label.IsSourceLinked())
        {
            percentText = TextFormatter2.FormatValue(area.GetCulture(), percent, RecordTableEnumerator.DecryptString("", stringKey), false);
        }
        else
        {
            // Uses the label's own number format when one is set, otherwise the fixed default
            // string.
            string percentFormat = label.GetNumberFormat() == "" ? RecordTableEnumerator.DecryptString("", stringKey) : label.GetNumberFormat();
            percentText = TextFormatter2.FormatValue(area.GetCulture(), percent, percentFormat, label.ShowLegendKey());
        }

        string separator = TextFormatter2.GetSeparator(label);
        Font font = label.GetFontInfo().GetFont();
        int rotation = label.GetRotation();
        TextAlignment horizontalAlignment = label.GetHorizontalAlignment();
        TextAlignment verticalAlignment = label.GetVerticalAlignment();
        SizeF legendKeySize = new SizeF((float)label.GetLegendKeyWidth(), (float)label.GetLegendKeyHeight());

        string text = "";
        // Custom label text replaces every generated part.
        if (label.GetText() != null)
        {
            text = label.GetText();
        }
        else
        {
            // Parts are added in order: series, category, value, percent, with the separator only
            // between parts. For example, category "Q1" and value "12" with separator ", " give
            // "Q1, 12".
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
            if (label.ShowPercentage())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
        }

        SizeF maxSize = new SizeF(maxWidth, maxHeight);
        Size textSize = TextMeasurer2.MeasureText(context, text, rotation, font, maxSize, horizontalAlignment, verticalAlignment);
        // Empty text returns a zero size before any padding, so a label with nothing to show takes
        // no space.
        if (text == "")
        {
            return new SizeF(0f, 0f);
        }

        SizeF size;
        if (label.ShowLegendKey())
        {
            size = new SizeF(textSize.Width + legendKeySize.Width, (float)textSize.Height);
        }
        else
        {
            size = new SizeF((float)textSize.Width, (float)textSize.Height);
        }

        // Width gets padding only when the legend key is shown, but height always does. For
        // example, 40x12 text with an 8-wide key becomes 48 + 2*LabelPadding wide and 12 +
        // 2*LabelPadding high.
        if (label.ShowLegendKey())
        {
            size.Width += 2 * TextFormatter2.LabelPadding;
        }
        size.Height += 2 * TextFormatter2.LabelPadding;
        return size;
    }

    #endregion
}
