/*
 * Keeps one cell's row, column, owning sheet and a single Payload object, and turns values of many
 * kinds into the Payload form stored for that cell. Each public setter reaches Unlink before
 * storing, so the old payload is passed to the formula-dependency or string handlers first.
 * SetObjectValue dispatches on the runtime type code to the typed setters, and SetParsedValue may
 * resolve text through a lookup before falling back to plain text. WriteTo, the two merge methods
 * and ShiftCells work on formula payloads held as CellData, handing their stored bytes to
 * CellWriter when a cell moves.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal partial class CellRecord3
{
	/// <summary>
	/// Starts at -1 and is put back to -1, together with Payload, whenever SetColumnIndex changes
	/// the column.
	/// </summary>
	internal int FoundIndex = -1;

	internal CellRecord3(int rowIndex, short columnIndex, Worksheet2 sheet)
	{
		row = rowIndex;
		column = columnIndex;
		workbook = sheet;
		// A column past the value reported by sheet.afpg() is passed to sheet.afos before the cell
		// is used.
		if (columnIndex > sheet.afpg())
		{
			sheet.afos(columnIndex);
		}
	}

	/// <summary>
	/// Row and column keep their default values here; only the owning sheet is set.
	/// </summary>
	internal CellRecord3(Worksheet2 sheet)
	{
		workbook = sheet;
	}

	/// <summary>
	/// Unlike the public setters, this drops Payload without calling Unlink, so no dependent or
	/// string handler is told about the old value.
	/// </summary>
	internal virtual void SetColumnIndex(int columnIndex)
	{
		Payload = null;
		FoundIndex = -1;
		column = (short)columnIndex;
	}

	public void SetBoolValue(bool value)
	{
		Unlink();
		Payload = (value ? ValueConstants.man : ValueConstants.mao);
	}

	public void SetIntValue(int value)
	{
		Unlink();
		// Zero is stored as the shared ValueConstants.map instead of a boxed 0; SetIntValue(5)
		// stores a boxed 5.
		Payload = ((value != 0) ? ((object)value) : ((object)ValueConstants.map));
	}

	public void SetDoubleValue(double value)
	{
		Unlink();
		// NaN and both infinities are stored as spr5080.xtd rather than as a number.
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			Payload = spr5080.xtd;
			return;
		}
		Payload = ((value != 0.0) ? ((object)value) : ((object)ValueConstants.maq));
	}

	/// <summary>
	/// Stores without calling Unlink and without the NaN or infinity check, so callers must have
	/// released the old payload already.
	/// </summary>
	internal void SetNumberValue(double value)
	{
		Payload = ((value != 0.0) ? ((object)value) : ((object)ValueConstants.maq));
	}

	[SpecialName]
	internal bool IsBlank()
	{
		if (Payload == null)
		{
			return true;
		}
		// Any payload that is not string-kind counts as filled; a string payload counts as blank
		// only when its text is empty.
		if (tqa() != CalcMode.String)
		{
			return false;
		}
		return Text() == "";
	}

	internal void Unlink()
	{
		// With the srs().aelz flag off, only formula dependents or string payloads are released;
		// with it on, the aema and aemb trackers are also updated.
		if (!workbook.afpy().srs().aelz)
		{
			if (Payload == null)
			{
				return;
			}
			switch (tqa())
			{
			case CalcMode.Formula:
				RefreshDependents();
				break;
			case CalcMode.String:
				workbook.afpy().spf.arqv(Payload, this);
				break;
			}
			Payload = null;
			return;
		}
		if (tpw())
		{
			RefreshDependents();
			workbook.afpy().srs().aema.aabt(this);
			tpk((byte)0);
			if (workbook.afpy().srs().aemb != null)
			{
				workbook.afpy().srs().aemb.wry(this);
			}
			// The formula bytes go to CellWriter.ansm with -1, -1 while the payload is still in
			// place; Payload is cleared only afterwards.
			CellData data = (CellData)Payload;
			byte[] formulaBytes = data.aezj;
			CellWriter.ansm(formulaBytes, -1, -1, this);
			workbook.afpy().srs().aemb.wry(this);
			Payload = null;
			return;
		}
		if (tpz() == ValueKind6.String)
		{
			workbook.afpy().spf.arqv(Payload, this);
		}
		Payload = null;
		if (workbook.afpy().srs().aemb != null)
		{
			workbook.afpy().srs().aemb.wry(this);
		}
		// Cells returned by GetEnumerator2 and every range dependent are passed to aema.aabt and
		// have tpk(0) applied.
		IEnumerator enumerator = GetEnumerator2();
		if (enumerator != null)
		{
			while (enumerator.MoveNext())
			{
				CellRecord3 cell = (CellRecord3)enumerator.Current;
				workbook.afpy().srs().aema.aabt(cell);
				cell.tpk((byte)0);
			}
		}
		if (GetRangeDependents().Count <= 0)
		{
			return;
		}
		foreach (CellRecord3 dependent in GetRangeDependents())
		{
			workbook.afpy().srs().aema.aabt(dependent);
			dependent.tpk((byte)0);
		}
	}

	public void SetParsedValue(string text, bool parse, bool applyFormat)
	{
		LookupResult lookupResult = null;
		Unlink();
		// Null or empty text, parse set to false, or a failed lookup all fall through to
		// SetStringValue; for null text that leaves the cell empty.
		if (text != null && text != "")
		{
			if (parse)
			{
				lookupResult = ValueResolver.FindEntryInContext(text, workbook.afpy().srs().aems());
			}
			if (lookupResult != null)
			{
				SetObjectValue(lookupResult.ankb());
				if (applyFormat)
				{
					// The lookup's format from ankc is applied to a cloned style, which is then
					// written back.
					CellStyle3 style = CloneLoaded();
					style.anvx(lookupResult.ankc());
					WriteRecord(style);
				}
				return;
			}
		}
		SetStringValue(text);
	}

	public void SetTextValue(string text, bool parse)
	{
		this.SetParsedValue(text, parse, false);
	}

	public virtual void SetStringValue(string text)
	{
		Unlink();
		if (text == null)
		{
			return;
		}
		// A leading apostrophe is dropped and sets the anxb flag on the style; "'123" is stored as
		// the text "123".
		if (text.Length > 0 && text[0] == '\'')
		{
			CellStyle3 style = CloneLoaded();
			style.anxb(true);
			text = text.Substring(1);
			AttachRecord(style);
		}
		StoreText(text);
	}

	internal void StoreText(string text)
	{
		// Text that ErrorFactory.xmd recognizes is kept directly in Payload, skipping the length
		// check and spf.arqv.
		bool isError = ErrorFactory.xmd(text);
		if (isError)
		{
			Payload = text;
			return;
		}
		// When the parser's yva() is true, text longer than 32767 characters throws StringTooLong.
		if (Book().lfm().aems().yva() && text.Length > 32767)
		{
			throw new FormulaException(ErrorCode2.StringTooLong, tqc() + qiq);
		}
		workbook.afpy().spf.arqv(text, this);
	}

	public void SetDateValue(DateTime value)
	{
		Unlink();
		double num = DateConverter.atxy(value, workbook.afpy().srs().aems().yuf());
		// A negative serial number is stored as text, formatted by the style when anxg() is true,
		// else by DateTime.ToString.
		if (num < 0.0)
		{
			CellStyle3 style = tqq();
			string text = null;
			if (style.anxg())
			{
				text = FormatValue(style, value);
			}
			else
			{
				text = value.ToString();
			}
			SetStringValue(text);
			return;
		}
		SetDoubleValue(num);
	}

	private static string FormatValue(CellStyle3 style, object value)
	{
		ExpressionParser parser = style.anvu().srs().aems();
		bool ysk = parser.ysk;
		return StringSplitter.adcw(style.anwu(), style.anww(), value, parser.yuf(), parser.yvn(), parser.yvo(), ysk);
	}

	[SpecialName]
	public DateTime GetDateValue()
	{
		if (Payload == null)
		{
			throw new FormulaException(ErrorCode2.TypeMismatch, qiq + tqc());
		}
		object obj = Payload;
		// For a formula payload, its cached result aezl is what gets converted; a missing result
		// is a type mismatch.
		if (obj is CellData)
		{
			obj = ((CellData)Payload).aezl;
			if (obj == null)
			{
				throw new FormulaException(ErrorCode2.TypeMismatch, qiq + tqc());
			}
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Int32:
			return DateConverter.atxy((double)(int)obj, workbook.afpy().srs().aems().yuf());
		case TypeCode.Double:
			return DateConverter.atxy((double)obj, workbook.afpy().srs().aems().yuf());
		case TypeCode.DateTime:
			return (DateTime)obj;
		default:
			throw new FormulaException(ErrorCode2.TypeMismatch, qiq + tqc());
		}
	}

	public void SetObjectValue(object value)
	{
		Unlink();
		if (value == null)
		{
			return;
		}
		long num;
		char c;
		Type type = value.GetType();
		TypeCode typeCode = Type.GetTypeCode(type);
		switch (typeCode)
		{
		case TypeCode.Empty:
		case TypeCode.DBNull:
			// DBNull leaves the cell empty; the payload was already cleared by the Unlink above.
			Unlink();
			break;
		case TypeCode.Boolean:
			SetBoolValue(ValueConverter.jty(value));
			break;
		case TypeCode.Char:
			c = (char)value;
			SetStringValue(c.ToString());
			break;
		case TypeCode.SByte:
			SetIntValue((int)(sbyte)value);
			break;
		case TypeCode.Byte:
			SetIntValue((int)(byte)value);
			break;
		case TypeCode.Int16:
			SetIntValue((int)(short)value);
			break;
		case TypeCode.UInt16:
			SetIntValue((int)(ushort)value);
			break;
		case TypeCode.Int32:
			SetIntValue(ValueConverter.jtw(value));
			break;
		case TypeCode.UInt32:
			// Integers within ±536870911 stay ints and larger magnitudes become doubles; a uint of
			// 536870911 stays int, while 536870912 is stored as a double.
			if ((long)(uint)value <= 536870911)
			{
				SetIntValue(ValueConverter.jty((uint)value));
			}
			else
			{
				SetDoubleValue((double)(uint)value);
			}
			break;
		case TypeCode.Int64:
			num = (long)value;
			if (num > 536870911 || num < -536870911)
			{
				SetDoubleValue((double)num);
			}
			else
			{
				SetIntValue((int)num);
			}
			break;
		case TypeCode.UInt64:
			if ((long)(ulong)value <= 536870911)
			{
				SetIntValue(ValueConverter.jty((ulong)value));
			}
			else
			{
				SetDoubleValue((double)(ulong)value);
			}
			break;
		case TypeCode.Single:
			SetDoubleValue((double)(float)value);
			break;
		case TypeCode.Double:
			SetDoubleValue(ValueConverter.jtv(value));
			break;
		case TypeCode.Decimal:
			SetDoubleValue(ValueConverter.jty((decimal)value));
			break;
		case TypeCode.DateTime:
			this.SetDateValue((DateTime)value);
			break;
		case TypeCode.String:
			SetStringValue((string)value);
			break;
		// Any other type is stored as the text from its ToString.
		default:
			SetStringValue(value.ToString());
			break;
		}
	}

	internal void WriteTo(ref byte[] buffer, ref int pending, int styleIndex, BinaryStreamWriter writer)
	{
		// Payload is cast to CellData, so this should only be called for formula cells.
		CellData cellData = (CellData)Payload;
		try
		{
			if (cellData.aezj == null)
			{
				return;
			}
			// Bytes already buffered are written first, and a fresh buffer of the same length
			// replaces the old one, so the formula records come after the earlier data.
			if (pending != 0)
			{
				writer.Write(buffer, pending);
				pending = 0;
				buffer = new byte[buffer.Length];
			}
			CellFormulaRecord formulaRecord = new CellFormulaRecord(cellData.aezj);
			formulaRecord.adwk((ushort)row, (byte)column, (ushort)styleIndex, cellData.aezl, IsLinked(), workbook.afpy().srs().aems().ysn, workbook.afpy().srs().aems().yuf());
			formulaRecord.__n5feceb66ffc86f38d952786c(writer);
			// Exactly one extra record follows the formula: a FunctionRecord or a TileDataPacket
			// depending on aezo().addo(), or a NameRecord when only aezq() is set.
			if (cellData.aezo() != null)
			{
				if (cellData.aezo().addo())
				{
					FunctionRecord functionRecord = new FunctionRecord();
					functionRecord.alxs(cellData.aezo());
					functionRecord.__n5feceb66ffc86f38d952786c(writer);
				}
				else
				{
					TileDataPacket tileDataPacket = new TileDataPacket();
					tileDataPacket.BuildTile(cellData.aezo());
					tileDataPacket.__n5feceb66ffc86f38d952786c(writer);
				}
			}
			else if (cellData.aezq() != null)
			{
				NameRecord nameRecord = new NameRecord(cellData.aezq());
				nameRecord.__n5feceb66ffc86f38d952786c(writer);
			}
			object obj = cellData.aezl;
			if (obj == null)
			{
				return;
			}
			string text = null;
			// A string result gets a StringTokenRecord unless ErrorFactory.xmc matches it; a
			// ListValue contributes its ajak text.
			if (obj is string)
			{
				text = (string)obj;
				if (ErrorFactory.xmc(text))
				{
					return;
				}
			}
			else if (obj is ListValue)
			{
				text = ((ListValue)obj).ajak;
			}
			if (text != null)
			{
				StringTokenRecord stringTokenRecord = new StringTokenRecord(text);
				stringTokenRecord.__n5feceb66ffc86f38d952786c(writer);
			}
		}
		catch (OutOfMemoryException ex)
		{
			throw ex;
		}
		catch (Exception)
		{
			// Any failure other than running out of memory is rethrown as WriteFailed, with the
			// formula's aezk and the cell's location text in the message.
			throw new FormulaException(ErrorCode2.WriteFailed, qiq + cellData.aezk + qiq + workbook.afor().lfv() + qiq + tqc());
		}
	}

	[SpecialName]
	public int RowIndex()
	{
		return row;
	}

	internal void SetRowIndex(ushort rowIndex)
	{
		row = rowIndex;
	}

	[SpecialName]
	public int ColumnIndex()
	{
		return column;
	}

	internal void MergeRowFrom(CellRecord3 source)
	{
		AssignValue(source);
		if (!source.tpw())
		{
			return;
		}
		if (source.IsLinked())
		{
			SetFormula(source.GetFormula());
		}
		// When the columns differ, the cached aezk is cleared and the bytes are moved by the
		// offset; a source in column 3 copied to column 5 passes an offset of 2.
		if (source.column == column)
		{
			return;
		}
		CellData cellData = (CellData)Payload;
		cellData.aezk = null;
		CellWriter.ansm(workbook.afpy(), 0, 0, 0, (int)column, column - source.column, (int)source.column, cellData.aezj, -1, -1);
	}

	internal void MergeColumnFrom(CellRecord3 source)
	{
		AssignValue(source);
		if (!source.tpw())
		{
			return;
		}
		if (source.IsLinked())
		{
			SetFormula(source.GetFormula());
		}
		// This matches MergeRowFrom, but the offset is taken from row - source.row.
		if (source.row == row)
		{
			return;
		}
		CellData cellData = (CellData)Payload;
		cellData.aezk = null;
		CellWriter.ansm(workbook.afpy(), row, row - source.row, source.row, 0, 0, 0, cellData.aezj, -1, -1);
	}

	internal void ShiftCells(int index, int count, Workbook4 book, bool inColumns)
	{
		int oldColumn = column;
		// Only columns at or past index move; with index 2 and count 3, column 4 becomes 7 and
		// column 1 stays put.
		if (inColumns && column >= index)
		{
			column = (short)(column + count);
		}
		int newColumn = column;
		// Non-formula cells stop here after the column update; formula cells also have aezk
		// cleared and their bytes and aezo data updated.
		if (!tpw())
		{
			return;
		}
		CellData cellData = (CellData)Payload;
		cellData.aezk = null;
		if (cellData.aezo() != null)
		{
			cellData.aezo().addm(book, inColumns, oldColumn, newColumn, count, index);
		}
		CellWriter.ansm(book, inColumns, index, count, oldColumn, newColumn, -1, -1, cellData.aezj);
	}
}
