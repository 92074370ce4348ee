/*
 * Static helpers write chart colour, line and border formatting to an XmlWriter as nested
 * elements. WriteColorOpacity scales a fractional opacity to an integer and hands it to
 * WriteColorTransparency, which writes one colour element with optional alpha and luminance
 * children. WriteChartBorder forwards to WriteChartBorderDetails with the plot-area flag off. That
 * method opens one element and chooses gradient, no-line, patterned or solid output. It then
 * writes the join and closes the element, and its patterned output depends on the shared static
 * LinePatternValues table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartTextWriter
{
    #region Fields

    /// <summary>
    /// Maps a line pattern to a string pair. The Key is the line type written for dashed output,
    /// and the Value is passed on as the lineColorAlpha argument of WriteNamedColor. Any pattern
    /// other than None or Solid that reaches a lookup must have an entry, or the Dictionary indexer
    /// throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<ChartLinePatternType, KeyValuePair<string, string>> LinePatternValues;

    #endregion

    #region Methods

    public static void WriteColorOpacity(XmlWriter w, Color color, double alpha)
    {
        // Scales the 0..1 fraction to a 0..100000 integer, so 0.5 becomes 50000 and 1.0 becomes
        // 100000, which writes no alpha child. Passing -1 for both luminance arguments skips both
        // luminance branches below.
        int identAlpha = Convert.ToInt32(alpha * 100000);
        WriteColorTransparency(w, color, identAlpha, -1, -1);
    }

    public static void WriteColorTransparency(XmlWriter w, Color color, int alpha, int lumMode, int lumOff)
    {
        if (w == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("}oshs{|z", 14));
        }

        w.WriteStartElement(RecordTableEnumerator.b(">x{v'fu>x{v", 14), RecordTableEnumerator.b("", 14));
        // Masking with 0xffffff drops the alpha byte of the ARGB value, so 0xFF336699 becomes
        // 0x336699 before it is formatted.
        w.WriteAttributeString(RecordTableEnumerator.b("?`uoyvH", 14), (color.ToArgb() & 0xffffff).ToString(RecordTableEnumerator.b(">x{v*2gbt2}fhu2ctfrbey", 14)));

        // An alpha child is written only for values in 0..99999. Negative values and values of
        // 100000 or more leave the colour fully opaque in the output.
        if (alpha < 100000 && alpha >= 0)
        {
            w.WriteStartElement(RecordTableEnumerator.b(")|x{s&ht|}xisuo{", 14), RecordTableEnumerator.b("Aunru fu2&tfx|h2lx'Aunru", 14));
            w.WriteAttributeString(RecordTableEnumerator.b("", 14), alpha.ToString());
            w.WriteEndElement();
        }

        // lumOff takes precedence, and lumMode is used only when lumOff is negative. When both are
        // negative, nothing is written besides the colour value and the optional alpha.
        if (lumOff >= 0)
        {
            w.WriteElementString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), string.Empty);
            w.WriteStartElement(RecordTableEnumerator.b(")|x{s&ht|}xisuo{", 14), RecordTableEnumerator.b("Aunru fu2&tfx|h2lx'Aunru", 14));
            w.WriteAttributeString(RecordTableEnumerator.b("@wytswww", 14), lumOff.ToString());
            w.WriteEndElement();
            w.WriteElementString(RecordTableEnumerator.b("@u|whfdszz uh&g_t'g~{a'", 14), RecordTableEnumerator.b("Aunru fu2&tfx|h2lx'|x##b#~whftb{hsvhysuhH'wytswww!c%#Sh>hqbfH'ctfrbey!Y???y|z'@u|w@sx s{<hqbfH'~rtsuh!c$#@u|w@sx s{<hqbfH'~rtsuh'lx'|x##hqbfH'~rtsuh!c)#@u|wAsuo{hqbfH'~whfdszz uh&awrsvfH'`t{x{y!c%#Sh&aeuozcsh", 14), string.Empty);
        }
        else if (lumMode >= 0)
        {
            w.WriteElementString(RecordTableEnumerator.b("@u|whfdszz uh&g_t'g~{a'", 14), RecordTableEnumerator.b("Aunru fu2&tfx|h2lx'|x##b#~whftb{hsvhysuhH'wytfuotyu!c%#Sh>hqbfH'ctfrbey!Y???y|z'@u|w@sx s{<hqbfH'~rtsuh!c$#@u|w@sx s{<hqbfH'~rtsuh'lx'|x##hqbfH'~rtsuh!c)#@u|wAsuo{hqbfH'~whfdszz uh&awrsvfH'`t{x{y!c%#Sh&aeuozcsh", 14), string.Empty);
            w.WriteStartElement(RecordTableEnumerator.b(")|x{s&ht|}xisuo{", 14), RecordTableEnumerator.b("Aunru fu2&tfx|h2lx'Aunru", 14));
            w.WriteAttributeString(RecordTableEnumerator.b("@wytfuotyu", 14), lumMode.ToString());
            w.WriteEndElement();
            w.WriteElementString(RecordTableEnumerator.b("@u|whfdszz uh&g_t'g~{a'", 14), RecordTableEnumerator.b("Aunru fu2&tfx|h2lx'|x##b#~whftb{hsvhysuhH'wytswww!c%#U&H' uafx|'`|sh>hqbfH'ctfrbey!Y???y|z'@u|w@sx s{<hqbfH'~rtsuh!c$#@u|w@sx s{<hqbfH'~rtsuh'lx'|x##hqbfH'~rtsuh!c)#@u|wAsuo{hqbfH'~whfdszz uh&awrsvfH'`t{x{y!c%#U&H' uaeuozcsh", 14), string.Empty);
        }
        // Closes the colour element opened above, after all optional children have been written
        // inside it.
        w.WriteEndElement();
    }

    public static void WriteLineFormat(XmlWriter w, ChartLineFormat lineFormat, string elementName)
    {
        if (w == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        // The caller supplies the element name, and that name decides below whether an attribute
        // comes from lbp() or from a colour.
        w.WriteStartElement(elementName, RecordTableEnumerator.b("", 0));

        if (elementName == RecordTableEnumerator.b("", 0) || elementName == RecordTableEnumerator.b("", 0))
        {
            w.WriteAttributeString(RecordTableEnumerator.b("", 0), lineFormat.lbp());
        }
        else
        {
            Color color = DefaultColors.ezp;
            if (lineFormat.lbn() != DefaultColors.ezp)
            {
                color = lineFormat.lbn();
            }
            // Uses the same 24-bit mask as WriteColorTransparency, so the alpha channel of the
            // line colour is never written here.
            w.WriteAttributeString(RecordTableEnumerator.b("", 0), (color.ToArgb() & 0xffffff).ToString(RecordTableEnumerator.b("", 0)));
        }

        // A child element is written only when lbo() is non-zero, so a zero value produces no
        // child.
        if (lineFormat.lbo() != 0d)
        {
            w.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
            w.WriteAttributeString(RecordTableEnumerator.b("", 0), string.Concat(lineFormat.lbo()));
            w.WriteEndElement();
        }

        w.WriteEndElement();
    }

    private static void WriteChartBorder(XmlWriter w, XlsChartBorder chartBorder, bool isDefaultLineColor, IWorkbook workbook, bool haveChartSeriesDataPoint)
    {
        // Always passes isPlotArea as false, so a None pattern produces the plain empty element
        // rather than the nested plot-area form.
        WriteChartBorderDetails(w, chartBorder, isDefaultLineColor, workbook, haveChartSeriesDataPoint, false);
    }

    private static void WriteChartBorderDetails(XmlWriter w, XlsChartBorder chartBorder, bool isDefaultLineColor, IWorkbook workbook, bool haveChartSeriesDataPoint, bool isPlotArea)
    {
        int lineWeight;
        ChartLinePatternType pattern;
        int lineWidth;
        KeyValuePair<string, string> linePatternValue;
        string lineType;
        string lineColorAlpha;

        if (w == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("{ztzgtr|h{t", 16));

        // A null border writes nothing at all, not even an empty element, so the caller's XML has
        // no border node in that case.
        if (chartBorder == null)
            return;

        w.WriteStartElement(RecordTableEnumerator.b("Spv'Fvx~|'Osx", 16), RecordTableEnumerator.b("j_opd_`c", 16));

        // A default-format border still emits an empty element unless series data points are
        // present. With data points, the full formatting is written even when the default format
        // is set.
        if (chartBorder.UseDefaultFormat && !haveChartSeriesDataPoint)
        {
            w.WriteEndElement();
            return;
        }

        lineWeight = (short)chartBorder.Weight;
        if (chartBorder.CustomLineWeight > 0)
        {
            // A custom weight takes precedence over the indexed Weight. It is scaled by 12700 and
            // truncated to int, so 1.5 gives 19050.
            lineWidth = (int)(chartBorder.CustomLineWeight * 12700);
            w.WriteAttributeString(RecordTableEnumerator.b("Cpt|yI<Bstf}yu%", 16), lineWidth.ToString());
        }
        else if (lineWeight != -1)
        {
            // An indexed weight is shifted by one before scaling, so Weight 1 gives 25400. A
            // Weight of -1 writes no width attribute.
            lineWeight = ((short)chartBorder.Weight + 1) * 12700;
            w.WriteAttributeString(RecordTableEnumerator.b("Cpt|yI<Bstf}yu%", 16), lineWeight.ToString());
        }

        if (chartBorder.CompoundLineType != null)
        {
            w.WriteAttributeString(RecordTableEnumerator.b("UyunA}{umgsJh)", 16), chartBorder.CompoundLineType);
        }

        pattern = chartBorder.Pattern;
        // The gradient fill is written first. Only a pattern that is neither None nor Solid adds a
        // dash element, and that element uses the table's Key without its Value.
        if (chartBorder.HasGradientFill)
        {
            WriteGradientFill(w, (MellaRio.Core.IShapeFill)chartBorder.Fill, workbook);
            if (pattern != ChartLinePatternType.None && pattern != ChartLinePatternType.Solid)
            {
                linePatternValue = LinePatternValues[pattern];
                lineType = linePatternValue.Key;
                w.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
                w.WriteAttributeString(RecordTableEnumerator.b("", 16), lineType);
                w.WriteEndElement();
            }
        }
        else if (pattern == ChartLinePatternType.None)
        {
            // A plot-area border with no line writes a nested element with two fixed attributes.
            // Any other border with no line writes a single empty element.
            if (isPlotArea)
            {
                w.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
                w.WriteStartElement(RecordTableEnumerator.b("", 16));
                w.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
                w.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
                w.WriteEndElement();
                w.WriteEndElement();
            }
            else
            {
                w.WriteElementString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), string.Empty);
            }
        }
        else if (pattern != ChartLinePatternType.Solid)
        {
            linePatternValue = LinePatternValues[pattern];
            lineType = linePatternValue.Key;
            lineColorAlpha = linePatternValue.Value;

            // Opacity is the complement of Transparency, so a Transparency of 0.25 is passed as
            // 0.75.
            WriteNamedColor(w, chartBorder.Color, chartBorder.UseDefaultLineColor, lineType, lineColorAlpha, workbook, 1 - chartBorder.Transparency);
        }
        else
        {
            // A solid line gets its colour with alpha first, then a fixed child element. After
            // that come the optional head and tail ends.
            WriteColorWithAlpha(w, (OColor)chartBorder.Color, chartBorder.UseDefaultLineColor, workbook, 1 - chartBorder.Transparency);

            w.WriteStartElement(RecordTableEnumerator.b("Su`Jh)", 16), RecordTableEnumerator.b("", 16));
            w.WriteAttributeString(RecordTableEnumerator.b("Tumj@uh)", 16), RecordTableEnumerator.b("Ofvvyu{0wfq.6", 16));
            w.WriteEndElement();

            if (chartBorder.HeadEnd != null)
            {
                w.WriteStartElement(RecordTableEnumerator.b("Fspbn{sqrefvy", 16), RecordTableEnumerator.b("", 16));
                w.WriteAttributeString(RecordTableEnumerator.b("QojfW`pgbt", 16), chartBorder.HeadEnd);
                w.WriteEndElement();
            }
            // The tail end is skipped when IsUserTaiend is set, even if TailEnd holds a value.
            if (chartBorder.TailEnd != null && !chartBorder.IsUserTaiend)
            {
                w.WriteStartElement(RecordTableEnumerator.b("Qwzovhxg_|F^~", 16), RecordTableEnumerator.b("", 16));
                w.WriteAttributeString(RecordTableEnumerator.b("UozfCpef", 16), chartBorder.TailEnd);
                w.WriteEndElement();
            }
        }

        // The join is written for every border that passes the early returns, after the fill or
        // pattern children, and before the element opened at the start is closed.
        WriteBorderJoin(w, chartBorder.JoinType);

        w.WriteEndElement();
    }

    #endregion
}
