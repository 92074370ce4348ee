/*
 * Turns the cell records of one stored row into XML cell elements, passing style, type, formula
 * and value for each cell. WriteSheetData walks the row with an enumerator. It writes multi-cell
 * and blank records itself and sends every other record to WriteCell. WriteCell then calls the
 * formula and value writers in a fixed order. Record rows and columns are zero-based and are
 * shifted by one before they become cell addresses. Every writer maps a record's XF index to an
 * output style index through the shared styleIndexes dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XlsxWorkbookSerializer
{
    /// <summary>
    /// Each record in the row goes down exactly one path. The continue statements stop MulRK,
    /// MulBlank and Blank records from also reaching WriteCell, which would write them a second
    /// time as ordinary cells.
    /// </summary>
    private void WriteSheetData(XmlWriter writer, RowStorage row,
      XlsCellRecordCollection cells,
      Dictionary<int, int> styleIndexes, string cellTag)
    {
        RowStorageEnumerator enumerator;
        BiffRecordRaw record;
        TBIFFRecord recordType;
        CellRecord10 blank;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("*+,-./012345", 14));
        if (row == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("*+,-./012345", 14));
        if (cells == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("*+,-./012345", 14));
        // This same enumerator instance is passed on to WriteCell, which asks it for the array
        // formula tied to the current formula record, so it must stay positioned on that record.
        enumerator = row.GetEnumerator(recordExtractor) as RowStorageEnumerator;
        while (enumerator.MoveNext())
        {
            record = enumerator.Current as BiffRecordRaw;
            recordType = record.TypeCode;

            switch (recordType)
            {
                case TBIFFRecord.MulRK:
                    this.WriteMulRkCells(writer, record as MulRkRecord, styleIndexes);
                    continue;
                case TBIFFRecord.MulBlank:
                    this.WriteMulBlankCells(writer, record as MulBlankRecord2, styleIndexes);
                    continue;
                case TBIFFRecord.Blank:
                    blank = record as CellRecord10;

                    // Blank records become value-less styled cells. For example, a record at row
                    // 0, column 2 is written as row 1, column 3.
                    this.WriteStyledCell(writer, blank.Row() + 1, 
                        blank.Column()
                        + 1, (int)blank.XFIndex(),
                        styleIndexes);
                    continue;
            }
            
            this.WriteCell(writer, record, enumerator, cells, styleIndexes, cellTag);
        }
    }

    /// <summary>
    /// XmlWriter requires attributes before child content, so the address, style and type
    /// attributes are all written before the formula and value children.
    /// </summary>
    private void WriteCell(XmlWriter writer, BiffRecordRaw record, RowStorageEnumerator enumerator,
      XlsCellRecordCollection cells, Dictionary<int, int> styleIndexes, string cellTag)
    {

        BiffRecord2 cell;
        string address, typeName, inlineText;
        CellType cellType;
        ArrayFormulaRecord2 arrayFormula;
        FormulaRecord formula;
        int styleIndex;

        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("56789:;4", 18));
        if (record == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("56789:;4", 18));
        if (cells == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("56789:;4", 18));
        if (enumerator == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("56789:;4", 18));
        writer.WriteStartElement(cellTag);

        cell = record as BiffRecord2;
        // GetCellName takes the one-based column first and the row second.
        address = CellAddressHelper.GetCellName(cell.Column() + 1, cell.Row() + 1);
        WriteStringAttributeIfChanged(writer, RecordTableEnumerator.DecodeString("56789:;4", 18), address, null);

        // The style attribute is written only when the cell's XF index has an entry in
        // styleIndexes. If styleIndexes is null or has no entry, the attribute is left out.
        if (styleIndexes != null && styleIndexes.ContainsKey(cell.XFIndex()))
        {
            styleIndex = cell.XFIndex();
            styleIndex = styleIndexes[styleIndex];
            WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("56789:;4", 18), styleIndex, 0);
        }

        cellType = this.GetCellType(record, out typeName);
        inlineText = null;

        // The inline-string table is keyed by the address text built above. A hit replaces the
        // type from GetCellType and keeps the text for WriteCellValue.
        if (GetStringTable().InlineStrings.TryGetValue(address, out inlineText) == true)
        {
            cellType = CellType.inlineStr;
            typeName = RecordTableEnumerator.DecodeString("56789:;4", 18);
        }

        WriteStringAttributeIfChanged(writer, RecordTableEnumerator.DecodeString("56789:;4", 18), typeName, RecordTableEnumerator.DecodeString("56789:;4", 18));

        if (record.TypeCode == TBIFFRecord.Formula)
        {
            formula = record as FormulaRecord;

            // The enumerator's array record decides the form. Without one the cell gets a normal
            // formula element; with one it gets an array formula element for the whole range.
            if ((arrayFormula = enumerator.GetArrayRecord()) == null)
                this.WriteFormulaCell(writer, formula, cells);
            else
                this.WriteArrayFormula(writer, arrayFormula);

            this.WriteCell(writer, formula, cellType, enumerator);
        }

        // This runs for every record type. WriteCellValue writes nothing for types its switch does
        // not list.
        this.WriteCellValue(writer, record, cellType, inlineText);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Expects a row and column that are already one-based. The style comes from styleIndexes when
    /// xfIndex is mapped. Otherwise, if xfIndex - 1 is mapped, the workbook's DefaultXFIndex is
    /// used. If neither is mapped, xfIndex - 1 itself is used. For example, unmapped 20 with 19
    /// mapped gives DefaultXFIndex, while unmapped 20 with 19 unmapped gives 19.
    /// </summary>
    private void WriteStyledCell(XmlWriter writer, int row, int column, int xfIndex, Dictionary<int, int> styleIndexes)
    {
        int styleIndex;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("=>?!\"#$7", 15));
        if (styleIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("=>?!\"#$7", 15));

        writer.WriteStartElement(RecordTableEnumerator.DecodeString("=>?!\"#$7", 15));
        WriteStringAttributeIfChanged(writer, RecordTableEnumerator.DecodeString("=>?!\"#$7", 15), CellAddressHelper.GetCellName(column, row), string.Empty);

        if (styleIndexes.TryGetValue(xfIndex, out styleIndex) == false)
        {
            if (styleIndexes.ContainsKey(xfIndex - 1))
                styleIndex = workbook.DefaultXFIndex;
            else
                styleIndex = xfIndex - 1;
        }

        WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("=>?!\"#$7", 15), styleIndex, 0);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Expands one record into styled cells on consecutive columns, one for each XF entry. A first
    /// column of 3 with three entries gives one-based columns 4, 5 and 6.
    /// </summary>
    private void WriteMulBlankCells(XmlWriter writer,
      MulBlankRecord2 record, Dictionary<int, int> styleIndexes)
    {
        int row, firstColumn;
        List<ushort>
         xfIndexes;
        int index, count;

        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("%&'()*", 0));
        if (record == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("%&'()*", 0));
        if (styleIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("%&'()*", 0));
        row = record.Row() + 1;
        firstColumn = record.FirstColumn() + 1;
        xfIndexes = record.ColumnIndexes();

        index = 0;
        count = xfIndexes.Count;
        while (index < count)
        {
            // Each ushort XF entry is widened to int so WriteStyledCell can look it up.
            this.WriteStyledCell(writer, row, firstColumn + index,
                Convert.ToInt32(xfIndexes[index]), styleIndexes);

            index++;
        }
    }

    /// <summary>
    /// Each RK entry becomes a cell with an address, a style and a numeric child element. The
    /// styleIndexes indexer is used directly here, so an XF index with no entry throws
    /// KeyNotFoundException instead of falling back as WriteStyledCell does.
    /// </summary>
    private void WriteMulRkCells(XmlWriter writer, MulRkRecord record,
      Dictionary<int, int> styleIndexes)
    {
        int row, firstColumn;
        List<MulRkRecord.RkCell
         > rkCells;
        int index, count;
        MulRkRecord.RkCell rkCell;
        int xfIndex, styleIndex;

        if (writer == null)
            throw new ArgumentNullException(
              RecordTableEnumerator.DecodeString("/01234567", 18));
        if (record == null)
            throw new ArgumentNullException(
              RecordTableEnumerator.DecodeString("/01234567", 18));
        if (styleIndexes == null)
            throw new ArgumentNullException(
              RecordTableEnumerator.DecodeString("/01234567", 18));
        row = record.Row() + 1;
        firstColumn = record.FirstColumn() + 1;
        rkCells = record.Cells();

        index = 0;
        count = rkCells.Count;
        while (index < count)
        {
            writer.WriteStartElement(RecordTableEnumerator.DecodeString("/01234567", 18));
            rkCell = rkCells[index];
            WriteStringAttributeIfChanged(writer, RecordTableEnumerator.DecodeString("/01234567", 18),
              CellAddressHelper.GetCellName(firstColumn + index, row),
              string.Empty);
            xfIndex = rkCell.XFIndex();
            styleIndex = styleIndexes[xfIndex];
            WriteIntAttribute(writer, RecordTableEnumerator.DecodeString("/01234567", 18),
              styleIndex, 0);
            // XmlConvert formats the double in a culture-invariant form, so decimal separators do
            // not depend on the machine's locale.
            writer.WriteElementString(
              RecordTableEnumerator.DecodeString("/01234567", 18),
              XmlConvert.ToString(rkCell.Number()));
            writer.WriteEndElement();
            index++;
        }
    }

    /// <summary>
    /// Writes the array formula element with two fixed attributes, the formula text and the
    /// one-based range the array covers. The length check runs after the element has been started.
    /// </summary>
    private void WriteArrayFormula(XmlWriter writer, ArrayFormulaRecord2
        record)
    {
        string formulaText;
        string range;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("89:;<=>?@A", 9));
        if (record == null)
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("89:;<=>?@A", 9));

        writer.WriteStartElement(RecordTableEnumerator.DecodeString("89:;<=>?@A", 9));
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("89:;<=>?@A", 9),
            FormulaType.array.ToString());
        writer.WriteAttributeString(
            RecordTableEnumerator.DecodeString("89:;<=>?@A", 9),
            RecordTableEnumerator.DecodeString("89:;<=>?@A", 9));
        formulaText = formulaUtil.FormulaToString(record.Formula());

        #region Code for Check formula Legth  
        // The limit is 8192 characters. Text of exactly 8192 characters passes.
        if (formulaText.Length > 8192)
        {
            throw new ApplicationException(RecordTableEnumerator.DecodeString("BCDEFGHI", 9) + 8192 + RecordTableEnumerator.DecodeString("JKLMNOPQR", 9));
        }
        #endregion
        // GetCellRange takes the row before the column, unlike GetCellName. A record spanning rows
        // 0-1 and columns 0-2 gives the range from (1,1) to (2,3).
        range = CellAddressHelper.GetCellRange(record.FirstRow() + 1, record.FirstColumn() + 1,
            record.LastRow() + 1, record.LastColumn() + 1);
        writer.WriteAttributeString(RecordTableEnumerator.DecodeString("89:;<=>?@A", 9), range);
        writer.WriteString(formulaText);
        writer.WriteEndElement();
    }

    /// <summary>
    /// When the first token is an expression reference, the referenced row is looked up. If that
    /// row holds an array formula at the referenced column, nothing is written, because that
    /// formula is written elsewhere. Otherwise the token list is prepared, parsed to text, stripped
    /// of a leading '=', checked for length and written.
    /// </summary>
    private void WriteFormulaCell(XmlWriter writer, FormulaRecord record,
      XlsCellRecordCollection cells)
    {
        Ptg token;
        ExpressionPtg expression;
        RowStorage
         row;
        string formulaText;
        bool calculate;

        if (writer == null)
            throw new ArgumentNullException(
              RecordTableEnumerator.DecodeString("STUVWXYZ[\\", 4));
        if (record == null)
            throw new ArgumentNullException(
              RecordTableEnumerator.DecodeString("STUVWXYZ[\\", 4));
        if (cells == null)
            throw new ArgumentNullException(
              RecordTableEnumerator.DecodeString("STUVWXYZ[\\", 4));

        // The token list is indexed directly, so an empty formula throws here.
        token = record.Formula()[0];

        if (token.TokenCode == FormulaToken.tExp)
        {
            expression = token as ExpressionPtg;
            row = cells.Table.RowStorages().GetRow(expression.Row());

            if (row.HasArrayFormula(expression.Column()))
                return;
        }

        // PrepareFormula runs before ParsePtgArray on the same token list, so ParsePtgArray works
        // on the prepared tokens.
        formulaUtil.PrepareFormula(record.Formula());
        formulaText = formulaUtil.ParsePtgArray(record.Formula(), 0, 0, false, null, false, true, cells.sheet as IWorksheet);

        // The parsed text is indexed at position 0, so it must not be empty.
        if (formulaText[0] == '=')
            formulaText = UtilityMethods.RemoveFirstCharacter(formulaText);

        #region Code for Check formula Legth  

        if (formulaText.Length > 8192)
        {
            throw new ApplicationException(RecordTableEnumerator.DecodeString("BCDEFGHI", 4) + 8192 + RecordTableEnumerator.DecodeString("JKLMNOPQR", 4));
        }
        #endregion

        writer.WriteStartElement(RecordTableEnumerator.DecodeString("STUVWXYZ[\\", 4));

        // A formula that IsValidFormula accepts keeps the record's calculate-on-open flag. Any
        // other formula is marked for calculation.
        if (formulaUtil.IsValidFormula(record.Formula()))
            calculate = record.CalculateOnOpen();
        else
            calculate = true;

        WriteBoolAttribute(writer, RecordTableEnumerator.DecodeString("STUVWXYZ[\\", 4), calculate, false);
        writer.WriteString(formulaText);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the value child for each record type in the switch. Formula records and other
    /// unlisted types get no value from here.
    /// </summary>
    private void WriteCellValue(XmlWriter writer,
      BiffRecordRaw record, CellType cellType,
      string inlineText)
    {
        BoolErrRecord
         boolErr;
        string value;
        TBIFFRecord recordType;
        byte code;

        if (writer == null)
            throw new ArgumentNullException(
              RecordTableEnumerator.DecodeString("]^_`abcdef", 19));
        if (record == null)
            throw new ArgumentNullException(
              RecordTableEnumerator.DecodeString("]^_`abcdef", 19));

        recordType = record.TypeCode;

        switch (recordType)
        {
            case TBIFFRecord.LabelSST:
                // Inline text is written as two nested elements carrying an attribute.
                // Shared-string cells otherwise store only their numeric index into the string
                // table.
                if (cellType == CellType.inlineStr)
                {
                    writer.WriteStartElement(RecordTableEnumerator.DecodeString("]^_`abcdef", 19));
                    writer.WriteStartElement(RecordTableEnumerator.DecodeString("]^_`abcdef", 19));
                    // This overload takes a local name, a namespace and a value. Passing null as
                    // the namespace writes the attribute with no namespace.
                    writer.WriteAttributeString(
                      RecordTableEnumerator.DecodeString("]^_`abcdef", 19), null, RecordTableEnumerator.DecodeString("]^_`abcdef", 19));
                    writer.WriteString(inlineText);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                else
                    writer.WriteElementString(
                      RecordTableEnumerator.DecodeString("]^_`abcdef", 19),
                      ((LabelSSTRecord2)record).SSTIndex().ToString());
                return;
            case TBIFFRecord.Number:
            case TBIFFRecord.RK:
                // Number and RK records are both cast to NumberRecord, so an RK record must be
                // usable as one here.
                writer.WriteElementString(
                  RecordTableEnumerator.DecodeString("]^_`abcdef", 19),
                  XmlConvert.ToString(((NumberRecord)record).Value()));
                return;
            case TBIFFRecord.Label:
                writer.WriteElementString(
                  RecordTableEnumerator.DecodeString("]^_`abcdef", 19),
                  ((LabelRecord2)record).Text());
                return;
            case TBIFFRecord.BoolErr:
                boolErr = (BoolErrRecord)record;

                // Error values are turned into their names through ErrorCodeToName. Boolean values
                // are written as their raw byte, so a byte of 1 becomes "1".
                if (boolErr.IsErrorCode())
                {
                    value = FormulaUtil.ErrorCodeToName[boolErr.Value()];
                }
                else
                {
                    code = boolErr.Value();
                    value = code.ToString();
                }

                writer.WriteElementString(RecordTableEnumerator.DecodeString("]^_`abcdef", 19), value);
                return;
        }
    }
}
