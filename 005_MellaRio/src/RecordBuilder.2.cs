/*
 * Turns a Workbook2's sheets, names and FormulaConverter output into lists of DataRecord entries,
 * column groups and per-column kinds, and turns reference data into text through one shared
 * SheetCursor. BuildRecords drives the work: it fills sheetNames and Relations per sheet, rewrites
 * marked names, then fills Tables, Entries, Formulas and ColumnKinds from the converter's three
 * result slots. WriteSharedStrings writes sheetNames and the saved name texts back into the
 * workbook, so it depends on BuildRecords having run; before that, sheetNames holds nulls and
 * StringTable is empty.
 */
using System;
using System.Collections;

internal partial class RecordBuilder
{
	internal Workbook2 Workbook;

	internal ArrayList Entries;

	internal ArrayList Cells;

	internal ArrayList Headers;

	internal ArrayList Tables;

	internal ArrayList Formulas;

	internal ArrayList Relations;

	internal CellKind5[] ColumnKinds;

	internal Hashtable ValueIndex;

	private string[] sheetNames;

	internal Hashtable StringTable;

	internal ArrayList Pending;

	private SheetCursor cursor;

	internal RecordBuilder(Workbook2 workbook)
	{
		this.Workbook = workbook;
		this.Entries = new ArrayList();
		this.Formulas = new ArrayList();
		this.Headers = new ArrayList();
		this.Tables = new ArrayList();
		this.Formulas = new ArrayList();
		this.Relations = new ArrayList();
		this.Cells = new ArrayList();
		this.ValueIndex = new Hashtable();
		this.sheetNames = new string[this.Workbook.ola().Count];
		this.StringTable = new Hashtable();
		this.Pending = new ArrayList();
		this.cursor = new SheetCursor(this.Workbook.ola());
	}

	public string ResolveReference(WorkbookContext4 context, IRecordList records)
	{
		if (records == null)
		{
			return null;
		}
		if (records.ᜄ() == null)
		{
			return null;
		}
		string str;
		// The cursor flag is cleared only for this lookup and set back to true afterward, so other
		// callers of the cursor see it as true.
		this.cursor.ᜀ(false);
		str = this.cursor.ᜀ(-1, records.ᜄ(), 0, 0, true);
		this.cursor.ᜀ(true);
		return str;
	}

	public string FormatValue(EvaluationContext context)
	{
		byte[] data = context.ᜇ();
		if (data == null)
		{
			return context.ᝂ().oov;
		}
		// Data that fails the check against byte 1 is formatted in place at the context's
		// position. Otherwise a row and column are decoded from it, and the cell they point to is
		// formatted instead; null is returned if that cell has nothing at ᜠ.
		if (!this.Workbook.ola().jvb().ᜀ((byte)1, data))
		{
			return this.cursor.ᜀ(-1, data, context.kcp(), context.ᜧ(), false);
		}
		int row;
		int column;
		this.Workbook.ola().jvb().ᜀ(data, out row, out column);
		EvaluationContext target = context.kco().ᜌ(row, column);
		if (target.ᜠ() == null)
		{
			return null;
		}
		return this.cursor.ᜀ(-1, -1, target.ᜠ().ᜁ(), context.kcp(), context.ᜧ(), !target.ᜠ().ᜃ());
	}

	internal void WriteSharedStrings()
	{
		for (int num = 0; num < this.sheetNames.Length; num++)
		{
			this.Workbook.ola().ᜊ(num).ᜄ(this.sheetNames[num]);
		}
		foreach (int key in this.StringTable.Keys)
		{
			// Puts back each name text that MarkNamedCells saved, keyed by the name's index.
			this.Workbook.ola().ᝐ().ᜁ(key).ᜊ((string)this.StringTable[key]);
		}
	}

	internal void BuildRecords()
	{
		// The converter's result slots are used by position: 2 holds the NamedRange rows, 0 holds
		// the formats and 1 holds the column map.
		object[] objArray = FormulaConverter.ᜀ(this.Workbook);
		for (int num = 0; num < this.Workbook.ola().Count; num++)
		{
			SheetContext3 sheet = this.Workbook.ola().ᜊ(num);
			this.sheetNames[num] = sheet.ᜮ();
			SectionInfo section = new SectionInfo(this, sheet);
			section.ᜀ(this);
			this.Relations.Add(section);
		}
		this.MarkNamedCells();
		this.ProcessRows((ArrayList)objArray[2]);
		this.CollectEntries((ArrayList)objArray[0]);
		this.ApplyKinds((ColumnMap)objArray[1]);
	}

	private void MarkNamedCells()
	{
		int key = 17;
		NameTable2 names = this.Workbook.ola().ᝐ();
		for (int num = 0; num < names.Count; num++)
		{
			Cell cell = names.ᜁ(num);
			// Names whose mjw() is zero are left unchanged. Each other name has its text saved
			// under its index and then gets a separator and its mjw() value added to the end.
			if (cell.mjw() == 0)
			{
				continue;
			}
			this.StringTable.Add(num, cell.ᜌ());
			cell.ᜊ(string.Concat(cell.ᜌ(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), cell.mjw()));
		}
	}

	private void AddFileRecord(int index)
	{
		int key = 12;
		DataRecord record = new DataRecord();
		this.Tables.Add(record);
		record.lsf = string.Concat("File", index);
		record.lsi = CellKind5.Standard;
		RecordHeader item = new RecordHeader(RecordType.ᜄ, null);
		record.ᜅ.Add(item);
		item.ᜁ.Add(new string[] { "File", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) });
	}

	internal void ProcessRows(ArrayList rows)
	{
		int key = 8;
		// A record named File0 always comes first, ahead of any row output.
		this.AddFileRecord(0);
		for (int num = 0; num < rows.Count; num++)
		{
			NamedRange range = (NamedRange)rows[num];
			int index = range.ᜀ;
			string text = range.ᜁ;
			if (FormulaConverter.ᜏ(text) && index > 0)
			{
				text = bsd.ᜀ(index);
			}
			// When ᜏ still holds after the bsd lookup, a positive index gets a record built from
			// the index alone, and an index of zero or less adds nothing.
			if (FormulaConverter.ᜏ(text))
			{
				if (index > 0)
				{
					DataRecord record = new DataRecord();
					record.ᜀ(index);
					this.Tables.Add(record);
				}
				continue;
			}
			if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1)
			{
				this.AddFileRecord(index);
				continue;
			}
			string[] strArrays = FormulaConverter.ᜉ(text);
			// One part gives one record, named "Str" plus the index.
			if (strArrays.Length <= 1)
			{
				DataRecord single = new DataRecord();
				single.ᜀ(string.Concat("Str", index), index, text);
				this.Tables.Add(single);
				continue;
			}
			DataRecord part = null;
			for (int i = 0; i < strArrays.Length; i++)
			{
				string name;
				// For index 5 split into 3 parts, the records are named Str5_0, Str5_1 and Str5.
				// Only Str5_0 and Str5_1 get the extra string pair, and the last record, Str5,
				// gets ᜁ(3).
				if (i == strArrays.Length - 1)
				{
					name = string.Concat("Str", index);
				}
				else
				{
					object[] objArray = new object[4];
					objArray[0] = "Str";
					objArray[1] = index;
					objArray[2] = "_";
					objArray[3] = i;
					name = string.Concat(objArray);
				}
				part = new DataRecord();
				part.ᜀ(name, index, strArrays[i]);
				if (i != strArrays.Length - 1)
				{
					part.ᜄ.Add(new string[]
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key),
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
					});
				}
				this.Tables.Add(part);
			}
			part.ᜁ(strArrays.Length);
		}
	}

	internal void CollectEntries(ArrayList formats)
	{
		for (int num = 0; num < formats.Count; num++)
		{
			CellFormat9 item = (CellFormat9)formats[num];
			bool flag = false;
			// A format joins the first existing group whose ᜀ accepts it. Otherwise it starts a
			// new group, so groups keep the order in which they were first seen.
			for (int i = 0; i < this.Entries.Count; i++)
			{
				ColumnGroup group = (ColumnGroup)this.Entries[i];
				if (group.ᜀ(item))
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				this.Entries.Add(new ColumnGroup(item));
			}
		}
	}

	internal void ApplyKinds(ColumnMap map)
	{
		Hashtable kinds = new Hashtable();
		// Tables is walked from the end, and kinds is overwritten on each write, so for any lsh
		// the lowest-index record that writes it decides the final value.
		int num = this.Tables.Count - 1;
		while (num >= 0)
		{
			DataRecord current = (DataRecord)this.Tables[num];
			if (!current.ᜇ)
			{
				kinds[current.lsh] = current.lsi;
				num--;
				continue;
			}
			// A record with ᜇ set takes in all directly preceding records that share its lsh, and
			// none of those is checked as a ᜇ record itself. If no such record precedes it,
			// nothing is stored for its own kind.
			int key = current.lsh;
			num--;
			while (num >= 0)
			{
				DataRecord previous = (DataRecord)this.Tables[num];
				if (previous.lsh != key)
				{
					break;
				}
				CellKind5 previousKind = previous.lsi;
				// Take Tables A(lsh 4, Reference), B(lsh 4, Standard), C(lsh 4, ᜇ set, Shared).
				// From C, B writes Standard, then A, being a Reference paired with a Shared
				// current record, also writes Standard.
				if (previousKind == CellKind5.Reference || previousKind == CellKind5.Formula3)
				{
					CellKind5 currentKind = current.lsi;
					if (currentKind == CellKind5.Shared || currentKind == CellKind5.Blank2)
					{
						kinds[current.lsh] = CellKind5.Standard;
					}
					else
					{
						kinds[current.lsh] = previous.lsi;
					}
				}
				else
				{
					kinds[current.lsh] = previous.lsi;
				}
				num--;
			}
		}
		this.ColumnKinds = new CellKind5[map.Count];
		for (int i = 0; i < map.Count; i++)
		{
			ChartSeries series = map.ᜀ(i);
			this.Formulas.Add(new sprᵹ(series, i));
			// Series whose key has no entry in kinds default to Blank2.
			object kind = kinds[series.ᜅ()];
			if (kind != null)
			{
				this.ColumnKinds[i] = (CellKind5)kind;
			}
			else
			{
				this.ColumnKinds[i] = CellKind5.Blank2;
			}
		}
	}
}
