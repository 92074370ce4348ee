/*
 * Holds a formula's array constant as a grid of doubles, strings, booleans, error bytes and nulls,
 * and converts it between formula text, a binary cell-data block and display text. Text comes in
 * through the string constructor, which splits the text into rows and operands and types each
 * element. Binary data comes in through ReadCelldata, which reads a header of a byte and a 16-bit
 * count and then one tagged element after another. GetCelldataLen and GetCelldata walk the grid in
 * the same row-major order to size and write that block, and ToString walks it again to rebuild
 * the braces text. The grid and the two count fields are the state all of these share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// The class is registered for all three array token codes; which one a text-built instance carries
/// is set through InitTokenCode.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tArray3)]
[FormulaTokenAttribute(FormulaToken.tArray2)]
[FormulaTokenAttribute(FormulaToken.tArray1)]
internal class ArrayConstantPtg : Ptg, IPtgSerializable, ICloneable
{
	/// <summary>
	/// These are the default separators ToString falls back to when it is given no FormulaUtil.
	/// </summary>
	static ArrayConstantPtg()
	{
		RowSeparator = RecordTableEnumerator.b("", 18);
		ColumnSeparator = RecordTableEnumerator.b("", 18);
	}

	public ArrayConstantPtg()
	{
	}

	/// <summary>
	/// Expects text wrapped in one leading and one trailing character. With ',' as the operand
	/// separator and ';' as the row separator, {1,2;3,4} gives two rows of two operands. A row
	/// whose operand count differs from the previous row throws before any element is typed.
	/// </summary>
	public ArrayConstantPtg(string formulaArray, FormulaUtil formulaUtil)
	{
		// cut off curly brackets {}
		formulaArray = formulaArray.Substring(1, formulaArray.Length - 2);
		List<string> arrayRows = formulaUtil.SplitArray(formulaArray,
														formulaUtil.ArrayRowSeparator);
		List<string>[] rows = new List<string>[arrayRows.Count];
		for (int row = 0, rowcount = arrayRows.Count; row < rowcount; row++)
		{
			string formulaRow = arrayRows[row];
			rows[row] = formulaUtil.SplitArray(formulaRow,
											   formulaUtil.OperandsSeparator);
			if (row > 0)
			{
				if (rows[row].Count != rows[row - 1].Count)
				{
					throw new ArgumentException("Nesting level of array elements differs.");
				}
			}

		}
		ConstructFormulaToken(rows, formulaUtil);


		// Arrays built from text always take the tArray2 token code.
		InitTokenCode(2);
	}

	// 构造一个公式数组表达式
	public ArrayConstantPtg(DataProvider provider, int offset, ExcelVersion version)
		: base(provider, offset, version)
	{
	}

	/// <summary>
	/// Counts 3 header bytes and 9 bytes for each number, boolean, error or empty element: a flag
	/// byte plus an 8-byte payload. A string counts its UTF-16 byte count plus 4. For example, the
	/// 1x2 grid {1,"ab"} gives 3 + 9 + 8 = 20. Returns 0 when no grid is set.
	/// </summary>
	public int GetCelldataLen()
	{
		int len = 0;
		object[,] array = this.managed_Array;
		if (array == null)
			return len;
		len += 3;
		int rmax = array.GetUpperBound(0), cmax = array.GetUpperBound(1);
		for (int r = array.GetLowerBound(0); r <= rmax; r++)
		{
			for (int c = array.GetLowerBound(1); c <= cmax; c++)
			{
				object arrayValue = array[r, c];
				if (arrayValue is byte)
				{
					len += 9;
					continue;
				}
				if (arrayValue is string)
				{
					len += Encoding.Unicode.GetByteCount((string)arrayValue) + 4;
					continue;
				}
				if (arrayValue is bool)
				{
					len += 9;
					continue;
				}
				if (arrayValue is double || arrayValue == null)
				{
					len += 9;
					continue;
				}
				// Any other element type, such as an int, has no size here and throws.
				throw new ArrayTypeMismatchException(RecordTableEnumerator.b("", 2));
			}
		}
		return len;
	}

	/// <summary>
	/// The header byte holds the column count minus one and the 16-bit value holds the row count
	/// minus one, so a byte of 2 and a value of 1 describe 2 rows of 3 columns. Returns the offset
	/// just past the last element.
	/// </summary>
	public int ReadCelldata(DataProvider provider, int offset)
	{
		Rows_count_min_1 = provider.ReadByte(offset);
		Columns_count_min_1 = (ushort)provider.ReadInt16((offset + 1));
		return ConstructFormulaToken(provider, offset + 3, Rows_count_min_1 + 1, Columns_count_min_1 + 1);
	}

	/// <summary>
	/// Fills a new rows_count by columns_count grid row by row. Each element is a type byte
	/// followed by 8 bytes, except a string, whose size the reader reports through pos. Empty
	/// elements become null and error codes stay as byte, which is how GetCelldata tells the two
	/// apart later.
	/// </summary>
	private int ConstructFormulaToken(DataProvider provider, int offset, int columns_count, int rows_count)
	{
		object[,] arrayValue;

		managed_Array = new object[rows_count, columns_count];
		arrayValue = managed_Array;
		int rmax = arrayValue.GetUpperBound(0), cmax = arrayValue.GetUpperBound(1);

		for (int r = arrayValue.GetLowerBound(0); r <= rmax; r++)
		{
			for (int c = arrayValue.GetLowerBound(1); c <= cmax; c++)
			{
				byte type = provider.ReadByte(offset++);
				switch (type)
				{
					case 0x00: // Empty
						managed_Array[r, c] = null;
						offset += 8;
						break;
					case 0x01: // Double
						double d = provider.ReadDouble(offset);
						managed_Array[r, c] = d;
						offset += 8;
						break;
					case 0x02: // String
						int pos;
						string st = provider.ReadString16Bit(offset, out pos);
						managed_Array[r, c] = st;
						offset += pos;
						break;
					case 0x04: // Boolean
						bool b = provider.ReadBoolean(offset);
						managed_Array[r, c] = b;
						offset += 8;
						break;

					case 0x10: // Error = byte
						managed_Array[r, c] = provider.ReadByte(offset);
						offset += 8;
						break;
					default:
						throw new ArgumentOutOfRangeException("Data type code " + type);
				}
			}
		}

		return offset;
	}

	/// <summary>
	/// Reads the same layout from a raw array and checks bounds before each 8-byte payload. This
	/// overload has no case for type 0x00, so an empty element throws.
	/// </summary>
	private int ConstructFormulaToken(byte[] provider, int offset, int columns_count, int rows_count)
	{
		object[,] arrayValue;

		managed_Array = new object[rows_count, columns_count];
		arrayValue = managed_Array;
		int rmax = arrayValue.GetUpperBound(0), cmax = arrayValue.GetUpperBound(1);

		for (int r = arrayValue.GetLowerBound(0); r <= rmax; r++)
		{
			for (int c = arrayValue.GetLowerBound(1); c <= cmax; c++)
			{
				byte type = provider[offset++];
				switch (type)
				{
					case 0x01: // Double
						if (offset + 8 > provider.Length) throw new ArgumentOutOfRangeException("Invalid IMAGEDATA length.");
						double d = BitConverter.ToDouble(provider, offset);
						managed_Array[r, c] = d;
						offset += 8;
						break;
					case 0x02: // String
						int pos;
						string st = GetString16Bit(provider, offset, out pos);
						managed_Array[r, c] = st;
						offset += pos;
						break;
					case 0x04: // Boolean
						if (offset + 8 > provider.Length) throw new ArgumentOutOfRangeException("Invalid IMAGEDATA length.");
						bool b = BitConverter.ToBoolean(provider, offset);
						managed_Array[r, c] = b;
						offset += 8;
						break;

					case 0x10: // Error = byte
						if (offset + 8 > provider.Length) throw new ArgumentOutOfRangeException("Invalid IMAGEDATA length.");
						managed_Array[r, c] = provider[offset];
						offset += 8;
						break;
					default:
						throw new ArgumentOutOfRangeException("Data type code " + type);
				}
			}
		}

		return offset;
	}
	/// <summary>
	/// The byte field takes the column count minus one and the ushort field the row count minus
	/// one, the order ReadCelldata reads them in. The grid is cleared before a ragged row throws.
	/// </summary>
	private void ConstructFormulaToken(List<string>[] rows, FormulaUtil formulaUtil)
	{
		int rowCount = rows.Length;
		int columnCount = rows[0].Count;
		Rows_count_min_1 = (byte)(columnCount - 1);
		Columns_count_min_1 = (ushort)(rowCount - 1);
		managed_Array = new object[rowCount, columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			if (rows[row].Count != columnCount)
			{
				managed_Array = null;
				throw new ArgumentException(RecordTableEnumerator.b("", 9));
			}
			for (int column = 0; column < columnCount; column++)
			{
				managed_Array[row, column] = ConstructFormulaToken(rows[row][column], formulaUtil);
			}
		}

	}
	/// <summary>
	/// Tries each reading in turn: a number under fu's number format with any NumberStyles, so
	/// "1e3" gives 1000; then true or false in any case; then double-quoted text with the quotes
	/// stripped. Anything else is parsed as a formula and is kept only if it yields exactly one
	/// ExpressionHolder, whose aogh() result becomes the element; otherwise the element is null.
	/// </summary>
	private object ConstructFormulaToken(String formula, FormulaUtil fu)
	{
		double number;
		if (formula.Length == 0) throw new ArgumentException(RecordTableEnumerator.b("", 19));
		if (double.TryParse(formula, System.Globalization.NumberStyles.Any, fu.NumberFormat, out number))
		{
			return number;
		}
		try
		{
			return bool.Parse(formula.ToLower());
		}
		catch (FormatException)
		{
		}
		if ((formula[0] == '"') && ('"' == formula[formula.Length - 1]))
		{
			return formula.Substring(1, formula.Length - 2);
		}
		else
		{
			Ptg[] ptgs = fu.cme(formula);
			if (ptgs == null) return null;
			if (ptgs.Length != 1) return null;
			ExpressionHolder expressionHolder = ptgs[0] as ExpressionHolder;
			if (expressionHolder == null) return null;
			return expressionHolder.aogh();
		}
	}

	/// <summary>
	/// Writes the block that GetCelldataLen measures, in the same row-major order: the column-count
	/// byte, the row-count ushort in BitConverter byte order, then a flag byte and payload for each
	/// element. Unlike GetCelldataLen, it needs the grid to be set.
	/// </summary>
	public TokenBuffer GetCelldata()
	{
		TokenBuffer buffer = new TokenBuffer(false);
		buffer.azvj(Rows_count_min_1);
		buffer.azvj(BitConverter.GetBytes(Columns_count_min_1));
		object[,] array = this.managed_Array;
		int rmax = array.GetUpperBound(0), cmax = array.GetUpperBound(1);
		for (int r = array.GetLowerBound(0); r <= rmax; r++)
		{
			for (int c = array.GetLowerBound(1); c <= cmax; c++)
			{
				object arrayValue = array[r, c];
				if (arrayValue is double)
				{
					buffer.azvj(DoubleFlag);
					buffer.azvj(GetUnicodeBytes((double)arrayValue));
				}
				else if (arrayValue is string)
				{
					buffer.azvj(StringFlag);
					buffer.azvj(GetUnicodeBytes((string)arrayValue));
				}
				else if (arrayValue is bool)
				{
					buffer.azvj(BooleanFlag);
					buffer.azvj(GetUnicodeBytes((bool)arrayValue));
				}
				else if (arrayValue is byte)
				{
					buffer.azvj(ErrorFlag);
					buffer.azvj(GetUnicodeBytes((byte)arrayValue));
				}
				else if (arrayValue == null)
				{
					buffer.azvj(EmptyFlag);
					buffer.azvj(GetUnicodeBytes());
				}
				else
				{
					throw new ArrayTypeMismatchException(RecordTableEnumerator.b("", 15));
				}
			}
		}
		return buffer;
	}

	/// <summary>
	/// A boolean takes 8 bytes with 1 or 0 in the first byte, so it is as wide as a number.
	/// </summary>
	private byte[] GetUnicodeBytes(bool value)
	{
		byte[] buffer = new byte[8];
		if (value)
		{
			buffer[0] = 1;
		}
		return buffer;
	}
	/// <summary>
	/// The error code goes in the first of 8 bytes, and the rest stay zero.
	/// </summary>
	private byte[] GetUnicodeBytes(byte value)
	{
		byte[] bytes = new byte[8];
		bytes[0] = value;
		return bytes;
	}
	/// <summary>
	/// An empty element carries 8 zero bytes.
	/// </summary>
	private byte[] GetUnicodeBytes()
	{
		byte[] bytes = new byte[8];
		return bytes;
	}

	private byte[] GetUnicodeBytes(double value)
	{
		return BitConverter.GetBytes(value);
	}
	/// <summary>
	/// Lays out a 2-byte character count, an option byte of 0x01 and then the UTF-16 bytes. "ab"
	/// becomes 7 bytes, which with the flag byte makes the 8 that GetCelldataLen counts.
	/// </summary>
	private byte[] GetUnicodeBytes(string value)
	{
		byte[] tempbytes = Encoding.Unicode.GetBytes(value);
		byte[] bytes = new byte[tempbytes.Length + 3];
		tempbytes.CopyTo(bytes, 3);
		BitConverter.GetBytes(((ushort)value.Length)).CopyTo(bytes, 0);
		bytes[2] = 0x01;

		return bytes;
	}
	private void InitTokenCode(int p)
	{
		switch (p)
		{
			case 1:
				TokenCode = FormulaToken.tArray1;
				break;
			case 2:
				TokenCode = FormulaToken.tArray2;
				break;
			case 3:
				TokenCode = FormulaToken.tArray3;
				break;
			default:
				throw new ArgumentOutOfRangeException("Invalid API value.");
		}
	}

	/// <summary>
	/// The size is a fixed 8 bytes whatever the version; GetCelldata writes the element values
	/// separately.
	/// </summary>
	public override int GetSize(ExcelVersion version)
	{
		return 8;
	}

	/// <summary>
	/// Every element but the last in a row is followed by the column separator, and every row but
	/// the last by the row separator, giving for example {1,"a";2,3}. Strings are quoted again,
	/// other values use their default string form, and null adds nothing.
	/// </summary>
	public override string ToString(FormulaUtil formulaUtil,
									int row, int column,
									bool bracketsNeeded,
									System.Globalization.NumberFormatInfo numberFormat, bool FromExcel)
	{
		string arrayText = string.Empty;
		arrayText += "{";
		string columnSeparator;
		string rowSeparator;
		string returnText = string.Empty;


		if (formulaUtil == null)
		{
			columnSeparator = ColumnSeparator;
			rowSeparator = RowSeparator;
		}
		else
		{
			columnSeparator = formulaUtil.OperandsSeparator;
			rowSeparator = formulaUtil.ArrayRowSeparator;
		}


		for (int r = 0; r <= Columns_count_min_1; r++)
		{
			int c;
			for (c = 0; c < Rows_count_min_1; c++)
			{
				returnText += managed_Array[r, c] is string ? ('"' + managed_Array[r, c].ToString() + '"') : managed_Array[r, c];
				returnText += columnSeparator;
			}
			returnText += managed_Array[r, c] is string ? ('"' + managed_Array[r, c].ToString() + '"') : managed_Array[r, Rows_count_min_1];
			if (r != Columns_count_min_1)
				returnText += rowSeparator;
		}
		return arrayText + returnText + "}";

	}

	/// <summary>
	/// Clears the second byte of the bytes the base class produces.
	/// </summary>
	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] data = base.ToByteArray(version);
		data[1] = 0x00;
		return data;
	}

	/// <summary>
	/// Maps 1, 2 and 3 to the same token codes as InitTokenCode; any other value throws.
	/// </summary>
	public static FormulaToken GetTokenForVersion(int version)
	{
		switch (version)
		{
			case 1:
				return FormulaToken.tArray1;
			case 2:
				return FormulaToken.tArray2;
			case 3:
				return FormulaToken.tArray3;
			default:
				throw new ArgumentOutOfRangeException("Invalid API value.");
		}
	}

	/// <summary>
	/// The returned object is the one base.Clone() produces.
	/// </summary>
	public object Clone()
	{
		object clone = base.Clone();
		object[,] value = managed_Array;
		if (value != null)
		{
			int rmax = value.GetLength(0);
			int cmax = value.GetLength(1);

			for (int r = 0; r < rmax; r++)
			{
				for (int c = 0; c < cmax; c++)
				{
					managed_Array[r, c] = value[r, c];
				}
			}
		}
		return clone;
	}

	/// <summary>
	/// Holds the column count minus one, the first header byte; being a byte, it caps the header at
	/// 256 columns.
	/// </summary>
	private byte Rows_count_min_1 = 0;
	private ushort Columns_count_min_1 = 0;

	/// <summary>
	/// These type tags are written before each element and match the codes the readers switch on.
	/// </summary>
	public const byte DoubleFlag = 0x01;
	public const byte StringFlag = 0x02;
	public const byte BooleanFlag = 0x04;
	public const byte ErrorFlag = 0x10;
	public const byte EmptyFlag = 0x0;
	public static readonly string RowSeparator, ColumnSeparator;
	/// <summary>
	/// Row-major grid whose elements are double, string, bool, byte for an error code, or null for
	/// an empty element.
	/// </summary>
	private object[,] managed_Array;



	/// <summary>
	/// Advances offset by the token size less one, 7 bytes, without reading them; the grid is
	/// filled separately through ReadCelldata.
	/// </summary>
	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		offset += GetSize(version) - 1;
	}

}
