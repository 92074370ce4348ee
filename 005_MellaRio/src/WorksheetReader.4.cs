/*
 * Reads a worksheet XML part with a forward-only XmlTextReader and copies sheet settings into the
 * workbook held by the parse context. The constructor registers a new sheet context and caches the
 * page setup of the sheet at index 0, and ReadWorksheet must then be called once. It validates the
 * root element, which also records the atomized namespace strings, and then dispatches each
 * top-level child to a handler. Every handler has to leave the reader just past the element it
 * consumed, because the dispatch loops only stop on an end element. Relationship IDs for drawings
 * go into the shared ParseContext, and view, protection, print and header/footer values go into
 * the workbook, its protection set or the cached page setup.
 */
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reads the worksheet part
/// </summary>
internal partial class WorksheetReader
{
    #region Fields

    /// <summary>
    /// Passed to RichTextReader.ReadColor when the tab color is read.
    /// </summary>
    private LinkTable m_links;

    /// <summary>
    /// Main namespace URI as atomized by the reader's name table; set by ReadRootElement and
    /// compared by reference in the child loops, so it must be set before any of them run.
    /// </summary>
    private string m_namespace;

    /// <summary>
    /// Atomized relationship namespace, used as the namespace argument when drawing relationship
    /// IDs are read from attributes.
    /// </summary>
    private string m_relationNamespace;

    private Workbook2 m_workbook;

    private ParseContext m_context;

    /// <summary>
    /// Page setup of the sheet at index 0, cached once so that margins, print options and
    /// header/footer text all land on the same object.
    /// </summary>
    private Cell6 m_pageSetup;

    #endregion

    #region Constructors

    /// <summary>
    /// Each construction adds another SheetContext2 to the workbook and switches it to worksheet
    /// read mode before anything is parsed.
    /// </summary>
    internal WorksheetReader(LinkTable links, ParseContext context)
    {
        m_links = links;
        m_context = context;
        m_workbook = context.Workbook;
        m_workbook.GetSheets().Add(new SheetContext2(m_workbook));
        m_workbook.SetReadMode(ReadMode.Worksheet);
        // Cached here because ReadPageSetup, ReadPageMargins, ReadHeaderFooter and
        // ReadSheetProperties all write to it.
        m_pageSetup = m_workbook.GetSheets().GetItem(0).GetPageSetup();
    }

    #endregion

    #region Methods

    internal void ReadWorksheet(XmlTextReader reader)
    {
        int key = 7;
        // Must come first: it positions the reader on the root and sets m_namespace, and without
        // that the reference comparison below would skip every child.
        ReadRootElement(reader);
        // A self-closing root has no children and no end element, so the loop below would
        // otherwise read past the end of the part.
        if (reader.IsEmptyElement)
            return;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips comments and processing instructions; any non-element node, or
            // an element in another namespace, is skipped whole.
            reader.MoveToContent();
            // Reference comparison only works because the reader returns atomized namespace
            // strings from the same name table that ReadRootElement added m_namespace to.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, m_namespace))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadSheetViews(reader);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadSheetProperties(reader);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadPageMargins(reader);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadPageSetup(reader);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadHeaderFooter(reader);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadDrawing(reader);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadLegacyDrawing(reader);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadSheetProtection(reader);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadLegacyDrawingHeaderFooter(reader);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadPreservedXml(reader);
            else
                reader.Skip();
        }
    }

    private void ReadPreservedXml(XmlTextReader reader)
    {
        // ReadOuterXml returns the element's markup and moves the reader past it; a later matching
        // element replaces the stored value.
        m_workbook.Properties.PreservedXml = reader.ReadOuterXml();
    }

    private void ReadLegacyDrawingHeaderFooter(XmlTextReader reader)
    {
        int key = 1;
        // The element is skipped before the null check, so a missing relationship ID still leaves
        // the reader past the element when the exception is thrown.
        m_context.LegacyDrawingHeaderFooterId = reader.GetAttribute(RecordTableEnumerator.GetString("", key), m_relationNamespace);
        reader.Skip();
        if (m_context.LegacyDrawingHeaderFooterId == null)
            throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", key));
    }

    /// <summary>
    /// Applied only when the protection element has attributes, so objects and scenarios count as
    /// protected unless an attribute turns them off.
    /// </summary>
    private void SetDefaultProtection()
    {
        FeatureSet protection = m_workbook.GetProtection();
        protection.SetProtectObjects(true);
        protection.SetProtectScenarios(true);
    }

    private void ReadSheetProtection(XmlTextReader reader)
    {
        int key = 10;
        // An attribute-free element changes nothing, not even the defaults.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }

        SetDefaultProtection();
        FeatureSet protection = m_workbook.GetProtection();
        while (reader.MoveToNextAttribute())
        {
            // Only unqualified attributes are read; namespaced ones are ignored.
            if (reader.NamespaceURI != "")
                continue;

            // The hash is parsed as hexadecimal, e.g. "CC1A" gives 52250; a value above FFFF or
            // with non-hex characters makes ushort.Parse throw.
            if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                protection.SetPasswordHash(ushort.Parse(reader.Value, NumberStyles.HexNumber));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                protection.SetProtectObjects(reader.Value == RecordTableEnumerator.GetString("", key));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                protection.SetProtectScenarios(reader.Value == RecordTableEnumerator.GetString("", key));
        }
        // Returns from the last attribute to the element so Skip passes over the whole element
        // rather than acting on an attribute node.
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadLegacyDrawing(XmlTextReader reader)
    {
        int key = 6;
        m_context.LegacyDrawingId = reader.GetAttribute(RecordTableEnumerator.GetString("", key), m_relationNamespace);
        reader.Skip();
        if (m_context.LegacyDrawingId == null)
            throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", key));
    }

    private void ReadSheetProperties(XmlTextReader reader)
    {
        int key = 19;
        // Overwritten on every call, with null when the attribute is absent; the next attribute is
        // applied only when present.
        m_workbook.Properties.CodeName = reader.GetAttribute(RecordTableEnumerator.GetString("", key));
        string value = reader.GetAttribute(RecordTableEnumerator.GetString("", key));
        if (value != null)
            m_workbook.SetPropertyValue(value);

        // A self-closing element has no children or end tag, so it is skipped instead of entering
        // the read loop.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // For this child, its own children are walked, and one matching grandchild whose
            // attribute has the expected value turns on fit-to-page; every grandchild is skipped
            // after checking.
            if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                    {
                        string option = reader.GetAttribute(RecordTableEnumerator.GetString("", key));
                        if (option != null && option == RecordTableEnumerator.GetString("", key))
                            m_pageSetup.SetFitToPage(true);
                    }
                    reader.Skip();
                }
                // Consumes the child's end tag so the outer loop resumes at the next sibling.
                reader.ReadEndElement();
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                // The loop only advances if ReadColor consumes the element.
                m_workbook.TabColor = RichTextReader.ReadColor(reader, m_links);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadDrawing(XmlTextReader reader)
    {
        int key = 15;
        // The relationship ID is kept in the context, and the drawing path below is derived from
        // it.
        m_context.DrawingId = reader.GetAttribute(RecordTableEnumerator.GetString("", key), m_relationNamespace);
        reader.Skip();
        if (m_context.DrawingId == null)
            throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", key));

        string target = m_context.ResolveTarget(m_context.DrawingId);
        // The resolved target must be non-empty: with a leading '/' the first three characters are
        // dropped, otherwise the first two, and a fixed prefix is added; a shorter target makes
        // Substring throw.
        if (target[0] == '/')
            m_workbook.Properties.DrawingPath = RecordTableEnumerator.GetString("", key) + target.Substring(3);
        else
            m_workbook.Properties.DrawingPath = RecordTableEnumerator.GetString("", key) + target.Substring(2);
    }

    private void ReadHeaderFooter(XmlTextReader reader)
    {
        int key = 1;
        // An empty element leaves the existing header and footer text untouched.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        Cell6 pageSetup = m_pageSetup;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, m_namespace))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                // ReadElementString consumes the element and throws if it holds child elements;
                // the sections map to indexes 0, 1 and 2 (left, center, right).
                string[] sections = SplitHeaderFooter(reader.ReadElementString());
                for (int i = 0; i < 3; i++)
                {
                    // Sections that the text does not supply are null and keep whatever the page
                    // setup already holds.
                    if (sections[i] != null)
                        pageSetup.SetHeader(i, sections[i]);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                string[] sections = SplitHeaderFooter(reader.ReadElementString());
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                        pageSetup.SetFooter(i, sections[i]);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Splits header or footer text into left, center and right sections
    /// </summary>
    private static string[] SplitHeaderFooter(string text)
    {
        string[] sections = new string[3];
        // Text before any section code belongs to the center section, e.g. "Page" yields only
        // sections[1] = "Page".
        int section = 1;
        int start = 0;
        int next = 0;
        for (int i = 0; i < text.Length; i++)
        {
            // A trailing '&' has no code after it and stays part of the text.
            if (text[i] != '&' || i + 1 >= text.Length)
                continue;

            char code = text[i + 1];
            switch (code)
            {
                case 'L':
                case 'l':
                    next = 0;
                    break;
                case 'C':
                case 'c':
                    next = 1;
                    break;
                case 'R':
                case 'r':
                    next = 2;
                    break;
                default:
                    // Any other code, such as "&P", is left inside the section text, since start
                    // is not moved.
                    continue;
            }

            // Trace for "&LLeft&CCenter&RRight": at i=0 nothing precedes, so section becomes 0 and
            // start 2; at i=6 sections[0]="Left"; at i=14 sections[1]="Center"; the tail after
            // start 16 gives sections[2]="Right".
            if (i - start > 0)
                sections[section] = text.Substring(start, i - start);
            // A code repeated for the same section makes the later text replace the earlier one.
            section = next;
            start = i + 2;
        }

        // Stores the text after the last code; a string ending in a code adds nothing.
        if (start < text.Length)
            sections[section] = text.Substring(start);
        return sections;
    }

    private void ReadPageSetup(XmlTextReader reader)
    {
        int key = 13;
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }

        Cell6 pageSetup = m_pageSetup;
        // Defaults are reset only when the element has attributes, so absent attributes fall back
        // to them: fit 1 by 1, one copy, resolution 600, scale 100.
        SetDefaultPageSetup(pageSetup);
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
                continue;

            if (reader.LocalName == RecordTableEnumerator.GetString("", key) && reader.Value == RecordTableEnumerator.GetString("", key))
                pageSetup.SetBlackAndWhite(true);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetPrintOption(ValueFormatter.ParsePageOrder(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key) && reader.Value == RecordTableEnumerator.GetString("", key))
                pageSetup.SetDraft(true);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetPrintOption(ValueFormatter.ParseOrientation(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetFitToWidth(ValueFormatter.ParseInt(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetFitToHeight(ValueFormatter.ParseInt(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetCopies(ValueFormatter.ParseInt(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                TrySetResolution(pageSetup, reader.Value);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                TrySetResolution(pageSetup, reader.Value);
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetPrintOption(ValueFormatter.ParseCellComments(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetPrintOption(ValueFormatter.ParsePrintErrors(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetPaperSize((BorderEdge)ValueFormatter.ParseInt(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                // Scales outside 10 to 400 are ignored, so "5" keeps the default 100.
                int scale = ValueFormatter.ParseInt(reader.Value);
                if (scale >= 10 && scale <= 400)
                    pageSetup.SetScale(scale);
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Any exception from parsing or setting is swallowed, so a bad resolution keeps the 600 set by
    /// SetDefaultPageSetup.
    /// </summary>
    private void TrySetResolution(Cell6 pageSetup, string value)
    {
        try
        {
            pageSetup.SetResolution(ValueFormatter.ParseInt(value));
        }
        catch
        {
        }
    }

    private void SetDefaultPageSetup(Cell6 pageSetup)
    {
        pageSetup.SetBlackAndWhite(false);
        pageSetup.SetPrintOption(AlignmentKind2.Default);
        pageSetup.SetDraft(false);
        pageSetup.SetPrintOption(PrintFlag.Default);
        pageSetup.SetFitToWidth(1);
        pageSetup.SetFitToHeight(1);
        pageSetup.SetCopies(1);
        pageSetup.SetResolution(600);
        pageSetup.SetPrintOption(DataKind.None);
        pageSetup.SetPaperSize(BorderEdge.Default);
        pageSetup.SetScale(100);
    }

    private void ReadPageMargins(XmlTextReader reader)
    {
        int key = 3;
        // Unlike page setup, margins are not reset first: only the attributes present change, the
        // rest keep earlier values.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }

        Cell6 pageSetup = m_pageSetup;
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
                continue;

            if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetLeftMargin(ValueFormatter.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetRightMargin(ValueFormatter.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetTopMargin(ValueFormatter.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetBottomMargin(ValueFormatter.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetHeaderMargin(ValueFormatter.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                pageSetup.SetFooterMargin(ValueFormatter.ParseDouble(reader.Value));
        }
        // Moves back from the last attribute to the element so Skip consumes the element itself.
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Every matching view writes to the same workbook settings, so when several are present the
    /// last one's values win.
    /// </summary>
    private void ReadSheetViews(XmlTextReader reader)
    {
        int key = 13;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, m_namespace))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.GetString("", key))
                ReadSheetView(reader);
            else
                reader.Skip();
        }
        // Consumes the container's end tag so the top-level loop continues with the next sibling.
        reader.ReadEndElement();
    }

    private void ReadSheetView(XmlTextReader reader)
    {
        int key = 5;
        // Set when a zoom or selection attribute is seen; without either, sheet 0 is marked
        // unselected after the attribute loop.
        bool viewStateSet = false;
        // An attribute-free view is skipped without touching selection.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }

        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
                continue;

            if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                m_workbook.SetShowGridLines(ValueFormatter.ParseBool(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                m_workbook.SetShowHeaders(ValueFormatter.ParseBool(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                m_workbook.SetShowZeros(ValueFormatter.ParseBool(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                // Only an exact match with the expected literal gives right-to-left; any other
                // value, including a differently cased one, sets it off.
                m_workbook.SetRightToLeft(reader.Value == RecordTableEnumerator.GetString("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                m_workbook.SetZoom(ValueFormatter.ParseInt(reader.Value));
                viewStateSet = true;
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                string address = reader.Value;
                int row = 0;
                int column = 0;
                // The top-left cell address is split into a row and column, which become the first
                // visible row and column.
                AddressParser.Parse(address, out row, out column);
                m_workbook.SetTopRow(row);
                m_workbook.SetLeftColumn(column);
            }
            else if (reader.LocalName == RecordTableEnumerator.GetString("", key))
            {
                m_workbook.GetSheets().GetItem(0).SetSelected(ValueFormatter.ParseBool(reader.Value));
                viewStateSet = true;
            }
        }
        reader.MoveToElement();
        // A view with a zoom but no selection attribute also counts as set, leaving the selection
        // unchanged.
        if (!viewStateSet)
            m_workbook.GetSheets().GetItem(0).SetSelected(false);
        reader.Skip();
    }

    private void ReadRootElement(XmlTextReader reader)
    {
        int key = 7;
        // Significant whitespace handling keeps insignificant whitespace nodes out of the read
        // loops.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // The namespace is checked before the node type, so an unknown namespace is reported
        // first, with the URI appended to the message.
        if (!ValueFormatter.IsKnownNamespace(namespaceUri))
            throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", key) + namespaceUri);
        if (reader.NodeType != XmlNodeType.Element)
            throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", key));
        if (reader.LocalName != RecordTableEnumerator.GetString("", key))
            throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", key));

        XmlNameTable nameTable = reader.NameTable;
        // Adding to the reader's own name table returns the atomized instance, which the reference
        // comparisons in the read loops depend on.
        m_namespace = nameTable.Add(namespaceUri);
        m_relationNamespace = nameTable.Add(RecordTableEnumerator.GetString("", key));
    }

    #endregion
}
