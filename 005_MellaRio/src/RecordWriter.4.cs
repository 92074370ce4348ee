/*
 * Writes sheet header values into an 18-byte buffer. The constructor passes 574 and 18 to the base
 * packet and keeps the sheet context. WriteHeaderRecord fills bytes 0–1, 2–3, 4, 6 and 10–13 from
 * the sheet's accessors and leaves the other bytes as they were.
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

internal class RecordWriter: PacketBase
{
internal RecordWriter(SheetContext2 context)
{
this.eos(((short)574));
this.eoj = context;
this.eoo(18);
this.eok = new Byte[18];
}
private void WriteValueField(int value)
{
// Values above 65535 are clamped. Negative values are not clamped and wrap in the 16-bit cast.
if (value > 65535)
{
value = 65535;
}
System.Array.Copy(System.BitConverter.GetBytes(((System.UInt16)value)), 0, this.eok, 2, 2);
}
private void WriteByteField(int value)
{
// Only the low 8 bits of value are kept.
this.eok[4] = ((byte)value);
}
internal void WriteHeaderRecord(Worksheet2 sheet)
{
System.Array.Copy(System.BitConverter.GetBytes(((System.UInt16)sheet.jvm())), 0, this.eok, 0, 2);
if (sheet.jxv())
{
// Sets bit 3 of byte 1 after the 16-bit value has been copied in.
this.eok[1] |= 8;
}
this.WriteValueField(sheet.jxq());
this.WriteByteField(sheet.jxr());
int marker = sheet.jya();
// A marker of -1 is written as 64.
if (marker == -1)
{
this.eok[6] = 64;
}
else
{
this.eok[6] = (Byte)marker;
}
// The jxs() elements go in reverse order: [1] at offset 10, [0] at offset 12.
System.Array.Copy(System.BitConverter.GetBytes(((System.Int16)sheet.jxs()[1])), 0, this.eok, 10, 2);
System.Array.Copy(System.BitConverter.GetBytes(((System.Int16)sheet.jxs()[0])), 0, this.eok, 12, 2);
}
}
