internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns false for null data without touching the context, so a null context is tolerated
    /// only in that case. Otherwise it checks the record kind with whichever reader the context's
    /// fast-mode setting selects.
    /// </summary>
    internal static bool ValidateBlock(SheetContext3 context, byte[] data, int offset)
    {
        if (data == null)
        {
            return false;
        }
        if (context.GetSettings().IsFastMode())
        {
            return FastCodec.CheckRecordKind(data, offset);
        }
        return SpreadsheetRecordReader.CheckRecordKind(data, offset);
    }

    /// <summary>
    /// Forwards every argument unchanged to the selected reader. There is no null check on data
    /// here, unlike ValidateBlock. The mode is re-read on each call, so a settings change between
    /// calls can mix the two readers within one pass.
    /// </summary>
    internal static int[] ProcessBlocks(SheetContext3 context, byte[] data, int offset, bool flag, int start, int count)
    {
        if (context.GetSettings().IsFastMode())
        {
            return FastCodec.ReadRecordOffsets(context, data, offset, flag, start, count);
        }
        return SpreadsheetRecordReader.ReadRecordOffsets(context, data, offset, flag, start, count);
    }

    /// <summary>
    /// The return value comes from the selected reader's ReadCellFormat.
    /// </summary>
    internal static bool ProcessRecord(SheetContext3 context, CellRangeFormula formula, byte[] data, int offset)
    {
        if (context.GetSettings().IsFastMode())
        {
            return FastCodec.ReadCellFormat(context, formula, data, offset);
        }
        return SpreadsheetRecordReader.ReadCellFormat(context, formula, data, offset);
    }

    internal static CellRange4 ReadHeader(SheetContext3 context, byte[] data, int offset, int row, int column, out bool isValid)
    {
        if (context.GetSettings().IsFastMode())
        {
            return FastCodec.ReadCellRange(context, data, offset, row, column, out isValid);
        }
        return SpreadsheetRecordReader.ReadCellRange(context, data, offset, row, column, out isValid);
    }

    /// <summary>
    /// The context is taken from the formula rather than passed in, so the formula must be
    /// non-null.
    /// </summary>
    internal static void ResolveNames(Formula3 formula, bool flag, out string first, out string second)
    {
        SheetContext3 context = formula.GetContext();
        if (context.GetSettings().IsFastMode())
        {
            FastCodec.SplitFormulaParts(formula, flag, out first, out second);
            // Returning here keeps the fallback reader from also running and reassigning both out
            // values.
            return;
        }
        SpreadsheetRecordReader.SplitFormulaParts(formula, flag, out first, out second);
    }

    internal static byte[] EncodeBlock(SheetContext3 context, int index, CellRange4 range)
    {
        if (context.GetSettings().IsFastMode())
        {
            return FastCodec.EncodeCellRange(context, index, range);
        }
        return SpreadsheetRecordReader.EncodeCellRange(context, index, range);
    }

    /// <summary>
    /// The encoders use the same per-call mode switch as the readers.
    /// </summary>
    internal static byte[] EncodeText(SheetContext3 context, int index, string text)
    {
        if (context.GetSettings().IsFastMode())
        {
            return FastCodec.EncodeFormula(context, index, text);
        }
        return SpreadsheetRecordReader.EncodeFormula(context, index, text);
    }
}
