/*
 * Reads spreadsheet XML fragments into worksheet and workbook structures and turns parsed cell and
 * formula text into cell records. The two page-break readers walk the brk children of a container
 * element and add one break object per child to the sheet's horizontal or vertical break
 * collection. ReadPageBreaks walks a stylesheet element and hands any xfs element to
 * ReadAttributeValue, which stores its count on the workbook. The value setters pick a record
 * setter from a CellDataType2 tag. The formula setters build array and shared formula records;
 * SetSharedOrFormula reads a shared formula back from the same table slot it may have just filled.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Expects the reader on the container's start element; Read steps to the first child, each
    /// child is passed over with Skip, and the final Skip moves past the closing tag. A missing id,
    /// max or min attribute becomes 0.
    /// </summary>
    private void ReadHPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
        XlsHPageBreaksCollection rows;

        int fistRow;
        int lastRow;
        int lastColumn;

        if (reader == null) throw new ArgumentNullException("reader");

        if (sheet == null)
            throw new ArgumentNullException("workbook");

        reader.Read();
        rows = (XlsHPageBreaksCollection)sheet.HPageBreaks;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == XmlRecords.brk)
            {
                if (reader.MoveToAttribute(XmlRecords.id))
                    fistRow = ParseIntClamped(reader.Value);
                else
                    fistRow = 0;

                if (reader.MoveToAttribute(XmlRecords.max))
                    lastRow = XmlConvert.ToUInt16(reader.Value);
                else
                    lastRow = 0;

                if (reader.MoveToAttribute(XmlRecords.min))
                    lastColumn = ParseIntClamped(reader.Value);
                else
                    lastColumn = 0;

                // Only the min value is limited to the workbook's column range; for example, with
                // a MaxColumnCount of 256, a min of 300 becomes 255.
                if (lastColumn >= sheet.Workbook.MaxColumnCount)
                    lastColumn = sheet.Workbook.MaxColumnCount - 1;

                // The int values are narrowed to ushort here, so the break position holds 16-bit
                // values.
                HBreakPosition range = new HBreakPosition((ushort)fistRow, (ushort)lastRow, (ushort)lastColumn);
                HPageBreak row = new HPageBreak(sheet.AppImplementation as ObjectHandle, sheet, range);

                // Only the presence of a man attribute is tested, so any value it has, including
                // false, marks the break as manual.
                if (reader.MoveToAttribute(XmlRecords.man))
                {
                    row.Type = PageBreakType.Manual;
                }

                rows.Add(row);
            }

            reader.Skip();
        }

        reader.Skip();
    }

    /// <summary>
    /// Mirrors ReadHPageBreaks, but fills the vertical break collection and limits the id value,
    /// not min, to the column range.
    /// </summary>
    private void ReadVPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
        XlsVPageBreaksCollection columns;

        int fistColumn;
        int lastColumn;
        int lastRow;

        if (reader == null) throw new ArgumentNullException("reader");

        if (sheet == null)
            throw new ArgumentNullException("workbook");

        reader.Read();
        columns = (XlsVPageBreaksCollection)sheet.VPageBreaks;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == XmlRecords.brk)
            {
                if (reader.MoveToAttribute(XmlRecords.id))
                    fistColumn = ParseIntClamped(reader.Value);
                else
                    fistColumn = 0;

                if (reader.MoveToAttribute(XmlRecords.max))
                    lastColumn = XmlConvert.ToUInt16(reader.Value);
                else
                    lastColumn = 0;

                if (reader.MoveToAttribute(XmlRecords.min))
                    lastRow = ParseIntClamped(reader.Value);
                else
                    lastRow = 0;

                // Only the first column taken from id is limited; max and min pass through
                // unchanged.
                if (fistColumn >= sheet.Workbook.MaxColumnCount)
                    fistColumn = sheet.Workbook.MaxColumnCount - 1;

                VBreakPosition range = new VBreakPosition((ushort)fistColumn, (ushort)lastColumn, (ushort)lastRow);
                VPageBreak column = new VPageBreak(sheet.AppImplementation as ObjectHandle, sheet, range);

                if (reader.MoveToAttribute(XmlRecords.man))
                {
                    column.Type = PageBreakType.Manual;
                }

                columns.Add(column);
            }

            reader.Skip();
        }

        reader.Skip();
    }

    /// <summary>
    /// Requires the reader on a stylesheet element, otherwise throws XmlException. For a
    /// self-closing element, the single Read moves past it and nothing else happens. Otherwise,
    /// nodes that are not an xfs element are stepped over one Read at a time, and the loop stops at
    /// the first EndElement it reaches. The final Read moves past that end tag.
    /// </summary>
    private void ReadPageBreaks(XmlReader reader)
    {
        bool empty;

        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != XmlRecords.stylesheet)
            throw new XmlException("The reader is not positined in "
                                    + XmlRecords.stylesheet + " node");

        empty = reader.IsEmptyElement;
        reader.Read();

        if (!empty)
        {
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == XmlRecords.xfs)
                    ReadAttributeValue(reader);
                else
                    reader.Read();
            }

            reader.Read();
        }
    }

    /// <summary>
    /// Stores the xfs count attribute, as raw text in the ssml namespace, on the workbook's data
    /// holder without converting it to a number. A missing attribute throws, and on success the
    /// reader is left on the attribute node.
    /// </summary>
    private void ReadAttributeValue(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != XmlRecords.xfs)
            throw new XmlException("The reader is not positined in "
                                    + XmlRecords.xfs + " node");

        if (reader.MoveToAttribute(XmlRecords.count, XmlNamespaces.ssml))
        {
            string value = reader.Value;
            workbook.DataHolder.CellXFsCount = value;
        }
        else
        {
            throw new XmlException();
        }
    }

    /// <summary>
    /// A null or empty value returns at once, before records is checked, so no record is written
    /// and no exception is thrown for a null collection in that case.
    /// </summary>
    private void SetCellValue(CellDataType2 type, string value, XlsCellRecordCollection records,
        int row, int column, int XFIndex)
    {
        if (value == null || value.Length == 0)
        {
            return;
        }

        if (records == null)
            throw new ArgumentNullException("records");

        double doubleValue;
        if (type == CellDataType2.Number && !Double.TryParse(value, out doubleValue))
        {
            records.SetStringValue(row, column, XFIndex, value);
            return;
        }

        switch (type)
        {
            case CellDataType2.Boolean:
                {
                    records.SetBooleanValue(row, column, XmlConvert.ToBoolean(value), XFIndex);
                }
                break;
            case CellDataType2.Error:
                {
                    records.SetErrorValue(row, column, value, XFIndex);
                }
                break;
            // For both shared and inline strings the value must be an integer index; non-numeric
            // text makes XmlConvert.ToInt32 throw.
            case CellDataType2.SharedString:
            case CellDataType2.InlineString:
                {
                    records.SetSingleStringValue(row, column, XFIndex, XmlConvert.ToInt32(value));
                }
                break;
            case CellDataType2.Number:
                {
                    records.SetNumberValue(row, column, XmlConvert.ToDouble(value), XFIndex);
                }
                break;
            case CellDataType2.String:
                {
                    records.SetStringValue(row, column, XFIndex, value);
                }
                break;
            // A value that DateTime.TryParse rejects leaves MinValue, whose OLE Automation date is
            // 0, so the cell gets the number 0 instead of an error.
            case CellDataType2.Date:
                {
                    DateTime dateTimeValue = DateTime.MinValue;
                    DateTime.TryParse(value, out dateTimeValue);
                    double dateValue = dateTimeValue.ToOADate();
                    // This writes the number format onto the shared extended format at XFIndex, so
                    // every cell using that format index is affected, not just this one.
                    workbook.InnerExtFormats[XFIndex].NumberFormatIndex = 0xe;
                    records.SetNumberValue(row, column, dateValue, XFIndex);
                }
                break;
        }
    }

    /// <summary>
    /// Stores the cached result of a formula cell by type. A null value throws, and types other
    /// than Boolean, Error, Number and String, such as Date or the string-index kinds, write
    /// nothing.
    /// </summary>
    private void SetFormulaValue(IInternalWorksheet sheet, CellDataType2 type,
      string value, int irow, int icol)
    {
        if (value == null)
            throw new NullReferenceException("value");

        switch (type)
        {
            case CellDataType2.Boolean:
                sheet.SetFormulaBoolValue(irow, icol, XmlConvert.ToBoolean(value));
                break;
            case CellDataType2.Error:
                sheet.SetFormulaErrorValue(irow, icol, value);
                break;
            case CellDataType2.Number:
                {
                    double doubleValue;
                    // Number text that does not parse is kept as a string result, matching how
                    // SetCellValue treats the same case.
                    if (double.TryParse(value, out doubleValue))
                    {
                        sheet.SetFormulaNumberValue(irow, icol, XmlConvert.ToDouble(value));
                    }
                    else
                    {
                        sheet.SetFormulaStringValue(irow, icol, value);
                    }
                }
                break;
            case CellDataType2.String:
                sheet.SetFormulaStringValue(irow, icol, value);
                break;
        }
    }

    /// <summary>
    /// Builds an array formula record from the formula text and applies it to the range named by
    /// ref1. The record's bounds are the parsed row and column values minus one. For example, if
    /// parsing gives row 3 and column 2, the stored first and last row are 2 and the first and last
    /// column are 1.
    /// </summary>
    private void SetArrayFormula(XlsWorksheet sheet, string formula, string ref1, int sharedIndex)
    {
        string firstRow, firstColumn, lastRow, lastColumn;
        ArrayFormulaRecord arrayRecord;

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (formula == null)
            throw new ArgumentNullException("formula");

        if (ref1 == null)
            throw new System.ArgumentNullException("formula");

        arrayRecord = (ArrayFormulaRecord)RecordFactory.GetRecord(TBIFFRecord.Array);
        // The sheet name is removed before parsing, so the formula is parsed against the given
        // sheet.
        formula = UtilityMethods.RemoveSheetName(formula);
        arrayRecord.Set3DRange(aslo.ParseRange(formula, sheet, null));

        if (aslo.IsCell3D(ref1, false, out firstRow,
                                        out firstColumn, out lastRow, out lastColumn))
        {
            arrayRecord.FirstRow = Convert.ToInt32(firstRow) - 1;
            arrayRecord.FirstColumn = CellReferenceHelper.ToColumnIndex(firstColumn) - 1;
            arrayRecord.LastRow = Convert.ToInt32(lastRow) - 1;
            arrayRecord.LastColumn = CellReferenceHelper.ToColumnIndex(lastColumn) - 1;
        }
        else
        {
            // Any reference that IsCell3D rejects is treated as one cell, so the first and last
            // bounds are the same cell.
            Int32 firstRow1 = 0, firstColumn1 = 0;

            CellReferenceHelper.ParseCell(ref1, out firstRow1, out firstColumn1);

            arrayRecord.FirstRow = firstRow1 - 1;
            arrayRecord.FirstColumn = firstColumn1 - 1;
            arrayRecord.LastRow = firstRow1 - 1;
            arrayRecord.LastColumn = firstColumn1 - 1;
        }

        // The indexer receives the raw ref1 text, so it must be a form that AllocatedRange accepts
        // as well as one the parsers above handle.
        var range1 = (XlsRange)sheet.AllocatedRange[ref1];
        range1.SetArrayFormula(arrayRecord, sharedIndex);
    }

    /// <summary>
    /// Writes a formula record at row and col, which are taken as one-based and stored minus one.
    /// When both reference and formula are given, it first builds a shared formula record and
    /// stores it in the formula table at column index sharedIndex. In every case the formula comes
    /// from the shared formula at that index, so a call without reference and formula needs an
    /// earlier call to have stored one there.
    /// </summary>
    private void SetSharedOrFormula(XlsWorksheet sheet, string formula, string reference, uint sharedIndex,
        int row, int col, int xfIndex, bool flag)
    {
        FormulaRecord3 formulaRecord;
        SharedFormulaRecord2 sharedRecord;
        string rowFirst, rowLast, colFirst, colLast;
        bool _value1;

        var dataTable = sheet.CellRecords;
        _value1 = false;

        if (reference != null && formula != null)
        {
            sharedRecord =
                 (SharedFormulaRecord2)RecordFactory.GetRecord(TBIFFRecord.SharedFormula2);

            // A range reference is tried first; if that fails, a single-cell reference is accepted
            // with its last row and column equal to its first. If neither parses, no shared record
            // is stored.
            if (!(_value1 = aslo.IsCell3D(reference, false,
                                            out rowFirst, out colFirst,
                                            out rowLast, out colLast)))
            {
                if (_value1 = FormulaUtil.IsCell(reference, false, out rowFirst, out colFirst))
                {
                    rowLast = rowFirst;
                    colLast = colFirst;
                }
            }

            if (_value1)
            {
                // Unlike the formula record below, the shared range bounds are stored as parsed,
                // without subtracting one.
                int irowFirst = Convert.ToInt32(rowFirst);
                int icolFirst = CellReferenceHelper.ToColumnIndex(colFirst);

                sharedRecord.FirstRow = irowFirst;
                sharedRecord.FirstColumn = icolFirst;
                sharedRecord.LastRow = Convert.ToInt32(rowLast);
                sharedRecord.LastColumn = CellReferenceHelper.ToColumnIndex(colLast);

                formula = UtilityMethods.RemoveSheetName(formula);
                sharedRecord.Set3DRange(aslo.ParseRange(formula, row, col, sheet));

                FormulaTable table = dataTable.Table;
                table[0, (int)sharedIndex] = sharedRecord;
            }
        }

        formulaRecord =
            (FormulaRecord3)RecordFactory.GetRecord(TBIFFRecord.Formula);

        // This lookup runs even when no shared record was stored in this call, so it depends on
        // the table already holding an entry at sharedIndex.
        SharedFormulaRecord2 shared = dataTable.Table.GetSharedFormulas()[(int)sharedIndex];
        formulaRecord.SetFormula(
            FormulaUtil.ParseString(shared, sheet.ParentWorkbook,
                    row - 1, col - 1));

        formulaRecord.Row = row - 1;
        formulaRecord.Column = col - 1;
        formulaRecord.ExtendedFormat = (ushort)xfIndex;
        formulaRecord.SetFlag(flag);
        formulaRecord.SharedFormulaIndex = (int)sharedIndex;

        // SharedFlag is set only on the cell whose call stored the shared record; cells that just
        // reuse an existing index keep the record's default flag.
        if (_value1)
        {
            formulaRecord.SharedFlag = 1;
        }

        dataTable.SetRecord(row, col, formulaRecord);
    }
}
