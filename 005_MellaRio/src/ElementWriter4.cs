/// <summary>
/// Serializes a list of cell entries to an output stream as encoded records. WriteRoot first runs a
/// preparation call on every entry, then writes each entry that fsr() does not skip: groups go
/// through WriteGroup, entries where fst() is true go through WriteSequence, and all others go
/// through WriteNode. The flag marking the first written entry makes that entry's first record
/// carry a size computed from the whole list. Groups recurse into their children and then drop the
/// last groupStack entry. WriteNode may follow with WriteByKind. After all entries, an optional
/// trailing byte payload is written either as one record or in 8224-byte chunks.
/// </summary>
internal class ElementWriter4
{
	private Session session;

	private Worksheet5 cell;

	private NodeList nodes;

	private OutputStream output;

	/// <summary>
	/// Created only when cell.lhh() has entries and stays null otherwise; the Text case of
	/// WriteByKind calls it.
	/// </summary>
	private ReferenceWriter referenceWriter;

	/// <summary>
	/// Passed to the node encoder for every node; WriteGroup removes its last element after a
	/// group's children are written.
	/// </summary>
	private System.Collections.ArrayList groupStack;

	internal ElementWriter4(Session session, Worksheet5 cell, NodeList nodes, OutputStream output)
	{
		this.session = session;
		this.cell = cell;
		this.nodes = nodes;
		this.output = output;
		groupStack = new System.Collections.ArrayList();
		if (cell.lhh().Count != 0)
		{
			referenceWriter = new ReferenceWriter(session, cell.lhg(), cell.lhh(), output);
		}
	}

	internal void WriteRoot()
	{
		// Skipped entries leave this true, so the flag goes to the first entry actually written.
		bool first = true;
		// Every entry is prepared before any entry is written.
		foreach (CellEntry item in nodes)
		{
			item.fsl().avpf();
		}
		foreach (CellEntry item2 in nodes)
		{
			if (item2.fsr())
			{
				continue;
			}
			if (item2.fsn())
			{
				WriteGroup((NodeGroup)item2, first);
			}
			else if (item2.fst())
			{
				WriteSequence(item2, first);
			}
			else
			{
				WriteNode(item2, first);
			}
			first = false;
		}

		if (nodes.vdd().nti() == null || nodes.vdd().nti().achh == null)
		{
			return;
		}

		byte[] array = nodes.vdd().nti().achh;
		// For a 20000-byte payload, the loop writes two 8224-byte chunks and breaks with 3552
		// bytes left, which are written after the loop. A payload of exactly 8224 bytes takes the
		// single-record branch.
		if (array.Length > 8224)
		{
			int offset = 0;
			int length = 0;
			RecordEncoder encoder = new RecordEncoder();
			while (true)
			{
				length = array.Length - offset;
				if (length <= 8224)
				{
					break;
				}
				encoder.osy(array, offset, 8224);
				encoder.osy(output);
				offset += 8224;
			}
			encoder.osy(array, offset, length);
			encoder.osy(output);
		}
		else
		{
			// Writes record id 236, then the length as a ushort, then the bytes; the length is at
			// most 8224 here.
			output.aaur((ushort)236);
			output.aaur((ushort)array.Length);
			output.aaur(array);
		}
	}

	internal void WriteGroup(NodeGroup group, bool first)
	{
		WriteNode((CellEntry)group, first);
		// A group's children are never treated as first.
		first = false;
		CellEntry[] array = group.akxi();
		foreach (CellEntry child in array)
		{
			if (child.fsn())
			{
				WriteGroup((NodeGroup)child, first);
			}
			else
			{
				WriteNode(child, first);
			}
		}
		groupStack.RemoveAt(groupStack.Count - 1);
	}

	internal void WriteSequence(CellEntry entry, bool first)
	{
		RecordEncoder encoder = new RecordEncoder();
		int size = 0;
		// Only the first record of a first entry carries the size, because size is reset to 0
		// after each record.
		if (first)
		{
			size = encoder.osy(nodes, entry);
		}
		ContainerNode container = (ContainerNode)entry;
		if (container.acjn() is RangeAddress)
		{
			RangeAddress range = (RangeAddress)container.acjn();
			ushort column = range.afrr();
			int row = range.afrs().addq;
			SequenceWriter rangeWriter = new SequenceWriter();
			int rangeIndex = entry.fsi();
			// For rows 2..10, a bound covering this column and rows 4..6 makes row 4 emit nextRow
			// 7. A bound covering rows 4..15 caps nextRow at 11 instead, which ends the loop.
			while (row <= range.afrs().adds)
			{
				int nextRow = row + 1;
				LookupList boundsList = cell.lgb().afqk();
				for (int i = 0; i < boundsList.Count; i++)
				{
					CellBounds bounds = boundsList.los(i);
					if (column < bounds.addo || column > bounds.addp || row < bounds.addq || row > bounds.adds)
					{
						continue;
					}
					if (bounds.adds <= range.afrs().adds)
					{
						nextRow = bounds.adds + 1;
					}
					else
					{
						nextRow = range.afrs().adds + 1;
					}
					break;
				}
				// The counter is incremented once per emitted record.
				CounterRecord counter = container.fsl().avpc();
				counter.angt(counter.angs() + 1);
				encoder.osy((CellEntry)container, size, column, row, nextRow);
				encoder.osy(output);
				rangeWriter.aqtc(entry, rangeIndex++);
				rangeWriter.aqtc(output);
				size = 0;
				// Row 255 stops the loop after its record.
				if (row == 255)
				{
					return;
				}
				row = nextRow;
			}
			return;
		}
		if (container.acjn() is SpecialNode)
		{
			// The text is parsed into a column and row, and the row is truncated to a byte for the
			// encoder.
			string text = container.fsk().lje();
			int column = 0;
			int row = 0;
			AddressFormatter.atyi(text, out column, out row);
			encoder.osy((CellEntry)container, size, column, (byte)row);
			encoder.osy(output);
			SequenceWriter writer = new SequenceWriter();
			writer.aqtc(entry, entry.fsi());
			writer.aqtc(output);
			return;
		}
		// Any other kind of acjn() value writes nothing.
		if (!(container.acjn() is CellData))
		{
			return;
		}

		CellData data = (CellData)container.acjn();
		byte top = (byte)(data.Top + 1);
		SequenceWriter dataWriter = new SequenceWriter();
		int dataIndex = entry.fsi();
		CellList list = data.Tertiary();
		for (int k = 0; k < list.apmf(); k++)
		{
			// With Left 10 and three items, k = 0, 1, 2 gives left = 6, 7, 8; the rows top and
			// top+1 are the same for each item.
			ushort left = (ushort)(data.Left - 1 - (list.apmf() - k));
			CounterRecord counter = container.fsl().avpc();
			counter.angt(counter.angs() + 1);
			encoder.osy((CellEntry)container, size, left, (int)top, (int)(byte)(top + 1));
			encoder.osy(output);
			dataWriter.aqtc(entry, dataIndex++);
			dataWriter.aqtc(output);
			size = 0;
			// top is not changed inside the loop, so a value of 255 limits the output to one
			// record.
			if (top == 255)
			{
				return;
			}
		}
	}

	internal void WriteNode(CellEntry entry, bool first)
	{
		RecordEncoder encoder = new RecordEncoder();
		int size = 0;
		if (first)
		{
			size = encoder.osy(nodes, entry);
		}
		encoder.osy(entry, size, groupStack);
		encoder.osy(output);
		SequenceWriter writer = new SequenceWriter();
		writer.aqtc(entry);
		writer.aqtc(output);
		// Extra per-kind data follows when frt() is true or the kind is Text.
		if (entry.frt() || entry.ftd() == CellDataKind.Text)
		{
			WriteByKind(entry);
		}
	}

	/// <summary>
	/// Each case casts to its node type; kinds not listed write nothing extra.
	/// </summary>
	internal void WriteByKind(CellEntry entry)
	{
		switch (entry.ftd())
		{
		case CellDataKind.List:
			WriteAttribute(entry, ((ListNode)entry).fvq());
			break;
		case CellDataKind.Table:
			WriteAttribute(entry, ((TableNode)entry).fvq());
			break;
		case CellDataKind.Code:
			WriteAttribute(entry, ((CodeNode)entry).fvq());
			break;
		case CellDataKind.Note:
			WriteAttribute(entry, ((NoteNode)entry).fvq());
			break;
		case CellDataKind.Heading:
			WriteAttribute(entry, ((HeadingNode)entry).fvq());
			break;
		case CellDataKind.Image:
			WriteAttribute(entry, ((ImageNode)entry).fvq());
			break;
		case CellDataKind.Link:
			WriteAttribute(entry, ((LinkNode)entry).fvq());
			break;
		case CellDataKind.Text:
			referenceWriter.aflq(((TextNode)entry).aljm());
			break;
		case CellDataKind.Quote:
			WriteAttribute(entry, ((QuoteNode)entry).fvq());
			break;
		case CellDataKind.Emphasis:
			WriteAttribute(entry, ((EmphasisNode)entry).fvq());
			break;
		case CellDataKind.Field:
			WriteAttribute(entry, ((FieldNode)entry).akxl().sys());
			break;
		case CellDataKind.Footnote:
			WriteAttribute(entry, ((FootnoteNode)entry).fvq());
			break;
		}
	}

	internal void WriteAttribute(CellEntry entry, TextValue value)
	{
		RecordEncoder encoder = new RecordEncoder();
		// A parameterless record is written before the attribute block.
		encoder.osy();
		encoder.osy(output);
		AttributeEncoder attributeEncoder = new AttributeEncoder();
		int length = 0;
		// A null or empty string gives length 0; the ushort cast wraps lengths above 65535.
		if (value.vcj() != null && value.vcj() != "")
		{
			length = (ushort)value.vcj().Length;
		}

		int position = value.vco();
		System.Collections.ArrayList arrayList = attributeEncoder.aggb(entry, value, position, (ushort)length);
		attributeEncoder.__n5feceb66ffc86f38d952786c(output);
		// Without a string, only the attribute block is written.
		if (length == 0)
		{
			return;
		}

		// The string is written first, then the list returned by aggb, and each is followed by its
		// own write to output.
		StringEncoder stringEncoder = new StringEncoder();
		stringEncoder.aojx(value.vcj(), output);
		stringEncoder.__n5feceb66ffc86f38d952786c(output);
		stringEncoder.aojx(arrayList);
		stringEncoder.__n5feceb66ffc86f38d952786c(output);
	}
}
