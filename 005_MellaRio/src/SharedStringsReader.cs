/*
 * Parses one shared-string element from an XmlTextReader into a row sink. The element's attributes
 * go to the sink as four parsed numbers, its text is gathered into a list of TextRun pieces, and
 * when the sink holds rich text those pieces are written out as one string with a format entry for
 * each range. ReadSharedStrings is the entry point. It stores the reader in a field that
 * ReadCellValues and ReadStyledRuns then use, so those two only work while it runs. Each reading
 * method starts on its own element and leaves the reader just past that element's end tag.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;

internal class SharedStringsReader
{
    /// <summary>
    /// Set by ReadSharedStrings and read by the nested methods. It is the same reader the caller
    /// passes in.
    /// </summary>
    private XmlTextReader xmlReader;

    private WorkbookContext3 context;

    internal SharedStringsReader(WorkbookContext3 context)
    {
        this.context = context;
    }

    /// <summary>
    /// The reader must be on the element itself. The run style named by the "r" attribute is looked
    /// up in context.avrq. When there is no name, or the record has no lga, the style from
    /// context.avrk.acwy().rbr(0) is used instead.
    /// </summary>
    internal void ReadSharedStrings(IRowSink sink, XmlTextReader reader)
    {
        CellStyle style = null;
        CellRecord4 record = null;
        ArrayList runs = null;
        string styleName = null;
        int firstValue = 0;
        int secondValue = 0;
        int thirdValue = 0;
        int fourthValue = 0;
        xmlReader = reader;
        // Attributes other than the five named ones are ignored, and any that is missing leaves
        // its value at zero.
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "r":
                        styleName = reader.Value;
                        break;
                    case "s":
                        firstValue = NumberParser.zlj(context.avrj, reader.Value);
                        break;
                    case "n":
                        secondValue = NumberParser.zlj(context.avrj, reader.Value);
                        break;
                    case "t":
                        thirdValue = NumberParser.zlj(context.avrj, reader.Value);
                        break;
                    case "xml:space":
                        fourthValue = NumberParser.zlj(context.avrj, reader.Value);
                        break;
                }
            }

            // Returns from the attribute list to the element, so IsEmptyElement and Read below see
            // the element.
            reader.MoveToElement();
        }

        // The sink gets these numbers even for an empty element, before any content is read.
        sink.egj(firstValue, secondValue, thirdValue, fourthValue);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        if (styleName != null)
        {
            record = (CellRecord4)context.avrq[styleName];
            if (record != null && record.lga != null)
            {
                style = record.lga;
            }
            else
            {
                style = context.avrk.acwy().rbr(0);
            }
        }
        else
        {
            style = context.avrk.acwy().rbr(0);
        }

        runs = new ArrayList();
        // Child element names are lowercased, so "T" and "R" also match, while the attribute names
        // above must match exactly. Text directly inside the element becomes a run with no style.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over comments and whitespace. If that lands on the end tag, the
            // loop stops without skipping it.
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }

            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName.ToLower())
                {
                    case "t":
                        ReadCellValues(runs);
                        break;
                    case "r":
                        ReadStyledRuns(runs, style);
                        break;
                    default:
                        reader.Skip();
                        break;
                }

                continue;
            }

            if (reader.NodeType == XmlNodeType.Text)
            {
                TextRun run = new TextRun();
                run.wis = reader.Value;
                runs.Add(run);
            }

            reader.Skip();
        }

        reader.ReadEndElement();
        // Runs are applied only when a style name was given and the sink reports rich text.
        // Otherwise the collected runs are dropped.
        if (runs.Count == 0 || styleName == null)
        {
            return;
        }

        if (sink.eik() == ValueKind3.RichText)
        {
            ApplyRuns(runs, ((spr2700)sink).ajgc().rjc(), style);
        }
    }

    /// <summary>
    /// Handles a "t" child. Each such element after the first starts on a new line:
    /// Environment.NewLine is appended to the last collected run, which is then stored back in the
    /// list. An "rstyle" attribute picks a style from context.avrq. Without one, the text runs from
    /// this element carry a null style and get the default in ApplyRuns.
    /// </summary>
    internal void ReadCellValues(ArrayList runs)
    {
        string styleName = null;
        CellStyle style = null;
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        if (runs.Count > 0)
        {
            TextRun last = (TextRun)runs[runs.Count - 1];
            last.wis += Environment.NewLine;
            runs[runs.Count - 1] = last;
        }

        if (xmlReader.HasAttributes)
        {
            while (xmlReader.MoveToNextAttribute())
            {
                if (xmlReader.LocalName == "rstyle")
                {
                    styleName = xmlReader.Value;
                }
            }
        }

        if (styleName != null && styleName != "")
        {
            CellRecord4 record = (CellRecord4)context.avrq[styleName];
            style = record.lga;
        }

        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }

            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.LocalName.ToLower() == "r")
                {
                    ReadStyledRuns(runs, style);
                }
                else
                {
                    xmlReader.Skip();
                }

                continue;
            }

            if (xmlReader.NodeType == XmlNodeType.Text)
            {
                TextRun run = new TextRun();
                run.wis = xmlReader.Value;
                run.wit = style;
                runs.Add(run);
            }

            xmlReader.Skip();
        }

        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// Handles an "r" child. Every text node inside it becomes its own run, styled with the style
    /// the caller passes in.
    /// </summary>
    internal void ReadStyledRuns(ArrayList runs, CellStyle style)
    {
        TextRun run = null;
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }

        run = new TextRun();
        if (xmlReader.HasAttributes)
        {
            while (xmlReader.MoveToNextAttribute())
            {
                if (xmlReader.LocalName == "id")
                {
                    run.wit = (CellStyle)context.avrp[xmlReader.Value];
                }
            }

            xmlReader.MoveToElement();
        }

        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            xmlReader.MoveToContent();
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }

            if (xmlReader.NodeType == XmlNodeType.Text)
            {
                run = new TextRun();
                run.wis = xmlReader.Value;
                run.wit = style;
                runs.Add(run);
            }

            xmlReader.Skip();
        }

        xmlReader.ReadEndElement();
    }

    /// <summary>
    /// With one run, its text and its style (or the default) are set directly. With several, the
    /// texts are joined and each gets a FormatEntry over its range. For runs "ab" and "cde" the
    /// text is "abcde", with entries at offset 0 length 2 and offset 2 length 3.
    /// </summary>
    private void ApplyRuns(ArrayList runs, spr3484 target, CellStyle defaultStyle)
    {
        if (runs.Count < 0)
        {
            target.tmx(defaultStyle);
            return;
        }

        if (runs.Count == 1)
        {
            TextRun single = (TextRun)runs[0];
            target.tmx(single.wis);
            target.tmx((single.wit != null) ? single.wit : defaultStyle);
            return;
        }

        StringBuilder stringBuilder = new StringBuilder();
        ArrayList entries = new ArrayList();
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun run = (TextRun)runs[i];
            // The offset is read before the append, so each entry starts where its run's text
            // begins.
            FormatEntry entry = new FormatEntry(stringBuilder.Length, run.wis.Length, context.avrk.acwy(), true);
            stringBuilder.Append(run.wis);
            if (run.wit != null)
            {
                entry.ajqm().CopyFrom(run.wit);
            }
            else
            {
                entry.ajqm().CopyFrom(defaultStyle);
            }

            entries.Add(entry);
        }

        target.tmx(stringBuilder.ToString());
        target.tmx(defaultStyle);
        target.tmx(entries);
    }
}
