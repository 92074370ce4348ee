/*
 * Cell4 stores a cell's value in AttachedTag as a shared sentinel, a boxed number, a string, or a
 * CellBlock3 holding encoded Data. Every public setter calls ResetValue first, which releases the
 * old value and, when the core tracks dependencies, puts this cell and the cells that depend on it
 * into DirtyCells. SetValue(object) picks a typed setter by TypeCode. Serialize writes a block
 * cell to a ByteSink. The copy and shift methods rewrite block Data when a cell's Column or
 * columnIndex changes.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell4
{
	/// <summary>
	/// Defaults to -1, and SetColumnIndex puts it back to -1 whenever the index changes.
	/// </summary>
	internal int Ordinal = -1;

	internal Cell4(int column, short index, RecordTable3 table)
	{
		Column = column;
		columnIndex = index;
		Book = table;
		// Raises the table's DefaultFormat to at least this index: with a table value of 3, index
		// 5 sets it to 5, while index 2 leaves it at 3.
		if (index > table.DefaultFormat())
		{
			table.DefaultFormat(index);
		}
	}

	internal Cell4(RecordTable3 table)
	{
		Book = table;
	}

	internal virtual void SetColumnIndex(int index)
	{
		// Clears the value directly rather than through ResetValue, so nothing is added to
		// DirtyCells or passed to SharedStrings.
		AttachedTag = null;
		Ordinal = -1;
		columnIndex = (short)index;
	}

	public void SetBoolean(bool value)
	{
		ResetValue();
		AttachedTag = (value ? AngleUnits.TrueValue : AngleUnits.FalseValue);
	}

	public void SetInteger(int value)
	{
		ResetValue();
		// Zero maps to the shared ZeroValue object, and any other value is boxed.
		AttachedTag = ((value == 0) ? AngleUnits.ZeroValue : value);
	}

	public void SetNumber(double value)
	{
		ResetValue();
		// NaN and infinities are not stored as numbers; the cell gets the string from
		// RecordTableEnumerator.GetString instead.
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			AttachedTag = RecordTableEnumerator.GetString("", 3);
			return;
		}
		AttachedTag = ((value == 0.0) ? AngleUnits.ZeroDouble : ((object)value));
	}

	/// <summary>
	/// Unlike SetNumber, this skips ResetValue and the NaN check, so the caller must already have
	/// cleared the cell.
	/// </summary>
	internal void SetValue(double value)
	{
		AttachedTag = ((value == 0.0) ? AngleUnits.ZeroDouble : ((object)value));
	}

	/// <summary>
	/// A null tag counts as blank, a StringFormulaValue counts as blank only when its Text is
	/// empty, and every other kind counts as not blank.
	/// </summary>
	internal bool IsBlank()
	{
		if (AttachedTag == null)
		{
			return true;
		}
		if (GetTypeTag() != CellKind5.StringFormulaValue)
		{
			return false;
		}
		return Text() == "";
	}

	internal void ResetValue()
	{
		// With tracking on, a block cell copies its content, is added to DirtyCells with category
		// 0, loses its dependency entries, and its Data goes to WriteMessage before the tag is
		// cleared.
		if (Book.Book().Core().TrackDependencies)
		{
			if (HasCellValue())
			{
				CopyContent();
				Book.Book().Core().DirtyCells.Add(this);
				Category(0);
				if (Book.Book().Core().Dependencies != null)
				{
					Book.Book().Core().Dependencies.Remove(this);
				}
				CellBlock3 block = (CellBlock3)AttachedTag;
				byte[] data = block.Data;
				BinaryCodecHelper.WriteMessage(data, -1, -1, this);
				Book.Book().Core().Dependencies.Remove(this);
				AttachedTag = null;
				return;
			}
			// A Store kind passes the old tag to SharedStrings.Register before the tag is cleared.
			if (GetKind() == CellKind6.Store)
			{
				Book.Book().SharedStrings.Register(AttachedTag, this);
			}
			AttachedTag = null;
			if (Book.Book().Core().Dependencies != null)
			{
				Book.Book().Core().Dependencies.Remove(this);
			}
			// Child cells and every cell in CellRange are added to DirtyCells with category 0.
			IEnumerator children = GetChildEnumerator();
			if (children != null)
			{
				while (children.MoveNext())
				{
					Cell4 child = (Cell4)children.Current;
					Book.Book().Core().DirtyCells.Add(child);
					child.Category(0);
				}
			}
			if (CellRange().Count <= 0)
			{
				return;
			}
			IEnumerator enumerator = CellRange().GetEnumerator();
			// The try/finally disposes the enumerator if it is IDisposable, as a foreach would.
			try
			{
				while (enumerator.MoveNext())
				{
					Cell4 current = (Cell4)enumerator.Current;
					Book.Book().Core().DirtyCells.Add(current);
					current.Category(0);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return;
		}
		// Without tracking, only ObjectFormulaValue copies content and only StringFormulaValue
		// registers with SharedStrings; other kinds are just cleared.
		if (AttachedTag == null)
		{
			return;
		}
		CellKind5 kind = GetTypeTag();
		if (kind == CellKind5.ObjectFormulaValue)
		{
			CopyContent();
		}
		else if (kind == CellKind5.StringFormulaValue)
		{
			Book.Book().SharedStrings.Register(AttachedTag, this);
		}
		AttachedTag = null;
	}

	public void SetString(string text, bool parse, bool applyFormat)
	{
		ResetValue();
		// Null, empty, or parse set to false stores the text as it is.
		if (text == null || text == "" || !parse)
		{
			SetString(text);
			return;
		}
		// When parsing, text with no cached entry falls back to plain text; with an entry, the
		// cell gets the entry's numeric value.
		CacheResult entry = RecordLookup.ReadCachedEntry(text, Book.Book().Core().Context());
		if (entry == null)
		{
			SetString(text);
			return;
		}
		SetValue(entry.Value());
		// With applyFormat, a new style carrying the entry's format is inserted.
		if (applyFormat)
		{
			CellStyle2 style = CreateStyle();
			style.SetFormat(entry.Format());
			InsertEntry(style);
		}
	}

	public void SetString(string text, bool parse)
	{
		SetString(text, parse, false);
	}

	public virtual void SetString(string text)
	{
		ResetValue();
		if (text == null)
		{
			return;
		}
		// A leading apostrophe becomes a quote-prefix style and is stripped, so "'123" is stored
		// as the text "123".
		if (text.Length > 0 && text[0] == '\'')
		{
			CellStyle2 style = CreateStyle();
			style.SetQuotePrefix(true);
			text = text.Substring(1);
			Attach(style);
		}
		StoreString(text);
	}

	internal void StoreString(string text)
	{
		// Strings that pass IsValidName go straight into the tag. Others, when EnforceLimits is
		// on, throw if longer than 32767 characters, and otherwise go to SharedStrings.Register.
		bool isName = CodeConverter.IsValidName(text);
		if (isName)
		{
			AttachedTag = text;
			return;
		}
		if (Workbook().Core().Context().EnforceLimits() && text.Length > 32767)
		{
			throw new FormulaException(ErrorCode3.TextTooLong, FormatPosition() + RecordTableEnumerator.GetString("", 2));
		}
		Book.Book().SharedStrings.Register(text, this);
	}

	public void SetDateTime(DateTime date)
	{
		ResetValue();
		double serial = DateConverter.Convert(date, Book.Book().Core().Context().Use1904());
		// A date the converter maps below zero is stored as text: formatted by the root style when
		// it is a date format, and by DateTime.ToString when it is not.
		if (serial < 0.0)
		{
			CellStyle2 style = ResolveRoot();
			string text = null;
			if (style.IsDateFormat())
			{
				text = FormatDate(style, date);
			}
			else
			{
				text = date.ToString();
			}
			SetString(text);
			return;
		}
		SetNumber(serial);
	}

	private static string FormatDate(CellStyle2 style, object value)
	{
		// Formats with the context's 1904 flag and separators, and with its UseSystemSeparators
		// setting.
		EvaluationContext context = style.Book().Core().Context();
		bool useSystemSeparators = context.UseSystemSeparators;
		return FormulaPatterns.FormatValue(style.NumberFormat(), style.FormatIndex(), value, context.Use1904(), context.DecimalSeparator(), context.GroupSeparator(), useSystemSeparators);
	}

	public DateTime GetDateTime()
	{
		// A block's inner Value is unwrapped first. Int32 and Double values are read as date
		// serials and a DateTime is returned as is; anything else, including a null tag, throws
		// InvalidDate.
		object value = AttachedTag;
		if (value is CellBlock3)
		{
			value = ((CellBlock3)AttachedTag).Value;
		}
		if (value != null)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Int32:
				return DateConverter.Convert((double)(int)value, Book.Book().Core().Context().Use1904());
			case TypeCode.Double:
				return DateConverter.Convert((double)value, Book.Book().Core().Context().Use1904());
			case TypeCode.DateTime:
				return (DateTime)value;
			}
		}
		throw new FormulaException(ErrorCode3.InvalidDate, RecordTableEnumerator.GetString("", 9) + FormatPosition());
	}

	public void SetValue(object value)
	{
		ResetValue();
		if (value == null)
		{
			return;
		}
		Type type = value.GetType();
		TypeCode typeCode = Type.GetTypeCode(type);
		long number;
		switch (typeCode)
		{
		// ResetValue has already run above, so these two cases only repeat it.
		case TypeCode.Empty:
		case TypeCode.DBNull:
			ResetValue();
			return;
		case TypeCode.Boolean:
			SetBoolean(ValueConverter3.ToBoolean(value));
			return;
		case TypeCode.Char:
		{
			char c = (char)value;
			SetString(c.ToString());
			return;
		}
		case TypeCode.SByte:
			SetInteger((int)(sbyte)value);
			return;
		case TypeCode.Byte:
			SetInteger((int)(byte)value);
			return;
		case TypeCode.Int16:
			SetInteger((int)(short)value);
			return;
		case TypeCode.UInt16:
			SetInteger((int)(ushort)value);
			return;
		case TypeCode.Int32:
			SetInteger(ValueConverter3.ToInt32(value));
			return;
		case TypeCode.UInt32:
			// Values within ±536870911 are stored as integers, and larger ones as doubles. For
			// example, an Int64 of 600000000 goes to SetNumber.
			if ((long)(ulong)(uint)value <= 536870911L)
			{
				SetInteger(ValueConverter3.ToInt32((uint)value));
				return;
			}
			SetNumber((double)(uint)value);
			return;
		case TypeCode.Int64:
			number = (long)value;
			if (number <= 536870911L && number >= -536870911L)
			{
				SetInteger((int)number);
				return;
			}
			SetNumber((double)number);
			return;
		case TypeCode.UInt64:
			if ((long)(ulong)value <= 536870911L)
			{
				SetInteger(ValueConverter3.ToInt32((ulong)value));
				return;
			}
			SetNumber((double)(ulong)value);
			return;
		case TypeCode.Single:
			SetNumber((double)(float)value);
			return;
		case TypeCode.Double:
			SetNumber(ValueConverter3.ToDouble(value));
			return;
		case TypeCode.Decimal:
			SetNumber(ValueConverter3.ToDouble((decimal)value));
			return;
		case TypeCode.DateTime:
			SetDateTime((DateTime)value);
			return;
		case TypeCode.String:
			SetString((string)value);
			return;
		// Any other type is stored as its ToString text.
		default:
			SetString(value.ToString());
			return;
		}
	}

	internal void Serialize(ref byte[] buffer, ref int length, int formatIndex, ByteSink sink)
	{
		CellBlock3 block = (CellBlock3)AttachedTag;
		try
		{
			if (block.Data == null)
			{
				return;
			}
			// Bytes already waiting in the buffer are written first, then a new buffer of the same
			// size is allocated and length is reset to zero, so block records follow them in
			// order.
			if (length != 0)
			{
				sink.Write(buffer, length);
				length = 0;
				buffer = new byte[buffer.Length];
			}
			CellValueRecord valueRecord = new CellValueRecord(block.Data);
			// Column is cast to ushort and columnIndex to byte, so larger values are truncated.
			valueRecord.WriteCellValue((ushort)Column, (byte)columnIndex, (ushort)formatIndex, block.Value, HasSharedFormula(), Book.Book().Core().Context().CalcFlags, Book.Book().Core().Context().Use1904());
			valueRecord.WriteTo(sink);
			// A shared part produces a bool/error record when IsErrorKind is true and a blank
			// record otherwise. Without one, a control header is written if present.
			if (block.SharedPart() != null)
			{
				if (block.SharedPart().IsErrorKind())
				{
					BoolErrorRecord errorRecord = new BoolErrorRecord();
					errorRecord.SetSource(block.SharedPart());
					errorRecord.WriteTo(sink);
				}
				else
				{
					BlankRecord blankRecord = new BlankRecord();
					blankRecord.SetSource(block.SharedPart());
					blankRecord.WriteTo(sink);
				}
			}
			else if (block.ControlHeader() != null)
			{
				ControlHeaderWriter header = new ControlHeaderWriter(block.ControlHeader());
				header.WriteTo(sink);
			}
			object value = block.Value;
			if (value == null)
			{
				return;
			}
			// The trailing text packet is written only for string values that IsKnownKey rejects,
			// or for a CellReference3's Text.
			string text = null;
			if (value is string)
			{
				text = (string)value;
				if (CodeConverter.IsKnownKey(text))
				{
					return;
				}
			}
			else if (value is CellReference3)
			{
				text = ((CellReference3)value).Text;
			}
			if (text == null)
			{
				return;
			}
			TextPacket2 packet = new TextPacket2(text);
			packet.WriteTo(sink);
		}
		catch (OutOfMemoryException)
		{
			throw;
		}
		catch (Exception)
		{
			throw new FormulaException(ErrorCode3.WriteFailed, string.Concat(new string[]
			{
				RecordTableEnumerator.GetString("", 19),
				block.Name,
				RecordTableEnumerator.GetString("", 19),
				Book.Owner().GetName(),
				RecordTableEnumerator.GetString("", 19),
				FormatPosition()
			}));
		}
	}

	public int GetColumn()
	{
		return Column;
	}

	internal void SetColumn(ushort column)
	{
		Column = column;
	}

	public int GetColumnIndex()
	{
		return columnIndex;
	}

	/// <summary>
	/// Copies the source, then, for a block whose columnIndex differs, clears the block Name and
	/// rewrites Data by the difference: source 2 and target 5 give an offset of 3.
	/// </summary>
	internal void CopyWithColumnOffset(Cell4 source)
	{
		CopyFrom(source);
		if (!source.HasCellValue())
		{
			return;
		}
		if (source.HasSharedFormula())
		{
			ApplyText(source.DisplayText2());
		}
		if (source.columnIndex == columnIndex)
		{
			return;
		}
		CellBlock3 block = (CellBlock3)AttachedTag;
		block.Name = null;
		BinaryCodecHelper.WriteBlock(Book.Book(), 0, 0, 0, (int)columnIndex, columnIndex - source.columnIndex, (int)source.columnIndex, block.Data, -1, -1);
	}

	/// <summary>
	/// Same as the column copy, but the offset is taken from Column.
	/// </summary>
	internal void CopyWithRowOffset(Cell4 source)
	{
		CopyFrom(source);
		if (!source.HasCellValue())
		{
			return;
		}
		if (source.HasSharedFormula())
		{
			ApplyText(source.DisplayText2());
		}
		if (source.Column == Column)
		{
			return;
		}
		CellBlock3 block = (CellBlock3)AttachedTag;
		block.Name = null;
		BinaryCodecHelper.WriteBlock(Book.Book(), Column, Column - source.Column, source.Column, 0, 0, 0, block.Data, -1, -1);
	}

	internal void ShiftColumns(int start, int count, Worksheet2 sheet, bool moveCell)
	{
		int oldIndex = columnIndex;
		// Only with moveCell, and only at or after start, the index moves by count: with start 4
		// and count 2, index 6 becomes 8 and index 3 stays.
		if (moveCell && columnIndex >= start)
		{
			columnIndex = (short)(columnIndex + count);
		}
		int newIndex = columnIndex;
		if (!HasCellValue())
		{
			return;
		}
		CellBlock3 block = (CellBlock3)AttachedTag;
		block.Name = null;
		// The shared part and the block Data both receive the old and new index to adjust their
		// references.
		if (block.SharedPart() != null)
		{
			block.SharedPart().Shift(sheet, moveCell, oldIndex, newIndex, count, start);
		}
		BinaryCodecHelper.WriteSessionPlain(sheet, moveCell, start, count, oldIndex, newIndex, -1, -1, block.Data);
	}
}
