/*
 * Reads worksheet parts of a workbook XML stream into the sheet's in-memory records. Page-break
 * lists are walked child by child; each matching child's position, start and end attributes form a
 * key for a break that is added to the sheet's collection. Cell elements are read by a pair of
 * methods: the outer one loops to its end tag and hands each matching child to the inner one,
 * which passes one attribute value to the workbook's data holder. Other helpers turn string values
 * into cell or formula results by cell type, build array and shared formula records from a range
 * reference, and map a data type name to CellDataType through a lookup table built once.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

internal partial class WorkbookXmlReader
{
    /// <summary>
    /// Expects the reader on the list element. The first Read steps into its children, and the loop
    /// ends at the first EndElement, which is the list's closing tag. The final Skip then moves
    /// past that tag.
    /// </summary>
    private void ReadHorizontalPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        reader.Read();
        XlsHPageBreaksCollection xlsHPageBreaksCollection = (XlsHPageBreaksCollection)sheet.HPageBreaks;
        // Skip runs at the end of every pass, matched or not, so whitespace and unrelated children
        // are passed over and the loop always moves forward.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                // A missing attribute leaves its value at 0.
                int position = 0;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                {
                    position = XmlConvert.ToInt32(reader.Value);
                }
                int start = 0;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                {
                    // Start and end are parsed as UInt16, so a negative value or one above 65535
                    // throws OverflowException. Position is parsed as Int32 and narrowed at the
                    // cast below; in the default unchecked context 70000 becomes 4464.
                    start = XmlConvert.ToUInt16(reader.Value);
                }
                int end = 0;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                {
                    end = XmlConvert.ToUInt16(reader.Value);
                }
                spr᤺.db key = new spr᤺.db((ushort)position, (ushort)start, (ushort)end);
                XlsHPageBreak xlsHPageBreak = new XlsHPageBreak((ApplicationImplementation)sheet.AppImplementation, sheet, key);
                // Only the attribute's presence is tested and its value is never read. Without it,
                // Type keeps whatever the constructor set.
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                {
                    xlsHPageBreak.Type = PageBreakType.Manual;
                }
                xlsHPageBreaksCollection.ᜀ(xlsHPageBreak);
            }
            reader.Skip();
        }
        reader.Skip();
    }

    /// <summary>
    /// Follows the same walk as ReadHorizontalPageBreaks. Here start and end are parsed as Int32
    /// and only narrowed to ushort when the key is built, so out-of-range values wrap instead of
    /// throwing.
    /// </summary>
    private void ReadVerticalPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        reader.Read();
        XlsVPageBreaksCollection xlsVPageBreaksCollection = (XlsVPageBreaksCollection)sheet.VPageBreaks;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 18))
            {
                int position = 0;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
                {
                    position = XmlConvert.ToInt32(reader.Value);
                }
                int start = 0;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
                {
                    start = XmlConvert.ToInt32(reader.Value);
                }
                int end = 0;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
                {
                    end = XmlConvert.ToInt32(reader.Value);
                }
                VBreakKey key = new VBreakKey((ushort)position, (ushort)start, (ushort)end);
                XlsVPageBreak xlsVPageBreak = new XlsVPageBreak((ApplicationImplementation)sheet.AppImplementation, sheet, key);
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
                {
                    xlsVPageBreak.Type = PageBreakType.Manual;
                }
                xlsVPageBreaksCollection.ᜀ(xlsVPageBreak);
            }
            reader.Skip();
        }
        reader.Skip();
    }

    /// <summary>
    /// The reader must be on the named element or XmlException is thrown. An empty element is fully
    /// consumed by the single Read and has no children to visit.
    /// </summary>
    private void ReadCellElement(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 3))
        {
            throw new XmlException(RecordTableEnumerator.b("", 3));
        }
        bool flag = reader.IsEmptyElement;
        reader.Read();
        if (!flag)
        {
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // A matching child element goes to ReadCellValue. Every other node is stepped over
                // one Read at a time.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 3))
                {
                    this.ReadCellValue(reader);
                    // ReadCellValue leaves the reader on an attribute. The next pass therefore
                    // sees a non-element node, and the Read below moves past it.
                    continue;
                }
                reader.Read();
            }
            // Consumes the closing tag so the caller resumes after this element.
            reader.Read();
        }
    }

    /// <summary>
    /// The element name is checked first, and then an attribute is looked up by local name and
    /// namespace. If that attribute is absent, an XmlException with no message is thrown.
    /// </summary>
    private void ReadCellValue(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 12))
        {
            throw new XmlException(RecordTableEnumerator.b("", 12));
        }
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
        {
            throw new XmlException();
        }
        // The reader stays on the attribute; the caller is responsible for moving on.
        string value = reader.Value;
        workbook.DataHolder.ᜈ(value);
    }

    private void SetCellValue(CellTypes.CellType cellType, string value, XlsCellRecordCollection cellRecords, int row, int column, int styleIndex)
    {
        // A null or empty value returns before the cellRecords check, so a null collection only
        // throws when there is something to write.
        if (value == null || value.Length == 0)
        {
            return;
        }
        if (cellRecords == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        switch (cellType)
        {
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; any other text throws
            // FormatException.
            case CellTypes.CellType.b:
                cellRecords.SetBooleanValue(row, column, XmlConvert.ToBoolean(value), styleIndex);
                break;
            case CellTypes.CellType.e:
                cellRecords.SetErrorValue(row, column, value, styleIndex);
                break;
            // Both string kinds parse the value as an Int32 and pass it in the last argument,
            // after styleIndex. Cell types not listed here write nothing.
            case CellTypes.CellType.inlineStr:
            case CellTypes.CellType.s:
                cellRecords.SetSingleStringValue(row, column, styleIndex, XmlConvert.ToInt32(value));
                break;
            // XmlConvert parses with invariant rules, so "1.5" reads as 1.5 whatever the current
            // culture.
            case CellTypes.CellType.Number:
                cellRecords.SetNumberValue(row, column, XmlConvert.ToDouble(value), styleIndex);
                break;
            case CellTypes.CellType.str:
                cellRecords.ᜀ(row, column, styleIndex, value);
                break;
        }
    }

    private void SetFormulaValue(IInternalWorksheet sheet, CellTypes.CellType cellType, string value, int row, int column)
    {
        // Null throws NullReferenceException. An empty string is let through, and XmlConvert then
        // throws FormatException for the boolean and number cases.
        if (value == null)
        {
            throw new NullReferenceException(RecordTableEnumerator.b("", 6));
        }
        // String types other than str are not handled, so those values are ignored.
        switch (cellType)
        {
            case CellTypes.CellType.b:
                sheet.SetFormulaBoolValue(row, column, XmlConvert.ToBoolean(value));
                break;
            case CellTypes.CellType.e:
                sheet.SetFormulaErrorValue(row, column, value);
                break;
            case CellTypes.CellType.Number:
                sheet.SetFormulaNumberValue(row, column, XmlConvert.ToDouble(value));
                break;
            case CellTypes.CellType.str:
                sheet.SetFormulaStringValue(row, column, value);
                break;
        }
    }

    private void SetRangeFormula(XlsWorksheet sheet, string formula, string range, int styleIndex)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (formula == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (range == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        // The formula text is converted and parsed against the sheet before the bounds are set.
        // The parse uses no name mapping because the dictionary argument is null.
        ArrayFormulaRecord arrayFormula = (ArrayFormulaRecord)spr᩷.ᜀ(TBIFFRecord.Array);
        formula = UtilityMethods.ᜀ(formula);
        arrayFormula.ᜀ(formulaUtil.ᜀ(formula, (IWorksheet)sheet, (Dictionary<string, string>)null));
        string firstRow = null;
        string firstColumn = null;
        string lastRow = null;
        string lastColumn = null;
        // A two-part reference such as a range is split into its bounds. Rows are 1-based in the
        // text and stored 0-based, so a first row of "2" and a last row of "5" become 1 and 4.
        if (formulaUtil.ᜀ(range, false, out firstRow, out firstColumn, out lastRow, out lastColumn))
        {
            arrayFormula.ᜂ(Convert.ToInt32(firstRow) - 1);
            arrayFormula.ᜃ(f.ᜀ(firstColumn) - 1);
            arrayFormula.ᜀ(Convert.ToInt32(lastRow) - 1);
            arrayFormula.ᜁ(f.ᜀ(lastColumn) - 1);
        }
        else
        {
            // A single-cell reference stores the same row and column as both first and last, so
            // the array covers one cell.
            int row = 0;
            int column = 0;
            f.ᜀ(range, out row, out column);
            arrayFormula.ᜂ(row - 1);
            arrayFormula.ᜃ(column - 1);
            arrayFormula.ᜀ(row - 1);
            arrayFormula.ᜁ(column - 1);
        }
        // The same range string indexes the sheet's allocated range to find the target that
        // receives the array record and style.
        XlsRange xlsRange = (XlsRange)sheet.AllocatedRange[range];
        xlsRange.ᜀ(arrayFormula, styleIndex);
    }

    private void AddFormulaCell(XlsWorksheet sheet, string formula, string range, uint sharedIndex, int row, int column, int styleIndex, bool option)
    {
        XlsCellRecordCollection cellRecords = sheet.CellRecords;
        // A shared formula record is built and stored only when both range and formula are given.
        // Otherwise an entry already stored at sharedIndex by an earlier call is reused.
        if (range != null && formula != null)
        {
            string firstRow = null;
            string firstColumn = null;
            string lastRow = null;
            string lastColumn = null;
            SharedFormulaRecord sharedFormula = (SharedFormulaRecord)spr᩷.ᜀ(TBIFFRecord.SharedFormula2);
            bool found = formulaUtil.ᜀ(range, false, out firstRow, out firstColumn, out lastRow, out lastColumn);
            // If the text is not a two-part reference, it is retried as a single cell, and the
            // last bounds are copied from the first.
            if (!found && (found = FormulaUtil.IsCell(range, false, out firstRow, out firstColumn)))
            {
                lastRow = firstRow;
                lastColumn = firstColumn;
            }
            if (found)
            {
                // Unlike SetRangeFormula, these bounds are stored exactly as parsed, without
                // subtracting 1.
                sharedFormula.ᜂ(Convert.ToInt32(firstRow));
                sharedFormula.ᜃ(f.ᜀ(firstColumn));
                sharedFormula.ᜀ(Convert.ToInt32(lastRow));
                sharedFormula.ᜁ(f.ᜀ(lastColumn));
                formula = UtilityMethods.ᜀ(formula);
                // The formula is parsed relative to this call's row and column.
                sharedFormula.ᜀ(formulaUtil.ᜀ(formula, row, column, (IWorksheet)sheet));
                sprᤫ table = cellRecords.Table;
                table.ᜀ(0, (int)sharedIndex, sharedFormula);
            }
        }
        FormulaRecord formulaRecord = (FormulaRecord)spr᩷.ᜀ(TBIFFRecord.Formula);
        // The lookup uses sharedIndex whether or not this call stored a record there.
        SharedFormulaRecord shared = cellRecords.Table.ᜅ()[(long)(int)sharedIndex];
        formulaRecord.ᜁ(FormulaUtil.ᜀ(shared, (IWorkbook)sheet.ParentWorkbook, row - 1, column - 1));
        // Row and column come in 1-based and are stored 0-based, so row 5 is stored as 4.
        formulaRecord.ᜇ(row - 1);
        formulaRecord.ᜆ(column - 1);
        ((BiffRecord)formulaRecord).ᜁ((ushort)styleIndex);
        formulaRecord.ᜃ(option);
        cellRecords.ᜁ(row, column, (CellRecord)formulaRecord);
    }

    private CellDataType ParseCellDataType(string value)
    {
        if (value == null)
        {
            // A null value and an empty value both throw ArgumentNullException.
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (value == string.Empty)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        // The lookup table is built on the first call and stored in a static field, so later calls
        // reuse it.
        if (StringIndexTables.StringIndexTable43 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(8)
            {
                {
                    RecordTableEnumerator.b("", 17),
                    0
                },
                {
                    RecordTableEnumerator.b("", 17),
                    1
                },
                {
                    RecordTableEnumerator.b("", 17),
                    2
                },
                {
                    RecordTableEnumerator.b("", 17),
                    3
                },
                {
                    RecordTableEnumerator.b("", 17),
                    4
                },
                {
                    RecordTableEnumerator.b("", 17),
                    5
                },
                {
                    RecordTableEnumerator.b("", 17),
                    6
                },
                {
                    RecordTableEnumerator.b("", 17),
                    7
                }
            };
            StringIndexTables.StringIndexTable43 = dictionary;
        }
        int index;
        // Keys are matched with the dictionary's default string comparer. A name that is not found
        // falls through to ArgumentOutOfRangeException.
        if (StringIndexTables.StringIndexTable43.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0:
                    return CellDataType.Formula;
                case 1:
                    return CellDataType.Date;
                case 2:
                    return CellDataType.Decimal;
                case 3:
                    return CellDataType.User;
                case 4:
                    return CellDataType.Any;
                case 5:
                    return CellDataType.TextLength;
                case 6:
                    return CellDataType.Time;
                case 7:
                    return CellDataType.Integer;
            }
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
    }
}
