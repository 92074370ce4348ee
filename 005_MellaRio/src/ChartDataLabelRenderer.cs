/*
 * Builds the text of one chart data label and either measures it or draws it. MeasureDataLabel and
 * DrawDataLabel run the same steps. They take the label format from the point, or from a series
 * fallback when the point lookup returns null. They pick category data and category formats
 * together by comparing series.ᝁ() with blb.ᜀ, format the category, value and percentage strings,
 * and join the enabled pieces with a separator. MeasureDataLabel returns the padded size the label
 * needs, and DrawDataLabel removes the same padding from a given rectangle before drawing, so any
 * change to text building or padding must be made in both.
 */
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct ChartDataLabelRenderer
{
    /// <summary>
    /// Returns (0,0) when the composed text is empty. Otherwise it returns the size reported by
    /// aui.ᜁ for the text within maxWidth by maxHeight, widened by the legend key and padding when
    /// labelFormat.ᜎ() is set. When pointIndex is -1 the value parameter is formatted instead of
    /// the point's own value.
    /// </summary>
    internal static SizeF MeasureDataLabel(hk graphics, spr⃭ seriesCollection, int seriesIndex, int pointIndex, double percentage, float maxWidth, float maxHeight, double value)
    {
        // Only used as the second argument to RecordTableEnumerator.b when a fallback format or
        // text is needed; DrawDataLabel passes a different key.
        int formatKey = 9;
        aul series = seriesCollection.ᜁ(seriesIndex);
        ayr chart = series.ᜯ();
        bks point = series.ᜏ().ᜁ(pointIndex);
        // A lookup with pointIndex -1, or any index the collection has no entry for, gives null
        // here; the series fallback keeps the later point.ᜠ() call from running on null.
        if (point == null)
        {
            point = series.ᝄ();
        }

        sprᤲ categoryData;
        ArrayList categoryFormats;
        // The data list and the format list come from the same branch so that one pointIndex
        // addresses matching entries in both.
        if (series.ᝁ() != blb.ᜀ)
        {
            categoryData = chart.rdf();
            categoryFormats = chart.ᜪ().ᜊ();
        }
        else
        {
            categoryData = chart.rde();
            categoryFormats = chart.ᜪ().ᜅ();
        }

        bph labelFormat = point.ᜠ();
        string seriesName = series.ᝅ();

        string categoryNumberFormat = "";
        // An index outside the format list leaves an empty format string and a false flag rather
        // than throwing.
        if (pointIndex >= 0 && pointIndex < categoryFormats.Count)
        {
            categoryNumberFormat = ((sprṕ)categoryFormats[pointIndex]).ᜆ();
        }

        bool categoryFlag = false;
        if (pointIndex >= 0 && pointIndex < categoryFormats.Count)
        {
            categoryFlag = ((sprṕ)categoryFormats[pointIndex]).ᜅ();
        }

        string categoryText;
        // This check uses the data list's own count, so the category text falls back to the
        // RecordTableEnumerator.b string when the index is out of range.
        if (pointIndex >= 0 && pointIndex < categoryData.ttd.Count)
        {
            categoryText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), categoryData.ttd[pointIndex], categoryNumberFormat, categoryFlag);
        }
        else
        {
            categoryText = RecordTableEnumerator.b("", formatKey);
        }

        // Percentage display forces this on, and then numberFormat below is empty, so the value is
        // formatted from the point's own format and flag.
        bool useSourceFormat = labelFormat.ᜃ();
        if (labelFormat.ᜐ())
        {
            useSourceFormat = true;
        }

        string numberFormat = labelFormat.ᜐ() ? "" : labelFormat.__ndaa8f60f065c43639695d66b();

        string valueText;
        if (useSourceFormat)
        {
            // Index -1 formats the value parameter with the label's number format in both
            // branches; only a real point uses point.ᜆ() in the source-format case.
            if (pointIndex == -1)
            {
                valueText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)value, numberFormat, labelFormat.__n8e460346e8391531988bbcb9());
            }
            else
            {
                valueText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)point.__nf49f21b85715087a7275ff65(), point.ᜆ(), point.__n01485efd6a05ab365aec7ee8());
            }
        }
        else
        {
            if (pointIndex == -1)
            {
                valueText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)value, numberFormat, labelFormat.__n8e460346e8391531988bbcb9());
            }
            else
            {
                valueText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)point.__nf49f21b85715087a7275ff65(), numberFormat, labelFormat.__n8e460346e8391531988bbcb9());
            }
        }

        string percentageText;
        // When labelFormat.ᜃ() is set the percentage always uses the RecordTableEnumerator.b
        // format with a false flag. Otherwise it uses the label's format string, falling back to
        // that same string only when the label's format is empty.
        if (labelFormat.ᜃ())
        {
            percentageText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percentage, RecordTableEnumerator.b("", formatKey), false);
        }
        else
        {
            string percentageFormat = labelFormat.__ndaa8f60f065c43639695d66b() == ""
                ? RecordTableEnumerator.b("", formatKey)
                : labelFormat.__ndaa8f60f065c43639695d66b();
            percentageText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percentage, percentageFormat, labelFormat.__n8e460346e8391531988bbcb9());
        }

        string separator = agx.ᜀ(labelFormat);
        Font font = labelFormat.vbo().__n31947bfb9e0da96472aaac41();
        int rotation = labelFormat.__n6235e2d6b703075f237d6e78();
        sprἂ horizontalAlignment = labelFormat.ᜋ();
        sprἂ verticalAlignment = labelFormat.__nb90eea43b1018d208bd0d121();
        SizeF legendKeySize = new SizeF((float)labelFormat.vbp(), (float)labelFormat.vbq());

        // Non-null custom text replaces everything. Otherwise the pieces are appended in the fixed
        // order series name, category, value, percentage, and a separator goes before a piece only
        // when earlier text exists. For example, name "S", category "C" and value "5" with
        // separator ", " give "S, C, 5".
        string text = "";
        if (labelFormat.ᜆ() != null)
        {
            text = labelFormat.ᜆ();
        }
        else
        {
            if (labelFormat.__nf49f21b85715087a7275ff65())
            {
                text += seriesName;
            }
            if (labelFormat.__ne22aa5195d3e052c35b9387e())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (labelFormat.__n956e6de7a9f35b6174829277())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (labelFormat.ᜐ())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentageText;
            }
        }

        SizeF maxSize = new SizeF(maxWidth, maxHeight);
        Size textSize = aui.ᜁ(graphics, text, rotation, font, maxSize, horizontalAlignment, verticalAlignment);
        // Checked after measuring, so an empty label still calls aui.ᜁ but reports zero size, not
        // padding alone.
        if (text == "")
        {
            return new SizeF(0f, 0f);
        }

        SizeF labelSize;
        // If aui.ᜁ returned 40x12, the key were 8 wide and agx.lmx were 2, the result is 52x16
        // with the key and 40x16 without it. The height padding applies in both cases.
        if (labelFormat.ᜎ())
        {
            labelSize = new SizeF(textSize.Width + legendKeySize.Width, textSize.Height);
        }
        else
        {
            labelSize = new SizeF(textSize.Width, textSize.Height);
        }

        if (labelFormat.ᜎ())
        {
            labelSize.Width += 2 * agx.lmx;
        }
        labelSize.Height += 2 * agx.lmx;
        return labelSize;
    }

    /// <summary>
    /// Draws one label into bounds. The legend key, when enabled, is drawn before the text check,
    /// so an empty label can still show a key. The text turns red when the category or value check
    /// returns true.
    /// </summary>
    internal static void DrawDataLabel(hk graphics, ayr chart, int seriesIndex, int pointIndex, double percentage, RectangleF bounds, double value)
    {
        int formatKey = 13;
        // bounds is passed by reference, so every later position, including the rectangle stored
        // on labelFormat.vbo(), uses the value after this call.
        chart.ᜀ(ref bounds);
        aul series = chart.ᜪ().ᜁ(seriesIndex);
        bks point = series.ᜏ().ᜁ(pointIndex);
        if (point == null)
        {
            point = series.ᝄ();
        }

        sprᤲ categoryData;
        ArrayList categoryFormats;
        if (series.ᝁ() != blb.ᜀ)
        {
            categoryData = chart.rdf();
            categoryFormats = chart.ᜪ().ᜊ();
        }
        else
        {
            categoryData = chart.rde();
            categoryFormats = chart.ᜪ().ᜅ();
        }

        bph labelFormat = point.ᜠ();
        string seriesName = series.ᝅ();

        string categoryNumberFormat = "";
        if (pointIndex >= 0 && pointIndex < categoryFormats.Count)
        {
            categoryNumberFormat = ((sprṕ)categoryFormats[pointIndex]).ᜆ();
        }

        bool categoryFlag = false;
        if (pointIndex >= 0 && pointIndex < categoryFormats.Count)
        {
            categoryFlag = ((sprṕ)categoryFormats[pointIndex]).ᜅ();
        }

        string categoryText;
        if (pointIndex >= 0 && pointIndex < categoryData.ttd.Count)
        {
            categoryText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), categoryData.ttd[pointIndex], categoryNumberFormat, categoryFlag);
        }
        else
        {
            categoryText = RecordTableEnumerator.b("", formatKey);
        }

        // Only in-range indices are checked; valueInvalid below is set only in the source-format
        // branch for a real point, so other cases never turn the text red through the value.
        bool categoryInvalid = false;
        if (pointIndex >= 0 && pointIndex < categoryData.ttd.Count)
        {
            categoryInvalid = agx.ᜀ(categoryData.ttd[pointIndex], categoryNumberFormat);
        }

        bool useSourceFormat = labelFormat.ᜃ();
        if (labelFormat.ᜐ())
        {
            useSourceFormat = true;
        }

        string numberFormat = labelFormat.ᜐ() ? "" : labelFormat.__ndaa8f60f065c43639695d66b();

        bool valueInvalid = false;
        string valueText;
        if (useSourceFormat)
        {
            if (pointIndex == -1)
            {
                valueText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)value, numberFormat, labelFormat.__n8e460346e8391531988bbcb9());
            }
            else
            {
                valueText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)point.__nf49f21b85715087a7275ff65(), point.ᜆ(), point.__n01485efd6a05ab365aec7ee8());
                valueInvalid = agx.ᜀ((object)point.__nf49f21b85715087a7275ff65(), point.ᜆ());
            }
        }
        else
        {
            if (pointIndex == -1)
            {
                valueText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)value, numberFormat, labelFormat.__n8e460346e8391531988bbcb9());
            }
            else
            {
                valueText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)point.__nf49f21b85715087a7275ff65(), numberFormat, labelFormat.__n8e460346e8391531988bbcb9());
            }
        }

        string percentageText;
        if (labelFormat.ᜃ())
        {
            percentageText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percentage, RecordTableEnumerator.b("", formatKey), false);
        }
        else
        {
            string percentageFormat = labelFormat.__ndaa8f60f065c43639695d66b() == ""
                ? RecordTableEnumerator.b("", formatKey)
                : labelFormat.__ndaa8f60f065c43639695d66b();
            percentageText = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percentage, percentageFormat, labelFormat.__n8e460346e8391531988bbcb9());
        }

        string separator = agx.ᜀ(labelFormat);
        Font font = labelFormat.vbo().__n31947bfb9e0da96472aaac41();
        Color textColor = labelFormat.vbo().ᜉ();
        int rotation = labelFormat.__n6235e2d6b703075f237d6e78();
        sprἂ horizontalAlignment = labelFormat.ᜋ();
        sprἂ verticalAlignment = labelFormat.__nb90eea43b1018d208bd0d121();
        SizeF legendKeySize = new SizeF((float)labelFormat.vbp(), (float)labelFormat.vbq());
        // Both fjl and fjk receive bounds truncated to integers before labelFormat.vbo().ᜐ() is
        // called.
        labelFormat.vbo().fjl = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        labelFormat.vbo().fjk = labelFormat.vbo().fjl;
        labelFormat.vbo().ᜐ();

        // This reverses the padding that MeasureDataLabel adds: with bounds X=100, Width=60,
        // agx.lmx=2 and a key 8 wide, the text starts at 110 and is 48 wide. Without a key it
        // starts at 100 and keeps the full width, while the top and height padding always apply.
        int textX = labelFormat.ᜎ() ? (int)(bounds.X + agx.lmx) : (int)bounds.X;
        int textY = (int)bounds.Y + agx.lmx;
        int textWidth = labelFormat.ᜎ() ? (int)(bounds.Width - 2 * agx.lmx) : (int)bounds.Width;
        int textHeight = (int)bounds.Height - 2 * agx.lmx;

        if (labelFormat.ᜎ())
        {
            // The key sits at the padded top-left corner with its stored size, and the text
            // rectangle is then shifted right and narrowed by the key width.
            RectangleF legendKeyBounds = new RectangleF(bounds.X + agx.lmx, bounds.Y + agx.lmx, legendKeySize.Width, legendKeySize.Height);
            sprⱟ.ᜀ(graphics, legendKeyBounds, series, pointIndex);
            textX += (int)legendKeySize.Width;
            textWidth -= (int)legendKeySize.Width;
        }

        string text = "";
        if (labelFormat.ᜆ() != null)
        {
            text = labelFormat.ᜆ();
        }
        else
        {
            if (labelFormat.__nf49f21b85715087a7275ff65())
            {
                text += seriesName;
            }
            if (labelFormat.__ne22aa5195d3e052c35b9387e())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (labelFormat.__n956e6de7a9f35b6174829277())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (labelFormat.ᜐ())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentageText;
            }
        }

        if (text != "")
        {
            Rectangle textBounds = new Rectangle(textX, textY, textWidth, textHeight);
            // Red replaces the font color only for this call and only when one of the two checks
            // returned true.
            if (categoryInvalid || valueInvalid)
            {
                textColor = Color.Red;
            }
            ᜀ(graphics, labelFormat, textBounds, text, rotation, font, textColor, horizontalAlignment, verticalAlignment);
        }
    }
}
