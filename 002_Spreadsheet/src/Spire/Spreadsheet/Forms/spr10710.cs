/*
 * Value-kind and comparison-result enums; CellValueType starts at 1, so Double is 1 and Null is 5.
 */
using System;
namespace Spire.Spreadsheet.Forms
{
    enum CellValueType
    {
        Double = 1,
        DateTime,
        String,
        Boolean,
        Null,
    }
    enum ComparedResult
    {
        Equal,
        Greater,
        Less,
        Default,
    }
}
