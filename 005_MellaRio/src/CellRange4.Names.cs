// The callers of CellRange4 name its four bounds also by the names other versions of the struct
// gave them (in declaration order: first row, last row, first column, last column: aedv..aedy),
// and the first row and column as adcy and adda; the shifters of another version and its range selection
// as acpk..acpn, and the RecordParser shifters of a third version as nwh, ᜁ, ᜂ, ᜃ (first row, last row,
// first column, last column). Each is the same field under another name.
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

    internal int acpk { get => FirstRow; set => FirstRow = value; }
    internal int acpl { get => LastRow; set => LastRow = value; }
    internal int acpm { get => FirstColumn; set => FirstColumn = value; }
    internal int acpn { get => LastColumn; set => LastColumn = value; }

    internal int nwh { get => FirstRow; set => FirstRow = value; }
    internal int ᜁ { get => LastRow; set => LastRow = value; }
    internal int ᜂ { get => FirstColumn; set => FirstColumn = value; }
    internal int ᜃ { get => LastColumn; set => LastColumn = value; }
}
