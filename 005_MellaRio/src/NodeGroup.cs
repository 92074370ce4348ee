/*
 * Builds a fixed 60-byte record for a cell's attribute bag, plus a list of child NodeEncoder
 * records, and writes itself followed by those children. WriteGroup must run before serialization:
 * it fills fxw and m_arrRecords, and the serializing override writes the base record first, then
 * each child in array order.
 */
using System;

internal class NodeGroup : PacketBase
{
    #region 构造函数

    internal NodeGroup()
    {
        fye((short)2174);
    }

    #endregion

    #region Fields

    /// <summary>
    /// Child records built by WriteGroup; null until then, in which case serialization writes only
    /// the base record.
    /// </summary>
    private PacketBase[] m_arrRecords;

    #endregion
    /// <summary>
    /// 追加列表数据。
    /// </summary>
    /// <param name="records">输出流。</param>
    internal override void __n5feceb66ffc86f38d952786c(RecordWriter6 records)
    {
        PacketBase[] recordQueue;
        int iIndex;
        // Base content goes first so that the child records follow the group record in the stream.
        base.__n5feceb66ffc86f38d952786c(records);
        if (m_arrRecords != null)
        {
            recordQueue = m_arrRecords;
            for (iIndex = 0; iIndex < recordQueue.Length; iIndex++)
            {
                recordQueue[iIndex].__n5feceb66ffc86f38d952786c(records);
            }
        }
    }

    internal void WriteGroup(Cell4 cell)
    {
        // Cleared first so that a WriteGroup call that throws part-way does not keep children from
        // an earlier call.
        m_arrRecords = null;
        AttributeBag2 bag = (AttributeBag2)cell.ariq();
        fya(60);
        fxw = new byte[(int)fxz()];

        // Offsets after the 12-byte header: byte 12 gets aris() and byte 14 the arin() flag. The
        // item and style counts land at 26 and 30, byte 34 is 8, and -1 fills bytes 40-43. Bytes
        // not set stay zero.
        int iIndex = WriteHeader(cell);
        fxw[iIndex] = (byte)cell.aris();
        iIndex += 2;

        if (cell.arin())
            fxw[iIndex] = 1;

        iIndex += 4;
        iIndex += 8;

        int itemCount = bag.Count;
        int styleCount = 0;
        foreach (object item in bag)
        {
            if (item is CellStyle2)
                styleCount++;
        }

        // Styles are counted apart from the other items, and ayah() adds one extra item. Example:
        // 5 entries, 2 of them CellStyle2, with ayah() true give itemCount 4 and styleCount 2, so
        // 6 children.
        itemCount -= styleCount;
        if (bag.ayah())
            itemCount++;

        Array.Copy(BitConverter.GetBytes(itemCount), 0, fxw, iIndex, 4);
        iIndex += 4;
        Array.Copy(BitConverter.GetBytes(styleCount), 0, fxw, iIndex, 4);
        iIndex += 4;
        fxw[iIndex] = 8;
        iIndex++;
        iIndex += 5;
        Array.Copy(BitConverter.GetBytes(-1), 0, fxw, iIndex, 4);

        m_arrRecords = new PacketBase[itemCount + styleCount];
        int recordIndex = 0;

        // Children are ordered as non-style items, then the ayah() extra, then styles. The counts
        // above size the array exactly for this order.
        foreach (object item in bag)
        {
            if (item is CellStyle2)
                continue;

            NodeEncoder encoder = new NodeEncoder();
            encoder.myu(cell, item);
            m_arrRecords[recordIndex++] = encoder;
        }

        if (bag.ayah())
        {
            NodeEncoder encoder = new NodeEncoder();
            encoder.myu(cell);
            m_arrRecords[recordIndex++] = encoder;
        }

        foreach (object item in bag)
        {
            if (item is CellStyle2)
            {
                NodeEncoder encoder = new NodeEncoder();
                encoder.myu(cell, (CellStyle2)item);
                m_arrRecords[recordIndex++] = encoder;
            }
        }
    }

    #region Methods

    /// <summary>
    /// Writes the record header and the cell range.
    /// </summary>
    /// <param name="cell">The cell.</param>
    /// <returns>The position after the header.</returns>
    private int WriteHeader(Cell4 cell)
    {
        // Bytes 0-2 take fixed values and byte 3 stays zero. The range's four fields are written
        // as 2-byte values at offsets 4, 6, 8 and 10.
        fxw[0] = 126;
        fxw[1] = 8;
        fxw[2] = 1;
        CellRange4 range = cell.ario().aric().agsd();
        Array.Copy(BitConverter.GetBytes(range.aedv), 0, fxw, 4, 2);
        Array.Copy(BitConverter.GetBytes(range.aedw), 0, fxw, 6, 2);
        Array.Copy(BitConverter.GetBytes(range.aedx), 0, fxw, 8, 2);
        Array.Copy(BitConverter.GetBytes(range.aedy), 0, fxw, 10, 2);
        return 12;
    }
    #endregion

}
