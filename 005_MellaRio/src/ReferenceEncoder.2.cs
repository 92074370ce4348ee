/*
 * Turns cell, range and name references written as text into byte-encoded formula tokens, and
 * checks such text and byte buffers. TryParseColumn and TryParseCellReference split text such as
 * $B$3 into a zero-based row and column, along with flags for absolute and missing parts.
 * IsValidReference applies the same rules but records no flags. EncodeReferenceToken uses two
 * regular expressions to find an optional sheet prefix and a range separator, then emits a range,
 * cell or name token. EncodeFunctionArguments splits text at commas, encodes each part that way
 * and joins the parts into one length-prefixed block, while VerifyChecksum only checks a marker
 * byte and a length field.
 */
using static MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;
using System;
using System.Collections;
using System.Text.RegularExpressions;

internal partial class ReferenceEncoder
{
    /// <summary>
    /// Returns true only when the byte at offset A_1 is 23 and the length equals twice the ushort
    /// that follows it plus 3, so a ushort of 5 needs a length of 13. When A_1 is -1, the length is
    /// read from the first four bytes instead of the array size, and the marker is read at offset
    /// 4.
    /// </summary>
    internal static bool VerifyChecksum( byte[] A_0, int A_1 )
    {
      int num = A_0.Length;
      if(A_1 == -1)
      {
        num = BitConverter.ToInt32(A_0, 0);
        A_1 = 4;
      }
      if(A_0[A_1] != 23)
      {
        return false;
      }
      return num == BitConverter.ToUInt16(A_0, A_1 + 1) * 2 + 3;
    }

    /// <summary>
    /// Reads up to three letters as a base-26 column where A is 1, then shifts it to zero-based. AB
    /// gives 1*26+2=28, stored as 27, and XFD gives 16384, stored as 16383, the largest value
    /// accepted. Subtracting 65 assumes upper case, which both callers ensure by calling ToUpper
    /// first.
    /// </summary>
    private static bool TryParseColumn( string A_0, out int A_1 )
    {
      int i = 0;
      A_1 = 0;
      if(A_0 == null || A_0.Length > 3)
      {
        return false;
      }
      while(i < A_0.Length)
      {
        if(!char.IsLetter(A_0[i]))
        {
          return false;
        }
        A_1 = A_1 * 26 + A_0[i] - 65 + 1;
        i++;
      }
      // An empty string leaves the value at 0 and is still accepted; only a positive sum is
      // shifted down.
      if(A_1 > 0)
      {
        A_1 = A_1 - 1;
      }
      if(A_1 > 16383)
      {
        return false;
      }
      return A_1 >= 0;
    }

    /// <summary>
    /// Parses one endpoint into a zero-based row A_1 and column A_2. A_3 and A_4 record a '$'
    /// before the row or the column, and A_5 and A_6 are set when the column or the row is absent.
    /// Letters must come before digits, each kind may appear only once, and digits must end the
    /// text.
    /// </summary>
    internal static bool TryParseCellReference( string A_0, out int A_1, out int A_2, ref bool A_3, ref bool A_4, ref bool A_5, ref bool A_6 )
    {
      A_1 = -1;
      A_2 = -1;
      A_3 = false;
      A_4 = false;
      if(A_0 == null)
      {
        return false;
      }
      A_0 = A_0.ToUpper();
      char[] array = A_0.ToCharArray();
      int i = 0;
      int num = 0;
      while(i < array.Length)
      {
        if(char.IsLetter(array[i]))
        {
          if(A_2 != -1)
          {
            return false;
          }
          num = i;
          // A '$' is detected by looking back one character; the '$' branch below only checks it
          // and skips over it.
          if(i != 0 && array[i - 1] == '$')
          {
            A_4 = true;
          }
          while(i < array.Length && char.IsLetter(array[i]))
          {
            i++;
          }
          if(!TryParseColumn(A_0.Substring(num, i - num), out A_2))
          {
            return false;
          }
        }
        else if(char.IsDigit(array[i]))
        {
          if(A_1 != -1)
          {
            return false;
          }
          num = i;
          if(i != 0 && array[i - 1] == '$')
          {
            A_3 = true;
          }
          while(i < array.Length && char.IsDigit(array[i]))
          {
            i++;
          }
          // Rows are one-based in the text and zero-based here, so 1048576 becomes 1048575, the
          // largest value accepted. A digit run too long for int makes int.Parse throw instead of
          // returning false.
          A_1 = int.Parse(A_0.Substring(num, i - num)) - 1;
          if(A_1 > 1048575)
          {
            return false;
          }
          // Any character after the row digits rejects the text, which is why B3 passes and 3B
          // fails.
          if(i != array.Length)
          {
            return false;
          }
        }
        else if(array[i] == '$')
        {
          // A '$' at the end, or two '$' in a row, reject the text, so B3$ and $$B3 both fail.
          if(i == array.Length - 1)
          {
            return false;
          }
          if(i != 0 && array[i - 1] == '$')
          {
            return false;
          }
          i++;
        }
        else
        {
          return false;
        }
      }
      // The missing flags come from the -1 values set at the start, so an empty string returns
      // true with both the row and the column missing.
      A_6 = A_1 == -1;
      A_5 = A_2 == -1;
      return true;
    }

    /// <summary>
    /// Uses the same letter, digit and '$' rules as TryParseCellReference but also rejects text
    /// that ends in letters. B3 and 3 pass, while B, null and empty text fail.
    /// </summary>
    public static bool IsValidReference( string A_0 )
    {
      if(A_0 == null || A_0 == "")
      {
        return false;
      }
      A_0 = A_0.ToUpper();
      char[] array = A_0.ToCharArray();
      int num = 0;
      int num2 = -1;
      int num3 = -1;
      int i = 0;
      while(i < array.Length)
      {
        if(char.IsLetter(array[i]))
        {
          if(num2 != -1)
          {
            return false;
          }
          num = i;
          while(i < array.Length && char.IsLetter(array[i]))
          {
            i++;
          }
          if(!TryParseColumn(A_0.Substring(num, i - num), out num2))
          {
            return false;
          }
          if(i == array.Length)
          {
            return false;
          }
        }
        else if(char.IsDigit(array[i]))
        {
          if(num3 != -1)
          {
            return false;
          }
          num = i;
          while(i < array.Length && char.IsDigit(array[i]))
          {
            i++;
          }
          num3 = int.Parse(A_0.Substring(num, i - num)) - 1;
          if(num3 > 1048575)
          {
            return false;
          }
          if(i != array.Length)
          {
            return false;
          }
        }
        else if(array[i] == '$')
        {
          if(i == array.Length - 1)
          {
            return false;
          }
          if(i != 0 && array[i - 1] == '$')
          {
            return false;
          }
          i++;
        }
        else
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// The output is byte 41, a ushort byte count, the tokens, and a trailing 21 when A_3 is set.
    /// Parts are encoded with A_3 true, so cells and ranges always take the sheet-carrying form. If
    /// any part fails to resolve, the method returns null with A_5 false.
    /// </summary>
    internal static byte[] EncodeFunctionArguments( WorkbookContext4 A_0, int A_1, string A_2, bool A_3, bool A_4, out bool A_5 )
    {
      A_5 = true;
      string[] array = A_2.Split(new char[1]
      {
        ','
      });
      for(int i = 0;i < array.Length;i++)
      {
        array[i] = array[i].Trim();
      }
      // Only the first part can carry the formula's leading '='.
      if(array.Length > 0 && array[0][0] == '=')
      {
        array[0] = array[0].Substring(1);
      }
      ArrayList arrayList = new ArrayList();
      int num = 0;
      int j = 0;
      for(; j < array.Length; j++)
      {
        var num2 = array[j];
        byte[] array2 = EncodeReferenceToken(A_0, A_1, num2, true, A_4, true, out A_5);
        if(!A_5)
        {
          return null;
        }
        arrayList.Add(array2);
        num += array2.Length;
        // Each part after the first adds one byte for the 16 written after it, so tokens of 9, 9
        // and 7 bytes give a count of 25+2=27.
        if(j > 0)
        {
          num++;
        }
      }
      // The ushort at offsets 1 and 2 covers only the tokens and separators, not the 3-byte header
      // or the trailing 21.
      byte[] array3 = new byte[3 + num + (A_3 ? 1 : 0)];
      array3[0] = 41;
      Array.Copy(BitConverter.GetBytes((ushort)num), 0, array3, 1, 2);
      int num3 = 3;
      int num4 = 0;
      while(num4 < arrayList.Count)
      {
        byte[] array4 = (byte[])arrayList[num4];
        Array.Copy(array4, 0, array3, num3, array4.Length);
        num3 += array4.Length;
        // The separator follows the second and each later token, giving the order t0 t1 16 t2 16.
        if(num4 > 0)
        {
          array3[num3++] = 16;
        }
        num4++;
      }
      if(A_3)
      {
        array3[num3] = 21;
        return array3;
      }
      return array3;
    }

    /// <summary>
    /// A range becomes code 59 or 37 and a single cell 58 or 36. A name becomes code 57 or 35, the
    /// bytes from its cell, or a FormulaEncoder token. The sheet-carrying codes are used when a
    /// prefix matched, and for cells and ranges also when A_3 is set. A null result with A_6 false
    /// means the text did not resolve; a bad prefix or range throws FormulaException.
    /// </summary>
    internal static byte[] EncodeReferenceToken( WorkbookContext4 A_0, int A_1, string A_2, bool A_3, bool A_4, bool A_5, out bool A_6 )
    {
      int num = -1;
      int num2 = -1;
      int num3 = -1;
      A_6 = true;
      if(A_2[0] == '=')
      {
        A_2 = A_2.Substring(1);
      }
      Regex regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
      Match match = regex.Match(A_2);
      bool flag = false;
      if(match.Success)
      {
        flag = true;
        string text = A_2.Substring(0, match.Index).Trim();
        if(text[0] == '\'' && text[text.Length - 1] == '\'')
        {
          text = text.Substring(1, text.Length - 2);
          if(text == "")
          {
            throw new FormulaException(ErrorCode2.ᜏ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
          }
        }
        // Element 0 is the index written after the sheet-carrying codes, element 1 is compared
        // with A_0.juu() for names, and element 2 replaces A_1.
        int[] sheetInfo = ValueConverter.ᜀ(A_0, text);
        num2 = sheetInfo[0];
        num3 = sheetInfo[1];
        num = sheetInfo[2];
        if(num2 == -1)
        {
          throw new FormulaException(ErrorCode2.ᜏ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        A_1 = num;
        A_2 = A_2.Substring(match.Index + 1).Trim();
      }
      else
      {
        num3 = A_0.juu();
        num2 = A_0.ᜋ().ᜁ(A_0.juu(), A_1);
      }
      Regex regex2 = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
      Match match2 = regex2.Match(A_2);
      byte[] array3 = null;
      if(match2.Success)
      {
        int firstRow = 0;
        int firstColumn = 0;
        bool firstColumnMissing = false;
        bool firstRowMissing = false;
        bool firstRowAbsolute = false;
        bool firstColumnAbsolute = false;
        int lastRow = 0;
        int lastColumn = 0;
        bool lastColumnMissing = false;
        bool lastRowMissing = false;
        bool lastRowAbsolute = false;
        bool lastColumnAbsolute = false;
        string disp = A_2.Substring(0, match2.Index).Trim();
        string str3 = A_2.Substring(match2.Index + 1).Trim();
        if(!TryParseCellReference(disp, out firstRow, out firstColumn, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstColumnMissing, ref firstRowMissing))
        {
          throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        if(!TryParseCellReference(str3, out lastRow, out lastColumn, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastColumnMissing, ref lastRowMissing))
        {
          throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        // Both endpoints must lack the same part, so 3:5 and B:D are accepted but B:5 is not.
        if(firstColumnMissing != lastColumnMissing || firstRowMissing != lastRowMissing)
        {
          throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        // The row calls target offsets off and off+4 and the column calls off+8 and off+10. That
        // gives 13 bytes as 1+4+4+2+2, and the prefixed form adds a 2-byte index after the code.
        int offsetOfPtgArray = 1;
        if(flag || A_3)
        {
          array3 = new byte[15];
          array3[0] = 59;
          Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array3, 1, 2);
          offsetOfPtgArray = 3;
        }
        else
        {
          array3 = new byte[13];
          array3[0] = 37;
        }
        // In this case the first column stays 0 from the zeroed array and 16383 is passed for the
        // last column. In the next case the first row stays 0 and 1048575 is passed for the last
        // row.
        if(firstColumnMissing)
        {
          ByteReader.ᜂ(array3, offsetOfPtgArray, firstRow, 0, firstRowAbsolute, false);
          ByteReader.ᜂ(array3, offsetOfPtgArray + 4, lastRow, 0, lastRowAbsolute, false);
          ByteReader.ᜀ(array3, offsetOfPtgArray + 10, 16383, 0, lastColumnAbsolute, false);
        }
        else if(firstRowMissing)
        {
          ByteReader.ᜂ(array3, offsetOfPtgArray + 4, 1048575, 0, lastRowAbsolute, false);
          ByteReader.ᜀ(array3, offsetOfPtgArray + 8, firstColumn, 0, firstColumnAbsolute, false);
          ByteReader.ᜀ(array3, offsetOfPtgArray + 10, lastColumn, 0, lastColumnAbsolute, false);
        }
        else
        {
          ByteReader.ᜂ(array3, offsetOfPtgArray, firstRow, 0, firstRowAbsolute, false);
          ByteReader.ᜂ(array3, offsetOfPtgArray + 4, lastRow, 0, lastRowAbsolute, false);
          ByteReader.ᜀ(array3, offsetOfPtgArray + 8, firstColumn, 0, firstColumnAbsolute, false);
          ByteReader.ᜀ(array3, offsetOfPtgArray + 10, lastColumn, 0, lastColumnAbsolute, false);
        }
        return array3;
      }
      int row = 0;
      int column = 0;
      bool columnMissing = false;
      bool rowMissing = false;
      bool rowAbsolute = false;
      bool columnAbsolute = false;
      bool success = TryParseCellReference(A_2, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnMissing, ref rowMissing);
      if(success && !columnMissing && !rowMissing)
      {
        // The row and column calls target offsets 3 and 7 after the index, or 1 and 5 when there
        // is no index.
        if(flag || A_3)
        {
          array3 = new byte[9];
          array3[0] = 58;
          Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array3, 1, 2);
          ByteReader.ᜂ(array3, 3, row, 0, rowAbsolute, false);
          ByteReader.ᜀ(array3, 7, column, 0, columnAbsolute, false);
          return array3;
        }
        array3 = new byte[7];
        array3[0] = 36;
        ByteReader.ᜂ(array3, 1, row, 0, rowAbsolute, false);
        ByteReader.ᜀ(array3, 5, column, 0, columnAbsolute, false);
        return array3;
      }
      // Text that is not a complete cell reference is tried as a name only when A_4 is set.
      if(!A_4)
      {
        A_6 = false;
        return null;
      }
      // A leading quote is taken to pair with a trailing one, and both are removed.
      if(A_2.Length > 0 && A_2[0] == '\'')
      {
        A_2 = A_2.Substring(1, A_2.Length - 2);
      }
      if(num3 != A_0.juu())
      {
        return FormulaEncoder.EncodeNameToken(A_0, num3, num2, A_1, A_2, spr᫁.ᜁ, TokenKind6.ᜀ);
      }
      // A name without a sheet prefix is looked up with -1 instead of the caller's A_1.
      A_1 = flag ? A_1 : -1;
      int nameIndex = A_0.ᝐ().ᜁ(A_2, A_1);
      if(nameIndex == -1)
      {
        A_6 = false;
        return null;
      }
      Cell cell = A_0.ᝐ().ᜁ(nameIndex);
      CellRange5 range = cell.mka();
      // A name whose cell gives no range from mka() is treated as unresolved.
      if(range == null)
      {
        A_6 = false;
        return null;
      }
      if(flag)
      {
        array3 = new byte[7];
        array3[0] = 57;
        Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array3, 1, 2);
        // The index written is one-based; the cast applies before the 1 is added, and only the low
        // two bytes of the sum are copied.
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, array3, 3, 2);
        return array3;
      }
      // EncodeFunctionArguments always sets A_5, so an unprefixed name there yields its cell's
      // bytes instead of a code-35 token.
      if(A_5)
      {
        return cell.ᜀ();
      }
      array3 = new byte[5];
      array3[0] = 35;
      Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, array3, 1, 2);
      return array3;
    }
}
