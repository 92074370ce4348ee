/*
 * Formula enums for array shape, processing progress, error kinds and name kinds. FormulaErrorType
 * starts at 1001 and counts up by one, so Zero is 1002 and CircleRef is 1010.
 */
using System;

namespace Spire.Spreadsheet.Forms.Formula
{
    enum FormulaArrayType
    {
        RANGE,
        ROWS,
        COLUMNS
    }
    enum FormulaProcessStatus
    {
        Not = 0,
        Processing = 1,
        Passed = 2,
    }
}

namespace Spire.Spreadsheet.Forms.Formula.Operations
{
    enum FormulaErrorType
    {
        General=1001,
        Zero,
        Unknown,
        Name,
        Name1,
        IsNull,
        ErrNum,
        ErrRef,
        CellValue,
        CircleRef
    }

    enum NameType
    {
        Variable,
        Array,
        Function
    }
}
