/*
 * Writes a stored payload as a type-77 record, and splits payloads too large for one record into
 * further pieces under type-60 headers. SetPayload must run before WriteTo, which reads the
 * payload's length.
 */
using System;

/// <summary>
/// 继续记录
/// </summary>
internal class ReferenceRecord : PacketBase
{
    #region 构造

    /// <summary>
    /// 初始化实例
    /// </summary>
    internal ReferenceRecord()
    {
        fyz((short)77);
    }

    #endregion

    internal void SetPayload(byte[] bytesToSet)
    {
        this.fyr = bytesToSet;
    }

    internal override void WriteTo(ByteSink sink)
    {
        byte[] data;
        int length;
        int pos = 0;
        data = new byte[6];
        data[0] = 77;
        // A payload over 8222 bytes is split: 10000 bytes go out as 8222 bytes under a size of
        // 8224, then the remaining 1778 bytes under a type-60 header with size 1778.
        if (fyr.Length + 2 > 8224)
        {
            System.Array.Copy(System.BitConverter.GetBytes((short)8224), 0, data, 2, 2);
            sink.abrc(data);
            sink.abrc(fyr, 8222);
            pos = 8222;

            data = new byte[4];
            data[0] = 60;

            while (pos < fyr.Length)
            {
                length = fyr.Length - pos;
                if (length <= 8224)
                {
                    System.Array.Copy(System.BitConverter.GetBytes(length), 0, data, 2, 2);
                    sink.abrc(data);
                    sink.abrc(fyr, pos, length);
                    pos += length;
                    return;
                }
                System.Array.Copy(System.BitConverter.GetBytes((short)8224), 0, data, 2, 2);
                sink.abrc(data);
                sink.abrc(fyr, pos, 8224);
                pos += 8224;
            }
        }
        else
        {
            // The size counts the payload plus the two zero bytes that end the six-byte header.
            System.Array.Copy(System.BitConverter.GetBytes(fyr.Length + 2), 0, data, 2, 2);
            sink.abrc(data);
            sink.abrc(fyr);
        }
    }

}
