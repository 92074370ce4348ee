/*
 * Lays out and draws one pie-chart data label: it finds the point, its category and its label
 * settings, formats the category, value and percentage strings, then builds the label text and
 * draws it inside the given bounds. Category data comes from the primary or secondary category
 * axis, chosen by the series' axis group. The label's text properties get the bounds before
 * drawing. An optional legend key is drawn first and shifts the text rectangle right. The text is
 * either a custom template with substitutions or a separator-joined list of the enabled parts.
 */
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// A pointIndex of -1 makes the value text come from the passed value instead of a stored
    /// point; percentage is formatted as passed.
    /// </summary>
    internal static void LayoutTextLines(RenderContext3 context, ChartModel chart, int seriesIndex, int pointIndex, double percentage, RectangleF bounds, double value)
    {
        int key = 19;
        // Bounds is changed in place here, so every later rectangle, including the text
        // properties' bounds and the legend key position, uses the adjusted area.
        chart.AdjustPlotArea(ref bounds);
        ChartSeries2 series = chart.GetChartData().GetSeries(seriesIndex);
        DataPoint point = series.GetPoints().GetPoint(pointIndex);
        // A missing point falls back to the series default point, so the label settings read below
        // still exist.
        if (point == null)
        {
            point = series.GetDefaultPoint();
        }

        AxisScale2 scale;
        ArrayList categories;
        if (series.GetAxisGroup() == AxisGroup.Secondary)
        {
            scale = chart.GetSecondaryCategoryScale();
            categories = chart.GetChartData().GetSecondaryCategories();
        }
        else
        {
            scale = chart.GetCategoryScale();
            categories = chart.GetChartData().GetCategories();
        }

        DataLabel label = point.GetDataLabel();
        string seriesName = series.GetName();

        // The range check guards the list index; for pointIndex -1 the category text is empty and
        // treated as not source-linked.
        bool categoryInRange = pointIndex >= 0 && pointIndex < categories.Count;
        string categoryText = categoryInRange ? ((ListItem)categories[pointIndex]).GetText() : "";
        bool categoryLinked = categoryInRange && ((ListItem)categories[pointIndex]).IsSourceLinked();

        bool scaleInRange = pointIndex >= 0 && pointIndex < scale.Values.Count;
        string categoryLabel = scaleInRange
            ? TextLayoutHelper.FormatValue(scale.Values[pointIndex], categoryText, categoryLinked)
            : TextLineFormatCollection.GetString("", key);
        // If this check or the value check at the point returns true, the label color is replaced
        // with red before drawing.
        bool categoryRed = scaleInRange && TextLayoutHelper.IsNumericText(scale.Values[pointIndex], categoryText);

        // Showing the percentage forces the point-format path and clears labelFormat to an empty
        // string.
        bool usePointFormat = label.UseDefaultFormat() || label.ShowPercentage();
        string labelFormat = label.ShowPercentage() ? "" : label.GetNumberFormat();
        bool valueRed = false;
        string valueText;
        if (usePointFormat)
        {
            if (pointIndex == -1)
            {
                valueText = TextLayoutHelper.FormatValue(value, labelFormat, label.IsSourceLinked());
            }
            else
            {
                // With a real point, this path uses the point's own number format and source link
                // instead of the label's.
                valueText = TextLayoutHelper.FormatValue(point.GetValue(), point.GetNumberFormat(), point.IsSourceLinked());
                valueRed = TextLayoutHelper.IsNumericText(point.GetValue(), point.GetNumberFormat());
            }
        }
        else
        {
            if (pointIndex == -1)
            {
                valueText = TextLayoutHelper.FormatValue(value, labelFormat, label.IsSourceLinked());
            }
            else
            {
                valueText = TextLayoutHelper.FormatValue(point.GetValue(), labelFormat, label.IsSourceLinked());
            }
        }

        string percentText;
        if (label.UseDefaultFormat())
        {
            percentText = TextLayoutHelper.FormatValue(percentage, TextLineFormatCollection.GetString("", key), false);
        }
        else
        {
            // An empty label number format falls back to the same lookup used for the
            // default-format case.
            string percentFormat = label.GetNumberFormat() == "" ? TextLineFormatCollection.GetString("", key) : label.GetNumberFormat();
            percentText = TextLayoutHelper.FormatValue(percentage, percentFormat, label.IsSourceLinked());
        }

        string separator = TextLayoutHelper.GetRunText(label);
        Font font = label.GetTextProperties().GetFont();
        Color color = label.GetTextProperties().GetColor();
        int rotation = label.GetRotation();
        TextAlignment horizontalAlignment = label.GetHorizontalAlignment();
        TextAlignment verticalAlignment = label.GetVerticalAlignment();
        SizeF keySize = ChartLayout.MeasureLegendKey(context, chart.GetLegendKeyStyle(), series);
        // The float bounds are truncated to ints; OriginalBounds copies TargetBounds, so it must
        // be set after it and before UpdateLayout.
        label.GetTextProperties().TargetBounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        label.GetTextProperties().OriginalBounds = label.GetTextProperties().TargetBounds;
        label.GetTextProperties().UpdateLayout();

        // Example: bounds X=10, Width=100 with a legend key gives x=10+FormatVersion and
        // width=100-2*FormatVersion; the key width is subtracted later. Without a key only y and
        // height are inset.
        int x = label.ShowLegendKey() ? (int)(bounds.X + TextLayoutHelper.FormatVersion) : (int)bounds.X;
        int y = (int)bounds.Y + TextLayoutHelper.FormatVersion;
        int width = label.ShowLegendKey() ? (int)(bounds.Width - 2 * TextLayoutHelper.FormatVersion) : (int)bounds.Width;
        int height = (int)bounds.Height - 2 * TextLayoutHelper.FormatVersion;
        if (label.ShowLegendKey())
        {
            RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y + TextLayoutHelper.FormatVersion, keySize.Width, keySize.Height);
            ChartLayout.DrawLegendKey(context, keyBounds, series, pointIndex);
            // The text starts right after the key, so a key 8 wide moves x right by 8 and shrinks
            // width by 8.
            x += (int)keySize.Width;
            width -= (int)keySize.Width;
        }

        string text = "";
        string customText = label.GetCustomText();
        if (customText != null)
        {
            text = customText;
            if (text.Contains(TextLineFormatCollection.GetString("", key)) && text.Contains(TextLineFormatCollection.GetString("", key)))
            {
                // Takes the text between the first '[' and first ']', so "a[xy]b" gives IndexOf
                // values 1 and 4, length 4-1-1=2, and field "xy".
                string field = customText.Substring(customText.IndexOf('[') + 1, customText.IndexOf(']') - 1 - customText.IndexOf('['));
                if (label.ShowPercentage())
                {
                    // The percentage string is passed through FormatPercentText before
                    // substitution, as in the non-template path.
                    percentText = FormatPercentText(series, percentText, pointIndex);
                    if (field == TextLineFormatCollection.GetString("", key) || field == TextLineFormatCollection.GetString("", key))
                    {
                        if (field == TextLineFormatCollection.GetString("", key))
                        {
                            text = text.Replace(TextLineFormatCollection.GetString("", key), separator + percentText);
                        }
                        if (field == TextLineFormatCollection.GetString("", key))
                        {
                            text = text.Replace(TextLineFormatCollection.GetString("", key), separator + percentText);
                        }
                    }
                }
                else
                {
                    if (field == TextLineFormatCollection.GetString("", key) || field == TextLineFormatCollection.GetString("", key))
                    {
                        if (field == TextLineFormatCollection.GetString("", key))
                        {
                            text = text.Replace(TextLineFormatCollection.GetString("", key), separator ?? "");
                        }
                        if (field == TextLineFormatCollection.GetString("", key))
                        {
                            text = text.Replace(TextLineFormatCollection.GetString("", key), separator ?? "");
                        }
                    }
                }
            }
            else
            {
                text = text.Replace(TextLineFormatCollection.GetString("", key), TextLineFormatCollection.GetString("", key));
            }
        }
        else
        {
            // Parts are appended in a fixed order: series name (only when a legend key is shown),
            // category, value, percentage.
            if (label.ShowLegendKey())
            {
                text += seriesName;
            }
            if (label.ShowCategoryName())
            {
                // A separator is added only after earlier text, so category "A" and percent "25%"
                // give "A" + separator + "25%" with no leading separator.
                if (text != "")
                {
                    text += separator;
                }
                text += categoryLabel;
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
                percentText = FormatPercentText(series, percentText, pointIndex);
                text += percentText;
            }
        }

        // An empty result draws no text, though a legend key may already have been drawn above.
        if (text != "")
        {
            Rectangle textBounds = new Rectangle(x, y, width, height);
            if (categoryRed || valueRed)
            {
                color = Color.Red;
            }
            DrawRotatedText(context, label, textBounds, text, rotation, font, color, horizontalAlignment, verticalAlignment);
        }
    }
}
