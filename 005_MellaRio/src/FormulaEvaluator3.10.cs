/*
 * Resolves a cell reference to a value from a sheet of the application context, and copies a
 * record between cells only while the evaluator is visible. For a shared-formula cell, the row and
 * column are first shifted by the cell's offset from the base cell stored in its record bytes.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable CS1591

internal partial class FormulaEvaluator3
{
    internal void CopyRecord(Cell4 source, Cell4 target)
    {
        if (aare != VisibilityKind.Visible)
            return;
        target.CheckLeadingByte(source);
    }

    private object ResolveReference(CellReference4 reference, RecordNode node, Cell4 cell, int index)
    {
        if (!ApplicationContext.afpq())
            return ErrorValue.Ref;
        string name = reference.aafj();
        name = name.Replace(RecordTableEnumerator.b("̵̴̭", 7), "");
        // An unparsable name yields ErrorValue.Ref.
        if (!ValueConverter.amju(name, out int row, out int col))
            return ErrorValue.Ref;
        ApplicationContext.afos().tds().mfa(index);
        int sheetIndex = ApplicationContext.afos().tds().mfc(index);
        // Valid sheet indices run from 0 to Count minus one.
        if (sheetIndex >= ApplicationContext.afos().Count)
            return ErrorValue.Ref;
        if (sheetIndex < 0)
            return ErrorValue.Ref;
        if (!cell.HasSharedFormula())
            return ReadCellValue(node, ApplicationContext.afos().tdj(sheetIndex), cell, row, col);
        // The base row comes from bytes 3 and 4 as a UInt16, and the base column from byte 5.
        byte[] bytes = cell.GetRecordBytes();
        int baseRow = BitConverter.ToUInt16(bytes, 3);
        int baseColumn = bytes[5];
        // Unless the reference starts with '$', the row shifts: with base row 10, cell row 12 and
        // row 3, row becomes 5.
        if (reference.aafj().IndexOf('$') != 0)
            row += cell.uax() - baseRow;
        // When the last '$' is the first character, the column is not shifted.
        if (reference.aafj().LastIndexOf('$') == 0)
            return ReadCellValue(node, ApplicationContext.afos().tdj(sheetIndex), cell, row, col);
        col += cell.ube() - baseColumn;
        return ReadCellValue(node, ApplicationContext.afos().tdj(sheetIndex), cell, row, col);
    }
}
