/*
 * Builds a record of type 0x41 whose 10-byte payload, taken from a CellWriter2, holds four ushort
 * values followed by one byte.
 */
using System;

internal partial class RecordPacket : PacketBase
{
    /// <summary>
    /// Only the record type is set here; the payload stays unset until one of the header writers
    /// runs.
    /// </summary>
    internal RecordPacket()
    {
        fye((short)0x41);
    }

    internal void WriteHeader(CellWriter2 writer)
    {
        fya(10);
        fxw = new byte[10];
        Array.Copy(System.BitConverter.GetBytes((ushort)writer.lvq()), 0, fxw, 0, 2);
        Array.Copy(System.BitConverter.GetBytes((ushort)writer.lvw()), 0, fxw, 2, 2);
        Array.Copy(System.BitConverter.GetBytes((ushort)writer.lvu()), 0, fxw, 4, 2);
        Array.Copy(System.BitConverter.GetBytes((ushort)writer.lvv()), 0, fxw, 6, 2);
        // Byte 9 is never written and remains zero.
        fxw[8] = writer.lvt();
    }

    internal void WriteHeaderFromRecord(CellWriter2 writer)
    {
        fya(10);
        fxw = new byte[10];
        Array.Copy(System.BitConverter.GetBytes((ushort)writer.lvq()), 0, fxw, 0, 2);
        Array.Copy(System.BitConverter.GetBytes((ushort)writer.lvw()), 0, fxw, 2, 2);
        Array.Copy(System.BitConverter.GetBytes((ushort)writer.lvu()), 0, fxw, 4, 2);
        Array.Copy(System.BitConverter.GetBytes((ushort)writer.lvv()), 0, fxw, 6, 2);
        fxw[8] = writer.lvt();
    }
}
