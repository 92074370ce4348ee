/*
 * Fills record type 229 with a 2-byte range count followed by 8 bytes per merged range. The second
 * constructor writes only ranges from start up to, but not including, end, so one list can be
 * split across several records.
 */
using System;

/// <summary>
/// Builds the record data that lists merged cell ranges.
/// </summary>
internal class MergedCellsPacket : PacketBase
{
    #region Constructors

    internal MergedCellsPacket(CellRangeList ranges)
    {
        ResetTypeID((short)229);
        // For example, 3 ranges give 3 * 8 + 2 = 26 bytes.
        setValueSize((short)(ranges.Count * 8 + 2));
        m_data = new byte[getValueSize()];
        // This Array.Copy overload copies the first 2 bytes of the count to index 0.
        Array.Copy(BitConverter.GetBytes((short)ranges.Count), m_data, 2);
        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange range = ranges.GetRange(i);
            // Each range starts at 8 * i + 2 and holds its rows as 16-bit values at +0 and +2, the
            // first column as one byte at +4, and the last column as one byte at +6.
            Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, m_data, 8 * i + 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, m_data, 8 * i + 4, 2);
            m_data[8 * i + 6] = (byte)range.FirstColumn;
            m_data[8 * i + 8] = (byte)range.LastColumn;
        }
    }

    internal MergedCellsPacket(CellRangeList ranges, int start, int end)
    {
        ResetTypeID((short)229);
        // end is exclusive, so equal start and end yield a 2-byte record with count 0.
        setValueSize((short)((end - start) * 8 + 2));
        m_data = new byte[getValueSize()];
        Array.Copy(BitConverter.GetBytes((short)(end - start)), m_data, 2);
        for (int i = start; i < end; i++)
        {
            CellRange range = ranges.GetRange(i);
            Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, m_data, 8 * (i - start) + 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, m_data, 8 * (i - start) + 4, 2);
            m_data[8 * (i - start) + 6] = (byte)range.FirstColumn;
            m_data[8 * (i - start) + 8] = (byte)range.LastColumn;
        }
    }

    #endregion
}
