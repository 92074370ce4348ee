/*
 * Both constructors build record 249 the same way from two members of their source: a body of a
 * 2-byte array length, a 2-byte collection count, then the array bytes.
 */
using System;

internal class MessageWriter : PacketBase
{
    /// <summary>
    /// 【描述】：建構方法
    /// </summary>
    /// <param name="A_0"></param>
    internal MessageWriter(CacheField A_0)
    {
        #region set field of record object
        fye((short)249);

        if (A_0.akhl != null)
        {
            // Body size is the array length plus the 4 header bytes; a 10-byte array gives 14
            // bytes: length 10 at 0–1, count at 2–3, data at 4–13.
            fya((short)(A_0.akhl.Length + 4));
            fxw = new byte[(int)fxz()];

            System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)A_0.akhl.Length), 0, (System.Array)fxw, 0, 2);
        }
        else
        {
            // With no array the body is just 4 bytes; the fresh buffer leaves the length zero, and
            // the count stays zero too if the collection is also null.
            fya(4);
            fxw = new byte[(int)fxz()];
        }

        if (A_0.akhm != null)
            System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)A_0.akhm.Count), 0, (System.Array)fxw, 2, 2);

        if (A_0.akhl != null)
            System.Array.Copy((System.Array)A_0.akhl, 0, (System.Array)fxw, 4, A_0.akhl.Length);
        #endregion
    }

    /// <summary>
    /// 【描述】：建構方法
    /// </summary>
    /// <param name="A_0"></param>
    internal MessageWriter(PivotCache A_0)
    {
        #region set field of record object
        fye((short)249);

        if (A_0.aqnl != null)
        {
            fya((short)(A_0.aqnl.Length + 4));
            fxw = new byte[(int)fxz()];

            System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)A_0.aqnl.Length), 0, (System.Array)fxw, 0, 2);
        }
        else
        {
            fya(4);
            fxw = new byte[(int)fxz()];
        }

        if (A_0.aqnm != null)
            System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)A_0.aqnm.Count), 0, (System.Array)fxw, 2, 2);

        if (A_0.aqnl != null)
            System.Array.Copy((System.Array)A_0.aqnl, 0, (System.Array)fxw, 4, A_0.aqnl.Length);
        #endregion
    }
}
