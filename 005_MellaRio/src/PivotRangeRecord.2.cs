/*
 * Packs a pivot range source into a two-byte record of type 216: row flag in bit 0, column flag in
 * bit 1, RowCols shifted above them, second byte from Reserved.
 */
using System;

/// <summary>
/// Record describing the grouping range of a pivot field.
/// </summary>
internal partial class PivotRangeRecord
    : PacketBase
{
    internal PivotRangeRecord( MellaRio.Core.Converter.Spreadsheet.PivotTable.SxRng source )
        : base()
    {
        this.SetType( 216 );
        this.SetLength( 2 );
        this.data = new byte[2];
        byte b = 0x00;

        if ( source.Row )
        {
            b |= 1;
        }

        if ( source.Column )
        {
            b |= 2;
        }

        int colls = BitEncoder.ToInt(source.RowCols);

        b |= (byte)(colls << 2);

        // The copy must precede writing the flags, or Reserved[0] would overwrite them; only
        // Reserved[1] survives.
        Array.Copy( source.Reserved, this.data, 2 );

        this.data[0] = b;
    }
}
