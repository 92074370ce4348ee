/*
 * Passes 0x59 to foq and 4 to fom, then gives foi a four-byte buffer that starts zeroed and is
 * never filled here.
 */
using MellaRio.Core.Spreadsheet;
using Spire.License;
using System.Xml.Schema;
using System.IO.Compression;
using MellaRio.Core;
using System.Security;
using MellaRio.Core.Spreadsheet.PivotTables;

internal class FourByteRecord : PacketBase
{
    #region ====构造函数====
    internal FourByteRecord()
    {
        foq((short)0x59);
        fom(4);          // 初始化BlockID = 0x59, 数据长度 = 0x04
        foi = new byte[4];
    }
    #endregion

}
