/*
 * Walks a length-bounded token stream in a byte array and patches cell references in place: rows
 * after bounds.Bottom move up by shift, and references inside the bounds' rows get their token
 * byte raised. The first byte of each token selects how many bytes to skip. Plain references
 * change only when adjustLocal is set. Sheet-qualified references change only when their sheet
 * index resolves to this sheet. An unrecognised token byte ends the walk.
 */
using System;

internal partial class RecordPatcher
{
  internal static void RewriteRecord(CellBounds bounds, int shift, Worksheet2 sheet, bool adjustLocal, byte[] data, int offset, int end)
  {
    // An offset of -1 means the array starts with a 32-bit byte count, so parsing begins at 4 and
    // end is that count plus 4; a prefix of 20 gives end 24.
    if (offset == -1)
    {
      offset = 4;
      end = BitConverter.ToInt32(data, 0) + offset;
    }
    // Each case must advance past exactly one whole token, or every later token is misread.
    while (offset < end)
    {
      byte token = data[offset];
      switch (token)
      {
        case 1:
        case 2:
          offset += 7;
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
          offset++;
          break;
        case 23:
        {
          // A 16-bit character count follows the token byte, then two bytes per character, so a
          // count of 5 skips 13 bytes.
          int length = BitConverter.ToUInt16(data, offset + 1);
          offset += length * 2 + 3;
          break;
        }
        case 25:
        {
          byte attribute = data[offset + 1];
          // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
          // + 6 bytes in all; every other attribute is a fixed 4 bytes.
          if (attribute == 4)
            offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
          else
            offset += 4;
          break;
        }
        case 28:
        case 29:
          offset += 2;
          break;
        case 30:
        case 33:
        case 65:
        case 97:
          offset += 3;
          break;
        case 31:
          offset += 9;
          break;
        case 32:
        case 64:
        case 96:
          offset += 15;
          break;
        case 34:
        case 66:
        case 98:
          offset += 4;
          break;
        case 35:
        case 67:
        case 99:
          offset += 5;
          break;
        case 36:
        case 68:
        case 100:
          // The row is rewritten only for columns from bounds.Left through bounds.aeer. A row
          // after bounds.Bottom drops by shift, so row 10 with shift 3 becomes 7. A row from
          // bounds.aees through Bottom has its token byte raised by 6, which still lands on a
          // 7-byte case, so the stream stays aligned.
          if (adjustLocal)
          {
            int column = BitConverter.ToInt32(data, offset + 1);
            int row = ValueCodec.ReadShortRef(data, offset + 5);
            if (column >= bounds.Left && column <= bounds.aeer)
            {
              if (row > bounds.Bottom)
                ValueCodec.WriteShortOffset(data, offset + 5, row - shift, 0, false, false);
              else if (row >= bounds.aees)
                data[offset] = (byte)(data[offset] + 6);
            }
          }
          offset += 7;
          break;
        case 37:
        case 69:
        case 101:
          if (adjustLocal)
          {
            int firstColumn = BitConverter.ToInt32(data, offset + 1);
            int firstRow = ValueCodec.ReadShortRef(data, offset + 9);
            int lastColumn = BitConverter.ToInt32(data, offset + 5);
            int lastRow = ValueCodec.ReadShortRef(data, offset + 11);
            bool changed;
            bool removed;
            // TrimBounds reports whether the area is removed or reshaped. A removed area's token
            // byte rises by 6, landing on a 13-byte case.
            CellBounds trimmed = TrimBounds(bounds, shift, firstColumn, firstRow, lastColumn, lastRow, out changed, out removed);
            if (removed)
            {
              data[offset] = (byte)(data[offset] + 6);
            }
            else if (changed)
            {
              // Columns are written back only when they moved, but both rows are always rewritten
              // from the trimmed bounds.
              if (firstColumn != trimmed.Left)
                ValueCodec.WriteIntOffset(data, offset + 1, trimmed.Left, 0, false, false);
              if (lastColumn != trimmed.aeer)
                ValueCodec.WriteIntOffset(data, offset + 5, trimmed.aeer, 0, false, false);
              ValueCodec.WriteShortOffset(data, offset + 9, trimmed.aees, 0, false, false);
              ValueCodec.WriteShortOffset(data, offset + 11, trimmed.Bottom, 0, false, false);
            }
          }
          offset += 13;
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
          offset += 7;
          break;
        case 41:
        case 73:
        case 105:
          offset += 3;
          break;
        case 42:
        case 44:
        case 74:
        case 76:
        case 106:
        case 108:
          offset += 7;
          break;
        case 43:
        case 75:
        case 107:
          offset += 13;
          break;
        case 45:
        case 77:
        case 109:
          offset += 13;
          break;
        case 57:
        case 89:
        case 121:
          offset += 7;
          break;
        case 58:
        case 90:
        case 122:
        {
          int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
          // This check ignores adjustLocal. The reference is patched only when the sheet index
          // maps to the same value sheet.lqs() returns.
          if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
          {
            int column = BitConverter.ToInt32(data, offset + 3);
            int row = ValueCodec.ReadShortRef(data, offset + 7);
            // A row inside the range raises the token byte by 2, which reaches a 9-byte case
            // matching this token's size.
            if (column >= bounds.Left && column <= bounds.aeer && row >= bounds.aees)
            {
              if (row > bounds.Bottom)
                ValueCodec.WriteShortOffset(data, offset + 7, row - shift, 0, false, false);
              else
                data[offset] = (byte)(data[offset] + 2);
            }
          }
          offset += 9;
          break;
        }
        case 59:
        case 91:
        case 123:
        {
          int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
          if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
          {
            int firstColumn = BitConverter.ToInt32(data, offset + 3);
            int firstRow = ValueCodec.ReadShortRef(data, offset + 11);
            int lastColumn = BitConverter.ToInt32(data, offset + 7);
            int lastRow = ValueCodec.ReadShortRef(data, offset + 13);
            bool changed;
            bool removed;
            // Fields sit two bytes later because of the sheet index. A removed area adds 2 rather
            // than 6, giving a 15-byte case.
            CellBounds trimmed = TrimBounds(bounds, shift, firstColumn, firstRow, lastColumn, lastRow, out changed, out removed);
            if (removed)
            {
              data[offset] = (byte)(data[offset] + 2);
            }
            else if (changed)
            {
              if (firstColumn != trimmed.Left)
                ValueCodec.WriteIntOffset(data, offset + 3, trimmed.Left, 0, false, false);
              if (lastColumn != trimmed.aeer)
                ValueCodec.WriteIntOffset(data, offset + 7, trimmed.aeer, 0, false, false);
              ValueCodec.WriteShortOffset(data, offset + 11, trimmed.aees, 0, false, false);
              ValueCodec.WriteShortOffset(data, offset + 13, trimmed.Bottom, 0, false, false);
            }
          }
          offset += 15;
          break;
        }
        case 60:
        case 92:
        case 124:
          offset += 9;
          break;
        case 61:
        case 93:
        case 125:
          offset += 15;
          break;
        default:
          // Any token byte without a case, such as 24, 26 or 27, stops the walk and leaves the
          // remaining bytes unchanged.
          return;
      }
    }
  }
}
