/*
 * Holds a format and four integer edge values, and CopyFrom overwrites all five fields with those
 * of another instance.
 */
using System.Diagnostics.CodeAnalysis;

internal class CellBorder3
{
    internal CellFormat10 format;
    internal int leftEdge;
    internal int rightEdge;
    internal int topEdge;
    internal int bottomEdge;

    internal void CopyFrom(CellBorder3 other)
    {
        format = other.format;
        leftEdge = other.leftEdge;
        bottomEdge = other.bottomEdge;
        rightEdge = other.rightEdge;
        topEdge = other.topEdge;
    }
}
