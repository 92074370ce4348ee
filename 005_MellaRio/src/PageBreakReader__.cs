/*
 * Reads an XML spreadsheet document into an XlsWorkbook. ReadWorkbook checks the document prolog
 * and then hands off to ReadWorkbookContent, which stores the target book in acys and builds a
 * FormulaUtil for it. It then walks the root element's children, sending worksheet, workbook and
 * defined-name elements to their readers and taking the active sheet index and displayed tab from
 * a settings element; formulas are compiled and resolved only after that walk. The style helpers
 * share the acyr map from style id to format index: GetOrAddExtFormat and ApplyStyle fill it,
 * while GetOrAddXfIndex and a parented GetOrAddExtFormat call read from it. A style id must
 * therefore be registered before any lookup by that id.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class PageBreakReader : XlsObject
{
    /// <summary>
    ///     Loads the data from xml reader to xls document.
    /// </summary>
    /// <param name="reader">Xml reader of xls data.</param>
    /// <param name="book">Xls document to which new data should be read.</param>
    public void ReadWorkbook(XmlReader reader, XlsWorkbook book)
    {
        // Both arguments are checked before the reader is touched, so a null argument leaves the
        // reader where it was.
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        if (book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        // Set to true by any mismatch in the prolog; it is thrown once, after both the declaration
        // check and the root check have run.
        bool flag;
        if (reader.EOF)
        {
            flag = true;
        }
        else
        {
            reader.Read();
            flag = (reader.NodeType != XmlNodeType.XmlDeclaration) ||
                   (reader.Name != RecordTableEnumerator.b("", 4));
            // The attribute value is compared only if the attribute exists, so a declaration
            // without it does not set the flag.
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
            {
                flag |= XmlConvert.DecodeName(reader.Value) != RecordTableEnumerator.b("", 4);
            }
        }

        if (reader.EOF)
        {
            flag = true;
        }
        else
        {
            reader.Read();
            // Only a single whitespace node between the declaration and the next node is skipped.
            if (reader.NodeType == XmlNodeType.Whitespace)
            {
                reader.Read();
            }

            // The second node may be the root element itself or a processing instruction whose
            // name and decoded value must both match. Because the checks use ||, a failure from
            // the declaration check is kept.
            if (reader.NodeType == XmlNodeType.Element)
            {
                flag = flag || (reader.LocalName != RecordTableEnumerator.b("", 4));
            }
            else
            {
                flag = flag ||
                       (reader.NodeType != XmlNodeType.ProcessingInstruction) ||
                       (reader.Name != RecordTableEnumerator.b("", 4)) ||
                       (XmlConvert.DecodeName(reader.Value) != RecordTableEnumerator.b("", 4));
            }
        }

        if (flag)
        {
            throw new XmlFormatException(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        }

        // The reader may still be on the processing instruction here; ReadWorkbookContent calls
        // MoveToContent to reach the root element.
        this.ReadWorkbookContent(reader, book);
    }

    private void ReadWorkbookContent(XmlReader reader, XlsWorkbook book)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }

        if (book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }

        // acys must be set before any child is read, because GetOrAddExtFormat creates formats
        // through it.
        this.acys = book;
        // The invariant number format keeps formula parsing independent of the machine's culture
        // settings.
        this.formulaUtil = new FormulaUtil((IWorkbookApplication)this.acys.AppImplementation, this.acys,
                        NumberFormatInfo.InvariantInfo, ',', ';');
        reader.MoveToContent();

        if (reader.LocalName != RecordTableEnumerator.b("", 17))
        {
            throw new XmlFormatException(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        }

        // An empty root element is rejected because it cannot contain a worksheet.
        if (reader.IsEmptyElement)
        {
            throw new XmlFormatException(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        }

        reader.Read();
        // Records whether at least one worksheet element was read.
        bool flag = false;
        this.acyt.Clear();
        // Both values stay 0 when the settings element or its children are absent.
        int activeSheetIdx = 0;
        int displayedTab = 0;

        // Every pass ends with the Skip below, which moves to the next sibling, so the loop stops
        // at the root's end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 17) &&
                reader.NamespaceURI == RecordTableEnumerator.b("", 17))
            {
                reader.MoveToElement();
                // The inner loop's Skip advances one child per pass until the settings element's
                // end tag is reached.
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.LocalName == RecordTableEnumerator.b("", 17) &&
                            reader.NamespaceURI == RecordTableEnumerator.b("", 17))
                        {
                            // Read steps into the child's text, which XmlConvert.ToInt32 parses,
                            // throwing on non-integer text; Skip then moves off that text.
                            reader.Read();
                            activeSheetIdx = XmlConvert.ToInt32(reader.Value);
                            reader.Skip();
                        }

                        if (reader.LocalName == RecordTableEnumerator.b("", 17) &&
                            reader.NamespaceURI == RecordTableEnumerator.b("", 17))
                        {
                            reader.Read();
                            displayedTab = XmlConvert.ToInt32(reader.Value);
                            reader.Skip();
                        }

                        reader.Skip();
                    }
                }
            }

            // These checks are separate ifs, not else-ifs, so each one tests the node the reader
            // is on after the earlier branches have moved it.
            if (reader.LocalName == RecordTableEnumerator.b("", 17) &&
                reader.NamespaceURI == RecordTableEnumerator.b("", 17))
            {
                this.ReadWorksheet(reader, book);
                flag = true;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 17) &&
                reader.NamespaceURI == RecordTableEnumerator.b("", 17))
            {
                this.ReadWorkbookNode(reader, book);
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 17) &&
                reader.NamespaceURI == RecordTableEnumerator.b("", 17))
            {
                this.ReadDefinedNames(reader, book.Names, 0);
            }

            reader.Skip();
        }

        // A document without any worksheet element is rejected.
        if (!flag)
        {
            throw new XmlFormatException(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        }

        // These run after the loop, once every worksheet and defined name has been read, and
        // compilation comes before deferred resolution.
        this.CompileFormulas(book);
        this.ResolveDeferredFormulas(book);
        // The sheet settings are applied last, when the sheets they refer to exist.
        book.ActiveSheetIndex = activeSheetIdx;
        book.DisplayedTab = displayedTab;
    }

    private CellFormat3 GetOrAddExtFormat(CellFormatCollection formats, string styleId, string styleName, string parentId)
    {
        if (styleId == "")
        {
            throw new XmlFormatException(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        }

        // This id is mapped to the workbook's DefaultXFIndex and answered with format 0 instead of
        // a new format.
        if (styleId == RecordTableEnumerator.b("", 18))
        {
            acyr.Add(RecordTableEnumerator.b("", 18), formats.Workbook().DefaultXFIndex);
            return formats.lge(0);
        }

        CellFormat3 format;
        if (parentId != null)
        {
            // The parent style must already be in acyr. The clone takes the parent's index until
            // it is registered.
            int parentIndex = acyr[parentId];
            CellFormat3 parent = formats.lge(parentIndex);
            format = (CellFormat3)parent.lak();
            format.SetIndex(parentIndex);
        }
        else if (styleName != null)
        {
            // A named style without a parent starts as a clone of format 0, with MaxXFCount as its
            // index.
            format = (CellFormat3)formats.lge(0).lak();
            format.SetIndex(format.GetWorkbook().MaxXFCount);
        }
        else
        {
            formats.lge(0);
            format = (CellFormat3)acys.CreateExtFormat(false);
        }

        // A null name, or a name equal to this string, sets the flag to True; any other name sets
        // it to False.
        bool isDefaultName = (styleName == null) || (styleName == RecordTableEnumerator.b("", 18));
        format.SetFormatFlag(isDefaultName ? BooleanOption.FormatFlag.True : BooleanOption.FormatFlag.False);
        return format;
    }

    private void ApplyStyle(XlsWorkbook book, CellFormatCollection formats, CellFormat3 format, string styleId, string styleName)
    {
        if (book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }

        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }

        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }

        if (styleId == RecordTableEnumerator.b("", 17))
        {
            return;
        }

        // RegisterFormat may return a different instance, and that instance's index is the one
        // stored for styleId.
        format = formats.RegisterFormat(format);
        acyr.Add(styleId, format.GetIndex());
        // Only formats whose kzq value is False go on to the named-style handling.
        if (format.kzq() != BooleanOption.FormatFlag.False)
        {
            return;
        }

        XlsStylesCollection innerStyles = book.InnerStyles;
        // If a style with this name exists, its format is copied into the registered one and that
        // style's font is updated; no new style record is created.
        if (innerStyles.efx(styleName))
        {
            XlsStyle existing = (XlsStyle)innerStyles[styleName];
            CellFormat3 existingFormat = formats.lge(existing.Index);
            format.CopyFrom(existingFormat);
            AddtionalFormatWrapper wrapper = (AddtionalFormatWrapper)innerStyles[styleName];
            wrapper.UpdateFont();
            return;
        }

        // Otherwise a new Style record carrying the format index and the name is built and added
        // to the workbook's styles.
        StyleRecord3 styleRecord = (StyleRecord3)BiffRecordFactory.CreateRecord(TBIFFRecord.Style);
        styleRecord.nqx((ushort)format.GetIndex());
        styleRecord.nqx(styleName);
        XlsStyle item = AppImplementation.vbn(book, styleRecord);
        innerStyles.Add(item);
    }

    private Color ParseColor(string value)
    {
        // An empty string also raises ArgumentNullException, not only null.
        if (value == null || value.Length == 0)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        // Values without the separator are treated as color names; with it, the text after the
        // separator's first character is parsed as hexadecimal, so a separator at index 0 followed
        // by FF0000 gives 16711680.
        int num = value.IndexOf(RecordTableEnumerator.b("", 14));
        if (num == -1)
        {
            return Color.FromName(value);
        }

        value = value.Substring(num + 1);
        // int.Parse throws FormatException when the remaining text is not valid hexadecimal.
        int num2 = int.Parse(value, NumberStyles.HexNumber);
        return ColorConstants.fav(num2);
    }

    /// <summary>
    ///     Applies superscript or subscript effect to <paramref name="font">IFont</paramref> if <paramref name="position" />
    ///     argument value is superscript or subscript.
    /// </summary>
    /// <param name="font">Font that where superscript or subscript effect is applied.</param>
    /// <param name="position">String that defines the superscript or subscript effect.</param>
    private IFont ApplyFontScript(IFont font, string position)
    {
        if (font == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        // The font is changed in place, and the same instance is returned; a position matching
        // neither string leaves it unchanged.
        if (position == RecordTableEnumerator.b("", 7))
        {
            font.IsSubscript = true;
        }

        if (position == RecordTableEnumerator.b("", 7))
        {
            font.IsSuperscript = true;
        }

        return font;
    }

    /// <summary>
    ///     Retrives the DataType of a cell and a proper set cell value function then applies the apropriate value to the
    ///     specified cell.
    /// </summary>
    /// <param name="dataType">Data type of cell.</param>
    /// <param name="value">Cell value.</param>
    /// <param name="record">Cell records of XLS worksheet.</param>
    /// <param name="row">Row index.</param>
    /// <param name="col">Column index.</param>
    /// <param name="xf">XF record.</param>
    /// <param name="sharedString">SST string.</param>
    private void SetCellValue(XmlSerializationCellType dataType, string value, XlsCellRecordCollection record, int row, int col, int xf,
                      CellFormat7 sharedString)
    {
        // Empty values return before record is checked, so a null record with an empty value
        // raises no error.
        if (value == null || value.Length == 0)
        {
            return;
        }

        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }

        switch (dataType)
        {
            case XmlSerializationCellType.Number:
                // XmlConvert reads the XML number format, independent of the current culture.
                record.SetNumberValue(row, col, XmlConvert.ToDouble(value), xf);
                return;

            case XmlSerializationCellType.DateTime:
                // Unspecified mode applies no time-zone conversion. The date is then stored as a
                // number through UtilityMethods.bur with the given xf.
                DateTime dateTime = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified);
                double num = UtilityMethods.bur(dateTime);
                record.SetNumberValue(row, col, num, xf);
                return;

            case XmlSerializationCellType.Boolean:
                record.SetBooleanValue(row, col, XmlConvert.ToBoolean(value), xf);
                return;

            case XmlSerializationCellType.Error:
                // Error cells keep the raw text as their error value.
                record.SetErrorValue(row, col, value, xf);
                return;

            default:
                // String and any other type go here; value is not passed, so the cell content
                // comes from sharedString.
                record.ere(row, col, xf, sharedString);
                return;
        }
    }

    private int GetOrAddXfIndex(XlsWorksheet sheet, string styleId)
    {
        if (styleId == null || styleId.Length == 0)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }

        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }

        CellFormatCollection formats = sheet.ParentWorkbook.InnerExtFormats;
        // styleId must already be in acyr. The index of the format returned by lag replaces the
        // stored one, so the next call for this id starts from that format.
        CellFormat3 format = formats.lge(acyr[styleId]);
        format = format.lag();
        int index = format.GetIndex();
        acyr[styleId] = index;
        return index;
    }
}
