/*
 * Copies one CellData's state into another, builds a sorted tree of match nodes from the rows of
 * Block.alal.qfj, and reads or writes records in one of five lists chosen by LayoutMode. CopyFrom
 * gives the target fresh arrays for blobs, rows and columns and new Anchor, BorderSet,
 * AttributeSet and CellStyle objects. It copies IsActivated last, so the target's own earlier flag
 * decides whether rows and columns are copied. The Write and IndexOf methods send every LayoutMode
 * except None through ResolveTable, and all five list properties read from Borders.
 */
using System;
using System.Collections;

internal partial class CellData
{
	internal void CopyFrom(CellData source)
	{
		if (source.Blobs != null)
		{
			Blobs = new ArrayList();
			// Each blob gets its own new array, so later edits to one cell's blobs do not reach
			// the other cell.
			foreach (byte[] blob in source.Blobs)
			{
				byte[] copy = new byte[blob.Length];
				Array.Copy(blob, copy, copy.Length);
				Blobs.Add(copy);
			}
		}
		Left = source.Left;
		Top = source.Top;
		Right = source.Right;
		Bottom = source.Bottom;
		Center = source.Center;
		BaseRow = source.BaseRow;
		AnchorRow = source.AnchorRow;
		IsModified = source.IsModified;
		// This checks the target's own flag, because IsActivated is only taken from the source at
		// the end. A target that was never activated keeps its own Rows and Columns.
		if (IsActivated)
		{
			if (source.Rows != null)
			{
				Rows = new ArrayList(source.Rows.Count);
				foreach (int[] row in source.Rows)
				{
					int[] copy = new int[row.Length];
					Array.Copy(row, copy, copy.Length);
					Rows.Add(copy);
				}
			}
			if (source.Columns != null)
			{
				Columns = new ArrayList(source.Columns.Count);
				foreach (int[] column in source.Columns)
				{
					int[] copy = new int[column.Length];
					Array.Copy(column, copy, copy.Length);
					Columns.Add(copy);
				}
			}
		}
		// The new Anchor belongs to this cell and takes its values from the source's Cell through
		// akxv.
		Cell = new Anchor(this);
		Cell.akxv(source.Cell);
		Text = source.Text;
		LastIndex = source.LastIndex;
		IsHidden = source.IsHidden;
		IsDirty = source.IsDirty;
		IsFrozen = source.IsFrozen;
		IsLocked2 = source.IsLocked2;
		IsHidden2 = source.IsHidden2;
		AllowDelete = source.AllowDelete;
		AutoFit = source.AutoFit;
		Title = source.Title;
		pendingFormula = source.pendingFormula;
		Worksheet5 host = Host.tab;
		Block = host.lfy().suu().acld(source.Block, host);
		Borders = new BorderSet(this, source.Formula);
		Borders.lns(source.Borders.lnj.apmf());
		// Records reads Borders.lnj, so this tests the new Borders after lns has run.
		if (Records.apmf() > 0)
		{
			Borders.lnt(source.Borders);
		}
		Attributes = new AttributeSet(this);
		Attributes.akyl(source.Attributes);
		Style = new CellStyle();
		Style.ackd(source.Style);
		Bindings.gdi(source.Bindings);
		IsActivated = source.IsActivated;
	}

	/// <summary>
	/// Returns false whenever isBusy is false. Otherwise it returns true for kinds whose enum
	/// values lie from Report1 through Report15, and for Report17.
	/// </summary>
	internal bool NeedsRefresh()
	{
		if (!isBusy)
		{
			return false;
		}
		CellKind kind = Kind;
		return (kind >= CellKind.Report1 && kind <= CellKind.Report15) || kind == CellKind.Report17;
	}

	internal void Activate()
	{
		IsActivated = true;
		SheetRenderer renderer = new SheetRenderer(this);
		// The renderer is always created, but ExportFiltered runs only when both Block and
		// Block.alal are set.
		if (Block != null && Block.alal != null)
		{
			renderer.ExportFiltered();
		}
	}

	/// <summary>
	/// Returns null when first is empty. A row is dropped if any filter pair [column, value] does
	/// not match it. It is also dropped if any record in first or second with a column index has a
	/// non-null value there for which apmg(i).qek returns true. Each row that passes adds the
	/// column indexes of first to the tree.
	/// </summary>
	private MatchSet BuildMatches(ArrayList filters, CellList first, CellList second, bool flag)
	{
		if (first.apmf() == 0)
		{
			Borders.lnk.apmf();
			return null;
		}
		int[] firstIndexes = new int[first.apmf()];
		int count = 0;
		foreach (Record2 record in first.apmb)
		{
			// A record for which qdt() is true gets -1, which means no column.
			firstIndexes[count++] = record.qdt() ? -1 : record.qdu();
		}
		int[] secondIndexes = new int[second.apmf()];
		count = 0;
		foreach (Record2 record in second.apmb)
		{
			secondIndexes[count++] = record.qdt() ? -1 : record.qdu();
		}
		MatchSet result = new MatchSet();
		result.azfa = new ArrayList();
		ArrayList rows = Block.alal.qfj;
		bool skip = false;
		for (int index = 0; index < rows.Count; index++)
		{
			skip = false;
			object[] values = (object[])rows[index];
			if (filters != null)
			{
				foreach (int[] filter in filters)
				{
					// The cell value is cast to int, so a null or non-int value at a filter column
					// throws.
					if ((int)values[filter[0]] != filter[1])
					{
						skip = true;
						break;
					}
				}
			}
			if (!skip)
			{
				for (int i = 0; i < firstIndexes.Length; i++)
				{
					if (firstIndexes[i] != -1 && values[firstIndexes[i]] != null && first.apmg(i).qek((int)values[firstIndexes[i]]))
					{
						skip = true;
						break;
					}
				}
			}
			if (!skip)
			{
				for (int i = 0; i < secondIndexes.Length; i++)
				{
					if (secondIndexes[i] != -1 && values[secondIndexes[i]] != null && second.apmg(i).qek((int)values[secondIndexes[i]]))
					{
						skip = true;
						break;
					}
				}
			}
			if (!skip)
			{
				CollectMatches(values, firstIndexes, 0, result);
			}
		}
		return result;
	}

	/// <summary>
	/// Walks down the tree along a path that already exists, and adds nodes only from the first key
	/// that is missing. Children are scanned in order, and the scan stops at the first key larger
	/// than the one sought. For example, indexes [3,-1,5] on an empty parent add the chain 3 → -1 →
	/// 5; a second call with the same indexes finds all three nodes and adds nothing.
	/// </summary>
	private void CollectMatches(object[] values, int[] indexes, int position, MatchSet parent)
	{
		int key = indexes[position] == -1 ? -1 : indexes[position];
		int insertAt = 0;
		foreach (MatchSet child in parent.azfa)
		{
			if (child.azfb() == key)
			{
				if (position != indexes.Length - 1)
				{
					CollectMatches(values, indexes, position + 1, child);
				}
				return;
			}
			if (child.azfb() > key)
			{
				break;
			}
			insertAt++;
		}
		while (position < indexes.Length)
		{
			MatchSet node = new MatchSet();
			key = indexes[position] == -1 ? -1 : indexes[position];
			node.azfb(key);
			parent.azfb(insertAt, node);
			// Each new node has no children yet, so the next one goes in at position 0.
			insertAt = 0;
			if (position != indexes.Length - 1)
			{
				parent = node;
			}
			position++;
		}
	}

	public void WriteByName(LayoutMode mode, string name)
	{
		// The current cell is checked by name first, before the scan. If no name matches, nothing
		// is written.
		if (CurrentCell != null && name == CurrentCell.qdy())
		{
			WriteCell(mode, CurrentCell);
			return;
		}
		for (int i = 0; i < Records.apmf(); i++)
		{
			if (Records.apmg(i).qdy() == name)
			{
				WriteCell(mode, Records.apmg(i));
				return;
			}
		}
	}

	public void WriteByIndex(LayoutMode mode, int index)
	{
		WriteCell(mode, Records.apmg(index));
	}

	public void WriteCell(LayoutMode mode, Record2 cell)
	{
		if (mode == LayoutMode.None)
		{
			return;
		}
		// A record for which qdr() is true may only be used in Data mode; any other mode throws.
		if (cell.qdr() && mode != LayoutMode.Data)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		ResolveTable(mode).apmg(cell);
	}

	public int IndexOfName(LayoutMode mode, string name)
	{
		for (int i = 0; i < Records.apmf(); i++)
		{
			if (Records.apmg(i).qdy() == name)
			{
				return IndexOfCell(mode, Records.apmg(i));
			}
		}
		// -1 also means the name was not found.
		return -1;
	}

	public int IndexOfAt(LayoutMode mode, int index)
	{
		return IndexOfCell(mode, Records.apmg(index));
	}

	public int IndexOfCell(LayoutMode mode, Record2 cell)
	{
		if (mode == LayoutMode.None)
		{
			// None returns -1 here, while WriteCell does nothing for it.
			return -1;
		}
		if (cell.qdr() && mode != LayoutMode.Data)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		}
		return ResolveTable(mode).apmf(cell);
	}

	public void AddEntry(string name, string value, bool place)
	{
		Block.albi(name, value);
		if (place)
		{
			// Because Records is Borders.lnj, this index is the last position in Records.
			IndexOfAt(LayoutMode.Data, Borders.lnj.apmf() - 1);
		}
	}

	public void AddEntryUnique(string name, string value)
	{
		AddEntry(name, value, true);
	}

	/// <summary>
	/// None maps to Records, but WriteCell and IndexOfCell return before they reach this for None.
	/// Any value outside the five modes throws.
	/// </summary>
	public CellList ResolveTable(LayoutMode mode)
	{
		switch (mode)
		{
		case LayoutMode.None:
			return Records;
		case LayoutMode.Row:
			return Secondary;
		case LayoutMode.Column:
			return Primary;
		case LayoutMode.Page:
			return Tertiary;
		case LayoutMode.Data:
			return Fallback;
		default:
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
	}

	public CellList Primary
	{
		get { return Borders.lnm; }
	}

	public CellList Secondary
	{
		get { return Borders.lnl; }
	}

	public CellList Tertiary
	{
		get { return Borders.lnn; }
	}

	public CellList Fallback
	{
		get { return Borders.lnk; }
	}

	public Record2 CurrentCell
	{
		get { return Cell2; }
	}

	public CellList Records
	{
		get { return Borders.lnj; }
	}

	public CellEventHandler Notes
	{
		get { return Handler; }
	}

	internal int RecordCount
	{
		get
		{
			// Rows is filled only by CopyFrom on an activated target, so this can be 0 even when
			// records exist.
			if (Rows == null)
			{
				return 0;
			}
			return Rows.Count;
		}
	}
}
