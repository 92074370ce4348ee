/*
 * Reads and writes a cell's formula record, a CellRecord7 kept in CellValue that holds a byte
 * array and a text string. Text setters hand trimmed strings to the book's parsing service.
 * Byte-level members read, replace or convert the array between a 15-byte and a 17-byte layout.
 * LoadRecord and related members treat some byte arrays as a reference to an anchor cell and read
 * the anchor's data instead. SetRangeValue and InitializeRange fill the top-left cell first, then
 * give every other cell of the rectangle its own copy of those bytes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell3
{
	/// <summary>
	/// First tries a direct parse of the whole byte array. Only when that yields null does it
	/// re-read the bytes as tokens, looking for exactly one range token whose lead byte is 1 or 2.
	/// A missing token, a trailing token, or a missing anchor or anchor data gives null.
	/// </summary>
	private CellValue6 LoadRecord(EvalContext context, bool strict)
	{
		if (!HasCellRecord())
		{
			return null;
		}
		CellRecord7 record = (CellRecord7)CellValue;
		FormulaParser3 parser = new FormulaParser3(context);
		byte[] data = record.aezg;
		CellValue6 result = parser.tfh(data, 0, -1, strict);
		if (result != null)
		{
			return result;
		}
		spr2228 tokens = parser.tfh();
		tokens.Read(data, 0, -1);
		if (!tokens.anpo())
		{
			return null;
		}
		// The byte at the token position picks the branch. Any value other than 1 or 2 ends with
		// null.
		byte kind = data[tokens.anpm()];
		if (kind != 1 && kind != 2)
		{
			return null;
		}
		DocumentRange range = tokens.Read(context);
		// A token left after the range means the formula is more than a single reference, so it is
		// rejected.
		if (tokens.anpo())
		{
			return null;
		}
		Cell3 anchor = Book.afoi(range.StartLine(), range.StartColumn());
		if (anchor == null)
		{
			return null;
		}
		// For kind 1, the anchor's block body bytes are parsed with the same strictness flag.
		if (kind == 1)
		{
			if (!anchor.HasCellRecord())
			{
				return null;
			}
			BlockBody body = anchor.Items();
			if (body == null)
			{
				return null;
			}
			return parser.tfh(body.addm(), 0, -1, strict);
		}
		// For kind 2, a two-slot array node is built. Each slot stays null when the matching flag
		// on the anchor's extra info is false.
		if (anchor.Extra() == null)
		{
			return null;
		}
		ExtraInfo extra = anchor.Extra();
		ArrayAccessNode node = new ArrayAccessNode(CachedItem.Create(RecordTableEnumerator.b("", 13)));
		CellValue6[] items = new CellValue6[2];
		if (extra.odr())
		{
			items[0] = new TextValue(extra.odw());
		}
		if (extra.odv())
		{
			items[1] = new TextValue(extra.odt());
		}
		node.SetItems(items);
		return node;
	}

	[SpecialName]
	internal string FormulaText()
	{
		return BuildFormula(new EvalContext(Book.afoo()));
	}

	/// <summary>
	/// Attaches the context before loading and returns null when nothing loads. Otherwise the
	/// output starts with '='. An array node whose source name matches the fixed constant is
	/// wrapped in braces.
	/// </summary>
	internal string BuildFormula(EvalContext context)
	{
		Attach(context);
		CellValue6 value = LoadRecord(context, false);
		if (value == null)
		{
			return null;
		}
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('=');
		if (value.Kind() == NodeKind3.Array && RecordTableEnumerator.b("", 7).Equals(((ArrayAccessNode)value).Source().Name()))
		{
			stringBuilder.Append('{');
			value.AppendTo(stringBuilder, context);
			stringBuilder.Append('}');
		}
		else
		{
			value.AppendTo(stringBuilder, context);
		}
		return stringBuilder.ToString();
	}

	[SpecialName]
	public string GetText()
	{
		if (HasCellRecord())
		{
			// When the stored text is null or empty, text is generated from the cell and cached in
			// the record, so later calls return it without regenerating.
			Book.afpv().srt().aemw();
			CellRecord7 record = (CellRecord7)CellValue;
			if (record.aezh == null || record.aezh == "")
			{
				record.aezh = Book.afpv().sqy().ansp(this);
			}
			return record.aezh;
		}
		return null;
	}

	[SpecialName]
	public void SetText(string value)
	{
		// Commit runs before the empty check, so null or empty input still passes through Commit
		// but is never parsed.
		Commit();
		if (value != null && value != "")
		{
			Book.afpv().ssv().lup(this, value.Trim(), (byte)0, true);
		}
		// When the aelw flag is set, the changed cell is passed to aelx.aabq.
		if (Book.afpv().srt().aelw)
		{
			Book.afpv().srt().aelx.aabq(this);
		}
	}

	[SpecialName]
	internal string GetDisplayText()
	{
		// Unlike GetText, this regenerates text on every call while bytes exist and never caches
		// it. The stored text is returned only when the bytes are null.
		if (HasCellRecord())
		{
			CellRecord7 record = (CellRecord7)CellValue;
			if (record.aezg != null)
			{
				return Book.afpv().sqy().ansp(this);
			}
			return record.aezh;
		}
		return null;
	}

	[SpecialName]
	internal void StoreValue(string value)
	{
		// When the check passes, the trimmed value is parsed with the last flag false. Otherwise a
		// fresh record replaces any bytes and holds only text with '=' prepended, so "A1+1"
		// becomes "=A1+1".
		if (Book.afpv().srt().aemp().yvz())
		{
			Book.afpv().ssv().lup(this, value.Trim(), (byte)0, false);
		}
		else
		{
			CellValue = new CellRecord7
			{
				aezh = "=" + value
			};
		}
	}

	[SpecialName]
	public string GetLiteral()
	{
		if (HasCellRecord())
		{
			Book.afpv().srt().aemw();
			return spr3379.axex(this);
		}
		return null;
	}

	[SpecialName]
	public void SetFormattedText(string value)
	{
		// Converts using this cell's Row and Column, then goes through SetText, so Commit and the
		// change notification both apply.
		string formula = spr3379.axew(value, Row, Column);
		SetText(formula);
	}

	/// <summary>
	/// Same parse call as SetText, but with no Commit and no change notification.
	/// </summary>
	internal void SetValue(string value)
	{
		if (value != null && value != "")
		{
			Book.afpv().ssv().lup(this, value.Trim(), (byte)0, true);
		}
	}

	[SpecialName]
	public bool HasStoredBytes()
	{
		if (!HasCellRecord())
		{
			return false;
		}
		Book.afpv().srt().aemw();
		byte[] array = GetRawBytes();
		// When this check passes, the bytes are read as anchor coordinates, and the anchor's body
		// bytes are tested instead of the cell's own.
		if (Book.afpv().ssv().lup(1, array))
		{
			int row = 0;
			int column = 0;
			Book.afpv().ssv().lup(array, out row, out column);
			Cell3 anchor = Book.afoi(row, column);
			if (anchor == null)
			{
				return false;
			}
			BlockBody body = anchor.Items();
			byte[] bodyBytes = body.addm();
			return CellRecordWriter.ansk(bodyBytes, -1, -1, Book.afpv());
		}
		return CellRecordWriter.ansk(array, -1, -1, Book.afpv());
	}

	internal EntrySink BuildRecord()
	{
		if (!HasCellRecord())
		{
			return null;
		}
		Book.afpv().srt().aemw();
		byte[] array = GetRawBytes();
		EntrySink sink = new EntrySink();
		// Writes into a new sink, passing this cell's Row and Column along with the raw bytes.
		CellRecordWriter.ansh(array, -1, -1, Row, Column, Book.afpv(), Book, sink, false, null, Book.afoo().lft());
		return sink;
	}

	public Cell3[] SplitAreas(bool value)
	{
		return Book.afpb(value, Row, Column);
	}

	[SpecialName]
	internal byte[] GetRawBytes()
	{
		if (HasCellRecord())
		{
			return ((CellRecord7)CellValue).aezg;
		}
		return null;
	}

	[SpecialName]
	internal void SetRawBytes(byte[] value)
	{
		// Creates a record if none exists and clears the cached text, so GetText regenerates it
		// from the new bytes.
		if (!HasCellRecord())
		{
			CellValue = new CellRecord7();
		}
		((CellRecord7)CellValue).aezh = null;
		((CellRecord7)CellValue).aezg = value;
	}

	internal void ApplyBinaryHeader(byte[] value)
	{
		if (value == null)
		{
			return;
		}
		// An array with lead byte 5 and kind 1 or 2 is rebuilt as 15 bytes with lead byte 7. Bytes
		// 5..8 are copied in place, bytes 13..14 move to 9..10, and the remaining bytes stay zero.
		// Any other array is stored unchanged.
		if (value[0] == 5 && (value[4] == 1 || value[4] == 2))
		{
			byte[] array = new byte[15];
			array[0] = 7;
			array[4] = value[4];
			Array.Copy(value, 5, array, 5, 4);
			Array.Copy(value, 13, array, 9, 2);
			SetRawBytes(array);
		}
		else
		{
			SetRawBytes(value);
		}
	}

	public int ComputeChecksum()
	{
		CellFormat7 format = CreateRecord();
		return BinaryReaderHelper.alwy(FormatValue(), format.anwi());
	}

	internal byte[] BuildBinaryRecord()
	{
		byte[] array = GetRawBytes();
		if (array == null)
		{
			return null;
		}
		// Arrays that fail the check are returned as they are. Otherwise the inverse layout is
		// built: bytes 5..8 kept, bytes 9..10 moved to 13..14, byte 4 set to 1 and byte 9 set to
		// 4.
		if (!Book.afpv().ssv().lup(1, array))
		{
			return array;
		}
		byte[] array2 = new byte[17];
		array2[0] = 5;
		array2[4] = 1;
		Array.Copy(array, 5, array2, 5, 4);
		array2[9] = 4;
		Array.Copy(array, 9, array2, 13, 2);
		return array2;
	}

	[SpecialName]
	internal bool IsLocked()
	{
		if (HasCellRecord())
		{
			return ((CellRecord7)CellValue).aezq();
		}
		return false;
	}

	internal CellRange4 GetStyleInfo()
	{
		// Returns default when IsDirty is false. When the record has no aezl object of its own,
		// the bytes are read as anchor coordinates and the anchor's object is used.
		if (IsDirty())
		{
			CellRecord7 record = (CellRecord7)CellValue;
			if (record.aezl() != null)
			{
				return record.aezl().addk();
			}
			byte[] data = record.aezg;
			int row;
			int column;
			Book.afpv().ssv().lup(data, out row, out column);
			Cell3 anchor = Book.afoi(row, column, false);
			record = (CellRecord7)anchor.CellValue;
			return record.aezl().addk();
		}
		return default(CellRange4);
	}

	[SpecialName]
	internal bool IsReadOnly()
	{
		if (HasCellRecord())
		{
			return ((CellRecord7)CellValue).aezr();
		}
		return false;
	}

	[SpecialName]
	internal bool IsDirty()
	{
		if (HasCellRecord())
		{
			return ((CellRecord7)CellValue).aezm();
		}
		return false;
	}

	[SpecialName]
	internal bool IsValid()
	{
		if (HasCellRecord())
		{
			return ((CellRecord7)CellValue).aezo(Book);
		}
		return false;
	}

	[SpecialName]
	public bool IsEditable()
	{
		if (HasCellRecord())
		{
			return ((CellRecord7)CellValue).aezm(Book);
		}
		return false;
	}

	internal Cell3 Duplicate()
	{
		int row;
		int column;
		// Returns the cell found at the coordinates decoded from this cell's raw bytes.
		Book.afpv().ssv().lup(GetRawBytes(), out row, out column);
		return Book.afoi(row, column, false);
	}

	internal void ClearContents()
	{
		// Recalculates the anchor only when the bytes pass the reference check, the anchor has a
		// record, and its aezl object exists with addl() false. In every other case it returns
		// without doing anything.
		if (!HasCellRecord())
		{
			return;
		}
		CellRecord7 record = (CellRecord7)CellValue;
		byte[] data = record.aezg;
		if (!Book.afpv().ssv().lup(1, data))
		{
			return;
		}
		int row = 0;
		int column = 0;
		Book.afpv().ssv().lup(data, out row, out column);
		Cell3 anchor = Book.afoi(row, column);
		if (anchor == null || !anchor.HasCellRecord())
		{
			return;
		}
		record = (CellRecord7)anchor.CellValue;
		if (record.aezl() == null || record.aezl().addl())
		{
			return;
		}
		anchor.Recalculate();
	}

	internal void SetRangeValue(string formula, int rows, int columns)
	{
		// Rejects sizes of zero or less, then validates the bottom-right corner. For example, Row
		// 3 with rows 2 checks last row 4.
		if (rows <= 0 || columns <= 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		SpreadsheetMetrics.ValidateRowRange(Row + rows - 1, Column + columns - 1);
		Commit();
		formula = formula.Trim();
		Book.afpv().ssv().lup(this, formula, rows, columns);
		byte[] array = ((CellRecord7)CellValue).aezg;
		((CellRecord7)CellValue).aezo(true);
		for (int i = Row; i < Row + rows; i++)
		{
			for (int j = Column; j < Column + columns; j++)
			{
				// The top-left cell is skipped because the parse call already stored its record.
				if (i == Row && j == Column)
				{
					continue;
				}
				Cell3 cell = Book.afoi(i, j, false);
				cell.Commit();
				// Each cell gets its own copy of the array, so changing one cell's bytes leaves
				// the others unchanged.
				byte[] array3 = new byte[array.Length];
				Array.Copy(array, array3, array.Length);
				cell.CellValue = new CellRecord7(formula, array3, null);
				((CellRecord7)cell.CellValue).aezo(true);
				if (cell.Book.afpv().srt().aelw)
				{
					cell.Book.afpv().srt().aelx.aabq(cell);
				}
			}
		}
	}

	internal void InitializeRange(int rows, int columns, bool twoInputs, bool byRow, string firstInput, string secondInput, bool alwaysCalculate, bool deleted)
	{
		Commit();
		// The top-left cell gets bytes from alez(2, Row, Column) and an ExtraInfo spanning the
		// whole rectangle. The other cells get copies of those bytes with null text.
		byte[] array = Book.afpv().ssv().luo().alez(2, Row, Column);
		CellRecord7 record = new CellRecord7(null, array, null);
		CellValue = record;
		ExtraInfo extra = new ExtraInfo
		{
			odi = new CellRange4
			{
				adcy = Row,
				LastRow = Row + rows - 1,
				adda = Column,
				LastColumn = Column + columns - 1
			}
		};
		record.aezm(extra);
		extra.odt(alwaysCalculate);
		extra.odp(deleted);
		// With two inputs, both strings are stored. Otherwise the odv() result of the just-built
		// info decides the odu flag, and only firstInput is stored.
		if (twoInputs)
		{
			extra.odo(true);
			extra.odp(firstInput);
			extra.odt(secondInput);
		}
		else if (extra.odv())
		{
			extra.odo(false);
			extra.odu(false);
			extra.odt(firstInput);
		}
		else
		{
			extra.odo(false);
			extra.odu(true);
			extra.odt(firstInput);
		}
		for (int i = Row; i < Row + rows; i++)
		{
			for (int j = Column; j < Column + columns; j++)
			{
				if (i == Row && j == Column)
				{
					continue;
				}
				Cell3 cell = Book.afoi(i, j, false);
				cell.Commit();
				byte[] array2 = new byte[array.Length];
				Array.Copy(array, array2, array.Length);
				cell.CellValue = new CellRecord7(null, array2, null);
				if (cell.Book.afpv().srt().aelw)
				{
					cell.Book.afpv().srt().aelx.aabq(cell);
				}
			}
		}
	}
}
