/*
 * Fills a fixed byte buffer from a cell block. The constructor passes 520 and 16 to the base
 * packet and sizes the buffer from eon(). Each write stores a 16-bit ID, a start/end range, a
 * 16-bit value and a 32-bit option word at fixed offsets.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes.Charts;
using MellaRio.Base;
using LanvoDex.Graphics.Collections;

internal class GroupRecordWriter: PacketBase
{
internal GroupRecordWriter()
{
this.eos(((short)520));
this.eoo(16);
this.eok = new Byte[this.eon()];
}
internal void WriteGroupRecord(CellBlock block)
{
// A positive ahmw() selects the range ahnd() to ahnw()+1; otherwise both bounds are written as 0.
if (block.ahmw() > 0)
{
this.WriteGroupRecordFields(block, block.ahnd(), block.ahnw() + 1);
return;
}
this.WriteGroupRecordFields(block, 0, 0);
}
internal void WriteGroupRecordFields(CellBlock block, System.Int32 start, System.Int32 end)
{
System.Array.Copy(System.BitConverter.GetBytes(((System.UInt16)block.ahmr)), 0, this.eok, 0, 2);
// The casts keep only the low 16 bits of start and end.
System.Array.Copy(System.BitConverter.GetBytes(((System.UInt16)start)), 0, this.eok, 2, 2);
System.Array.Copy(System.BitConverter.GetBytes(((System.UInt16)end)), 0, this.eok, 4, 2);
System.Array.Copy(System.BitConverter.GetBytes(block.ahnm()), 0, this.eok, 6, 2);
System.Int32 options;
options = ((System.Int32)(block.ahnh()));
// Bits 12–15 move up to bits 28–31, and the mask keeps bits 0–11 and 16–27: 0x1234 becomes
// 0x10000234. Bytes 8–11 are not written here.
options = ((System.Int32)(((options & (System.Int32)61440) << 16 | options & (System.Int32)268374015)));
System.Array.Copy(System.BitConverter.GetBytes(options), 0, this.eok, 12, 4);
}
}
