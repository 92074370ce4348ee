/*
 * Keeps one cell's value in CellValue and moves it between a raw binary record, the typed setters
 * and serialized output. ReadRecord splits the input into a 20-byte header and a body, decodes a
 * value from the header and wraps both in a CellRecord7. Each public setter first calls Commit,
 * which hands off the previous value and clears CellValue before the new value is stored. SetValue
 * routes any object to a typed setter by its TypeCode, and Serialize writes a CellRecord7 plus at
 * most two companion records through a BinaryRecordWriter.
 */
using System;
using System.Collections;

internal partial class Cell3
{
	internal void ReadRecord(byte[] data, Session session)
	{
		// The input needs at least 20 bytes, or the length goes negative and the allocation
		// throws; everything after offset 20 becomes the record body.
		byte[] array = new byte[data.Length - 20];
		Array.Copy(data, 20, array, 0, array.Length);
		// When bytes 12 and 13 are both 255, byte 6 is a kind tag and byte 8 its payload;
		// otherwise bytes 6 to 13 hold a double.
		if (data[12] == 255 && data[13] == 255)
		{
			switch (data[6])
			{
			// Kind 0 leaves CellValue as it was before the call.
			case 0:
				break;
			case 1:
				// Same mapping as SetBoolean: a nonzero byte 8 gives mal, zero gives mam.
				CellValue = ((data[8] != 0) ? BlankValue.mal : BlankValue.mam);
				break;
			case 2:
				CellValue = ValueConverter.xmd(data[8]);
				break;
			case 3:
				CellValue = null;
				break;
			default:
				{
					// Unknown kinds fall back to the double read, as in the else branch, and 0.0
					// is stored as BlankValue.man.
					double number = BitConverter.ToDouble(data, 6);
					CellValue = ((number == 0.0) ? BlankValue.man : (object)number);
					break;
				}
			}
		}
		else
		{
			double value = BitConverter.ToDouble(data, 6);
			CellValue = ((value == 0.0) ? BlankValue.man : (object)value);
		}
		// After this line CellValue is a CellRecord7 in every branch.
		CellValue = new CellRecord7((string)null, array, CellValue);
		// Only a body starting 5, 0, 1 carries a row and column. If the cell found there holds a
		// record whose Items() reports addl, the new record is flagged with aezo(true).
		if (array[0] != 5 || array[1] != 0 || array[2] != 1)
		{
			return;
		}
		int row = 0;
		int column = 0;
		Book.afpv().ssv().lup(array, out row, out column);
		Cell3 cell = Book.afoi(row, column);
		if (cell != null && cell.HasCellRecord() && cell.Items() != null && cell.Items().addl())
		{
			((CellRecord7)CellValue).aezo(true);
		}
	}

	/// <summary>
	/// -1 means no index is assigned; SetColumn resets to it.
	/// </summary>
	internal int Index = -1;

	internal Cell3(int row, short column, Workbook2 book)
	{
		Row = row;
		Column = column;
		Book = book;
		// The book's column extent is widened when this cell lies beyond afpd.
		if (column > book.afpd())
		{
			book.afop(column);
		}
	}

	internal Cell3(Workbook2 book)
	{
		Book = book;
	}

	internal virtual void SetColumn(int value)
	{
		// The value is dropped without Commit, so nothing is handed off.
		CellValue = null;
		Index = -1;
		Column = (short)value;
	}

	public void SetBoolean(bool value)
	{
		Commit();
		CellValue = (value ? BlankValue.mal : BlankValue.mam);
	}

	public void SetInt(int value)
	{
		Commit();
		// Int zero becomes man, while SetNumber stores 0.0 as mao, so the two zeros stay distinct.
		CellValue = ((value != 0) ? (object)value : BlankValue.man);
	}

	public void SetNumber(double value)
	{
		Commit();
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			// NaN and either infinity are stored as error text instead of a number.
			CellValue = "#NUM!";
			return;
		}
		CellValue = ((value != 0.0) ? (object)value : BlankValue.mao);
	}

	internal void SetNumberRaw(double value)
	{
		// Same zero mapping as SetNumber, but without Commit or the NaN check.
		CellValue = ((value != 0.0) ? (object)value : BlankValue.mao);
	}

	internal bool IsBlank()
	{
		if (CellValue == null)
		{
			return true;
		}
		if (GetValueKind() != CellKind3.String)
		{
			return false;
		}
		// A string-kind cell counts as blank when its formatted text is empty.
		return FormatValue() == "";
	}

	internal void Commit()
	{
		// With aelw set, this cell and the cells from tpc and tpg are queued in aelx with status 0
		// before the value is cleared.
		if (Book.afpv().srt().aelw)
		{
			if (HasCellRecord())
			{
				Recalculate();
				Book.afpv().srt().aelx.aabq(this);
				Status((byte)0);
				if (Book.afpv().srt().aely != null)
				{
					Book.afpv().srt().aely.wrv(this);
				}
				CellRecord7 record = (CellRecord7)CellValue;
				byte[] array = record.aezg;
				// The record's bytes are passed to ansh with -1 for both position arguments before
				// the value is dropped.
				CellRecordWriter.ansh(array, -1, -1, this);
				Book.afpv().srt().aely.wrv(this);
				CellValue = null;
				return;
			}
			if (CurrentValueCategory() == ValueKind5.String)
			{
				Book.afpv().spd.arqq(CellValue, this);
			}
			CellValue = null;
			if (Book.afpv().srt().aely != null)
			{
				Book.afpv().srt().aely.wrv(this);
			}
			IEnumerator dependents = tpc();
			if (dependents != null)
			{
				while (dependents.MoveNext())
				{
					Cell3 dependent = (Cell3)dependents.Current;
					Book.afpv().srt().aelx.aabq(dependent);
					dependent.Status((byte)0);
				}
			}
			if (tpg().Count <= 0)
			{
				return;
			}
			foreach (Cell3 cell in tpg())
			{
				Book.afpv().srt().aelx.aabq(cell);
				cell.Status((byte)0);
			}
			return;
		}
		// Without aelw, only a formula is recalculated or a string passed to arqq; any other value
		// is simply cleared.
		if (CellValue == null)
		{
			return;
		}
		switch (GetValueKind())
		{
		case CellKind3.Formula:
			Recalculate();
			break;
		case CellKind3.String:
			Book.afpv().spd.arqq(CellValue, this);
			break;
		}
		CellValue = null;
	}

	public void SetString(string value, bool useCache, bool applyLabel)
	{
		Commit();
		// The cache is skipped for null, empty or useCache false, and a miss also falls back to
		// SetText2.
		if (value == null || value == "" || !useCache)
		{
			SetText2(value);
			return;
		}
		SessionState2 cached = CacheLookup.ReadCachedItemForRequest(value, Book.afpv().srt().aemp());
		if (cached == null)
		{
			SetText2(value);
			return;
		}
		// On a hit the cached payload is stored, and applyLabel also applies the cached label to a
		// default format.
		SetValue(cached.Payload());
		if (applyLabel)
		{
			CellFormat7 format = BuildDefaultRecord();
			format.anvs(cached.Label());
			UpdateFrom(format);
		}
	}

	public void SetStringValue(string value, bool useCache)
	{
		SetString(value, useCache, false);
	}

	public virtual void SetText2(string value)
	{
		Commit();
		// Null leaves the cell empty once Commit has run.
		if (value == null)
		{
			return;
		}
		// A leading apostrophe is stripped and flagged through anww(true) on a default format, so
		// "'123" stores the text "123".
		if (value.Length > 0 && value[0] == '\'')
		{
			CellFormat7 format = BuildDefaultRecord();
			format.anww(true);
			value = value.Substring(1);
			Measure(format);
		}
		SetFormula(value);
	}

	internal void SetFormula(string value)
	{
		// Text accepted by xma is stored directly; anything else goes to arqq after the length
		// check.
		bool flag = ValueConverter.xma(value);
		if (flag)
		{
			CellValue = value;
			return;
		}
		// Text over 32767 characters throws only when yux is on.
		if (tpk().lfk().aemp().yux() && value.Length > 32767)
		{
			throw new FormulaException(ErrorCode3.StringTooLong, GetCellName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		Book.afpv().spd.arqq(value, this);
	}

	public void SetDateTime(DateTime value)
	{
		Commit();
		double number = DateConverter3.atxt(value, Book.afpv().srt().aemp().yuc());
		// A non-negative serial date is stored as a number. A negative one becomes text, formatted
		// with the current cell's format when anxb is true and with DateTime.ToString otherwise.
		if (!(number < 0.0))
		{
			SetNumber(number);
			return;
		}
		CellFormat7 format = CurrentCell();
		string text = null;
		if (!format.anxb())
		{
			text = value.ToString();
		}
		else
		{
			text = FormatValue(format, value);
		}
		SetText2(text);
	}

	private static string FormatValue(CellFormat7 format, object value)
	{
		CalculationContext context = format.anvp().srt().aemp();
		bool flag = context.ysh;
		return ArrayHelper.adct(format.anwp(), format.anwr(), value, context.yuc(), context.yvk(), context.yvl(), flag);
	}

	public DateTime DateValue()
	{
		object value = CellValue;
		// A CellRecord7 is unwrapped to its aezi value first. Int32 and Double are converted back
		// with the same yuc setting used by SetDateTime, a DateTime is returned as is, and null or
		// any other type throws.
		if (value is CellRecord7)
		{
			value = ((CellRecord7)CellValue).aezi;
		}
		if (value != null)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Int32:
				return DateConverter3.atxt((double)(int)value, Book.afpv().srt().aemp().yuc());
			case TypeCode.Double:
				return DateConverter3.atxt((double)value, Book.afpv().srt().aemp().yuc());
			case TypeCode.DateTime:
				return (DateTime)value;
			}
		}
		throw new FormulaException(ErrorCode3.InvalidDateValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + GetCellName());
	}

	public void SetValue(object value)
	{
		Commit();
		if (value == null)
		{
			return;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Empty:
		case TypeCode.DBNull:
			Commit();
			break;
		case TypeCode.Boolean:
			SetBoolean(NumberConverter.jtx(value));
			break;
		case TypeCode.Char:
			SetText2(((char)value).ToString());
			break;
		case TypeCode.SByte:
			SetInt((int)(sbyte)value);
			break;
		case TypeCode.Byte:
			SetInt((int)(byte)value);
			break;
		case TypeCode.Int16:
			SetInt((int)(short)value);
			break;
		case TypeCode.UInt16:
			SetInt((int)(ushort)value);
			break;
		case TypeCode.Int32:
			SetInt(NumberConverter.jtv(value));
			break;
		case TypeCode.UInt32:
			// Values up to 536870911 go to SetInt and larger ones to SetNumber, so 1000u stays an
			// int while 600000000u becomes 6.0E8.
			if ((long)(uint)value <= 536870911L)
			{
				SetInt(NumberConverter.jtx((uint)value));
			}
			else
			{
				SetNumber((double)(uint)value);
			}
			break;
		case TypeCode.Int64:
			{
				long number = (long)value;
				// The Int64 range is symmetric: values beyond ±536870911 become doubles.
				if (number > 536870911L || number < -536870911L)
				{
					SetNumber((double)number);
				}
				else
				{
					SetInt((int)number);
				}
				break;
			}
		case TypeCode.UInt64:
			if ((long)(ulong)value <= 536870911L)
			{
				SetInt(NumberConverter.jtx((ulong)value));
			}
			else
			{
				SetNumber((double)(ulong)value);
			}
			break;
		case TypeCode.Single:
			SetNumber((double)(float)value);
			break;
		case TypeCode.Double:
			SetNumber(NumberConverter.jtu(value));
			break;
		case TypeCode.Decimal:
			SetNumber(NumberConverter.jtx((decimal)value));
			break;
		case TypeCode.DateTime:
			SetDateTime((DateTime)value);
			break;
		case TypeCode.String:
			SetText2((string)value);
			break;
		default:
			// Any other type is stored as its ToString text.
			SetText2(value.ToString());
			break;
		}
	}

	internal void Serialize(ref byte[] buffer, ref int offset, int index, BinaryRecordWriter writer)
	{
		// CellValue is expected to hold a CellRecord7; a record with no aezg bytes writes nothing.
		CellRecord7 record = (CellRecord7)CellValue;
		try
		{
			if (record.aezg == null)
			{
				return;
			}
			// Buffered bytes are flushed and the buffer is replaced with a same-size array, so the
			// formula's records follow earlier output.
			if (offset != 0)
			{
				writer.aaub(buffer, offset);
				offset = 0;
				buffer = new byte[buffer.Length];
			}
			RecordWriter4 formulaWriter = new RecordWriter4(record.aezg);
			// Column is narrowed to a byte and Row to ushort, so larger values wrap.
			formulaWriter.adwh((ushort)Row, (byte)Column, (ushort)index, record.aezi, IsValid(), Book.afpv().srt().aemp().ysk, Book.afpv().srt().aemp().yuc());
			formulaWriter.__n5feceb66ffc86f38d952786c(writer);
			// A companion record is written from aezl, as an ErrorRecord when addl is true and a
			// BooleanRecord2 otherwise, or else an ObjectRecord from aezn.
			if (record.aezl() != null)
			{
				if (record.aezl().addl())
				{
					ErrorRecord errorRecord = new ErrorRecord();
					errorRecord.alxn(record.aezl());
					errorRecord.__n5feceb66ffc86f38d952786c(writer);
				}
				else
				{
					BooleanRecord2 booleanRecord = new BooleanRecord2();
					booleanRecord.aast(record.aezl());
					booleanRecord.__n5feceb66ffc86f38d952786c(writer);
				}
			}
			else if (record.aezn() != null)
			{
				ObjectRecord objectRecord = new ObjectRecord(record.aezn());
				objectRecord.__n5feceb66ffc86f38d952786c(writer);
			}
			object value = record.aezi;
			if (value == null)
			{
				return;
			}
			string text = null;
			// A trailing StringRecord8 is written for string values that xlz rejects and for
			// DoubleValue text in ajaf.
			if (value is string)
			{
				text = (string)value;
				if (ValueConverter.xlz(text))
				{
					return;
				}
			}
			else if (value is DoubleValue)
			{
				text = ((DoubleValue)value).ajaf;
			}
			if (text == null)
			{
				return;
			}
			StringRecord8 stringRecord = new StringRecord8(text);
			stringRecord.__n5feceb66ffc86f38d952786c(writer);
		}
		catch (OutOfMemoryException)
		{
			// OutOfMemoryException passes through unchanged. Any other exception becomes a
			// FormulaException built from aezh, the book's lft and the cell name, without the
			// original as inner exception.
			throw;
		}
		catch (Exception)
		{
			string[] parts = new string[6];
			parts[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			parts[1] = record.aezh;
			parts[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			parts[3] = Book.afoo().lft();
			parts[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			parts[5] = GetCellName();
			throw new FormulaException(ErrorCode3.SerializationFailed, string.Concat(parts));
		}
	}

	public int Row2()
	{
		return Row;
	}

	internal void SetRow(ushort value)
	{
		Row = value;
	}

	public int Column2()
	{
		return Column;
	}
}
