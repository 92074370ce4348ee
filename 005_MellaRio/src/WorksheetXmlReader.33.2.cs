/*
 * Reads parts of an XML worksheet into the in-memory sheet model: page-break lists, the sheet
 * properties element, and cell and formula values. The page-break readers start on a container
 * element, walk its children with Skip, build one break per "brk" child and then step past the
 * container. SetCellValue and SetFormulaCellValue route text by cell type to typed setters on the
 * cell records or the sheet. ApplyRangeFormula and ReadCellFormula build array and shared formula
 * records, turning the 1-based cell references they parse into 0-based record coordinates.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Expects the reader on the container element. Read moves to its first child, each Skip moves
    /// to the next sibling, and the final Skip moves past the container's end tag. Each missing
    /// attribute defaults to zero. "min" is read as an unsigned 16-bit value, and "max" is clamped
    /// so it never reaches the workbook's column count: with a count of 16384, a max of 20000
    /// becomes 16383.
    /// </summary>
    private void ReadHorizontalPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
        int topRow = 0;
        int minIndex = 0;
        int maxIndex = 0;
        HPageBreak pageBreak = null;
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        reader.Read();
        XlsHPageBreaksCollection hBreaks = (XlsHPageBreaksCollection)sheet.HPageBreaks;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "brk")
            {
                // The three values are reread for every brk element, so no value carries over from
                // a previous break.
                if (reader.MoveToAttribute("id"))
                    topRow = ParseBoundedInt(reader.Value);
                else
                    topRow = 0;
                if (reader.MoveToAttribute("min"))
                    minIndex = XmlConvert.ToUInt16(reader.Value);
                else
                    minIndex = 0;
                if (reader.MoveToAttribute("max"))
                    maxIndex = ParseBoundedInt(reader.Value);
                else
                    maxIndex = 0;
                if (maxIndex >= sheet.Workbook.MaxColumnCount)
                    maxIndex = sheet.Workbook.MaxColumnCount - 1;
                HPageBreakKey range = new HPageBreakKey((ushort)topRow, (ushort)minIndex, (ushort)maxIndex);
                pageBreak = new HPageBreak(sheet.AppImplementation as AppHost, sheet, range);
                // Only the presence of "man" is checked, so man="0" also marks the break as
                // manual.
                if (reader.MoveToAttribute("man"))
                    pageBreak.Type = PageBreakType.Manual;
                hBreaks.Add(pageBreak);
            }
            reader.Skip();
        }
        reader.Skip();
    }

    /// <summary>
    /// Walks the children the same way as the horizontal reader, but parses all three attributes as
    /// plain 32-bit integers and applies no column clamp before narrowing them to ushort.
    /// </summary>
    private void ReadVerticalPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
        int topRow = 0;
        int minIndex = 0;
        int maxIndex = 0;
        VPageBreak vPageBreak = null;
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        reader.Read();
        XlsVPageBreaksCollection vBreaks = (XlsVPageBreaksCollection)sheet.VPageBreaks;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "brk")
            {
                if (reader.MoveToAttribute("id"))
                    topRow = XmlConvert.ToInt32(reader.Value);
                else
                    topRow = 0;
                if (reader.MoveToAttribute("min"))
                    minIndex = XmlConvert.ToInt32(reader.Value);
                else
                    minIndex = 0;
                if (reader.MoveToAttribute("max"))
                    maxIndex = XmlConvert.ToInt32(reader.Value);
                else
                    maxIndex = 0;
                VPageBreakKey range = new VPageBreakKey((ushort)topRow, (ushort)minIndex, (ushort)maxIndex);
                vPageBreak = new VPageBreak(sheet.AppImplementation as AppHost, sheet, range);
                if (reader.MoveToAttribute("man"))
                    vPageBreak.Type = PageBreakType.Manual;
                vBreaks.Add(vPageBreak);
            }
            reader.Skip();
        }
        reader.Skip();
    }

    /// <summary>
    /// This method reads &lt;sheetPr&gt; element.
    /// </summary>
    private void ReadBreakElements(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        // The method only accepts a sheetPr element, so a mismatch stops the read with an
        // XmlException.
        if (reader.LocalName != "sheetPr")
            throw new XmlException("sheetPr");
        // Read is called before the empty check, so an empty sheetPr is still consumed and the
        // reader is left on the node after it.
        bool fEmptyTag = reader.IsEmptyElement;
        reader.Read();
        if (fEmptyTag)
            return;
        // Every child except tabColor is passed over with Read, one node at a time.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "tabColor")
                ReadBreakValue(reader);
            else
                reader.Read();
        }
        // Steps past the closing sheetPr tag.
        reader.Read();
    }

    /// <summary>
    /// This method reads &lt;tabColor&gt; element of the sheet.
    /// </summary>
    private void ReadBreakValue(XmlReader reader)
    {
        string s;
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "tabColor")
            throw new XmlException("tabColor");
        if (reader.MoveToAttribute("rgb", String.Empty))
        {
            s = reader.Value;
            workbook.DataHolder.ParseColor(s);
        }
        else
            throw new XmlException();
    }

    private void SetCellValue(SheetXmlTables.CellType formulaType, string value,
        XlsCellRecordCollection records, int iRow, int iColumn, int iExendedFormat)
    {
        // Null or empty text returns before records is checked, so an empty value with null
        // records does not throw.
        if (value == null)
            return;
        if (value.Length == 0)
            return;
        if (records == null)
            throw new ArgumentNullException("records");
        double doubleValue = 0;
        // If a numeric cell's text does not parse as a double, it is stored as a string cell
        // rather than raising an error.
        if (formulaType == SheetXmlTables.CellType.n && !double.TryParse(value, out doubleValue))
        {
            records.SetStringValue(iRow, iColumn, iExendedFormat, value);
            return;
        }
        switch (formulaType)
        {
            case SheetXmlTables.CellType.b:
                records.SetBooleanValue(iRow, iColumn, XmlConvert.ToBoolean(value), iExendedFormat);
                return;
            case SheetXmlTables.CellType.e:
                records.SetErrorValue(iRow, iColumn, value, iExendedFormat);
                return;
            case SheetXmlTables.CellType.n:
                records.SetNumberValue(iRow, iColumn, XmlConvert.ToDouble(value), iExendedFormat);
                return;
            case SheetXmlTables.CellType.str:
                records.SetStringValue(iRow, iColumn, iExendedFormat, value);
                return;
            // For s and inlineStr the text is parsed as an integer index and handed to
            // SetSingleStringValue, not stored as literal text.
            case SheetXmlTables.CellType.s:
            case SheetXmlTables.CellType.inlineStr:
                records.SetSingleStringValue(iRow, iColumn, iExendedFormat, XmlConvert.ToInt32(value));
                return;
            case SheetXmlTables.CellType.d:
                // If parsing fails, TryParse leaves DateTime.MinValue in time.
                DateTime time = DateTime.MinValue;
                DateTime.TryParse(value, out time);
                double newValue = time.ToOADate();
                // This changes the shared extended format entry, so every cell using this index
                // gets the yyyy-mm-dd number format.
                this.workbook.InnerExtFormats[iExendedFormat].NumberFormat = "yyyy-mm-dd";
                records.SetNumberValue(iRow, iColumn, newValue, iExendedFormat);
                return;
        }
    }

    /// <summary>
    /// Only b, e, n and str are handled. Any other cell type leaves the cached formula result
    /// unset.
    /// </summary>
    private void SetFormulaCellValue(IInternalWorksheet sheet, SheetXmlTables.CellType formulaType, string value, int iRow, int iColumn)
    {
        if (value == null)
            throw new NullReferenceException("value");
        switch (formulaType)
        {
            case SheetXmlTables.CellType.b:
                sheet.SetFormulaBoolValue(iRow, iColumn, XmlConvert.ToBoolean(value));
                break;
            case SheetXmlTables.CellType.e:
                sheet.SetFormulaErrorValue(iRow, iColumn, value);
                break;
            case SheetXmlTables.CellType.n:
                // As in SetCellValue, numeric text that fails to parse is kept as a string result.
                double doubleValue = 0;
                if (double.TryParse(value, out doubleValue))
                    sheet.SetFormulaNumberValue(iRow, iColumn, XmlConvert.ToDouble(value));
                else
                    sheet.SetFormulaStringValue(iRow, iColumn, value);
                break;
            case SheetXmlTables.CellType.str:
                sheet.SetFormulaStringValue(iRow, iColumn, value);
                break;
        }
    }

    /// <summary>
    /// The arrayRef text, with its dollar signs removed, becomes the parsed formula of the array
    /// record. The formula argument is treated as the target reference: it gives the record's
    /// bounds and selects the range that receives the array.
    /// </summary>
    private void ApplyRangeFormula(XlsWorksheet sheet, string arrayRef, string formula, int xfIndex)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (arrayRef == null)
            throw new ArgumentNullException("arrayRef");
        if (formula == null)
            throw new ArgumentNullException("formula");
        ArrayFormulaRecord2 arrayRecord = (ArrayFormulaRecord2)RecordFactory.GetRecord(TBIFFRecord.Array);
        arrayRef = UtilityMethods.RemoveDollarSign(arrayRef);
        arrayRecord.Formula = this.formulaUtil.ParseString(arrayRef, sheet, null);
        string topRow = null;
        string rightCol = null;
        string botRow = null;
        string leftCol = null;
        // If formula is not a range, it is parsed as a single cell, and first and last row and
        // column are set to that one cell.
        if (!this.formulaUtil.IsCellRange(formula, false, out topRow, out rightCol, out botRow, out leftCol))
        {
            int iTopRow = 0;
            int iRightCol = 0;
            CellKeyFactory.TryParseCellName(formula, out iTopRow, out iRightCol);
            arrayRecord.FirstRow = iTopRow - 1;
            arrayRecord.FirstColumn = iRightCol - 1;
            arrayRecord.LastRow = iTopRow - 1;
            arrayRecord.LastColumn = iRightCol - 1;
        }
        else
        {
            // Rows are converted from text and columns from letters, and one is subtracted from
            // each to get 0-based record bounds. For example, row text "5" gives row 4.
            arrayRecord.FirstRow = Convert.ToInt32(topRow) - 1;
            arrayRecord.FirstColumn = CellKeyFactory.TryParseCellName(rightCol) - 1;
            arrayRecord.LastRow = Convert.ToInt32(botRow) - 1;
            arrayRecord.LastColumn = CellKeyFactory.TryParseCellName(leftCol) - 1;
        }
        // The range is looked up with the same formula text used for the bounds, so both describe
        // the same cells.
        XlsRange r = (XlsRange)sheet.AllocatedRange[formula];
        r.AllocateArray(arrayRecord, xfIndex);
    }

    private void ReadCellFormula(XlsWorksheet sheet, string formula, string sharedRef, uint sharedIndex,
        int iRow, int iColumn, int iExendedFormat, bool calculateOnOpen)
    {
        XlsCellRecordCollection records = sheet.CellRecords;
        bool isRange = false;
        // Only a cell with both a reference and formula text defines a new shared formula. Cells
        // with only a shared index reuse a definition stored earlier.
        if (sharedRef != null && formula != null)
        {
            string topRow = null;
            string leftCol = null;
            string botRow = null;
            string rightCol = null;
            CellRange2 sharedRecord = (CellRange2)RecordFactory.GetRecord(TBIFFRecord.SharedFormula2);
            isRange = this.formulaUtil.IsCellRange(sharedRef, false, out topRow, out leftCol, out botRow, out rightCol);
            if (!isRange)
            {
                // A single-cell reference is allowed as well, and it sets the last row and column
                // equal to the first.
                isRange = FormulaUtil.IsCell(sharedRef, false, out topRow, out leftCol);
                if (isRange)
                {
                    botRow = topRow;
                    rightCol = leftCol;
                }
            }
            if (isRange)
            {
                // Unlike the formula record below, these bounds are stored without subtracting
                // one.
                sharedRecord.FirstRow = Convert.ToInt32(topRow);
                sharedRecord.FirstColumn = CellKeyFactory.TryParseCellName(leftCol);
                sharedRecord.LastRow = Convert.ToInt32(botRow);
                sharedRecord.LastColumn = CellKeyFactory.TryParseCellName(rightCol);
                formula = UtilityMethods.RemoveDollarSign(formula);
                // The shared formula is parsed relative to this cell's 1-based row and column.
                sharedRecord.Formula = this.formulaUtil.ParseString(formula, iRow, iColumn, sheet);
                CellRecordTable table = records.Table;
                // The definition is stored under sharedIndex, which is the key the lookup below
                // uses.
                table.AddSharedFormula(0, (int)sharedIndex, sharedRecord);
            }
        }
        FormulaRecord formulaRecord = (FormulaRecord)RecordFactory.GetRecord(TBIFFRecord.Formula);
        // This lookup runs for every call, so the definition for sharedIndex must already be in
        // the table, added by this call or an earlier one.
        CellRange2 shared = records.Table.GetSharedFormulas()[(int)sharedIndex];
        // The shared expression is converted for this cell's 0-based position. A cell at row 3,
        // column 2 passes 2 and 1.
        formulaRecord.ParsedExpression = FormulaUtil.ConvertSharedFormula(shared, sheet.ParentWorkbook, iRow - 1, iColumn - 1);
        formulaRecord.Row = iRow - 1;
        formulaRecord.Column = iColumn - 1;
        formulaRecord.ExtendedFormatIndex = (ushort)iExendedFormat;
        formulaRecord.CalculateOnOpen = calculateOnOpen;
        formulaRecord.SharedFormulaIndex = (int)sharedIndex;
        // Only the cell whose reference parsed into a definition is marked as the owner.
        if (isRange)
            formulaRecord.SharedFormulaOwner = 1;
        records.SetCellRecord(iRow, iColumn, formulaRecord);
    }
}
