/*
 * Builds a fixed-size record, code 512, that writes a row and column range after its code and
 * length header, storing each range as a first bound and a one-past-last bound.
 */
using System;
internal class ServerInfoMessage : PacketBase {
    private int firstRow;
    private int lastRowExclusive;
    private ushort firstColumn;
    private ushort lastColumnExclusive;
    internal ServerInfoMessage(BlockKind3 kind) {
        this.Kind = kind;
        this.SetCode((System.Int16)512);
        this.SetLength(14);
    }
    internal void SetValues(int rowFirst, int rowLast, ushort columnFirst, ushort columnLast) {
        this.firstRow = rowFirst;
        // Callers pass inclusive last bounds; rows 3 through 7 are stored as 3 and 8.
        this.lastRowExclusive = rowLast + 1;
        this.firstColumn = columnFirst;
        this.lastColumnExclusive = (ushort)(columnLast + 1);
    }
    internal override void WriteTo(ByteSink sink) {
        sink.Write(this.GetCode());
        sink.Write(this.GetLength());
        sink.Write(this.firstRow);
        sink.Write(this.lastRowExclusive);
        sink.Write(this.firstColumn);
        sink.Write(this.lastColumnExclusive);
        // A zero ushort closes the record after the column bounds.
        sink.Write((System.UInt16)0);
    }
}
