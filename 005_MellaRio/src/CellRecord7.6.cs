/*
 * Holds a cell record's row and column bounds, flags and formatting, exposed through paired getter
 * and setter methods that mostly read or write fields of its border table and anchor. Values and
 * Parse convert between string arrays and the anchor's value nodes. Before writing, Parse checks
 * every record in every sheet, and if another record holds the same anchor it clones the anchor so
 * the edit stays local to this record. Refresh re-reads each value node and rebuilds when a range
 * or count changed, then syncs records and prunes entries. Edits and formatting each go through a
 * new EditSession.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecord7 
{
	internal WorkbookContext2 Host;
	internal BorderTable Borders;
	internal Anchor Anchor;
	internal int BaseIndex;
	internal int BottomRow;
	internal int ColumnStart;
	internal int ColumnEnd;
	internal int FrozenRows;
	internal int EndRowOffset;
	internal int EndColumnOffset;
	internal bool IsSealed;
	internal int Anchor2;
	internal bool IsBold;
	internal bool IsItalic;
	internal Entries Entries;
	internal EntryList2 ChartLink;
	private string cachedText;
	/// <summary>
	/// Zero is stored as 127 and any other value one lower, so 5 is stored as 4.
	/// </summary>
	public void Level2(int value)
	{
		if (value == 0)
		{
			Anchor2 = 127;
			return;
		}
		Anchor2 = value - 1;
	}

	public string Text2()
	{
		return cachedText;
	}

	public void Text(string value)
	{
		cachedText = value;
	}

	public bool IsHidden3()
	{
		return IsBold;
	}

	public void IsHidden3(bool value)
	{
		IsBold = value;
	}

	public bool IsLocked3()
	{
		return IsItalic;
	}

	public void IsLocked2(bool value)
	{
		IsItalic = value;
	}

	private string Label()
	{
		return Borders.akje;
	}

	private void Label(string value)
	{
		Borders.akje = value;
	}

	private string Caption()
	{
		return Borders.akjf;
	}

	private void Caption(string value)
	{
		Borders.akjf = value;
	}

	private string Comment()
	{
		return Borders.akjg;
	}

	private void Comment(string value)
	{
		Borders.akjg = value;
	}

	/// <summary>
	/// Created on the first call and cached in ChartLink, so later calls return the same instance.
	/// </summary>
	public EntryList2 Sheet()
	{
		if (ChartLink == null)
		{
			ChartLink = new EntryList2(this, Host.sna);
		}
		return ChartLink;
	}

	public CellAlignment Alignment()
	{
		// Only bit 0 encodes alignment, and masking with 1 can give only 0 or 1.
		return (Borders.akjc & 1) switch
		{
			0 => CellAlignment.Left, 
			1 => CellAlignment.Right, 
			_ => CellAlignment.Left, 
		};
	}

	public void Alignment(CellAlignment value)
	{
		switch (value)
		{
		default:
			break;
		case CellAlignment.Left:
			// 65534 clears bit 0 and keeps the other fifteen bits.
			Borders.akjc &= 65534;
			break;
		case CellAlignment.Right:
			Borders.akjc |= 1;
			break;
		}
	}

	public int IndentLevel()
	{
		// Bits 1 to 4 hold the indent, giving 0 to 15; for example, 0x0B gives 0x0A shifted right
		// once, which is 5.
		return (Borders.akjc & 0x1E) >> 1;
	}

	public void IndentLevel(int value)
	{
		uint num = 30u;
		// 30 is 0x1E, so the old indent bits are cleared before the new value, shifted left once,
		// is OR-ed in; 3 becomes 0x06.
		Borders.akjc &= (ushort)(~num);
		Borders.akjc |= (ushort)(value << 1);
	}

	public string Format()
	{
		return Borders.akja;
	}

	public void Format(string value)
	{
		Borders.akja = value;
	}

	public bool IsVisible3()
	{
		return Anchor.akmj(1);
	}

	public void IsVisible2(bool value)
	{
		Anchor.akmg(value, 1);
	}

	public bool HasValue()
	{
		// With no anchor this reports false instead of querying it.
		if (Anchor != null)
		{
			return Anchor.akmh();
		}
		return false;
	}

	public void ApplyVisibility2(bool value)
	{
		if (Anchor != null)
		{
			Anchor.akmg(value);
		}
	}

	public bool IsSelected()
	{
		return IsSealed;
	}

	public void IsSelected(bool value)
	{
		IsSealed = value;
	}

	public string[] Values()
	{
		return BuildValues();
	}

	public void Values(string[] values)
	{
		Parse(values);
	}

	/// <summary>
	/// The first branch resolves the text after its first character through the workbook. The
	/// second branch finds the sheet named in the text and stores the range it parses in both aiql
	/// and aiqm.
	/// </summary>
	private void ParseItem(ValueNode node, string text)
	{
		if (node == null)
		{
			return;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", 6)) != -1 && text.IndexOf(RecordTableEnumerator.b("", 6)) == -1)
		{
			if (node.aiql != null)
			{
				node.aiql = Host.sna.kug().adzh().ses().ptz(text.Substring(1)).yvv();
			}
			node.aiqn = text.Substring(1);
			node.aiqm = node.aiql;
			node.aiqk = node.aiql.lbe();
			return;
		}
		string sheetName = "";
		int first = text.IndexOf(RecordTableEnumerator.b("", 6));
		int second = text.IndexOf(RecordTableEnumerator.b("", 6));
		if (first != -1)
		{
			// The sheet name is the text before the first marker, and its leading character is
			// dropped when the second marker is present.
			sheetName = (second == -1) ? text.Substring(0, first) : text.Substring(1, first - 1);
		}
		RecordContext context = Host.sna.kug().adzh().seu(sheetName);
		// An unknown sheet leaves the node unchanged.
		if (context == null)
		{
			return;
		}
		CellRange2 range = context.kui().afbk(text);
		node.aiql = range;
		node.aiqm = range;
		node.aiqk = range.lbe();
	}

	public void Parse(string[] values)
	{
		bool shared = false;
		for (int i = 0; i < values.Length; i++)
		{
			string text = values[i];
			// Null entries are skipped, and the index still advances so later values keep their
			// positions.
			if (text == null)
			{
				continue;
			}
			WorkbookContext workbook = Host.sna.kug().adzh();
			for (int j = 0; j < workbook.Count; j++)
			{
				RecordContext context = workbook.sfk(j);
				for (int k = 0; k < context.kuk().Count; k++)
				{
					CellRecord7 other = context.kuk().snc(k);
					if (!ReferenceEquals(other, this) && ReferenceEquals(other.Anchor, Anchor))
					{
						shared = true;
						// This break leaves only the inner loop, so the scan over the remaining
						// sheets continues.
						break;
					}
				}
			}
			if (shared)
			{
				// The counter on akky is bumped and used as the new anchor's id, the old anchor's
				// contents are copied in, and the copy is registered with abwx.
				Anchor.akky.abwv++;
				Anchor copy = new Anchor(Anchor.akky, Anchor.akky.abwv, Host.sna);
				copy.akmg(Anchor);
				Anchor = copy;
				Anchor.akky.abwx(copy);
			}
			// Without value nodes the text, minus its first character, goes to aklz; otherwise
			// value i goes to node i, and values beyond the node count are ignored.
			if (Anchor.akla == null)
			{
				if (text.IndexOf(RecordTableEnumerator.b("", 12)) != -1 && text.IndexOf(RecordTableEnumerator.b("", 12)) == -1)
				{
					Anchor.aklz = text.Substring(1);
				}
			}
			else if (i < Anchor.akla.Length)
			{
				ParseItem(Anchor.akla[i], text);
			}
		}
	}

	public string[] BuildValues()
	{
		if (Anchor == null)
		{
			return null;
		}
		// Null is returned unless there is an anchor in Biff5 or Biff8 form that has value nodes.
		if (Anchor.akkz != BiffVersion.Biff5 && Anchor.akkz != BiffVersion.Biff8)
		{
			return null;
		}
		if (Anchor.akla == null)
		{
			return null;
		}
		return Anchor.akmm();
	}

	public void Refresh()
	{
		if (Anchor == null)
		{
			throw new FormulaException(ErrorCode2.InvalidOperation, RecordTableEnumerator.b("", 16));
		}
		// Only Biff5 anchors can be refreshed, and a missing anchor throws the same error.
		if (Anchor.akkz != BiffVersion.Biff5)
		{
			throw new FormulaException(ErrorCode2.InvalidOperation, RecordTableEnumerator.b("", 16));
		}
		if (Anchor.akla == null)
		{
			return;
		}
		for (int i = 0; i < Anchor.akla.Length; i++)
		{
			CellRange2 previous = Anchor.akla[i].aiqm;
			Anchor.akmg(Anchor.akla[i].aiqq());
			ArrayList arrayList = new ArrayList();
			if (Anchor.akll != null)
			{
				Anchor.akmg(arrayList);
			}
			// A range that differs from the previous one triggers a rebuild, and continue skips
			// the count check below.
			if (previous != null)
			{
				CellRange3 range = Anchor.akla[i].aiql.lbc();
				if (!range.Equals(previous.lbc()))
				{
					Rebuild(Anchor.akla[i].aiql.lbc());
					continue;
				}
			}
			// Otherwise the data table is rebuilt when its count differs from akle plus the number
			// of items collected into arrayList.
			if (DataTable().aoxa() != Anchor.akle + arrayList.Count)
			{
				Rebuild(Anchor.akla[i].aiql.lbc());
			}
		}
		SyncRecords();
		int count = Entries.Count;
		ArrayList arrayList2 = new ArrayList();
		for (int j = 0; j < count; j++)
		{
			FieldInfo2 entry = Entries.aebn(j);
			for (int k = 0; k < entry.aebk.amtg.Count; k++)
			{
				StateFlags flags = (StateFlags)entry.aebk.amtg[k];
				if (flags == null)
				{
					continue;
				}
				ushort valueCode = flags.get_ValueCode();
				// Flags with code 65534 or no items are skipped, and the break below adds each
				// entry at most once.
				if (valueCode == 65534 || flags.Items.Count <= 0)
				{
					continue;
				}
				if (DataTable().aowz(valueCode).pqk == null || DataTable().aowz(valueCode).pqk.aoro.Count <= 1)
				{
					continue;
				}
				arrayList2.Add(Entries.aebn(j));
				break;
			}
		}
		// Matches are collected first and handed to aebo only afterwards, so Entries is not
		// changed while it is being indexed.
		foreach (FieldInfo2 item in arrayList2)
		{
			Entries.aebo(item);
		}
	}

	public void Commit()
	{
		// Each call builds a fresh EditSession, so no session state carries over between calls.
		new EditSession(this).arue();
	}

	internal void Update(SheetContext context, string text)
	{
		new EditSession(this).arub(context, text);
	}

	public void Flush2()
	{
		new EditSession(this).aruf();
	}

	public void Apply(CellXfData data)
	{
		new EditSession(this).arua(data);
	}

	public void Apply(int row, int column, CellXfData data)
	{
		new EditSession(this).arub(row, column, data);
	}

	internal bool TryShiftRows(int row, int count)
	{
		// True means the deletion covers the whole record; for example, row 3 with count -5
		// deletes rows 3 to 7, which covers BaseIndex 4 through BottomRow 6.
		if (count < 0 && row <= BaseIndex && row - count - 1 >= BottomRow)
		{
			return true;
		}
		// A change at or above the start moves all four row fields, a change below BottomRow has
		// no effect, and a row inside the record throws.
		if (row <= BaseIndex)
		{
			BaseIndex += count;
			FrozenRows += count;
			EndRowOffset += count;
			BottomRow += count;
			return false;
		}
		if (row > BottomRow)
		{
			return false;
		}
		throw new ArgumentException(RecordTableEnumerator.b("", 12));
	}

	internal bool TryShiftColumns(int column, int count)
	{
		// Columns follow the row rule but move three fields, since FrozenRows is a row value.
		if (count < 0 && column <= ColumnStart && column - count - 1 >= ColumnEnd)
		{
			return true;
		}
		if (column <= ColumnStart)
		{
			ColumnStart += count;
			EndColumnOffset += count;
			ColumnEnd += count;
			return false;
		}
		if (column > ColumnEnd)
		{
			return false;
		}
		throw new ArgumentException(RecordTableEnumerator.b("", 12));
	}
}
