/*
 * Reads worksheet parts from XML into the spreadsheet model: horizontal and vertical page breaks,
 * the defined-name list, typed cell values, cached formula results, array formulas and shared
 * formulas. The break and defined-name readers start with the XmlReader on a container element and
 * consume everything through its closing tag, so the caller's reader goes on from the next
 * sibling. The value readers turn a text value into a typed cell write chosen by CellValueKind.
 * ParseFormula reads the cell block at index number in the cell table, which it inserts itself
 * when refers and value describe a cell or range.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MSODrawing;
using MellaRio.Core.Spreadsheet.Shape;
using MellaRio.Core.Parser.CustomProperty;
using MellaRio.Core.Parser.Biff_Records.MSODrawing.Escher;
using MellaRio.Core.Parser.Biff_Records.Obj.SubRecords.ChartSubRecords;
using MellaRio.Core.RichText;
using MellaRio.Core.Parser.Biff_Records.Chart;
using MellaRio.Core.Parser.Biff_Records.MSODrawing.Office_Art_Records;
using MellaRio.Core.Convertors.XlsToXlsx;
using MellaRio.Core.Parser.Biff_Records.Figure;
using MellaRio.Core.Parser.Biff_Records.AutoFilter;
using MellaRio.Core.Parser.Biff_Records.ListObjects;
using MellaRio.Core.Convertors.XlsxToXls;
using MellaRio.Core.Parser.Biff_Records.SharePoint;
using MellaRio.Core.Parser.Biff_Records.Conditional;
using MellaRio.Core.Parser.Biff_Records.Security;
using MellaRio.Core.Parser.Biff_Records.PivotTables;
using MellaRio.Core.Parser.Biff_Records.Query_Table;
using MellaRio.Core.Parsing;
using MellaRio.Core.RichText.XlsSpan;
using MellaRio.Core.Parser.Biff_Records.Obj.SubRecords;
using MellaRio.Core.Formatting.Internal;

internal partial class WorksheetReader2
{
    
    /// <summary>
    /// parse row break collection
    /// </summary>
    void parseHBreaks(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        
        if (sheet == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        
        // Moves off the container's start tag onto its first child node.
        reader.Read();
        MellaRio.Core.Spreadsheet.Collections.XlsHPageBreaksCollection breakColl = sheet.HPageBreaks as MellaRio.Core.Spreadsheet.Collections.XlsHPageBreaksCollection;
        
        // Each pass handles one child node, and the Skip at the bottom moves past it and its whole
        // subtree, so nested content is never tested here.
        while (true)
        {
            // Only the container's own closing tag ends the loop; skipping it leaves the reader on
            // the node after the container.
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
            {
                reader.Skip();
                return;
            }
            
            // Child elements with any other local name are skipped without effect.
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
            {
                // A missing attribute leaves its value at 0. The first and third values go through
                // asov, while the start column uses XmlConvert.ToUInt16, which throws for text
                // outside 0 to 65535.
                int id = 0;
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
                    id = asov(reader.Value);
                
                int colStart = 0;
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
                    colStart = System.Xml.XmlConvert.ToUInt16(reader.Value);
                
                int colEnd = 0;
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
                    colEnd = asov(reader.Value);
                
                // Clamps the end column to the last valid index; with MaxColumnCount 256, an end
                // of 300 becomes 255.
                if (colEnd >= sheet.Workbook.MaxColumnCount)
                    colEnd = sheet.Workbook.MaxColumnCount - 1;
                
                // All three values are cast to ushort, so only their low 16 bits reach the break
                // info.
                spr11091.PageBreakInfo rowBreak = new spr11091.PageBreakInfo((ushort)id, (ushort)colStart, (ushort)colEnd);
                
                MellaRio.HPageBreak pageBreak = new MellaRio.HPageBreak(sheet.AppImplementation as ExcelObjectFactory, sheet, rowBreak);
                
                // The mere presence of this attribute marks the break as manual; its value is
                // never read.
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
                {
                    pageBreak.Type = MellaRio.PageBreakType.Manual;
                }
                
                breakColl.emj(pageBreak);
            }
            
            reader.Skip();
        }
    }
    
    /// <summary>
    /// parse column break collection
    /// </summary>
    void parseVBreaks(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        
        if (sheet == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        
        // Moves off the container's start tag onto its first child, as in parseHBreaks.
        reader.Read();
        MellaRio.Core.Spreadsheet.Collections.XlsVPageBreaksCollection breakColl = sheet.VPageBreaks as MellaRio.Core.Spreadsheet.Collections.XlsVPageBreaksCollection;
        
        while (true)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
            {
                reader.Skip();
                return;
            }
            
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                // Each attribute is parsed with XmlConvert.ToInt32 and defaults to 0 when absent.
                // Unlike the row-break reader, there is no clamp against a workbook limit.
                int id = 0;
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
                    id = System.Xml.XmlConvert.ToInt32(reader.Value);
                
                int rowStart = 0;
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
                    rowStart = System.Xml.XmlConvert.ToInt32(reader.Value);
                
                int rowEnd = 0;
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
                    rowEnd = System.Xml.XmlConvert.ToInt32(reader.Value);
                
                // The ushort casts keep only the low 16 bits, so 70000 would become 4464.
                spr337.PageBreakInfo colBreak = new spr337.PageBreakInfo((ushort)id, (ushort)rowStart, (ushort)rowEnd);
                MellaRio.VPageBreak pageBreak = new MellaRio.VPageBreak(sheet.AppImplementation as ExcelObjectFactory, sheet, colBreak);
                
                // Presence alone makes the break manual; the attribute value is ignored.
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
                {
                    pageBreak.Type = MellaRio.PageBreakType.Manual;
                }
                
                breakColl.eik(pageBreak);
            }
            
            reader.Skip();
        }
    }
    
    void parseDefinedNames(System.Xml.XmlReader reader)
    {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        
        // The reader must already sit on the container element, or an XmlException is thrown.
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        
        // IsEmptyElement must be captured before Read, because after Read the reader is on another
        // node.
        bool isEmpty = reader.IsEmptyElement;
        reader.Read();
        
        // A self-closing container has no end tag, so the one Read has already moved past it.
        if (isEmpty)
            return;
        
        // Matching child elements go to parseDefinedName. Any other node (whitespace, text, other
        // elements) is stepped over one node at a time.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
            {
                // parseDefinedName leaves the reader on an attribute, so the next pass sees a
                // non-element node and its Read moves on to the node after that element's start
                // tag.
                parseDefinedName(reader);
            }
            else
            {
                reader.Read();
            }
        }
        
        // Consumes the container's closing tag.
        reader.Read();
    }
    
    void parseDefinedName(System.Xml.XmlReader reader)
    {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

        string name;
        // Uses the local-name-plus-namespace overload, so the attribute must carry that namespace;
        // if it is missing, a message-less XmlException is thrown.
        if (!reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
            throw new System.Xml.XmlException();
        
        name = reader.Value;
        
        // The reader is left on the attribute; parseDefinedNames supplies the Read that moves on.
        asmy.DataHolder.aloi(name);
    }
    
    /// <summary>
    /// parse cell value
    /// </summary>
    private void ParseValue(SheetXmlWriter4.CellValueKind valueType, string value, MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells, int row, int column, int xfIndex)
    {
        // Null or empty text writes nothing, and this happens before the null check on cells.
        if (null == value || value.Length == 0)
            return;

        if (cells == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));

        double number = 0;
        // A Number whose text does not parse is stored as text through ere, the same call used for
        // inline strings.
        if (valueType == SheetXmlWriter4.CellValueKind.Number && !double.TryParse(value, out number))
        {
            cells.ere(row, column, xfIndex, value);
            return;
        }

        switch (valueType)
        {
            case SheetXmlWriter4.CellValueKind.Number:
                cells.SetNumberValue(row, column, System.Xml.XmlConvert.ToDouble(value), xfIndex);
                break;
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws on anything
            // else.
            case SheetXmlWriter4.CellValueKind.Boolean:
                cells.SetBooleanValue(row, column, System.Xml.XmlConvert.ToBoolean(value), xfIndex);
                break;
            case SheetXmlWriter4.CellValueKind.Error:
                cells.SetErrorValue(row, column, value, xfIndex);
                break;
            // Both string kinds treat the text as an integer index for SetSingleStringValue; text
            // that is not an integer makes XmlConvert.ToInt32 throw.
            case SheetXmlWriter4.CellValueKind.String:
            case SheetXmlWriter4.CellValueKind.SharedString:
                cells.SetSingleStringValue(row, column, xfIndex, System.Xml.XmlConvert.ToInt32(value));
                break;
            case SheetXmlWriter4.CellValueKind.InlineString:
                cells.ere(row, column, xfIndex, value);
                break;
            // The date is stored as an OLE Automation serial number; for example, 2000-01-01
            // becomes 36526. Text that fails to parse leaves time at DateTime.MinValue, whose
            // ToOADate is 0.
            case SheetXmlWriter4.CellValueKind.DateTime:
                {
                    DateTime time = DateTime.MinValue;
                    DateTime.TryParse(value, out time);
                    double oatime = time.ToOADate();
                    // Updates the extended format entry for xfIndex with a fixed string argument
                    // before the serial number is written.
                    asmy.InnerExtFormats.lge(xfIndex).__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                    cells.SetNumberValue(row, column, oatime, xfIndex);
                }
                break;

        }
    }

    /// <summary>
    /// parse cell extformula value
    /// </summary>
    void ParseValue(MellaRio.Core.IInternalWorksheet sheet, SheetXmlWriter4.CellValueKind valueType, string value, int row, int column)
    {
        // A null value throws NullReferenceException, not ArgumentNullException.
        if (value == null)
            throw new System.NullReferenceException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));

        // Writes a formula's cached result with no format index. The String, SharedString and
        // DateTime kinds match no case and write nothing.
        switch (valueType)
        {
            case SheetXmlWriter4.CellValueKind.Number:
                {
                    double number;
                    // Unparsable number text, including an empty string, is stored as a string
                    // result.
                    if (double.TryParse(value, out number))
                    {
                        sheet.SetFormulaNumberValue(row, column, System.Xml.XmlConvert.ToDouble(value));
                    }
                    else
                    {
                        sheet.SetFormulaStringValue(row, column, value);
                    }
                }
                break;
            case SheetXmlWriter4.CellValueKind.Boolean:
                sheet.SetFormulaBoolValue(row, column, System.Xml.XmlConvert.ToBoolean(value));
                break;
            case SheetXmlWriter4.CellValueKind.Error:
                sheet.SetFormulaErrorValue(row, column, value);
                break;
            case SheetXmlWriter4.CellValueKind.InlineString:
                sheet.SetFormulaStringValue(row, column, value);
                break;
        }
    }
    
    private void ParseRef(MellaRio.Core.Spreadsheet.XlsWorksheet worksheet, string value, string refers, int index)
    {
        if (worksheet == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        if (value == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        if (refers == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));

        // Builds an array formula record: the formula text is normalized by bur and compiled
        // against the worksheet, then the range in refers sets its bounds.
        ArrayFormulaRecord array = BiffRecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array) as ArrayFormulaRecord;
        string rowS, columnS, rowE, columnE;
        value = MellaRio.Core.Spreadsheet.UtilityMethods.bur(value);
        array.__n5feceb66ffc86f38d952786c(this.formulaUtil.cmz(value, worksheet, null));
        rowS = null;
        columnS = null;
        rowE = null;
        columnE = null;
        // When refers parses as a two-corner range, each row string and column name is converted
        // and reduced by one to a zero-based index; row "5" becomes 4.
        if (this.formulaUtil.cmz(refers, false, out rowS, out columnS, out rowE, out columnE))
        {
            array.__n4e07408562bedb8b60ce05c1(Convert.ToInt32(rowS) - 1);
            array.__nd4735e3a265e16eee03f5971(CellReference.kr(columnS) - 1);
            array.__n6b86b273ff34fce19d6b804e(Convert.ToInt32(rowE) - 1);
            array.__n4e07408562bedb8b60ce05c1(CellReference.kr(columnE) - 1);
        }
        else
        {
            // Otherwise kr splits refers as a single reference into two numbers, and the same pair
            // fills both the start and end setters.
            int colRowS = 0;
            int colRowE = 0;
            CellReference.kr(refers, out colRowS, out colRowE);
            array.__n4e07408562bedb8b60ce05c1(colRowS - 1);
            array.__nd4735e3a265e16eee03f5971(colRowE - 1);
            array.__n6b86b273ff34fce19d6b804e(colRowS - 1);
            array.__n4e07408562bedb8b60ce05c1(colRowE - 1);
        }
        // The range is looked up by the same refers text, and aqj attaches the record at the given
        // index.
        MellaRio.Core.Spreadsheet.XlsRange range = worksheet.AllocatedRange[refers] as MellaRio.Core.Spreadsheet.XlsRange;
        range.aqj(array, index);
    }
    
    private void ParseFormula(MellaRio.Core.Spreadsheet.XlsWorksheet worksheet, string value, string refers, uint number, int rowIndex, int columnIndex, int xfIndex, bool isRightToLeft)
    {
        MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells = worksheet.CellRecords;
        string rowS, columnS, rowE, columnE;
        bool isRange = false;
        // A shared formula record is built only when both refers and value are non-null.
        if (refers != null && value != null)
        {
            rowS = null;
            columnS = null;
            rowE = null;
            columnE = null;
            CellBlock2 sharedFmlRecord = BiffRecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.SharedFormula2) as CellBlock2;
            // refers is tried first as a range and then as a single cell; for a single cell the
            // end equals the start.
            isRange = this.formulaUtil.cmz(refers, false, out rowS, out columnS, out rowE, out columnE);
            if (!isRange)
            {
                isRange = MellaRio.Core.Spreadsheet.FormulaUtil.IsCell(refers, false, out rowS, out columnS);
                if (isRange)
                {
                    rowE = rowS;
                    columnE = columnS;
                }
            }

            if (isRange)
            {
                // These bounds are stored as parsed, not shifted by one as in ParseRef.
                int row = System.Convert.ToInt32(rowS);
                int column = CellReference.kr(columnS);
                sharedFmlRecord.__n4e07408562bedb8b60ce05c1(row);
                sharedFmlRecord.__nd4735e3a265e16eee03f5971(column);
                sharedFmlRecord.__n6b86b273ff34fce19d6b804e(Convert.ToInt32(rowE));
                sharedFmlRecord.__n4e07408562bedb8b60ce05c1(CellReference.kr(columnE));
                value = MellaRio.Core.Spreadsheet.UtilityMethods.bur(value);
                // The formula is compiled relative to the 1-based rowIndex and columnIndex.
                sharedFmlRecord.__n5feceb66ffc86f38d952786c(this.formulaUtil.cmz(value, rowIndex, columnIndex, worksheet));
                
                RowBlock dataTable = cells.Table;
                int number1 = dataTable.CellBlocks().Count;
                // Inserts the shared record into the cell table at position number, where the read
                // below expects it.
                dataTable.__n5feceb66ffc86f38d952786c(0, (int)number, sharedFmlRecord);
            }
        }

        FormulaRecord3 formula = BiffRecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula) as FormulaRecord3;
        // Reads the block at position number; when no shared record was inserted in this call,
        // this is whatever block already holds that index.
        CellBlock2 fmlrecord = cells.Table.CellBlocks()[(int)number];
        // Converts the block into this cell's formula tokens at the zero-based cell position.
        formula.vke(MellaRio.Core.Spreadsheet.FormulaUtil.cmz(fmlrecord, worksheet.ParentWorkbook, rowIndex - 1, columnIndex - 1));
        formula.__n4e07408562bedb8b60ce05c1(rowIndex - 1);
        formula.__n4b227777d4dd1fc61c6f884f(columnIndex - 1);
        formula.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
        formula.vkj(isRightToLeft);
        // vkb keeps the block index, and vkc is set to 1 only when this call built the shared
        // record.
        formula.vkb = (int)number;
        if (isRange)
        {
            formula.vkc = 1;
        }
        
        // The cell is written at the original 1-based coordinates, while the record itself holds
        // zero-based ones.
        cells.ere(rowIndex, columnIndex, formula);
    }

}
