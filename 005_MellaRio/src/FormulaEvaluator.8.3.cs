/*
 * Turns the reference text of a book link into a cell position on a worksheet and evaluates it
 * there, returning a reference error whenever a step fails; relative parts are shifted by the
 * current cell's distance from a base cell held in the record data.
 */
using System;

internal partial class FormulaEvaluator
{
    internal void Forward(EvalContext source, EvalContext target)
    {
        //已处于解析状态时不再传递
        if (State != default(ResolveState))
        {
            return;
        }
        target.CopyFrom(source);
    }

    private object ResolveReference(BookLink link, FormulaNode3 node, EvalContext context, int sheetIndex)
    {
        int key = 12;

        if (!Context.CanResolveExternal())
        {
            return ErrorValue.Reference;
        }

        //读取引用文本并去掉标记
        string reference = link.GetReference();
        reference = reference.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key), "");

        int row;
        int column;
        if (!ValueConverter.TryParseCell(reference, out row, out column))
        {
            return ErrorValue.Reference;
        }

        //查找工作表的位置
        Context.GetWorksheets().GetSheetMap().Refresh(sheetIndex);
        int index = Context.GetWorksheets().GetSheetMap().IndexOf(sheetIndex);
        if (index >= Context.GetWorksheets().Count)
        {
            return ErrorValue.Reference;
        }
        if (index < 0)
        {
            return ErrorValue.Reference;
        }

        //相对引用按当前单元格的位置偏移
        if (context.HasRecord())
        {
            byte[] data = context.GetRecordData();
            // The base row is read from bytes 3 and 4 and the base column from byte 5; with a
            // current row of 10 and a base row of 7, the row moves down by 3.
            int baseRow = BitConverter.ToUInt16(data, 3);
            int baseColumn = data[5];
            // The row stays fixed only when the text starts with '$'.
            if (link.GetReference().IndexOf('$') != 0)
            {
                row += context.GetRow() - baseRow;
            }
            // The column stays fixed only when the last '$' is the first character.
            if (link.GetReference().LastIndexOf('$') != 0)
            {
                column += context.GetColumn() - baseColumn;
            }
        }

        return ResolveReference(node, Context.GetWorksheets().GetSheet(index), context, row, column);
    }
}
