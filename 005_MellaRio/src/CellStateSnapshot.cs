/// <summary>
/// Records a RecordBase's column, row, height, width, spacing and baseline as read under
/// Alignment.EMF. It switches the record to EMF for these reads and then restores the previous
/// alignment. Unlike CellLayout, it stores the values unscaled.
/// </summary>
internal class CellStateSnapshot
{
    internal RecordBase Context;
    internal double Height;
    internal double Width;
    internal double Baseline;
    internal double Spacing;
    internal int Column;
    internal int Row;

    internal CellStateSnapshot(RecordBase record)
    {
        this.Context = record;
        Alignment savedAlignment = record.fsp();
        record.fql(Alignment.EMF);
        this.Column = record.fsq();
        this.Row = record.fst();
        this.Height = record.ftt();
        this.Width = record.ftx();
        this.Spacing = record.fti();
        this.Baseline = record.ftn();
        record.fql(savedAlignment);
    }
}
