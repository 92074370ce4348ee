/*
 * Writes chart text areas as nested XML elements through an XmlWriter, passing a scale factor down
 * to WriteFontProperties. WriteChartText is the entry point. It wraps either a formula-based
 * overload or WriteTextElement, which writes rotation, an empty element and then the paragraphs.
 * WriteParagraphs uses rich runs from ChartAlRuns when they exist; otherwise it writes one run per
 * newline-separated line and then appends stored raw text from NoParseItem. Each method shown
 * closes every element it opens.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartTextWriter
{
    /// <summary>
    /// Writes the rotation, an empty element and a font-properties block nested two levels deep. A
    /// null textArea writes nothing at all, while a null writer or workbook throws before any
    /// output.
    /// </summary>
    private static void WriteTextAreaBody(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (workbook == null)
            throw new ArgumentNullException("");
        if (textArea == null)
            return;
        writer.WriteStartElement("", "");
        WriteTextRotation(writer, textArea);
        writer.WriteStartElement("", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");
        WriteFontProperties(writer, textArea, "", workbook, scale);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    internal static void WriteChartText(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (textArea == null)
            throw new ArgumentNullException("");
        writer.WriteStartElement("", "");
        // bTxPr is set for an XlsChartTextArea with IsFormula or for data labels with HasFormula.
        // Such text goes through the two-argument WriteChartText overload instead of being written
        // as literal paragraphs.
        bool bTxPr = false;
        if (textArea is XlsChartTextArea && (textArea as XlsChartTextArea).IsFormula)
            bTxPr = true;
        else if (textArea is XlsChartDataLabels && (textArea as XlsChartDataLabels).HasFormula)
            bTxPr = true;

        if (bTxPr)
            WriteChartText(writer, textArea);
        else
            WriteTextElement(writer, textArea, workbook, "", scale);
        writer.WriteEndElement();
    }

    /// <summary>
    /// elementName becomes the name of the wrapping element, so the caller chooses the tag. The
    /// children always follow in the order rotation, empty element, paragraphs.
    /// </summary>
    public static void WriteTextElement(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, string elementName, double scale)
    {
        if (writer == null || textArea == null)
            throw new ArgumentNullException("");
        writer.WriteStartElement(elementName, "");
        WriteTextRotation(writer, textArea);
        WriteEmptyTextElement(writer, textArea);
        WriteParagraphs(writer, textArea, workbook, scale);
        writer.WriteEndElement();
    }

    public static void WriteTextRotation(XmlWriter writer, IChartTextArea textArea)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (textArea != null)
        {
            writer.WriteStartElement("", "");
            ChartLayoutHolder holder = textArea as ChartLayoutHolder;
            // Without HasTextRotation the element is still written, just with no attribute.
            if (holder.HasTextRotation)
            {
                // The stored angle is multiplied by 60000, so an angle of 45 is written as
                // 2700000.
                int attValue = holder.TextRotationAngle * 60000;
                writer.WriteAttributeString("", attValue.ToString());
            }
            writer.WriteEndElement();
        }
        else
            throw new ArgumentNullException("");
    }

    private static void WriteEmptyTextElement(XmlWriter writer, IChartTextArea textArea)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (textArea != null)
        {
            writer.WriteStartElement("", "");
            writer.WriteEndElement();
        }
        else
            throw new ArgumentNullException("");
    }

    private static void WriteParagraphs(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (textArea == null)
            throw new ArgumentNullException("");

        // Rich runs take precedence. When the area is an XlsChartTextArea with a non-empty asvk()
        // array, only WriteRichTextRuns is called, and the plain-text and NoParseItem steps are
        // skipped.
        XlsChartTextArea chartText = textArea as XlsChartTextArea;
        if (chartText != null && chartText.ChartAlRuns != null && chartText.ChartAlRuns.asvk() != null
            && chartText.ChartAlRuns.asvk().Length > 0)
        {
            WriteRichTextRuns(writer, textArea, workbook, scale);
            return;
        }

        if (!string.IsNullOrEmpty(textArea.Text))
        {
            // Each '\n'-separated line becomes its own run, so "a\nb" gives two calls, and a
            // trailing newline yields a final empty-string run.
            string[] texts = textArea.Text.Split('\n');
            for (int i = 0; i < texts.Length; i++)
            {
                WriteRichTextRun(writer, textArea, texts[i], workbook, scale);
            }
        }

        // Raw NoParseItem text is appended after the plain runs, and it is also written when Text
        // is null or empty.
        if (textArea is ChartLayoutHolder && (textArea as ChartLayoutHolder).NoParseItem.ContainsKey(""))
            WriteNoParseText(writer, textArea);
    }

    private static void WriteRichTextRuns(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (textArea == null)
            throw new ArgumentNullException("");
        if (workbook == null)
            throw new ArgumentNullException("");

        writer.WriteStartElement("", "");
        XlsChartTextArea chartText = textArea as XlsChartTextArea;
        if (null != chartText)
        {
            writer.WriteStartElement("", "");
            // Only Left, Center and Right add an attribute; any other alignment leaves this
            // element without one.
            switch (chartText.horizontalAlignType)
            {
                case HorizontalAlignType.Left:
                    writer.WriteAttributeString("", "");
                    break;
                case HorizontalAlignType.Center:
                    writer.WriteAttributeString("", "");
                    break;
                case HorizontalAlignType.Right:
                    writer.WriteAttributeString("", "");
                    break;
            }
            writer.WriteStartElement("", "");
            writer.WriteEndElement();
            writer.WriteEndElement();

            if (chartText.ChartAlRuns != null && chartText.ChartAlRuns.asvk() != null)
            {
                for (int i = 0; i < chartText.ChartAlRuns.asvk().Length; i++)
                {
                    writer.WriteStartElement("", "");
                    // Each run spans from its own asvo() offset to the next run's offset, and the
                    // last run ends at the end of Text. With offsets 0 and 5 and a 12-character
                    // Text, the runs cover 5 and 7 characters.
                    int begin, count = 0;
                    begin = chartText.ChartAlRuns.asvk()[i].asvo();
                    if (i < chartText.ChartAlRuns.asvk().Length - 1)
                        count = chartText.ChartAlRuns.asvk()[i + 1].asvo() - begin;
                    else
                        count = textArea.Text.Length - chartText.ChartAlRuns.asvk()[i].asvo();
                    string str = null;
                    str = textArea.Text.Substring(begin, count);
                    // dgz receives this run's asvp() value before WriteFontProperties is called
                    // with the same textArea. Whatever it changes on chartText is therefore in
                    // place when this run's font is written.
                    chartText.dgz((int)chartText.ChartAlRuns.asvk()[i].asvp());
                    WriteFontProperties(writer, textArea, "", workbook, scale);
                    writer.WriteStartElement("", "");
                    writer.WriteString(str);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }
        writer.WriteEndElement();
    }

    private static void WriteNoParseText(XmlWriter writer, IChartTextArea textArea)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (textArea == null)
            throw new ArgumentNullException("");

        writer.WriteStartElement("", "");
        string value = string.Empty;
        if (textArea is ChartLayoutHolder)
        {
            ChartLayoutHolder holder = textArea as ChartLayoutHolder;
            if (holder.NoParseItem.TryGetValue("", out value))
            {
                // WriteRaw writes the stored value unescaped, so it must already be well-formed
                // XML for the output to stay valid.
                writer.WriteRaw(value);
                // The second lookup runs only when the first succeeded, and its value follows the
                // first inside the same element.
                if (holder.NoParseItem.TryGetValue("", out value))
                    writer.WriteRaw(value);
            }
        }
        writer.WriteEndElement();
    }
}
