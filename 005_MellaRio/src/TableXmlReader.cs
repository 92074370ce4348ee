/*
 * Reads an XML table document into the file index's cell values, using the recordTable parser
 * state to decode run formatting. ReadDocument validates the root with ReadRootElement, then hands
 * each matching child to ReadStrings or ReadItems. ReadStrings fills a shared list of strings.
 * ReadItem looks up a cell value by its key attribute and assigns it an entry from that list by
 * position. ReadRichText rebuilds the cell's formatted runs and concatenated text from the run
 * elements that ReadRun returns.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;





using Spire.License;

internal partial class TableXmlReader
{
    private RecordTable6 recordTable;

    /// <summary>
    /// Holds the atomized namespace string that ReadRootElement stores. Every child loop compares
    /// the reader's NamespaceURI to it by reference, so ReadRootElement must run before any child
    /// is read.
    /// </summary>
    private string namespaceUri;

    private FileIndex fileIndex;

    private ColorPalette palette;

    /// <summary>
    /// Holds string entries in the order ReadStrings meets them. ReadItem indexes into this list by
    /// position, so an item only gets a string if the strings section came earlier in the document.
    /// </summary>
    private ArrayList strings;

    internal TableXmlReader(RecordTable6 recordTable, FileIndex fileIndex)
    {
        this.recordTable = recordTable;
        this.fileIndex = fileIndex;
        this.palette = this.recordTable.Parent.afos().tdh();
        this.strings = new ArrayList();
    }

    internal void ReadDocument(XmlTextReader reader)
    {
        this.ReadRootElement(reader);
        // An empty root has no children, so parsing stops here with the reader still on the root.
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Text nodes, empty elements and elements in another namespace are skipped whole. Each
            // Skip moves the reader forward, so the loop always advances and ends at the parent's
            // end tag.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                this.ReadItems(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                this.ReadStrings(reader);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadStrings(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                // ReadString returns the element's text content, and Skip then moves past the
                // element's end tag before the next iteration.
                this.strings.Add(reader.ReadString());
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private void ReadItems(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                this.ReadItem(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private void ReadItem(XmlTextReader reader)
    {
        string text = reader.GetAttribute(RecordTableEnumerator.b("", 4));
        if (text == null || text.Length == 0)
        {
            throw new FormulaException(ErrorCode3.InvalidFileFormat, RecordTableEnumerator.b("", 4));
        }

        // The position into strings is parsed from the item's attribute. It is parsed even for
        // empty items, which then return before any lookup.
        int index = CodeTranslator.ParseInt32(reader.GetAttribute(RecordTableEnumerator.b("", 4)));
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // The key text is turned into a number by the root node's lookup, and that number selects
        // the cell value to fill.
        int num = this.fileIndex.RootNode.loh().oer(text);
        CellValue4 cellValue = this.fileIndex.RootNode.loh().oeq(num);
        // Out-of-range positions leave the cell text untouched. For example, index 3 with three
        // collected strings fails the check, as does any index when no strings section has been
        // read yet.
        if (index < this.strings.Count && index >= 0)
        {
            cellValue.tjo((string)this.strings[index]);
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                this.ReadRichText(reader, cellValue);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    private void ReadRichText(XmlTextReader reader, CellValue4 cellValue)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        ArrayList runs = new ArrayList();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                RunInfo run = this.ReadRun(reader);
                runs.Add(run);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                RunInfo run = new RunInfo();
                run.hvn = CodeTranslator.anhb(reader.ReadElementString());
                runs.Add(run);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        // Resets the run list before new runs are appended through vym() in the loop below.
        cellValue.tjr().vya(new ArrayList());
        StringBuilder stringBuilder = new StringBuilder();
        // Runs are laid out back to back. For example, texts "ab" then "cde" produce runs at
        // (start 0, length 2) and (start 2, length 3), and the final text "abcde".
        int start = 0;
        for (int i = 0; i < runs.Count; i++)
        {
            RunInfo run = (RunInfo)runs[i];
            // A run with no text is dropped and takes up no span, so later runs start where the
            // last kept run ended.
            if (run.hvn == null)
            {
                continue;
            }

            int length = run.hvn.Length;
            TextRun2 textRun = new TextRun2(start, length, this.fileIndex.RootNode.loe(), true);
            // Only a run that carried a style element gets its own font; other runs keep the
            // TextRun2 defaults.
            if (run.hvm != null)
            {
                FontInfo4 font = new FontInfo4(this.fileIndex.RootNode.loe(), null, true);
                run.hvm.yre(font);
                textRun.amls(font);
            }

            start += length;
            stringBuilder.Append(run.hvn);
            cellValue.tjr().vym().Add(textRun);
        }

        // The concatenated text is assigned only after all runs are added, so the run offsets
        // match this string.
        cellValue.tjr().vya(stringBuilder.ToString());
    }

    private RunInfo ReadRun(XmlTextReader reader)
    {
        // A run must have children, so an empty run element is rejected as an invalid file format.
        if (reader.IsEmptyElement)
        {
            throw new FormulaException(ErrorCode3.InvalidFileFormat, RecordTableEnumerator.b("", 10));
        }

        RunInfo run = new RunInfo();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 10)
                && !reader.IsEmptyElement)
            {
                run.hvm = CellStyleParser.pit(reader, this.recordTable, RecordTableEnumerator.b("", 10));
            }
            else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 10)
                && !reader.IsEmptyElement)
            {
                run.hvn = CodeTranslator.anhb(reader.ReadElementString());
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        return run;
    }

    private void ReadRootElement(XmlTextReader reader)
    {
        // Whitespace-only nodes that are not significant are dropped, so the child loops do not
        // stop on them.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string text = reader.NamespaceURI;
        // The root's namespace must pass the angv check; on failure the rejected namespace is
        // appended to the error message.
        if (!CodeTranslator.angv(text))
        {
            throw new FormulaException(ErrorCode3.InvalidFileFormat, RecordTableEnumerator.b("", 0) + text);
        }

        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 0))
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 0));
        }

        // NameTable.Add returns the reader's own atomized instance, which is what makes the
        // reference comparisons in the child loops match.
        this.namespaceUri = reader.NameTable.Add(text);
    }
}
