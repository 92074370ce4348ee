/*
 * Holds an array constant of a formula as a two-dimensional grid of boxed values: double, bool,
 * byte, string, or null for an empty item. The grid is filled in one of two ways. Formula text is
 * split into rows and operands and each item is converted, or Parse reads a binary header and then
 * typed entries from a data provider. Serialize writes the same header and entries back, and
 * DataSize gives the byte count of that data. The dimension fields hold counts minus one and are
 * shared by parsing, serializing and ToString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Array Constant
/// </summary>
[FormulaTokenAttribute(FormulaToken.tArray2)]
[FormulaTokenAttribute(FormulaToken.tArray1)]
[FormulaTokenAttribute(FormulaToken.tArray3)]
internal partial class ArrayPtg : Ptg, IPtgValue, ICloneable
{
	/// <summary>
	/// Type tags that come before each constant in the binary data; ParseConstants and
	/// SerializeConstants both switch on these values.
	/// </summary>
	public const byte TypeEmpty		= 0x00;
	public const byte TypeDouble		= 0x01;
	public const byte TypeString		= 0x02;
	public const byte TypeBool = 0x04;
	public const byte TypeByte = 0x10;
	public static readonly string RowSeparator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
	public static readonly string ColumnSeparator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);

	#region Fields
	/// <summary>
	/// Last column index, which is the column count minus one, as stored in the one-byte header
	/// field; Parse adds one back to get the count.
	/// </summary>
	private byte m_bCols;
	/// <summary>
	/// Last row index, which is the row count minus one, as stored in the two-byte header field.
	/// </summary>
	private ushort m_iRows;

	/// <summary>
	/// Grid of constant values; a null entry stands for an empty item and is written with the
	/// TypeEmpty tag.
	/// </summary>
	private object[,] m_data;
	#endregion

	/// <summary>
	/// Creates new <see cref="ArrayPtg"/>
	/// </summary>
	public ArrayPtg()
		: base()
	{
	}

	/// <summary>
	/// Creates new ArrayPtg
	/// </summary>
	/// <param name="data"></param>
	/// <param name="formulaUtil"></param>
	public ArrayPtg(string data, FormulaUtil formulaUtil)
	{
		// Removes the first and last characters, the array's enclosing brackets; the text must be
		// at least two characters long or Substring throws.
		data = data.Substring(1, data.Length - 2);
		List<string> strCols = formulaUtil.SplitArray(data, formulaUtil.ArrayRowSeparator);
		List<string>[] values = new List<string>[strCols.Count];
		for (int i = 0, tmpCount = strCols.Count; i < tmpCount; i++)
		{
			string colValue = strCols[i];
			values[i] = formulaUtil.SplitArray(colValue, formulaUtil.OperandsSeparator);
			// Each row must have as many operands as the row before it, so a row of two followed
			// by a row of three is rejected before any grid is built.
			if (i > 0 && values[i].Count != values[i - 1].Count)
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}

		InitGrid(values, formulaUtil);

		// Arrays built from text always get the tArray2 token code.
		CreateToken(2);
	}

	/// <summary>
	/// Creates new ArrayPtg
	/// </summary>
	/// <param name="provider">Data provider.</param>
	/// <param name="offset">Offset to start parsing.</param>
	/// <param name="ver">Version of Excel</param>
	public ArrayPtg(DataProvider provider, int offset, ExcelVersion ver)
		: base(provider, offset, ver)
	{
	}

	/// <summary>
	/// Gets size of the serialized array data.
	/// </summary>
	public int DataSize
	{
		get
		{
			// Each non-string item costs 9 bytes (a tag plus an 8-byte payload) and each string
			// costs its UTF-16 byte count plus 4. For example, a grid holding 1.5 and "ab" gives 3
			// + 9 + (4 + 4) = 20.
			int size = 0;
			if (m_data != null)
			{
				// Three header bytes: the column byte and the 16-bit row value.
				size += 3;
				int iCols = m_data.GetUpperBound(0);
				int iRows = m_data.GetUpperBound(1);

				for (int iCol = m_data.GetLowerBound(0); iCol <= iCols; iCol++)
				{
					for (int iRow = m_data.GetLowerBound(1); iRow <= iRows; iRow++)
					{
						object value = m_data[iCol, iRow];
						if (value is double || value is bool || value is byte || value == null)
							size += 9;
						else if (value is string)
							size += Encoding.Unicode.GetByteCount((string)value) + 4;
						else
							throw new ArrayTypeMismatchException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
					}
				}
			}
			return size;
		}
	}

	/// <summary>
	/// Parse data.
	/// </summary>
	/// <param name="provider">Data provider.</param>
	/// <param name="offset">Offset to start reading.</param>
	public int Parse(DataProvider provider, int offset)
	{
		// The header holds the column count minus one in one byte, followed by the row count minus
		// one in 16 bits, so header values 0 and 0 mean a 1x1 array; the return value is the
		// offset just past the last constant.
		m_bCols = provider.ReadByte(offset);
		m_iRows = (ushort)provider.ReadInt16(offset + 1);
		return ParseConstants(
			provider,
			offset + 3,
			m_bCols + 1,
			m_iRows + 1
			);
	}

	/// <summary>
	/// Parse constants that are stored after a tArray Ptg. 
	/// These constants form a BIFF2-BIFF5 modiefied 2 dimensional stream.
	/// </summary>
	/// <param name="provider">Data provider.</param>
	/// <param name="offset">Offset to start reading.</param>
	/// <param name="iCols">Count of stored columns.</param>
	/// <param name="iRows">Count of stored rows.</param>
	/// <returns>Offset to constants after authored constants array.</returns>
	private int ParseConstants(DataProvider provider, int offset, int iCols, int iRows)
	{
		int recordSize;
		byte byType;

		// The grid is indexed [row, column] here, and cells are read row by row.
		m_data = new object[iRows, iCols];

		// Parse constants in column-row way
		for (int iRow = 0; iRow < iRows; iRow++)
		{
			for (int iCol = 0; iCol < iCols; iCol++)
			{
				// The offset moves past the tag byte before the payload is read. Every payload
				// except a string takes 8 bytes, so for a byte or bool only the start of those 8
				// bytes is read.
				byType = provider.ReadByte(offset++);
				switch (byType)
				{
					case TypeByte:
						m_data[iRow, iCol] = provider.ReadByte(offset);
						offset += 8;
						break;

					case TypeDouble:
						m_data[iRow, iCol] = provider.ReadDouble(offset);
						offset += 8;
						break;

					case TypeString:
						// The length of a string entry is not fixed, so the reader reports how
						// many bytes it used through recordSize.
						string strItem = provider.ReadString16Bit(offset, out recordSize);
						m_data[iRow, iCol] = strItem;
						offset += recordSize;
						break;

					case TypeBool:
						bool bItem = provider.ReadBoolean(offset);
						m_data[iRow, iCol] = bItem;
						offset += 8;
						break;

					case TypeEmpty:
						m_data[iRow, iCol] = null; // place holder
						offset += 8;
						break;

					default:
						// An unknown tag stops parsing; the tag value is appended to the exception
						// message.
						throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + byType);
				}
			}
		}
		return offset;
	}

	private void InitGrid(List<string>[] values, FormulaUtil formulaUtil)
	{
		// The first grid index is the text row and the second is the operand within it. With two
		// rows of three operands, m_bCols becomes 2, m_iRows becomes 1 and the grid is [2, 3].
		int cols = values.Length;
		// There must be at least one row, or reading values[0] throws.
		int rows = values[0].Count;
		m_bCols = (byte)(rows - 1);
		m_iRows = (ushort)(cols - 1);
		m_data = new object[cols, rows];

		for (int i = 0; i < cols; i++)
		{
			if (values[i].Count != rows)
			{
				// Clears the grid before throwing so that a half-filled grid is not kept.
				m_data = null;
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
			}

			for (int j = 0; j < rows; j++)
			{
				m_data[i, j] = CreateValueByString(values[i][j], formulaUtil);
			}
		}
	}

	/// <summary>
	/// Tries number, then boolean, then quoted string, then a single value token from the
	/// expression parser, and the first match wins. So "1" becomes a double, and "TRUE" is lowered
	/// before bool.Parse and becomes true.
	/// </summary>
	private object CreateValueByString(string value, FormulaUtil formulaUtil)
	{
		if (value.Length == 0)
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

		double d;
		// Parsing uses NumberStyles.Any with the formula's number format, so decimal and group
		// separators follow that format.
		if (double.TryParse(value, NumberStyles.Any, formulaUtil.NumberFormat, out d))
			return d;

		try
		{
			bool bTemp = bool.Parse(value.ToLower());
			return bTemp;
		}
		catch (FormatException)
		{
		}

		// An item wrapped in double quotes becomes a string without the outer quotes; its inner
		// text is kept as it stands.
		if (value[0] == '"' && '"' == value[value.Length - 1])
			return value.Substring(1, value.Length - 2);

		// Any other item goes through the expression parser; unless the result is exactly one
		// ValuePtg, the item becomes null and is later written as empty.
		Ptg[] tokens = formulaUtil.ParseExpression(value);
		if (tokens == null)
			return null;
		if (tokens.Length != 1)
			return null;

		ValuePtg valueToken = tokens[0] as ValuePtg;
		if (valueToken == null)
			return null;

		return valueToken.GetValue();
	}

	/// <summary>
	/// Serialize data.
	/// </summary>
	/// <returns>Generated data.</returns>
	public TokenWriter Serialize()
	{
		TokenWriter provider = new TokenWriter(false);
		// Writes the header in the layout Parse reads: the column byte, then the two bytes of
		// m_iRows in BitConverter's byte order.
		provider.Write(m_bCols);
		provider.Write(BitConverter.GetBytes(m_iRows));
		SerializeConstants(provider);
		return provider;
	}

	/// <summary>
	/// Serialize constants at the end of data from column-row array.
	/// </summary>
	private void SerializeConstants(TokenWriter provider)
	{
		int iCols = m_data.GetUpperBound(0);
		int iRows = m_data.GetUpperBound(1);
		int cStart = m_data.GetLowerBound(0);

		// The first index is walked in the outer loop and the second in the inner loop, the same
		// order ParseConstants uses, so positions survive a write and read.
		for (int iCol = cStart; iCol <= iCols; iCol++)
		{
			for (int iRow = m_data.GetLowerBound(1); iRow <= iRows; iRow++)
			{
				object value = m_data[iCol, iRow];
				if (value is string)
				{
					provider.Write(TypeString);
					provider.Write(SerializeConstant((string)value));
				}
				else if (value is double)
				{
					provider.Write(TypeDouble);
					provider.Write(SerializeConstant((double)value));
				}
				else if (value is byte)
				{
					provider.Write(TypeByte);
					provider.Write(SerializeConstant((byte)value));
				}
				else if (value is bool)
				{
					provider.Write(TypeBool);
					provider.Write(SerializeConstant((bool)value));
				}
				else if (value == null)
				{
					provider.Write(TypeEmpty);
					provider.Write(SerializeConstant());
				}
				else
				{
					throw new ArrayTypeMismatchException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
				}
			}
		}
		return;
	}

	/// <summary>
	/// 8-byte payload whose first byte is 1 for true and 0 for false.
	/// </summary>
	private byte[] SerializeConstant(bool value)
	{
		byte[] data = new byte[8];

		if (value)
			data[0] = 1;

		return data;
	}

	/// <summary>
	/// 8-byte payload with the value in the first byte and zeros after it.
	/// </summary>
	private byte[] SerializeConstant(byte value)
	{
		byte[] data = new byte[8];
		data[0] = value;
		return data;
	}

	private byte[] SerializeConstant()
	{
		byte[] data = new byte[8];
		return data;
	}

	private byte[] SerializeConstant(Double value)
	{
		return BitConverter.GetBytes(value);
	}

	/// <summary>
	/// Layout is a 16-bit count of UTF-16 code units, a flag byte 0x01, then the UTF-16 text. For
	/// example, "ab" gives the count 2, the flag and 4 text bytes, 7 bytes in all.
	/// </summary>
	private byte[] SerializeConstant(string value)
	{
		byte[] strData = Encoding.Unicode.GetBytes(value);
		byte[] data = new byte[strData.Length + 3];
		strData.CopyTo(data, 3);
		BitConverter.GetBytes((ushort)value.Length).CopyTo(data, 0);
		data[2] = 0x01;
		return data;
	}

	/// <summary>
	/// Maps 1, 2 and 3 to the three array token codes and throws for any other number, the same
	/// mapping as GetTokenCode.
	/// </summary>
	private void CreateToken(int tokenType)
	{
		switch (tokenType)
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
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
	}

	#region struct Ptg override members

	/// <summary>
	/// Gets size of parsed structure.
	/// </summary>
	/// <param name="ver">Data version.</param>
	/// <returns>Size of structure in bytes.</returns>
	public override int GetSize(ExcelVersion ver)
	{
		// Fixed size of the token itself; the array data written by Serialize is sized separately
		// by DataSize.
		return 8;
	}

	public override string ToString(FormulaUtil formulaUtil, 
		int row, int column, bool isR1C1Mode, NumberFormatInfo numberInfo, bool dataValidation)
	{
		// Each row's items are joined with the operand separator and rows with the row separator.
		// Strings are wrapped in double quotes, other values use their default text, and null adds
		// nothing. The separators come from formulaUtil when it is given, otherwise from the
		// static defaults.
		string strRes = string.Empty;
		strRes += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
		string strOperandSeparator = ColumnSeparator;
		string strRowSeparator = RowSeparator;

		if (formulaUtil != null)
		{
			strOperandSeparator = formulaUtil.OperandsSeparator;
			strRowSeparator = formulaUtil.ArrayRowSeparator;
		}

		for (int row_index = 0; row_index <= m_iRows; row_index++)
		{
			for (int column_index = 0; column_index < m_bCols; column_index++)
			{
				strRes += (m_data[row_index, column_index] is string) ? '"' + m_data[row_index, column_index].ToString() + '"' : m_data[row_index, column_index];
				strRes += strOperandSeparator;
			}
			strRes += (m_data[row_index, m_bCols] is string) ? '"' + m_data[row_index, m_bCols].ToString() + '"' : m_data[row_index, m_bCols];
			if (row_index != m_iRows)
				strRes += strRowSeparator;
		}
		return strRes + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
	}

	/// <summary>
	/// Gets bytes that represent current Ptg.
	/// </summary>
	/// <returns>Array of bytes that represent current Ptg.</returns>
	/// <param name="ver">Excel data version.</param>
	public override byte[] ToByteArray(ExcelVersion ver)
	{
		byte[] tmpRes = base.ToByteArray(ver);
		tmpRes[1] = 0;
		return tmpRes;
	}

	/// <summary>
	/// Gets a Formula token by specified data.
	/// </summary>		
	public static FormulaToken GetTokenCode(int tokenType)
	{
		switch (tokenType)
		{
			case 1:
				return FormulaToken.tArray1;

			case 2:
				return FormulaToken.tArray2;

			case 3:
				return FormulaToken.tArray3;

			default:
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
	}

	/// <summary>
	/// Clone method for deep Clone purpose
	/// </summary>
	public object Clone()
	{
		object retValue = base.Clone();

		object[,] d = m_data;
		if (d != null)
		{
			int iXOrigSize = d.GetLength(0);
			int iYOrigSize = d.GetLength(1);

			for (int i = 0; i < iXOrigSize; i++)
			{
				for (int j = 0; j < iYOrigSize; j++)
				{
					m_data[i, j] = d[i, j];
				}
			}
		}

		return retValue;
	}

	/// <summary>
	/// Infill current ptg info
	/// </summary>
	public override void InfillPTG(DataProvider provider, ref int iOffset, ExcelVersion iVersion)
	{
		// Moves iOffset forward by GetSize minus one, 7 bytes, without reading anything; the array
		// data is read by Parse.
		iOffset += GetSize(iVersion) - 1;
	}
	#endregion
}
