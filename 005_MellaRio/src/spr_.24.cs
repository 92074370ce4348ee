/*
 * Implements four formula functions that work on parsed argument tokens (wn) against a cell
 * context (abl). ᜣ turns a reference token's bytes into a {row, column, workbook index, sheet
 * index} array. ᜢ answers keyword queries about a cell, using ᜣ to resolve its optional reference
 * argument and two keyword tables cached in static fields of spr៝. ᜡ maps a numeric code to a
 * one-character string, and ᜠ picks one argument by position. ᜢ and ᜠ throw xf on a wrong argument
 * count; other failures come back as bfh.ᜈ or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal partial class sprᮧ
{
  /// <summary>
  /// Resolves the cell reference held by the specified token.
  /// </summary>
  /// <param name="args">The token.</param>
  /// <param name="dataHolder">The data holder.</param>
  /// <returns>Row, column, workbook index and sheet index, or null.</returns>
  private int[] ᜣ(wn args, abl dataHolder)
  {
    // Stays null unless the first token byte matches a listed code, so any other code resolves to
    // null.
    int[] reference = null;
    // Sheet and workbook default to the context sheet's gwu() and the current juu(); with a null
    // dataHolder the sheet index and base row/column stay 0.
    int sheetIndex = 0;
    if (dataHolder != null)
      sheetIndex = dataHolder.kco().ouz().gwu();
    int bookIndex = mpu.ola().juu();
    int baseRow = 0;
    int baseColumn = 0;
    if (dataHolder != null)
    {
      baseRow = dataHolder.kcp();
      baseColumn = dataHolder.ᜧ();
    }
    int externSheetIndex;
    // Each case accepts three codes that share the same low five bits and are read the same way.
    switch (args.ᜁ()[0])
    {
      case 0x23:
      case 0x43:
      case 0x63:
        // Bytes 1–2 hold a 1-based name index, so a stored 3 selects entry 2.
        int nameIndex = BitConverter.ToUInt16(args.ᜁ(), 1) - 1;
        ajl name = mpu.ola().ᝐ().ᜁ(nameIndex);
        lt namedRange = name.mkb();
        // A name with no range (mkb() null) resolves to null rather than an error.
        if (namedRange == null)
          return null;
        reference = new int[4];
        reference[0] = namedRange.ᜊ();
        reference[1] = namedRange.ᜉ();
        reference[2] = bookIndex;
        reference[3] = namedRange.ᜇ().gwu();
        break;
      case 0x24:
      case 0x44:
      case 0x64:
        reference = new int[4];
        // Row is an unsigned 16-bit value at offset 1 and column a single byte at offset 3, so
        // columns above 255 cannot be expressed.
        reference[0] = BitConverter.ToUInt16(args.ᜁ(), 1);
        reference[1] = args.ᜁ()[3];
        reference[2] = bookIndex;
        reference[3] = sheetIndex;
        break;
      case 0x25:
      case 0x45:
      case 0x65:
        reference = new int[4];
        reference[0] = BitConverter.ToUInt16(args.ᜁ(), 1);
        // Offsets 3–4 are not read; only the row at offset 1 and the column byte at offset 5 are
        // used.
        reference[1] = args.ᜁ()[5];
        reference[2] = bookIndex;
        reference[3] = sheetIndex;
        break;
      case 0x2C:
      case 0x4C:
      case 0x6C:
        reference = new int[4];
        // The bsb decoders combine stored values with the base row/column and the byte at offset
        // 4, which both calls share.
        reference[0] = bsb.ᜁ(args.ᜁ(), 1, baseRow, args.ᜁ()[4]);
        reference[1] = bsb.ᜀ(args.ᜁ(), 3, baseColumn, args.ᜁ()[4]);
        reference[2] = bookIndex;
        reference[3] = sheetIndex;
        break;
      case 0x2D:
      case 0x4D:
      case 0x6D:
        reference = new int[4];
        // Same decoding as above, but the shared byte is at offset 6 and the column at offset 5.
        reference[0] = bsb.ᜁ(args.ᜁ(), 1, baseRow, args.ᜁ()[6]);
        reference[1] = bsb.ᜀ(args.ᜁ(), 5, baseColumn, args.ᜁ()[6]);
        reference[2] = bookIndex;
        reference[3] = sheetIndex;
        break;
      case 0x3A:
      case 0x5A:
      case 0x7A:
        reference = new int[4];
        // Bytes 1–2 index a table under ᜋ() that supplies both workbook and sheet, overriding the
        // defaults; ᜢ later compares this workbook index with juu().
        externSheetIndex = BitConverter.ToUInt16(args.ᜁ(), 1);
        bookIndex = mpu.ola().ᜋ().ᜃ(externSheetIndex);
        sheetIndex = mpu.ola().ᜋ().ᜂ(externSheetIndex);
        reference[0] = BitConverter.ToUInt16(args.ᜁ(), 3);
        reference[1] = args.ᜁ()[5];
        reference[2] = bookIndex;
        reference[3] = sheetIndex;
        break;
      case 0x3B:
      case 0x5B:
      case 0x7B:
        reference = new int[4];
        externSheetIndex = BitConverter.ToUInt16(args.ᜁ(), 1);
        bookIndex = mpu.ola().ᜋ().ᜃ(externSheetIndex);
        sheetIndex = mpu.ola().ᜋ().ᜂ(externSheetIndex);
        reference[0] = BitConverter.ToUInt16(args.ᜁ(), 3);
        // Row is at offset 3 and the column byte at offset 7; bytes 5–6 are not read.
        reference[1] = args.ᜁ()[7];
        reference[2] = bookIndex;
        reference[3] = sheetIndex;
        break;
    }
    return reference;
  }

  /// <summary>
  /// Returns information about a cell.
  /// </summary>
  /// <param name="args">The args.</param>
  /// <param name="dataHolder">The data holder.</param>
  /// <returns></returns>
  /// <exception cref="xf">The number of arguments is wrong.</exception>
  private object ᜢ(wn args, abl dataHolder)
  {
    int stringKey = 11;
    if (dataHolder != null)
      mpu.oki.ᜀ(dataHolder);
    int argCount = args.ᜃ().Count;
    // Only one or two arguments are accepted; any other count throws xf.
    if (argCount != 1 && argCount != 2)
      throw new xf(bsc.ᜅ, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), dataHolder.kco().ouz().ᜮ(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), dataHolder.ᝀ()));
    object infoTypeValue = ឫ((wn)args.ᜃ()[0], dataHolder);
    if (!(infoTypeValue is string))
      return bfh.ᜈ;
    string infoType = (string)infoTypeValue;
    // Upper-casing makes the keyword lookup case-insensitive, using the current culture.
    string infoKey = infoType.ToUpper();
    // A 12-entry table mapping keywords to 0–11 is built while the static field is null and reused
    // afterwards.
    if (spr៝.ᡎ == null)
    {
      Dictionary<string, int> infoTypes = new Dictionary<string, int>(12);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 8);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 9);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 10);
      infoTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 11);
      spr៝.ᡎ = infoTypes;
    }
    int infoIndex;
    // An unrecognised keyword yields an empty string, not an error value.
    if (!spr៝.ᡎ.TryGetValue(infoKey, out infoIndex))
      return "";
    switch (infoIndex)
    {
      case 0:
        // Results are 1-based: zero-based column 2 returns 3. A second argument is resolved
        // through ᜣ, and a null reference returns "".
        if (argCount == 1)
          return dataHolder.ᜧ() + 1;
        int[] columnReference = ᜣ((wn)args.ᜃ()[1], dataHolder);
        if (columnReference == null)
          return "";
        return columnReference[1] + 1;
      case 1:
        if (argCount == 1)
          return dataHolder.kcp() + 1;
        int[] rowReference = ᜣ((wn)args.ᜃ()[1], dataHolder);
        if (rowReference == null)
          return "";
        return rowReference[0] + 1;
      case 2:
        // For example, "dir\book.xls" becomes "dir\[book.xls]" followed by the sheet's ᜮ(). With
        // no backslash, LastIndexOf gives -1, so the whole name goes inside the brackets.
        string fileName = mpu.ᜐ();
        if (fileName == null || fileName == "")
          return "";
        int separator = fileName.LastIndexOf('\\');
        StringBuilder builder = new StringBuilder();
        builder.Append(fileName.Substring(0, separator + 1));
        builder.Append('[');
        builder.Append(fileName.Substring(separator + 1));
        builder.Append(']');
        if (args.ᜃ().Count != 1)
        {
          object sheetReference = ឫ((wn)args.ᜃ()[1], dataHolder);
          // A second argument that evaluates to sprᵚ selects the sheet by its ᜁ index; any other
          // value falls back to the context sheet.
          if (sheetReference is sprᵚ)
            builder.Append(mpu.ola().ᜊ(((sprᵚ)sheetReference).ᜁ).ᜮ());
          else
            builder.Append(dataHolder.kco().ouz().ᜮ());
        }
        else
          builder.Append(dataHolder.kco().ouz().ᜮ());
        return builder.ToString();
      case 3:
        if (argCount == 1)
        {
          // Joins two decoded pieces around the bpk.ᜁ text of the column and the 1-based row.
          int row = dataHolder.kcp() + 1;
          return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), bpk.ᜁ(dataHolder.ᜧ()), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), row.ToString());
        }
        int[] addressReference = ᜣ((wn)args.ᜃ()[1], dataHolder);
        if (addressReference == null)
          return "";
        int addressRow = addressReference[0] + 1;
        return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), bpk.ᜁ(addressReference[1]), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), addressRow.ToString());
      case 4:
      case 5:
      case 6:
      case 7:
      case 8:
      case 9:
      case 10:
      case 11:
        // Indices 4–11 fall through to the shared target resolution and second lookup below.
        break;
      default:
        return "";
    }
    abl target = null;
    if (args.ᜃ().Count != 1)
    {
      // The target is taken only if the reference is in the current workbook and its sheet index
      // is within 0..Count-1. Otherwise target stays null and is passed to akg as null.
      int[] reference = ᜣ((wn)args.ᜃ()[1], dataHolder);
      if (reference != null && reference[2] == mpu.ola().juu() && reference[3] >= 0 && reference[3] < mpu.ola().Count)
      {
        int sheetIndex = reference[3];
        if (infoKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
          return (double)(int)(mpu.ola().ᜊ(sheetIndex).gvx().ᜈ(reference[1]) + 0.5);
        target = mpu.ola().ᜊ(sheetIndex).gvx().ᜄ(reference[0], reference[1]);
      }
    }
    else
      target = dataHolder;
    // A second 8-entry table is built the same way. The keyword is looked up again here,
    // independently of infoIndex, so a keyword from the first table that is absent here returns
    // bfh.ᜈ.
    if (spr៝.ᡏ == null)
    {
      Dictionary<string, int> detailTypes = new Dictionary<string, int>(8);
      detailTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 0);
      detailTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 1);
      detailTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 2);
      detailTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 3);
      detailTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 4);
      detailTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 5);
      detailTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 6);
      detailTypes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), 7);
      spr៝.ᡏ = detailTypes;
    }
    int detailIndex;
    if (!spr៝.ᡏ.TryGetValue(infoKey, out detailIndex))
      return bfh.ᜈ;
    // Each detail index maps to exactly one akg helper applied to the target.
    switch (detailIndex)
    {
      case 0:
        return akg.ᜀ(target);
      case 1:
        return akg.ᜂ(target);
      case 2:
        return akg.ᜃ(target);
      case 3:
        return akg.ᜁ(target);
      case 4:
        return akg.ᜄ(target);
      case 5:
        return akg.ᜅ(target);
      case 6:
        return akg.ᜆ(target);
      case 7:
        return akg.ᜇ(target);
      default:
        return bfh.ᜈ;
    }
  }

  /// <summary>
  /// Returns the character for the specified code.
  /// </summary>
  /// <param name="args">The args.</param>
  /// <param name="dataHolder">The data holder.</param>
  /// <returns></returns>
  private object ᜡ(wn args, abl dataHolder)
  {
    // Only the first argument is read; there is no count check, and extra arguments are ignored.
    wn codeArgument = (wn)args.ᜃ()[0];
    object value = ឫ(codeArgument, dataHolder);
    if (value == null)
      return bfh.ᜈ;
    // An error value is passed through unchanged.
    if (value is bfh)
      return value;
    int code = 0;
    TypeCode typeCode = Type.GetTypeCode(value.GetType());
    // True gives character code 1 and false gives an error; both return before the range check.
    if (typeCode == TypeCode.Boolean)
    {
      if (!(bool)value)
        return bfh.ᜈ;
      code = 1;
      return ((char)code).ToString();
    }
    switch (typeCode)
    {
      case TypeCode.Double:
        // The int cast truncates toward zero: 65.9 becomes 65, which gives "A", while 0.7 becomes
        // 0, which gives an error.
        code = (int)hp.ᜃ(value);
        break;
      case TypeCode.DateTime:
        // The date is converted to a number using the mdd() setting, then truncated.
        code = (int)bpk.ᜀ((DateTime)value, mpu.ᜧ().mdd());
        break;
      case TypeCode.String:
        string text = (string)value;
        // The text must pass bxf.ᜇ before double.Parse, which uses the current culture; a parse
        // failure returns an error.
        if (!bxf.ᜇ(text))
          return bfh.ᜈ;
        try
        {
          code = (int)double.Parse(text);
        }
        catch
        {
          return bfh.ᜈ;
        }
        break;
      default:
        return bfh.ᜈ;
    }
    // Only codes 1 through 255 are accepted.
    if (code <= 0 || code > 255)
      return bfh.ᜈ;
    return ((char)code).ToString();
  }

  /// <summary>
  /// Chooses a value from the argument list by its position.
  /// </summary>
  /// <param name="args">The args.</param>
  /// <param name="dataHolder">The data holder.</param>
  /// <returns></returns>
  /// <exception cref="xf">The number of arguments is wrong.</exception>
  private object ᜠ(wn args, abl dataHolder)
  {
    int stringKey = 18;
    // Requires the index plus 1 to 29 choices; a null list or any other count throws xf.
    if (args.ᜃ() == null || args.ᜃ().Count < 2 || args.ᜃ().Count > 30)
      throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + dataHolder.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + dataHolder.ᝀ());
    object value = ឫ((wn)args.ᜃ()[0], dataHolder);
    if (value == null)
      return bfh.ᜈ;
    // bbc.ᜁ converts the index using mdd(); errors propagate, and text is rejected after
    // conversion.
    value = bbc.ᜁ(value, mpu.ᜧ().mdd());
    if (value is bfh)
      return value;
    if (value is string)
      return bfh.ᜈ;
    // The truncated index k selects args[k], so 1 is the first choice. With 4 arguments, 2.9
    // selects args[2]; 0 or any value of 4 or more gives an error.
    int index = (int)hp.ᜃ(value);
    if (index <= 0)
      return bfh.ᜈ;
    if (index >= args.ᜃ().Count)
      return bfh.ᜈ;
    // Only the chosen argument is evaluated; the others are never evaluated.
    return ឫ((wn)args.ᜃ()[index], dataHolder);
  }
}
