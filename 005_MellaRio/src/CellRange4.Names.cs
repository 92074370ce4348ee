// The callers of CellRange4 name its four bounds also by the names other versions of the struct
// gave them (in declaration order: first row, last row, first column, last column: aedv..aedy),
// and the first row and column as adcy and adda. Each is the same field under another name.
internal partial struct CellRange4
{
    internal CellRange4(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        FirstRow = firstRow;
        FirstColumn = firstColumn;
        LastRow = lastRow;
        LastColumn = lastColumn;
    }

    internal int aedv { get => FirstRow; set => FirstRow = value; }
    internal int aedw { get => LastRow; set => LastRow = value; }
    internal int aedx { get => FirstColumn; set => FirstColumn = value; }
    internal int aedy { get => LastColumn; set => LastColumn = value; }

    internal int adcy { get => FirstRow; set => FirstRow = value; }
    internal int adda { get => FirstColumn; set => FirstColumn = value; }
}
