/*
 * Reads an XML-serialized workbook into an XlsWorkbook. ReadDocument checks the document prologue
 * and then passes the reader to ReadWorkbookViews, which walks the root element's children. That
 * walk records the active sheet and displayed tab, hands sheets, workbook parts and named ranges
 * to other readers, and finally applies defined names and resolves pending formulas.
 * ResolveStyleXf and ReadStyle build and intern formats for named styles, and share
 * styleIndexByName so that a parent style must be registered before a child names it. ParseColor,
 * ApplyFontVerticalAlign and SetCellValue turn serialized text into colors, font flags and typed
 * cell values.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

partial class WorksheetReader3 : XlsObject {

    /// <summary>
    /// Each prologue check only sets invalid instead of throwing, so every mismatch ends in the
    /// same single StyleDataException, and an empty reader counts as invalid.
    /// </summary>
    public void ReadDocument(XmlReader reader, XlsWorkbook spreadsheet) {
        bool invalid;

        if (reader == null)
            throw new ArgumentNullException("reader");

        if (spreadsheet == null)
            throw new ArgumentNullException("");

        invalid = false;
        if (!reader.EOF) {
            reader.Read();
            // The first node must be an XML declaration with the expected name, and the decoded
            // value of the named attribute, if present, must also match.
            invalid = reader.NodeType != XmlNodeType.XmlDeclaration || reader.Name != "";
            if (reader.MoveToAttribute(""))
                invalid |= XmlConvert.DecodeName(reader.Value) != "";
        } else
            invalid = true;

        if (!reader.EOF) {
            reader.Read();
            // At most one whitespace node is skipped before the second node is examined.
            if (reader.NodeType == XmlNodeType.Whitespace)
                reader.Read();

            if (reader.NodeType == XmlNodeType.Element)
                invalid = invalid || reader.LocalName != "";
            else {
                // The || chain short-circuits, so once the document is invalid the later name and
                // value checks are not evaluated.
                invalid = invalid || reader.NodeType != XmlNodeType.ProcessingInstruction;
                invalid = invalid || reader.Name != "";
                invalid = invalid || XmlConvert.DecodeName(reader.Value) != "";
            }
        } else
            invalid = true;

        // This throws before any workbook field is touched, so a rejected document leaves the
        // reader's state unchanged.
        if (invalid)
            throw new StyleDataException("", "");

        // The reader is left on the root element or processing instruction, and ReadWorkbookViews
        // calls MoveToContent to reach the root element.
        ReadWorkbookViews(reader, spreadsheet);
    }

    void ReadWorkbookViews(XmlReader reader, XlsWorkbook spreadsheet) {
        bool read;
        int index = 0, displayedTab = 0;

        if (reader == null)
            throw new ArgumentNullException("");

        if (spreadsheet == null)
            throw new ArgumentNullException("");

        workbook = spreadsheet;
        // The formula helper is built with invariant number formatting and the ',' and ';'
        // separator characters, so parsing does not depend on the current culture.
        acya = new FormulaUtil((CollectionOwner)workbook.AppImplementation, workbook, System.Globalization.NumberFormatInfo.InvariantInfo, ',', ';');
        reader.MoveToContent();

        if (reader.LocalName != "" || reader.IsEmptyElement)
            throw new StyleDataException("", "");

        reader.Read();
        read = false;
        // Clearing prevents defined-name formulas from an earlier read reaching ApplyDefinedNames.
        definedNameFormulas.Clear();

        // Every pass ends with Skip, which steps past the current child, so the loop stops at the
        // root's end element.
        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.LocalName == "" && reader.NamespaceURI == "") {
                reader.MoveToElement();
                if (!reader.IsEmptyElement) {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement) {
                        if (reader.LocalName == "activeSheet" && reader.NamespaceURI == "") {
                            reader.Read();
                            // Read moves onto the text node, which is parsed as an integer; for
                            // example, a value of 2 makes sheet index 2 active, and both values
                            // stay 0 when absent.
                            index = XmlConvert.ToInt32(reader.Value);
                            reader.Skip();
                        }
                        if (reader.LocalName == "displayedTab" && reader.NamespaceURI == "") {
                            reader.Read();
                            displayedTab = XmlConvert.ToInt32(reader.Value);
                            reader.Skip();
                        }
                        // After a value is read, this Skip passes the element's end tag; for any
                        // other child it skips the whole element.
                        reader.Skip();
                    }
                }
            }

            if (reader.LocalName == "sheets" && reader.NamespaceURI == "") {
                ReadWorksheets(reader, spreadsheet);
                // A document with no sheets element is rejected after the loop.
                read = true;
            }

            if (reader.LocalName == "" && reader.NamespaceURI == "")
                ReadWorkbookPart(reader, spreadsheet);

            if (reader.LocalName == "namedRanges" && reader.NamespaceURI == "")
                ReadAutoFilter(reader, spreadsheet.Names, 0);

            reader.Skip();
        }

        if (!read)
            throw new StyleDataException("", "");

        // Names and formulas are resolved only after all children are read, so they can refer to
        // sheets declared later; the active sheet and tab are set once the sheets exist.
        ApplyDefinedNames(spreadsheet);
        ResolvePendingFormulas(spreadsheet);
        spreadsheet.ActiveSheetIndex = index;
        spreadsheet.DisplayedTab = displayedTab;
    }

    private XfRecord ResolveStyleXf(XfCollection xfs, string name, string builtInName, string parentName) {
        XfRecord extFormat;
        int parentIndex;
        XfRecord parentStyle;

        if (name == "")
            throw new StyleDataException("", "");

        if (name == "") {
            styleIndexByName.Add("", xfs.Workbook().DefaultXFIndex);
            return xfs.GetItem(0);
        }

        // A parent's index comes from styleIndexByName, so ReadStyle must already have registered
        // that parent.
        if (parentName != null) {
            parentIndex = styleIndexByName[parentName];
            parentStyle = xfs.GetItem(parentIndex);
            extFormat = (XfRecord)parentStyle.Clone();
            extFormat.SetParentIndex(parentIndex);
        } else if (builtInName != null) {
            extFormat = (XfRecord)xfs.GetItem(0).Clone();
            // A built-in style clones format 0 and uses MaxXFCount as its parent index instead of
            // a real format.
            extFormat.SetParentIndex(extFormat.GetWorkbook().MaxXFCount);
        } else {
            xfs.GetItem(0);
            extFormat = (XfRecord)workbook.CreateExtFormat(false);
        }

        // Only formats created with a built-in name are in Style mode, and ReadStyle uses this to
        // decide whether to register a style.
        extFormat.SetApplyMode(builtInName == null || builtInName == "" ? CellFormat3.ApplyMode.Cell : CellFormat3.ApplyMode.Style);

        return extFormat;
    }

    private void ReadStyle(XlsWorkbook spreadsheet, XfCollection xfs, XfRecord extFormat, string name, string styleName) {
        XlsStylesCollection styles;
        XlsStyle style;
        XfRecord parentStyle;
        StyleRecord record;

        if (spreadsheet == null)
            throw new ArgumentNullException("");

        if (extFormat == null)
            throw new ArgumentNullException("");

        if (xfs == null)
            throw new ArgumentNullException("");

        if (name == "")
            return;

        // The index stored in styleIndexByName is taken from the record that Intern returns, and
        // later lookups of this name rely on it.
        extFormat = xfs.Intern(extFormat);
        styleIndexByName.Add(name, extFormat.GetIndex());

        if (extFormat.GetApplyMode() != CellFormat3.ApplyMode.Style)
            return;

        styles = spreadsheet.InnerStyles;
        // If the style already exists, the format is linked to that style's format and the style's
        // font is refreshed; otherwise a new Style record pointing at this format's index is
        // created and added.
        if (styles.Contains(styleName)) {
            style = (XlsStyle)styles[styleName];
            parentStyle = xfs.GetItem(style.Index);

            extFormat.SetParentXf(parentStyle);
            ((AddtionalFormatWrapper)styles[styleName]).UpdateFont();
        } else {
            record = (StyleRecord)RecordFactory2.GetRecord(TBIFFRecord.Style);
            record.SetParentIndex((ushort)extFormat.GetIndex());
            record.SetStyleName(styleName);

            style = AppImplementation.CreateStyle(spreadsheet, record);
            styles.Add(style);
        }
    }

    private Color ParseColor(string styleCellSerializableColor) {
        if (styleCellSerializableColor == null || styleCellSerializableColor.Length == 0)
            throw new ArgumentNullException("");

        // When the separator is present, the text after it is parsed as a hexadecimal ARGB value;
        // for example, "FF0000FF" gives opaque blue. Otherwise the text is treated as a color
        // name.
        var index = styleCellSerializableColor.IndexOf("");
        if (index != -1) {
            styleCellSerializableColor = styleCellSerializableColor.Substring(index + 1);
            var argb = Int32.Parse(styleCellSerializableColor, System.Globalization.NumberStyles.HexNumber);
            return DefaultColors.FromArgb(argb);
        } else
            return Color.FromName(styleCellSerializableColor);
    }

    private IFont ApplyFontVerticalAlign(IFont font, string vertAlign) {
        if (font == null)
            throw new ArgumentNullException("");

        // Only these two values set a flag, and existing subscript or superscript flags are never
        // cleared.
        if (vertAlign == "subscript") {
            font.IsSubscript = true;
            return font;
        }
        if (vertAlign == "superscript") {
            font.IsSuperscript = true;
            return font;
        }
        return font;
    }

    private void SetCellValue(XmlSerializationCellType valueType, string value, XlsCellRecordCollection rows, int row, int column, int xfIndex, CellAttributes cellAttributes) {
        // Empty values are dropped before rows is checked, so a null rows with no value does not
        // throw.
        if (value == null || value.Length == 0)
            return;

        if (rows == null)
            throw new ArgumentNullException("");

        switch (valueType) {
            case XmlSerializationCellType.Number:
                rows.SetNumberValue(row, column, XmlConvert.ToDouble(value), xfIndex);
                break;
            case XmlSerializationCellType.DateTime:
                // Dates are stored as numbers converted by DateTimeToNumber, and the Unspecified
                // mode keeps the time free of time-zone adjustment.
                var dateTime = XmlConvert.ToDateTime(value, System.Xml.XmlDateTimeSerializationMode.Unspecified);
                var doubleData = UtilityMethods.DateTimeToNumber(dateTime);
                rows.SetNumberValue(row, column, doubleData, xfIndex);
                break;
            case XmlSerializationCellType.Boolean:
                rows.SetBooleanValue(row, column, XmlConvert.ToBoolean(value), xfIndex);
                break;
            case XmlSerializationCellType.Error:
                rows.SetErrorValue(row, column, value, xfIndex);
                break;
            case XmlSerializationCellType.String:
            default:
                // String and unrecognized types are written through SetOrAddStringValue, which
                // receives the cell attributes but not value.
                rows.SetOrAddStringValue(row, column, xfIndex, cellAttributes);
                break;
        }
    }
}
