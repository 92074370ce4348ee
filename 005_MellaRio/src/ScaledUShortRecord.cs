/*
 * Builds a two-byte record: 0x99 goes to foq and 2 to fom, and foi gets two bytes. The bytes are
 * filled only when a positive tab index is given. They then hold a rounded value that packs the
 * index and the ID together.
 */
using MellaRio.Core.Spreadsheet;
using Spire.License;
using System;
using System.Xml.Schema;
using System.IO.Compression;
using MellaRio.Core;
using System.Security;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class ScaledUShortRecord : PacketBase
{
    #region ====构造函数====
    internal ScaledUShortRecord(double chartSheetTabIndex, int tabID)
    {
        foq((short)0x99);        // 初始化BlockID = 0x99
        fom(2);          // 初始化长度 = 0x02
        foi = new byte[2];
        // A zero or negative index leaves both bytes zero.
        if (chartSheetTabIndex > 0)
        {
            // The index is scaled by 256, the ID is added and the result is rounded. For example,
            // 1.5 and 3 give floor(387.5) = 387. Its two bytes are copied in the machine's byte
            // order.
            ushort val = (ushort)Math.Floor(chartSheetTabIndex * 256 + tabID + 0.5);
            Array.Copy(BitConverter.GetBytes(val), foi, 2);
        }
    }
    #endregion
}
