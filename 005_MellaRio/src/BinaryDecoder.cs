/*
 * Encodes single scalar values into tagged byte records and reads them back, and walks a stream of
 * such tagged tokens to copy referenced cell values into a CellBlock3. Serialize writes an Int32
 * length prefix, a one-byte tag and the payload. Deserialize and Validate read that layout either
 * from a prefixed buffer (offset -1) or from a bare token at a given offset. ApplyEntries steps
 * through a token stream by each token's size and acts only on single-cell and range reference
 * tokens.
 */
using System;
using System.Text;
internal partial class BinaryDecoder
{
  //Methods
  internal static byte[] Serialize(object value)
  {
    // Stays null for any type not listed below, so an unsupported value yields a null array; a
    // null value itself throws at GetType.
    var bytes = default(byte[]);
    switch (Type.GetTypeCode(value.GetType()))
    {
      case TypeCode.Int16:
        // Numeric records are 17 bytes: an Int32 prefix of 9 in bytes 0–3, tag 31 at byte 4, an
        // 8-byte double at 5–12 and four trailing zero bytes. Int16 and Int32 are widened to
        // double, so Deserialize returns them as double.
        bytes = new byte[17];
        bytes[0] = 9;
        bytes[4] = 31;
        Array.Copy(BitConverter.GetBytes((double) ((short) value)), 0, bytes, 5, 8);
        break;
      case TypeCode.Int32:
        bytes = new byte[17];
        bytes[0] = 9;
        bytes[4] = 31;
        Array.Copy(BitConverter.GetBytes((double) ((int) value)), 0, bytes, 5, 8);
        break;
      case TypeCode.Double:
        bytes = new byte[17];
        bytes[0] = 9;
        bytes[4] = 31;
        Array.Copy(BitConverter.GetBytes((double) value), 0, bytes, 5, 8);
        break;
      case TypeCode.DateTime:
        bytes = new byte[17];
        bytes[0] = 9;
        bytes[4] = 31;
        // DateTime is stored as the double returned by DateConverter3.atxt, in the same tag-31
        // layout.
        Array.Copy(BitConverter.GetBytes(DateConverter3.atxt((DateTime) value, false)), 0, bytes, 5, 8);
        break;
      case TypeCode.String:
        var str = (string) value;
        // Example for "ab": a 15-byte array, prefix 3+4 = 7, tag 23 at byte 4, UInt16 count 2 at
        // bytes 5–6, four UTF-16 bytes from byte 7, then four zero bytes.
        bytes = new byte[7 + 2 * str.Length + 4];
        Array.Copy(BitConverter.GetBytes(3 + 2 * str.Length), 0, bytes, 0, 4);
        bytes[4] = 23;
        Array.Copy(BitConverter.GetBytes((UInt16) str.Length), 0, bytes, 5, 2);
        Array.Copy(Encoding.Unicode.GetBytes(str), 0, bytes, 7, str.Length * 2);
        break;
    }
    
    return bytes;
  }
  internal static object Deserialize(byte[] data,int offset)
  {
    // Without a prefix the whole array length is taken as the record length, so the array must
    // hold exactly one token starting at offset.
    var num1 = data.Length;
    if (offset == -1)
    {
      num1 = BitConverter.ToInt32(data, 0);
      offset = 4;
    }
    // A zero length prefix means no value.
    if (num1 == 0)
      return (object) null;
    var num2 = (int) data[offset];
    switch (num2)
    {
      case 30:
        // Each tag is accepted only when the length matches its fixed size (3 for the UInt16 form,
        // 9 for the double form), otherwise null; a Serialize(5) array read at -1 gives length 9,
        // tag 31 and the result 5.0.
        return num1 == 3 ? (object) ((int) BitConverter.ToUInt16(data, offset + 1)) : (object) null;
      case 31:
        return num1 == 9 ? (object) BitConverter.ToDouble(data, offset + 1) : (object) null;
      default:
        if (num2 == 23)
        {
          var charCount = (int) BitConverter.ToUInt16(data, offset + 1);
          // A string is returned only when the length equals 2*count+3 exactly.
          if (charCount * 2 + 3 == num1)
            return (object) Encoding.Unicode.GetString(data, offset + 3, 2 * charCount);
        }
        
        return null;
    }
  }
  /// <summary>
  /// Applies the same tag and length checks as Deserialize without building the value;
  /// rejectStrings makes an otherwise valid string record fail.
  /// </summary>
  internal static bool Validate(byte[] data,int offset,bool rejectStrings)
  {
    var length = data.Length;
    if (offset == -1)
    {
      length = BitConverter.ToInt32(data, 0);
      offset = 4;
    }
    var num1 = (int) data[offset];
    switch (num1)
    {
      case 30:
        return length == 3;
      case 31:
        return length == 9;
      default:
        if (num1 == 23 && !rejectStrings && BitConverter.ToUInt16(data, offset + 1) * 2 + 3 == length)
          return true;
        else
          return false;
    }
  }
  internal static void ApplyEntries(byte[] data,int start,int end,RowCollection sourceRows,RowCollection targetRows,int sheetIndex,CellBlock3 block,bool direct)
  {
    // With start -1 the Int32 prefix gives the stream length and end is recomputed from it;
    // otherwise the caller's end bound is used.
    var pos = start;
    if (pos == -1)
    {
      pos = 4;
      end = pos + BitConverter.ToInt32(data, 0);
    }
    while (pos < end)
    {
      // Each case advances pos by that token's total size, tag included; only the two reference
      // groups below touch cells. Any tag not listed ends the walk silently, as does reaching end.
      var token = data[pos];
      switch (token)
      {
        case 1: case 2:
        case 36: case 68: case 100:
        case 38: case 39: case 40: case 70: case 71: case 72: case 102: case 103: case 104:
        case 42: case 74: case 106:
        case 44: case 76: case 108:
        case 57: case 89: case 121:
          pos += 7;
          break;
        case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
        case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
          pos++;
          break;
        case 23:
          var charCount = (int) BitConverter.ToUInt16(data, pos + 1);
          // String tokens span a 3-byte header plus two bytes per char, so 2 chars skip 7 bytes.
          pos += (ushort) (charCount * 2 + 3);
          break;
        case 24:
          // The size of tag 24 depends on the byte after it.
          if (data[pos + 1] == 25)
            pos += 14;
          else if (data[pos + 1] == 29)
            pos += 6;
          else
            pos++;
          break;
        // Subtype 4 carries a UInt16 count at pos+2 and spans 6 bytes plus two per count; any
        // other subtype spans 4.
        case 25:
          if (data[pos + 1] == 4)
            pos += 2 * BitConverter.ToUInt16(data, pos + 2) + 6;
          else
            pos += 4;
          break;
        case 28: case 29:
          pos += 2;
          break;
        case 30: case 33: case 65: case 97:
        case 41: case 73: case 105:
          pos += 3;
          break;
        case 34: case 66: case 98:
          pos += 4;
          break;
        case 35: case 67: case 99:
          pos += 5;
          break;
        case 31:
        case 60: case 92: case 124:
          pos += 9;
          break;
        case 37: case 69: case 101:
        case 43: case 75: case 107:
        case 45: case 77: case 109:
          pos += 13;
          break;
        case 32: case 64: case 96:
          pos += 15;
          break;
        case 61: case 93: case 125:
          // These tokens are 13 bytes in direct layout and 15 otherwise, the same sizes as the
          // range reference tokens.
          pos += direct ? 13 : 15;
          break;
        case 58: case 90: case 122:
        {
          var sheet = 0;
          var row = 0;
          var column = 0;
          // Direct layout reads sheet (UInt16 at +1), row (UInt16 at +5) and column (byte at +7).
          // The other layout maps a UInt16 reference at +1 through lwg and lwf, applies only when
          // lwg gives sheetIndex and the mapped sheet is within targetRows, then reads an Int32
          // row at +3 and a column via anrw at +7.
          var apply = direct;
          if (direct)
          {
            sheet = BitConverter.ToUInt16(data, pos + 1);
            row = BitConverter.ToUInt16(data, pos + 5);
            column = data[pos + 7];
            apply = sheet < targetRows.Count;
          }
          else
          {
            var reference = (int) BitConverter.ToUInt16(data, pos + 1);
            if (sourceRows.srz().lwg(reference) == sheetIndex)
            {
              sheet = sourceRows.srz().lwf(reference);
              if (sheet >= 0 && sheet < targetRows.Count)
              {
                row = BitConverter.ToInt32(data, pos + 3);
                column = ValueCodec2.anrw(data, pos + 7);
                apply = true;
              }
            }
          }
          if (apply)
          {
            var workbook = targetRows.sru(sheet).lfm();
            var cell = workbook.afoi(row, column);
            // Missing cells are skipped, so the block only receives values of cells that exist.
            if (cell != null)
              block.ancy(sheet).acth(row, column, cell.GetValue());
          }
          // Both layouts are 9 bytes, and pos advances whether or not a value was copied.
          pos += 9;
          break;
        }
        case 59: case 91: case 123:
        {
          var sheet = 0;
          var firstRow = 0;
          var lastRow = 0;
          var firstColumn = 0;
          var lastColumn = 0;
          // Same two layouts as the single-cell case, with row bounds at +5/+7 or +3/+7 and column
          // bounds at +9/+11 or +11/+13.
          var apply = direct;
          if (direct)
          {
            sheet = BitConverter.ToUInt16(data, pos + 1);
            firstRow = BitConverter.ToUInt16(data, pos + 5);
            lastRow = BitConverter.ToUInt16(data, pos + 7);
            firstColumn = data[pos + 9];
            lastColumn = data[pos + 11];
            apply = sheet < targetRows.Count;
          }
          else
          {
            var reference = (int) BitConverter.ToUInt16(data, pos + 1);
            if (sourceRows.srz().lwg(reference) == sheetIndex)
            {
              sheet = sourceRows.srz().lwf(reference);
              if (sheet >= 0 && sheet < targetRows.Count)
              {
                firstRow = BitConverter.ToInt32(data, pos + 3);
                lastRow = BitConverter.ToInt32(data, pos + 7);
                firstColumn = ValueCodec2.anrw(data, pos + 11);
                lastColumn = ValueCodec2.anrw(data, pos + 13);
                apply = true;
              }
            }
          }
          if (apply)
          {
            var workbook = targetRows.sru(sheet).lfm();
            // Bounds are inclusive and nothing is copied when firstRow exceeds lastRow; rows for
            // which afox returns null are skipped whole.
            for (var row = firstRow; row <= lastRow; row++)
            {
              var cursor = workbook.afox(row);
              if (cursor == null)
                continue;
              for (var column = firstColumn; column <= lastColumn; column++)
              {
                var cell = cursor.aizo(column);
                if (cell != null)
                  block.ancy(sheet).acth(row, column, cell.GetValue());
              }
            }
          }
          pos += direct ? 13 : 15;
          break;
        }
        default:
          return;
      }
    }
  }
}
