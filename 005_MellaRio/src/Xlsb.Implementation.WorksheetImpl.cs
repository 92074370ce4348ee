/*
 * Reads worksheet page layout and view settings from an XML stream into an XlsWorksheet. The
 * margin, page setup and header/footer readers take optional attributes of the element the reader
 * is on and write them into the sheet's page setup, leaving a setting unchanged when its attribute
 * is absent. ReadSheetViews walks child elements and hands each matching one to ReadSelections,
 * which builds one selection record from its children and appends it to the sheet's Selections.
 * Every method throws ArgumentNullException for a null reader or sheet, and malformed text
 * surfaces as an XmlConvert or Enum.Parse exception.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

internal partial class WorksheetReader3 : XlsObject
{
    #region Methods

    #region Read

    /// <summary>
    /// Page Margins.
    /// </summary>
    /// <param name="reader">Xml Stream.</param>
    /// <param name="sheet">Worksheet.</param>
    private void ReadMargins(XmlReader reader, XlsWorksheet sheet)
    {
        XlsPageSetup paper;

        // Read data
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        // The cast needs the concrete XlsPageSetup and throws InvalidCastException if PageSetup is
        // another IPageSetup implementation.
        paper = (XlsPageSetup)sheet.PageSetup;

        // MoveToAttribute searches all attributes of the current element even while positioned on
        // an earlier one, so these four lookups work in any order and any subset may be present.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
            paper.RightMargin = XmlConvert.ToDouble(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
            paper.LeftMargin = XmlConvert.ToDouble(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
            paper.BottomMargin = XmlConvert.ToDouble(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
            paper.TopMargin = XmlConvert.ToDouble(reader.Value);
    }

    /// <summary>
    /// Page Setup Options.
    /// </summary>
    /// <param name="reader">Xml Stream.</param>
    /// <param name="sheet">Worksheet.</param>
    private void ReadPageSetup2(XmlReader reader, XlsWorksheet sheet)
    {
        IPageSetup paper;

        // Read data
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        paper = sheet.PageSetup;
        // Portrait is set before parsing so that an element without an orientation attribute
        // yields portrait rather than keeping an earlier value.
        paper.Orientation = PageOrientationType.Portrait;

        // An explicit first page number turns automatic numbering off, so both properties change
        // together.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10)))
        {
            paper.AutoFirstPageNumber = false;
            paper.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
        }

        // Parsing ignores case, so "landscape" and "Landscape" both match; an unknown name throws
        // ArgumentException.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10)))
            paper.Orientation = (PageOrientationType)Enum.Parse(typeof(PageOrientationType), reader.Value, true);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10)))
            paper.CenterHorizontally = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10)))
            paper.CenterVertically = XmlConvert.ToBoolean(reader.Value);
    }

    /// <summary>
    /// Page Setup Header/Footer.
    /// </summary>
    /// <param name="reader">Xml Stream.</param>
    /// <param name="sheet">Worksheet.</param>
    private void ReadHeaderFooter(XmlReader reader, XlsWorksheet sheet)
    {
        string localName;
        XlsPageSetup paper;

        // Read data
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

        // The element name is captured before any MoveToAttribute call, because LocalName then
        // reports the attribute instead.
        localName = reader.LocalName;
        paper = (XlsPageSetup)sheet.PageSetup;

        // The element name picks the branch; only one branch runs, setting either the footer
        // margin and text or the header margin and text.
        if (localName == RecordTableEnumerator.b("", 12))
        {
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
                paper.FooterMarginInch = XmlConvert.ToDouble(reader.Value);

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
                paper.FullFooterString = reader.Value;
        }

        else if (localName == RecordTableEnumerator.b("", 12))
        {
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
                paper.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);

            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
                paper.FullHeaderString = reader.Value;
        }
    }

    /// <summary>
    /// Sheet Selection.
    /// </summary>
    /// <param name="reader">Xml Stream.</param>
    /// <param name="sheet">Worksheet.</param>
    private void ReadSelections(XmlReader reader, XlsWorksheet sheet)
    {
        SelectionRecord selection;
        SelectionRange[] selectedRangeCollection;

        // Read data
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

        // Returns from any attribute to the element itself; IsEmptyElement is only meaningful on
        // the element node.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        // Steps into the first child, so the loop below sees children until the element's own end
        // tag.
        reader.Read();
        // One record is filled across all child elements, so a repeated child overwrites the value
        // set by an earlier one.
        selection = (SelectionRecord)RecordFactory2.npt(TBIFFRecord.Selection);

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Each matched child is read as: step to its text, convert, then Skip past it, so the
            // next check sees the following sibling.
            if (reader.LocalName == RecordTableEnumerator.b("", 7) && reader.NamespaceURI == RecordTableEnumerator.b("", 7))
            {
                reader.Read();
                selection.azwc(XmlConvert.ToByte(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 7) && reader.NamespaceURI == RecordTableEnumerator.b("", 7))
            {
                reader.Read();
                selection.azwf(XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 7) && reader.NamespaceURI == RecordTableEnumerator.b("", 7))
            {
                reader.Read();
                selection.azwe(XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }

            // Moves one more node forward on every pass whether or not a child matched.
            reader.Skip();
        }

        // Exactly one range is built, a single cell whose start and end row and column are the
        // same values.
        selectedRangeCollection = new SelectionRange[1];

        // The column values are narrowed to byte, so any value above 255 loses its high bits.
        selectedRangeCollection[0] = new SelectionRange(selection.azwd(), selection.azwd(), (byte)selection.azwf(), (byte)selection.azwf());

        // The range is attached only after all children are read, since it depends on values set
        // in the loop.
        selection.azwc(selectedRangeCollection);
        sheet.Selections.Add(selection);
    }

    /// <summary>
    /// Sheet Views.
    /// </summary>
    /// <param name="reader">Xml Reader.</param>
    /// <param name="sheet">Worksheet.</param>
    private void ReadSheetViews(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        // Same positioning rule as in ReadSelections: the reader may still sit on an attribute.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 0) && reader.NamespaceURI == RecordTableEnumerator.b("", 0))
            {
                // ReadSelections leaves the reader on the matched child's end tag, or on the child
                // itself when it is empty.
                ReadSelections(reader, sheet);
            }

            // Moves past the current child, or past the end tag ReadSelections stopped on, so the
            // loop ends at this element's end tag.
            reader.Skip();
        }
    }

    #endregion

    #endregion
}
