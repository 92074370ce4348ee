/*
 * Turns a text cell reference into the value it points to on a mapped sheet, and attaches a value
 * to a target only while CurrentRecord is zero. ResolveToken removes '$' marks, parses row and
 * column, maps the sheet index, and for a visible cell shifts the coordinates by the cell's offset
 * from an origin held in its raw bytes.
 */
using MellaRio.Core.Spreadsheet.FileSave;
using MellaRio.Core.Spreadsheet.Worksheet;
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Base.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Base.Model;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core;

internal partial class FormulaEvaluator2
{
    internal void Dispatch(CellValue8 value, CellValue8 target)
    {
        // If CurrentRecord is nonzero, the value is dropped without being attached.
        if (CurrentRecord != 0)
            return;
        target.AddChild(value);
    }

    private object ResolveToken(Formula3 token, FormulaNode node, CellValue8 cell, int sheetIndex)
    {
        string strValue;
        int iColumn;
        int iRow;
        byte[] buffer;
        int extLeft;
        int extTop;
        int index;
        if (!Context.CanResolveReferences())
            return ErrorValue.Ref;
        strValue = token.Text();
        strValue = strValue.Replace("$", "");
        if (!ValueConverter.ParseRef(strValue, out iRow, out iColumn))
            return ErrorValue.Ref;
        // The index is registered before the lookup, so IndexOf has an entry to find; the result
        // must still fall within 0 to Count - 1.
        Context.Sheets().SheetMap().Register(sheetIndex);
        index = Context.Sheets().SheetMap().IndexOf(sheetIndex);
        if (index >= Context.Sheets().Count)
            return ErrorValue.Ref;
        if (index < 0)
            return ErrorValue.Ref;
        if (cell.IsVisible())
        {
            buffer = cell.GetRawBytes();
            // The origin row is a 16-bit value at byte 3 and the origin column is byte 5, so the
            // buffer needs at least six bytes.
            extTop = BitConverter.ToUInt16(buffer, 3);
            extLeft = buffer[5];
            // For "A1", both IndexOf and LastIndexOf return -1, so both row and column are
            // shifted.
            if (token.Text().IndexOf('$') != 0)
                iRow += cell.Row() - extTop;
            if (token.Text().LastIndexOf('$') != 0)
                iColumn += cell.Column() - extLeft;
        }
        return ReadCellValue(node, Context.Sheets().GetSheet(index), cell, iRow, iColumn);
    }
}
