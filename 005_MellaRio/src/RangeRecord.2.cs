using System;
using System.Text;

/// <summary>
/// Represents RangeRecord class.
/// </summary>
internal class RangeRecord : PacketBase
{
    /// <summary>
    /// Writes the bounds of the entry.
    /// </summary>
    /// <param name="entry"></param>
    internal void WriteBounds(CellEntry entry)
    {
        Array.Copy(BitConverter.GetBytes(entry.aeeb), 0, fyr, 0, 2);
        Array.Copy(BitConverter.GetBytes(entry.aeec), 0, fyr, 2, 2);
        Array.Copy(BitConverter.GetBytes(entry.aeef), 0, fyr, 4, 2);
        Array.Copy(BitConverter.GetBytes(entry.aeed), 0, fyr, 6, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)entry.aeee), 0, fyr, 8, 2);
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    internal RangeRecord()
    {
        fyz((short)4192);
        fyv(10);
        fyr = new byte[10];
    }
}
