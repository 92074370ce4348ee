/*
 * Computes the size a pie-chart data label would take up, without drawing it. It loads the series
 * and the data point, using a fallback point when the index has none, and reads category data from
 * either the primary or the secondary member pair, depending on the series grouping. It formats
 * category, value and percentage strings and builds the label from either the element's template
 * string or the enabled parts joined by a separator. The text is measured within the given bounds,
 * and the result is widened by the legend key and padding when the series-name flag is set.
 */
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    internal static SizeF MeasureFormattedText(RenderContext2 context, ChartBuilder builder, int seriesIndex, int pointIndex, double percentage, float maxWidth, float maxHeight, double value)
    {
        // stringKey is passed as the second argument to every TextLineFormatCollection.b call in
        // this method.
        int stringKey = 2;
        ChartSeries3 series = builder.avlw(seriesIndex);
        ChartModel2 model = series.avkg();
        DataPoint3 point = series.avko().aeog(pointIndex);
        // When aeog returns null for this index, the point from series.avke() supplies the label
        // settings and values instead.
        if (point == null)
        {
            point = series.avke();
        }

        ChartGrouping grouping = series.avkw();
        AxisScale scale;
        ArrayList items;
        // Secondary grouping reads both the scale and the item list from the second member pair,
        // so category lookups stay consistent with the series grouping.
        if (grouping == ChartGrouping.Secondary)
        {
            scale = model.__n6b51d431df5d7f141cbececc();
            items = model.aghe().avlv();
        }
        else
        {
            scale = model.aggz();
            items = model.aghe().avlx();
        }

        ChartElement element = point.amig();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();

        string categoryName;
        bool categoryFlag;
        // A pointIndex of -1, or one past the item count, falls through to an empty category name
        // and a false flag instead of indexing out of range.
        if (pointIndex >= 0 && pointIndex < items.Count)
        {
            categoryName = ((Item)items[pointIndex]).__nd4735e3a265e16eee03f5971();
            categoryFlag = ((Item)items[pointIndex]).__n6b86b273ff34fce19d6b804e();
        }
        else
        {
            categoryName = "";
            categoryFlag = false;
        }

        string categoryText;
        // This is checked against scale.ahxh.Count separately, because the scale entries and the
        // item list are bounds-checked independently.
        if (pointIndex >= 0 && pointIndex < scale.ahxh.Count)
        {
            categoryText = TextFormatter.cud(scale.ahxh[pointIndex], categoryName, categoryFlag);
        }
        else
        {
            categoryText = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
        }

        // When either element flag is set, the value text below uses the point's own three format
        // arguments instead of the element's format.
        bool linkedFormat = element.__n8527a891e224136950ff32ca() || element.__n4b227777d4dd1fc61c6f884f();
        // The flag that gates the percentage part also blanks the number format used for the value
        // text.
        string numberFormat = element.__n4b227777d4dd1fc61c6f884f() ? "" : element.__n3fdba35f04dc8c462986c992();

        string valueText;
        // A pointIndex of -1 formats the value argument passed in, not a point's stored value.
        if (pointIndex == -1)
        {
            valueText = TextFormatter.cud((object)value, numberFormat, element.__ne629fa6598d732768f7c726b());
        }
        else if (linkedFormat)
        {
            valueText = TextFormatter.cud((object)point.__n3fdba35f04dc8c462986c992(), point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            valueText = TextFormatter.cud((object)point.__n3fdba35f04dc8c462986c992(), numberFormat, element.__ne629fa6598d732768f7c726b());
        }

        string percentageText;
        // With this flag set, the percentage ignores the element's format string and uses the b
        // result, with false as the third argument.
        if (element.__n8527a891e224136950ff32ca())
        {
            percentageText = TextFormatter.cud((object)percentage, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), false);
        }
        else
        {
            // An empty element format falls back to the b result, so the percentage is never
            // formatted with an empty pattern.
            string percentageFormat = element.__n3fdba35f04dc8c462986c992() == ""
                ? Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey)
                : element.__n3fdba35f04dc8c462986c992();
            percentageText = TextFormatter.cud((object)percentage, percentageFormat, element.__ne629fa6598d732768f7c726b());
        }

        string separator = TextFormatter.cud(element);
        Font font = element.amgy().__nb7a56873cd771f2c446d369b();
        int fontSize = element.__n4a44dc15364204a80fe80e90();
        Alignment horizontalAlignment = element.__n4fc82b26aecb47d2868c4efb();
        Alignment verticalAlignment = element.__n6b51d431df5d7f141cbececc();
        // The legend key size is measured up front but only added to the result when the
        // series-name flag is set.
        SizeF legendKeySize = ChartLegendLayout.MeasureLegendBlock(context, model.__n19581e27de7ced00ff1ce50b(), series);
        string text = "";

        // A non-null template string from the element replaces the part-by-part assembly in the
        // else branch.
        if (element.__nb17ef6d19c7a5b1ee83b907c() != null)
        {
            text = element.__nb17ef6d19c7a5b1ee83b907c();
            if (text.Contains(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey))
                && text.Contains(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey)))
            {
                // fieldName is the text between the first '[' and the first ']'. For example, in
                // "a[xy]b" IndexOf('[') is 1 and IndexOf(']') is 4, so Substring(2, 4 - 1 - 1)
                // gives "xy".
                string fieldName = text.Substring(text.IndexOf('[') + 1, text.IndexOf(']') - 1 - text.IndexOf('['));
                if (element.__n4b227777d4dd1fc61c6f884f())
                {
                    // FitText runs before substitution, so the adjusted percentage text is what
                    // gets inserted into the template.
                    percentageText = FitText(series, percentageText, pointIndex);
                    if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey)
                        || fieldName == Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey))
                    {
                        if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey))
                        {
                            text = text.Replace(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), string.Concat(separator, percentageText));
                        }
                        if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey))
                        {
                            text = text.Replace(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), string.Concat(separator, percentageText));
                        }
                    }
                }
                else if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey)
                    || fieldName == Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey))
                {
                    if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey))
                    {
                        text = text.Replace(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), separator ?? "");
                    }
                    if (fieldName == Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey))
                    {
                        text = text.Replace(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), separator ?? "");
                    }
                }
            }
            else
            {
                text = text.Replace(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
            }
        }
        else
        {
            // Without a template, the enabled parts are appended in a fixed order: series name,
            // category, value, then percentage. The separator goes in only after non-empty text,
            // so category "Q1" and value "40" with ", " give "Q1, 40".
            if (element.__nd4735e3a265e16eee03f5971())
            {
                text += seriesName;
            }
            if (element.__n6b86b273ff34fce19d6b804e())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (element.__nef2d127de37b942baad06145())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (element.__n4b227777d4dd1fc61c6f884f())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentageText;
            }
        }

        SizeF maxSize = new SizeF(maxWidth, maxHeight);
        // Measurement is bounded by maxWidth by maxHeight and uses the element's font, size and
        // both alignments. It runs before the empty-text check below.
        Size textSize = TextMeasurer2.aemw(context, text, fontSize, font, maxSize, horizontalAlignment, verticalAlignment);
        // Empty text returns a zero size without padding, so a label with nothing to show takes no
        // space.
        if (text == "")
        {
            return new SizeF(0f, 0f);
        }

        SizeF result;
        if (element.__nd4735e3a265e16eee03f5971())
        {
            // With the series-name flag set, the legend key width is added to the text width. For
            // example, text 50 wide plus a key 12 wide gives 62.
            result = new SizeF(textSize.Width + legendKeySize.Width, (float)textSize.Height);
        }
        else
        {
            result = new SizeF((float)textSize.Width, (float)textSize.Height);
        }
        if (element.__nd4735e3a265e16eee03f5971())
        {
            // Horizontal padding of twice cuc is added only when the series-name flag is set.
            result.Width += 2 * TextFormatter.cuc;
        }
        // Vertical padding of twice cuc is always added. For example, if cuc were 3, a text height
        // of 14 would become 20.
        result.Height += 2 * TextFormatter.cuc;
        return result;
    }
}
