internal partial class InstructionPatcher
{
  /// <summary>
  /// Walks data from offset to end one token at a time, letting each token byte decide how many
  /// bytes to skip, and rewrites in place the 16-bit index fields of the tokens that carry them.
  /// Nothing is returned; every change is written into data.
  /// </summary>
  internal static void RewriteOperands(Worksheet2 sheet, bool adjust, int start, int shift, int sourceBase, int targetBase, int offset, int end, byte[] data)
  {
    int index;
    int lastIndex;
    int sheetIndex;
    byte length;
    bool firstRelative;
    bool lastRelative;
    byte token;
    byte attrType;
    ushort skip;

    // An offset of -1 means data begins with its own 16-bit length, so the walk starts just past
    // it: a prefix of 10 gives offset 2 and end 12.
    if (offset == -1)
    {
      offset = 2;
      end = offset + System.BitConverter.ToUInt16(data, 0);
    }

    // Each case advances offset by the full size of its token, operands included, so the loop
    // lands on the next token byte; a wrong size in any one case would misread everything after
    // it.
    while (offset < end)
    {
      token = data[offset];
      switch (token)
      {
      case 1:
        // Only indexes at or above start move, and the result is capped at 65535, so 65534 with a
        // shift of 5 is stored as 65535 instead of wrapping in the ushort cast.
        if (adjust)
        {
          index = System.BitConverter.ToUInt16(data, offset + 1);
          if (index >= start)
          {
            index += shift;
            if (index > 65535)
            {
              index = 65535;
            }

            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
          }
        }

        offset += 5;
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
        // These tokens have no operands and take a single byte.
        offset++;
        break;

      case 23:
        // The length byte counts characters and the next byte picks their width: with length 4, a
        // nonzero flag skips 4*2+3 = 11 bytes and a zero flag skips 4+3 = 7.
        length = data[offset + 1];
        if (data[offset + 2] != 0)
        {
          offset += length * 2 + 3;
        }
        else
        {
          offset += length + 3;
        }

        break;

      case 25:
        attrType = data[offset + 1];
        // When the subtype byte is 4, the 16-bit value at offset+4 gives the extra bytes to skip,
        // so 6 there advances the walk by 10; any other subtype takes a fixed 4 bytes.
        if (attrType == 4)
        {
          skip = System.BitConverter.ToUInt16(data, offset + 4);
          offset += skip + 4;
        }
        else
        {
          offset += 4;
        }

        break;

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
        offset += 8;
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
        if (adjust)
        {
          index = System.BitConverter.ToUInt16(data, offset + 1);
          // When AdvanceWithinRange returns true the index is not written back; instead the token
          // byte itself is raised by 6, giving a code that the switch also treats as 5 bytes long.
          if (AdvanceWithinRange(start, shift, ref index, 65535))
          {
            data[offset] = (byte)(data[offset] + 6);
          }
          else
          {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
          }
        }

        offset += 5;
        break;

      case 37:
      case 69:
      case 101:
        if (adjust)
        {
          index = System.BitConverter.ToUInt16(data, offset + 1);
          lastIndex = System.BitConverter.ToUInt16(data, offset + 3);
          // A span of 0 to 65535 is left as it is; any other pair goes through ClampUpperBound,
          // and a true result raises the token byte by 6 (a code also sized at 9 bytes) instead of
          // storing the pair.
          if (index != 0 || lastIndex != 65535)
          {
            if (ClampUpperBound(start, shift, ref index, ref lastIndex, 65535))
            {
              data[offset] = (byte)(data[offset] + 6);
            }
            else
            {
              System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
              System.Array.Copy(System.BitConverter.GetBytes((ushort)lastIndex), 0, data, offset + 3, 2);
            }
          }
        }

        offset += 9;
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
      case 74:
      case 106:
        offset += 5;
        break;

      case 43:
      case 75:
      case 107:
        offset += 9;
        break;

      case 44:
      case 76:
      case 108:
        if (adjust)
        {
          // A set high bit in the byte at offset+4 marks the stored index as a signed offset from
          // sourceBase, so a stored -2 with sourceBase 20 is handled as 18.
          firstRelative = IsHighBitSet(data[offset + 4]);
          if (firstRelative)
          {
            index = System.BitConverter.ToInt16(data, offset + 1) + sourceBase;
          }
          else
          {
            index = System.BitConverter.ToUInt16(data, offset + 1);
          }

          // A true result lowers the token byte by 2 without writing the index; otherwise a
          // relative index is stored again as an offset from targetBase, so 18 with targetBase 25
          // is written as -7.
          if (AdvanceWithinRange(start, shift, ref index, 65535))
          {
            data[offset] = (byte)(data[offset] - 2);
          }
          else if (firstRelative)
          {
            System.Array.Copy(System.BitConverter.GetBytes((short)(index - targetBase)), 0, data, offset + 1, 2);
          }
          else
          {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
          }
        }

        offset += 5;
        break;

      case 45:
      case 77:
      case 109:
        if (adjust)
        {
          // Each end of the span has its own relative flag, at offset+6 and offset+8, so one end
          // can go through sourceBase and targetBase while the other stays absolute.
          firstRelative = IsHighBitSet(data[offset + 6]);
          lastRelative = IsHighBitSet(data[offset + 8]);
          if (firstRelative)
          {
            index = System.BitConverter.ToInt16(data, offset + 1) + sourceBase;
          }
          else
          {
            index = System.BitConverter.ToUInt16(data, offset + 1);
          }

          if (lastRelative)
          {
            lastIndex = System.BitConverter.ToInt16(data, offset + 3) + sourceBase;
          }
          else
          {
            lastIndex = System.BitConverter.ToUInt16(data, offset + 3);
          }

          if (ClampUpperBound(start, shift, ref index, ref lastIndex, 65535))
          {
            data[offset] = (byte)(data[offset] - 2);
          }
          else
          {
            if (firstRelative)
            {
              System.Array.Copy(System.BitConverter.GetBytes((short)(index - targetBase)), 0, data, offset + 1, 2);
            }
            else
            {
              System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
            }

            if (lastRelative)
            {
              System.Array.Copy(System.BitConverter.GetBytes((short)(lastIndex - targetBase)), 0, data, offset + 3, 2);
            }
            else
            {
              System.Array.Copy(System.BitConverter.GetBytes((ushort)lastIndex), 0, data, offset + 3, 2);
            }
          }
        }

        offset += 9;
        break;

      case 57:
      case 89:
      case 121:
        offset += 7;
        break;

      case 58:
      case 90:
      case 122:
        // The index at offset+3 is adjusted only when sheet.loe().tds().mfc of the value at
        // offset+1 equals sheet.lqs(); unlike the cases above, this one does not consult adjust.
        sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
        if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
        {
          index = System.BitConverter.ToUInt16(data, offset + 3);
          if (AdvanceWithinRange(start, shift, ref index, 65535))
          {
            // A true result raises the token byte by 2, to a code the switch also sizes at 7
            // bytes, in place of storing the index.
            data[offset] = (byte)(data[offset] + 2);
          }
          else
          {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, offset + 3, 2);
          }
        }

        offset += 7;
        break;

      case 59:
      case 91:
      case 123:
        sheetIndex = System.BitConverter.ToUInt16(data, offset + 1);
        if (sheet.loe().tds().mfc(sheetIndex) == sheet.lqs())
        {
          index = System.BitConverter.ToUInt16(data, offset + 3);
          lastIndex = System.BitConverter.ToUInt16(data, offset + 5);
          // As with the two-index tokens above, the full 0 to 65535 span is skipped, and a true
          // result from ClampUpperBound raises the token byte by 2, to a code also sized at 11
          // bytes.
          if (index != 0 || lastIndex != 65535)
          {
            if (ClampUpperBound(start, shift, ref index, ref lastIndex, 65535))
            {
              data[offset] = (byte)(data[offset] + 2);
            }
            else
            {
              System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, offset + 3, 2);
              System.Array.Copy(System.BitConverter.GetBytes((ushort)lastIndex), 0, data, offset + 5, 2);
            }
          }
        }

        offset += 11;
        break;

      case 60:
      case 92:
      case 124:
        offset += 7;
        break;

      case 61:
      case 93:
      case 125:
        offset += 11;
        break;

      default:
        // Returning rather than throwing means an unknown token ends the rewrite quietly, with
        // every change made before it already applied.
        return;
      }
    }
  }
}
