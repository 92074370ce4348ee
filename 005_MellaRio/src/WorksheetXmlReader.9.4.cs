/*
 * Reads an XML spreadsheet document into an XlsWorkbook, and turns its style, color, font and cell
 * text into workbook objects. ReadWorkbook2 checks the document prolog and then hands the reader
 * to ReadWorkbookContent. ReadWorkbookContent walks the root element's children, sends them to
 * ReadWorksheet, ReadWorkbook and ReadNamedRanges, and then compiles formulas and applies pending
 * cells. The style helpers share the nameIndexes map from style id to extended-format index:
 * ReadNamedStyle registers a format built by GetOrAddExtFormat and records its index, and
 * GetXfIndex later looks that index up and rebinds it. GetOrAddExtFormat's last branch uses the
 * workbook field, which ReadWorkbookContent sets.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader : XlsObject
{
    /// <summary>
    /// Checks the prolog before reading any content. The first node must be an XML declaration with
    /// the expected name, and the checked attribute must have the expected decoded value when it is
    /// present. After one optional whitespace node, the next node must be either the expected root
    /// element or the expected processing instruction. All failures go into one flag, so a single
    /// XmlReadException reports any mix of problems.
    /// </summary>
    public void ReadWorkbook2(XmlReader reader, XlsWorkbook workbook)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6));

        bool invalid = false;
        // A reader already at its end is marked invalid instead of being read.
        if (reader.EOF)
        {
            invalid = true;
        }
        else
        {
            reader.Read();
            invalid = !(reader.NodeType == XmlNodeType.XmlDeclaration);
            // Each check ORs into the flag, so a failure found earlier is never cleared by a later
            // check that passes.
            invalid = invalid || !(reader.Name == RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6));
            // A missing attribute is not a failure; only a value that is present is compared.
            if (reader.MoveToAttribute(RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6)))
                invalid |= !(XmlConvert.DecodeName(reader.Value) == RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6));
        }

        if (reader.EOF)
        {
            invalid = true;
        }
        else
        {
            reader.Read();
            // Only one whitespace node is skipped. Any other node here, such as a comment, goes to
            // the processing-instruction branch and must pass its checks.
            if (reader.NodeType == XmlNodeType.Whitespace)
                reader.Read();
            // When the root element follows the declaration directly, no processing instruction is
            // needed.
            if (reader.NodeType == XmlNodeType.Element)
            {
                invalid = invalid || reader.LocalName != RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6);
            }
            else
            {
                invalid = invalid || !(reader.NodeType == XmlNodeType.ProcessingInstruction);
                invalid = invalid || !(reader.Name == RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6));
                invalid = invalid || !(XmlConvert.DecodeName(reader.Value) == RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6));
            }
        }

        if (invalid)
            throw new XmlReadException(RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6), RecordTableEnumerator.b(new byte[] {195, 172, 71, 97, 185, 245, 167, 238, 12, 205, 78, 127}, 6));

        // The reader may still be on the processing instruction; ReadWorkbookContent moves it on
        // to the root itself.
        ReadWorkbookContent(reader, workbook);
    }

    /// <summary>
    /// Requires a non-empty root element with the expected name. It reads each child, records the
    /// active sheet index and displayed tab from an options element, and throws when no worksheet
    /// child was found.
    /// </summary>
    private void ReadWorkbookContent(XmlReader reader, XlsWorkbook workbook)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10));
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10));

        this.workbook = workbook;
        // The formula helper gets the invariant number format and the ',' and ';' characters, so
        // formula text is read the same way whatever the current culture is.
        formulaUtil = new FormulaUtil(this.workbook.AppImplementation, this.workbook, NumberFormatInfo.InvariantInfo, ',', ';');
        // MoveToContent skips the declaration, processing instructions and whitespace to reach the
        // root element.
        reader.MoveToContent();

        if (reader.LocalName != RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10))
            throw new XmlReadException(RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10), RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10));
        if (reader.IsEmptyElement)
            throw new XmlReadException(RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10), RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10));

        reader.Read();
        bool hasWorksheet = false;
        // Clearing collectedNames keeps names from an earlier read on this instance out of this
        // workbook.
        collectedNames.Clear();
        // Both values stay 0 if the options element or its children are absent.
        int activeSheetIndex = 0;
        int displayedTab = 0;

        // Each branch must leave the reader where the trailing Skip moves it to the next sibling;
        // the loop ends at the root's end element.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10)
                && reader.NamespaceURI == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10))
            {
                // MoveToElement returns from any attribute node, so IsEmptyElement tests the
                // element itself.
                reader.MoveToElement();
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.LocalName == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10)
                            && reader.NamespaceURI == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10))
                        {
                            // Read steps into the child to its text node, and XmlConvert.ToInt32
                            // parses it. Text that is not an integer throws FormatException, and
                            // an empty child gives the reader's next node instead of its text.
                            reader.Read();
                            activeSheetIndex = XmlConvert.ToInt32(reader.Value);
                            reader.Skip();
                        }
                        if (reader.LocalName == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10)
                            && reader.NamespaceURI == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10))
                        {
                            reader.Read();
                            displayedTab = XmlConvert.ToInt32(reader.Value);
                            reader.Skip();
                        }
                        reader.Skip();
                    }
                }
            }
            if (reader.LocalName == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10)
                && reader.NamespaceURI == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10))
            {
                // Finding one worksheet child is enough to pass the check after the loop.
                ReadWorksheet(reader, workbook);
                hasWorksheet = true;
            }
            if (reader.LocalName == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10)
                && reader.NamespaceURI == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10))
            {
                ReadWorkbook(reader, workbook);
            }
            if (reader.LocalName == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10)
                && reader.NamespaceURI == RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10))
            {
                ReadNamedRanges(reader, workbook.Names, 0);
            }
            // Moves past the current child, or past the node a branch left the reader on.
            reader.Skip();
        }

        if (!hasWorksheet)
            throw new XmlReadException(RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10), RecordTableEnumerator.b(new byte[] {38, 110, 124, 4, 96, 49, 228, 146, 115, 85, 169, 92}, 10));

        // These steps run only after every child is read, so all sheets and named ranges from the
        // document exist by then.
        CompileFormulas(workbook);
        ApplyPendingCells(workbook);
        // The sheet index and tab are applied last, once the sheets they refer to have been read.
        workbook.ActiveSheetIndex = activeSheetIndex;
        workbook.DisplayedTab = displayedTab;
    }

    /// <summary>
    /// Builds the format for one style id. The special id maps to the default XF index and returns
    /// format 0 without cloning. With a parent id, the parent's format is cloned and given the
    /// parent's index; the parent must already be in nameIndexes. With only a style name, format 0
    /// is cloned and given MaxXFCount. With neither, the workbook creates a fresh format. An empty
    /// id throws.
    /// </summary>
    private CellFormat4 GetOrAddExtFormat(ExtendedFormatCollection formats, string styleId, string styleName, string parentId)
    {
        if (styleId == "")
            throw new XmlReadException(RecordTableEnumerator.b(new byte[] {81, 169, 253, 228, 186, 233, 63, 161, 142}, 9), RecordTableEnumerator.b(new byte[] {81, 169, 253, 228, 186, 233, 63, 161, 142}, 9));

        if (styleId == RecordTableEnumerator.b(new byte[] {81, 169, 253, 228, 186, 233, 63, 161, 142}, 9))
        {
            nameIndexes.Add(RecordTableEnumerator.b(new byte[] {81, 169, 253, 228, 186, 233, 63, 161, 142}, 9), formats.Workbook().DefaultXFIndex);
            return formats.leu(0);
        }

        CellFormat4 format;
        if (parentId != null)
        {
            int index = nameIndexes[parentId];
            CellFormat4 parent = formats.leu(index);
            format = (CellFormat4)parent.CloneObject();
            format.__n4b227777d4dd1fc61c6f884f(index);
        }
        else if (styleName != null)
        {
            format = (CellFormat4)formats.leu(0).CloneObject();
            format.__n4b227777d4dd1fc61c6f884f(format.__nf369cb89fc627e668987007d().MaxXFCount);
        }
        else
        {
            formats.leu(0);
            format = (CellFormat4)workbook.CreateExtFormat(false);
        }

        // Named styles, except the one with the special name, get Style apply mode; unnamed
        // formats get Cell mode.
        format.__n5feceb66ffc86f38d952786c(styleName != null && styleName != RecordTableEnumerator.b(new byte[] {81, 169, 253, 228, 186, 233, 63, 161, 142}, 9) ? CellFormat3.ApplyMode.Style : CellFormat3.ApplyMode.Cell);
        return format;
    }

    /// <summary>
    /// Returns without doing anything for the special style id. Otherwise it registers the format,
    /// maps styleId to the registered index, and links the format to a style only when its fill
    /// pattern is 0. An existing style with this name is reused and its font updated; if there is
    /// none, a new Style record is built and added.
    /// </summary>
    private void ReadNamedStyle(XlsWorkbook book, ExtendedFormatCollection formats, CellFormat4 format, string styleId, string styleName)
    {
        if (book == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {81, 169, 253, 228, 186, 233, 63, 161, 142}, 0));
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {81, 169, 253, 228, 186, 233, 63, 161, 142}, 0));
        if (formats == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {81, 169, 253, 228, 186, 233, 63, 161, 142}, 0));

        if (!(styleId != RecordTableEnumerator.b(new byte[] {81, 169, 253, 228, 186, 233, 63, 161, 142}, 0)))
            return;

        // Register's return value replaces the argument, and the index stored below is taken from
        // the returned format.
        format = formats.Register(format);
        nameIndexes.Add(styleId, format.__n3e1e967e9b793e908f8eae83());

        if ((int)format.GetFillPattern() != 0)
            return;

        XlsStylesCollection stls = book.InnerStyles;
        if (stls.eex(styleName))
        {
            XlsStyle stl = (XlsStyle)stls[styleName];
            CellFormat4 extXf = formats.leu(stl.Index);
            format.__n4e07408562bedb8b60ce05c1(extXf);
            AddtionalFormatWrapper styleWrapper = (AddtionalFormatWrapper)stls[styleName];
            styleWrapper.UpdateFont();
            return;
        }

        StyleRecord2 styleRecord = (StyleRecord2)RecordFactory.npe(TBIFFRecord.Style);
        // The index is cast to ushort, so an index above 65535 wraps.
        styleRecord.npn((ushort)format.__n3e1e967e9b793e908f8eae83());
        styleRecord.npn(styleName);
        XlsStyle srt = AppImplementation.vab(book, styleRecord);
        stls.Add(srt);
    }

    /// <summary>
    /// If the text has no prefix, it is treated as a color name. Otherwise everything after the
    /// first prefix character is parsed as hexadecimal. For example, with the prefix at index 0
    /// followed by FF0000, rgb is 0xFF0000 = 16711680. Text that is not hex throws FormatException.
    /// </summary>
    private System.Drawing.Color ParseColor(string colorText)
    {
        if (colorText == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {226, 41, 88, 40, 3, 222, 1, 205, 211, 185, 2}, 3));
        if (colorText.Length == 0)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {226, 41, 88, 40, 3, 222, 1, 205, 211, 185, 2}, 3));

        int prefixIndex = colorText.IndexOf(RecordTableEnumerator.b(new byte[] {226, 41, 88, 40, 3, 222, 1, 205, 211, 185, 2}, 3));
        if (prefixIndex == -1)
            return System.Drawing.Color.FromName(colorText);

        colorText = colorText.Substring(prefixIndex + 1);
        int rgb = int.Parse(colorText, NumberStyles.HexNumber);
        return ColorConverter.ezl(rgb);
    }

    /// <summary>
    /// Sets subscript or superscript when verticalAlign matches the checked value. Any other value,
    /// including null, leaves the font unchanged, and the same font is returned.
    /// </summary>
    private IFont ApplyFontVertAlign(IFont font, string verticalAlign)
    {
        if (font == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {114, 206, 197, 102, 193, 19, 246, 176, 173, 44, 192, 70}, 7));

        if (verticalAlign == RecordTableEnumerator.b(new byte[] {114, 206, 197, 102, 193, 19, 246, 176, 173, 44, 192, 70}, 7))
            font.IsSubscript = true;
        if (verticalAlign == RecordTableEnumerator.b(new byte[] {114, 206, 197, 102, 193, 19, 246, 176, 173, 44, 192, 70}, 7))
            font.IsSuperscript = true;
        return font;
    }

    /// <summary>
    /// Writes one cell by its type. A null or empty value writes nothing, so no cell record is
    /// created. String and any unlisted type go to cells.epz, which is not passed the value.
    /// </summary>
    private void SetCellValue(XmlSerializationCellType cellType, string value, XlsCellRecordCollection cells, int rowIndex, int columnIndex, int cellXfIndex, CellOptions options)
    {
        if (value == null)
            return;
        if (value.Length == 0)
            return;
        if (cells == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {193, 151, 3, 116, 197, 102, 70, 64, 179, 216, 39, 92, 25, 243, 42, 111}, 15));

        switch (cellType)
        {
            case XmlSerializationCellType.Number:
                cells.SetNumberValue(rowIndex, columnIndex, XmlConvert.ToDouble(value), cellXfIndex);
                return;
            case XmlSerializationCellType.DateTime:
                // With Unspecified, the parsed DateTime has no time-zone Kind; UtilityMethods.buq
                // turns it into the number stored in the cell.
                DateTime dt = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified);
                double l = UtilityMethods.buq(dt);
                cells.SetNumberValue(rowIndex, columnIndex, l, cellXfIndex);
                return;
            case XmlSerializationCellType.Boolean:
                // XmlConvert.ToBoolean accepts only true, false, 1 and 0, surrounded by optional
                // whitespace.
                cells.SetBooleanValue(rowIndex, columnIndex, XmlConvert.ToBoolean(value), cellXfIndex);
                return;
            case XmlSerializationCellType.Error:
                cells.SetErrorValue(rowIndex, columnIndex, value, cellXfIndex);
                return;
            case XmlSerializationCellType.String:
            default:
                cells.epz(rowIndex, columnIndex, cellXfIndex, options);
                return;
        }
    }

    /// <summary>
    /// Looks up the format mapped to styleId, copies it, and rebinds styleId to the copy's index.
    /// Each call for the same id therefore copies the format made by the previous call and returns
    /// a new index.
    /// </summary>
    private int GetXfIndex(XlsWorksheet sheet, string styleId)
    {
        if (styleId == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {226, 227, 213, 139, 255, 119, 113, 99, 219, 174, 124, 100, 197, 38}, 14));
        if (styleId.Length == 0)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {226, 227, 213, 139, 255, 119, 113, 99, 219, 174, 124, 100, 197, 38}, 14));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(new byte[] {226, 227, 213, 139, 255, 119, 113, 99, 219, 174, 124, 100, 197, 38}, 14));

        ExtendedFormatCollection xfs = sheet.ParentWorkbook.InnerExtFormats;
        CellFormat4 xf = xfs.leu(nameIndexes[styleId]);
        xf = xf.CopyFormat();
        int newValue = xf.__n3e1e967e9b793e908f8eae83();
        nameIndexes[styleId] = newValue;
        return newValue;
    }
}
