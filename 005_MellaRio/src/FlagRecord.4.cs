/*
 * Builds the 8-byte payload of a record of type 4102 through setter calls that write into
 * overlapping slots. Both byte setters put 255 in bytes 0–1, and bytes 2–5 hold 16-bit values in
 * the machine's byte order. Byte 4 is written by SetFooterMarker, SetRangeBytes, SetSingleBytes
 * and ValidateRecordType, so whichever of them runs last decides its value.
 */
using System;

internal class FlagRecord : PacketBase
{
    internal FlagRecord()
        : base()
    {
        SetRecordType(4102);
        SetDataLength(8);
        field_1_data = new byte[8];
    }

    internal void SetFooterMarker()
    {
        field_1_data[4] = 2;
    }

    /// <summary>
    /// Example: SetRangeBytes(3, 10) gives bytes 255,255,3,0,10,0 on a little-endian machine. Each
    /// value is cast to ushort, so 70000 is stored as 4464.
    /// </summary>
    internal void SetRangeBytes(int first, int second)
    {
        field_1_data[0] = 255;
        field_1_data[1] = 255;
        Array.Copy(BitConverter.GetBytes((ushort)first), 0, field_1_data, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)second), 0, field_1_data, 4, 2);
    }

    internal void SetSingleBytes(int value)
    {
        field_1_data[0] = 255;
        field_1_data[1] = 255;
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, field_1_data, 2, 2);
        field_1_data[4] = 1;
    }

    /// <summary>
    /// Only sets bit 0 of byte 6; passing false leaves whatever bit an earlier call set.
    /// </summary>
    internal void SetFlagBit(bool enabled)
    {
        if (enabled)
        {
            field_1_data[6] |= 0x01;
        }
    }

    /// <summary>
    /// Throws for the listed area, bar, column, cone and surface kinds before anything is written.
    /// Any other kind sets bytes 4–5 to 253 and 255, replacing what earlier setters put there.
    /// </summary>
    internal void ValidateRecordType(TokenKind2 dataLabelType)
    {
        switch (dataLabelType)
        {
            case TokenKind2.Area:
            case TokenKind2.AreaStacked:
            case TokenKind2.Area100:
            case TokenKind2.Area3D:
            case TokenKind2.Area3DStacked:
            case TokenKind2.Area3D100:
            case TokenKind2.Bar3DClustered:
            case TokenKind2.Bar3DStacked:
            case TokenKind2.Bar3D100:
            case TokenKind2.BarClustered:
            case TokenKind2.BarStacked:
            case TokenKind2.Bar100:
            case TokenKind2.Column3DClustered:
            case TokenKind2.Column3DStacked:
            case TokenKind2.Column3D100:
            case TokenKind2.Column3D:
            case TokenKind2.ColumnClustered:
            case TokenKind2.ColumnStacked:
            case TokenKind2.Column100:
            case TokenKind2.Cone3DClustered:
            case TokenKind2.Cone3DStacked:
            case TokenKind2.Surface3D:
            case TokenKind2.SurfaceNoColor3D:
            case TokenKind2.SurfaceContour:
            case TokenKind2.SurfaceContourNoColor:
                throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8));
        }

        field_1_data[4] = 253;
        field_1_data[5] = 255;
    }
}
