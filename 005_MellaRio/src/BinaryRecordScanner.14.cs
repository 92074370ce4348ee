/*
 * Walks a byte buffer token by token, using each token's first byte to decide how many bytes to
 * skip. CollectReferences turns tokens that carry a row and column, or a row and column range,
 * into Observer objects. Those objects are bound either to the given table or to one taken from
 * context by sheet index. RemapNameIndices rewrites two-byte name indices inside the buffer in
 * place through nameMap. Both methods stop at the first token byte they do not list.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
  internal static ArrayList CollectReferences(byte[] data, int offset, int end, WorkbookContext2 context, BlockTable table)
  {
    // An offset of -1 means the buffer starts with its own 16-bit length, so tokens begin at byte
    // 2 and end is that length plus 2; a stored 10 scans bytes 2 through 11. Otherwise end is an
    // exclusive bound given by the caller.
    if (offset == -1)
    {
      offset = 2;
      end = BitConverter.ToUInt16(data, 0) + offset;
    }
    ArrayList result = new ArrayList();
    Observer observer = null;
    while (offset < end)
    {
      byte token = data[offset];
      switch (token)
      {
        // These single-byte tokens carry no operands.
        case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
        case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
          offset++;
          break;
        case 23:
          {
            // The byte after the token is a character count and the next byte is a flag. A nonzero
            // flag means two bytes per character, so a count of 5 spans 13 bytes with the 3-byte
            // header, or 8 bytes without the flag.
            byte length = data[offset + 1];
            if (data[offset + 2] != 0)
            {
              offset += (ushort)(length * 2 + 3);
            }
            else
            {
              offset += (ushort)(length + 3);
            }
            break;
          }
        case 25:
          {
            byte attribute = data[offset + 1];
            // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
            // + 6 bytes in all; every other attribute is a fixed 4 bytes.
            if (attribute == 4)
            {
              ushort skip = BitConverter.ToUInt16(data, offset + 2);
              offset += skip * 2 + 6;
            }
            else
            {
              offset += 4;
            }
            break;
          }
        case 28: case 29:
          offset += 2;
          break;
        case 30: case 33: case 65: case 97:
        case 41: case 73: case 105:
          offset += 3;
          break;
        case 34: case 66: case 98:
          offset += 4;
          break;
        case 35: case 67: case 99:
        case 42: case 74: case 106:
        case 44: case 76: case 108:
          offset += 5;
          break;
        case 36: case 68: case 100:
          {
            // Single cell: the 16-bit row is at offset+1 and the column byte is at offset+3,
            // recorded as a 1 by 1 Observer on the caller's table.
            int row = BitConverter.ToUInt16(data, offset + 1);
            int column = data[offset + 3];
            observer = new Observer(row, column, 1, 1, table);
            result.Add(observer);
            offset += 5;
            break;
          }
        case 37: case 69: case 101:
          {
            int firstRow = BitConverter.ToUInt16(data, offset + 1);
            int lastRow = BitConverter.ToUInt16(data, offset + 3);
            int firstColumn = data[offset + 5];
            int lastColumn = data[offset + 7];
            // Height and width are inclusive spans, so rows 2 to 5 in column 1 give a 4 by 1
            // Observer.
            observer = new Observer(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, table);
            result.Add(observer);
            offset += 9;
            break;
          }
        case 38: case 70: case 102:
        case 39: case 71: case 103:
        case 40: case 72: case 104:
        case 57: case 89: case 121:
        case 60: case 92: case 124:
          offset += 7;
          break;
        case 32: case 64: case 96:
          offset += 8;
          break;
        case 31:
        case 43: case 75: case 107:
        case 45: case 77: case 109:
          offset += 9;
          break;
        case 58: case 90: case 122:
          {
            int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
            // lyj turns the 16-bit sheet index into a position in context. A result outside 0 to
            // Count-1 drops the reference but still skips the 7 bytes, so scanning continues.
            int contextIndex = context.suf().lyj(context, sheetIndex);
            if (contextIndex >= 0 && contextIndex < context.Count)
            {
              int row = BitConverter.ToUInt16(data, offset + 3);
              int column = data[offset + 5];
              observer = new Observer(row, column, 1, 1, context.stx(contextIndex).lhr());
              result.Add(observer);
            }
            offset += 7;
            break;
          }
        case 59: case 91: case 123:
          {
            int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
            int contextIndex = context.suf().lyj(context, sheetIndex);
            if (contextIndex >= 0 && contextIndex < context.Count)
            {
              int firstRow = BitConverter.ToUInt16(data, offset + 3);
              int lastRow = BitConverter.ToUInt16(data, offset + 5);
              int firstColumn = data[offset + 7];
              int lastColumn = data[offset + 9];
              // Uses the same inclusive span arithmetic as the local range case, with fields
              // shifted two bytes by the sheet index and the table taken from the context entry.
              observer = new Observer(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, context.stx(contextIndex).lhr());
              result.Add(observer);
            }
            offset += 11;
            break;
          }
        case 61: case 93: case 125:
          offset += 11;
          break;
        // Any token byte not listed ends the scan and returns the Observers collected so far.
        default:
          return result;
      }
    }
    return result;
  }

  /// <summary>
  /// Rewrites name indices in data in place and keeps every token at its original size, so later
  /// offsets stay valid. Nothing is done when nameMap is null or empty.
  /// </summary>
  internal static void RemapNameIndices(byte[] data, int offset, int end, Hashtable nameMap, WorkbookContext2 context)
  {
    if (nameMap == null)
    {
      return;
    }
    if (nameMap.Count == 0)
    {
      return;
    }
    if (offset == -1)
    {
      offset = 2;
      end = BitConverter.ToUInt16(data, 0) + offset;
    }
    while (offset < end)
    {
      byte token = data[offset];
      switch (token)
      {
        // Tokens 1 and 2 take 5 bytes here.
        case 1: case 2:
          offset += 5;
          break;
        case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
        case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
          offset++;
          break;
        case 23:
          {
            byte length = data[offset + 1];
            if (data[offset + 2] != 0)
            {
              offset += (ushort)(length * 2 + 3);
            }
            else
            {
              offset += (ushort)(length + 3);
            }
            break;
          }
        case 25:
          {
            byte attribute = data[offset + 1];
            // Uses the same variable-length attribute layout as in CollectReferences.
            if (attribute == 4)
            {
              ushort skip = BitConverter.ToUInt16(data, offset + 2);
              offset += skip * 2 + 6;
            }
            else
            {
              offset += 4;
            }
            break;
          }
        case 28: case 29:
          offset += 2;
          break;
        case 30: case 33: case 65: case 97:
        case 41: case 73: case 105:
          offset += 3;
          break;
        case 34: case 66: case 98:
          offset += 4;
          break;
        case 35: case 67: case 99:
          {
            // The stored index is one-based while nameMap keys are zero-based. A stored 3 looks up
            // key 2, and a mapped value of 5 is written back as 6 into the same two bytes.
            int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
            if (nameMap[nameIndex] != null)
            {
              int newIndex = (int)nameMap[nameIndex];
              // Unchanged or negative mappings leave the bytes as they are.
              if (newIndex != nameIndex && newIndex >= 0)
              {
                Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 1, 2);
              }
            }
            offset += 5;
            break;
          }
        case 36: case 68: case 100:
        case 42: case 74: case 106:
        case 44: case 76: case 108:
          offset += 5;
          break;
        case 37: case 69: case 101:
        case 43: case 75: case 107:
        case 45: case 77: case 109:
        case 31:
          offset += 9;
          break;
        case 32: case 64: case 96:
          offset += 8;
          break;
        case 38: case 70: case 102:
        case 39: case 71: case 103:
        case 40: case 72: case 104:
        case 58: case 90: case 122:
        case 60: case 92: case 124:
          offset += 7;
          break;
        case 57: case 89: case 121:
          {
            // Here the name index follows a 16-bit sheet index. It is remapped only when lyl for
            // that sheet index returns the same value as context.suj().
            int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
            int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
            if (nameMap[nameIndex] != null && context.suf().lyl(sheetIndex) == context.suj())
            {
              int newIndex = (int)nameMap[nameIndex];
              if (newIndex != nameIndex && newIndex >= 0)
              {
                Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 3, 2);
              }
            }
            offset += 7;
            break;
          }
        case 59: case 91: case 123:
        case 61: case 93: case 125:
          offset += 11;
          break;
        // An unknown token byte stops the rewrite and leaves later bytes untouched.
        default:
          return;
      }
    }
  }
}
