/*
 * Turns a cell's parsed expression bytes into formula text, either by decoding the bytes directly,
 * by decoding a shared formula held by another cell, or by listing a table's input values.
 * BuildIndex fills a table that renumbers formula records, and Reset discards it; IsActive reports
 * whether the table is built. The workbook context given to the constructor supplies the formula
 * records, references and cells that decoding reads.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder2
{
    #region 变量定义

    private int externalSheetIndex;
    private Hashtable externalNameTable = null;

    private StringBuilder formulaText;

    private WorkbookContext2 workbookContext;
    private ColumnInfo context;

    private int extraCountA;
    private int extraCountB;

    #endregion 变量定义

    #region 函数
    /// <summary>
    /// Maps each record position to a 1-based number that counts only kept records; deleted records
    /// and default-kind records with a null or blank formula are skipped and shift every later
    /// number down. For example, with record 0 kept, record 1 deleted and record 2 kept, the table
    /// holds 0→1 and 2→2.
    /// </summary>
    internal void BuildIndex()
    {
        externalSheetIndex = 1;
        externalNameTable = new Hashtable();

        int index = 0;
        for (int i = 0; i < workbookContext.FormulaRecords.Count; i++)
        {
            FormulaRecord rec = workbookContext.FormulaRecords.GetRecord(i);

            if (rec.IsDeleted)
            {
                index++;
                continue;
            }

            if (rec.Kind == FormulaRecordKind.Default && (rec.Formula == null || rec.Formula.Trim() == ""))
            {
                index++;
                continue;
            }

            externalNameTable.Add(i, i + 1 - index);
        }
    }

    internal void Reset()
    {
        // Clearing the flag makes IsActive false until BuildIndex runs again.
        externalSheetIndex = 0;
        externalNameTable = null;
    }

    #endregion 函数

    #region 属性
    private bool IsActive
    {
        get
        {
            return externalSheetIndex == 1;
        }
    }
    #endregion 属性

    #region 构造器
    internal FormulaDecoder2(WorkbookContext2 recordlist)
    {
        formulaText = new StringBuilder();
        workbookContext = recordlist;
    }
    #endregion 构造器

    private void AppendOperand(StringBuilder stringBuilder, byte[] parsedExpression, int startIndex)
    {
        #region 对RECORD的解析

        string s;
        // The operand stores a 1-based index as a little-endian UInt16 at startIndex, so 1 is
        // subtracted to address the reference list.
        int recordIndex = BitConverter.ToUInt16(parsedExpression, startIndex) - 1;

        AreaReference sfRec = workbookContext.References.GetReference(recordIndex);
        if ((s = sfRec.PtgString) != RecordTableEnumerator.GetString("", 7))
        {
            stringBuilder.Append(sfRec.PtgString);
        }
        else
        {
            formulaText.Append(RecordTableEnumerator.GetString("", 7));
        }

        #endregion 对RECORD的解析
    }

    internal string Decode(ColumnInfo info)
    {
        this.context = info;

        int index = 2;

        byte[] parsedExpression = info.ParsedExpArray;

        // A leading byte of 5 with 1 at offset 2 means the formula is defined by the cell whose
        // row is the UInt16 at offsets 3–4 and whose column is the byte at offset 5.
        if (parsedExpression[index] == 1 && parsedExpression[0] == 5)
        {
            ushort innerRowIndex = BitConverter.ToUInt16(parsedExpression, index + 1);
            byte innerColumnIndex = parsedExpression[index + 3];

            ColumnInfo cell = info.Cells.GetCell(innerRowIndex, innerColumnIndex);

            if (cell == null) return null;

            if (cell.SharedFormula == null) return null;

            // The shared expression is decoded relative to this cell's own row and column, with
            // the array flag set only when the shared formula is not an array.
            return ParseFormula(-1, -1, cell.SharedFormula.Expression, info.RowIndex, info.ColumnIndex, !cell.SharedFormula.IsArray);
        }
        else if (parsedExpression[index] == 2 && parsedExpression[0] == 5)
        {
            ushort innerRowIndex = BitConverter.ToUInt16(parsedExpression, index + 1);
            byte innerColumnIndex = parsedExpression[index + 3];

            ColumnInfo ref1 = info.Cells.GetCell(innerRowIndex, innerColumnIndex, false);

            if (ref1.TableToken == null) return null;

            StringBuilder str = new StringBuilder();
            FormulaToken2 token = ref1.TableToken;

            str.Append(RecordTableEnumerator.GetString("", 2));
            if (token.HasFirstInput)
            {
                str.Append(token.FirstInput);
            }

            str.Append(RecordTableEnumerator.GetString("", 2));
            if (token.HasSecondInput)
            {
                str.Append(token.SecondInput);
            }

            str.Append(RecordTableEnumerator.GetString("", 2));
            return str.ToString();
        }

        // Any other leading byte is decoded directly with format flag -1.
        return DecodeFrom(-1, parsedExpression, info.RowIndex, info.ColumnIndex, false);
    }

    internal string DecodeFrom(int formatFlag, byte[] parsedExpression, int rowIndex, int columnIndex, bool isArrayfunc)
    {
        return ParseFormula(formatFlag, -1, parsedExpression, rowIndex, columnIndex, isArrayfunc);
    }
}
