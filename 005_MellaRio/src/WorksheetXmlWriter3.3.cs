/*
 * Writes the cell-level XML for a worksheet row, plus helpers for autofilter conditions and the
 * loop over all worksheets. WriteRowCells walks the row's column range and writes an element only
 * for cells with data, a comment or the start of a merged area. Attributes are written in a fixed
 * order before any child: position, hyperlink, style, merge size, then the formula. After them
 * come the data child from WriteCellContent and WriteData, and then the comment. Indentation on an
 * XmlTextWriter is switched off around each cell and switched back on after it closes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter3 : BaseRecordWriter
{
    /// <summary>
    /// Writes one element holding two attributes. The operator name is taken from azne, indexed by
    /// the integer value of ConditionOperator, so an operator outside the array's range throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void WriteFilterCondition(XmlWriter writer, IAutoFilterCondition condition)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }

        if (condition == null)
        {
            throw new ArgumentNullException("");
        }

        writer.WriteStartElement("", "", null);
        var operatorName = azne[(int)condition.ConditionOperator];
        var value = this.SerializeFilterValue(condition);
        writer.WriteAttributeString("", "", null, operatorName);
        writer.WriteAttributeString("", "", null, value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Row and column are 1-based here. Merge lookups take zero-based rectangles, so both are
    /// reduced by one before the call.
    /// </summary>
    private void WriteRowCells(XmlWriter writer, XlsWorksheet sheet, int row)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("");
        }

        var cells = sheet.CellRecords;
        var links = (XlsHyperLinksCollection)sheet.HyperLinks;
        var merges = sheet.MergeCells;
        // Starting at 0 means the position attribute is skipped only for column 1 or a column
        // right after the last written one. For cells written at columns 1, 2 and 5, only column 5
        // gets it.
        var previousColumn = 0;
        var lastColumn = sheet.LastColumn;

        for (var column = sheet.FirstColumn; column <= lastColumn; column++)
        {
            var index = CellReference.kr(column, row);
            var mergeRect = merges.njg(new Rectangle(column - 1, row - 1, 0, 0));
            // The merge rectangle's corner is turned back into 1-based coordinates, and its index
            // is compared with the current cell's. A match marks the cell as the start of a merged
            // area.
            var mergeStart = CellReference.kr(mergeRect.X + 1, mergeRect.Y + 1);
            var isMergeStart = mergeStart == index;
            MergeCellsRecord.CellRange2 mergeRange = merges.njb(new Rectangle(column - 1, row - 1, 0, 0));

            // Cells covered by a merge but not at its start contribute no data, even if a record
            // exists for them.
            var hasData = cells.Contains(index) && (mergeRange == null || isMergeStart);
            var hasComment = sheet.Comments[row, column] != null;

            if (!hasData && !hasComment && !isMergeStart)
            {
                continue;
            }

            writer.WriteStartElement("", null);
            if (previousColumn + 1 != column)
            {
                writer.WriteAttributeString("", "", null, column.ToString());
            }

            previousColumn = column;
            // Must be paired with RestoreFormatting once the element has ended, or the writer
            // stays unindented for the rest of the document.
            var wasFormatted = this.DisableFormatting(writer);
            this.WriteHyperlink(writer, index, links);
            // These helpers only add attributes, so they must run before WriteCellContent, whose
            // WriteData opens a child element.
            this.WriteStyleId(writer, index, isMergeStart, cells, sheet);
            this.WriteMergeInfo(writer, row, column, merges, isMergeStart);

            // Blank records still get a cell element for their style, but no data child.
            if (hasData && cells.erc(index).TypeCode != TBIFFRecord.Blank)
            {
                this.WriteCellContent(writer, cells, index);
            }

            if (hasComment)
            {
                this.WriteComment(writer, (IComment)sheet.Comments[row, column], sheet.ParentWorkbook.InnerFonts, cells.GetCellFont(index));
            }

            writer.WriteEndElement();
            this.RestoreFormatting(writer, wasFormatted);
        }
    }

    /// <summary>
    /// Only the start cell of a merged area gets size information. It comes from the merge lookup
    /// on the cell's zero-based, zero-size rectangle.
    /// </summary>
    private void WriteMergeInfo(XmlWriter writer, int row, int column, MergeCellCollection merges, bool isMergeStart)
    {
        if (!isMergeStart)
        {
            return;
        }

        var cellRect = Rectangle.FromLTRB(column - 1, row - 1, column - 1, row - 1);
        this.WriteSize(writer, merges.nje(cellRect));
    }

    private void WriteHyperlink(XmlWriter writer, long index, XlsHyperLinksCollection links)
    {
        var link = links.GetHyperlinkByCellIndex(index);
        if (link == null)
        {
            return;
        }

        // Workbook-type links have a constant prepended to their address; other types use the
        // address unchanged.
        var address = link.Type == HyperLinkType.Workbook ? "" + link.Address : link.Address;
        writer.WriteAttributeString("", "", null, address);

        // The screen tip attribute is written only when the tip is non-empty.
        if (link.ScreenTip == null || link.ScreenTip.Length == 0)
        {
            return;
        }

        writer.WriteAttributeString("", "", null, link.ScreenTip);
    }

    private void WriteStyleId(XmlWriter writer, long index, bool isMergeStart, XlsCellRecordCollection cells, XlsWorksheet sheet)
    {
        var formatIndex = cells.GetExtendedFormatIndex(index);
        if (isMergeStart)
        {
            // A merge start cell ignores its own format index and uses the one stored in
            // ExtendedFormatIndexes under a key built from the sheet index and cell index.
            var key = this.GetExtendedFormatKey(sheet.Index, index);
            formatIndex = this.ExtendedFormatIndexes[key];
        }

        var workbook = sheet.ParentWorkbook;
        // The workbook default, 0 and int.MinValue all mean no style attribute is written.
        if (formatIndex == workbook.DefaultXFIndex || formatIndex == 0 || formatIndex == int.MinValue)
        {
            return;
        }

        writer.WriteAttributeString("", "", null, "" + formatIndex.ToString());
    }

    private void RestoreFormatting(XmlWriter writer, bool wasFormatted)
    {
        if (!wasFormatted)
        {
            return;
        }

        // Only Formatting.None and Formatting.Indented exist, so a true flag can only have meant
        // Indented.
        var textWriter = writer as XmlTextWriter;
        if (textWriter != null)
        {
            textWriter.Formatting = Formatting.Indented;
        }
    }

    /// <summary>
    /// Writers other than XmlTextWriter are left untouched and report false, so RestoreFormatting
    /// does nothing for them.
    /// </summary>
    private bool DisableFormatting(XmlWriter writer)
    {
        var wasFormatted = false;
        var textWriter = writer as XmlTextWriter;
        if (textWriter != null)
        {
            wasFormatted = textWriter.Formatting != Formatting.None;
            textWriter.Formatting = Formatting.None;
        }

        return wasFormatted;
    }

    private void WriteCellContent(XmlWriter writer, XlsCellRecordCollection cells, long index)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }

        if (cells == null)
        {
            throw new ArgumentNullException("");
        }

        // Invariant number formatting keeps formula text independent of the current culture.
        NumberFormatInfo numberFormat = CultureInfo.InvariantCulture.NumberFormat;
        var formula = cells.GetFormula(index, true, numberFormat);
        IStyle style = null;
        CellFormat7 format = null;
        var sheet = (XlsWorksheet)cells.sheet;
        string value;
        XmlSerializationCellType type;

        if (formula != null && formula.Length > 0)
        {
            // The formula attribute is written before WriteData opens its element. The value then
            // comes from the cell's cached formula result, not from the record text.
            formula = this.RemoveTrailingSeparator(formula);
            writer.WriteAttributeString("", "", null, formula);
            type = this.GetFormulaValue(sheet, index, out value);
        }
        else
        {
            value = this.GetCellValueText(cells, index, out type);
            if (type == XmlSerializationCellType.String)
            {
                // Style and format are fetched only for strings, because WriteData uses them only
                // for the apostrophe flag and rich-text runs.
                style = cells.GetCellStyle(index);
                format = sheet.sc(index);
            }
        }

        if (formula != "")
        {
            this.WriteData(writer, type, value, style, format, cells, index);
        }
    }

    private XmlSerializationCellType GetFormulaValue(IWorksheet sheet, long index, out string value)
    {
        // Results are checked in a fixed order, and the first match wins: boolean, date-time,
        // error, string, then number.
        var row = CellReference.kq(index);
        var column = CellReference.kr(index);
        IXLSRange range = sheet[row, column];

        if (range.HasFormulaBoolValue)
        {
            value = XmlConvert.ToString(range.FormulaBoolValue);
            return XmlSerializationCellType.Boolean;
        }

        if (range.HasFormulaDateTime)
        {
            value = XmlConvert.ToString(range.FormulaDateTime, "");
            return XmlSerializationCellType.DateTime;
        }

        if (range.HasFormulaErrorValue)
        {
            value = range.FormulaErrorValue;
            return XmlSerializationCellType.Error;
        }

        var text = range.FormulaStringValue;
        value = text;
        if (text != null)
        {
            return XmlSerializationCellType.String;
        }

        var number = range.FormulaNumberValue;
        // A NaN result becomes a null value, which WriteData treats as nothing to write. A result
        // of 3.5 becomes "3.5" through XmlConvert.
        value = double.IsNaN(number) ? null : XmlConvert.ToString(number);
        return XmlSerializationCellType.Number;
    }

    private void WriteData(XmlWriter writer, XmlSerializationCellType type, string value, IStyle style, CellFormat7 format, XlsCellRecordCollection cells, long index)
    {
        // Null values and empty strings produce no data element at all.
        if (value == null)
        {
            return;
        }

        if (type == XmlSerializationCellType.String && value.Length == 0)
        {
            return;
        }

        writer.WriteStartElement("", null);
        var isRichText = false;
        // The type attribute is the enum member's name as returned by ToString.
        writer.WriteAttributeString("", "", null, type.ToString());

        if (type == XmlSerializationCellType.String && value.Length != 0)
        {
            if (style != null && style.IsFirstSymbolApostrophe)
            {
                writer.WriteAttributeString("", "", null, "");
            }

            // A nonzero irm() result on the format switches to rich-text output. WriteTextRuns
            // then writes the content, and the plain WriteString is skipped.
            if (format != null && format.irm() != 0)
            {
                var sheet = (XlsWorksheet)cells.sheet;
                writer.WriteAttributeString("", null, null, "");
                var font = cells.GetCellFont(index);
                var fonts = sheet.ParentWorkbook.InnerFonts;
                this.WriteTextRuns(writer, format, value, fonts, font);
                isRichText = true;
            }
        }

        if (!isRichText)
        {
            if (type == XmlSerializationCellType.Boolean)
            {
                // Booleans come from XmlConvert.ToString, so they parse back here. Text that
                // XmlConvert.ToBoolean does not accept throws FormatException.
                value = XmlConvert.ToBoolean(value) ? "" : "";
            }

            writer.WriteString(value);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Sheets are written in collection order. Each is cast to XlsWorksheet, so any other
    /// implementation throws InvalidCastException.
    /// </summary>
    private void WriteWorksheets(XmlWriter writer, IWorksheets worksheets)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }

        if (worksheets == null)
        {
            throw new ArgumentNullException("");
        }

        for (int i = 0, count = worksheets.Count; i < count; i++)
        {
            this.WriteWorksheet2(writer, (XlsWorksheet)worksheets[i]);
        }
    }
}
