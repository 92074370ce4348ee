/*
 * Serializes one Document2 as a flat sequence of records into an in-memory stream, then passes
 * that stream to ArchiveWriter2.mnr under a given name. WriteDocument sets the document field and
 * calls WriteBody, which emits every section in a fixed order. Most helpers wrap their content in
 * an opening RecordBase and a matching closing RecordBase. Every record is written by calling its
 * gla method on the shared stream field. That stream is created in the constructor and closed and
 * nulled after WriteDocument, so an instance handles one document.
 */
using System;
using System.Collections;
using System.IO;

internal partial class DocumentWriter2
{
#region Private Member
	private BookContext bookContext;
	private WorkbookContext2 workbookContext;
	private System.IO.MemoryStream stream;
	private ArchiveWriter2 archiveWriter;
	private Document2 document;
#endregion
#region Constructors
	/// <summary>
	/// Stores both writers, takes the workbook context from A_1.siu for later use by references and
	/// column segments, and allocates the MemoryStream that every write method appends to.
	/// </summary>
	internal DocumentWriter2(ArchiveWriter2 A_0, BookContext A_1)
	{
		this.bookContext = A_1;
		this.archiveWriter = A_0;
		this.workbookContext = A_1.siu;
		this.stream = new System.IO.MemoryStream();
	}
#endregion
	/// <summary>
	/// The stream is handed to ArchiveWriter2.mnr only after the whole body is built, and is closed
	/// and nulled afterwards. Nothing here creates a new stream, so a second call on the same
	/// instance has no stream to write into.
	/// </summary>
	internal void WriteDocument(Document2 A_0, string A_1, ArchiveWriter A_2)
	{
		this.document = A_0;
		this.WriteBody();
		ArchiveWriter2.mnr(A_1, stream, A_2);
		stream.Close();
		this.stream = null;
	}

	/// <summary>
	/// The order of the calls below is the order of the records in the output, so moving a call
	/// changes the layout. Optional sections are skipped when their source is null or empty. Views,
	/// section header, columns, sheet data, tables, objects, groups and named values are always
	/// called, though several of those write nothing when they have no data.
	/// </summary>
	private void WriteBody()
	{
		CellFormat3 sheet = document.gpg;
		RecordBase begin = new RecordBase(129);
		begin.gla((Stream)this.stream);
		Header header = new Header();
		header.adkz(sheet);
		header.gla((Stream)this.stream);
		this.WriteViews();
		this.WriteSectionHeader(sheet, this.workbookContext);
		this.WriteColumns();
		this.WriteSheetData();

		// The presence test uses fer(), but the footer is built from feq().
		if (document.gpg.fer() != null)
		{
			Footer footer = new Footer(sheet.feq());
			footer.gla(this.stream);
		}
		if (sheet.fgq() > 0)
		{
			WriteValueRecord(sheet.fev(), this.stream);
		}
		// xks() is checked for null before Count is read, so a missing list and an empty list are
		// both skipped.
		if (sheet.fez().xks() != null && sheet.fez().xks().Count != 0)
		{
			this.WriteMergeCells(sheet);
		}
		// Both conditions must hold: the fem field must be non-null and fib() must be non-empty.
		if (sheet.fem != null && sheet.fib().Count != 0)
		{
			this.WriteConditionalFormats(sheet);
		}
		if (sheet.fhk().Count != 0)
		{
			this.WriteMetaGroups(sheet);
		}
		if (document.gpl != null && document.gpl.Count > 0)
		{
			this.WriteRows();
		}
		this.WriteTables(sheet);
		// Comments, hyperlinks and bookmarks test only that their inner list is non-null. An empty
		// but non-null list is still written.
		if (document.gpt.kcm != null)
		{
			Comments comments = new Comments(document.gpt.kcm);
			comments.gla(this.stream);
		}
		if (document.gpu.adni != null)
		{
			Hyperlinks hyperlinks = new Hyperlinks(document.gpu.adni);
			hyperlinks.gla(this.stream);
		}
		if (document.gps.adni != null)
		{
			Bookmarks bookmarks = new Bookmarks(document.gps.adni);
			bookmarks.gla(this.stream);
		}
		if (document.gpy != null)
		{
			ColumnRecord columnRecord = new ColumnRecord(document.gpy);
			columnRecord.gla(this.stream);
		}
		this.WriteObjects();
		this.WriteGroups();
		this.WriteNamedValues();
		RecordBase end = new RecordBase(130);
		end.gla(this.stream);
	}

	/// <summary>
	/// Writes nothing when gpv is empty. Otherwise every entry is cast to ChartObject, so any other
	/// type throws InvalidCastException, and each entry becomes one ItemEntry between the 638 and
	/// 640 records.
	/// </summary>
	private void WriteObjects()
	{
		System.Collections.ArrayList objects = document.gpv;
		int count = objects.Count;
		if (count == 0)
		{
			return;
		}
		RecordBase begin = new RecordBase(638);
		begin.gla(this.stream);
		for (int i = 0; i < objects.Count; i++)
		{
			ChartObject chart = (ChartObject)objects[i];
			ItemEntry entry = new ItemEntry(chart);
			entry.gla(this.stream);
		}
		RecordBase end = new RecordBase(640);
		end.gla(this.stream);
	}

	/// <summary>
	/// Skipped when fdv is null or has no groups. Each item of akzs must be a Group.
	/// </summary>
	private void WriteGroups()
	{
		if (document.gpg.fdv == null || document.gpg.fdv.akzs.Count == 0)
		{
			return;
		}
		RecordBase begin = new RecordBase(643);
		begin.gla(this.stream);
		System.Collections.ArrayList groups = document.gpg.fdv.akzs;
		for (int i = 0; i < groups.Count; i++)
		{
			Group group = (Group)groups[i];
			GroupEntry entry = new GroupEntry(group);
			entry.gla(this.stream);
		}
		RecordBase end = new RecordBase(645);
		end.gla(this.stream);
	}

	/// <summary>
	/// The opening record carries the number of entries. Only the Values of gqc are written, never
	/// its keys, and each value must be a string.
	/// </summary>
	private void WriteNamedValues()
	{
		int count = document.gqc.Count;
		if (count == 0)
		{
			return;
		}
		RecordBase begin = new RecordBase(660, count);
		begin.gla(this.stream);
		IEnumerator values = document.gqc.Values.GetEnumerator();
		while (values.MoveNext())
		{
			string value = (string)values.Current;
			NamedValue namedValue = new NamedValue(value);
			namedValue.gla(this.stream);
		}
		RecordBase end = new RecordBase(662);
		end.gla(this.stream);
	}

	private void WriteSectionHeader(CellFormat3 A_0, WorkbookContext2 A_1)
	{
		SectionHeader sectionHeader = new SectionHeader(A_0, A_1);
		sectionHeader.gla(this.stream);
	}

	/// <summary>
	/// Static so it can write to any MemoryStream. It writes a ValueTable header from gdy(), then
	/// one block per cursor of gdw(). A cursor of kind None is skipped entirely, with no descriptor
	/// and no 164 record. Every other cursor gets a descriptor, a kind-specific payload and a
	/// closing 164 record. A kind not listed in the switch gets the descriptor and closing record
	/// but no payload. The 162 record closes the table.
	/// </summary>
	internal static void WriteValueRecord(ValueStore A_0, MemoryStream A_1)
	{
		ValueTable table = new ValueTable(A_0.gdy());
		table.gla(A_1);
		for (int index = 0; index < A_0.gdw().Count; index++)
		{
			ValueCursor cursor = A_0.gdw().xmf(index);
			if (cursor.agat() == ValueKind2.None)
			{
				continue;
			}
			ValueDescriptor descriptor = new ValueDescriptor(cursor);
			descriptor.gla(A_1);
			switch (cursor.agat())
			{
				case ValueKind2.Formula:
				{
					Formula2 formula = (Formula2)cursor.agas();
					FormulaRecord formulaRecord = new FormulaRecord();
					formulaRecord.xrk(formula);
					formulaRecord.gla(A_1);
					break;
				}
				case ValueKind2.CellList:
				{
					ValueList list = (ValueList)cursor.agas();
					// The flag is 1 only when asth() is true and the list has more than one cell.
					// For example, a one-cell list writes 0 even when asth() is true.
					int flag = 0;
					if (list.asth() && list.Count > 1)
					{
						flag = 1;
					}
					RecordBase listBegin = new RecordBase(172, flag);
					listBegin.gla(A_1);
					for (int i = 0; i < list.Count; i++)
					{
						Cell cell = list.asth(i);
						CellRecord4 cellRecord = new CellRecord4();
						cellRecord.glc(cell);
						cellRecord.gla(A_1);
					}
					RecordBase listEnd = new RecordBase(173);
					listEnd.gla(A_1);
					break;
				}
				case ValueKind2.StyleCode:
				{
					StyleCode styleCode = (StyleCode)cursor.agas();
					ValueEncoder encoder = new ValueEncoder();
					encoder.Encode(styleCode);
					encoder.gla(A_1);
					break;
				}
				case ValueKind2.Index:
				{
					ValueIndex valueIndex = (ValueIndex)cursor.agas();
					Range2 range = new Range2(valueIndex);
					range.gla(A_1);
					// A TextValue item becomes a Property record. Any other item is cast to
					// string, so a non-string throws.
					for (int i = 0; i < valueIndex.Count; i++)
					{
						object item = valueIndex.ayvb(i);
						if (item is TextValue)
						{
							Property property = new Property();
							property.akzg((TextValue)item);
							property.gla(A_1);
						}
						else
						{
							StringRecord stringRecord = new StringRecord((string)item);
							stringRecord.gla(A_1);
						}
					}
					RecordBase indexEnd = new RecordBase(166);
					indexEnd.gla(A_1);
					break;
				}
				case ValueKind2.Field:
				{
					Field field = (Field)cursor.agas();
					FieldRecord fieldRecord = new FieldRecord();
					fieldRecord.agsm(field);
					fieldRecord.gla(A_1);
					break;
				}
				case ValueKind2.Reference:
				{
					ValueRef valueRef = (ValueRef)cursor.agas();
					ValueRefRecord valueRefRecord = new ValueRefRecord();
					valueRefRecord.waf(valueRef);
					valueRefRecord.gla(A_1);
					break;
				}
			}
			RecordBase valueEnd = new RecordBase(164);
			valueEnd.gla(A_1);
		}
		RecordBase end = new RecordBase(162);
		end.gla(A_1);
	}

	/// <summary>
	/// The flags header, cell record and layout trailer are always written from fgp(). Then come
	/// the counted tables from fgj(), each closed by 393, and the table list from ffh(), closed by
	/// 395. The cell format captured at the start goes last.
	/// </summary>
	private void WriteTables(CellFormat3 A_0)
	{
		CellFormat format = A_0.fgp();
		SheetFlagsHeader flagsHeader = new SheetFlagsHeader(A_0.fgp());
		flagsHeader.gla(this.stream);
		CellRecord2 cellRecord = new CellRecord2(A_0.fgp());
		cellRecord.gla(this.stream);
		LayoutTrailer trailer = new LayoutTrailer(A_0.fgp());
		trailer.gla(this.stream);
		if (A_0.fgj().Count > 0)
		{
			CountRecord countRecord = new CountRecord(A_0);
			countRecord.gla(this.stream);
			for (int i = 0; i < A_0.fgj().Count; i++)
			{
				TableRecord tableRecord = new TableRecord();
				tableRecord.azhb(A_0.fgj().apaj(i));
				tableRecord.gla(this.stream);
			}
			RecordBase countEnd = new RecordBase(393);
			countEnd.gla(this.stream);
		}
		if (A_0.ffh().Count > 0)
		{
			TableList tableList = new TableList(A_0);
			tableList.gla(this.stream);
			for (int i = 0; i < A_0.ffh().Count; i++)
			{
				TableRecord tableRecord = new TableRecord();
				tableRecord.azhb(A_0.ffh().yrx(i));
				tableRecord.gla(this.stream);
			}
			RecordBase listEnd = new RecordBase(395);
			listEnd.gla(this.stream);
		}
		this.WriteCellFormat(format);
	}

	/// <summary>
	/// Writes the format record followed by the 480 closing record.
	/// </summary>
	private void WriteCellFormat(CellFormat A_0)
	{
		CellFormatRecord formatRecord = new CellFormatRecord();
		formatRecord.aqgv(A_0);
		formatRecord.gla(this.stream);
		RecordBase end = new RecordBase(480);
		end.gla(this.stream);
	}

	/// <summary>
	/// Each entry of gpl must be a Row2. Each entry yields one RowRecord with no enclosing begin or
	/// end record.
	/// </summary>
	private void WriteRows()
	{
		for (int i = 0; i < document.gpl.Count; i++)
		{
			Row2 row = (Row2)document.gpl[i];
			RowRecord rowRecord = new RowRecord();
			rowRecord.aqgu(row);
			rowRecord.gla(this.stream);
		}
	}

	/// <summary>
	/// The empty check repeats the caller's test, so the method is safe to call directly. The group
	/// header is built from the whole collection before the individual MetaRecords are written.
	/// </summary>
	private void WriteMetaGroups(CellFormat3 A_0)
	{
		if (A_0.fhk().Count == 0)
		{
			return;
		}
		MetaGroup metaGroup = new MetaGroup();
		metaGroup.kbv(A_0.fhk());
		metaGroup.gla(this.stream);
		for (int i = 0; i < A_0.fhk().Count; i++)
		{
			Meta meta = A_0.fhk().fzz(i);
			MetaRecord metaRecord = new MetaRecord();
			metaRecord.kbu(meta);
			metaRecord.gla(this.stream);
		}
		RecordBase end = new RecordBase(574);
		end.gla(this.stream);
	}

	/// <summary>
	/// For each counter, the method writes a table record, then for each node a link, the
	/// kind-specific content and a 464 closing record. A node whose kind is not Data, Info or
	/// Pointer still gets the link and the 464 record but no content. Each counter ends with 462.
	/// </summary>
	private void WriteConditionalFormats(CellFormat3 A_0)
	{
		for (int i = 0; i < A_0.fib().Count; i++)
		{
			Counter counter = A_0.fib().jmi(i);
			PropertyTableRecord tableRecord = new PropertyTableRecord();
			tableRecord.FillEntries(counter);
			tableRecord.gla(this.stream);
			for (int j = 0; j < counter.acpr(); j++)
			{
				Node2 node = counter.acpl(j);
				NodeLink link = new NodeLink();
				link.azhc(node);
				link.gla(this.stream);
				if (node.jlx() == NodeKind2.Data)
				{
					this.WriteNodeData(node);
				}
				else if (node.jlx() == NodeKind2.Info)
				{
					this.WriteNodeInfo(node);
				}
				else if (node.jlx() == NodeKind2.Pointer)
				{
					this.WritePointers(node);
				}
				RecordBase nodeEnd = new RecordBase(464);
				nodeEnd.gla(this.stream);
			}
			RecordBase tableEnd = new RecordBase(462);
			tableEnd.gla(this.stream);
		}
	}

	/// <summary>
	/// Writes the data record, one BranchRecord per branch in acpb(), and a closing 466 record.
	/// </summary>
	private void WriteNodeData(Node2 A_0)
	{
		NodeData data = A_0.jlz();
		NodeDataRecord dataRecord = new NodeDataRecord();
		dataRecord.xro(data);
		dataRecord.gla(this.stream);
		for (int i = 0; i < data.acpb().Count; i++)
		{
			Branch branch = data.acpb().anft(i);
			this.WriteBranch(branch);
		}
		RecordBase end = new RecordBase(466);
		end.gla(this.stream);
	}

	private void WriteBranch(Branch A_0)
	{
		BranchRecord branchRecord = new BranchRecord(A_0);
		branchRecord.gla(this.stream);
	}

	/// <summary>
	/// Writes two branches, afob then afoc, then a reference resolved with the workbook context,
	/// and closes with 468.
	/// </summary>
	private void WriteNodeInfo(Node2 A_0)
	{
		NodeInfo data = A_0.jma();
		NodeInfoRecord infoRecord = new NodeInfoRecord(data);
		infoRecord.gla(this.stream);
		this.WriteBranch(data.afob);
		this.WriteBranch(data.afoc);
		Reference reference = new Reference(data.afoz(), this.workbookContext);
		reference.gla(this.stream);
		RecordBase end = new RecordBase(468);
		end.gla(this.stream);
	}

	/// <summary>
	/// akmd and akmf are always written. The optional akme branch and its matching akml reference
	/// appear only together, so the branches and references stay paired: three of each when akme is
	/// set, two otherwise. No closing record is written here because the caller writes 464.
	/// </summary>
	private void WritePointers(Node2 A_0)
	{
		Pointer pointer = A_0.jlk();
		this.WriteBranch(pointer.akmd);
		if (pointer.akme != null)
		{
			this.WriteBranch(pointer.akme);
		}
		this.WriteBranch(pointer.akmf);
		Reference reference = new Reference(pointer.akmt(), this.workbookContext);
		reference.gla(this.stream);
		if (pointer.akme != null)
		{
			reference = new Reference(pointer.akml(), this.workbookContext);
			reference.gla(this.stream);
		}
		reference = new Reference(pointer.akmu(), this.workbookContext);
		reference.gla(this.stream);
	}

	/// <summary>
	/// The opening record carries the entry count, followed by one SheetEntry per item and the
	/// closing 178 record.
	/// </summary>
	private void WriteMergeCells(CellFormat3 A_0)
	{
		Sheet entries = A_0.fez().xks();
		RecordBase begin = new RecordBase(177, entries.Count);
		begin.gla(this.stream);
		for (int i = 0; i < entries.Count; i++)
		{
			ArrowTheme theme = entries.aidt(i);
			SheetEntry sheetEntry = new SheetEntry(theme);
			sheetEntry.gla(this.stream);
		}
		RecordBase end = new RecordBase(178);
		end.gla(this.stream);
	}

	/// <summary>
	/// Writes column segments covering runs of adjacent columns. Nothing is written when there are
	/// no columns and no active fallback. An active fallback (acpx with gax() true) is replaced by
	/// a new CellWriter built from it, and its gaj() becomes the limit. The fallback fills each gap
	/// before a run that starts past the limit, and the tail from max(next, limit) up to 16383.
	/// Example: columns 2,3,4,7 that all merge, with a fallback at 0, give segments 0–1 (fallback),
	/// 2–4, 5–6 (fallback), 7–7 and 8–16383 (fallback).
	/// </summary>
	private void WriteColumns()
	{
		Span columns = this.document.gpg.fez().xls();
		if (columns.Count == 0 && (columns.acpx == null || !columns.acpx.gax()))
		{
			return;
		}
		RecordBase begin = new RecordBase(390);
		begin.gla(this.stream);
		int limit = 16383;
		CellWriter fallback = columns.acpx;
		if (fallback != null)
		{
			if (fallback.gax())
			{
				CellWriter copy = new CellWriter(fallback.gaj(), this.document.gpg, columns.acqb(), fallback);
				fallback = copy;
				limit = copy.gaj();
			}
			else
			{
				fallback = null;
			}
		}
		int next = 0;
		int i = 0;
		while (i < columns.Count)
		{
			CellWriter first = columns.acqe(i);
			// A gap segment is written only when this run does not start right after the previous
			// one, a fallback exists, and the run starts beyond the limit. The gap starts at the
			// limit if next is still below it.
			if (first.gaj() != next && fallback != null && first.gaj() > limit)
			{
				if (next < limit)
				{
					next = limit;
				}
				fallback.gak(next);
				SegmentRecord gap = new SegmentRecord();
				gap.aawc(fallback, first.gaj() - 1, this.workbookContext.ras().hsk(), this.bookContext.six.mpr);
				gap.gla(this.stream);
			}
			first.gak();
			int extra = 0;
			i++;
			while (i < columns.Count)
			{
				CellWriter current = columns.acqe(i);
				// A column extends the run only if its index is exactly the next one and
				// first.gak(current) accepts it. Otherwise i is stepped back so the outer
				// increment lands on this column, which starts the next run.
				if (current.gaj() != first.gaj() + extra + 1 || !first.gak(current))
				{
					i--;
					break;
				}
				extra++;
				i++;
			}
			SegmentRecord segment = new SegmentRecord();
			segment.aawc(first, first.gaj() + extra, this.workbookContext.ras().hsk(), this.bookContext.six.mpr);
			segment.gla(this.stream);
			// next becomes the first column after this run and is used for the following gap check
			// and for the tail.
			next = first.gaj() + extra + 1;
			i++;
		}
		if (fallback != null && next <= 16383)
		{
			if (next < limit)
			{
				next = limit;
			}
			fallback.gak(next);
			SegmentRecord tail = new SegmentRecord();
			tail.aawc(fallback, 16383, this.workbookContext.ras().hsk(), this.bookContext.six.mpr);
			tail.gla(this.stream);
		}
		RecordBase end = new RecordBase(391);
		end.gla(this.stream);
	}

	/// <summary>
	/// Each grid row with cells gets a row header spanning its cells followed by the cells. A row
	/// without cells gets only a header with columns 0 and 0.
	/// </summary>
	private void WriteSheetData()
	{
		RecordBase begin = new RecordBase(145);
		begin.gla(this.stream);
		Grid grid = this.document.gpg.fez();
		for (int i = 0; i < grid.xki().Count; i++)
		{
			GridRow row = grid.xki().abyu(i);
			if (row.ibh().Count != 0)
			{
				this.WriteRowCells(grid, row, row.ibh());
			}
			else
			{
				this.WriteRowHeader(row);
			}
		}
		RecordBase end = new RecordBase(146);
		end.gla(this.stream);
	}

	private void WriteRowHeader(GridRow A_0)
	{
		CellRecord22 rowHeader = new CellRecord22();
		rowHeader.glb(A_0, 0, 0, this.bookContext.six.mpr);
		rowHeader.gla(this.stream);
	}

	/// <summary>
	/// The header range comes from the airc() of the first and last entries, so it depends on A_2
	/// being non-empty, which the caller checks. explicitColumn is true for the first cell and
	/// whenever a cell does not directly follow the previous one: columns 3 then 4 give false, and
	/// 3 then 6 give true.
	/// </summary>
	private void WriteRowCells(Grid A_0, GridRow A_1, System.Collections.ArrayList A_2)
	{
		CellRecord22 rowHeader = new CellRecord22();
		Hashtable table = this.bookContext.six.mpr;
		int firstColumn = ((Cell3)A_2[0]).airc();
		int lastColumn = ((Cell3)A_2[A_2.Count - 1]).airc();
		rowHeader.glb(A_1, firstColumn, lastColumn, table);
		rowHeader.gla(this.stream);
		Cell3 previous = null;
		bool explicitColumn = false;
		for (int i = 0; i < A_2.Count; i++)
		{
			Cell3 cell = (Cell3)A_2[i];
			if (previous == null)
			{
				explicitColumn = true;
			}
			else
			{
				explicitColumn = !(previous.airc() + 1 == cell.airc());
			}
			switch (cell.airj())
			{
				case Align.Blank:
				{
					AlignRecord alignRecord = new AlignRecord();
					alignRecord.atlq(explicitColumn, cell, table);
					alignRecord.gla(this.stream);
					break;
				}
				case Align.Boolean:
				{
					FilePassWriter filePassWriter = new FilePassWriter();
					filePassWriter.WriteFilePass(cell, table);
					filePassWriter.gla(this.stream);
					break;
				}
				case Align.Number:
				case Align.Integer:
				case Align.Date:
				{
					RowStyleRecord rowStyleRecord = new RowStyleRecord();
					rowStyleRecord.xrl(explicitColumn, cell, table);
					rowStyleRecord.gla(this.stream);
					break;
				}
				// Formula cells do not receive the explicitColumn flag, unlike the other kinds.
				case Align.Formula:
				case Align.ArrayFormula:
				{
					ColumnRecord2 columnRecord = new ColumnRecord2();
					columnRecord.qbb(cell, table);
					columnRecord.gla(this.stream);
					break;
				}
				case Align.Error:
				{
					ShiftRecord shiftRecord = new ShiftRecord();
					shiftRecord.qba(explicitColumn, cell, table);
					shiftRecord.gla(this.stream);
					break;
				}
				case Align.Text:
				{
					MergeRecord mergeRecord = new MergeRecord();
					mergeRecord.adld(explicitColumn, cell, table);
					mergeRecord.gla(this.stream);
					break;
				}
			}
			// previous is updated even for a kind with no case in the switch, so such a cell still
			// counts for the adjacency test of the next cell.
			previous = cell;
			// A cell with airf() set is followed by a FlagRecord if aisd() is true, otherwise by a
			// WidthRecord if aiso() is true. Both are built from aisu().
			if (cell.airf())
			{
				if (cell.aisd())
				{
					FlagRecord flagRecord = new FlagRecord(cell.aisu());
					flagRecord.gla(this.stream);
				}
				else if (cell.aiso())
				{
					WidthRecord widthRecord = new WidthRecord(cell.aisu());
					widthRecord.gla(this.stream);
				}
			}
		}
	}

	/// <summary>
	/// Opens with 133 and writes the styles record unconditionally. A spacing record follows only
	/// when feu() is set, then one SettingRecord per attribute item. The block ends with two
	/// closing records, 138 and then 134.
	/// </summary>
	private void WriteViews()
	{
		RecordBase begin = new RecordBase(133);
		begin.gla(this.stream);

		StylesRecord stylesRecord = new StylesRecord();
		stylesRecord.aqgw(document.gpg);
		stylesRecord.gla(this.stream);

		if (document.gpg.feu() != null)
		{
			SpacingRecord spacingRecord = new SpacingRecord();
			spacingRecord.awds(document.gpg);
			spacingRecord.gla(this.stream);
		}
		if (document.gpg.fhe() != null)
		{
			Attributes attributes = document.gpg.fhe();
			for (int i = 0; i < attributes.Count; i++)
			{
				CellItem item = (CellItem)attributes[i];
				SettingRecord settingRecord = new SettingRecord();
				settingRecord.wag(item);
				settingRecord.gla(this.stream);
			}
		}
		RecordBase viewEnd = new RecordBase(138);
		viewEnd.gla(this.stream);
		RecordBase end = new RecordBase(134);
		end.gla(this.stream);
	}
}
