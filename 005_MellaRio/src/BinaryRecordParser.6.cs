/*
 * Walks a byte buffer of tokens in place, stepping over each token by its fixed or encoded size,
 * and shifts stored rows at or past insertIndex by shiftCount, clamped to MaxRowIndex. Plain and
 * relative reference tokens change only when adjustReferences is set. Sheet-qualified tokens
 * change only when their sheet index resolves to the same value as context.lpx(). When a shift
 * helper returns true, the token code byte is altered and the row bytes are left as read. An
 * unrecognised token ends the walk early, leaving the bytes after it untouched.
 */
using System;

internal partial class BinaryRecordParser
{
  /// <summary>
  /// position and end bound the token range; readOrigin and writeOrigin are used only by the 44/45
  /// families, whose rows are stored relative to an origin.
  /// </summary>
  internal static void RewriteInstructions(
    WorkbookContext context,
    bool adjustReferences,
    int insertIndex,
    int shiftCount,
    int readOrigin,
    int writeOrigin,
    int position,
    int end,
    byte[] data)
  {
    const int MaxRowIndex = 1048575;
    // A position of -1 means the buffer carries its own Int32 length prefix, so tokens start at
    // offset 4; a prefix of 10 gives end = 14.
    if (position == -1)
    {
      position = 4;
      end = position + BitConverter.ToInt32(data, 0);
    }
    while (position < end)
    {
      byte token = data[position];
      switch (token)
      {
        case 1:
        case 2:
          if (adjustReferences)
          {
            int row = BitConverter.ToInt32(data, position + 1);
            // Only rows at or past the insertion point move: with insertIndex 10 and shiftCount 5,
            // row 12 becomes 17 while row 9 stays; row 1048574 would give 1048579 and is clamped
            // to 1048575.
            if (row >= insertIndex)
            {
              row += shiftCount;
              if (row > MaxRowIndex)
                row = MaxRowIndex;
              ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, row, 0, false, false);
            }
          }
          // The advance is seven whether or not the row was rewritten, so the walk stays aligned
          // with the next token.
          position += 7;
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
          // These tokens are a single byte with no operand.
          position++;
          break;
        case 23:
          // The two-byte length counts two-byte units after a three-byte header, so a length of 5
          // advances 3 + 10 = 13 bytes.
          int length = BitConverter.ToUInt16(data, position + 1);
          position += length * 2 + 3;
          break;
        case 25:
          byte attributeType = data[position + 1];
          // Only attribute type 4 carries an extra size at offset 4 that must be skipped; every
          // other attribute type is four bytes long.
          if (attributeType == 4)
          {
            ushort choiceSize = BitConverter.ToUInt16(data, position + 4);
            position += choiceSize + 4;
          }
          else
          {
            position += 4;
          }
          break;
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
          position += 15;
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
          if (adjustReferences)
          {
            int refRow = BitConverter.ToInt32(data, position + 1);
            // When AdvanceWithinLimit returns true, the token code is raised by 6 and the row
            // bytes keep their old value; otherwise the shifted row is written back with a zero
            // origin.
            if (AdvanceWithinLimit(insertIndex, shiftCount, ref refRow, MaxRowIndex))
              data[position] = (byte) (data[position] + 6);
            else
              ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, refRow, 0, false, false);
          }
          position += 7;
          break;
        case 37:
        case 69:
        case 101:
          if (adjustReferences)
          {
            int firstRow = BitConverter.ToInt32(data, position + 1);
            int lastRow = BitConverter.ToInt32(data, position + 5);
            // A range from row 0 to MaxRowIndex is left alone, so an insertion never shifts or
            // clamps it.
            if (firstRow != 0 || lastRow != MaxRowIndex)
            {
              // ResolveRangeBounds adjusts both ends together; a true result changes the token
              // code by 6 instead of writing either bound.
              if (ResolveRangeBounds(insertIndex, shiftCount, ref firstRow, ref lastRow, MaxRowIndex))
              {
                data[position] = (byte) (data[position] + 6);
              }
              else
              {
                ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, firstRow, 0, false, false);
                ExternalReferenceFormatter.WriteInt32Biased(data, position + 5, lastRow, 0, false, false);
              }
            }
          }
          position += 13;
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
        case 74:
        case 106:
          position += 7;
          break;
        case 43:
        case 75:
        case 107:
          position += 13;
          break;
        case 44:
        case 76:
        case 108:
          if (adjustReferences)
          {
            bool rowRelative = IsHighBitSet(data[position + 6]);
            // The row is decoded against readOrigin using the flag byte at offset 6. It is
            // re-encoded against writeOrigin, so the stored value can change even for rows that
            // did not shift.
            int relativeRow = ExternalReferenceFormatter.ReadPackedInt20(data, position + 1, readOrigin, data[position + 6]);
            if (AdvanceWithinLimit(insertIndex, shiftCount, ref relativeRow, MaxRowIndex))
              data[position] = (byte) (data[position] - 2);
            else
              ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, relativeRow, writeOrigin, !rowRelative, true);
          }
          position += 7;
          break;
        case 45:
        case 77:
        case 109:
          if (adjustReferences)
          {
            // Each end of the range has its own flag byte, at offsets 10 and 12, so one bound can
            // be relative while the other is not.
            bool firstRelative = IsHighBitSet(data[position + 10]);
            bool lastRelative = IsHighBitSet(data[position + 12]);
            int firstRelativeRow = ExternalReferenceFormatter.ReadPackedInt20(data, position + 1, readOrigin, data[position + 10]);
            int lastRelativeRow = ExternalReferenceFormatter.ReadPackedInt20(data, position + 5, readOrigin, data[position + 12]);
            if (ResolveRangeBounds(insertIndex, shiftCount, ref firstRelativeRow, ref lastRelativeRow, MaxRowIndex))
            {
              data[position] = (byte) (data[position] - 2);
            }
            else
            {
              ExternalReferenceFormatter.WriteInt32Biased(data, position + 1, firstRelativeRow, writeOrigin, !firstRelative, true);
              ExternalReferenceFormatter.WriteInt32Biased(data, position + 5, lastRelativeRow, writeOrigin, !lastRelative, true);
            }
          }
          position += 13;
          break;
        case 57:
        case 89:
        case 121:
          position += 7;
          break;
        case 58:
        case 90:
        case 122:
          // These tokens adjust without checking adjustReferences; they are gated only on the
          // sheet index at offset 1 matching context.lpx().
          int refSheet = BitConverter.ToUInt16(data, position + 1);
          if (context.lnj().tcx().meh(refSheet) == context.lpx())
          {
            int sheetRow = BitConverter.ToInt32(data, position + 3);
            // The row here follows the two-byte sheet index, so it sits at offset 3; a true result
            // raises the token code by 2.
            if (AdvanceWithinLimit(insertIndex, shiftCount, ref sheetRow, MaxRowIndex))
              data[position] = (byte) (data[position] + 2);
            else
              ExternalReferenceFormatter.WriteInt32Biased(data, position + 3, sheetRow, 0, false, false);
          }
          position += 9;
          break;
        case 59:
        case 91:
        case 123:
          int areaSheet = BitConverter.ToUInt16(data, position + 1);
          if (context.lnj().tcx().meh(areaSheet) == context.lpx())
          {
            int sheetFirstRow = BitConverter.ToInt32(data, position + 3);
            int sheetLastRow = BitConverter.ToInt32(data, position + 7);
            // As with the unqualified area tokens, a sheet range covering rows 0 through
            // MaxRowIndex is kept unchanged.
            if (sheetFirstRow != 0 || sheetLastRow != MaxRowIndex)
            {
              if (ResolveRangeBounds(insertIndex, shiftCount, ref sheetFirstRow, ref sheetLastRow, MaxRowIndex))
              {
                data[position] = (byte) (data[position] + 2);
              }
              else
              {
                ExternalReferenceFormatter.WriteInt32Biased(data, position + 3, sheetFirstRow, 0, false, false);
                ExternalReferenceFormatter.WriteInt32Biased(data, position + 7, sheetLastRow, 0, false, false);
              }
            }
          }
          position += 15;
          break;
        case 60:
        case 92:
        case 124:
          position += 9;
          break;
        case 61:
        case 93:
        case 125:
          position += 15;
          break;
        // An unknown token size can't be skipped reliably, so the method stops without touching
        // the rest of the buffer.
        default:
          return;
      }
    }
  }
}
