/*
 * Writes chart text areas as nested XML elements through an XmlWriter. WriteNoParseItem copies
 * stored raw fragments out verbatim. WriteChartText splits a text area's Text into runs and writes
 * font properties for each run. WriteTextRun writes one given string with a fixed element layout.
 * In both text writers the text area is cast to IFont and passed to WriteFontProperties along with
 * the workbook and scale.
 */
using System;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Always writes one element; it only gets content when textArea is a ChartTextArea2 whose
    /// NoParseItem holds the first key, and other text areas yield an empty element.
    /// </summary>
    private static void WriteNoParseItem(XmlWriter writer, IChartTextArea textArea)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("ςѳϲсфϴЫЪϤѢϯϼϲϪЪϠϮϮЦЧ", 8449));
        }
        if (textArea == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        string text = string.Empty;
        ChartTextArea2 storedArea = textArea as ChartTextArea2;
        if (storedArea != null && storedArea.NoParseItem.TryGetValue(RecordTableEnumerator.b("׉ۈۃۇۯۆۗۗۖۂۂۄ۠ۇۙۍ۟", 8416), out text))
        {
            // WriteRaw skips XML escaping, so the stored text must already be well-formed markup
            // in this position.
            writer.WriteRaw(text);
            // This second lookup is reached only when the first key was found, so its fragment
            // never appears alone.
            if (storedArea.NoParseItem.TryGetValue(RecordTableEnumerator.b("", 9), out text))
            {
                writer.WriteRaw(text);
            }
        }
        writer.WriteEndElement();
    }

    private static void WriteChartText(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (textArea == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("ӳӀԆӂӁӽԈӭӦԂӫӬԃӧӯ", 8513), RecordTableEnumerator.b("", 8));
        XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
        // Only an XlsChartTextArea gets alignment and runs; any other text area produces just the
        // empty outer element.
        if (chartTextArea != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            // Alignment values other than Left, Center and Right write the element with no
            // attribute.
            switch (chartTextArea.horizontalAlignType)
            {
                case HorizontalAlignType.Left:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
                    break;
                case HorizontalAlignType.Center:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
                    break;
                case HorizontalAlignType.Right:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
                    break;
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            writer.WriteEndElement();
            // Closes the alignment element after its empty child, so runs are written as its
            // siblings.
            writer.WriteEndElement();
            if (chartTextArea.ChartAlRuns != null && chartTextArea.ChartAlRuns.GetRuns() != null)
            {
                var runs = chartTextArea.ChartAlRuns.GetRuns();
                for (int i = 0; i < runs.Length; i++)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("͌΍ͻΏͅ͏ͦΡΒ͚ͨͨͤ͝", 8550), RecordTableEnumerator.b("", 8));
                    int start = runs[i].GetFirstChar();
                    int length;
                    // A run ends where the next starts, and the last ends at Text's end: for runs
                    // starting at 0 and 5 in a 12-character Text, lengths are 5 and 7. First chars
                    // must ascend and lie within Text, or Substring throws.
                    if (i < runs.Length - 1)
                    {
                        length = runs[i + 1].GetFirstChar() - start;
                    }
                    else
                    {
                        length = textArea.Text.Length - runs[i].GetFirstChar();
                    }
                    string text = textArea.Text.Substring(start, length);
                    // Selects this run's font index on the text area before it is passed as IFont
                    // to WriteFontProperties, tying each run's font properties to that run.
                    chartTextArea.SetChartAlRun((int)runs[i].GetFontIndex());
                    WriteFontProperties(writer, (IFont)textArea, RecordTableEnumerator.b("ٻ٪ٶيٰنوٱځُٸً٨ق٧ٝٺ٤٦ٷ٢ٕٶٲ٤ٹً", 8645), workbook, scale);
                    writer.WriteStartElement(RecordTableEnumerator.b("ӓЖӑјӉ່҇ӆӘӐҁӎҐ҃҇әӈӕӌӕҌҀӎ", 8682), RecordTableEnumerator.b("", 8));
                    // WriteString escapes the text, unlike the raw writes above.
                    writer.WriteString(text);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a single run for caller-supplied text with no argument checks; a textArea that is not
    /// an IFont makes the cast throw InvalidCastException.
    /// </summary>
    private static void WriteTextRun(XmlWriter writer, IChartTextArea textArea, string text, IWorkbook workbook, double scale)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("٧٢ڨڢڐڦڷ٪ڠښگڰښڄ", 8719), RecordTableEnumerator.b("", 12));
        writer.WriteStartElement(RecordTableEnumerator.b("۞ۏܹۿۇۤۏ", 8740), RecordTableEnumerator.b("", 12));
        writer.WriteStartElement(RecordTableEnumerator.b("۬ۻܭۿۣܵ۹۫", 8751), RecordTableEnumerator.b("", 12));
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Reopens the same element name as the first child, this time holding the font properties
        // and the text.
        writer.WriteStartElement(RecordTableEnumerator.b("۞ۏܹۿۇۤۏ", 8740), RecordTableEnumerator.b("", 12));
        WriteFontProperties(writer, (IFont)textArea, RecordTableEnumerator.b("ޕ޾ްނކީރމެ޿ށ", 8810), workbook, scale);
        writer.WriteStartElement(RecordTableEnumerator.b("ܥܴܤܶێۭۑۦۢ۶ۼۣۭ۵", 8840), RecordTableEnumerator.b("", 12));
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
