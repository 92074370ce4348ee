/*
 * Rewrites, in place, the row references in a byte-encoded token stream after the rows of a range
 * are shifted by a given amount. The walk reads each token's type byte and skips the token by its
 * fixed or encoded length. Single-cell and area references in the range's columns change: those
 * below the range move up by the shift, and those inside it turn into an error form. Plain
 * references change only when isCurrentSheet is set; sheet-indexed ones change only when their
 * sheet resolves to context.lpx(). Area bounds go through ClipBounds, which reports whether the
 * area changed or vanished.
 */
using System;

internal partial class RecordPatcher {
  /// <summary>
  /// The range gives rows aedv..aedw and columns aedx..aedy. An offset of -1 means data begins with
  /// its own 16-bit token length. Otherwise tokens run from offset up to end.
  /// </summary>
  internal static void RewriteRecord(CellRange4 range, int shift, WorkbookContext context, bool isCurrentSheet, byte[] data, int offset, int end) {
    int row;
    byte column;
    int lastRow;
    int lastColumn;
    int sheetIndex;
    byte length;
    byte attrType;
    bool changed;
    bool removed;
    CellRange4 clipped;
    if (shift == 0) {
      return;
    }
    // With offset -1 the first two bytes hold the length. A stored 20 puts the tokens at bytes 2
    // through 21, so end is 22.
    if (offset == -1) {
      offset = 2;
      end = BitConverter.ToUInt16(data, 0) + offset;
    }
    while (offset < end) {
      byte token = data[offset];
      switch (token) {
        case 1:
          offset += 5;
          break;
        case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
        case 11: case 12: case 13: case 14: case 15: case 16: case 17:
        case 18: case 19: case 20: case 21: case 22:
          offset++;
          break;
        case 23:
          // Length counts characters, and a nonzero flag byte means two bytes per character.
          // Length 5 with the flag set skips 3 + 10 = 13 bytes.
          length = data[offset + 1];
          if (data[offset + 2] != 0) {
            offset += length * 2 + 3;
          } else {
            offset += length + 3;
          }
          break;
        case 25:
          attrType = data[offset + 1];
          if (attrType == 4) {
            // Attribute type 4 is followed by a 16-bit count and count + 1 two-byte offsets.
            offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
          } else {
            offset += 4;
          }
          break;
        case 28: case 29:
          offset += 2;
          break;
        case 30: case 33: case 41: case 65: case 73: case 97: case 105:
          offset += 3;
          break;
        case 31: case 45: case 77: case 109:
          offset += 9;
          break;
        case 32: case 64: case 96:
          offset += 8;
          break;
        case 34: case 66: case 98:
          offset += 4;
          break;
        case 35: case 42: case 44: case 67: case 74: case 76: case 99: case 106: case 108:
          offset += 5;
          break;
        case 36: case 68: case 100:
          // Only references whose column lies in aedx..aedy change. With range rows 3..5 and shift
          // 3, row 10 becomes 7. Row 4 instead gets a type code six higher, its error form.
          if (isCurrentSheet) {
            row = BitConverter.ToUInt16(data, offset + 1);
            column = data[offset + 3];
            if (column >= range.aedx && column <= range.aedy) {
              if (row > range.aedw) {
                row -= shift;
                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 1, 2);
              } else if (row >= range.aedv) {
                data[offset] += 6;
              }
            }
          }
          offset += 5;
          break;
        case 37: case 43: case 69: case 75: case 101: case 107:
          if (isCurrentSheet) {
            row = BitConverter.ToUInt16(data, offset + 1);
            column = data[offset + 5];
            lastRow = BitConverter.ToUInt16(data, offset + 3);
            lastColumn = data[offset + 7];
            // The area's rows are at +1 and +3 and its columns at +5 and +7. ClipBounds reports
            // through removed and changed whether the area vanished or moved.
            clipped = ClipBounds(range, shift, row, column, lastRow, lastColumn, out changed, out removed);
            if (removed) {
              // An area already in error form keeps its code.
              if ((data[offset] & 0x1F) == 5) {
                data[offset] += 6;
              }
            } else if (changed) {
              if (clipped.aedv != row) {
                Array.Copy(BitConverter.GetBytes((ushort) clipped.aedv), 0, data, offset + 1, 2);
              }
              if (clipped.aedw != lastRow) {
                Array.Copy(BitConverter.GetBytes((ushort) clipped.aedw), 0, data, offset + 3, 2);
              }
              // Once anything changed, both columns are written back as single bytes, while each
              // row is written only if it differs.
              data[offset + 5] = (byte) clipped.aedx;
              data[offset + 7] = (byte) clipped.aedy;
            }
          }
          offset += 9;
          break;
        case 38: case 39: case 70: case 71: case 102: case 103:
        case 40: case 57: case 60: case 72: case 89: case 92: case 104: case 121: case 124:
          offset += 7;
          break;
        case 58: case 90: case 122:
          sheetIndex = BitConverter.ToUInt16(data, offset + 1);
          // The 16-bit sheet index is resolved through the context. Only references on the sheet
          // equal to context.lpx() are rewritten, and isCurrentSheet plays no part here.
          if (context.lnj().tcx().meh(sheetIndex) == context.lpx()) {
            row = BitConverter.ToUInt16(data, offset + 3);
            column = data[offset + 5];
            if (column >= range.aedx && column <= range.aedy) {
              if (row > range.aedw) {
                row -= shift;
                Array.Copy(BitConverter.GetBytes(row), 0, data, offset + 3, 2);
              } else if (row >= range.aedv) {
                // For these sheet-indexed forms the error code is two higher, not six.
                data[offset] += 2;
              }
            }
          }
          offset += 7;
          break;
        case 59: case 91: case 123:
          sheetIndex = BitConverter.ToUInt16(data, offset + 1);
          if (context.lnj().tcx().meh(sheetIndex) == context.lpx()) {
            // This form stores its rows at +3 and +5 and its columns at +7 and +9, so it spans 11
            // bytes.
            row = BitConverter.ToUInt16(data, offset + 3);
            column = data[offset + 7];
            lastRow = BitConverter.ToUInt16(data, offset + 5);
            lastColumn = data[offset + 9];
            clipped = ClipBounds(range, shift, row, column, lastRow, lastColumn, out changed, out removed);
            if (removed) {
              data[offset] += 2;
            } else if (changed) {
              if (clipped.aedv != row) {
                Array.Copy(BitConverter.GetBytes((ushort) clipped.aedv), 0, data, offset + 3, 2);
              }
              if (clipped.aedw != lastRow) {
                Array.Copy(BitConverter.GetBytes((ushort) clipped.aedw), 0, data, offset + 5, 2);
              }
              data[offset + 7] = (byte) clipped.aedx;
              data[offset + 9] = (byte) clipped.aedy;
            }
          }
          offset += 11;
          break;
        case 61: case 93: case 125:
          offset += 11;
          break;
        // An unknown type byte ends the walk, and every later token keeps its bytes.
        default:
          return;
      }
    }
  }
}
