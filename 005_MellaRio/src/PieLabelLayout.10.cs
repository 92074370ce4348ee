/*
 * Works out the size a pie-chart data label needs. MeasureText resolves the series, its chart and
 * the data point, and picks the category scale and per-point item list by the series'
 * LegendPosition. It formats the category, value and percentage strings through
 * CellRenderer3.FormatValue, joins the enabled parts with a separator unless the label has its own
 * text, and measures the result with TextMeasurer3. An empty label gives a zero size; any other
 * label is padded by CellRenderer3.Gap.
 */
using System.Collections;
using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;

internal partial struct PieLabelLayout
{
    internal static SizeF MeasureText(RenderContext2 renderContext, SeriesCollection2 seriesCollection, int seriesIndex, int pointIndex,
        double percentage, float maxWidth, float maxHeight, double value)
    {
        // Every RecordTableEnumerator.b call in this method uses this same key.
        int stringKey = 17;

        DataSeries series = seriesCollection.own(seriesIndex);
        ChartModel chart = series.agxe();
        // When hju returns no point for pointIndex, such as for an index of -1, the series-level
        // point from agxc() is used, so point is not null from here on if agxc() returns one.
        DataPoint2 point = series.agxm().hju(pointIndex);
        if (point == null)
        {
            point = series.agxc();
        }

        LegendPosition contentLocation = series.agxv();
        AxisScale valueFormat;
        ArrayList displayContents;
        // Series at LegendPosition.Top read the category scale and item list from a second pair of
        // chart members; every other position uses alex() and owo().
        if (contentLocation != LegendPosition.Top)
        {
            valueFormat = chart.alex();
            displayContents = chart.alfb().owo();
        }
        else
        {
            valueFormat = chart.__n3fdba35f04dc8c462986c992();
            displayContents = chart.alfb().owm();
        }

        SliceLabel dataLabels = point.arsm();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();

        string numberFormat;
        // An index outside displayContents, including -1, leaves the item format empty and
        // hasNumberFormat false, so the category is formatted without per-item settings.
        if (pointIndex >= 0 && pointIndex < displayContents.Count)
        {
            numberFormat = ((LabelItem)displayContents[pointIndex]).__nd4735e3a265e16eee03f5971();
        }
        else
        {
            numberFormat = "";
        }

        bool hasNumberFormat;
        if (pointIndex >= 0 && pointIndex < displayContents.Count)
        {
            hasNumberFormat = ((LabelItem)displayContents[pointIndex]).__n6b86b273ff34fce19d6b804e();
        }
        else
        {
            hasNumberFormat = false;
        }

        string categoryText;
        // The category text needs an index inside valueFormat.arui; any other index takes the
        // string from RecordTableEnumerator.b.
        if (pointIndex >= 0 && pointIndex < valueFormat.arui.Count)
        {
            categoryText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), valueFormat.arui[pointIndex], numberFormat, hasNumberFormat);
        }
        else
        {
            categoryText = RecordTableEnumerator.b("", stringKey);
        }

        // The flag tested next both forces showValue on and clears valueFormatText below, so the
        // value is then formatted with the point's own format members.
        bool showValue = dataLabels.__n3fdba35f04dc8c462986c992();
        if (dataLabels.__n4e07408562bedb8b60ce05c1())
        {
            showValue = true;
        }

        string valueFormatText;
        if (dataLabels.__n4e07408562bedb8b60ce05c1())
        {
            valueFormatText = "";
        }
        else
        {
            valueFormatText = dataLabels.__n6b51d431df5d7f141cbececc();
        }

        string valueText;
        // An index of -1 always formats the caller's value with the label's format text. A real
        // point uses its own value, with the point's format members when showValue is set and the
        // label's otherwise.
        if (showValue)
        {
            if (pointIndex == -1)
            {
                valueText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), value, valueFormatText, dataLabels.__n8527a891e224136950ff32ca());
            }
            else
            {
                valueText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
            }
        }
        else
        {
            if (pointIndex == -1)
            {
                valueText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), value, valueFormatText, dataLabels.__n8527a891e224136950ff32ca());
            }
            else
            {
                valueText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), point.__n8527a891e224136950ff32ca(), valueFormatText, dataLabels.__n8527a891e224136950ff32ca());
            }
        }

        string percentageText;
        // With this flag set, the percentage uses the fixed format from RecordTableEnumerator.b.
        // Otherwise it uses the label's format text, falling back to that same fixed format when
        // the text is empty.
        if (dataLabels.__n3fdba35f04dc8c462986c992())
        {
            percentageText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), percentage, RecordTableEnumerator.b("", stringKey), false);
        }
        else
        {
            string percentageFormat;
            if (dataLabels.__n6b51d431df5d7f141cbececc() == "")
            {
                percentageFormat = RecordTableEnumerator.b("", stringKey);
            }
            else
            {
                percentageFormat = dataLabels.__n6b51d431df5d7f141cbececc();
            }
            percentageText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), percentage, percentageFormat, dataLabels.__n8527a891e224136950ff32ca());
        }

        string separator = CellRenderer3.FormatCellValue(dataLabels);
        Font font = dataLabels.avax().__n4ec9599fc203d176a301536c();
        int angle = dataLabels.__n19581e27de7ced00ff1ce50b();
        TextAlignment horizontalAlignment = dataLabels.__n4a44dc15364204a80fe80e90();
        TextAlignment verticalAlignment = dataLabels.__n9400f1b21cb527d7fa3d3eab();
        SizeF extraSize = new SizeF((float)dataLabels.avbc(), (float)dataLabels.avbe());

        string labelText = "";
        // Text set on the label replaces the composed text entirely. Otherwise the parts are
        // appended in the fixed order series name, category, value, percentage.
        if (dataLabels.__ne629fa6598d732768f7c726b() != null)
        {
            labelText = dataLabels.__ne629fa6598d732768f7c726b();
        }
        else
        {
            if (dataLabels.__nef2d127de37b942baad06145())
            {
                labelText += seriesName;
            }
            if (dataLabels.__n6b86b273ff34fce19d6b804e())
            {
                // The separator goes in only when text already exists, so no label starts with it.
                // For example, with the series name and value enabled the label is the name, the
                // separator, then the value.
                if (labelText != "")
                {
                    labelText += separator;
                }
                labelText += categoryText;
            }
            if (dataLabels.__nf5ca38f748a1d6eaf726b8a4())
            {
                if (labelText != "")
                {
                    labelText += separator;
                }
                labelText += valueText;
            }
            if (dataLabels.__n4e07408562bedb8b60ce05c1())
            {
                if (labelText != "")
                {
                    labelText += separator;
                }
                labelText += percentageText;
            }
        }

        SizeF maxSize = new SizeF(maxWidth, maxHeight);
        Size measuredSize = TextMeasurer3.ague(renderContext, labelText, angle, font, maxSize, horizontalAlignment, verticalAlignment);
        // The empty check comes after measuring, and its zero size skips the Gap padding.
        if (labelText == "")
        {
            return new SizeF(0f, 0f);
        }

        SizeF resultSize;
        // For a measured 40 by 12 label with extra width 8 and this flag set, the width becomes 40
        // + 8 + 2 * Gap and the height 12 + 2 * Gap. With the flag clear, only the height gains
        // padding.
        if (dataLabels.__nd4735e3a265e16eee03f5971())
        {
            resultSize = new SizeF(measuredSize.Width + extraSize.Width, measuredSize.Height);
        }
        else
        {
            resultSize = new SizeF(measuredSize.Width, measuredSize.Height);
        }

        if (dataLabels.__nd4735e3a265e16eee03f5971())
        {
            resultSize.Width += 2 * CellRenderer3.Gap;
        }
        resultSize.Height += 2 * CellRenderer3.Gap;
        return resultSize;
    }
}
