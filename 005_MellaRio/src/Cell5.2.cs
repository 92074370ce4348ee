/*
 * Stores and serializes the value of a single worksheet cell. Each public typed setter first calls
 * ClearAll, which releases what the cell held (formula data, a shared-string entry, links to
 * dependent cells). It then stores a boxed value, or an Alignment marker for true, false and zero.
 * ParseRecord turns a formula record into a CellData3 that pairs the formula bytes with their
 * cached result. WriteRecord writes that CellData3 back through a RecordWriter5, followed by any
 * attached data and a string or error result.
 */
using System;
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Formula;
using MellaRio.Core.Spreadsheet.Formula.PtgStructures;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class Cell5
{
	/// <summary>
	/// Starts at -1, and ResetToColumn sets it back to -1.
	/// </summary>
	internal int CompareResult = -1;

	/// <summary>
	/// A column beyond the value reported by sheet.agqg is passed to sheet.agpo before the
	/// constructor returns.
	/// </summary>
	internal Cell5(int row, short column, Worksheet2 sheet)
	{
		Row = row;
		Column = column;
		workbook = sheet;
		if (column > sheet.agqg())
		{
			sheet.agpo(column);
		}
	}

	/// <summary>
	/// Row and Column keep their defaults; ParseRecord or SetRow can fill them in later.
	/// </summary>
	internal Cell5(Worksheet2 sheet)
	{
		workbook = sheet;
	}

	/// <summary>
	/// Bytes 0–19 are a fixed header and the rest become the formula bytes, so the record needs at
	/// least 23 bytes because array[0..2] is read below. When bytes 12 and 13 are both 0xFF, byte 6
	/// is a tag: 1 gives a boolean from byte 8, 2 converts byte 8 through TextHelper.yhe, 3 gives
	/// null, and 0 leaves Value as it was. Any other tag, or a record without the 0xFF pair, reads
	/// bytes 6–13 as a double.
	/// </summary>
	internal void ParseRecord(byte[] record, CellPosition position)
	{
		byte[] array = new byte[record.Length - 20];
		Array.Copy(record, 20, array, 0, array.Length);
		if (record[12] == byte.MaxValue && record[13] == byte.MaxValue)
		{
			byte b = record[6];
			switch (b)
			{
			case 0:
				break;
			case 1:
				Value = record[8] != 0 ? Alignment.mhx : Alignment.mhy;
				break;
			case 2:
				Value = TextHelper.yhe(record[8]);
				break;
			case 3:
				Value = null;
				break;
			default:
			{
				double num = BitConverter.ToDouble(record, 6);
				Value = num == 0.0 ? Alignment.mhz : (object)num;
				break;
			}
			}
		}
		else
		{
			double num2 = BitConverter.ToDouble(record, 6);
			Value = num2 == 0.0 ? Alignment.mhz : (object)num2;
		}
		// The result decoded above becomes the cached result inside the CellData3, next to the
		// formula bytes.
		Value = new CellData3(null, array, Value);
		// For formula bytes starting 5,0,1, mcb extracts a row and column from them. If the cell
		// at that position has content whose aedr() is true, this formula is flagged with
		// afzx(true).
		if (array[0] == 5 && array[1] == 0 && array[2] == 1)
		{
			int row;
			int column;
			workbook.agqe().tdd().mcb(array, out row, out column);
			Cell5 cell = workbook.agpi(row, column);
			if (cell != null && cell.HasContent() && cell.Content() != null && cell.Content().aedr())
			{
				((CellData3)Value).afzx(true);
			}
		}
	}

	/// <summary>
	/// Moves the cell to another column on the same row without calling ClearAll, so no
	/// shared-string or dependency cleanup runs.
	/// </summary>
	internal virtual void ResetToColumn(int column)
	{
		Value = null;
		CompareResult = -1;
		Column = (short)column;
	}

	public void SetBoolValue(bool value)
	{
		ClearAll();
		Value = value ? Alignment.mhx : Alignment.mhy;
	}

	public void SetIntValue(int value)
	{
		ClearAll();
		// Integer zero becomes Alignment.mhz, while SetDoubleValue and SetNumericValue use
		// Alignment.mia for zero.
		Value = value == 0 ? Alignment.mhz : (object)value;
	}

	public void SetDoubleValue(double value)
	{
		ClearAll();
		// NaN and infinities are stored as the text from RecordTableEnumerator.b, not as a number.
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			Value = RecordTableEnumerator.b("", 12);
			return;
		}
		Value = value == 0.0 ? Alignment.mia : (object)value;
	}

	/// <summary>
	/// Skips ClearAll and the NaN check, so the caller must already have cleared the cell.
	/// </summary>
	internal void SetNumericValue(double value)
	{
		Value = value == 0.0 ? Alignment.mia : (object)value;
	}

	/// <summary>
	/// Only a null value, or a string whose display text is empty, counts as blank; a numeric zero
	/// does not.
	/// </summary>
	internal bool IsBlank
	{
		get
		{
			if (Value == null)
			{
				return true;
			}
			if (GetValueKind() == CellKind6.String)
			{
				return DisplayText() == "";
			}
			return false;
		}
	}

	/// <summary>
	/// There are two paths, chosen by the afmg flag. With the flag set, a cell with content runs
	/// ucb, is passed to afmh.aaxe and afmi.xmx, gets tzn(0), and has its formula bytes passed to
	/// CellWriter2.aoxr with -1, -1. Without content, the cell releases any string through
	/// szh.asxv, then each child and each entry of Cells() goes through afmh.aaxe and tzn(0). With
	/// the flag clear, only formulas (ucb) and strings (asxv) need cleanup.
	/// </summary>
	internal void ClearAll()
	{
		if (workbook.agqe().tby().afmg)
		{
			if (HasContent())
			{
				ucb();
				workbook.agqe().tby().afmh.aaxe(this);
				tzn((byte)0);
				if (workbook.agqe().tby().afmi != null)
				{
					workbook.agqe().tby().afmi.xmx(this);
				}
				CellData3 data = (CellData3)Value;
				byte[] bytes = data.afzr;
				CellWriter2.aoxr(bytes, -1, -1, this);
				workbook.agqe().tby().afmi.xmx(this);
				Value = null;
				return;
			}
			if (ValueKind() == StepKind.String)
			{
				workbook.agqe().szh.asxv(Value, this);
			}
			Value = null;
			if (workbook.agqe().tby().afmi != null)
			{
				workbook.agqe().tby().afmi.xmx(this);
			}
			IEnumerator children = GetChildEnumerator();
			if (children != null)
			{
				while (children.MoveNext())
				{
					Cell5 child = (Cell5)children.Current;
					workbook.agqe().tby().afmh.aaxe(child);
					child.tzn((byte)0);
				}
			}
			if (Cells().Count <= 0)
			{
				return;
			}
			foreach (Cell5 cell in Cells())
			{
				workbook.agqe().tby().afmh.aaxe(cell);
				cell.tzn((byte)0);
			}
			return;
		}
		if (Value == null)
		{
			return;
		}
		switch (GetValueKind())
		{
		case CellKind6.Formula:
			ucb();
			break;
		case CellKind6.Error:
			break;
		case CellKind6.String:
			workbook.agqe().szh.asxv(Value, this);
			break;
		}
		Value = null;
	}

	/// <summary>
	/// Null or empty text, or useCache false, is stored as plain text. Otherwise
	/// FindCachedValueFromContext matches the text against workbook settings. On a hit its number
	/// is stored, and with applyFormat the style receives cached.aopi() and is merged.
	/// </summary>
	public void SetTextWithOptions(string text, bool useCache, bool applyFormat)
	{
		ClearAll();
		if (text == null || text == "" || !useCache)
		{
			SetStringValue(text);
			return;
		}
		CachedValue cached = CacheLookup.FindCachedValueFromContext(text, workbook.agqe().tby().afmz());
		if (cached == null)
		{
			SetStringValue(text);
			return;
		}
		SetNumericValue(cached.aopg());
		if (applyFormat)
		{
			CellStyle4 style = __nc75cb66ae28d8ebc6eded002();
			style.apaq(cached.aopi());
			MergeRecord(style);
		}
	}

	public void SetTextFlagged(string text, bool useCache)
	{
		SetTextWithOptions(text, useCache, false);
	}

	public virtual void SetStringValue(string text)
	{
		ClearAll();
		if (text == null)
		{
			return;
		}
		// A leading apostrophe is dropped and marked on the style through apat(true); for example
		// "'123" stores the text "123".
		if (text.Length > 0 && text[0] == '\'')
		{
			CellStyle4 style = __nc75cb66ae28d8ebc6eded002();
			style.apat(true);
			text = text.Substring(1);
			Resolve(style);
		}
		SetCheckedString(text);
	}

	/// <summary>
	/// Text accepted by TextHelper.yhb is stored directly. Otherwise, when zsa() is on, more than
	/// 32767 characters throws StringTooLong. If neither applies, the text and cell go to szh.asxv,
	/// which is also what ClearAll uses to release strings.
	/// </summary>
	internal void SetCheckedString(string text)
	{
		if (TextHelper.yhb(text))
		{
			Value = text;
			return;
		}
		if (Workbook().lmv().afmz().zsa() && text.Length > 32767)
		{
			throw new SpreadsheetException(ErrorCode.StringTooLong, Address() + RecordTableEnumerator.b("", 9));
		}
		workbook.agqe().szh.asxv(text, this);
	}

	public void SetDateTimeValue(DateTime value)
	{
		ClearAll();
		// The date becomes a serial number using the zpp() setting. A non-negative number is
		// stored as a double, and a negative one falls back to text.
		double number = AddressParser.avfc(value, workbook.agqe().tby().afmz().zpp());
		if (!(number < 0.0))
		{
			SetDoubleValue(number);
			return;
		}
		CellStyle4 style = BuildFormula();
		string text;
		// Uses the cell's number format when apch() holds, and DateTime.ToString otherwise.
		if (style.apch())
		{
			text = FormatValue(style, (object)value);
		}
		else
		{
			text = value.ToString();
		}
		SetStringValue(text);
	}

	private static string FormatValue(CellStyle4 style, object value)
	{
		CounterSource settings = style.apbb().tby().afmz();
		bool flag = settings.znu;
		return SplitHelper.aeda(style.apcb(), style.apce(), value, settings.zpp(), settings.zqw(), settings.zqx(), flag);
	}

	/// <summary>
	/// Unwraps a CellData3 to its cached result. Int32 and Double are converted back to a date with
	/// the same zpp() setting, a DateTime is returned as is, and any other type throws InvalidCast.
	/// </summary>
	public DateTime DateTimeValue
	{
		get
		{
			if (Value == null)
			{
				throw new SpreadsheetException(ErrorCode.InvalidCast, RecordTableEnumerator.b("", 0) + Address());
			}
			object value = Value;
			if (value is CellData3)
			{
				value = ((CellData3)Value).afzt;
				if (value == null)
				{
					throw new SpreadsheetException(ErrorCode.InvalidCast, RecordTableEnumerator.b("", 0) + Address());
				}
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Int32:
				return AddressParser.avfc((double)(int)value, workbook.agqe().tby().afmz().zpp());
			case TypeCode.Double:
				return AddressParser.avfc((double)value, workbook.agqe().tby().afmz().zpp());
			case TypeCode.DateTime:
				return (DateTime)value;
			default:
				throw new SpreadsheetException(ErrorCode.InvalidCast, RecordTableEnumerator.b("", 0) + Address());
			}
		}
	}

	public void SetObjectValue(object value)
	{
		ClearAll();
		if (value == null)
		{
			return;
		}
		Type type = value.GetType();
		switch (Type.GetTypeCode(type))
		{
		case TypeCode.Empty:
		case TypeCode.DBNull:
			ClearAll();
			return;
		case TypeCode.Boolean:
			SetBoolValue(IndexConverter.kbk(value));
			return;
		case TypeCode.Char:
			SetStringValue(((char)value).ToString());
			return;
		case TypeCode.SByte:
			SetIntValue((int)(sbyte)value);
			return;
		case TypeCode.Byte:
			SetIntValue((int)(byte)value);
			return;
		case TypeCode.Int16:
			SetIntValue((int)(short)value);
			return;
		case TypeCode.UInt16:
			SetIntValue((int)(ushort)value);
			return;
		case TypeCode.Int32:
			SetIntValue(IndexConverter.kbi(value));
			return;
		case TypeCode.UInt32:
			// Integers up to 536870911 stay int and larger ones become double. For example,
			// 600000000L is stored as the double 6.0E8, while 5L is stored as the int 5.
			if ((long)(uint)value <= 536870911L)
			{
				SetIntValue(IndexConverter.kbk((uint)value));
			}
			else
			{
				SetDoubleValue((double)(uint)value);
			}
			return;
		case TypeCode.Int64:
		{
			long number = (long)value;
			if (number > 536870911L || number < -536870911L)
			{
				SetDoubleValue((double)number);
			}
			else
			{
				SetIntValue((int)number);
			}
			return;
		}
		case TypeCode.UInt64:
			if ((ulong)value <= 536870911UL)
			{
				SetIntValue(IndexConverter.kbk((ulong)value));
			}
			else
			{
				SetDoubleValue((double)(ulong)value);
			}
			return;
		case TypeCode.Single:
			SetDoubleValue((double)(float)value);
			return;
		case TypeCode.Double:
			SetDoubleValue(IndexConverter.kbh(value));
			return;
		case TypeCode.Decimal:
			SetDoubleValue(IndexConverter.kbk((decimal)value));
			return;
		case TypeCode.DateTime:
			SetDateTimeValue((DateTime)value);
			return;
		case TypeCode.String:
			SetStringValue((string)value);
			return;
		// Any type not listed is stored as its ToString text.
		default:
			SetStringValue(value.ToString());
			return;
		}
	}

	/// <summary>
	/// The cast comes before the try, so a Value that is not a CellData3 escapes unwrapped. Without
	/// formula bytes nothing is written.
	/// </summary>
	internal void WriteRecord(ref byte[] buffer, ref int offset, int xfIndex, RecordWriter5 writer)
	{
		CellData3 data = (CellData3)Value;
		try
		{
			if (data.afzr == null)
			{
				return;
			}
			// Pending buffered bytes are flushed first so the formula record follows them, and a
			// fresh buffer of the same size replaces the old one.
			if (offset != 0)
			{
				writer.abps(buffer, offset);
				offset = 0;
				buffer = new byte[buffer.Length];
			}
			RecordWriter6 formulaRecord = new RecordWriter6(data.afzr);
			// The row is written as a ushort and the column as a single byte.
			formulaRecord.aewo((ushort)Row, (byte)Column, (ushort)xfIndex, data.afzt, IsShared(), workbook.agqe().tby().afmz().znx, workbook.agqe().tby().afmz().zpp());
			formulaRecord.__n5feceb66ffc86f38d952786c(writer);
			// After the formula, at most one extra record is written: afzw data (a FormulaWriter
			// when aedr() is true, otherwise a ColumnWriter), or failing that the afzy
			// FrameHeader.
			if (data.afzw() != null)
			{
				if (data.afzw().aedr())
				{
					FormulaWriter formulaWriter = new FormulaWriter();
					formulaWriter.anar(data.afzw());
					formulaWriter.__n5feceb66ffc86f38d952786c(writer);
				}
				else
				{
					ColumnWriter columnWriter = new ColumnWriter();
					columnWriter.abok(data.afzw());
					columnWriter.__n5feceb66ffc86f38d952786c(writer);
				}
			}
			else if (data.afzy() != null)
			{
				FrameHeader header = new FrameHeader(data.afzy());
				header.__n5feceb66ffc86f38d952786c(writer);
			}
			object result = data.afzt;
			if (result == null)
			{
				return;
			}
			string text = null;
			if (result is string)
			{
				text = (string)result;
				if (TextHelper.yha(text))
				{
					return;
				}
			}
			else if (result is ErrorValue)
			{
				text = ((ErrorValue)result).akcy;
			}
			// Only string and error results need a following LabelWriter record; numbers and null
			// write none.
			if (text != null)
			{
				LabelWriter label = new LabelWriter(text);
				label.__n5feceb66ffc86f38d952786c(writer);
			}
		}
		catch (OutOfMemoryException)
		{
			throw;
		}
		catch (Exception)
		{
			string[] parts = new string[6];
			parts[0] = RecordTableEnumerator.b("", 14);
			parts[1] = data.afzs;
			parts[2] = RecordTableEnumerator.b("", 14);
			parts[3] = workbook.agoz().lnd();
			parts[4] = RecordTableEnumerator.b("", 14);
			parts[5] = Address();
			throw new SpreadsheetException(ErrorCode.WriteFailed, string.Concat(parts));
		}
	}

	public int RowIndex
	{
		get
		{
			return Row;
		}
	}

	/// <summary>
	/// Takes a ushort, so this method cannot set a row above 65535.
	/// </summary>
	internal void SetRow(ushort row)
	{
		Row = row;
	}

	public int ColumnIndex
	{
		get
		{
			return Column;
		}
	}
}
