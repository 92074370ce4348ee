/*
 * Represents one error-value operand in a parsed formula as a single stored byte code. The code
 * can be set directly, looked up from a name, or read from a data provider. It is written back as
 * the second byte of a two-byte token and shown as text through a code-to-name table. The static
 * constructor fills both lookup tables once from a fixed list of six entries. The string
 * constructor depends on the name table, and ToString depends on the code table.
 */
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using CultureInfo = System.Globalization.CultureInfo;
using NumberFormatInfo = System.Globalization.NumberFormatInfo;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

[ErrorValueAttribute("#NULL!", 0)]
[ErrorValueAttribute("#DIV/0!", 7)]
[ErrorValueAttribute("#VALUE!", 15)]
[ErrorValueAttribute("#NAME?", 29)]
[ErrorValueAttribute("#NUM!", 36)]
[ErrorValueAttribute("#N/A", 42)]
[FormulaTokenAttribute(FormulaToken.tError)]
internal class ErrorToken : Ptg
{
   public const string NotAvailable = "#N/A";
   /// <summary>
   /// Shared by all instances and filled only in the static constructor. Dictionary.Add throws on a
   /// repeated key, so every name and every code in the list must be distinct.
   /// </summary>
   public static readonly Dictionary<string, int> CodesByName;
   public static readonly Dictionary<int, string> NamesByCode;
   private byte errorCode;

   static ErrorToken()
   {
      ErrorToken.CodesByName = new Dictionary<string, int>(6);
      ErrorToken.NamesByCode = new Dictionary<int, string>(6);
      ErrorValueAttribute[] errors = new ErrorValueAttribute[] { new ErrorValueAttribute(RecordTableEnumerator.b(string.Empty, 7), 0), new ErrorValueAttribute(RecordTableEnumerator.b(string.Empty, 7), 7), new ErrorValueAttribute(RecordTableEnumerator.b(string.Empty, 7), 15), new ErrorValueAttribute(RecordTableEnumerator.b(string.Empty, 7), 0x1d), new ErrorValueAttribute(RecordTableEnumerator.b(string.Empty, 7), 0x24), new ErrorValueAttribute(RecordTableEnumerator.b(string.Empty, 7), 0x2a) };
      foreach (ErrorValueAttribute error in errors)
      {
         ErrorToken.CodesByName.Add(error.GetName(), error.GetCode());
         ErrorToken.NamesByCode.Add(error.GetCode(), error.GetName());
      }
   }

   public ErrorToken()
   {
   }

   public ErrorToken(DataProvider provider, int offset, ExcelVersion version) : base(provider, offset, version)
   {
   }

   /// <summary>
   /// Sets the token code itself because this constructor does not chain to a base constructor. The
   /// cast keeps only the low byte, so 300 is stored as 44.
   /// </summary>
   public ErrorToken(int code)
   {
      base.TokenCode = FormulaToken.tError;
      this.errorCode = (byte) code;
   }

   /// <summary>
   /// An unknown name throws KeyNotFoundException from the lookup, before the int constructor runs.
   /// </summary>
   public ErrorToken(string name) : this(ErrorToken.CodesByName[name])
   {
   }

   public byte GetErrorCode()
   {
      return this.errorCode;
   }

   public void SetErrorCode(byte value)
   {
      this.errorCode = value;
   }

   public override int GetSize(ExcelVersion version)
   {
      // One token byte plus one error-code byte, the same for every version.
      return 2;
   }

   public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberFormat, bool isForSerialization)
   {
      string str;
      // A code with no table entry returns a fixed fallback text instead of throwing.
      if (!ErrorToken.NamesByCode.TryGetValue(this.errorCode, out str))
      {
         return RecordTableEnumerator.b(string.Empty, 5);
      }
      return str;
   }

   public override byte[] ToByteArray(ExcelVersion version)
   {
      // The buffer from the base must have at least two bytes; only byte 1 is overwritten here.
      byte[] buffer = base.ToByteArray(version);
      buffer[1] = this.errorCode;
      return buffer;
   }

   public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
   {
      // Reads one byte and advances the caller's offset through the ref parameter, so parsing
      // resumes right after this token.
      this.errorCode = provider.ReadByte(offset++);
   }
}
