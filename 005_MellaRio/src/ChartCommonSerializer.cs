using System;
using System.Xml;

/// <summary>
/// Serializes common chart elements.
/// </summary>
internal partial class ChartCommonSerializer
{
    /// <summary>
    /// Writes an empty element.
    /// </summary>
    /// <param name="writer">The XmlWriter.</param>
    /// <param name="source">The ChartTextArea object.</param>
    static private void WriteEmptyRun( XmlWriter writer, MellaRio.Core.IChartTextArea source)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }
        if (source == null)
        {
            throw new System.ArgumentNullException("source");
        }
        writer.WriteStartElement( "default", "default");
        writer.WriteEndElement();
    }
    /// <summary>
    /// Serialize an XlsChartTextArea object including its state.
    /// </summary>
    /// <param name="writer">The XmlWriter.</param>
    /// <param name="source">The ChartTextArea object.</param>
    /// <param name="book">The workbook.</param>
    /// <param name="scale">The scale passed on to the font.</param>
    static private void WriteTextLines( XmlWriter writer, MellaRio.Core.IChartTextArea source, MellaRio.Core.IWorkbook book, double scale)
    {
        string[] lines;
        int index, count;
        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }
        if (source == null)
        {
            throw new System.ArgumentNullException("source");
        }
        MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea textArea = source as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea;
        if (textArea == null || textArea.ChartAlRuns == null || textArea.ChartAlRuns.GetRuns() == null || textArea.ChartAlRuns.GetRuns().Length <= 0)
        {
            string temp = source.Text;
            lines = temp.Split('\n');
            index = 0;
            count = lines.Length;
            while (index < count)
            {
                WriteRichTextRunWithText(writer, source, lines[index], book, scale);
                index++;
            }
        }
        else
        {
            WriteRichTextRuns(writer, source, book, scale);
        }
    }
    /// <summary>
    /// Serialize an XlsChartTextArea object including its state.
    /// </summary>
    /// <param name="writer">The XmlWriter.</param>
    /// <param name="source">The ChartTextArea object.</param>
    /// <param name="book">The workbook.</param>
    /// <param name="scale">The scale passed on to the font.</param>
    static private void WriteRichTextRuns( XmlWriter writer, MellaRio.Core.IChartTextArea source, MellaRio.Core.IWorkbook book, double scale)
    {
        int runIndex, start, length;
        string text;
        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }
        if (source == null)
        {
            throw new System.ArgumentNullException("source");
        }
        if (book != null)
        {
            writer.WriteStartElement( "c", "c");
            writer.WriteStartElement( "tx", "tx");
            writer.WriteStartElement( "rich", "rich");
            writer.WriteEndElement();
            writer.WriteEndElement();
            runIndex = 0;
            while (runIndex < (source as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns.GetRuns().Length)
            {
                writer.WriteStartElement("r", "r");
                start = 0;
                length = 0;
                start = (source as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns.GetRuns()[runIndex].GetFirstCharIndex();
                if (runIndex >= (source as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns.GetRuns().Length - 1)
                {
                    length = source.Text.Length - (source as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns.GetRuns()[runIndex].GetFirstCharIndex();
                }
                else
                {
                    length = (source as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns.GetRuns()[runIndex + 1].GetFirstCharIndex() - start;
                }
                text = null;
                text = source.Text.Substring(start, length);
                (source as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).SetFontIndex((source as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea).ChartAlRuns.GetRuns()[runIndex].GetFontIndex());
                WriteFontElement(writer, source as MellaRio.Core.IFont, "rPr", book, scale);
                writer.WriteStartElement( "t", "t");
                writer.WriteString(text);
                writer.WriteEndElement();
                writer.WriteEndElement();
                runIndex++;
            }
            writer.WriteEndElement();
        }
        else
        {
            throw new System.ArgumentNullException("source");
        }
    }
    /// <summary>
    /// Serialize an XlsChartTextArea object with the given text as a single run.
    /// </summary>
    /// <param name="writer">The XmlWriter.</param>
    /// <param name="source">The ChartTextArea object.</param>
    /// <param name="text">The text of the run.</param>
    /// <param name="book">The workbook.</param>
    /// <param name="scale">The scale passed on to the font.</param>
    static void WriteRichTextRunWithText( XmlWriter writer, MellaRio.Core.IChartTextArea source, string text, MellaRio.Core.IWorkbook book, double scale)
    {
        writer.WriteStartElement( "c", "c");
        writer.WriteStartElement( "tx", "tx");
        writer.WriteStartElement( "rich", "rich");
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement( "r", "r");
        WriteFontElement(writer, source as MellaRio.Core.IFont, "rPr", book, scale);
        writer.WriteStartElement( "t", "t");
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();

    }
}
