internal partial class CellValue8 {
	/// <summary>
	/// Builds an expression tree for this cell's formula, or returns null. The stored bytes are
	/// parsed first. If that gives null, the bytes are re-read as a single marker byte followed by
	/// a range, and the cell at the range's start supplies the expression. Marker 1 reparses that
	/// cell's blob bytes with the same flag. Marker 2 builds a two-argument list from that cell's
	/// property set.
	/// </summary>
	private Expression ParseExpression(CellContext2 context, bool flag)
	{
		if (!HasFormula())
		{
			return null;
		}
		CellBinding cellBinding = (CellBinding)DataSource;
		ExpressionParser parser = new ExpressionParser(context);
		byte[] agah = cellBinding.agah;
		// The first parse reads the whole buffer: offset 0 and length -1, the same arguments the
		// fallback uses.
		Expression result = parser.tqa(agah, 0, -1, flag);
		if (result != null)
		{
			return result;
		}
		ByteReader reader = parser.tqa();
		reader.__n5feceb66ffc86f38d952786c(agah, 0, -1);
		// The fallback needs reader.aovo() to be true before the marker byte is read, and false
		// after the range is read. Otherwise the bytes are not a lone marker-plus-range form.
		if (!reader.aovo())
		{
			return null;
		}
		byte kind = agah[reader.aovm()];
		if (kind != 1 && kind != 2)
		{
			return null;
		}
		CellRange12 range = reader.__n5feceb66ffc86f38d952786c(context);
		if (reader.aovo())
		{
			return null;
		}
		// Only the range's top-left cell is consulted; the rest of the range is ignored.
		CellValue8 target = Workbook.agpy(range.StartRow(), range.StartColumn2());
		if (target == null)
		{
			return null;
		}
		if (kind == 1)
		{
			if (!target.HasFormula())
			{
				return null;
			}
			BlobBuffer blobBuffer = target.ucb();
			if (blobBuffer == null)
			{
				return null;
			}
			return parser.tqa(blobBuffer.aeej(), 0, -1, flag);
		}
		if (target.ucc() == null)
		{
			return null;
		}
		CellPropertySet properties = target.ucc();
		// The function name built here is the same one GetFormulaText compares against when it
		// decides to add braces.
		ParenthesizedList list = new ParenthesizedList(FunctionCache.Create(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)));
		// Each slot stays null when its property test fails, so the list can carry one or two null
		// arguments.
		Expression[] arguments = new Expression[2];
		if (properties.omz())
		{
			arguments[0] = new TextMatchValue(properties.one());
		}
		if (properties.ond())
		{
			arguments[1] = new TextMatchValue(properties.onb());
		}
		list.__n5feceb66ffc86f38d952786c(arguments);
		return list;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string DisplayText()
	{
		return GetFormulaText(new CellContext2(Workbook.agpp()));
	}

	internal string GetFormulaText(CellContext2 context)
	{
		// Attach runs before parsing so the parse uses the given context.
		Attach(context);
		Expression expression = ParseExpression(context, false);
		if (expression == null)
		{
			return null;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append('=');
		// Only a function list whose source name matches the one built in ParseExpression's
		// marker-2 path is wrapped in braces. For example, that path renders as "={...}", while an
		// ordinary parse renders as "=...".
		if (expression.Descriptor() == ValueKind.Function && MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9).Equals(((ParenthesizedList)expression).GetSource().Name()))
		{
			stringBuilder.Append('{');
			expression.AppendTo(stringBuilder, context);
			stringBuilder.Append('}');
		}
		else
		{
			expression.AppendTo(stringBuilder, context);
		}
		return stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Formula2()
	{
		if (!HasFormula())
		{
			return null;
		}
		Workbook.agqu().tcn().afnv();
		CellBinding cellBinding = (CellBinding)DataSource;
		// The text is generated lazily and cached in agai. A null or empty value both count as
		// unset, so an empty cached string is regenerated on every call.
		if (cellBinding.agai == null || cellBinding.agai == "")
		{
			cellBinding.agai = Workbook.agqu().tbt().aoyo(this);
		}
		return cellBinding.agai;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFormula(string formula)
	{
		// uah always runs, so null or empty text only skips the parse; it does not skip the
		// earlier step or the notification below.
		uah();
		if (formula != null && formula != "")
		{
			Workbook.agqu().tds().mcq(this, formula.Trim(), 0, true);
		}
		// Listeners in afmx are told about the change only while afmw is set.
		if (Workbook.agqu().tcn().afmw)
		{
			Workbook.agqu().tcn().afmx.aaxt(this);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string CachedText()
	{
		if (!HasFormula())
		{
			return null;
		}
		CellBinding cellBinding = (CellBinding)DataSource;
		// When bytes exist, the text is regenerated on every call and not cached. Unlike Formula2,
		// agai is returned only for cells that have no bytes.
		if (cellBinding.agah != null)
		{
			return Workbook.agqu().tbt().aoyo(this);
		}
		return cellBinding.agai;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Assign(string formula)
	{
		// When zry() is false, nothing is parsed; the text is stored with a leading "=" and no
		// bytes. The first branch calls Trim, so formula must not be null there.
		if (Workbook.agqu().tcn().afnp().zry())
		{
			Workbook.agqu().tds().mcq(this, formula.Trim(), 0, false);
			return;
		}
		CellBinding cellBinding = new CellBinding();
		cellBinding.agai = "=" + formula;
		DataSource = cellBinding;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string SerializedText()
	{
		if (!HasFormula())
		{
			return null;
		}
		Workbook.agqu().tcn().afnv();
		return StringSplitter.aynz(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSerializedText(string text)
	{
		// The incoming text is converted relative to this cell's row and column, then applied
		// through SetFormula, which includes its uah call and notification.
		string str = StringSplitter.ayny(text, row, column);
		SetFormula(str);
	}

	/// <summary>
	/// Same parse as SetFormula, but without the uah call or the listener notification.
	/// </summary>
	internal void ApplyFormula(string formula)
	{
		if (formula != null && formula != "")
		{
			Workbook.agqu().tds().mcq(this, formula.Trim(), 0, true);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsDefault()
	{
		if (!HasFormula())
		{
			return false;
		}
		Workbook.agqu().tcn().afnv();
		byte[] array = GetRawBytes();
		// When mcq(1, ...) is true, the bytes refer to another cell by row and column, and the
		// check runs on that cell's blob. The method returns false if that cell does not exist.
		if (Workbook.agqu().tds().mcq(1, array))
		{
			Workbook.agqu().tds().mcq(array, out var rowIndex, out var columnIndex);
			CellValue8 cellValue = Workbook.agpy(rowIndex, columnIndex);
			if (cellValue == null)
			{
				return false;
			}
			BlobBuffer blobBuffer = cellValue.ucb();
			byte[] data = blobBuffer.aeej();
			return MessageRouter.HasTrailingMarker(data, -1, -1, Workbook.agqu());
		}
		return MessageRouter.HasTrailingMarker(array, -1, -1, Workbook.agqu());
	}

	internal RecordSink2 CreateReader()
	{
		if (HasFormula())
		{
			Workbook.agqu().tcn().afnv();
			byte[] array = GetRawBytes();
			RecordSink2 recordSink = new RecordSink2();
			// The decoded records are collected into a new sink, which the caller receives; a cell
			// without a formula yields null.
			MessageRouter.ProcessFrameOptions(array, -1, -1, row, column, Workbook.agqu(), Workbook, recordSink, false, null, Workbook.agpp().lns());
			return recordSink;
		}
		return null;
	}

	public CellValue8[] GetDependents(bool flag)
	{
		return Workbook.CollectItems(flag, row, column);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetRawBytes()
	{
		if (!HasFormula())
		{
			return null;
		}
		return ((CellBinding)DataSource).agah;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Assign(byte[] data)
	{
		if (!HasFormula())
		{
			DataSource = new CellBinding();
		}
		CellBinding cellBinding = (CellBinding)DataSource;
		// Clearing agai forces Formula2 to rebuild the text from the new bytes. A cell without a
		// formula first receives a fresh binding.
		cellBinding.agai = null;
		cellBinding.agah = data;
	}

	internal void SetFormulaBytes(byte[] data)
	{
		if (data == null)
		{
			return;
		}
		// Repacks a 5-tagged record whose byte 4 is 1 or 2 into a 7-tagged, 15-byte form. Bytes
		// 5–8 keep their place and bytes 13–14 move to 9–10. The input must therefore be at least
		// 15 bytes long; other data is stored unchanged.
		if (data[0] == 5 && (data[4] == 2 || data[4] == 1))
		{
			byte[] array = new byte[15];
			array[0] = 7;
			array[4] = data[4];
			System.Array.Copy(data, 5, array, 5, 4);
			System.Array.Copy(data, 13, array, 9, 2);
			Assign(array);
		}
		else
		{
			Assign(data);
		}
	}

	public int ComputeHash()
	{
		CellStyle5 style = ube();
		// Despite the method name, the value is the measured width of the formatted text under the
		// style's apck() value.
		return SpreadsheetTextHelpers.MeasureCellTextWidth(FormatText(), style.apck());
	}

	internal byte[] BuildRecordBytes()
	{
		byte[] array = GetRawBytes();
		if (array == null)
		{
			return null;
		}
		// Reverses SetFormulaBytes for referencing bytes. The result is a 17-byte record tagged 5,
		// with byte 4 set to 1 and byte 9 set to 4. Bytes 5–8 are kept, and bytes 9–10 are moved
		// to 13–14. For example, a 15-byte form with bytes 9–10 = {a,b} ends with {a,b} at 13–14.
		if (Workbook.agqu().tds().mcq(1, array))
		{
			byte[] array2 = new byte[17];
			array2[0] = 5;
			array2[4] = 1;
			System.Array.Copy(array, 5, array2, 5, 4);
			array2[9] = 4;
			System.Array.Copy(array, 9, array2, 13, 2);
			return array2;
		}
		return array;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsShared()
	{
		if (HasFormula())
		{
			return ((CellBinding)DataSource).agar();
		}
		return false;
	}

	internal CellRange4 GetFormat()
	{
		if (!HasSpan())
		{
			return default(CellRange4);
		}
		CellBinding cellBinding = (CellBinding)DataSource;
		// A cell without its own blob is a member cell: its bytes give the row and column of the
		// cell that holds the blob, and the range is read from there.
		if (cellBinding.agam() == null)
		{
			byte[] array = cellBinding.agah;
			Workbook.agqu().tds().mcq(array, out var rowIndex, out var columnIndex);
			cellBinding = (CellBinding)Workbook.agqe(rowIndex, columnIndex, false).DataSource;
		}
		return cellBinding.agam().aeeg();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsMerged()
	{
		if (HasFormula())
		{
			return ((CellBinding)DataSource).agas();
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasSpan()
	{
		if (HasFormula())
		{
			return ((CellBinding)DataSource).agaq();
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsVisible()
	{
		if (HasFormula())
		{
			return ((CellBinding)DataSource).agap(Workbook);
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ShouldRecalculate()
	{
		if (HasFormula())
		{
			return ((CellBinding)DataSource).agan(Workbook);
		}
		return false;
	}

	internal CellValue8 GetNeighbor()
	{
		// No formula check is made here, so this relies on the raw bytes decoding to a row and
		// column.
		Workbook.agqu().tds().mcq(GetRawBytes(), out var rowIndex, out var columnIndex);
		return Workbook.agqe(rowIndex, columnIndex, false);
	}

	internal void Refresh()
	{
		if (!HasFormula())
		{
			return;
		}
		CellBinding cellBinding = (CellBinding)DataSource;
		byte[] agah = cellBinding.agah;
		// Only cells whose bytes refer to another cell go further. That other cell's bytes are
		// replaced when it has a blob and aeeh() is false.
		if (!Workbook.agqu().tds().mcq(1, agah))
		{
			return;
		}
		Workbook.agqu().tds().mcq(agah, out var rowIndex, out var columnIndex);
		CellValue8 cellValue = Workbook.agpy(rowIndex, columnIndex);
		if (cellValue == null || !cellValue.HasFormula())
		{
			return;
		}
		cellBinding = (CellBinding)cellValue.DataSource;
		if (cellBinding.agam() != null && !cellBinding.agam().aeeh())
		{
			cellValue.ReplaceBytes();
		}
	}

	internal void SetArrayFormula(string formula, int rowCount, int columnCount)
	{
		// Both counts must be at least 1; for example, 0 rows would give an empty rectangle, so
		// the call throws instead.
		if (rowCount <= 0 || columnCount <= 0)
		{
			throw new System.ArgumentOutOfRangeException();
		}
		// Checks the bottom-right cell. For example, with row 2, column 3 and a 2×2 size, it
		// checks (3,4).
		NameValidator2.bbjd(row + rowCount - 1, column + columnCount - 1);
		uah();
		string text = formula.Trim();
		Workbook.agqu().tds().mcr(this, text, rowCount, columnCount);
		byte[] agah = ((CellBinding)DataSource).agah;
		((CellBinding)DataSource).agan(true);
		// Every other cell in the rectangle receives the same text and its own copy of the
		// master's bytes, so no two cells share one array. Each copy is flagged with agan(true),
		// as the master is, and listeners are notified per cell.
		for (int i = row; i < row + rowCount; i++)
		{
			for (int j = column; j < column + columnCount; j++)
			{
				if (i != row || j != column)
				{
					CellValue8 cellValue = Workbook.agqe(i, j, false);
					cellValue.uah();
					byte[] array = new byte[agah.Length];
					System.Array.Copy(agah, array, agah.Length);
					cellValue.DataSource = new CellBinding(text, array, null);
					((CellBinding)cellValue.DataSource).agan(true);
					if (cellValue.Workbook.agqu().tcn().afmw)
					{
						cellValue.Workbook.agqu().tcn().afmx.aaxt(cellValue);
					}
				}
			}
		}
	}

	internal void CreateDataTable(int rowCount, int columnCount, bool hasRowInput, bool reserved, string firstInput, string secondInput, bool firstOption, bool secondOption)
	{
		uah();
		// The master gets bytes from amit(2, row, column) and a property set whose range spans
		// row..row+rowCount-1 by column..column+columnCount-1.
		byte[] array = Workbook.agqu().tds().mcp().amit(2, row, column);
		CellBinding cellBinding = new CellBinding(null, array, null);
		DataSource = cellBinding;
		CellPropertySet properties = new CellPropertySet();
		CellRange4 range = default(CellRange4);
		range.aedv = row;
		range.aedw = row + rowCount - 1;
		range.aedx = column;
		range.aedy = column + columnCount - 1;
		properties.omq = range;
		cellBinding.agan(properties);
		properties.onb(firstOption);
		properties.omx(secondOption);
		// With row input, both inputs are stored and omy is true. Otherwise only firstInput is
		// stored through omx, and ond is set according to the property set's current ond() value.
		if (hasRowInput)
		{
			properties.omy(true);
			properties.ond(firstInput);
			properties.omx(secondInput);
		}
		else if (!properties.ond())
		{
			properties.omy(false);
			properties.ond(true);
			properties.omx(firstInput);
		}
		else
		{
			properties.omy(false);
			properties.ond(false);
			properties.omx(firstInput);
		}
		// Member cells get copies of the master's bytes with null text and, unlike
		// SetArrayFormula, no agan(true) flag.
		for (int i = row; i < row + rowCount; i++)
		{
			for (int j = column; j < column + columnCount; j++)
			{
				if (i != row || j != column)
				{
					CellValue8 cellValue = Workbook.agqe(i, j, false);
					cellValue.uah();
					byte[] array2 = new byte[array.Length];
					System.Array.Copy(array, array2, array.Length);
					cellValue.DataSource = new CellBinding(null, array2, null);
					if (cellValue.Workbook.agqu().tcn().afmw)
					{
						cellValue.Workbook.agqu().tcn().afmx.aaxt(cellValue);
					}
				}
			}
		}
	}

	public void ExpandDataTable(bool resetBindings)
	{
		if (!HasSpan())
		{
			return;
		}
		BlobBuffer blobBuffer = null;
		CellBinding cellBinding = (CellBinding)DataSource;
		// As in GetFormat, a member cell follows its bytes to the cell holding the blob before the
		// range is read.
		if (cellBinding.agam() == null)
		{
			byte[] agah = cellBinding.agah;
			Workbook.agqu().tds().mcq(agah, out var rowIndex, out var columnIndex);
			CellValue8 master = Workbook.agqe(rowIndex, columnIndex, false);
			cellBinding = (CellBinding)master.DataSource;
		}
		blobBuffer = cellBinding.agam();
		if (blobBuffer == null)
		{
			return;
		}
		CellRange4 range = blobBuffer.aeeg();
		// Both bounds are inclusive. Rows that wch returns as null are skipped, as are cells
		// without a formula.
		for (int i = range.aedv; i <= range.aedw; i++)
		{
			CellInfo4 rowInfo = Workbook.agpo().wch(i, true, true);
			if (rowInfo == null)
			{
				continue;
			}
			for (int j = range.aedx; j <= range.aedy; j++)
			{
				CellValue8 cellValue = rowInfo.akcn(j, true, true);
				if (cellValue == null || !cellValue.HasFormula())
				{
					continue;
				}
				if (resetBindings)
				{
					// Each cell drops its blob link and flag and takes the master blob's bytes.
					// This reuses the cellBinding variable, so the master binding is no longer
					// referenced after the first cell.
					cellBinding = (CellBinding)cellValue.DataSource;
					cellBinding.agan((BlobBuffer)null);
					cellBinding.agan(false);
					cellBinding.agah = blobBuffer.aeej();
				}
				else
				{
					// Without resetting, each cell is re-assigned from its own ReadValue() result.
					cellValue.Assign(cellValue.ReadValue());
				}
			}
		}
	}
}
