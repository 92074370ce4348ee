/*
 * Writes a sheet's drawing objects as object and note records through one RecordWriter. WriteCells
 * walks the collection and sends groups to WriteOutlineGroup, shapes flagged by method_71 to
 * WriteFormulaCells, and the rest to WriteCell; it then appends the collection's trailing byte
 * data. Only the first shape written passes the collection to Class1773.method_13 for a drawing
 * id, and later shapes use 0. Some shape kinds are followed by their text through WriteStringCell,
 * and const_5 shapes by chart data through chartWriter.
 */
using System.Collections;

internal partial class SheetWriter3
{
	private Workbook3 workbook;

	private Worksheet4 worksheet;

	private DrawingObjectCollection drawings;

	private RecordWriter writer;

	private Class2054 chartWriter;

	private ArrayList groupStack;

	internal SheetWriter3(Workbook3 workbook, Worksheet4 worksheet, DrawingObjectCollection drawings, RecordWriter writer)
	{
		this.workbook = workbook;
		this.worksheet = worksheet;
		this.drawings = drawings;
		this.writer = writer;
		groupStack = new ArrayList();
		// chartWriter exists only when method_58 is non-empty; WriteCellExtras relies on it for
		// const_5 shapes.
		if (worksheet.method_58().Count != 0)
		{
			chartWriter = new Class2054(workbook, worksheet.method_56(), worksheet.method_58(), writer);
		}
	}

	internal void WriteCells()
	{
		bool isFirst = true;
		// method_62().method_13() runs on every shape before any record is written.
		foreach (object item in drawings)
		{
			((ChartObject)item).method_62().method_13();
		}
		foreach (ChartObject shape in drawings)
		{
			// Shapes for which method_69 is true are skipped and do not use up the isFirst flag.
			if (!shape.method_69())
			{
				if (shape.method_65())
				{
					WriteOutlineGroup((GroupRecord)shape, isFirst);
				}
				else if (shape.method_71())
				{
					WriteFormulaCells(shape, isFirst);
				}
				else
				{
					WriteCell(shape, isFirst);
				}
				isFirst = false;
			}
		}
		if (drawings.method_5().method_9() == null || drawings.method_5().method_9().byte_0 == null)
		{
			return;
		}
		byte[] data = drawings.method_5().method_9().byte_0;
		// Data up to 8224 bytes goes out as one record 236 with a 2-byte length. Longer data is
		// cut into 8224-byte pieces, so 20000 bytes become 8224, 8224 and 3552.
		if (data.Length <= 8224)
		{
			writer.method_8(236);
			writer.method_8((ushort)data.Length);
			writer.method_3(data);
			return;
		}
		int offset = 0;
		int remaining = 0;
		Class1773 record = new Class1773();
		while (true)
		{
			remaining = data.Length - offset;
			if (remaining <= 8224)
			{
				break;
			}
			record.method_10(data, offset, 8224);
			record.method_18(writer);
			offset += 8224;
		}
		record.method_10(data, offset, remaining);
		record.method_18(writer);
	}

	internal void WriteOutlineGroup(GroupRecord group, bool isFirst)
	{
		// The group itself is written first, then its children in order, with nested groups
		// handled recursively; none of the children counts as first.
		WriteCell(group, isFirst);
		isFirst = false;
		foreach (ChartObject item in group.method_241())
		{
			if (item.method_65())
			{
				WriteOutlineGroup((GroupRecord)item, isFirst);
			}
			else
			{
				WriteCell(item, isFirst);
			}
		}
		// Once the whole group is written, drops the last groupStack entry; WriteCell hands
		// groupStack to Class1773.method_17.
		groupStack.RemoveAt(groupStack.Count - 1);
	}

	internal void WriteFormulaCells(ChartObject shape, bool isFirst)
	{
		Class1773 objRecord = new Class1773();
		int drawingId = 0;
		if (isFirst)
		{
			drawingId = objRecord.method_13(drawings, shape);
		}
		ValidationList list = (ValidationList)shape;
		// An AutoFilter2 gets one object per column of its range, with consecutive object ids
		// starting at method_58 and the counter from method_10 raised for each object.
		if (list.get_Tag() is AutoFilter2)
		{
			AutoFilter2 filter = (AutoFilter2)list.get_Tag();
			ushort row = filter.method_35();
			int column = filter.method_36().int_2;
			Class1781 noteRecord = new Class1781();
			int objectId = shape.method_58();
			while (column <= filter.method_36().int_3)
			{
				int nextColumn = column + 1;
				HyperlinkCollection areas = worksheet.method_10().method_130();
				for (int i = 0; i < areas.Count; i++)
				{
					CellArea2 area = areas.method_0(i);
					// An area from method_130 that contains this cell widens the object to the
					// area's last column, capped at the range end. A range of 2 to 6 with an area
					// over 3 to 4 gives objects starting at 2, 3, 5 and 6.
					if (row >= area.StartRow && row <= area.EndRow && column >= area.StartColumn && column <= area.EndColumn)
					{
						if (area.EndColumn > filter.method_36().int_3)
						{
							nextColumn = filter.method_36().int_3 + 1;
						}
						else
						{
							nextColumn = area.EndColumn + 1;
						}
						break;
					}
				}
				Class2193 counter = list.method_62().method_10();
				int count = counter.method_3();
				counter.method_4(count + 1);
				objRecord.method_15(list, drawingId, row, column, nextColumn);
				objRecord.method_18(writer);
				noteRecord.method_10(shape, objectId++);
				noteRecord.method_31(writer);
				drawingId = 0;
				// Column 255 is the last column handled.
				if (column == 255)
				{
					break;
				}
				column = nextColumn;
			}
		}
		else if (list.get_Tag() is FontOptionList)
		{
			string reference = list.method_61().method_166();
			// A FontOptionList gets a single object at the cell parsed from method_166's reference
			// text.
			DateConverter.smethod_3(reference, out int row, out int column);
			objRecord.method_16(list, drawingId, row, (byte)column);
			objRecord.method_18(writer);
			Class1781 noteRecord = new Class1781();
			noteRecord.method_10(shape, shape.method_58());
			noteRecord.method_31(writer);
		}
		else if (list.get_Tag() is NameRecord)
		{
			NameRecord name = (NameRecord)list.get_Tag();
			ushort row = (ushort)name.int_0;
			byte column = (byte)(name.int_2 + 1);
			Class1781 noteRecord = new Class1781();
			int objectId = shape.method_58();
			PivotAxis axis = name.method_42();
			for (int i = 0; i < axis.method_2(); i++)
			{
				// One object per axis.method_2() entry, one column right of int_2: int_0 of 10
				// with 3 entries gives rows 6, 7 and 8.
				row = (ushort)(name.int_0 - 1 - (axis.method_2() - i));
				Class2193 counter = list.method_62().method_10();
				int count = counter.method_3();
				counter.method_4(count + 1);
				objRecord.method_15(list, drawingId, row, column, (byte)(column + 1));
				objRecord.method_18(writer);
				noteRecord.method_10(shape, objectId++);
				noteRecord.method_31(writer);
				drawingId = 0;
				// Because column never changes in this loop, the loop stops after its first object
				// when that column is 255.
				if (column != 255)
				{
					continue;
				}
				break;
			}
		}
	}

	internal void WriteCell(ChartObject shape, bool isFirst)
	{
		// A const_5 shape whose method_236().method_184() is true produces no records.
		if (shape.method_82() == ShapeKind4.const_5 && ((Class2032)shape).method_236().method_184())
		{
			return;
		}
		Class1773 objRecord = new Class1773();
		int drawingId = 0;
		if (isFirst)
		{
			drawingId = objRecord.method_13(drawings, shape);
		}
		objRecord.method_17(shape, drawingId, groupStack);
		objRecord.method_18(writer);
		Class1781 noteRecord = new Class1781();
		noteRecord.method_11(shape);
		noteRecord.method_31(writer);
		// Text or chart data follows only when method_31 is true or the shape is const_5.
		if (shape.method_31() || shape.method_82() == ShapeKind4.const_5)
		{
			WriteCellExtras(shape);
		}
	}

	internal void WriteCellExtras(ChartObject shape)
	{
		// Kinds 8, 9 and 13 to 16, and any kind not listed, add nothing.
		switch (shape.method_82())
		{
		case ShapeKind4.const_22:
			WriteStringCell(shape, ((RoundRectGeometry)shape).method_204());
			break;
		case ShapeKind4.const_19:
			WriteStringCell(shape, ((CellComment)shape).get_OwnerCell().method_4());
			break;
		case ShapeKind4.const_2:
			WriteStringCell(shape, ((LabelShape)shape).method_204());
			break;
		case ShapeKind4.const_3:
			WriteStringCell(shape, ((Class2045)shape).method_204());
			break;
		case ShapeKind4.const_4:
			WriteStringCell(shape, ((Class2033)shape).method_204());
			break;
		case ShapeKind4.const_5:
			chartWriter.method_1(((Class2032)shape).method_235());
			break;
		case ShapeKind4.const_6:
			WriteStringCell(shape, ((TextBoxShape)shape).method_204());
			break;
		case ShapeKind4.const_7:
			WriteStringCell(shape, ((Class2034)shape).method_204());
			break;
		case ShapeKind4.const_10:
			WriteStringCell(shape, ((CheckBoxShape)shape).method_204());
			break;
		case ShapeKind4.const_11:
			WriteStringCell(shape, ((RadioButtonShape)shape).method_204());
			break;
		case ShapeKind4.const_12:
			WriteStringCell(shape, ((ButtonShape)shape).method_204());
			break;
		case ShapeKind4.const_17:
			WriteStringCell(shape, ((Class2039)shape).method_204());
			break;
		case ShapeKind4.const_8:
		case ShapeKind4.const_9:
		case ShapeKind4.const_13:
		case ShapeKind4.const_14:
		case ShapeKind4.const_15:
		case ShapeKind4.const_16:
			break;
		}
	}

	/// <summary>
	/// Writes an object record, then a text record sized by the text length (0 for null or empty
	/// text). When there is text, it also writes a chunk holding the text, followed by a chunk
	/// holding the runs returned by the text record.
	/// </summary>
	internal void WriteStringCell(ChartObject shape, CellFormat4 format)
	{
		Class1773 objRecord = new Class1773();
		objRecord.method_11();
		objRecord.method_18(writer);
		Class1846 textRecord = new Class1846();
		int textLength = 0;
		if (format.method_21() != null && format.method_21() != "")
		{
			textLength = (ushort)format.method_21().Length;
		}
		int runCount = format.method_33();
		ArrayList runs = textRecord.method_10(shape, format, runCount, (ushort)textLength);
		textRecord.vmethod_0(writer);
		if (textLength != 0)
		{
			StringChunk chunk = new StringChunk();
			chunk.method_11(format.method_21(), writer);
			chunk.vmethod_0(writer);
			chunk.method_13(runs);
			chunk.vmethod_0(writer);
		}
	}
}
