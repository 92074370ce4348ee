/*
 * Declares a small value type holding a row and column index and two nested enumerations; its
 * constructor sets both indices to zero.
 */
using System;
using System.Drawing.Drawing2D;

internal struct ShapeSettings
{
    public enum Alignment : int
    {
        Start = 0,
        Middle = 1,
        End = 2,
    };

public enum Segment : int
{
    Segment1 = 0,
    Segment2 = 1,
    Segment3 = 2,
    Segment4 = 3,
    Segment5 = 4,
    Segment6 = 5,
};

public Int32 RowIndex;
public Int32 ColumnIndex;

public ShapeSettings(Int32 value)
{
    RowIndex = 0;
    ColumnIndex = 0;
} }
