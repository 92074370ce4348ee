/*
 * Reads worksheet row and cell XML elements into the sheet's internal row, cell and formula
 * records. ReadRow applies a row's attributes to its record block and widens the sheet's
 * FirstRow/LastRow. It then hands each child element named cellTag to ReadCells, which handles
 * inline string, formula and value children and writes a blank when none appear. ReadFormula
 * builds the formula text and dispatches on the formula type. Every method expects the reader on
 * its element's start tag, and all share xfIndexes, which maps the file's style numbers to
 * workbook XF indexes.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// rowIndex is the caller's running 1-based row, used when the element has no "r" attribute;
    /// the row actually used is returned, so a caller can pass 5 for an unnumbered row and get 5
    /// back.
    /// </summary>
    private int ReadRow(XmlReader reader, IInternalWorksheet sheet, List<int> xfIndexes, string cellTag, int rowIndex)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException("sheet");
        }

        if (reader.LocalName != "row")
        {
            throw new XmlException("Unexpected xml tag.");
        }

        int row = 0;
        int xfIndex = this.workbook.DefaultXFIndex;
        int rowHeight = sheet.DefaultPrintRowHeight;
        bool isFormatted = false;
        // The "r" value is 1-based and replaces rowIndex; negatives throw, and 0 is read as row 1.
        if (reader.MoveToAttribute("r"))
        {
            row = XmlConvert.ToInt32(reader.Value);
            if (row < 0)
            {
                throw new XmlException("Invalid row index.");
            }

            if (row == 0)
            {
                row = 1;
            }

            rowIndex = row;
        }
        else
        {
            row = rowIndex;
        }

        // Row records are addressed zero-based, hence row - 1.
        BiffRecordBlock internalRow = WorksheetCellHelper.GetCellRecord(sheet, row - 1, true);
        if (reader.MoveToAttribute("collapsed"))
        {
            internalRow.Collapsed(XmlConvert.ToBoolean(reader.Value));
        }

        // The customFormat flag is held back and only written after the cells have been read.
        isFormatted = reader.MoveToAttribute("customFormat") ? XmlConvert.ToBoolean(reader.Value) : false;

        if (reader.MoveToAttribute("customHeight"))
        {
            internalRow.BadFontHeight(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("outlineLevel"))
        {
            internalRow.__n5feceb66ffc86f38d952786c(XmlConvert.ToUInt16(reader.Value));
        }

        // Height is in points, capped at 409.5 and stored in twentieths: 15 becomes 300, and 500
        // is capped to 8190.
        if (reader.MoveToAttribute("ht"))
        {
            double height = XmlConvert.ToDouble(reader.Value);
            if (height > 409.5d)
            {
                height = 409.5d;
            }

            rowHeight = (int)(height * 20.0);
            internalRow.IsReady(true);
        }

        // A style number past the end of xfIndexes keeps the workbook default; a negative one
        // reaches the list indexer, which throws.
        if (reader.MoveToAttribute("s"))
        {
            int styleIndex = XmlConvert.ToInt32(reader.Value);
            if (styleIndex < xfIndexes.Count)
            {
                xfIndex = xfIndexes[styleIndex];
            }
        }

        if (reader.MoveToAttribute("hidden"))
        {
            internalRow.ZeroHeight(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("thickBot"))
        {
            internalRow.SpaceBelow(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute("thickTop"))
        {
            internalRow.SpaceAbove(XmlConvert.ToBoolean(reader.Value));
        }

        // Both values are written even without "s" or "ht", so such a row gets the default XF and
        // the sheet's DefaultPrintRowHeight.
        internalRow.XfIndex((ushort)xfIndex);
        internalRow.RowHeight((ushort)rowHeight);
        // A negative FirstRow counts as not yet set; both bounds hold 1-based rows.
        if (sheet.FirstRow < 0 || sheet.FirstRow > row)
        {
            sheet.FirstRow = row;
        }

        if (sheet.LastRow < row)
        {
            sheet.LastRow = row;
        }

        // Returns from the attribute nodes so that IsEmptyElement refers to the row element
        // itself.
        reader.MoveToElement();
        // Each cell returns the column it used, and the next cell without "r" defaults to one past
        // it: after r="C3" returns 3, an unaddressed cell gets column 4.
        int columnIndex = 1;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == cellTag)
                {
                    columnIndex = this.ReadCells(reader, sheet, xfIndexes, row, columnIndex);
                    columnIndex++;
                }

                // Skip moves on to the next sibling; children not named cellTag are passed over
                // here.
                reader.Skip();
            }
        }

        internalRow.Formatted(isFormatted);
        return rowIndex;
    }

    /// <summary>
    /// row and column are 1-based defaults that a cell reference in "r" overrides; the column used
    /// is returned to ReadRow.
    /// </summary>
    private int ReadCells(XmlReader reader, IInternalWorksheet sheet, List<int> xfIndexes, int rowIndex, int columnIndex)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException("sheet");
        }

        bool hasValue = false;
        int row = rowIndex;
        int column = columnIndex;
        int xfIndex = this.workbook.DefaultXFIndex;
        // A cell without a "t" attribute is read as a number.
        SheetXmlTables.CellType type = SheetXmlTables.CellType.n;
        XlsCellRecordCollection cellRecords = sheet.CellRecords;
        if (reader.MoveToAttribute("r"))
        {
            CellKeyFactory.iy(reader.Value, out row, out column);
        }

        if (reader.MoveToAttribute("s"))
        {
            int styleIndex = XmlConvert.ToInt32(reader.Value);
            if (styleIndex < xfIndexes.Count)
            {
                xfIndex = xfIndexes[styleIndex];
            }
        }

        if (reader.MoveToAttribute("t"))
        {
            type = ParseCellType(reader.Value);
        }

        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // The inline string's index is stored as the cell value; non-null text is also
                // kept in InlineStrings under the cell key, and the workbook is marked as having
                // inline strings.
                if (reader.LocalName == "is")
                {
                    string text = string.Empty;
                    int stringIndex = this.ReadStringIndexAndValue(reader, out text);
                    SSTDictionary sst = this.workbook.InnerSST;
                    cellRecords.SetSingleStringValue(row, column, xfIndex, stringIndex);
                    if (text != null)
                    {
                        string cellKey = CellKeyFactory.iw(column, row);
                        this.arfn().InlineStrings.Add(cellKey, text);
                        if (!this.workbook.HasInlineStrings)
                        {
                            this.workbook.HasInlineStrings = true;
                        }
                    }

                    sst.RemoveDecrease(stringIndex);
                    hasValue = true;
                }

                if (reader.LocalName == "f")
                {
                    this.ReadFormula(reader, sheet, row, column, xfIndex);
                    hasValue = true;
                }

                if (reader.LocalName == "v")
                {
                    // Emptiness is captured before Read, because afterwards the reader sits on the
                    // text node or on the closing tag.
                    bool isEmpty = reader.IsEmptyElement;
                    if (!isEmpty)
                    {
                        reader.Read();
                    }

                    // If a cell already exists here, for example one created by a preceding "f"
                    // child, the value becomes that formula's result; otherwise a plain value of
                    // the parsed type is stored.
                    if (!WorksheetCellHelper.CellExists(sheet, row, column))
                    {
                        this.SetCellValue(type, reader.Value, cellRecords, row, column, xfIndex);
                    }
                    else
                    {
                        this.SetFormulaCellValue(sheet, type, reader.Value, row, column);
                    }

                    hasValue = true;
                    // For <v></v> the Read lands on the closing tag and one Skip passes it; with
                    // text, the text node and the closing tag each take a Skip, and an empty <v/>
                    // needs only one.
                    if (reader.LocalName == "v" && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        if (!isEmpty)
                        {
                            reader.Skip();
                        }

                        reader.Skip();
                    }
                }
                else
                {
                    // Any child other than "v", including "is" and "f" after their handling, is
                    // passed over here.
                    reader.Skip();
                }
            }
        }

        // A cell with no "is", "f" or "v" child becomes numeric 0 in an XlsExternWorksheet, or a
        // styled blank elsewhere.
        if (!hasValue)
        {
            if (cellRecords.sheet is XlsExternWorksheet)
            {
                this.SetCellValue(SheetXmlTables.CellType.n, "0", cellRecords, row, column, xfIndex);
            }
            else
            {
                cellRecords.SetBlank(row, column, xfIndex);
            }
        }

        return column;
    }

    //返回string类型对应的单元格类型
    private static SheetXmlTables.CellType ParseCellType(string value)
    {
        // Maps the "t" attribute by exact, case-sensitive match; any other value throws
        // ArgumentOutOfRangeException.
        switch (value)
        {
            case "b":
                return SheetXmlTables.CellType.b;
            case "e":
                return SheetXmlTables.CellType.e;
            case "inlineStr":
                return SheetXmlTables.CellType.inlineStr;
            case "n":
                return SheetXmlTables.CellType.n;
            case "s":
                return SheetXmlTables.CellType.s;
            case "str":
                return SheetXmlTables.CellType.str;
            case "d":
                return SheetXmlTables.CellType.d;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// rowIndex and columnIndex are 1-based, and xfIndex is the XF index already resolved by
    /// ReadCells.
    /// </summary>
    private void ReadFormula(XmlReader reader, IInternalWorksheet sheet, int rowIndex, int columnIndex, int xfIndex)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException("sheet");
        }

        if (reader.LocalName != "f")
        {
            throw new XmlException("Unexpected xml tag.");
        }

        string reference = null;
        // Formula text starts as "=" so that an empty "f" element still yields "=".
        string popped = "=";
        uint count = 0u;
        XLSXFormulaType arrayType = XLSXFormulaType.normal;
        XlsCellRecordCollection cellRecords = sheet.CellRecords;
        bool forPivot = false;
        if (reader.MoveToAttribute("t"))
        {
            // Enum.Parse is case-sensitive here, so an unknown type name throws.
            arrayType = (XLSXFormulaType)System.Enum.Parse(typeof(XLSXFormulaType), reader.Value, false);
        }

        // "si" is the shared-formula index, "ref" the covered range and "ca" a flag carried into
        // the record.
        if (reader.MoveToAttribute("si"))
        {
            count = XmlConvert.ToUInt32(reader.Value);
        }

        if (reader.MoveToAttribute("ref"))
        {
            reference = reader.Value;
        }

        if (reader.MoveToAttribute("ca"))
        {
            forPivot = XmlConvert.ToBoolean(reader.Value);
        }

        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                popped += reader.Value;
                // A formula text that already starts with "=" loses the doubled prefix: "=SUM(A1)"
                // becomes "==SUM(A1)", then "=SUM(A1)".
                if (popped.Substring(0, 2) == "==")
                {
                    popped = popped.Substring(1, popped.Length - 1);
                }
            }
        }

        // Array formulas are applied over the "ref" range, data tables add nothing, normal
        // formulas become a single record and shared formulas go to ReadCellFormula with their
        // "si" index.
        switch (arrayType)
        {
            case XLSXFormulaType.array:
            {
                this.ApplyRangeFormula(sheet as XlsWorksheet, popped, reference, xfIndex);
                break;
            }

            case XLSXFormulaType.dataTable:
            {
                break;
            }

            case XLSXFormulaType.normal:
            {
                popped = UtilityMethods.bva(popped);
                // An empty result after the text is processed adds no record for the cell.
                if (popped.Length > 0)
                {
                    FormulaRecord rec = (FormulaRecord)RecordFactory.ngw(TBIFFRecord.Formula);
                    rec.uyy(this.formulaUtil.cnf(popped, (IWorksheet)sheet, (Dictionary<string, string>)null));
                    // The record holds zero-based coordinates, while the collection call below
                    // takes the 1-based ones.
                    rec.__n4e07408562bedb8b60ce05c1(rowIndex - 1);
                    rec.__n4b227777d4dd1fc61c6f884f(columnIndex - 1);
                    rec.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
                    rec.uyv(forPivot);
                    cellRecords.dwe(rowIndex, columnIndex, rec);
                }

                break;
            }

            case XLSXFormulaType.shared:
            {
                this.ReadCellFormula(sheet as XlsWorksheet, popped, reference, count, rowIndex, columnIndex, xfIndex, forPivot);
                break;
            }
        }

        // Once the reader has moved onto the formula text it is skipped here; if it is still on
        // the "f" element, the caller's loop skips it.
        if (reader.LocalName != "f")
        {
            reader.Skip();
        }
    }
}
