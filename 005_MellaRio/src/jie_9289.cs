/*
 * Turns a cell reader's validation criteria into serialized formula bytes for a worksheet, and
 * also holds a small flag record and a plain cell data holder. WriteCell scans the reader's items
 * for CellRange2 entries to set an anchor cell in maxRowIndex and maxColumnIndex. It then builds
 * the first and second criteria and hands the bytes back to the reader. Text starting with '='
 * goes to the worksheet's formula parser relative to that anchor, and other text is encoded by
 * value type. The helpers read the anchor fields, so WriteCell must set them before any helper
 * runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Text;
using System.Globalization;

internal partial class CellWriter
{
	/// <summary>
	/// Both anchor fields start at the largest zero-based row and column index, and WriteCell
	/// resets them to these values on every call that gets past its first check.
	/// </summary>
	private int maxRowIndex = 1048575;

	private int maxColumnIndex = 16383;

	private Worksheet2 worksheet;

	private string errorMessage;

	internal int MaxRowIndex()
	{
		return maxRowIndex;
	}

	internal int MaxColumnIndex()
	{
		return maxColumnIndex;
	}

	internal CellWriter(Worksheet2 sheet)
	{
		errorMessage = RecordTableEnumerator.b("", 12);
		worksheet = sheet;
	}

	internal void WriteCell(CellReader reader)
	{
		int rangeCount = 0;
		int index = 0;
		object item = null;
		CellRange2 range;
		byte[] firstFormula = null;
		byte[] secondFormula;
		// Returns before touching anything when reader.ilx() is true, so the anchor keeps its
		// values from the previous call.
		if (reader.ilx())
		{
			return;
		}
		maxRowIndex = 1048575;
		maxColumnIndex = 16383;
		rangeCount = 0;
		index = 0;
		// Items that are not CellRange2 are skipped and not counted, and the anchor comes from the
		// range with the lowest FirstColumn found.
		while (index < reader.imn().Count)
		{
			item = reader.imn()[index];
			if (item is CellRange2)
			{
				range = (CellRange2)item;
				if (range.FirstColumn < maxRowIndex)
				{
					maxRowIndex = range.FirstColumn;
					maxColumnIndex = range.FirstRow;
				}
				rangeCount++;
			}
			index++;
		}
		// With no range there is no anchor, so neither criterion is built.
		if (rangeCount == 0)
		{
			return;
		}
		firstFormula = null;
		if (reader.ima() != CellValueType.AnyValue)
		{
			// Preset bytes from imr take priority over text. List types and text without a leading
			// '=' are encoded as literals, and any other text is parsed as a formula.
			if ((reader.imm() != null && reader.imm() != "") || reader.imr() != null)
			{
				if (reader.imr() != null)
				{
					firstFormula = reader.imr();
				}
				else if (reader.ima() == CellValueType.List || reader.imm()[0] != '=')
				{
					firstFormula = SerializeFormula(reader, 1);
				}
				else
				{
					firstFormula = worksheet.juz().rhh().kke(reader.imm(), MaxRowIndex(), MaxColumnIndex(), ConvertOptions.None, PrintScope.Primary, true, false);
				}
				reader.imi(firstFormula);
			}
		}
		secondFormula = null;
		// A second criterion is built only for between and not-between, and never for list, custom
		// or any-value types. If neither ims nor imo is set, ilx receives null.
		if (reader.ily() == PartKind.Between || reader.ily() == PartKind.NotBetween)
		{
			if (reader.ima() != CellValueType.List && reader.ima() != CellValueType.Custom && reader.ima() != CellValueType.AnyValue)
			{
				if (reader.ims() != null)
				{
					secondFormula = reader.ims();
				}
				else if (reader.imo() != null)
				{
					if (reader.imo()[0] == '=')
					{
						secondFormula = worksheet.juz().rhh().kke(reader.imo(), MaxRowIndex(), MaxColumnIndex(), ConvertOptions.None, PrintScope.Secondary, true, false);
					}
					else
					{
						secondFormula = SerializeFormula(reader, 2);
					}
				}
				reader.ilx(secondFormula);
			}
		}
	}

	private byte[] SerializeFormula(CellReader reader, int formulaIndex)
	{
		string text;
		if (formulaIndex == 1)
		{
			text = reader.imm();
		}
		else
		{
			text = reader.imo();
		}
		// Null text, or text equal to the string from RecordTableEnumerator.b, gives a nine-byte
		// array with tag 43 and an all-zero payload.
		if (text == null || text == RecordTableEnumerator.b("", 16))
		{
			byte[] array = new byte[9];
			array[0] = 43;
			return array;
		}
		if (text == "")
		{
			throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 16));
		}
		switch (reader.ima())
		{
			case CellValueType.Integer:
			case CellValueType.Decimal:
			case CellValueType.TextLength:
				return SerializeNumber(text);
			case CellValueType.List:
				return SerializeList(text);
			case CellValueType.Date:
				return SerializeDate(text, false);
			case CellValueType.Time:
				return SerializeDate(text, true);
			// Value types without a literal encoding return null.
			default:
				return null;
		}
	}

	private byte[] SerializeList(string text)
	{
		byte[] array = null;
		// Literal lists have each comma replaced by a NUL and are stored as UTF-16 after a
		// three-byte header. For example, "a,b" is 3 characters and 6 bytes, which gives a 9-byte
		// array.
		if (text[0] != '=')
		{
			text = text.Replace(',', '\0');
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			array = new byte[3 + bytes.Length];
			array[0] = 23;
			array[1] = (byte)text.Length;
			array[2] = 1;
			Array.Copy(bytes, 0, array, 3, bytes.Length);
			return array;
		}
		array = worksheet.juz().rhh().kke(text, MaxRowIndex(), MaxColumnIndex(), ConvertOptions.None, PrintScope.Primary, true, false);
		return array;
	}

	private byte[] SerializeDate(string text, bool timeOnly)
	{
		byte[] array = null;
		double num;
		if (text == null)
		{
			return null;
		}
		if (text.Length == 0)
		{
			return null;
		}
		if (text[0] == '=')
		{
			return worksheet.juz().rhh().kke(text, MaxRowIndex(), MaxColumnIndex(), ConvertOptions.None, PrintScope.Primary, true, false);
		}
		try
		{
			// The parse uses the current culture. Any exception in this block, including one from
			// ToSerialDate, is rethrown as an InvalidFormat SpreadsheetException.
			DateTime dateTime = DateTime.Parse(text);
			if (!timeOnly)
			{
				num = DateConverter2.ToSerialDate(dateTime, worksheet.juz().rgc().adap().xik());
			}
			else
			{
				// Only the fraction of a day is kept: 06:00:00 gives 21600 / 86400 = 0.25.
				num = (double)(dateTime.Hour * 3600 + dateTime.Minute * 60 + dateTime.Second) / 86400.0;
			}
			// Whole values from 0 to 65535 use tag 30 plus two ushort bytes, and everything else
			// uses tag 31 plus eight double bytes. So 42 gives 3 bytes and 0.25 gives 9.
			if (Math.Abs(num - (int)num) < double.Epsilon)
			{
				int num2 = (int)num;
				if (num2 <= 65535 && num2 >= 0)
				{
					array = new byte[3];
					array[0] = 30;
					Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array, 1, 2);
					return array;
				}
			}
			array = new byte[9];
			array[0] = 31;
			Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
			return array;
		}
		catch
		{
			throw new SpreadsheetException(ErrorCode.InvalidFormat, errorMessage);
		}
	}

	private byte[] SerializeNumber(string text)
	{
		double num;
		byte[] array = null;
		if (text[0] == '=')
		{
			return worksheet.juz().rhh().kke(text, MaxRowIndex(), MaxColumnIndex(), ConvertOptions.None, PrintScope.Secondary, true, false);
		}
		// Literal text must pass IsNumber and is then parsed with the invariant culture, so '.' is
		// the decimal separator.
		if (!WorkbookHelper.IsNumber(text))
		{
			throw new SpreadsheetException(ErrorCode.InvalidArgument, errorMessage);
		}
		num = double.Parse(text, CultureInfo.InvariantCulture);
		if (Math.Abs(num - (int)num) < double.Epsilon)
		{
			int num2 = (int)num;
			if (num2 <= 65535 && num2 >= 0)
			{
				array = new byte[3];
				array[0] = 30;
				Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array, 1, 2);
				return array;
			}
		}
		array = new byte[9];
		array[0] = 31;
		Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
		return array;
	}
}
internal class FlaggedRecord : RecordBase
{
	internal FlaggedRecord()
	{
		gjb = 369;
	}

	internal void Serialize(FlagRecord record)
	{
		// The payload is the first four bytes of pgl's encoding followed by 1 or 0 for pgm.
		gja = new byte[5];
		Array.Copy(BitConverter.GetBytes(record.pgl), 0, gja, 0, 4);
		gja[4] = (byte)(record.pgm ? 1 : 0);
	}
}
internal class CellInfo
{
	internal string Text;

	internal string Formula;

	internal int Index;

	internal string Value;

	internal string NumberFormat;

	internal string Comment;

	internal bool IsHidden;

	internal bool IsLocked;

	internal CellStyle Style;

	internal int StyleIndex = -1;

	internal int FormatIndex = -1;

	internal CellInfo()
	{
	}

	/// <summary>
	/// Only this overload can create a CellStyle; the parameterless constructor leaves Style null.
	/// </summary>
	internal CellInfo(bool createStyle)
	{
		if (createStyle)
		{
			Style = new CellStyle();
		}
	}
}
