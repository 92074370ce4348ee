/*
 * Serializes a band's cell ranges into a record with id 432. WriteRanges sizes bData, writes a
 * 14-byte header (type, a flag word, the bounding box of all ranges and the range count), then
 * appends 8 bytes per range through WriteRange while tracking the box, which it fills in last.
 */
using System;

internal class ConditionalFormatRangesRecord : RecordBase
{
    internal ConditionalFormatRangesRecord()
    {
        setId(432);
    }

    internal void WriteRanges(Band band, int nType, int operatorNumber)
    {
        int nHeadLength = 14;
        int nCondCount = band.GetRangeCount();

        // For example, 3 ranges give 14 + 3 × 8 = 38 bytes.
        int nRecordLength = nHeadLength + nCondCount * 8;
        int nIndex;
        int nTop, nLeft, nBottom, nRight;
        // At most 1026 ranges fit (14 + 1026 × 8 = 8222); 1027 would need 8230 bytes and throws.
        if (nRecordLength <= 8224)
        {
            setLength((short)nRecordLength);
            bData = new byte[getLength()];

            nIndex = 0;
            Array.Copy(BitConverter.GetBytes((short)nType), 0, bData, 0, 2);
            // The operator is shifted left one bit and the low bit holds ToughRecalc, so operator
            // 3 with the flag set gives 7.
            Array.Copy(BitConverter.GetBytes((short)((operatorNumber << 1) | (band.ToughRecalc ? 1 : 0))), 0, bData, nIndex + 2, 2);

            nIndex = 12;
            Array.Copy(BitConverter.GetBytes((ushort)nCondCount), 0, bData, 12, 2);

            nIndex = 14;
            // These seeds let any range lower top and left and raise bottom and right; with no
            // ranges, the seeds themselves are written as the box.
            nTop = 65535;
            nLeft = 0xFF;
            nBottom = 0;
            nRight = 0;
            byte[] byteArray = this.bData;
            for (int i = 0; i < nCondCount; i++)
            {
                CellArea2 range = (CellArea2)band.Ranges[i];

                if (range.StartRow < nTop)
                {
                    nTop = range.StartRow;
                }

                if (range.StartColumn < nLeft)
                {
                    nLeft = range.StartColumn;
                }

                if (range.EndRow > nBottom)
                {
                    nBottom = range.EndRow;
                }

                if (range.EndColumn > nRight)
                {
                    nRight = range.EndColumn;
                }

                // WriteRange returns 8, which moves nIndex to the next range slot.
                nIndex += WriteRange(byteArray, nIndex, range);
            }
        }
        else
        {
            throw new FormulaException(ErrorCode2.TOO_MUCH_RANGE_IN_ONE_CONDITIONFORMATTING, "There are too much ranges in one conditional formatting.");
        }

        // The box is known only after every range has been scanned, so its fields go in last,
        // ordered top, bottom, left, right.
        Array.Copy(BitConverter.GetBytes((ushort)nTop), 0, bData, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nBottom), 0, bData, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nLeft), 0, bData, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nRight), 0, bData, 10, 2);
    }

    /// <summary>
    /// 将CellArea2对象拷贝到指定byte数组
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="area"></param>
    /// <returns>写入的字节数，即本CellArea2对象的长度</returns>
    internal static int WriteRange(byte[] data, int offset, CellArea2 area)
    {
        // Each range is stored as start row, end row, start column, end column, each cast to
        // ushort.
        Array.Copy(BitConverter.GetBytes((ushort)area.StartRow), 0, data, offset, 2);
        Array.Copy(BitConverter.GetBytes((ushort)area.EndRow), 0, data, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)area.StartColumn), 0, data, offset + 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)area.EndColumn), 0, data, offset + 6, 2);

        return 8;
    }
}
