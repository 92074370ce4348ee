/*
 * Rewrites row references inside a token byte buffer after a block of rows is taken out of a
 * sheet. RelocateInstructions walks the tokens from position to end, stepping over each by a width
 * fixed per token code or read from the token itself, and edits only reference tokens whose column
 * falls within range's column span. Rows past range.acpl move up by rowCount, references inside
 * the removed rows get a changed token code, and area tokens are recomputed through
 * SplitRangeLeft. Sheet-qualified tokens are touched only when their sheet resolves to
 * context.kws().
 */
using System;

	#pragma warning disable 1591,1572

internal partial class RecordScanner
{
internal static void RelocateInstructions(CellRange3 range, int rowCount, RecordContext context, bool adjustAreas, byte[] data, int position, int end)
{
// With no rows removed, no reference can change, so the buffer is left alone.
if (rowCount == 0)
{
return;
}
if (position == -1)
{
// A position of -1 means the buffer starts with a two-byte length; a prefix of 10 makes the scan
// cover bytes 2 to 11.
position = 2;
end = System.BitConverter.ToUInt16(data, 0) + position;
}
int sheetIndex = 0;
while (position < end)
{
byte token = data[position];
switch (token)
{
case 1:
position += 5;
break;
case 3:
case 4:
case 5:
case 6:
case 7:
case 8:
case 9:
case 10:
case 11:
case 12:
case 13:
case 14:
case 15:
case 16:
case 17:
case 18:
case 19:
case 20:
case 21:
case 22:
position++;
break;
case 23:
{
byte length = data[position + 1];
if (data[position + 2] != 0)
{
// The width depends on the flag byte: a length of 4 with the flag set skips 4*2+3 = 11 bytes,
// otherwise 7.
position += (ushort)(length * 2 + 3);
}
else
{
position += (ushort)(length + 3);
}
break;
}
case 25:
{
byte attribute = data[position + 1];
if (attribute == 4)
{
ushort count = System.BitConverter.ToUInt16(data, position + 2);
// Attribute 4 carries a count of two-byte entries after its header; a count of 3 skips 3*2+6 = 12
// bytes.
position += count * 2 + 6;
}
else
{
position += 4;
}
break;
}
case 28:
case 29:
position += 2;
break;
case 30:
case 33:
case 65:
case 97:
position += 3;
break;
case 31:
position += 9;
break;
case 32:
case 64:
case 96:
position += 8;
break;
case 34:
case 66:
case 98:
position += 4;
break;
case 35:
case 67:
case 99:
position += 5;
break;
case 36:
case 68:
case 100:
if (adjustAreas)
{
int row = System.BitConverter.ToUInt16(data, position + 1);
byte column = data[position + 3];
if (column >= range.acpm && column <= range.acpn)
{
if (row > range.acpl)
{
// Example: with acpl 15 and rowCount 3, row 20 becomes 17; only the first two bytes of the
// converted int are written back, matching the two-byte read.
row -= rowCount;
System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)data, position + 1, 2);
}
else if (row >= range.acpk)
{
// A row between acpk and acpl lies in the removed block, so the stored row is kept and only the
// token code moves by 6.
data[position] = (byte)(data[position] + 6);
}
}
}
position += 5;
break;
case 37:
case 43:
case 69:
case 75:
case 101:
case 107:
if (adjustAreas)
{
int firstRow = System.BitConverter.ToUInt16(data, position + 1);
byte firstColumn = data[position + 5];
int lastRow = System.BitConverter.ToUInt16(data, position + 3);
int lastColumn = data[position + 7];
bool changed, removed;
CellRange3 result = SplitRangeLeft(range, rowCount, firstRow, (int)firstColumn, lastRow, lastColumn, out changed, out removed);
if (removed)
{
// An area already in error form keeps its code.
if ((data[position] & 0x1F) == 5)
{
data[position] = (byte)(data[position] + 6);
}
}
else if (changed)
{
// Only row fields that differ from the original are rewritten, while both column bytes are always
// stored from result.
if (result.acpk != firstRow)
{
System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)result.acpk), 0, (System.Array)data, position + 1, 2);
}
if (result.acpl != lastRow)
{
System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)result.acpl), 0, (System.Array)data, position + 3, 2);
}
data[position + 5] = (byte)result.acpm;
data[position + 7] = (byte)result.acpn;
}
}
position += 9;
break;
case 38:
case 39:
case 70:
case 71:
case 102:
case 103:
case 40:
case 72:
case 104:
position += 7;
break;
case 41:
case 73:
case 105:
position += 3;
break;
case 42:
case 44:
case 74:
case 76:
case 106:
case 108:
position += 5;
break;
case 45:
case 77:
case 109:
position += 9;
break;
case 57:
case 89:
case 121:
position += 7;
break;
case 58:
case 90:
case 122:
sheetIndex = System.BitConverter.ToUInt16(data, position + 1);
// A sheet-qualified reference to any other sheet is skipped unchanged.
if (context.kuf().sft().llb(sheetIndex) == context.kws())
{
int row = System.BitConverter.ToUInt16(data, position + 3);
byte column = data[position + 5];
if (column >= range.acpm && column <= range.acpn)
{
if (row > range.acpl)
{
row -= rowCount;
System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)data, position + 3, 2);
}
else if (row >= range.acpk)
{
// As in the unqualified case, but here the code shifts by 2.
data[position] = (byte)(data[position] + 2);
}
}
}
position += 7;
break;
case 59:
case 91:
case 123:
sheetIndex = System.BitConverter.ToUInt16(data, position + 1);
if (context.kuf().sft().llb(sheetIndex) == context.kws())
{
int firstRow = System.BitConverter.ToUInt16(data, position + 3);
byte firstColumn = data[position + 7];
int lastRow = System.BitConverter.ToUInt16(data, position + 5);
int lastColumn = data[position + 9];
bool changed, removed;
CellRange3 result = SplitRangeLeft(range, rowCount, firstRow, (int)firstColumn, lastRow, lastColumn, out changed, out removed);
if (removed)
{
data[position] = (byte)(data[position] + 2);
}
else if (changed)
{
if (result.acpk != firstRow)
{
System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)result.acpk), 0, (System.Array)data, position + 3, 2);
}
if (result.acpl != lastRow)
{
System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)result.acpl), 0, (System.Array)data, position + 5, 2);
}
data[position + 7] = (byte)result.acpm;
data[position + 9] = (byte)result.acpn;
}
}
position += 11;
break;
case 60:
case 92:
case 124:
position += 7;
break;
case 61:
case 93:
case 125:
position += 11;
break;
// An unrecognized code ends the scan, since its width is unknown; later bytes stay as they were.
default:
return;
}
}
}
}
