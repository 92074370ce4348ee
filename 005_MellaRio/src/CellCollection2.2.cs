/*
 * Holds an ordered list of CellRecord9 entries tagged with one FlagSet kind, and moves records
 * between the String, Number, Boolean and Formula collections that hang off the shared CellState's
 * CellStore. InsertRecord and InsertAt check a record, run CheckLimit, pull it out of its old
 * kind's collection through Unlink and Detach, stamp qce with this collection's kind and add it.
 * Inserts into a Formula collection add a copy instead and then call UpdateGroups, which creates,
 * updates or releases CellState.ActiveCell. Every change clears CellState.Closed. Boolean inserts
 * also raise CellState.BaseRow.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

[System.Reflection.DefaultMemberAttribute("Item")]
internal partial class CellCollection2
{
	/// <summary>
	/// Untyped list; every read casts to CellRecord9, and list order is the index that inserts
	/// return.
	/// </summary>
	internal ArrayList m_lstRecords;
	/// <summary>
	/// Shared with the sibling collections; supplies Book, CellStore, ActiveCell, BaseRow, Names,
	/// Values, Columns and Rows.
	/// </summary>
	internal CellState m_cellState;
	/// <summary>
	/// Kind of this collection; None makes inserts throw and Detach or Release do nothing.
	/// </summary>
	internal FlagSet m_eKind;
	internal int m_iSheetIndex;

	internal CellCollection2(CellState state, FlagSet kind)
	{
		m_cellState = state;
		m_lstRecords = new ArrayList();
		m_eKind = kind;
	}

	/// <summary>
	/// Builds workbook.akzp records of kind None; a record gets a definition from akzw only while
	/// the index is below akzw.Count, so with akzp 3 and akzw.Count 2 the third record gets none
	/// from this loop.
	/// </summary>
	internal CellCollection2(CellState state, Workbook4 workbook)
	{
		m_cellState = state;
		m_lstRecords = new ArrayList();
		m_eKind = FlagSet.None;

		int index = 0;
		while (index < workbook.akzp)
		{
			CellRecord9 record = new CellRecord9(this);
			if (index < workbook.akzw.Count)
			{
				record.qbz = (CacheDefinition)workbook.akzw[index];
			}
			// qcu receives the position before Add, so it matches the slot the record lands in.
			record.qcu(index);
			m_lstRecords.Add(record);
			index++;
		}
	}

	/// <summary>
	/// Builds count records, each with a new CacheDefinition made from the workbook.
	/// </summary>
	internal CellCollection2(CellState state, Workbook4 workbook, int count)
	{
		m_cellState = state;
		m_lstRecords = new ArrayList();
		m_eKind = FlagSet.None;

		int index = 0;
		while (index < count)
		{
			CellRecord9 record = new CellRecord9(this);
			record.qbz = new CacheDefinition(workbook);
			record.qcu(index);
			m_lstRecords.Add(record);
			index++;
		}
	}

	/// <summary>
	/// Appends a record for the given definition; qcu gets Count() before Add, so with 4 records it
	/// gets 4, its own new index.
	/// </summary>
	internal void AddDefinition(CacheDefinition definition)
	{
		CellRecord9 record = new CellRecord9(this);
		record.qbu.arub = 0;
		record.qbv.vhb = 13328;
		record.qbz = definition;
		record.qcu(Count());
		m_lstRecords.Add(record);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FlagSet State()
	{
		return m_eKind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return m_lstRecords.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellRecord9 Item(int index)
	{
		return (CellRecord9)m_lstRecords[index];
	}

	/// <summary>
	/// Compares ToUpper forms of both names, skips records whose qdj is null, and returns the first
	/// match or null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public CellRecord9 FindByName(string name)
	{
		foreach (CellRecord9 record in m_lstRecords)
		{
			if (record.qdj() != null && record.qdj().ToUpper().Equals(name.ToUpper()))
			{
				return record;
			}
		}
		return null;
	}

	internal void Prepare(int index)
	{
	}

	/// <summary>
	/// Counts the records whose qcm is true, by a full pass over the list.
	/// </summary>
	internal int CountVisible()
	{
		int count = 0;
		int index = 0;
		while (index < m_lstRecords.Count)
		{
			CellRecord9 record = (CellRecord9)m_lstRecords[index];
			if (record.qcm)
			{
				count++;
			}
			index++;
		}
		return count;
	}

	/// <summary>
	/// Takes the record at that index in the Values collection and inserts it here, returning
	/// InsertRecord's result.
	/// </summary>
	public int ResolveIndex(int index)
	{
		return InsertRecord(m_cellState.Values().Item(index));
	}

	/// <summary>
	/// Returns without checking when qde or qdc is true or there is no definition; otherwise throws
	/// when apge exists and has more than limit entries, for example 256 entries against limit 255.
	/// </summary>
	private void CheckLimit(CellRecord9 record, int limit)
	{
		if (record.qde())
		{
			return;
		}
		if (record.qdc())
		{
			return;
		}
		CacheDefinition definition = record.qbz;
		if (definition == null)
		{
			return;
		}
		if (definition.apge != null)
		{
			if (definition.apge.Count > limit)
			{
				throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 15));
			}
			return;
		}
		if (definition.aphm())
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 15));
		}
		// aphm and apge are tested again after qez so the result reflects any change that call
		// makes to the definition.
		if (definition.apgq().akzu != null)
		{
			definition.apgq().akzu.qez(definition);
		}
		if (definition.aphm())
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 15));
		}
		if (definition.apge != null && definition.apge.Count > limit)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 15));
		}
	}

	/// <summary>
	/// Adds a record to the end of this collection under this collection's kind and returns its
	/// index.
	/// </summary>
	public int InsertRecord(CellRecord9 record)
	{
		if (record == null)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 6));
		}
		// The record's qbt collection must be of kind None, or the insert is refused.
		if (record.qbt.m_eKind != FlagSet.None)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 6));
		}
		FlagSet oldKind = record.qce;
		// A record already of this kind is left alone; the result is -1 when it sits in another
		// collection of the same kind.
		if (m_eKind == oldKind)
		{
			return IndexOf(record);
		}
		// Closed is cleared before the kind checks below, so it stays false even when one of them
		// throws.
		m_cellState.Closed = false;
		switch (m_eKind)
		{
			case FlagSet.None:
				throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 6));
			case FlagSet.String:
				{
					if (!record.qdt())
					{
						throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 6));
					}
					// String inserts apply the 32767 limit only when aenx is false.
					if (!m_cellState.Book.szl.lfk().aenx())
					{
						CheckLimit(record, 32767);
					}
					// A record of another kind leaves that kind's store collection through Unlink;
					// a record of kind None gets qcw instead. Unlink reads the old qce, so qce is
					// set only afterwards.
					if (oldKind != FlagSet.None)
					{
						Unlink(record);
					}
					else
					{
						record.qcw();
					}
					record.qce = m_eKind;
					int index = m_lstRecords.Add(record);
					// Recomputes the qdy flags around the new last index.
					UpdateBoundaryFlags(index);
					return index;
				}
			case FlagSet.Number:
				{
					if (!record.qdp())
					{
						throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 6));
					}
					// The Number limit is 16383 when aenx is true and 255 otherwise.
					int limit = m_cellState.Book.szl.lfk().aenx() ? 16383 : 255;
					CheckLimit(record, limit);
					if (oldKind != FlagSet.None)
					{
						Unlink(record);
					}
					else
					{
						record.qcw();
					}
					record.qce = m_eKind;
					m_lstRecords.Add(record);
					return Count() - 1;
				}
			case FlagSet.Boolean:
				{
					if (!record.qdu())
					{
						throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 6));
					}
					if (record.qcd != null)
					{
						throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 6));
					}
					CheckLimit(record, 32767);
					if (oldKind != FlagSet.None)
					{
						Unlink(record);
					}
					else
					{
						record.qcw();
					}
					// Compares the new count with BaseRow. With Count 3 and BaseRow 3, 4 > 3 gives
					// BaseRow 5. With BaseRow 4 the counts are equal and BaseRow becomes 5. With
					// BaseRow 6 it stays unchanged.
					if (Count() + 1 > m_cellState.BaseRow)
					{
						m_cellState.BaseRow += 2;
					}
					else if (Count() + 1 == m_cellState.BaseRow)
					{
						m_cellState.BaseRow++;
					}
					// Unlink's Boolean branch clears qcb again when the record leaves this kind.
					record.qcb = new CellValue7(record);
					record.qce = m_eKind;
					m_lstRecords.Add(record);
					return Count() - 1;
				}
			// The record itself is not added: it gets qcx(true), and a copy built from it is
			// appended, numbered by its position and registered through UpdateGroups.
			case FlagSet.Formula:
				{
					record.qcx(true);
					CellRecord9 copy = new CellRecord9(this, record);
					copy.qcu(m_lstRecords.Add(copy));
					UpdateGroups(true, Count() - 1);
					return Count() - 1;
				}
			// Other kinds add nothing and return -1.
			default:
				return -1;
		}
	}

	/// <summary>
	/// Same checks as InsertRecord, but String, Number and Boolean records go in at index, shifting
	/// later entries up. String here always applies the 32767 limit. Formula also refuses records
	/// with a non-null qcd and appends its copy at the end.
	/// </summary>
	internal int InsertAt(CellRecord9 record, int index)
	{
		if (record == null)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 16));
		}
		if (record.qbt.m_eKind != FlagSet.None)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 16));
		}
		FlagSet oldKind = record.qce;
		if (m_eKind == oldKind)
		{
			return IndexOf(record);
		}
		m_cellState.Closed = false;
		switch (m_eKind)
		{
			case FlagSet.None:
				throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 16));
			case FlagSet.String:
				{
					if (!record.qdt())
					{
						throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 16));
					}
					CheckLimit(record, 32767);
					if (oldKind != FlagSet.None)
					{
						Unlink(record);
					}
					else
					{
						record.qcw();
					}
					record.qce = m_eKind;
					// ArrayList.Insert throws ArgumentOutOfRangeException unless 0 <= index <=
					// Count().
					m_lstRecords.Insert(index, record);
					UpdateBoundaryFlags(index);
					return index;
				}
			case FlagSet.Number:
				{
					if (!record.qdp())
					{
						throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 16));
					}
					int limit = m_cellState.Book.szl.lfk().aenx() ? 16383 : 255;
					CheckLimit(record, limit);
					if (oldKind != FlagSet.None)
					{
						Unlink(record);
					}
					else
					{
						record.qcw();
					}
					record.qce = m_eKind;
					m_lstRecords.Insert(index, record);
					return Count() - 1;
				}
			case FlagSet.Boolean:
				{
					if (!record.qdu())
					{
						throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 16));
					}
					if (record.qcd != null)
					{
						throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 16));
					}
					CheckLimit(record, 32767);
					if (oldKind != FlagSet.None)
					{
						Unlink(record);
					}
					else
					{
						record.qcw();
					}
					if (Count() + 1 > m_cellState.BaseRow)
					{
						m_cellState.BaseRow += 2;
					}
					else if (Count() + 1 == m_cellState.BaseRow)
					{
						m_cellState.BaseRow++;
					}
					record.qcb = new CellValue7(record);
					record.qce = m_eKind;
					m_lstRecords.Insert(index, record);
					return Count() - 1;
				}
			case FlagSet.Formula:
				{
					if (record.qcd != null)
					{
						throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 16));
					}
					record.qcx(true);
					CellRecord9 copy = new CellRecord9(this, record);
					copy.qcu(m_lstRecords.Add(copy));
					UpdateGroups(true, Count() - 1);
					return Count() - 1;
				}
			default:
				return -1;
		}
	}

	/// <summary>
	/// Does nothing with fewer than two records; other chart kinds leave the flags as they are.
	/// </summary>
	private void UpdateBoundaryFlags(int index)
	{
		if (Count() <= 1)
		{
			return;
		}
		switch (m_cellState.GetValueKind())
		{
			case ChartKind.Area:
			case ChartKind.AreaStacked:
			case ChartKind.AreaPercent:
			case ChartKind.Column:
			case ChartKind.ColumnStacked:
			case ChartKind.ColumnPercent:
			case ChartKind.Column3D:
			case ChartKind.Line:
			case ChartKind.LineStacked:
			case ChartKind.LinePercent:
			case ChartKind.Radar:
				// Area, column, line and radar kinds: the record at index gets qdy(false). An
				// insert at 0 sets item 0 true and item 1, the old first record, false.
				if (index != 0)
				{
					Item(index).qdy(false);
				}
				else
				{
					Item(0).qdy(true);
					Item(1).qdy(false);
				}
				return;
			case ChartKind.Bar:
			case ChartKind.BarStacked:
			case ChartKind.BarPercent:
			case ChartKind.Bar3D:
			case ChartKind.Bar3DStacked:
				// Bar kinds mirror this at the end: a record not last gets true. With 3 records
				// and index 2, item 2 gets false and item 1 gets true.
				if (index != Count() - 1)
				{
					Item(index).qdy(true);
				}
				else
				{
					Item(index).qdy(false);
					Item(index - 1).qdy(true);
				}
				return;
		}
	}

	/// <summary>
	/// Adds the record without checks, kind change or clearing Closed.
	/// </summary>
	internal void Append(CellRecord9 record)
	{
		m_lstRecords.Add(record);
	}

	/// <summary>
	/// ArrayList.Remove does nothing when the record is absent. A Formula record keeps its qce and
	/// gets qcx(false); other kinds reset qce to None.
	/// </summary>
	internal void Detach(CellRecord9 record)
	{
		if (m_eKind == FlagSet.None)
		{
			return;
		}
		m_cellState.Closed = false;
		m_lstRecords.Remove(record);
		if (m_eKind == FlagSet.Formula)
		{
			record.qcx(false);
			return;
		}
		record.qce = FlagSet.None;
	}

	internal void Release(CellRecord9 record)
	{
		if (m_eKind == FlagSet.None)
		{
			return;
		}
		m_cellState.Closed = false;
		// The name count is read before Remove and Initialize, so the test below uses the count
		// from before this release.
		int nameCount = m_cellState.Names().Count();
		m_lstRecords.Remove(record);
		m_cellState.Initialize();
		if (m_eKind == FlagSet.Formula)
		{
			record.qcx(false);
			// The active cell is released from Columns or Rows according to its kind, that side's
			// cached field is nulled and ActiveCell is cleared.
			if (m_cellState.ActiveCell.qce == FlagSet.String)
			{
				m_cellState.Columns().Release(m_cellState.ActiveCell);
				m_cellState.ColumnGroups = null;
			}
			else if (m_cellState.ActiveCell.qce == FlagSet.Number)
			{
				m_cellState.Rows().Release(m_cellState.ActiveCell);
				m_cellState.ColumnList = null;
			}
			m_cellState.ActiveCell = null;
			return;
		}
		// Releasing the active cell while there are several names clears the formula list
		// directly, skipping Detach. Each Values record whose qdb is true then gets qcx(false).
		if (record == m_cellState.ActiveCell && nameCount > 1)
		{
			m_cellState.CellStore.formulas.m_lstRecords.Clear();
			m_cellState.ActiveCell = null;
			int index = 0;
			while (index < m_cellState.Values().Count())
			{
				CellRecord9 value = m_cellState.Values().Item(index);
				if (value.qdb())
				{
					value.qcx(false);
				}
				index++;
			}
		}
		record.qce = FlagSet.None;
	}

	/// <summary>
	/// The active cell's group is Columns when Columns contains it and Rows otherwise.
	/// </summary>
	private void UpdateGroups(bool added, int index)
	{
		CellCollection2 names = m_cellState.Names();
		CellRecord9 active = m_cellState.ActiveCell;
		CellCollection2 group = null;
		if (active != null)
		{
			if (m_cellState.Columns().IndexOf(active) != -1)
			{
				group = m_cellState.Columns();
			}
			else
			{
				group = m_cellState.Rows();
			}
		}
		// With more than one name, a missing active cell is created, numbered 65534 and appended
		// directly to Columns.
		if (names.Count() > 1)
		{
			if (active == null)
			{
				active = new CellRecord9(m_cellState, names);
				m_cellState.ActiveCell = active;
				active.qcu(65534);
				group = m_cellState.Columns();
				group.m_lstRecords.Add(active);
				return;
			}
			// An added entry gets a ColumnProperties with that index and the name at that index as
			// its Range.
			if (added)
			{
				ColumnProperties properties = new ColumnProperties(active.qbw);
				active.qbw.qbq(properties);
				properties.Index(index);
				properties.Range = names.Item(index);
				return;
			}
			int previous = active.qbw.qbr();
			active.qbw.qbr(index);
			// Otherwise qbr is set to index, and every qbp entry is renumbered from 0 unless index
			// is one below the previous qbr.
			if (index == previous - 1)
			{
				return;
			}
			int position = 0;
			foreach (ColumnProperties column in active.qbw.qbp)
			{
				column.Index(position++);
			}
			return;
		}
		// With one name or none, an existing active cell is released from its group and cleared.
		if (active != null)
		{
			group.Release(active);
			m_cellState.ActiveCell = null;
		}
	}

	/// <summary>
	/// Linear search by reference; index starts at -1 so the first match returns 0. The result is
	/// -1 when the record is absent.
	/// </summary>
	internal int IndexOf(CellRecord9 record)
	{
		int index = -1;
		foreach (CellRecord9 current in m_lstRecords)
		{
			index++;
			if (current == record)
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// A null name returns null; otherwise this returns the first record whose name matches
	/// ignoring case.
	/// </summary>
	internal object FindNamed(string name)
	{
		if (name == null)
		{
			return null;
		}
		foreach (CellRecord9 record in m_lstRecords)
		{
			if (record.qdj().ToUpper().Equals(name.ToUpper()))
			{
				return record;
			}
		}
		return null;
	}

	/// <summary>
	/// Detaches the record from the store collection of its current kind; kind None throws, so
	/// callers reach this only with an old kind set.
	/// </summary>
	internal void Unlink(CellRecord9 record)
	{
		SheetRecord store = m_cellState.CellStore;
		switch (record.qce)
		{
			case FlagSet.String:
				store.strings.Detach(record);
				return;
			case FlagSet.Number:
				store.numbers.Detach(record);
				return;
			case FlagSet.Boolean:
				// A Boolean record's CellValue7 link is cut both ways before Detach.
				record.qcb.nvc = null;
				record.qcb = null;
				store.booleans.Detach(record);
				return;
			case FlagSet.Formula:
				// A Formula record loses qbt before Detach, and its qcc record gets qcx(false).
				record.qbt = null;
				store.formulas.Detach(record);
				record.qcc.qcx(false);
				return;
			default:
				throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", 10));
		}
	}
}
