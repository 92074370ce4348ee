/*
 * Writes a sheet's drawing items to a byte sink as a sequence of records. WriteItems resets every
 * item's commands, then walks the top-level items: groups go to the recursive WriteGroup, nested
 * cell-anchored items go to WriteNode, and the rest go to WriteEntry. Only the first item actually
 * written gets an offset from GetOffset. WriteEntry may add content through WriteNodeContent,
 * which sends charts to the chart serializer and other kinds to WriteAttribute. The container's
 * raw drawing-group bytes are written last, split into pieces when they are large.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;

internal class RecordWriter2
{
	private Workbook2 workbook;
	private Worksheet2 sheet;
	private ItemList2 items;
	private ByteSink sink;
	/// <summary>
	/// Created only when the sheet has at least one chart at construction time; otherwise it stays
	/// null, so Chart content depends on charts existing at that point.
	/// </summary>
	private SheetSerializer2 chartSerializer;
	private ArrayList path;
	internal RecordWriter2(Workbook2 workbook, Worksheet2 sheet, ItemList2 items, ByteSink sink)
	{
		this.workbook = workbook;
		this.sheet = sheet;
		this.items = items;
		this.sink = sink;
		path = new ArrayList();
		if (sheet.GetChartList().Count != 0)
		{
			chartSerializer = new SheetSerializer2(workbook, sheet.GetChartOptions(), sheet.GetChartList(), sink);
		}
	}
	internal void WriteItems()
	{
		// Stays true until the first item that is not skipped has been written, so only that item
		// receives an offset from GetOffset.
		bool flag = true;
		foreach (DrawingShape item in items)
		{
			item.Commands().Reset();
		}
		foreach (DrawingShape item2 in items)
		{
			if (item2.IsTagDefault())
			{
				continue;
			}
			if (item2.IsDefault())
			{
				WriteGroup((Folder2)item2, flag);
			}
			else if (item2.IsNested())
			{
				WriteNode(item2, flag);
			}
			else
			{
				WriteEntry(item2, flag);
			}
			flag = false;
		}
		if (items.GetContainer().GetDrawingGroup() != null && items.GetContainer().GetDrawingGroup().RawData != null)
		{
			byte[] data = items.GetContainer().GetDrawingGroup().RawData;
			// Larger data goes out in pieces of 8224 bytes through PayloadBuilder. For example,
			// 20000 bytes is written as 8224, 8224 and then 3552.
			if (data.Length > 8224)
			{
				int offset = 0;
				int remaining = data.Length;
				PayloadBuilder builder = new PayloadBuilder();
				while (remaining > 8224)
				{
					builder.SetData(data, offset, 8224);
					builder.WriteTo(sink);
					offset += 8224;
					remaining = data.Length - offset;
				}
				builder.SetData(data, offset, remaining);
				builder.WriteTo(sink);
				return;
			}
			// Otherwise a single record is written: the ushort 236, the length as a ushort, then
			// the bytes. The length fits because it is at most 8224 here.
			sink.Write((ushort)236);
			sink.Write((ushort)data.Length);
			sink.Write(data);
		}
	}

	internal void WriteGroup(Folder2 group, bool first)
	{
		WriteEntry(group, first);
		// Children never count as first, even when the group itself was first.
		first = false;
		DrawingShape[] array = group.ToArray();
		DrawingShape[] array2 = array;
		foreach (DrawingShape child in array2)
		{
			if (child.IsDefault())
			{
				WriteGroup((Folder2)child, first);
			}
			else
			{
				WriteEntry(child, first);
			}
		}
		// Removes the last element of path, the list handed to SetShape for every entry, once the
		// group and all its descendants are written.
		path.RemoveAt(path.Count - 1);
	}

	internal void WriteNode(DrawingShape shape, bool first)
	{
		PayloadBuilder builder = new PayloadBuilder();
		int offset = 0;
		if (first)
		{
			offset = builder.GetOffset(items, shape);
		}
		CellRecord cell = (CellRecord)shape;
		if (cell.GetAnchor() is SheetRangeModel)
		{
			SheetRangeModel model = (SheetRangeModel)cell.GetAnchor();
			ushort column = model.GetColumn();
			int row = model.CurrentRange().Top;
			Cursor cursor = new Cursor();
			uint code = shape.Code();
			// Writes one anchor per row span. If a merged range covers this column and row, the
			// span is stretched to that merge's bottom, clipped to the range bottom. For rows 2–6
			// with a merge over rows 3–4, the anchors are 2→3, 3→5, 5→6 and 6→7, with code rising
			// by one each time.
			while (row <= model.CurrentRange().Bottom)
			{
				int nextRow = row + 1;
				RangeList ranges = sheet.GetSheetData().GetMergedRanges();
				for (int i = 0; i < ranges.Count; i++)
				{
					CellBounds bounds = ranges.GetAt(i);
					if (column < bounds.Left || column > bounds.Right || row < bounds.Top || row > bounds.Bottom)
					{
						continue;
					}
					if (bounds.Bottom <= model.CurrentRange().Bottom)
					{
						nextRow = bounds.Bottom + 1;
					}
					else
					{
						nextRow = model.CurrentRange().Bottom + 1;
					}
					break;
				}
				StatusRegister status = cell.Commands().GetStatus();
				// The status primary value is raised once for every anchor written.
				status.SetPrimaryValue(status.GetPrimaryValue() + 1);
				builder.SetCellAnchor(cell, offset, column, row, nextRow);
				builder.WriteTo(sink);
				cursor.Init(shape, (int)code++);
				cursor.WriteTo(sink);
				// The offset applies only to the first anchor of the first item.
				offset = 0;
				// Writing stops after the anchor for row 255.
				if (row == 255)
				{
					return;
				}
				row = nextRow;
			}
			return;
		}
		if (cell.GetAnchor() is RecordCollection5)
		{
			string address = cell.Metrics().GetAddress();
			int column = 0;
			int row = 0;
			// Column and row are parsed out of the address string; the row is then narrowed to a
			// byte.
			DateConverter.Parse(address, out column, out row);
			builder.SetAnchor(cell, offset, column, (byte)row);
			builder.WriteTo(sink);
			Cursor cursor = new Cursor();
			cursor.Init(shape, (int)shape.Code());
			cursor.WriteTo(sink);
			return;
		}
		if (cell.GetAnchor() is CellRecord14)
		{
			CellRecord14 summaryRecord = (CellRecord14)cell.GetAnchor();
			byte row = (byte)(summaryRecord.EndRow + 1);
			Cursor cursor = new Cursor();
			uint code = shape.Code();
			EntryList entries = summaryRecord.Summaries();
			for (int i = 0; i < entries.Count(); i++)
			{
				// For n summaries with base row b, entry i gets column b-1-(n-i). With b=10 and
				// n=3, the columns are 6, 7 and 8.
				ushort column = (ushort)(summaryRecord.BaseRow - 1 - (entries.Count() - i));
				StatusRegister status = cell.Commands().GetStatus();
				status.SetPrimaryValue(status.GetPrimaryValue() + 1);
				builder.SetCellAnchor(cell, offset, column, (int)row, (int)(byte)(row + 1));
				builder.WriteTo(sink);
				cursor.Init(shape, (int)code++);
				cursor.WriteTo(sink);
				offset = 0;
				if (row == 255)
				{
					return;
				}
			}
		}
	}

	internal void WriteEntry(DrawingShape shape, bool first)
	{
		PayloadBuilder builder = new PayloadBuilder();
		int offset = 0;
		if (first)
		{
			offset = builder.GetOffset(items, shape);
		}
		builder.SetShape(shape, offset, path);
		builder.WriteTo(sink);
		Cursor cursor = new Cursor();
		cursor.InitDefault(shape);
		cursor.WriteTo(sink);
		// Content follows the shape record only for complete shapes or charts.
		if (shape.IsComplete() || shape.GetAlignment() == NodeKind.Chart)
		{
			WriteNodeContent(shape);
		}
	}

	internal void WriteNodeContent(DrawingShape shape)
	{
		switch (shape.GetAlignment())
		{
		case NodeKind.Connector:
			WriteAttribute(shape, ((ConnectorShape)shape).GetOrCreateHelper());
			break;
		case NodeKind.Format:
			WriteAttribute(shape, ((CopyableFormat)shape).GetOrCreateHelper());
			break;
		case NodeKind.Expression:
			WriteAttribute(shape, ((ExpressionRecord)shape).GetOrCreateHelper());
			break;
		case NodeKind.Chart:
			chartSerializer.WriteChart(((BaseRecord)shape).Target());
			break;
		case NodeKind.Arrow:
			WriteAttribute(shape, ((ArrowShape8)shape).GetOrCreateHelper());
			break;
		case NodeKind.Legend:
			WriteAttribute(shape, ((LegendRecord)shape).GetOrCreateHelper());
			break;
		case NodeKind.State:
			WriteAttribute(shape, ((StateTracker)shape).GetOrCreateHelper());
			break;
		case NodeKind.Color:
			WriteAttribute(shape, ((ColorRecord)shape).GetOrCreateHelper());
			break;
		case NodeKind.Comment:
			WriteAttribute(shape, ((CommentShape)shape).GetOrCreateHelper());
			break;
		case NodeKind.Flag:
			WriteAttribute(shape, ((FlagNode)shape).GetOrCreateHelper());
			break;
		case NodeKind.File:
			WriteAttribute(shape, ((File2)shape).GetContent().GetAttributes());
			break;
		case NodeKind.Grid:
			WriteAttribute(shape, ((GridItem)shape).GetOrCreateHelper());
			break;
		}
	}

	internal void WriteAttribute(DrawingShape shape, AttributeInfo attribute)
	{
		PayloadBuilder builder = new PayloadBuilder();
		builder.Prepare();
		builder.WriteTo(sink);
		EntryTableBuilder tableBuilder = new EntryTableBuilder();
		ushort textLength = 0;
		// A null or empty text both give a length of zero, and in that case no string record is
		// written afterwards.
		if (attribute.GetText() != null && attribute.GetText() != "")
		{
			textLength = (ushort)attribute.GetText().Length;
		}
		ArrayList arrayList = tableBuilder.BuildEntries(shape, attribute, attribute.GetFlags(), textLength);
		tableBuilder.WriteTo(sink);
		if (textLength != 0)
		{
			// The encoded text and the entries returned by BuildEntries are written to the sink as
			// two separate flushes of the same writer.
			RecordWriter3 recordWriter = new RecordWriter3();
			recordWriter.WriteEncodedString(attribute.GetText(), sink);
			recordWriter.WriteTo(sink);
			recordWriter.WriteEntries(arrayList);
			recordWriter.WriteTo(sink);
		}
	}
}
