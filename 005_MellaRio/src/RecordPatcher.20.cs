internal partial class RecordPatcher
{
    /// <summary>
    /// Walks a byte stream of tokens and returns true as soon as a token in the 44, 76 or 108 group
    /// passes a row test against range.aedv through range.aedw inclusive. The scan returns false
    /// when it reaches end or meets a token it does not recognize. columnOffset is never read.
    /// </summary>
    internal static bool CheckRecordBounds(byte[] data, int offset, int end, int rowOffset, int columnOffset, CellRange4 range)
    { byte length, attrFlags, token;
      int row, targetRow;
      ushort skip;
      // An offset of -1 means the stream starts with a two-byte little-endian length, and scanning
      // begins just after it. For example, a stored length of 10 gives offset 2 and end 12.
      if (offset == -1)
      { offset = 2;
        end = System.BitConverter.ToUInt16(data, 0) + offset;
      }
      // Each case moves offset by the full size of one token, its token byte included, so the next
      // pass lands on the next token byte. A wrong size would throw every later token out of step.
      while (offset < end)
      { token = data[offset];
        switch (token)
        { case 1:
          case 2:
            offset += 5;
            break;
          // These tokens are a single byte, with nothing after them.
          case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
          case 11: case 12: case 13: case 14: case 15: case 16: case 17:
          case 18: case 19: case 20: case 21: case 22:
            offset++;
            break;
          // The byte after the token is a character count, and the byte after that is a flag. A
          // nonzero flag means two bytes per character. A count of 5 moves 13 bytes with the flag
          // set and 8 bytes with it clear.
          case 23:
            length = data[offset + 1];
            if (data[offset + 2] != 0)
              offset += (ushort)(length * 2 + 3);
            else
              offset += (ushort)(length + 3);
            break;
          case 25:
            // When the byte after the token is 4, the step is the ushort at offset + 4 plus 4. Any
            // other value gives a fixed step of 4 bytes.
            attrFlags = data[offset + 1];
            if (attrFlags == 4)
            { skip = System.BitConverter.ToUInt16(data, offset + 4);
              offset += skip + 4;
            }
            else
              offset += 4;
            break;
          case 28:
          case 29:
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
          case 36: case 68: case 100:
          case 42: case 74: case 106:
            offset += 5;
            break;
          case 38: case 70: case 102:
          case 39: case 71: case 103:
          case 40: case 72: case 104:
          case 57: case 89: case 121:
          case 58: case 90: case 122:
          case 60: case 92: case 124:
            offset += 7;
            break;
          case 32: case 64: case 96:
            offset += 8;
            break;
          case 31:
          case 37: case 43: case 69: case 75: case 101: case 107:
          case 45: case 77: case 109:
            offset += 9;
            break;
          case 59: case 91: case 123:
          case 61: case 93: case 125:
            offset += 11;
            break;
          case 44: case 76: case 108:
            // The row is shifted only when the high bit of the byte at offset + 4 is set. A row of
            // 0, or a shifted row reaching 65535, is skipped. For example, row 100 with rowOffset
            // 5 gives 105, which is then checked against the range. In every case the token is
            // five bytes long.
            if ((data[offset + 4] & 128) != 0)
            { row = System.BitConverter.ToUInt16(data, offset + 1);
              if (row != 0 && row + rowOffset < 65535)
              { targetRow = row + rowOffset;
                if (targetRow >= range.aedv && targetRow <= range.aedw)
                  return true;
              }
            }
            offset += 5;
            break;
          // The length of an unrecognized token is unknown, so the scan cannot go on and ends with
          // false.
          default:
            return false;
        }
      }
      // Reaching end without any matching token also gives false.
      return false;
    }

    /// <summary>
    /// Uses the same token sizes and the same -1 length convention as CheckRecordBounds. It returns
    /// true at the first token in 44, 45, 76, 77, 108 or 109, without reading that token's bytes.
    /// It returns false at end or on an unknown token.
    /// </summary>
    internal static bool CheckHeaderChain(byte[] data, int offset, int end)
    { byte length, attrFlags, token;
      ushort skip;
      if (offset == -1)
      { offset = 2;
        end = System.BitConverter.ToUInt16(data, 0) + offset;
      }
      while (offset < end)
      { token = data[offset];
        switch (token)
        { case 1:
          case 2:
            offset += 5;
            break;
          case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
          case 11: case 12: case 13: case 14: case 15: case 16: case 17:
          case 18: case 19: case 20: case 21: case 22:
            offset++;
            break;
          case 23:
            length = data[offset + 1];
            if (data[offset + 2] != 0)
              offset += (ushort)(length * 2 + 3);
            else
              offset += (ushort)(length + 3);
            break;
          case 25:
            attrFlags = data[offset + 1];
            if (attrFlags == 4)
            { skip = System.BitConverter.ToUInt16(data, offset + 4);
              offset += skip + 4;
            }
            else
              offset += 4;
            break;
          case 28:
          case 29:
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
          case 36: case 68: case 100:
          case 42: case 74: case 106:
            offset += 5;
            break;
          case 38: case 70: case 102:
          case 39: case 71: case 103:
          case 40: case 72: case 104:
          case 57: case 89: case 121:
          case 58: case 90: case 122:
          case 60: case 92: case 124:
            offset += 7;
            break;
          case 32: case 64: case 96:
            offset += 8;
            break;
          case 31:
          case 37: case 43: case 69: case 75: case 101: case 107:
            offset += 9;
            break;
          case 59: case 91: case 123:
          case 61: case 93: case 125:
            offset += 11;
            break;
          case 44: case 45:
          case 76: case 77:
          case 108: case 109:
            return true;
          default:
            return false;
        }
      }
      return false;
    }

    /// <summary>
    /// Collects, in stream order, each 32-bit integer that follows a token 24 whose next byte is
    /// 29. The list, which may be empty, is returned when position passes end or an unknown token
    /// appears. Unlike the other two methods, offset and end are used exactly as given, with no -1
    /// convention.
    /// </summary>
    internal static System.Collections.ArrayList CollectValues(byte[] data, int offset, int end)
    { System.Collections.ArrayList values;
      int position;
      byte length, attrFlags, token;
      ushort skip;
      // Each Int32 is boxed, so callers get elements of type object.
      values = new System.Collections.ArrayList();
      position = offset;
      while (position < end)
      { token = data[position];
        switch (token)
        { case 1:
            position += 5;
            break;
          case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
          case 11: case 12: case 13: case 14: case 15: case 16: case 17:
          case 18: case 19: case 20: case 21: case 22:
            position++;
            break;
          case 23:
            length = data[position + 1];
            if (data[position + 2] != 0)
              position += (ushort)(length * 2 + 3);
            else
              position += (ushort)(length + 3);
            break;
          // Token 24 is always six bytes long. The value is read two bytes after the token, and
          // only when the next byte is 29. For example, the bytes 24 and 29 followed by four value
          // bytes add one int and advance position by 6.
          case 24:
            if (data[position + 1] == 29)
              values.Add((object)System.BitConverter.ToInt32(data, position + 2));
            position += 6;
            break;
          case 25:
            attrFlags = data[position + 1];
            // Here the count is read at position + 2 and count + 1 two-byte offsets follow four
            // fixed bytes. Count 6 moves the position by 18.
            if (attrFlags == 4)
            { skip = System.BitConverter.ToUInt16(data, position + 2);
              position += 2 * skip + 6;
            }
            else
              position += 4;
            break;
          case 28:
          case 29:
            position += 2;
            break;
          case 30: case 33: case 65: case 97:
          case 41: case 73: case 105:
            position += 3;
            break;
          case 34: case 66: case 98:
            position += 4;
            break;
          case 35: case 67: case 99:
          case 36: case 68: case 100:
          case 42: case 74: case 106:
          // Here the 44 group is skipped as five bytes, with no row check.
          case 44: case 76: case 108:
            position += 5;
            break;
          case 38: case 70: case 102:
          case 39: case 71: case 103:
          case 40: case 72: case 104:
          case 57: case 89: case 121:
          case 58: case 90: case 122:
          case 60: case 92: case 124:
            position += 7;
            break;
          case 32: case 64: case 96:
            position += 8;
            break;
          case 31:
          case 37: case 69: case 101:
          case 43: case 75: case 107:
          case 45: case 77: case 109:
            position += 9;
            break;
          case 59: case 91: case 123:
          case 61: case 93: case 125:
            position += 11;
            break;
          default:
            // The values found before the unknown token are still returned.
            return values;
        }
      }
      return values;
    }
}
