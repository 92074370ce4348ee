/*
 * Serializes a sheet's cells, with their charts, notes, styles, tags and format slots, as nested
 * records through one shared RecordWriter6. CollectEntries drives the main pass: it writes every
 * cell, then chart entries, then fill and border style fields, building a CellEntry2 list whose
 * positions become the indices written into name records. WriteDocument is a separate pass that
 * writes tags for notes, validation rules and merged ranges. The values 4147 and 4148 are written
 * in balanced pairs, some across calls: WriteCell's 4147 is closed by the final 4148 in
 * WriteEntityBody, so these writers must run to completion in the order shown.
 */
using System;
using System.Collections;

internal class ExtensionWriter
	{
		private RecordWriter6 writer;
		private SheetContext3 sheet;
		private WorkbookContext2 workbook;
		private int sheetIndex;

		/// <summary>
		/// Connection taken from the sheet once at construction; WriteFill and WriteCellHeader use
		/// this cached value, while other writers call sheet.tcl() again and chart-related records
		/// use Connection.Chart instead.
		/// </summary>
		private Connection connection;

		internal ExtensionWriter(RecordWriter6 writer, SheetContext3 sheet, int sheetIndex, WorkbookContext2 workbook)
		{
			this.writer = writer;
			this.sheet = sheet;
			this.workbook = workbook;
			this.sheetIndex = sheetIndex;

			this.connection = sheet.tcl();
		}

		/// <summary>
		/// Writes a FillPattern2 for the format, then lets WriteFill(FillPattern2) decide whether a
		/// trailing property list follows; a null format writes nothing at all.
		/// </summary>
		private void WriteFill(CellFormat7 format)
		{
			if (format != null)
			{
				FillPattern2 pattern = new FillPattern2(this.connection, this.sheet.tcm());
				pattern.SetStyle(format);
				pattern.__n5feceb66ffc86f38d952786c(this.writer);
				WriteFill(pattern);
			}
		}

		/// <summary>
		/// Returns the PropertyList it wrote, or null when nothing was written. A list is written
		/// when the style's oqq() is true, or otherwise only when the pattern reports HasChanged,
		/// so an unchanged pattern adds no bytes.
		/// </summary>
		private PropertyList WriteFill(FillPattern2 pattern)
		{
			PropertyList properties = null;
			if (pattern == null)
			{
				return null;
			}
			if (pattern.Style().oqq())
			{
				FillFormat2 format = pattern.Style().oqz();
				properties = new PropertyList();
				properties.abpf(format);
				properties.__n5feceb66ffc86f38d952786c(this.writer);
				FlagsRecord3 flags = null;
				// Only a texture fill can carry the extra flags block; for other fill modes flags
				// stays null and the 4147/4148 pair is skipped.
				if (format.bbej() == FillMode.Texture)
				{
					flags = format.bbel().aghp();
				}
				if (flags != null)
				{
					this.writer.abqh(4147);
					ItemBlock block = new ItemBlock(flags);
					block.__n5feceb66ffc86f38d952786c(this.writer);
					this.writer.abqh(4148);
				}
			}
			else if (pattern.HasChanged())
			{
				properties = new PropertyList();
				properties.abpf(pattern.Style());
				properties.__n5feceb66ffc86f38d952786c(this.writer);
			}
			return properties;
		}

		/// <summary>
		/// Writes nothing when there is neither data nor an index; -1 is the "no index" value here.
		/// When data is present, its xpr() replaces the index argument.
		/// </summary>
		private void WriteValueReference(CellData3 data, int index, int offset, ArrayList entries)
		{
			if (data == null && index == -1)
			{
				return;
			}
			if (data != null)
			{
				index = data.xpr();
			}
			// With an entry list, ProcessEntries may resolve the index to another value; if it
			// does, only that value is written. If it returns -1, the raw index is written
			// followed by the packet itself, so the reader gets the entries inline.
			if (entries != null && entries.Count > 0)
			{
				EntryListPacket packet = new EntryListPacket();
				int found = packet.ProcessEntries(offset, index, entries);
				if (found != -1)
				{
					ValueCommand command = new ValueCommand(found);
					command.__n5feceb66ffc86f38d952786c(this.writer);
					return;
				}
				ValueCommand fallback = new ValueCommand(index);
				fallback.__n5feceb66ffc86f38d952786c(this.writer);
				packet.__n5feceb66ffc86f38d952786c(this.writer);
				return;
			}
			ValueCommand value = new ValueCommand(index);
			value.__n5feceb66ffc86f38d952786c(this.writer);
		}

		/// <summary>
		/// Order matters: the first loop fills entries[0..n-1] with one kind-0 entry per cell, so
		/// chart entries inserted next always start at position n, the cell count passed as start.
		/// Style fields come last and append kind-2 entries after the charts.
		/// </summary>
		internal ArrayList CollectEntries()
		{
			ArrayList entries = new ArrayList();
			int cellIndex = 0;
			while (cellIndex < this.workbook.rpe().Count)
			{
				WriteCell(this.workbook.rpe().aksa(cellIndex), cellIndex);
				entries.Add(new CellEntry2(this.workbook.rpe().aksa(cellIndex), 0));
				cellIndex++;
			}
			int chartOwnerIndex = 0;
			while (chartOwnerIndex < this.workbook.rpe().Count)
			{
				RangeCell owner = this.workbook.rpe().aksa(chartOwnerIndex);
				if (owner.aujt() != null && owner.aujt().Count > 0)
				{
					// Chart entries are inserted into the region after the cell entries, kept
					// sorted by augv, before any of them is written.
					InsertChartEntries(owner, chartOwnerIndex, entries, this.workbook.rpe().Count);
				}
				chartOwnerIndex++;
			}
			// At this point every entry from position n onward is a chart, which WriteChartEntries
			// relies on when it casts aree to Cell.
			WriteChartEntries(entries, this.workbook.rpe().Count);
			int styleIndex = 0;
			while (styleIndex < this.workbook.rpe().Count)
			{
				RangeCell styled = this.workbook.rpe().aksa(styleIndex);
				WriteField(styled.PeekFillStyle(), styleIndex, entries);
				WriteField(styled.PeekBorderStyle(), styleIndex, entries);
				styleIndex++;
			}
			// The header records the writer's current abqh() value as its Sequence and is then
			// registered with the workbook through roj.
			PacketHeader header = new PacketHeader(this.workbook);
			header.Sequence = this.writer.abqh();
			header.__n5feceb66ffc86f38d952786c(this.writer);
			this.workbook.roj(header);
			return entries;
		}

		/// <summary>
		/// Writes up to two field bodies and appends one kind-2 entry per body written. Each body
		/// gets entries.Count as its name index, which is exactly the position of the entry added
		/// right after it.
		/// </summary>
		internal void WriteField(BorderStyle7 style, int index, ArrayList entries)
		{
			if (style == null)
			{
				return;
			}
			// Excluded styles produce neither records nor entries.
			if (style.argr() == AlignmentKind2.Excluded)
			{
				return;
			}
			if (style.argq() != 0)
			{
				// A style already fixed to Mirror or Memory gets a single body, and the entry's
				// mirrored flag is true only for Mirror.
				if (style.argr() != AlignmentKind2.None)
				{
					WriteFieldBody(style, this.sheet.tcm(), index, null, entries.Count);
					AddEntry(style, 2, style.argr() == AlignmentKind2.Mirror, entries);
					return;
				}
				// With the kind still None, two bodies are written, Mirror first and then Memory,
				// and the kind is set back to None afterwards so the style is left as it was
				// found.
				style.argq(AlignmentKind2.Mirror);
				WriteFieldBody(style, this.sheet.tcm(), index, null, entries.Count);
				AddEntry(style, 2, true, entries);
				style.argq(AlignmentKind2.Memory);
				WriteFieldBody(style, this.sheet.tcm(), index, null, entries.Count);
				AddEntry(style, 2, false, entries);
				style.argq(AlignmentKind2.None);
				return;
			}
			// When argq() is zero, each side is written only if its stream exists (argt for
			// Mirror, argz for Memory), and the saved kind is restored after either branch.
			AlignmentKind2 saved = style.argr();
			if (style.argt() != null)
			{
				style.argq(AlignmentKind2.Mirror);
				WriteFieldBody(style, this.sheet.tcm(), index, style.argt(), entries.Count);
				AddEntry(style, 2, true, entries);
			}
			if (style.argz() != null)
			{
				style.argq(AlignmentKind2.Memory);
				WriteFieldBody(style, this.sheet.tcm(), index, style.argz(), entries.Count);
				AddEntry(style, 2, false, entries);
			}
			style.argq(saved);
		}

		/// <summary>
		/// Two nested 4147 blocks are opened and both are closed before returning. The index is
		/// written one-based (index + 1), and count becomes the name index.
		/// </summary>
		internal void WriteFieldBody(BorderStyle7 style, ColorPalette palette, int index, BinaryStream stream, int count)
		{
			HeaderWriter header = new HeaderWriter(Connection.Chart);
			header.pbr(style);
			header.__n5feceb66ffc86f38d952786c(this.writer);
			this.writer.abqh(4147);
			for (int blockIndex = 0; blockIndex < 4; blockIndex++)
			{
				BlockWriter block = new BlockWriter();
				// For block 1, a non-null stream is passed into algp together with the writer, and
				// that block is not serialized separately by the else branch.
				if (blockIndex == 1 && stream != null)
				{
					block.algp((byte)1, stream, this.sheetIndex, this.writer, 0);
				}
				else
				{
					block.algp(blockIndex);
					block.__n5feceb66ffc86f38d952786c(this.writer);
				}
			}
			NameWriter name = new NameWriter();
			name.pch(count);
			name.__n5feceb66ffc86f38d952786c(this.writer);
			this.writer.abqh(4147);
			FlagBlock flags = new FlagBlock();
			flags.__n5feceb66ffc86f38d952786c(this.writer);
			DrawCommand command = new DrawCommand(Connection.Chart, palette);
			// The pixel data is written only when arga() is false; otherwise the DrawCommand is
			// written empty.
			if (!style.arga())
			{
				command.WriteFlaggedPixel(style, false);
			}
			command.__n5feceb66ffc86f38d952786c(this.writer);
			FillPattern2 pattern = new FillPattern2(Connection.Chart, palette);
			pattern.__n5feceb66ffc86f38d952786c(this.writer);
			CountWriter counter = new CountWriter();
			counter.__n5feceb66ffc86f38d952786c(this.writer);
			ReferenceWriter references = new ReferenceWriter(Connection.Chart, palette);
			references.__n5feceb66ffc86f38d952786c(this.writer);
			this.writer.abqh(4148);
			IndexWriter indexWriter = new IndexWriter();
			indexWriter.abpa((ushort)(index + 1));
			indexWriter.__n5feceb66ffc86f38d952786c(this.writer);
			TrailerWriter trailer = new TrailerWriter();
			trailer.anbb(style);
			trailer.__n5feceb66ffc86f38d952786c(this.writer);
			this.writer.abqh(4148);
		}

		/// <summary>
		/// Creates an entry with the given kind and mirrored flag; the kinds used in this file are
		/// 0 for cells, 1 for charts and 2 for style fields.
		/// </summary>
		private void AddEntry(object item, byte kind, bool mirrored, ArrayList entries)
		{
			CellEntry2 entry = new CellEntry2(item, kind);
			entry.areg = mirrored;
			entries.Add(entry);
		}

		/// <summary>
		/// Opens a 4147 block that WriteEntityBody closes with its final 4148, so WriteCell must
		/// always be followed by that call.
		/// </summary>
		private void WriteCell(RangeCell cell, int index)
		{
			WriteCellHeader(cell);
			this.writer.abqh(4147);
			BlockWriter block = new BlockWriter();
			block.algp(this.workbook, cell, this.sheet, this.sheetIndex, this.writer);
			WriteEntityBody(cell, index, cell.GetIndex(), cell.GetCellKind());
		}

		private void WriteCellHeader(RangeCell cell)
		{
			HeaderWriter header = new HeaderWriter(this.connection);
			header.pbr(cell, cell.GetCellKind());
			header.__n5feceb66ffc86f38d952786c(this.writer);
		}

		/// <summary>
		/// First pass: for each cell, writes tags for notes whose abds() satisfies aeck or aeao,
		/// using the note's abcs as object id, and a tag for a validation rule, using 65535.
		/// </summary>
		internal void WriteDocument(WorkbookContext2 document)
		{
			int cellIndex = 0;
			while (cellIndex < document.rpe().Count)
			{
				RangeCell cell = document.rpe().aksa(cellIndex);
				if (cell.PeekNotes() != null)
				{
					int noteIndex = 0;
					while (noteIndex < cell.Notes().Count())
					{
						BoundsSource note = cell.Notes().GetAt(noteIndex);
						if (note.abds() != null && (note.abds().aeck() || note.abds().aeao()))
						{
							WriteTag(note.abds(), cellIndex, note.abcs);
						}
						noteIndex++;
					}
				}
				if (cell.PeekValidationRule() != null && cell.PeekValidationRule().aeck())
				{
					WriteTag(cell.PeekValidationRule(), cellIndex, 65535);
				}
				cellIndex++;
			}
			// Merged-range tags are numbered after the cells. tagIndex advances for every range,
			// even one with no tag written, so a range's number depends only on its position; for
			// example, with 3 cells, the second range of the first owner gets 4.
			int tagIndex = document.rpe().Count;
			int rangeOwnerIndex = 0;
			while (rangeOwnerIndex < document.rpe().Count)
			{
				RangeCell owner = document.rpe().aksa(rangeOwnerIndex);
				if (owner.MergedRanges().Count != 0)
				{
					int rangeIndex = 0;
					while (rangeIndex < owner.MergedRanges().Count)
					{
						Cell range = owner.MergedRanges().hca(rangeIndex);
						if (range.augo() != null)
						{
							WriteTag(range.augn(), tagIndex, 65535);
						}
						tagIndex++;
						rangeIndex++;
					}
				}
				rangeOwnerIndex++;
			}
		}

		/// <summary>
		/// Writes the cell's object header and attribute block, then its notes, a kind record and
		/// any format slots, and finally closes the block WriteCell opened.
		/// </summary>
		internal void WriteEntityBody(RangeCell cell, int index, int objectId, RecordKind kind)
		{
			bool locked = cell.PeekFormatting() != null ? cell.Formatting().osl : false;
			WriteObjectHeader(65535, index, objectId, locked);
			this.writer.abqh(4147);
			FlagBlock flags = new FlagBlock();
			if (AttributeRules.amnn(cell.GetCellKind()))
			{
				flags.ApplyMode(cell.aujy());
			}
			flags.__n5feceb66ffc86f38d952786c(this.writer);

			// hasContent is true when the formatting exists and its ost() is false, or when a
			// validation rule exists. Failing both, and when the default aktv() exists with ost()
			// false, it becomes true only when auki() is non-null.
			bool hasContent = cell.PeekFormatting() != null ? !cell.Formatting().ost() : false;
			hasContent |= cell.PeekValidationRule() != null;
			if (cell.auiq().aktv() != null && !cell.auiq().aktv().ost() && !hasContent)
			{
				hasContent = cell.auki() != null;
			}

			// When hasContent is true, any missing secondary style, format or attributes falls
			// back to the auiq() defaults, and each record is written even if that default is also
			// null.
			AttributeNode secondary = cell.PeekSecondaryStyle();
			if (secondary == null && hasContent)
			{
				secondary = cell.auiq().aktz();
			}
			if (secondary != null || hasContent)
			{
				DrawCommand command = new DrawCommand(this.sheet.tcl(), this.sheet.tcm());
				if (secondary != null)
				{
					command.WriteIndexedPixel(secondary, index);
				}
				command.__n5feceb66ffc86f38d952786c(this.writer);
			}

			CellFormat7 style = cell.PeekFormattingStyle();
			if (style == null && hasContent)
			{
				style = cell.auiq().akua();
			}
			FillPattern2 pattern = null;
			if (style != null || hasContent)
			{
				pattern = new FillPattern2(this.sheet.tcl(), this.sheet.tcm());
				if (style != null)
				{
					pattern.SetStyle(style);
				}
				pattern.__n5feceb66ffc86f38d952786c(this.writer);
			}
			// WriteFill runs only for a real style; when style is non-null, pattern has just been
			// created above, so it is never null here.
			if (style != null)
			{
				WriteFill(pattern);
			}

			if (cell.auiq().akub() != null)
			{
				CountWriter counter = new CountWriter();
				counter.apou(cell.auiq().akub());
				counter.__n5feceb66ffc86f38d952786c(this.writer);
			}

			if (cell.HasValidation() || cell.IsVisibleCell() || cell.IsHiddenCell())
			{
				FlagsRecord visibility = new FlagsRecord(cell.HasValidation(), cell.IsHiddenCell(), cell.IsVisibleCell());
				visibility.__n5feceb66ffc86f38d952786c(this.writer);
			}

			AttributeRecord attributes = cell.auki();
			if (attributes == null && hasContent)
			{
				attributes = cell.auiq().akty();
			}
			if (attributes != null || hasContent)
			{
				ReferenceWriter references = new ReferenceWriter(this.sheet.tcl(), this.sheet.tcm());
				if (attributes != null)
				{
					references.ryy(attributes, index);
				}
				references.__n5feceb66ffc86f38d952786c(this.writer);
			}

			if (cell.PeekValidationRule() != null && cell.PeekValidationRule().aeas())
			{
				ProtectionFlagsRecord protection = new ProtectionFlagsRecord();
				protection.WriteFlags(cell.PeekValidationRule(), this.sheet.tcl());
				protection.__n5feceb66ffc86f38d952786c(this.writer);
			}

			// hasSymbols remembers that ObjectIdRecord 12 was opened here; its matching
			// EndBlockRecord 12 is written near the end, after the format slots. The 14 pair
			// closes inside this block.
			bool hasSymbols = false;
			if (cell.PeekFormatting() != null && cell.PeekFormatting().ose != null)
			{
				hasSymbols = true;
				ObjectIdRecord first = new ObjectIdRecord();
				first.ahgn(12, 0, index, 0);
				first.__n5feceb66ffc86f38d952786c(this.writer);
				ObjectIdRecord second = new ObjectIdRecord();
				second.ahgn(14, index, 65535, 0);
				second.__n5feceb66ffc86f38d952786c(this.writer);
				SymbolWriter symbols = new SymbolWriter();
				symbols.alfv(0, cell.PeekFormatting().ose);
				symbols.__n5feceb66ffc86f38d952786c(this.writer);
				EndBlockRecord symbolEnd = new EndBlockRecord();
				symbolEnd.aewz(14, 0, 0, 0);
				symbolEnd.__n5feceb66ffc86f38d952786c(this.writer);
			}
			this.writer.abqh(4148);

			if (cell.PeekNotes() != null && cell.PeekNotes().Count() > 0)
			{
				WriteNoteRecords(cell, index, kind);
			}

			// This kind record follows the attribute block and the notes, and comes before any
			// format slots.
			this.writer.abqg(4165);
			this.writer.abqg(2);
			this.writer.abqh((short)cell.GetCellKindValue());

			// Format slots are considered only when the workbook has rpp(), its abbz() and a
			// non-empty slot list.
			if (this.workbook.rpp() != null && this.workbook.rpp().abbz() != null && this.workbook.roi().abbx().Count != 0)
			{
				SlotList slots = this.workbook.roi().abbx();
				// Shared kinds, or a workbook with a single cell whose auld() is true, write the
				// whole slot list. They do so only for index 0, so the list appears once per sheet
				// rather than once per cell.
				bool shared = AttributeRules.amng(cell.GetCellKind())
					|| AttributeRules.amnq(cell.GetCellKind())
					|| AttributeRules.amni(cell.GetCellKind())
					|| (this.workbook.rpe().Count == 1 && cell.auld());
				if (shared)
				{
					if (index == 0)
					{
						foreach (CellFormat6 format in slots)
						{
							WriteFormatEntry(format, format.ttv());
						}
					}
				}
				else
				{
					// Otherwise only the slot whose id equals the cell index is written, and only
					// when its ttp() is true or it has tts() data.
					CellFormat6 format = slots.FindById(index);
					if (format != null && (format.ttp() || format.tts() != null))
					{
						WriteFormatEntry(format, 65535);
					}
				}
			}

			if (hasSymbols)
			{
				EndBlockRecord end = new EndBlockRecord();
				end.aewz(12, 0, 0, 0);
				end.__n5feceb66ffc86f38d952786c(this.writer);
			}
			this.writer.abqh(4148);
		}

		/// <summary>
		/// Writes the session packet alone when ttp() is true. Otherwise it follows it with two
		/// nested blocks holding the formula, position, value reference and a closing block record.
		/// </summary>
		private void WriteFormatEntry(CellFormat6 format, int id)
		{
			SessionFlagPacket session = new SessionFlagPacket(format.ttp(), id);
			session.__n5feceb66ffc86f38d952786c(this.writer);
			if (format.ttp())
			{
				return;
			}
			this.writer.abqh(4147);
			SharedFormulaRecord formula = new SharedFormulaRecord(this.sheet.tcl());
			formula.anay(format.ttr());
			formula.anay(format.ttq());
			formula.__n5feceb66ffc86f38d952786c(this.writer);
			this.writer.abqh(4147);
			ObjectPositionRecord position = new ObjectPositionRecord(false);
			position.__n5feceb66ffc86f38d952786c(this.writer);
			WriteValueReference(format.tts(), format.ttt(), 0, null);
			BlockWriter block = new BlockWriter();
			block.algq();
			block.__n5feceb66ffc86f38d952786c(this.writer);
			this.writer.abqh(4148);
			this.writer.abqh(4148);
		}

		/// <summary>
		/// Skips notes whose abdi() is true. Each other note gets its own object header, using abcs
		/// as the object kind and the cell index as both index and object id, plus its own
		/// 4147/4148 block.
		/// </summary>
		private void WriteNoteRecords(RangeCell cell, int index, RecordKind kind)
		{
			NodeCollection notes = cell.PeekNotes();
			int noteIndex = 0;
			while (noteIndex < cell.PeekNotes().Count())
			{
				BoundsSource note = notes.GetAt(noteIndex);
				if (!note.abdi())
				{
					WriteObjectHeader(note.abcs, index, index, note.abdd().osl);
					this.writer.abqh(4147);
					FlagBlock flags = new FlagBlock();
					flags.ApplyCode(cell.auke());
					flags.__n5feceb66ffc86f38d952786c(this.writer);
					DrawCommand command = new DrawCommand(this.sheet.tcl(), this.sheet.tcm());
					command.WriteFlaggedPixel(note.abdj(), false);
					command.__n5feceb66ffc86f38d952786c(this.writer);
					WriteFill(note.abdl());
					// Unlike in WriteEntityBody, the counter is always written here, and is left
					// empty when abdp() is null.
					CountWriter counter = new CountWriter();
					if (note.abdp() != null)
					{
						counter.apou(note.abdp());
					}
					counter.__n5feceb66ffc86f38d952786c(this.writer);
					ReferenceWriter references = new ReferenceWriter(this.sheet.tcl(), this.sheet.tcm());
					references.ryy(note.abdn(), index);
					references.__n5feceb66ffc86f38d952786c(this.writer);
					if (note.abds() != null && note.abds().aeas())
					{
						ProtectionFlagsRecord protection = new ProtectionFlagsRecord();
						protection.WriteFlags(note.abds(), this.sheet.tcl());
						protection.__n5feceb66ffc86f38d952786c(this.writer);
					}
					this.writer.abqh(4148);
				}
				noteIndex++;
			}
		}

		/// <summary>
		/// Inserts each chart after every entry from start whose augv is less than or equal to its
		/// own, keeping equal keys in insertion order. For example, with existing keys 2 and 5, a
		/// chart with key 3 goes before 5 and one with key 5 is appended.
		/// </summary>
		private void InsertChartEntries(RangeCell cell, int cellIndex, ArrayList entries, int start)
		{
			EntryList5 charts = cell.aujt();
			int chartIndex = 0;
			while (chartIndex < charts.Count)
			{
				Cell chart = charts.hca(chartIndex);
				CellEntry2 entry = new CellEntry2(chart, 1);
				entry.arei = cellIndex;
				entry.arej = chartIndex;
				int position = start;
				// The cast assumes every entry from start onward holds a Cell, which holds because
				// only chart entries are placed there.
				while (position < entries.Count)
				{
					Cell other = (Cell)((CellEntry2)entries[position]).aree;
					if (chart.augv() < other.augv())
					{
						break;
					}
					position++;
				}
				if (position >= entries.Count)
				{
					entries.Add(entry);
				}
				else
				{
					entries.Insert(position, entry);
				}
				chartIndex++;
			}
		}

		/// <summary>
		/// Writes one record group per chart entry from start to the end of the list; position is
		/// the entry's absolute index and is written in the name record along with the chart's
		/// index within its owner.
		/// </summary>
		private void WriteChartEntries(ArrayList entries, int start)
		{
			int position = start;
			while (position < entries.Count)
			{
				CellEntry2 entry = (CellEntry2)entries[position];
				Cell chart = (Cell)entry.aree;
				RangeCell owner = chart.augf();
				owner.GetCellKind();
				HeaderWriter header = new HeaderWriter(Connection.Chart);
				header.pbr(chart);
				header.__n5feceb66ffc86f38d952786c(this.writer);
				this.writer.abqh(4147);
				for (int blockIndex = 0; blockIndex < 4; blockIndex++)
				{
					BlockWriter block = new BlockWriter();
					block.algp(blockIndex);
					block.__n5feceb66ffc86f38d952786c(this.writer);
					// A title string follows block 0 only when augi() is false.
					if (blockIndex == 0 && !chart.augi())
					{
						StringRecord3 title = new StringRecord3(Connection.Chart, chart.augk());
						title.__n5feceb66ffc86f38d952786c(this.writer);
					}
				}
				NameWriter name = new NameWriter();
				name.pch(position, entry.arej);
				name.__n5feceb66ffc86f38d952786c(this.writer);
				this.writer.abqh(4147);
				FlagBlock flags = new FlagBlock();
				flags.__n5feceb66ffc86f38d952786c(this.writer);
				DrawCommand command = new DrawCommand(this.sheet.tcl(), this.sheet.tcm());
				if (!chart.arga())
				{
					command.WriteFlaggedPixel(chart, false);
				}
				command.__n5feceb66ffc86f38d952786c(this.writer);
				FillPattern2 pattern = new FillPattern2(this.sheet.tcl(), this.sheet.tcm());
				pattern.__n5feceb66ffc86f38d952786c(this.writer);
				CountWriter counter = new CountWriter();
				counter.__n5feceb66ffc86f38d952786c(this.writer);
				ReferenceWriter references = new ReferenceWriter(this.sheet.tcl(), this.sheet.tcm());
				references.__n5feceb66ffc86f38d952786c(this.writer);
				this.writer.abqh(4148);
				IndexWriter indexWriter = new IndexWriter();
				// arei is the owning cell's index, written one-based.
				indexWriter.abpa((ushort)(entry.arei + 1));
				indexWriter.__n5feceb66ffc86f38d952786c(this.writer);
				ChartDataRecord data = new ChartDataRecord();
				data.WriteChartData(chart);
				data.__n5feceb66ffc86f38d952786c(this.writer);
				if (this.workbook.rpp() != null && this.workbook.rpp().abbz() != null && this.workbook.roi().abbx().Count != 0)
				{
					SlotList slots = this.workbook.roi().abbx();
					bool shared = AttributeRules.amng(owner.GetCellKind())
						|| AttributeRules.amnq(owner.GetCellKind())
						|| AttributeRules.amni(owner.GetCellKind())
						|| (this.workbook.rpe().Count == 1 && owner.auld());
					// Non-shared owners look up the slot by the chart's augv offset by start, the
					// cell count, so chart slot ids come after cell slot ids.
					if (!shared)
					{
						CellFormat6 format = slots.FindById(chart.augv() + start);
						if (format != null && (format.ttp() || format.tts() != null))
						{
							WriteFormatEntry(format, 65535);
						}
					}
				}
				this.writer.abqh(4148);
				position++;
			}
		}

		/// <summary>
		/// Header layout: 4102 and 8, then kind, index and object id as 16-bit values, then a 1 or
		/// 0 for the locked flag.
		/// </summary>
		private void WriteObjectHeader(int objectKind, int index, int objectId, bool locked)
		{
			this.writer.abqg(4102);
			this.writer.abqg(8);
			this.writer.abqh((ushort)objectKind);
			this.writer.abqh((ushort)index);
			this.writer.abqh((ushort)objectId);
			if (locked)
			{
				this.writer.abqg(1);
			}
			else
			{
				this.writer.abqg(0);
			}
		}

		internal void WriteTag(BorderRecord2 tag, int index, int objectId)
		{
			SharedFormulaRecord formula = new SharedFormulaRecord(this.sheet.tcl());
			formula.anaz(tag);
			formula.__n5feceb66ffc86f38d952786c(this.writer);
			this.writer.abqh(4147);
			ObjectPositionRecord position = new ObjectPositionRecord(false);
			position.WriteRectangleFromBox(tag);
			position.__n5feceb66ffc86f38d952786c(this.writer);
			// The entry list is used only when it is non-empty and aebb() is non-empty; its length
			// becomes the offset. Otherwise a plain value reference is written.
			if (tag.aeay() != null && tag.aeay().Count > 0 && tag.aebb() != null && tag.aebb().Length > 0)
			{
				WriteValueReference(tag.aebf(), tag.rki(), tag.aebb().Length, tag.aeay());
			}
			else
			{
				WriteValueReference(tag.aebf(), tag.rki(), 0, null);
			}
			BlockWriter block = new BlockWriter();
			block.algp(tag, this.sheet, this.sheet.tcl(), tag.adzx);
			block.__n5feceb66ffc86f38d952786c(this.writer);
			// Text is written only when aech() is false and aebb() is neither null nor empty.
			if (!tag.aech() && tag.aebb() != null && tag.aebb() != "")
			{
				StringRecord3 text = new StringRecord3(this.sheet.tcl(), tag.aebb());
				text.__n5feceb66ffc86f38d952786c(this.writer);
			}
			if (!tag.rlf() && tag.aebe())
			{
				WriteModule(tag);
			}
			DataWriter data = new DataWriter();
			data.aymk((byte)4, index, objectId);
			data.__n5feceb66ffc86f38d952786c(this.writer);
			// ObjectIdRecord 2 and EndBlockRecord 2 bracket the format and payload and are written
			// only when at least one of them is present.
			bool flagged = tag.aecj();
			bool hasPayload = tag.adzp != null;
			if (flagged || hasPayload)
			{
				ObjectIdRecord id = new ObjectIdRecord();
				id.ahgn(2, 5, objectId, index);
				id.__n5feceb66ffc86f38d952786c(this.writer);
			}
			if (flagged)
			{
				FormatRecord format = new FormatRecord();
				format.ApplyFormatFlags(tag);
				format.__n5feceb66ffc86f38d952786c(this.writer);
			}
			if (hasPayload)
			{
				// The key stays 0 when rkm() is true. Otherwise it is the XOR of the two values
				// with the low bit flipped; for example, 6 ^ 3 = 5, then 5 ^ 1 = 4.
				int key = 0;
				if (!tag.rkm())
				{
					key = tag.__n4a44dc15364204a80fe80e90() ^ tag.rkj();
					key ^= 1;
				}
				// The key's four bytes overwrite bytes 12 to 15 of adzp itself, so the tag's
				// payload is changed in place.
				Array.Copy(BitConverter.GetBytes(key), 0, tag.adzp, 12, 4);
				int length = tag.adzp.Length;
				// The raw record is four bytes longer than the payload: bytes 157 and 8, two
				// length bytes, then the payload. For example, a 20-byte payload gives a 24-byte
				// record.
				byte[] record = new byte[length + 4];
				record[0] = 157;
				record[1] = 8;
				Array.Copy(BitConverter.GetBytes(length), 0, record, 2, 2);
				Array.Copy(tag.adzp, 0, record, 4, length);
				this.writer.abqh(record);
			}
			if (flagged || hasPayload)
			{
				EndBlockRecord end = new EndBlockRecord();
				end.aewz(2, 0, 0, 0);
				end.__n5feceb66ffc86f38d952786c(this.writer);
			}
			this.writer.abqh(4148);
		}

		/// <summary>
		/// FlagSetter gets 3 when rkr() is true and 2 otherwise, and is updated from the record
		/// before the pixel and fill data are wrapped in one 4147/4148 block.
		/// </summary>
		internal void WriteModule(RecordBase5 record)
		{
			FlagSetter setter;
			if (record.rkr())
			{
				setter = new FlagSetter(3);
			}
			else
			{
				setter = new FlagSetter(2);
			}
			setter.UpdateFlags(record);
			setter.__n5feceb66ffc86f38d952786c(this.writer);
			this.writer.abqh(4147);
			DrawCommand command = new DrawCommand(this.sheet.tcl(), this.sheet.tcm());
			command.WriteFlaggedPixel(record.rkd(), false);
			command.__n5feceb66ffc86f38d952786c(this.writer);
			WriteFill(record.rkf());
			this.writer.abqh(4148);
		}
	}
