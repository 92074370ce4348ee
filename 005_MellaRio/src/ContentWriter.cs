using System;
using System.Collections;

internal class ContentWriter
{
	private ByteSink sink;

	private Workbook2 workbook;

	private WorkbookContext2 context;

	private int sheetIndex;

	private BlockKind3 blockKind;

	internal ContentWriter(ByteSink sink, Workbook2 workbook, int sheetIndex, WorkbookContext2 context)
	{
		this.sink = sink;
		this.workbook = workbook;
		this.context = context;
		this.sheetIndex = sheetIndex;
		blockKind = workbook.GetBlockKind();
	}

	private void WriteStyle(AttrList style)
	{
		if (style == null)
		{
			return;
		}
		FillPatternRecord pattern = new FillPatternRecord(blockKind, workbook.GetPalette());
		pattern.Style = style;
		pattern.WriteTo(sink);
		WriteFillPattern(pattern);
	}

	private ElementBlock WriteFillPattern(FillPatternRecord pattern)
	{
		if (pattern == null)
		{
			return null;
		}
		ElementBlock block = null;
		// Encoded styles write an element block from the decoder; a gradient fill with a format
		// also adds a header block between its own open and close markers.
		if (pattern.Style.IsEncoded())
		{
			ArrayDecoder decoder = pattern.Style.GetDecoder();
			block = new ElementBlock();
			block.Load(decoder);
			block.WriteTo(sink);
			CellFormat9 format = null;
			if (decoder.GetFillKind() == FillKind.Gradient)
			{
				format = decoder.GetFill().GetFormat();
			}
			if (format != null)
			{
				sink.Write(4147);
				HeaderBlock header = new HeaderBlock(format);
				header.WriteTo(sink);
				sink.Write(4148);
			}
		}
		else if (pattern.UsesPalette)
		{
			block = new ElementBlock();
			block.Load(pattern.Style);
			block.WriteTo(sink);
		}
		return block;
	}

	private void WriteRangeValue(FontInfo4 font, int index, int length, ArrayList entries)
	{
		if (font == null && index == -1)
		{
			return;
		}
		// A font takes priority over the passed index.
		if (font != null)
		{
			index = font.GetValueIndex();
		}
		// With entries, the index is resolved against them; on -1 the original index is written,
		// followed by the reader's own data.
		if (entries != null && entries.Count > 0)
		{
			RangeReader reader = new RangeReader();
			int resolved = reader.Resolve(length, index, entries);
			if (resolved == -1)
			{
				ValuePacket packet = new ValuePacket(index);
				packet.WriteTo(sink);
				reader.WriteTo(sink);
				return;
			}
			ValuePacket resolvedPacket = new ValuePacket(resolved);
			resolvedPacket.WriteTo(sink);
			return;
		}
		ValuePacket value = new ValuePacket(index);
		value.WriteTo(sink);
	}

	internal ArrayList CollectFieldEntries()
	{
		ArrayList entries = new ArrayList();
		// Each record is written and then given a kind 0 entry, so entry i matches record i until
		// the item entries are inserted.
		for (int i = 0; i < context.GetRecords().Count; i++)
		{
			WriteCellRecord(context.GetRecords().GetRecord(i), i);
			entries.Add(new CellFormat4(context.GetRecords().GetRecord(i), 0));
		}
		for (int i = 0; i < context.GetRecords().Count; i++)
		{
			CellRecord3 record = context.GetRecords().GetRecord(i);
			if (record.GetItems() != null && record.GetItems().Count > 0)
			{
				InsertItemEntries(record, i, entries, context.GetRecords().Count);
			}
		}
		// The entries list starts with one entry per record, so item entries begin at index Count;
		// only those item entries are written here.
		WriteEntries(entries, context.GetRecords().Count);
		for (int i = 0; i < context.GetRecords().Count; i++)
		{
			CellRecord3 record = context.GetRecords().GetRecord(i);
			// Item flags run after the sorted item entries are written, so each added entry takes
			// the next list position, and WriteItemBody receives entries.Count before AddEntry
			// appends it.
			WriteItemFlags(record.GetPrimarySeries(), i, entries);
			WriteItemFlags(record.GetSecondarySeries(), i, entries);
		}
		DocumentSnapshot snapshot = new DocumentSnapshot(context);
		// The snapshot keeps the sink position from just before it is written, and the context
		// stores it for later steps.
		snapshot.Position = sink.GetPosition();
		snapshot.WriteTo(sink);
		context.SetSnapshot(snapshot);
		return entries;
	}

	internal void WriteItemFlags(ChartSeries3 series, int index, ArrayList entries)
	{
		if (series == null)
		{
			return;
		}
		if (series.Alignment == LevelKind.Hidden)
		{
			return;
		}
		if (series.Position == 0)
		{
			// The series alignment is switched to Category and then Value so each body is written
			// for one side, then restored so the caller sees it unchanged.
			LevelKind alignment = series.Alignment;
			if (series.CategoryReference != null)
			{
				series.SetAlignment(LevelKind.Category);
				WriteItemBody(series, workbook.GetPalette(), index, series.CategoryReference, entries.Count);
				AddEntry(series, 2, true, entries);
			}
			if (series.ValueReference != null)
			{
				series.SetAlignment(LevelKind.Value);
				WriteItemBody(series, workbook.GetPalette(), index, series.ValueReference, entries.Count);
				AddEntry(series, 2, false, entries);
			}
			series.SetAlignment(alignment);
			return;
		}
		if (series.Alignment != LevelKind.Both)
		{
			WriteItemBody(series, workbook.GetPalette(), index, null, entries.Count);
			AddEntry(series, 2, series.Alignment == LevelKind.Category, entries);
			return;
		}
		// Both is split into two bodies, Category first then Value, each with its own entry; the
		// alignment is set back to Both afterwards.
		series.SetAlignment(LevelKind.Category);
		WriteItemBody(series, workbook.GetPalette(), index, null, entries.Count);
		AddEntry(series, 2, true, entries);
		series.SetAlignment(LevelKind.Value);
		WriteItemBody(series, workbook.GetPalette(), index, null, entries.Count);
		AddEntry(series, 2, false, entries);
		series.SetAlignment(LevelKind.Both);
	}

	internal void WriteItemBody(ChartSeries3 series, ColorPalette palette, int index, CellRange6 reference, int position)
	{
		StatusPacket status = new StatusPacket(BlockKind3.Chart);
		status.WriteRecordData(series);
		status.WriteTo(sink);
		sink.Write(4147);
		// Four end records are written with indexes 0 to 3; when a reference is given, slot 1 is
		// configured from that range instead of being written as a plain end record.
		for (int i = 0; i < 4; i++)
		{
			EndRecord end = new EndRecord();
			if (i == 1 && reference != null)
			{
				end.Configure((byte)1, reference, sheetIndex, sink, 0);
				continue;
			}
			end.Configure(i);
			end.WriteTo(sink);
		}
		DescriptorRecord descriptor = new DescriptorRecord();
		descriptor.SetIndex(position);
		descriptor.WriteTo(sink);
		sink.Write(4147);
		EndMarker marker = new EndMarker();
		marker.WriteTo(sink);
		SpritePacket sprite = new SpritePacket(BlockKind3.Chart, palette);
		if (!series.HasFrame())
		{
			sprite.WriteFrame((AttributeRecord)series, false);
		}
		sprite.WriteTo(sink);
		FillPatternRecord fill = new FillPatternRecord(BlockKind3.Chart, palette);
		fill.WriteTo(sink);
		ListMarker listMarker = new ListMarker();
		listMarker.WriteTo(sink);
		ReferenceRecord2 referenceRecord = new ReferenceRecord2(BlockKind3.Chart, palette);
		referenceRecord.WriteTo(sink);
		sink.Write(4148);
		CountRecord2 count = new CountRecord2();
		// The count is stored one-based, so record index 0 is written as 1.
		count.SetCount((ushort)(index + 1));
		count.WriteTo(sink);
		ItemRecord item = new ItemRecord();
		item.Load(series);
		item.WriteTo(sink);
		sink.Write(4148);
	}

	private void AddEntry(object source, byte kind, bool primary, ArrayList entries)
	{
		CellFormat4 entry = new CellFormat4(source, kind);
		entry.IsPrimary = primary;
		entries.Add(entry);
	}

	private void WriteCellRecord(CellRecord3 record, int index)
	{
		WriteRecordHeader(record);
		sink.Write(4147);
		EndRecord end = new EndRecord();
		end.Configure(context, record, workbook, sheetIndex, sink);
		WriteGroupItems(record, index, record.GetGroupIndex(), record.GetKind());
	}

	private void WriteRecordHeader(CellRecord3 record)
	{
		StatusPacket status = new StatusPacket(blockKind);
		status.WriteItemHeader(record, record.GetKind());
		status.WriteTo(sink);
	}

	internal void WriteDocument(WorkbookContext2 document)
	{
		for (int index = 0; index < document.GetRecords().Count; index++)
		{
			CellRecord3 record = document.GetRecords().GetRecord(index);
			if (record.GetItemList() != null)
			{
				for (int i = 0; i < record.GetEntries().GetCount(); i++)
				{
					CellRecord7 entry = record.GetEntries().GetEntry(i);
					if (entry.GetBorder() != null && (entry.GetBorder().IsVisible() || entry.GetBorder().IsSet()))
					{
						WriteAttributes(entry.GetBorder(), index, entry.Id);
					}
				}
			}
			if (record.GetBorder() != null && record.GetBorder().IsVisible())
			{
				// 65535 stands in as the id when the border belongs to the record itself rather
				// than to one of its entries.
				WriteAttributes(record.GetBorder(), index, 65535);
			}
		}
		// Cell border attributes are numbered after the records, so the first cell position equals
		// the record count and rises for every cell in a record with items, whether or not it has
		// border data.
		int position = document.GetRecords().Count;
		for (int index = 0; index < document.GetRecords().Count; index++)
		{
			CellRecord3 record = document.GetRecords().GetRecord(index);
			if (record.GetItems() == null || record.GetCells().Count == 0)
			{
				continue;
			}
			for (int i = 0; i < record.GetCells().Count; i++)
			{
				Cell2 cell = record.GetCells().GetItem(i);
				if (cell.GetBorderData() != null)
				{
					WriteAttributes(cell.GetBorderOptions(), position, 65535);
				}
				position++;
			}
		}
	}

	internal void WriteGroupItems(CellRecord3 record, int index, int groupIndex, TokenKind5 kind)
	{
		// Shown is read only when a layout exists; without one the parameters record marks the
		// group as not shown.
		bool shown = record.GetLayout() == null ? false : record.GetFormat().Shown;
		WriteParametersRecord(65535, index, groupIndex, shown);
		sink.Write(4147);
		EndMarker marker = new EndMarker();
		if (ShapeCollection2.IsCommentKind(record.GetKind()))
		{
			marker.SetValue(record.GetMarkerValue());
		}
		marker.WriteTo(sink);
		// Inherited turns on when the record has a non-empty layout format or a border, or failing
		// those, its own attributes next to a non-empty parts format. Then frame, fill and
		// reference records are written even when their own values are missing.
		bool inherited = record.GetLayout() != null && !record.GetFormat().IsEmpty();
		inherited |= record.GetBorder() != null;
		if (record.GetParts().GetFormat() != null && !record.GetParts().GetFormat().IsEmpty() && !inherited)
		{
			inherited = record.GetOwnAttributes() != null;
		}
		AttributeRecord frame = record.GetFrame();
		if (frame == null && inherited)
		{
			frame = record.GetParts().GetFrame();
		}
		if (frame != null || inherited)
		{
			SpritePacket sprite = new SpritePacket(workbook.GetBlockKind(), workbook.GetPalette());
			if (frame != null)
			{
				sprite.WritePixelData(frame, index);
			}
			sprite.WriteTo(sink);
		}
		AttrList style = record.GetFillStyle();
		if (style == null && inherited)
		{
			style = record.GetParts().GetStyle();
		}
		if (style != null || inherited)
		{
			FillPatternRecord fill = new FillPatternRecord(workbook.GetBlockKind(), workbook.GetPalette());
			if (style != null)
			{
				fill.Style = style;
			}
			fill.WriteTo(sink);
			if (style != null)
			{
				WriteFillPattern(fill);
			}
		}
		if (record.GetParts().GetMarker() != null)
		{
			ListMarker listMarker = new ListMarker();
			listMarker.Load(record.GetParts().GetMarker());
			listMarker.WriteTo(sink);
		}
		if (record.GetFirstFlag() || record.GetThirdFlag() || record.GetSecondFlag())
		{
			ThreeFlagPacket flags = new ThreeFlagPacket(record.GetFirstFlag(), record.GetSecondFlag(), record.GetThirdFlag());
			flags.WriteTo(sink);
		}
		AttributeBuilder attributes = record.GetOwnAttributes();
		if (attributes == null && inherited)
		{
			attributes = record.GetParts().GetAttributes();
		}
		if (attributes != null || inherited)
		{
			ReferenceRecord2 reference = new ReferenceRecord2(workbook.GetBlockKind(), workbook.GetPalette());
			if (attributes != null)
			{
				reference.Load(attributes, index);
			}
			reference.WriteTo(sink);
		}
		if (record.GetBorder() != null && record.GetBorder().HasFormat())
		{
			StyleRecord4 styleRecord = new StyleRecord4();
			styleRecord.Load(record.GetBorder(), workbook.GetBlockKind());
			styleRecord.WriteTo(sink);
		}
		bool hasOffsets = false;
		if (record.GetLayout() != null && record.GetLayout().Offsets != null)
		{
			hasOffsets = true;
			ParametersPacket first = new ParametersPacket();
			first.WriteParameters(12, 0, index, 0);
			first.WriteTo(sink);
			ParametersPacket second = new ParametersPacket();
			second.WriteParameters(14, index, 65535, 0);
			second.WriteTo(sink);
			OffsetRecord offset = new OffsetRecord();
			offset.SetOffsets(0, record.GetLayout().Offsets);
			offset.WriteTo(sink);
			AreaRecord area = new AreaRecord();
			area.SetBounds(14, 0, 0, 0);
			area.WriteTo(sink);
		}
		sink.Write(4148);
		if (record.GetItemList() != null && record.GetItemList().GetCount() > 0)
		{
			WriteCellFormats(record, index, kind);
		}
		sink.WriteShort(4165);
		sink.WriteShort(2);
		sink.Write((short)record.GetCode());
		if (context.GetOptions() != null && context.GetOptions().GetTable() != null && context.GetSettings().GetFields().Count != 0)
		{
			CellCollection2 fields = context.GetSettings().GetFields();
			if (ShapeCollection2.IsGroupKind(record.GetKind()) || ShapeCollection2.IsTitleKind(record.GetKind()) || ShapeCollection2.IsLineKind(record.GetKind()) || (context.GetRecords().Count == 1 && record.IsStandalone()))
			{
				// For group, title, line or single standalone records, every field is written
				// once, with the record at index 0.
				if (index == 0)
				{
					foreach (FieldRecord field in fields)
					{
						WriteField(field, field.GetIndex());
					}
				}
			}
			else
			{
				FieldRecord field = fields.GetField(index);
				if (field != null && (field.IsEmpty() || field.GetFont() != null))
				{
					WriteField(field, 65535);
				}
			}
		}
		// The closing area record pairs with the 12 and 14 parameter packets written above when
		// layout offsets exist.
		if (hasOffsets)
		{
			AreaRecord closing = new AreaRecord();
			closing.SetBounds(12, 0, 0, 0);
			closing.WriteTo(sink);
		}
		sink.Write(4148);
	}

	private void WriteField(FieldRecord field, int index)
	{
		TypedHeaderWriter header = new TypedHeaderWriter(field.IsEmpty(), index);
		header.WriteTo(sink);
		// An empty field writes only its typed header, with no nested body.
		if (field.IsEmpty())
		{
			return;
		}
		sink.Write(4147);
		CellWriter2 writer = new CellWriter2(workbook.GetBlockKind());
		writer.Add(field.GetFirstCell());
		writer.Add(field.GetSecondCell());
		writer.WriteTo(sink);
		sink.Write(4147);
		PlotAreaRecord plotArea = new PlotAreaRecord(false);
		plotArea.WriteTo(sink);
		WriteRangeValue(field.GetFont(), field.GetFontIndex(), 0, null);
		EndRecord end = new EndRecord();
		end.MarkLast();
		end.WriteTo(sink);
		sink.Write(4148);
		sink.Write(4148);
	}

	private void WriteCellFormats(CellRecord3 record, int index, TokenKind5 kind)
	{
		ItemList list = record.GetItemList();
		for (int i = 0; i < list.GetCount(); i++)
		{
			CellRecord7 entry = list.GetEntry(i);
			if (entry.IsSkipped())
			{
				continue;
			}
			WriteParametersRecord(entry.Id, index, index, entry.GetFormat().Shown);
			sink.Write(4147);
			EndMarker marker = new EndMarker();
			marker.SetValue(record.GetEndValue());
			marker.WriteTo(sink);
			SpritePacket sprite = new SpritePacket(workbook.GetBlockKind(), workbook.GetPalette());
			sprite.WriteFrame(entry.GetFrame(), false);
			sprite.WriteTo(sink);
			WriteStyle(entry.GetFillStyle());
			ListMarker listMarker = new ListMarker();
			if (entry.GetMarker() != null)
			{
				listMarker.Load(entry.GetMarker());
			}
			listMarker.WriteTo(sink);
			ReferenceRecord2 reference = new ReferenceRecord2(workbook.GetBlockKind(), workbook.GetPalette());
			reference.Load(entry.GetAttributes(), index);
			reference.WriteTo(sink);
			if (entry.GetBorder() != null && entry.GetBorder().HasFormat())
			{
				StyleRecord4 styleRecord = new StyleRecord4();
				styleRecord.Load(entry.GetBorder(), workbook.GetBlockKind());
				styleRecord.WriteTo(sink);
			}
			sink.Write(4148);
		}
	}

	private void InsertItemEntries(CellRecord3 record, int recordIndex, ArrayList entries, int start)
	{
		RecordCollection8 items = record.GetItems();
		for (int i = 0; i < items.Count; i++)
		{
			Cell2 cell = items.GetItem(i);
			CellFormat4 entry = new CellFormat4(cell, 1);
			entry.RecordIndex = recordIndex;
			entry.ItemIndex = i;
			int position = start;
			// Entries from index start onward are kept sorted by cell order; an item is inserted
			// after every entry with an equal or lower order, so ties keep their insertion order.
			// Example: orders 1,3 with a new 3 gives 1,3,3, the new entry placed last.
			while (position < entries.Count && cell.GetOrder() >= ((Cell2)((CellFormat4)entries[position]).Source).GetOrder())
			{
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
		}
	}

	private void WriteEntries(ArrayList entries, int start)
	{
		for (int index = start; index < entries.Count; index++)
		{
			CellFormat4 entry = (CellFormat4)entries[index];
			Cell2 cell = (Cell2)entry.Source;
			CellRecord3 record = cell.GetRecord();
			record.GetKind();
			StatusPacket status = new StatusPacket(BlockKind3.Chart);
			status.WriteStatusFlag(cell);
			status.WriteTo(sink);
			sink.Write(4147);
			for (int i = 0; i < 4; i++)
			{
				EndRecord end = new EndRecord();
				end.Configure(i);
				end.WriteTo(sink);
				if (i == 0 && !cell.IsHidden())
				{
					StringRecord5 text = new StringRecord5(BlockKind3.Chart, cell.GetText());
					text.WriteTo(sink);
				}
			}
			DescriptorRecord descriptor = new DescriptorRecord();
			descriptor.SetIndex(index, entry.ItemIndex);
			descriptor.WriteTo(sink);
			sink.Write(4147);
			EndMarker marker = new EndMarker();
			marker.WriteTo(sink);
			SpritePacket sprite = new SpritePacket(workbook.GetBlockKind(), workbook.GetPalette());
			if (!cell.HasFrame())
			{
				sprite.WriteFrame((AttributeRecord)cell, false);
			}
			sprite.WriteTo(sink);
			FillPatternRecord fill = new FillPatternRecord(workbook.GetBlockKind(), workbook.GetPalette());
			fill.WriteTo(sink);
			ListMarker listMarker = new ListMarker();
			listMarker.WriteTo(sink);
			ReferenceRecord2 reference = new ReferenceRecord2(workbook.GetBlockKind(), workbook.GetPalette());
			reference.WriteTo(sink);
			sink.Write(4148);
			CountRecord2 count = new CountRecord2();
			// The count is one-based from the owning record index, so entry.RecordIndex 0 is
			// written as 1.
			count.SetCount((ushort)(entry.RecordIndex + 1));
			count.WriteTo(sink);
			FormatRecord format = new FormatRecord();
			format.Load(cell);
			format.WriteTo(sink);
			if (context.GetOptions() != null && context.GetOptions().GetTable() != null && context.GetSettings().GetFields().Count != 0)
			{
				CellCollection2 fields = context.GetSettings().GetFields();
				if (!ShapeCollection2.IsGroupKind(record.GetKind()) && !ShapeCollection2.IsTitleKind(record.GetKind()) && !ShapeCollection2.IsLineKind(record.GetKind()) && (context.GetRecords().Count != 1 || !record.IsStandalone()))
				{
					// Field positions after the records line up with item order plus the record
					// count, matching the item entries that start at start.
					FieldRecord field = fields.GetField(cell.GetOrder() + start);
					if (field != null && (field.IsEmpty() || field.GetFont() != null))
					{
						WriteField(field, 65535);
					}
				}
			}
			sink.Write(4148);
		}
	}

	private void WriteParametersRecord(int id, int first, int second, bool shown)
	{
		// The header declares an eight-byte body: id, first, second and the shown flag, each two
		// bytes. Values above 65535 are cut to their low 16 bits.
		sink.WriteShort(4102);
		sink.WriteShort(8);
		sink.Write((ushort)id);
		sink.Write((ushort)first);
		sink.Write((ushort)second);
		if (shown)
		{
			sink.WriteShort(1);
		}
		else
		{
			sink.WriteShort(0);
		}
	}

	internal void WriteAttributes(BorderOptions options, int index, int id)
	{
		CellWriter2 writer = new CellWriter2(workbook.GetBlockKind());
		writer.Load(options);
		writer.WriteTo(sink);
		sink.Write(4147);
		PlotAreaRecord plotArea = new PlotAreaRecord(false);
		plotArea.WriteBounds(options);
		plotArea.WriteTo(sink);
		if (options.GetEntries() != null && options.GetEntries().Count > 0 && options.GetText() != null && options.GetText().Length > 0)
		{
			WriteRangeValue(options.GetFont(), options.GetFontIndex(), options.GetText().Length, options.GetEntries());
		}
		else
		{
			WriteRangeValue(options.GetFont(), options.GetFontIndex(), 0, null);
		}
		EndRecord end = new EndRecord();
		end.Configure(options, workbook, workbook.GetBlockKind(), options.Mode);
		end.WriteTo(sink);
		// Text is written only when the options are not automatic and the text is not empty.
		if (!options.IsAuto() && options.GetText() != null && options.GetText() != "")
		{
			StringRecord5 text = new StringRecord5(workbook.GetBlockKind(), options.GetText());
			text.WriteTo(sink);
		}
		if (!options.IsDeleted() && options.IsLinked())
		{
			WriteColumnData((BlockContext)options);
		}
		BlockRecord block = new BlockRecord();
		block.SetRange(4, index, id);
		block.WriteTo(sink);
		bool hasControl = options.HasControl();
		bool hasData = options.Data != null;
		if (hasControl || hasData)
		{
			ParametersPacket parameters = new ParametersPacket();
			parameters.WriteParameters(2, 5, id, index);
			parameters.WriteTo(sink);
		}
		if (hasControl)
		{
			ControlSequencePacket control = new ControlSequencePacket();
			control.BuildControlSequence(options);
			control.WriteTo(sink);
		}
		if (hasData)
		{
			// A raw block keeps key 0; otherwise the key is the id XOR the stored key with the low
			// bit flipped. Example: id 5, key 3 gives 6, then 7.
			int key = 0;
			if (!options.IsRaw())
			{
				key = options.GetId() ^ options.GetKey();
				key ^= 1;
			}
			// The computed key overwrites bytes 12 to 15 of Data in place, so Data must be at
			// least 16 bytes long and keeps the change after this call.
			Array.Copy(BitConverter.GetBytes(key), 0, options.Data, 12, 4);
			int length = options.Data.Length;
			// The record is a four-byte header (two type bytes, two length bytes) followed by the
			// whole of Data.
			byte[] record = new byte[length + 4];
			record[0] = 157;
			record[1] = 8;
			// Only the low two bytes of the length go into the header, so Data longer than 65535
			// bytes would write a wrong length.
			Array.Copy(BitConverter.GetBytes(length), 0, record, 2, 2);
			Array.Copy(options.Data, 0, record, 4, length);
			sink.Write(record);
		}
		if (hasControl || hasData)
		{
			AreaRecord area = new AreaRecord();
			area.SetBounds(2, 0, 0, 0);
			area.WriteTo(sink);
		}
		sink.Write(4148);
	}

	internal void WriteColumnData(BlockContext block)
	{
		BlockMarker marker;
		// Extended blocks use marker kind 3, others kind 2.
		if (block.IsExtended())
		{
			marker = new BlockMarker(3);
		}
		else
		{
			marker = new BlockMarker(2);
		}
		marker.Load(block);
		marker.WriteTo(sink);
		sink.Write(4147);
		SpritePacket sprite = new SpritePacket(workbook.GetBlockKind(), workbook.GetPalette());
		sprite.WriteFrame(block.GetFrame(), false);
		sprite.WriteTo(sink);
		WriteStyle(block.GetFillStyle());
		sink.Write(4148);
	}
}
