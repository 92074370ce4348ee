/*
 * Writes chart text as DrawingML rich text, each method wrapping its output in a c:rich element
 * except the single-run writer. The run writer splits the text area's Text into pieces at start
 * offsets taken from its run list, and writes each piece as an a:r holding font properties and an
 * a:t. The no-parse writer copies markup stored under the keys "untreated" and "untreatedEnd"
 * straight into the output. The single-run writer emits one a:r for caller-supplied text.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartTextWriter
{
    /// <summary>
    /// Writes the text area conent.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="textArea">The text area.</param>
    /// <param name="book">The book.</param>
    /// <param name="textLinkWidth">Width of the text link.</param>
    private static void WriteRichTextRuns(XmlWriter writer, IChartTextArea textArea, IWorkbook book, double textLinkWidth)
    {
        // All argument checks come before any output, so a null argument leaves the writer
        // untouched.
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (textArea == null)
            throw new ArgumentNullException("textArea");

        if (book == null)
            throw new ArgumentNullException("book");

        // c:rich is opened for every non-null input and closed at the end, so a text area that is
        // not an XlsChartTextArea yields an empty rich element.
        writer.WriteStartElement("c", "rich", null);

        var textArea0 = textArea as XlsChartTextArea;

        if (textArea0 != null)
        {
            writer.WriteStartElement("a", "bodyPr", null);

            var align = textArea0.horizontalAlignType;

            // Alignment values other than Left, Center and Right add no attribute to bodyPr.
            switch (align)
            {
                case HorizontalAlignType.Left:
                    writer.WriteAttributeString("rot", "-60000000");
                    break;
                case HorizontalAlignType.Center:
                    writer.WriteAttributeString("anchor", "ctr");
                    break;
                case HorizontalAlignType.Right:
                    writer.WriteAttributeString("vert", "horz");
                    break;
            }

            writer.WriteStartElement("a", "p", null);
            writer.WriteEndElement();

            writer.WriteEndElement();

            // Runs are written only when both the run list and its array exist; otherwise rich
            // holds just bodyPr.
            if ((textArea as XlsChartTextArea).ChartAlRuns != null && (textArea as XlsChartTextArea).ChartAlRuns.arnz() != null)
            {
                for (int alr = 0; alr < (textArea as XlsChartTextArea).ChartAlRuns.arnz().Length; alr++)
                {
                    writer.WriteStartElement("a", "r", null);

                    int index2 = 0;

                    int index = 0;
                    // Each entry's arod() is used as the run's start offset in Text.
                    index2 = (textArea as XlsChartTextArea).ChartAlRuns.arnz()[alr].arod();

                    // The last run extends to the end of Text, and every other run ends where the
                    // next one starts. For example, Text of length 10 with starts 0 and 4 gives
                    // lengths 4 and 6. Offsets that are not ascending or fall outside Text make
                    // Substring throw ArgumentOutOfRangeException.
                    if (alr >= (textArea as XlsChartTextArea).ChartAlRuns.arnz().Length - 1)
                    {
                        index = textArea.Text.Length - (textArea as XlsChartTextArea).ChartAlRuns.arnz()[alr].arod();
                    }
                    else
                    {
                        index = (textArea as XlsChartTextArea).ChartAlRuns.arnz()[alr + 1].arod() - index2;
                    }

                    string text = null;

                    text = textArea.Text.Substring(index2, index);


                    (textArea as XlsChartTextArea).dje((int)(textArea as XlsChartTextArea).ChartAlRuns.arnz()[alr].aroe());

                    // The text area must also implement IFont or this cast throws
                    // InvalidCastException. WriteFont runs after the per-run dje call and writes
                    // the properties as rPr.
                    WriteFont(writer, (IFont)textArea, "rPr", book, textLinkWidth);

                    writer.WriteStartElement("a", "t", null);
                    writer.WriteString(text);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the stored markup that was not parsed.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="textArea">The text area.</param>
    private static void WriteNoParseItem(XmlWriter writer, IChartTextArea textArea)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (textArea == null)
            throw new ArgumentNullException("textArea");

        writer.WriteStartElement("c", "rich", null);

        // Nothing is written inside rich unless the text area is a ChartLayoutSource holding an
        // "untreated" entry.
        string untreated = string.Empty;

        if (textArea is ChartLayoutSource)
        {
            if ((textArea as ChartLayoutSource).NoParseItem.TryGetValue("untreated", out untreated))
            {
                // WriteRaw does no escaping, so the stored strings must already be well-formed
                // markup.
                writer.WriteRaw(untreated);

                // "untreatedEnd" is looked up only after "untreated" was found, and the out
                // variable is reused for it.
                if ((textArea as ChartLayoutSource).NoParseItem.TryGetValue("untreatedEnd", out untreated))
                {
                    writer.WriteRaw(untreated);
                }
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a single text run.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="textArea">The text area.</param>
    /// <param name="text">The text of the run.</param>
    /// <param name="book">The book.</param>
    /// <param name="textLinkWidth">Width of the text link.</param>
    private static void WriteRichTextRun(XmlWriter writer, IChartTextArea textArea, string text, IWorkbook book, double textLinkWidth)
    {
        // This method has no null checks, and the same IFont cast applies. Here the font is
        // written under the element name "latin" inside rPr.
        writer.WriteStartElement("a", "r", null);
        writer.WriteStartElement("a", "solidFill", null);
        writer.WriteStartElement("a", "srgbClr", null);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement("a", "rPr", null);
        WriteFont(writer, (IFont)textArea, "latin", book, textLinkWidth);
        writer.WriteStartElement("a", "t", null);
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
