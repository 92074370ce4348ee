/*
 * Writes a worksheet's cell records out as XML: one sheet-data element holding a row element per
 * stored row, each holding one cell element per cell record. WriteSheetData walks the row range
 * and hands each stored row to WriteRow. WriteRow writes the row attributes, then WriteRowCells
 * enumerates the row's records and sends each one to the writer for its record type. Blank and
 * multi-blank records become bare cells carrying only a reference and a style, and other records
 * go through WriteCell. Optional attributes and elements go through the IfChanged helpers, which
 * skip a value that equals its default.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// Writes the element only when the value differs from the default, so default values never
    /// appear in the output. The string comparison is by value, and a null value differs from any
    /// non-null default.
    /// </summary>
    internal static void WriteElementIfChanged(XmlWriter A_0, string A_1, string A_2, string A_3)
    {
        if (A_2 != A_3)
        {
            A_0.WriteElementString(A_1, A_2);
        }
    }
    /// <summary>
    /// Same as the overload above, but A_4 is passed as the prefix and A_1 as the local name, with
    /// a null namespace URI.
    /// </summary>
    private static void WriteElementIfChanged(XmlWriter A_0, string A_1, string A_2, string A_3, string A_4)
    {
        if (A_2 != A_3)
        {
            A_0.WriteElementString(A_4, A_1, null, A_2);
        }
    }
    /// <summary>
    /// Compares the integers before converting, so nothing is formatted when the value equals its
    /// default.
    /// </summary>
    private static void WriteElementIfChanged(XmlWriter A_0, string A_1, int A_2, int A_3)
    {
        if (A_2 != A_3)
        {
            string value = A_2.ToString();
            A_0.WriteElementString(A_1, value);
        }
    }
    /// <summary>
    /// A_2 maps stored XF indexes to the style indexes to write, A_3 is the element name used for
    /// each cell, A_4 holds extra attributes for the root element, and A_5 turns on the row spans
    /// attribute.
    /// </summary>
    public void WriteSheetData(XmlWriter A_0, XlsCellRecordCollection A_1, Dictionary<int, int> A_2, string A_3, Dictionary<string, string> A_4, bool A_5)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷엛슒쾱", 13));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷엛슒쾱", 13));
        }
        A_0.WriteStartElement(RecordTableEnumerator.b("앷엛슒쾱", 13));
        this.WriteAttributes(A_0, A_4);
        // FirstRow and LastRow are stepped as one-based numbers, and each one is turned into a
        // zero-based index by subtracting one. For example, rows 1 to 3 check indexes 0, 1 and 2,
        // and missing rows are skipped without output.
        int num = A_1.FirstRow;
        int lastRow = A_1.LastRow;
        while (num <= lastRow)
        {
            if (A_1.ContainsRow(num - 1))
            {
                this.aibi.ToString();
                SheetRecordBuffer rowStorage = A_1.Table.GetRows().GetRow(num - 1);
                this.WriteRow(A_0, rowStorage, A_1, num - 1, A_2, A_3, A_5);
            }
            num++;
        }
        A_0.WriteEndElement();
    }
    /// <summary>
    /// A null or empty map adds no attributes, and the attributes are written in the dictionary's
    /// enumeration order.
    /// </summary>
    private void WriteAttributes(XmlWriter A_0, Dictionary<string, string> A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (A_1 != null && A_1.Count != 0)
        {
            foreach (KeyValuePair<string, string> current in A_1)
            {
                A_0.WriteAttributeString(current.Key, current.Value);
            }
        }
    }
    private void WriteRow(XmlWriter A_0, SheetRecordBuffer A_1, XlsCellRecordCollection A_2, int A_3, Dictionary<int, int> A_4, string A_5, bool A_6)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤죟좛", 1));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤죟좛", 1));
        }
        A_0.WriteStartElement(RecordTableEnumerator.b("앷욤죟좛", 1));
        XmlWriter writer = A_0;
        string attributeName = RecordTableEnumerator.b("앷욤죟좛", 1);
        // The stored index is zero-based but the written row number is one-based. Because a
        // number's text is never empty, this attribute is written for every row.
        int rowNumber = A_3 + 1;
        this.WriteStringAttributeIfChanged(writer, attributeName, rowNumber.ToString(), string.Empty);
        // Spans are written only when requested and the row reports a first cell, with FirstRow
        // below zero meaning no cell range. Both ends are shifted to one-based, so cells in
        // columns 0 to 4 give the ends 1 and 5.
        if (A_6 && A_1.FirstRow >= 0)
        {
            int num = A_1.FirstRow + 1;
            int num2 = A_1.LastRow + 1;
            string spans = num.ToString() + RecordTableEnumerator.b("앷욤죟좛", 1) + num2.ToString();
            this.WriteStringAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), spans, string.Empty);
        }
        // A style is written only when the row's XF index has a mapping and is not the workbook
        // default. The mapped index is compared with 0, so a mapped index of 0 is left out.
        if (A_4 != null && A_4.ContainsKey((int)A_1.GetXFIndex()) && A_1.GetXFIndex() != this.aibg.DefaultXFIndex)
        {
            this.WriteIntAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), A_4[(int)A_1.GetXFIndex()], 0);
            this.WriteBoolAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), A_1.IsFormatted(), false);
        }
        // Row heights are stored in twentieths of a point, so dividing by 20 gives points; 255
        // gives 12.75. Heights equal to the sheet default are omitted, and for an external
        // worksheet that default is the fixed 12.75.
        if (A_2.sheet is XlsExternWorksheet)
        {
            this.WriteDoubleAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), (double)A_1.GetRowHeight() / 20.0, 12.75);
        }
        else
        {
            this.WriteDoubleAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), (double)A_1.GetRowHeight() / 20.0, A_2.sheet.DefaultRowHeight);
        }
        this.WriteBoolAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), A_1.IsEnabled(), false);
        this.WriteBoolAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), A_1.IsBadFontHeight(), false);
        this.WriteBoolAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), A_1.IsZeroHeight(), false);
        this.WriteIntAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), (int)A_1.GetOutlineLevel(), 0);
        this.WriteBoolAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), A_1.HasSpaceAbove(), false);
        this.WriteBoolAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤죟좛", 1), A_1.HasSpaceBelow(), false);
        this.WriteRowCells(A_0, A_1, A_2, A_4, A_5);
        A_0.WriteEndElement();
    }
    private void WriteRowCells(XmlWriter A_0, SheetRecordBuffer A_1, XlsCellRecordCollection A_2, Dictionary<int, int> A_3, string A_4)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤엛슒쾱", 16));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤엛슒쾱", 16));
        }
        if (A_2 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤엛슒쾱", 16));
        }
        // Records come out in the row's stored order, and each record type picks a writer. For a
        // blank record, zero-based row and column are shifted to one-based here, before
        // WriteBlankCell.
        RowStorageEnumerator rowStorageEnumerator = A_1.GetEnumerator(this.aibi) as RowStorageEnumerator;
        while (rowStorageEnumerator.MoveNext())
        {
            BiffRecordRaw biffRecordRaw = rowStorageEnumerator.Current as BiffRecordRaw;
            TBIFFRecord typeCode;
            if ((typeCode = biffRecordRaw.TypeCode) == TBIFFRecord.MulRK)
            {
                this.WriteMulRkCells(A_0, (MulRkBlock)biffRecordRaw, A_3);
            }
            else if (typeCode != TBIFFRecord.Blank)
            {
                if (typeCode != TBIFFRecord.MulBlank)
                {
                    this.WriteCell(A_0, biffRecordRaw, rowStorageEnumerator, A_2, A_3, A_4);
                }
                else
                {
                    this.WriteMulBlankCells(A_0, (MulBlankRecord)biffRecordRaw, A_3);
                }
            }
            else
            {
                BlankRecord blankRecord = (BlankRecord)biffRecordRaw;
                this.WriteBlankCell(A_0, blankRecord.GetRow() + 1, blankRecord.GetColumn() + 1, (int)blankRecord.GetXFIndex(), A_3);
            }
        }
    }
    /// <summary>
    /// A_5 is the cell element name chosen by the caller, and A_4 may be null, in which case no
    /// style attribute is written.
    /// </summary>
    private void WriteCell(XmlWriter A_0, BiffRecordRaw A_1, RowStorageEnumerator A_2, XlsCellRecordCollection A_3, Dictionary<int, int> A_4, string A_5)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤퐮퀋䘑", 1));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤퐮퀋䘑", 1));
        }
        if (A_3 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤퐮퀋䘑", 1));
        }
        if (A_2 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤퐮퀋䘑", 1));
        }
        A_0.WriteStartElement(A_5);
        BiffRecord2 cellRecord = A_1 as BiffRecord2;
        // The reference is built from one-based column then row, so the record at row 0, column 0
        // is passed as column 1, row 1.
        string text3 = CellAddressFormatter.GetCellName(cellRecord.GetColumn() + 1, cellRecord.GetRow() + 1);
        this.WriteStringAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤퐮퀋䘑", 1), text3, null);
        if (A_4 != null && A_4.ContainsKey((int)cellRecord.GetXFIndex()))
        {
            int num = cellRecord.GetXFIndex();
            num = A_4[num];
            this.WriteIntAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤퐮퀋䘑", 1), num, 0);
        }
        string text;
        // GetCellType returns the cell type and its attribute text.
        CellType type = this.GetCellType(A_1, out text);
        string text2 = null;
        // An entry in the context's inline strings for this reference overrides that type. Its
        // text is then passed to WriteCellValue.
        if (this.GetContext().InlineStrings.TryGetValue(text3, out text2))
        {
            type = CellType.inlineStr;
            text = RecordTableEnumerator.b("앷욤퐮퀋䘑", 1);
        }
        this.WriteStringAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤퐮퀋䘑", 1), text, RecordTableEnumerator.b("앷욤퐮퀋䘑", 1));
        if (A_1.TypeCode == TBIFFRecord.Formula)
        {
            FormulaRecord2 formulaRecord = (FormulaRecord2)A_1;
            ArrayFormula arrayFormula;
            // An array formula available from the enumerator is written in place of the cell's own
            // formula. In both cases the cached formula result follows, before the general value
            // is written.
            if ((arrayFormula = A_2.GetArrayFormula()) != null)
            {
                this.WriteArrayFormula(A_0, arrayFormula);
            }
            else
            {
                this.WriteFormula(A_0, formulaRecord, A_3);
            }
            this.WriteFormulaValue(A_0, formulaRecord, type, A_2);
        }
        this.WriteCellValue(A_0, A_1, type, text2);
        A_0.WriteEndElement();
    }
    /// <summary>
    /// A_1 and A_2 are already one-based row and column. The style map is required here, unlike in
    /// WriteCell.
    /// </summary>
    private void WriteBlankCell(XmlWriter A_0, int A_1, int A_2, int A_3, Dictionary<int, int> A_4)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤퐮퀋䘑", 11));
        }
        if (A_4 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤퐮퀋䘑", 11));
        }
        A_0.WriteStartElement(RecordTableEnumerator.b("앷욤퐮퀋䘑", 11));
        string cellName = CellAddressFormatter.GetCellName(A_2, A_1);
        this.WriteStringAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤퐮퀋䘑", 11), cellName, string.Empty);
        int num;
        // An unmapped XF index falls back to the default index when the index one lower is mapped,
        // and otherwise to the index one lower. For example, with index 7 unmapped and 6 mapped,
        // the default index is used.
        if (!A_4.TryGetValue(A_3, out num))
        {
            if (A_4.ContainsKey(A_3 - 1))
            {
                num = this.aibg.DefaultXFIndex;
            }
            else
            {
                num = A_3 - 1;
            }
        }
        int num2 = A_3;
        // The test uses the stored index, not the mapped one, so a cell whose stored index is the
        // default gets no style attribute whatever its mapping.
        if (num2 != this.aibg.DefaultXFIndex)
        {
            this.WriteIntAttributeIfChanged(A_0, RecordTableEnumerator.b("앷욤퐮퀋䘑", 11), num, 0);
        }
        A_0.WriteEndElement();
    }
    private void WriteMulBlankCells(XmlWriter A_0, MulBlankRecord A_1, Dictionary<int, int> A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤피쁑疗ᨯ톟", 17));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("앷욤피쁑疗ᨯ톟", 17));
        }
        if (A_2 != null)
        {
            // One blank cell is written per XF index, in consecutive columns. A record at
            // zero-based row 4, first column 2, with three indexes, gives cells at row 5, columns
            // 3, 4 and 5.
            int num = A_1.GetRow() + 1;
            int num2 = A_1.GetFirstColumn() + 1;
            List<ushort> list = A_1.XfIndexes();
            int i = 0;
            int count = list.Count;
            while (i < count)
            {
                this.WriteBlankCell(A_0, num, num2 + i, Convert.ToInt32(list[i]), A_2);
                i++;
            }
            return;
        }
        // A null style map is rejected only after the record checks, because WriteBlankCell needs
        // it for every cell.
        throw new ArgumentNullException(RecordTableEnumerator.b("앷욤피쁑疗ᨯ톟", 17));
    }
}
