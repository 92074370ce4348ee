/*
 * Turns the first and second values held by the object passed to WriteCell into byte token arrays
 * and stores them back on that object. WriteCell first picks a reference cell from the CellBounds
 * items of kfn() and keeps it in maxRow and maxColumn, which the encoders later read through
 * MaxRow and MaxColumn. Each value is then handled in one of three ways: existing bytes are
 * reused, text starting with '=' goes through the worksheet's mdl parser, or plain text is encoded
 * by kew() as a number, list text or date/time.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellWriter
{
  /// <summary>
  /// Both start at 1048575 and 16383, and WriteCell resets them to these values before each scan.
  /// </summary>
  private int maxRow;
  private int maxColumn;
  private Worksheet2 worksheet;
  private string invalidValueMessage;

  internal CellWriter(Worksheet2 sheet)
  {
    this.maxRow = 1048575;
    this.maxColumn = 16383;
    // Used as the message of the FormulaException thrown when date or number text is rejected.
    this.invalidValueMessage = RecordTableEnumerator.b("Ère?ï\u001BtÆÔ\u0016©\u0014ÉÔ0\"\u0018QÙ\u0011]õ\u0013à\u008C\u006F\u009D\u004C\u0092éÚH\u0086\u008D+§\f\u001D'\u0099f", 12);
    this.worksheet = sheet;
  }

  internal int MaxRow() => this.maxRow;

  internal int MaxColumn() => this.maxColumn;

  /// <summary>
  /// Returns without changes if kes() is true or kfn() holds no CellBounds item.
  /// </summary>
  internal void WriteCell(BoolValue validation)
  {
    if (validation.kes())
      return;
    this.maxRow = 1048575;
    this.maxColumn = 16383;
    int count = 0;
    for (int index = 0; index < validation.kfn().Count; ++index)
    {
      object item = validation.kfn()[index];
      if (item is CellBounds)
      {
        CellBounds bounds = (CellBounds) item;
        // The bounds with the smallest Left wins, and ties keep the earlier one; maxColumn comes
        // from that same bounds' aees, not from a separate minimum. For items (Left 5, aees 2) and
        // (Left 3, aees 9), the result is maxRow 3 and maxColumn 9.
        if (bounds.Left < this.maxRow)
        {
          this.maxRow = bounds.Left;
          this.maxColumn = bounds.aees;
        }
        ++count;
      }
    }
    if (count == 0)
      return;
    byte[] numArray1 = (byte[]) null;
    // The first value is skipped for kind Any and when there is neither kfg text nor kfp bytes;
    // when kfp is set, it takes priority over the text.
    if (validation.kew() != CellKind3.Any && (!string.IsNullOrEmpty(validation.kfg()) || validation.kfp() != null))
    {
      if (validation.kfp() != null)
        numArray1 = validation.kfp();
      else if (validation.kew() != CellKind3.List && validation.kfg()[0] == '=')
        numArray1 = this.worksheet.loe().ten().mdl(validation.kfg(), this.MaxRow(), this.MaxColumn(), CalcOption.None, TextAlignment2.Primary, true, false);
      else
        numArray1 = this.EncodeValue(validation, 1);
      validation.kfb(numArray1);
    }
    byte[] numArray2 = (byte[]) null;
    // A second value is encoded only for Between and NotBetween, and never for List, Custom or
    // Any. If kfh and kfk are both null, keu receives null.
    if (validation.ket() != ValueKind.Between && validation.ket() != ValueKind.NotBetween)
      return;
    if (validation.kew() == CellKind3.List || validation.kew() == CellKind3.Custom || validation.kew() == CellKind3.Any)
      return;
    if (validation.kfh() != null)
      numArray2 = validation.kfh();
    else if (validation.kfk() != null)
      numArray2 = validation.kfk()[0] == '=' ? this.worksheet.loe().ten().mdl(validation.kfk(), this.MaxRow(), this.MaxColumn(), CalcOption.None, TextAlignment2.Secondary, true, false) : this.EncodeValue(validation, 2);
    validation.keu(numArray2);
  }

  /// <summary>
  /// An index of 1 reads kfg, and any other index reads kfk.
  /// </summary>
  private byte[] EncodeValue(BoolValue validation, int index)
  {
    string text = index != 1 ? validation.kfk() : validation.kfg();
    if (text == null || text == RecordTableEnumerator.b("Ère?ï\u001BtÆ", 18))
    {
      // Returns 13 bytes with tag 43 followed by zeros.
      byte[] numArray = new byte[13];
      numArray[0] = (byte) 43;
      return numArray;
    }
    if (text == "")
      throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.b("Ère?ï\u001BtÆÔ\u0016©\u0014ÉÔ0\"\u0018QÙ\u0011]õ\u0013à\u008C\u006F\u009D\u004C\u0092éÚH\u0086\u008D+§\f\u001D'\u0099f", 18));
    switch (validation.kew())
    {
      case CellKind3.WholeNumber:
      case CellKind3.Decimal:
      case CellKind3.TextLength:
        return this.EncodeNumber(text);
      case CellKind3.List:
        return this.EncodeText(text);
      case CellKind3.Date:
        return this.EncodeDateTime(text, false);
      case CellKind3.Time:
        return this.EncodeDateTime(text, true);
      default:
        return (byte[]) null;
    }
  }

  /// <summary>
  /// The layout is tag 23, then the first two bytes of BitConverter's form of the char count, then
  /// UTF-16 text. For "a,b", that gives length 3, 6 text bytes and 9 bytes in all.
  /// </summary>
  private byte[] EncodeText(string text)
  {
    if (text[0] == '=')
      return this.worksheet.loe().ten().mdl(text, this.MaxRow(), this.MaxColumn(), CalcOption.None, TextAlignment2.Primary, true, false);
    // Each comma becomes a NUL char, which separates the list items; the char count stays the
    // same.
    text = text.Replace(',', char.MinValue);
    byte[] bytes1 = Encoding.Unicode.GetBytes(text);
    byte[] bytes2 = BitConverter.GetBytes(text.Length);
    byte[] numArray1 = new byte[3 + bytes1.Length];
    numArray1[0] = (byte) 23;
    Array.Copy((Array) bytes2, 0, (Array) numArray1, 1, 2);
    Array.Copy((Array) bytes1, 0, (Array) numArray1, 3, bytes1.Length);
    return numArray1;
  }

  private byte[] EncodeDateTime(string text, bool isTime)
  {
    if (text == null || text.Length == 0)
      return (byte[]) null;
    if (text[0] == '=')
    {
      // Unlike the other encoders, this one drops the '=', then trims and upper-cases the text
      // before parsing it.
      text = text.Substring(1).Trim().ToUpper();
      return this.worksheet.loe().ten().mdl(text, this.MaxRow(), this.MaxColumn(), CalcOption.None, TextAlignment2.Primary, true, false);
    }
    double num1;
    try
    {
      // Any parse or conversion failure becomes InvalidDate. A time value is a fraction of a day:
      // 06:00:00 gives 21600/86400 = 0.25.
      DateTime result = DateTime.Parse(text);
      num1 = isTime ? (double) (result.Hour * 3600 + result.Minute * 60 + result.Second) / 86400.0 : DateConverter.avgo(result, this.worksheet.loe().tdi().afok().zqz());
    }
    catch
    {
      throw new FormulaException(ErrorCode3.InvalidDate, this.invalidValueMessage);
    }
    int num2 = (int) num1;
    byte[] bytes;
    // Because double.Epsilon is the smallest positive double, any fraction counts. So 0.25 takes
    // the 9-byte double form with tag 31, while 45000 takes the 3-byte ushort form with tag 30.
    if (Math.Abs(num1 - (double) num2) >= double.Epsilon || num2 > 65535 || num2 < 0)
    {
      bytes = new byte[9];
      bytes[0] = (byte) 31;
      Array.Copy((Array) BitConverter.GetBytes(num1), 0, (Array) bytes, 1, 8);
    }
    else
    {
      bytes = new byte[3];
      bytes[0] = (byte) 30;
      Array.Copy((Array) BitConverter.GetBytes((ushort) num2), 0, (Array) bytes, 1, 2);
    }
    return bytes;
  }

  private byte[] EncodeNumber(string text)
  {
    if (text[0] == '=')
      return this.worksheet.loe().ten().mdl(text, this.MaxRow(), this.MaxColumn(), CalcOption.None, TextAlignment2.Secondary, true, false);
    // Text must pass NameValidator.bbkf, and it is then parsed with the invariant culture, so
    // "1.5" uses a dot.
    if (!NameValidator.bbkf(text))
      throw new FormulaException(ErrorCode3.InvalidValue, this.invalidValueMessage);
    double num1 = double.Parse(text, (IFormatProvider) CultureInfo.InvariantCulture);
    int num2 = (int) num1;
    byte[] bytes;
    // For example, 12 gives 3 bytes with tag 30, while 70000 (above 65535) or -1 gives 9 bytes
    // with tag 31.
    if (Math.Abs(num1 - (double) num2) >= double.Epsilon || num2 > 65535 || num2 < 0)
    {
      bytes = new byte[9];
      bytes[0] = (byte) 31;
      Array.Copy((Array) BitConverter.GetBytes(num1), 0, (Array) bytes, 1, 8);
    }
    else
    {
      bytes = new byte[3];
      bytes[0] = (byte) 30;
      Array.Copy((Array) BitConverter.GetBytes((ushort) num2), 0, (Array) bytes, 1, 2);
    }
    return bytes;
  }
}
