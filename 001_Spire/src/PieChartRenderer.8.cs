/*
 * Builds and draws the text of one pie-chart data label. It resolves the series and point, falling
 * back to the series default point, and takes the scale and category list from the series
 * grouping. It then formats category, value and percentage strings and pads the label bounds,
 * drawing a legend key first when the label asks for one. The text comes either from the label's
 * custom text, with one bracketed field substituted, or from joining the enabled parts with the
 * separator. Non-empty text is drawn rotated, in red when a category or point format calls for it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    internal static void FormatParagraph(RenderContext2 context, ChartModel2 chart, int seriesIndex, int pointIndex, double percentage, RectangleF bounds, double value)
    {
        // Every string lookup in the method passes this same key.
        const int stringKey = 14;

        // Bounds are adjusted by reference before anything below reads them, so all layout uses
        // the adjusted rectangle.
        chart.AdjustPlotArea(ref bounds);
        ChartSeries3 series = chart.GetSeriesCollection().GetSeries(seriesIndex);
        DataPoint3 point = series.GetPoints().GetPoint(pointIndex);
        // A missing point falls back to the series default point, so label settings always come
        // from some point object.
        if (point == null)
        {
            point = series.GetDefaultPoint();
        }

        ChartGrouping grouping = series.GetGrouping();
        AxisScale scale;
        ArrayList categoryItems;
        // Only Secondary grouping selects the secondary scale and categories; every other grouping
        // uses the primary ones.
        if (grouping == ChartGrouping.Secondary)
        {
            scale = chart.GetSecondaryScale();
            categoryItems = chart.GetSeriesCollection().GetSecondaryCategories();
        }
        else
        {
            scale = chart.GetPrimaryScale();
            categoryItems = chart.GetSeriesCollection().GetPrimaryCategories();
        }

        ChartElement label = point.GetDataLabel();
        string legendKeyText = series.GetLegendKeyText();

        // An index of -1 or one past the item list yields an empty format code and no format link,
        // so the category is formatted without a code.
        bool hasCategoryItem = pointIndex >= 0 && pointIndex < categoryItems.Count;
        string categoryFormat = hasCategoryItem ? ((Item)categoryItems[pointIndex]).GetFormatCode() : "";
        bool categoryLinked = hasCategoryItem ? ((Item)categoryItems[pointIndex]).IsFormatLinked() : false;

        bool categoryUsesRed = false;
        string categoryText;
        // The index is checked against the scale's own category count, apart from the item list
        // above; out of range gives a fixed lookup string instead of a category.
        if (pointIndex >= 0 && pointIndex < scale.Categories.Count)
        {
            categoryText = TextFormatter.Format(scale.Categories[pointIndex], categoryFormat, categoryLinked);
            categoryUsesRed = TextFormatter.UsesRedFormat(scale.Categories[pointIndex], categoryFormat);
        }
        else
        {
            categoryText = Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey);
        }

        // Showing a percentage forces the point-format path even when the label is not
        // source-linked, and also clears the label number format below.
        bool usePointFormat = label.IsSourceLinked();
        if (label.ShowPercentage())
        {
            usePointFormat = true;
        }
        string numberFormat = label.ShowPercentage() ? "" : label.GetNumberFormat();

        bool valueUsesRed = false;
        string valueText;
        // Only the point-format path with a real point index uses the point's own format code, and
        // only there can the value flag red; index -1 formats the passed-in value instead.
        if (usePointFormat)
        {
            if (pointIndex == -1)
            {
                valueText = TextFormatter.Format(value, numberFormat, label.IsFormatLinked());
            }
            else
            {
                valueText = TextFormatter.Format(point.GetValue(), point.GetFormatCode(), point.IsFormatLinked());
                valueUsesRed = TextFormatter.UsesRedFormat(point.GetValue(), point.GetFormatCode());
            }
        }
        else
        {
            if (pointIndex == -1)
            {
                valueText = TextFormatter.Format(value, numberFormat, label.IsFormatLinked());
            }
            else
            {
                valueText = TextFormatter.Format(point.GetValue(), numberFormat, label.IsFormatLinked());
            }
        }

        string percentText;
        // Without a source link the percentage uses the label number format, or a fixed lookup
        // string when that format is empty; with a source link it always uses a fixed lookup
        // string, unlinked.
        if (!label.IsSourceLinked())
        {
            string percentFormat = label.GetNumberFormat() == ""
                ? Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey)
                : label.GetNumberFormat();
            percentText = TextFormatter.Format(percentage, percentFormat, label.IsFormatLinked());
        }
        else
        {
            percentText = TextFormatter.Format(percentage, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey), false);
        }

        string separator = TextFormatter.GetSeparator(label);
        Font font = label.GetTextStyle().GetFont();
        Color color = label.GetTextStyle().GetColor();
        int rotation = label.GetRotation();
        Alignment horizontalAlignment = label.GetHorizontalAlignment();
        Alignment verticalAlignment = label.GetVerticalAlignment();
        SizeF keySize = ChartLegendLayout.MeasureLegendBlock(context, chart.GetLegend(), series);

        // Bounds are truncated to integers and copied into the layout bounds before UpdateLayout
        // recomputes the style.
        label.GetTextStyle().Bounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        label.GetTextStyle().LayoutBounds = label.GetTextStyle().Bounds;
        label.GetTextStyle().UpdateLayout();

        // Horizontal padding applies only with a legend key, and then width loses two paddings but
        // left moves by one. Example: X=10, Width=100, Padding=2 gives left 12, width 96; a key 8
        // wide then makes left 20, width 88. Height always loses two paddings.
        int left = label.ShowLegendKey() ? (int)(bounds.X + TextFormatter.Padding) : (int)bounds.X;
        int top = (int)bounds.Y + TextFormatter.Padding;
        int width = label.ShowLegendKey() ? (int)(bounds.Width - 2 * TextFormatter.Padding) : (int)bounds.Width;
        int height = (int)bounds.Height - 2 * TextFormatter.Padding;

        if (label.ShowLegendKey())
        {
            // The key sits at the unpadded left edge, one padding down, at the measured legend
            // block size; the text area then shifts right by the key width.
            RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y + TextFormatter.Padding, keySize.Width, keySize.Height);
            ChartLegendLayout.DrawDataPoint(context, keyBounds, series, pointIndex);
            left += (int)keySize.Width;
            width -= (int)keySize.Width;
        }

        string text = "";
        string customText = label.GetCustomText();
        // Custom text, when not null, replaces automatic composition entirely; the show flags for
        // legend key, category and value are then not used.
        if (customText != null)
        {
            text = customText;
            if (text.Contains(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey))
                && text.Contains(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey)))
            {
                // The field name is the text between the first '[' and the first ']'; for example
                // "Sum [X]" gives open 4, close 6 and Substring(5, 1), which is "X".
                int open = customText.IndexOf('[');
                int close = customText.IndexOf(']');
                string fieldName = customText.Substring(open + 1, close - 1 - open);

                // With percentage shown, the percent text first goes through FitText with the
                // series and point index, and the matching field's lookup string is then replaced
                // by separator plus percent text.
                if (label.ShowPercentage())
                {
                    percentText = FitText(series, percentText, pointIndex);
                    if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey)
                        || fieldName == Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey))
                    {
                        if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey))
                        {
                            text = text.Replace(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey), separator + percentText);
                        }
                        if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey))
                        {
                            text = text.Replace(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey), separator + percentText);
                        }
                    }
                }
                else
                {
                    // Without percentage, the matching field's lookup string is replaced by the
                    // separator alone, or removed when the separator is null.
                    if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey)
                        || fieldName == Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey))
                    {
                        if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey))
                        {
                            text = text.Replace(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey), separator ?? "");
                        }
                        if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey))
                        {
                            text = text.Replace(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey), separator ?? "");
                        }
                    }
                }
            }
            else
            {
                // Custom text without both markers only has one lookup string replaced by another
                // throughout.
                text = text.Replace(
                    Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey),
                    Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", stringKey));
            }
        }
        else
        {
            // Parts join in a fixed order: legend key, category, value, percentage. A separator
            // goes only after existing text, so category "A" and value "5" with separator ", "
            // give "A, 5", and an empty legend key text adds no leading separator.
            if (label.ShowLegendKey())
            {
                text += legendKeyText;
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
                percentText = FitText(series, percentText, pointIndex);
                text += percentText;
            }
        }

        // Empty text draws nothing, though a legend key may already be drawn; a red flag from
        // either the category or the value overrides the label color.
        if (text != "")
        {
            Rectangle textBounds = new Rectangle(left, top, width, height);
            if (categoryUsesRed || valueUsesRed)
            {
                color = Color.Red;
            }
            DrawRotatedText(context, label, textBounds, text, rotation, font, color, horizontalAlignment, verticalAlignment);
        }
    }
}
