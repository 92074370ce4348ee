/*
 * Bit flags meant to be combined with |: None is 0, and ColumnNames | DetectColumnTypes gives 5.
 */
using System;

namespace MellaRio
{
    [Flags]
    internal enum ExportDataTableOptions
    {
        None = 0,
        ColumnNames = 1,
        ComputedFormulaValues = 2,
        DetectColumnTypes = 4,
        DefaultStyleColumnTypes = 8,
        PreserveOleDate = 0x10
    }
}
