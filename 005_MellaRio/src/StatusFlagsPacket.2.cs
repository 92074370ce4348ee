/*
 * Packs the start angle and doughnut size into bytes 0–3; flag byte 4 starts at 2, gains bit 0 for
 * a shadow and loses bit 1 when there are no leader lines.
 */
using System;

internal partial class StatusFlagsPacket : PacketBase
{
    internal StatusFlagsPacket(PieFormat format)
    {
        SetRecordType((short)0x1019);
        SetLength(6);
        _data = new Byte[6];
        System.Array.Copy( BitConverter.GetBytes( (ushort)format.GetStartAngle() ), 0, _data, 0, 2);
        System.Array.Copy( BitConverter.GetBytes( (ushort)format.GetDoughnutSize() ), 0, _data, 2, 2);

        _data[4] = 2;
        if (format.HasShadow())
        {
            _data[4] |= 0x01;
        }
        if (!format.HasLeaderLines())
        {
            _data[4] &= 0xFD;
        }
    }
}
