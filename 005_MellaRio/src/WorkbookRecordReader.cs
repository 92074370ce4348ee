/*
 * Reads the drawing-object part of a worksheet or chart record stream and turns it into shape
 * objects. ReadRecords loops over type 60 and 236 records. It takes the container header to build
 * the ItemList2 held in shapes. Then, for each object, it gathers the drawing bytes, reads the
 * type 93 record that follows and hands both to ReadShape. ReadShape builds the matching shape
 * class, decodes its property records through ReadShapeRecords and runs a per-kind reader for
 * sub-chunks or type 438 text records. Every read goes through LoadBuffer, which overwrites the
 * shared recordType, recordData and recordLength. Open groups wait on groupStack until CloseGroups
 * rescales their children and pops them.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Keeps one parse cursor over the stream plus the shared record buffers, so only one read sequence
/// may run on an instance at a time.
/// </summary>
internal class WorkbookRecordReader
{
	/// <summary>
	/// Fills recordData and recordLength on every LoadBuffer call; a nested reader for charts is
	/// given this same parser.
	/// </summary>
	private RecordParser2 recordParser;

	/// <summary>
	/// Two-byte scratch buffer passed to each stream.bblo call that reads a record type or length.
	/// </summary>
	private byte[] headerBuffer;

	private RecordStream stream;

	/// <summary>
	/// Type of the record last read; loops compare it after each read, so any call that reads ahead
	/// changes it.
	/// </summary>
	private ushort recordType;

	/// <summary>
	/// Payload of the record last loaded. Offsets into it are only valid until the next LoadBuffer
	/// call.
	/// </summary>
	private byte[] recordData;

	/// <summary>
	/// Payload length of the record last loaded. ReadTextObject also sets it directly when it skips
	/// a record without loading it.
	/// </summary>
	private ushort recordLength;

	private Workbook2 workbook;

	private Worksheet2 worksheet;

	/// <summary>
	/// List that receives each finished shape; it is replaced when a container header is read, or
	/// taken from the worksheet when none was seen.
	/// </summary>
	private ItemList2 shapes;

	/// <summary>
	/// Either a WorkbookContext2, when reading a chart's drawing, or a Worksheet2; SetShapes and
	/// OwnerIsSheet branch on this.
	/// </summary>
	private object owner;

	/// <summary>
	/// Set, together with filterRange, only when the owner is a worksheet and a range could be
	/// found for it; dropdown shapes are then tested against that range.
	/// </summary>
	private bool hasFilterRange;

	private CellRange3 filterRange;

	/// <summary>
	/// Stack of Folder2 groups that are still open. Each group's Flags holds the bytes of its
	/// container that are not yet read, and CloseGroups pops a group only once that reaches zero.
	/// </summary>
	private ArrayList groupStack;

	internal WorkbookRecordReader(RecordParser2 parser, RecordStream recordStream, Workbook2 book, Worksheet2 sheet, object fileFormat)
	{
		recordParser = parser;
		stream = recordStream;
		headerBuffer = new byte[2];
		worksheet = sheet;
		workbook = book;
		owner = fileFormat;
	}

	/// <summary>
	/// Despite its name, this returns true when the owner is a WorkbookContext2, so true means the
	/// drawing belongs to a chart. Worksheet-only registrations are skipped when it is true.
	/// </summary>
	internal bool OwnerIsSheet()
	{
		return owner is WorkbookContext2;
	}

	/// <summary>
	/// Runs until it meets a record that is not part of the drawing, steps back over that record's
	/// type and returns, so the caller can read it next. It also returns after a 0xF005 block.
	/// </summary>
	internal void ReadRecords()
	{
		// The stack is kept between calls, so groups left open by one call are still open on the
		// next.
		if (groupStack == null)
		{
			groupStack = new ArrayList();
		}
		// Steps back over the record type the caller has already read, so the loop below reads it
		// again itself.
		stream.bblm(-2);
		hasFilterRange = false;
		filterRange = null;
		if (!OwnerIsSheet())
		{
			// Looks up a range tied to this worksheet; the lookup key comes from
			// RecordTableEnumerator and is passed as it stands.
			CellReference4 reference = workbook.tcs().qqj(RecordTableEnumerator.b("", 18), worksheet.lqs());
			if (reference != null)
			{
				filterRange = reference.aafo();
				if (filterRange != null)
				{
					hasFilterRange = true;
				}
			}
		}
		while (true)
		{
			recordType = stream.bblo(headerBuffer);
			ushort type = recordType;
			// A type 127 record spans several records. The total size is at payload offset 4, and
			// the records after it are skipped until that total is used up. For example, a total
			// of 100 with a 40-byte first payload leaves 100 - 36 = 64 bytes to skip.
			if (type == 127)
			{
				LoadBuffer();
				int total = BitConverter.ToInt32(recordData, 4);
				int remaining = total - (recordLength - 4);
				while (remaining > 0)
				{
					recordType = stream.bblo(headerBuffer);
					// For skipped records only the length is read, so the payload is passed over
					// without loading it.
					int length = stream.bblo(headerBuffer);
					stream.bblm(length);
					remaining -= length;
				}
				continue;
			}
			// Any record type other than 60 or 236 ends the drawing data.
			if (type != 60 && type != 236)
			{
				stream.bblm(-2);
				return;
			}
			LoadBuffer();
			int offset = 0;
			// Bytes 2 and 3 being 2 and 240 mark a container record id 0xF002 at the start of the
			// payload. This builds a new shape list instead of reusing the sheet's.
			if (recordData[2] == 2 && recordData[3] == 240)
			{
				// The drawing id is the upper 12 bits of the instance field. For example, 0x0013
				// >> 4 gives 1.
				int drawingId = BitConverter.ToInt16(recordData, offset + 8) >> 4;
				shapes = new ItemList2(workbook, worksheet, workbook.tfo(), owner, drawingId);
				// Raises the workbook's highest drawing id when this one is larger, so ids given
				// out later do not collide with it.
				if (drawingId > workbook.tfo().aqmp().atcc())
				{
					workbook.tfo().aqmp().atbz((ushort)drawingId);
				}
				SetShapes(shapes);
				// Skips the 8-byte container header and the 8-byte header of the first child, so
				// the two 32-bit values read next are that child's first fields.
				offset += 16;
				shapes.vza().ocs().wcm(BitConverter.ToInt32(recordData, offset));
				shapes.vza().ocs().wck(BitConverter.ToInt32(recordData, offset + 4));
				offset += 8;
				ushort childType;
				// Walks the container's child records until it meets the first 0xF003 group
				// container or the payload ends. The shapes themselves follow, either in this
				// payload or in later records.
				do
				{
					childType = BitConverter.ToUInt16(recordData, offset + 2);
					if (childType == 0xF003)
					{
						// For 0xF003, the offset first moves past the outer header and then past
						// the first nested record with its size. The loop then stops, and shape
						// records start at the new offset.
						offset += 8;
						offset += 8 + BitConverter.ToInt32(recordData, offset + 4);
					}
					else if (childType == 0xF120)
					{
						// A 0xF120 record is kept whole, header included, after checking that it
						// fits inside the payload.
						int regroupLength = 8 + BitConverter.ToInt32(recordData, offset + 4);
						CheckLength(recordData, offset, regroupLength);
						byte[] regroupData = new byte[regroupLength];
						Array.Copy(recordData, offset, regroupData, 0, regroupData.Length);
						shapes.vza().oct().oda = regroupData;
						offset += regroupData.Length;
					}
					else
					{
						int childSize = BitConverter.ToInt32(recordData, offset + 4);
						// A negative child size would move the offset backwards and loop forever,
						// so it is rejected as invalid data.
						if (childSize < 0)
						{
							throw new FormulaException(ErrorCode3.InvalidData, RecordTableEnumerator.b("", 7));
						}
						offset += 8 + childSize;
					}
				}
				while (childType != 0xF003 && offset < recordLength);
			}
			// Nothing is left in this record after the headers, so the shapes start in the next
			// record.
			if (offset >= recordLength)
			{
				continue;
			}
			// Without a container header in this call, shapes go to the worksheet's own shape
			// list.
			if (shapes == null)
			{
				shapes = worksheet.lqp();
			}
			// A 0xF005 record ends the drawing. Its bytes, header included, are copied even when
			// they run on into later records, and reading stops.
			if (recordData[offset + 2] == 5 && recordData[offset + 3] == 240)
			{
				int size = BitConverter.ToInt32(recordData, offset + 4) + 8;
				if (size != 0)
				{
					byte[] solverData = new byte[size];
					CopyAcrossRecords(0, offset, solverData, 0, size);
					shapes.vza().ocv().adih = solverData;
				}
				return;
			}
			// The object's drawing bytes may run over several type 60 or 236 records. They are
			// joined here into one array before the object record is read.
			byte[] objectData = new byte[recordLength - offset];
			Array.Copy(recordData, offset, objectData, 0, recordLength - offset);
			// Reads ahead one record type. The joining loop continues while more drawing records
			// follow.
			recordType = stream.bblo(headerBuffer);
			while (recordType == 60 || recordType == 236)
			{
				LoadBuffer();
				byte[] combined = new byte[objectData.Length + recordLength];
				Array.Copy(objectData, 0, combined, 0, objectData.Length);
				Array.Copy(recordData, 0, combined, objectData.Length, recordLength);
				objectData = combined;
				recordType = stream.bblo(headerBuffer);
			}
			// Each object's drawing bytes must be followed by a type 93 record. Otherwise the
			// reader steps back over the type and stops.
			if (recordType != 93)
			{
				stream.bblm(-2);
				return;
			}
			LoadBuffer();
			// Byte 4 of the type 93 payload gives the object kind. ToRecordKind throws for kinds
			// that are rejected.
			DrawingShape shape = ReadShape(objectData, 0, ToRecordKind(recordData[4]));
			// A null shape means the object was dropped, for example a dropdown matched against
			// the filter range, so nothing is added and no group is closed.
			if (shape != null)
			{
				shapes.vzi(shape, (Stream)null);
				// Adds the shape to the innermost open group and closes any groups whose byte
				// count has reached zero.
				CloseGroups(shape);
			}
		}
	}

	/// <summary>
	/// Each case builds the matching shape class on the current list, decodes the drawing records
	/// into it, and then, where the kind has them, reads text, sub-chunk data or child records from
	/// the stream. Any kind not listed gets a plain DrawingShape whose records are not decoded.
	/// </summary>
	private DrawingShape ReadShape(byte[] data, int offset, NodeKind kind)
	{
		DrawingShape shape = null;
		int consumed;
		switch (kind)
		{
			case NodeKind.Group:
			{
				Folder2 group = new Folder2(shapes);
				shape = group;
				// ReadShapeRecords may return a different object than the one passed in, such as a
				// group or a picture, so the returned value is the one kept.
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				return shape;
			}
			case NodeKind.Line:
			{
				StyleProperties2 line = new StyleProperties2(shapes);
				shape = line;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				return shape;
			}
			case NodeKind.Rectangle:
			{
				ConnectorShape rectangle = new ConnectorShape(shapes);
				shape = rectangle;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				// A non-zero consumed count means the drawing bytes for this shape are still open,
				// so a text record follows in the stream.
				if (consumed != 0)
				{
					ReadTextObject(shape, rectangle.GetOrCreateHelper(), true);
				}
				return shape;
			}
			case NodeKind.Oval:
			{
				CopyableFormat oval = new CopyableFormat(shapes);
				shape = oval;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				if (consumed != 0)
				{
					ReadChildRecords(shape);
				}
				return shape;
			}
			case NodeKind.Arc:
			{
				ExpressionRecord arc = new ExpressionRecord(shapes);
				shape = arc;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				if (consumed != 0)
				{
					ReadTextObject(shape, arc.GetOrCreateHelper(), true);
				}
				return shape;
			}
			case NodeKind.Chart:
			{
				// A chart gets its own context. After its drawing records, a nested
				// SheetRecordReader2 parses the chart's own records from the same stream.
				WorkbookContext2 chart = new WorkbookContext2(workbook.tdj(worksheet.lpq()), shapes);
				if (!OwnerIsSheet())
				{
					worksheet.lpe().amnx(chart);
				}
				shape = chart.roy();
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				SheetRecordReader2 chartReader = new SheetRecordReader2(recordParser, stream, workbook, worksheet);
				chartReader.ParseSheet(chart);
				return shape;
			}
			case NodeKind.Text:
			{
				ArrowShape8 textShape = new ArrowShape8(shapes);
				if (!OwnerIsSheet())
				{
					worksheet.lpm().adgo(textShape);
				}
				shape = textShape;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				if (consumed > 0)
				{
					ReadTextObject(shape, textShape.GetOrCreateHelper(), true);
				}
				return shape;
			}
			case NodeKind.Button:
			{
				LegendRecord button = new LegendRecord(shapes);
				shape = button;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				ReadTextObject(shape, button.GetOrCreateHelper(), true);
				return shape;
			}
			case NodeKind.Picture:
			{
				PictureShape picture = new PictureShape(shapes);
				shape = picture;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				ReadTextBox(picture);
				// When the object's sub-chunks mark it as flagged (see IsFlaggedObject), the
				// picture is copied into a CacheItem with the same code, and that item's
				// properties are parsed from the chunks.
				if (!IsFlaggedObject(shape))
				{
					if (!OwnerIsSheet())
					{
						worksheet.lpi().awwn(picture);
					}
					return shape;
				}
				CacheItem item = new CacheItem(shapes);
				RenderState state = new RenderState(true);
				item.CopyFrom(shape, state);
				item.Code(shape.Code());
				shape = item;
				if (!OwnerIsSheet())
				{
					worksheet.lpo().aokl(item);
				}
				item.akar(true);
				ReadShapeProperties(item);
				return shape;
			}
			case NodeKind.Polygon:
			{
				ChartTitleRecord polygon = new ChartTitleRecord(shapes);
				shape = polygon;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				return shape;
			}
			case NodeKind.CheckBox:
			{
				StateTracker checkBox = new StateTracker(shapes);
				if (!OwnerIsSheet())
				{
					worksheet.lpn().wcv(checkBox);
				}
				shape = checkBox;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				ReadTextObject(shape, checkBox.GetOrCreateHelper(), true);
				ReadPictureData(checkBox);
				return shape;
			}
			case NodeKind.OptionButton:
			{
				ColorRecord optionButton = new ColorRecord(shapes);
				shape = optionButton;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				ReadTextObject(shape, optionButton.GetOrCreateHelper(), true);
				ReadFormulaBlock(optionButton);
				return shape;
			}
			case NodeKind.Label:
			{
				CommentShape label = new CommentShape(shapes);
				shape = label;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				ReadTextObject(shape, label.GetOrCreateHelper(), true);
				return shape;
			}
			case NodeKind.Spinner:
			{
				AxisTitleRecord spinner = new AxisTitleRecord(shapes);
				shape = spinner;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				return shape;
			}
			case NodeKind.ScrollBar:
			{
				EllipseShape2 scrollBar = new EllipseShape2(shapes);
				shape = scrollBar;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				return shape;
			}
			case NodeKind.ListBox:
			{
				ColumnWidthHost listBox = new ColumnWidthHost(shapes);
				shape = listBox;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				ReadLabelData(listBox);
				return shape;
			}
			case NodeKind.GroupBox:
			{
				FlagNode groupBox = new FlagNode(shapes);
				shape = groupBox;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				ReadTextObject(shape, groupBox.GetOrCreateHelper(), true);
				return shape;
			}
			case NodeKind.DropDown:
			{
				CellRecord dropDown = new CellRecord(shapes);
				shape = dropDown;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				// A dropdown is dropped (null is returned) when it is at the top level and its
				// anchor lies on the filter range's start row, spans at least one column, and
				// stays inside the range's columns. For example, with aeeq 4, aees 0 and aeet 3,
				// an anchor with frs 4, fry 5, frv 1 and frt 2 is dropped.
				if (filterRange != null && hasFilterRange && groupStack.Count == 0)
				{
					UnitScale anchor = shape.Commands().awye();
					if (anchor.frs() == filterRange.Bounds().aeeq
						&& anchor.fry() == filterRange.Bounds().aeeq + 1
						&& anchor.frt() - anchor.frv() >= 1
						&& anchor.frt() <= filterRange.Bounds().aeet + 1
						&& anchor.frv() >= filterRange.Bounds().aees)
					{
						return null;
					}
				}
				ReadRangeInfo(dropDown);
				return shape;
			}
			case NodeKind.Comment:
			{
				// Comments are registered with the worksheet's comment collection first, and the
				// drawing shape comes from the comment itself rather than from the shape list.
				CellValue4 comment = new CellValue4(worksheet.loh());
				worksheet.loh().oeq(comment);
				shape = comment.tjt();
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				ReadTextObject(shape, comment.tjr(), true);
				return shape;
			}
			case NodeKind.OfficeArt:
			{
				GridItem officeArt = new GridItem(shapes);
				shape = officeArt;
				shape = ReadShapeRecords(out consumed, shape, data, 0, recordData);
				if (consumed != 0)
				{
					ReadChildRecords(shape);
				}
				return shape;
			}
			default:
				shape = new DrawingShape(shapes, kind, (object)shapes);
				return shape;
		}
	}

	/// <summary>
	/// Adds the shape to the innermost open group, then closes the groups from innermost outward
	/// while their Flags count is zero. Closing a group rescales its children's anchors to a 0-4000
	/// scale and pops it. It stops at the first group that still has bytes left.
	/// </summary>
	private void CloseGroups(DrawingShape shape)
	{
		if (groupStack.Count == 0)
		{
			return;
		}
		int depth = groupStack.Count;
		// A group shape is itself on the stack as the last entry, so it is added to the group
		// below it, and closing starts from that parent.
		if (shape.GetAlignment() != NodeKind.Group)
		{
			((Folder2)groupStack[depth - 1]).AddChild(shape);
		}
		else
		{
			depth--;
			if (depth > 0)
			{
				((Folder2)groupStack[depth - 1]).AddChild(shape);
			}
		}
		for (int index = depth - 1; index >= 0; index--)
		{
			if (((Folder2)groupStack[index]).Flags != 0)
			{
				return;
			}
			Folder2 group = (Folder2)groupStack[index];
			ArrayList children = group.Children;
			bool grown = false;
			double scaleX = 1d;
			double scaleY = 1d;
			// Only groups with a tag and a non-zero pixel size are checked for children that reach
			// past the group's stored extent.
			if (!group.IsTagDefault() && group.ComputeWidthPixels() != 0 && group.ComputeHeightPixels() != 0)
			{
				int right = group.Metadata.adgq + group.Metadata.adgp;
				int bottom = group.Metadata.adgs + group.Metadata.adgr;
				for (int childIndex = 0; childIndex < children.Count; childIndex++)
				{
					DrawingShape child = (DrawingShape)children[childIndex];
					int childRight = child.Commands().awye().frw() + child.Commands().awye().frx();
					if (childRight > right)
					{
						right = childRight;
					}
					int childBottom = child.Commands().awye().frz() + child.Commands().awye().fru();
					if (childBottom > bottom)
					{
						bottom = childBottom;
					}
				}
				// The group grows only when a child reaches more than 10 units past its edge. For
				// a right edge of 300, a child ending at 305 changes nothing, while one ending at
				// 311 widens the group to end at 311.
				grown = right > group.Metadata.adgq + group.Metadata.adgp + 10 || bottom > group.Metadata.adgs + group.Metadata.adgr + 10;
				if (grown)
				{
					double width = right - group.Metadata.adgp;
					scaleX = width / group.Metadata.adgq;
					double height = bottom - group.Metadata.adgr;
					scaleY = height / group.Metadata.adgs;
					group.Metadata.adgq = right - group.Metadata.adgp;
					group.Metadata.adgs = bottom - group.Metadata.adgr;
				}
			}
			for (int childIndex = 0; childIndex < children.Count; childIndex++)
			{
				DrawingShape child = (DrawingShape)children[childIndex];
				// Child positions become fractions of the group box on a 0-4000 scale, rounded
				// half up. For example, x 150 in a group with left 100 and width 200 gives (50 /
				// 200) * 4000 + 0.5 = 1000.5, stored as 1000.
				child.Commands().awye().fry((int)((double)(child.Commands().awye().frx() - group.Metadata.adgp) / (double)group.Metadata.adgq * 4000d + 0.5));
				if (child.Commands().awye().frx() < 0)
				{
					child.Commands().awye().fry(0);
				}
				child.Commands().awye().frn((int)((double)(child.Commands().awye().fru() - group.Metadata.adgr) / (double)group.Metadata.adgs * 4000d + 0.5));
				child.Commands().awye().frp((int)((double)child.Commands().awye().frw() / (double)group.Metadata.adgq * 4000d + 0.5));
				child.Commands().awye().frz((int)((double)child.Commands().awye().frz() / (double)group.Metadata.adgs * 4000d + 0.5));
			}
			if (grown && !group.IsTagDefault())
			{
				// When the group was widened, its pixel size grows by the same ratio as its
				// extent, so the children keep their on-screen size.
				group.ApplyWidthPixels((int)(group.ComputeWidthPixels() * scaleX));
				group.ApplyHeightPixels((int)(group.ComputeHeightPixels() * scaleY));
			}
			// Removing by index works while walking downward, because entries above the current
			// index have already been removed.
			groupStack.RemoveAt(index);
		}
	}

	/// <summary>
	/// Kind 13 maps to Text, and the listed kinds and anything above 30 throw. Every other byte is
	/// cast straight to NodeKind, so for example 5 becomes (NodeKind)5.
	/// </summary>
	internal NodeKind ToRecordKind(byte value)
	{
		switch (value)
		{
			case 13:
				return NodeKind.Text;
			case 10:
			case 21:
			case 22:
			case 23:
			case 24:
			case 26:
			case 27:
			case 28:
				throw new ArgumentException(RecordTableEnumerator.b("", 12));
		}
		if (value > 30)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 12));
		}
		return (NodeKind)value;
	}

	/// <summary>
	/// Splits an object record's sub-chunks, each being a kind byte, a 16-bit size at +2 and then
	/// size bytes, into separate arrays of size + 4 bytes. A kind 19 chunk takes the rest of the
	/// data. The loop also stops when fewer than three bytes remain.
	/// </summary>
	internal ArrayList SplitChunks(byte[] data, int offset)
	{
		ArrayList chunks = new ArrayList();
		byte[] chunk = null;
		int size = 0;
		while (offset < data.Length)
		{
			byte kind = data[offset];
			if (kind == 19)
			{
				size = BitConverter.ToUInt16(data, offset + 2);
				int total = data.Length - offset;
				// If the kind 19 chunk's size ends exactly one byte before the data's end, its
				// content is taken to go on in following type 60 records. For example, length 50,
				// offset 22 and size 23 give 23 + 22 + 4 = 49, which matches.
				if (size != 0 && size + 4 < total && size + offset + 4 == data.Length - 1)
				{
					ArrayList parts = new ArrayList();
					while (true)
					{
						recordType = stream.bblo(headerBuffer);
						if (recordType != 60)
						{
							stream.bblm(-2);
							break;
						}
						LoadBuffer();
						// A following record whose payload starts with 15, 0, 4 or 2, and 240
						// begins new drawing data. The reader steps back over its whole header and
						// payload so that ReadRecords reads it next.
						if (recordLength > 4 && recordData[0] == 15 && recordData[1] == 0
							&& (recordData[2] == 4 || recordData[2] == 2) && recordData[3] == 240)
						{
							stream.bblm(-(recordLength + 4));
							break;
						}
						parts.Add(recordData);
						total += recordLength;
					}
					chunk = new byte[total];
					// The chunk is built from this data's tail and then each gathered payload in
					// order. The total is reset to the tail length to act as the write position.
					Array.Copy(data, offset, chunk, 0, data.Length - offset);
					total = data.Length - offset;
					for (int index = 0; index < parts.Count; index++)
					{
						byte[] part = (byte[])parts[index];
						Array.Copy(part, 0, chunk, total, part.Length);
						total += part.Length;
					}
					chunks.Add(chunk);
					return chunks;
				}
				chunk = new byte[data.Length - offset];
				Array.Copy(data, offset, chunk, 0, chunk.Length);
				chunks.Add(chunk);
				return chunks;
			}
			if (offset + 2 >= data.Length)
			{
				return chunks;
			}
			size = BitConverter.ToUInt16(data, offset + 2);
			chunk = new byte[size + 4];
			Array.Copy(data, offset, chunk, 0, chunk.Length);
			chunks.Add(chunk);
			offset += chunk.Length;
		}
		return chunks;
	}

	/// <summary>
	/// Returns true as soon as a kind 9 chunk's 16-bit size minus its formula length plus 2 equals
	/// 4. For example, size 12 with formula length 6 gives 12 - 8 = 4. If a kind 9 chunk does not
	/// match, the answer is bit 2 of the last kind 8 chunk seen before it. With no kind 9 chunk the
	/// answer is false.
	/// </summary>
	internal bool IsFlaggedObject(DrawingShape shape)
	{
		ArrayList chunks = shape.Handler().wbt;
		bool flagged = false;
		if (chunks == null || chunks.Count == 0)
		{
			return false;
		}
		for (int index = 0; index < chunks.Count; index++)
		{
			byte[] chunk = (byte[])chunks[index];
			if (chunk[0] == 9)
			{
				int length = BitConverter.ToUInt16(chunk, 2);
				int formulaLength = BitConverter.ToUInt16(chunk, 4) + 2;
				if (length - formulaLength != 4)
				{
					return flagged;
				}
				return true;
			}
			if (chunk[0] == 8 && chunk.Length > 4)
			{
				flagged = (chunk[4] & 2) != 0;
			}
		}
		return false;
	}

	/// <summary>
	/// Parses the item's sub-chunks into its properties. Kinds 0 and 7 are dropped, and unknown
	/// kinds are kept. A kind 8 chunk sets the flag value, and when that value is not 0, 1, 3, 5, 8
	/// or 9 parsing stops at once, leaving the chunk list unchanged. Kind 9 chunks are decoded by
	/// the flag value.
	/// </summary>
	internal void ReadShapeProperties(CacheItem item)
	{
		ArrayList chunks = item.Handler().wbt;
		if (chunks == null || chunks.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] chunk = null;
		int position = 0;
		for (int index = 0; index < chunks.Count; index++)
		{
			chunk = (byte[])chunks[index];
			byte kind = chunk[0];
			if (kind == 0 || kind == 7)
			{
				continue;
			}
			if (kind == 8)
			{
				item.akat(chunk[4]);
				switch (item.Flags)
				{
					case 0:
					case 1:
					case 3:
					case 5:
					case 8:
					case 9:
						continue;
					default:
						return;
				}
			}
			if (kind != 9)
			{
				kept.Add(chunk);
				continue;
			}
			position = 2;
			int length = BitConverter.ToUInt16(chunk, position);
			switch (item.Flags)
			{
				case 0:
				case 1:
				case 5:
				case 8:
				case 9:
				{
					int formulaLength = BitConverter.ToUInt16(chunk, position + 2);
					position = 18;
					int textLength = BitConverter.ToUInt16(chunk, position);
					// A non-zero byte after the text length marks UTF-16 text of textLength
					// characters. A zero byte means one byte per character, decoded by
					// StringDecoder.
					if (chunk[position + 2] != 0)
					{
						item.akbj(Encoding.Unicode.GetString(chunk, position + 3, textLength * 2));
					}
					else
					{
						item.akbj(StringDecoder.algp(chunk, position + 3, textLength));
					}
					// The 32-bit value read next sits right after the formula, at its length plus
					// 6 bytes into the chunk.
					position = formulaLength + 6;
					item.akat(BitConverter.ToInt32(chunk, position));
					break;
				}
				case 3:
				{
					int formulaLength = BitConverter.ToUInt16(chunk, position + 2);
					// When the formula fills the whole chunk, the chunk refers to an external
					// name. Its book and sheet come from the workbook entry at sheetIndex, and the
					// name is taken at nameIndex - 1 in that entry's list.
					if (formulaLength + 2 == length)
					{
						int sheetIndex = BitConverter.ToInt16(chunk, 13);
						int nameIndex = BitConverter.ToInt32(chunk, 15);
						EntryCollection3 entries = workbook.tel();
						// An empty entry table or a sheet index outside it ends parsing, so the
						// chunk list is left as it was.
						if (entries == null || entries.Count == 0)
						{
							return;
						}
						if (sheetIndex >= entries.Count || sheetIndex < 0)
						{
							return;
						}
						FilePath path = entries.GetEntry(sheetIndex);
						if (path.Prefix() != null)
						{
							string bookName = null;
							string sheetName = null;
							path.SplitPath(out bookName, out sheetName);
							item.akbj(bookName);
							item.akat(sheetName, true, false);
							item.akbj(sheetIndex);
						}
						ExternalName name = (ExternalName)path.Entries()[nameIndex - 1];
						item.akat(name.axuv());
						return;
					}
					if (formulaLength + 6 != length)
					{
						return;
					}
					int dataLength = BitConverter.ToUInt16(chunk, position + 2);
					position = 18;
					int textLength = BitConverter.ToUInt16(chunk, position);
					if (chunk[position + 2] != 0)
					{
						item.akbj(Encoding.Unicode.GetString(chunk, position + 3, textLength * 2));
					}
					else
					{
						item.akbj(StringDecoder.algp(chunk, position + 3, textLength));
					}
					position = dataLength + 6;
					item.akat(BitConverter.ToInt32(chunk, position));
					break;
				}
			}
		}
		// Only the chunks not turned into properties are kept. An empty list is stored as null, so
		// later readers see no chunks.
		if (kept.Count <= 0)
		{
			item.Handler().wbt = null;
		}
		else
		{
			item.Handler().wbt = kept;
		}
	}

	/// <summary>
	/// Reads the picture's opacity from a kind 8 chunk whose byte 2 is 2, and stops when that value
	/// is not 0, 1, 3, 8 or 9. A kind 9 chunk with a non-zero formula size is read into the
	/// picture's text through the workbook, and one leading character is removed when the result
	/// starts with the marker from RecordTableEnumerator.
	/// </summary>
	internal void ReadTextBox(PictureShape picture)
	{
		ArrayList chunks = picture.Handler().wbt;
		if (chunks == null || chunks.Count == 0)
		{
			return;
		}
		byte[] chunk = null;
		for (int index = 0; index < chunks.Count; index++)
		{
			chunk = (byte[])chunks[index];
			byte kind = chunk[0];
			if (kind == 8)
			{
				if (chunk[2] != 2)
				{
					continue;
				}
				picture.SetOpacity(chunk[4]);
				byte opacity = picture.Opacity();
				switch (opacity)
				{
					case 0:
					case 1:
					case 3:
					case 8:
					case 9:
						continue;
					default:
						return;
				}
			}
			if (kind == 9)
			{
				int formulaSize = BitConverter.ToUInt16(chunk, 4);
				if (formulaSize == 0)
				{
					continue;
				}
				int length = BitConverter.ToUInt16(chunk, 6);
				picture.fud(workbook.tco().aozj(12, length, chunk, 0, 0, false));
				if (picture.fyh() != null && picture.fyh().StartsWith(RecordTableEnumerator.b("", 14)))
				{
					picture.fud(picture.fyh().Substring(1));
				}
			}
		}
	}

	/// <summary>
	/// Walks the chunks from last to first. Kinds 10 and 18 give the checked state, kind 18 adds a
	/// dirty flag from bit 0 of byte 10, and kind 20 gives image data. Other chunks except kind 0
	/// are kept, so the kept list is in reverse of the original order.
	/// </summary>
	internal void ReadPictureData(StateTracker tracker)
	{
		ArrayList chunks = tracker.Handler().wbt;
		if (chunks == null || chunks.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] chunk = null;
		for (int index = chunks.Count - 1; index >= 0; index--)
		{
			chunk = (byte[])chunks[index];
			byte kind = chunk[0];
			if (kind == 0)
			{
				continue;
			}
			if (kind == 10 || kind == 18)
			{
				switch (chunk[4])
				{
					case 0:
						tracker.WriteState(BorderEdge.Unchecked);
						break;
					case 1:
						tracker.WriteState(BorderEdge.Checked);
						break;
					case 2:
						tracker.WriteState(BorderEdge.Mixed);
						break;
				}
				if (chunk[0] == 18)
				{
					tracker.SetIsDirty((chunk[10] & 1) == 0);
				}
			}
			else if (kind == 20)
			{
				int length = chunk[4];
				byte[] formula = new byte[length];
				// The data length is the single byte at offset 4, and its bytes start at offset
				// 10.
				Array.Copy(chunk, 10, formula, 0, length);
				tracker.SetImageData(formula);
			}
			else
			{
				kept.Add(chunk);
			}
		}
		if (kept.Count <= 0)
		{
			tracker.Handler().wbt = null;
		}
		else
		{
			tracker.Handler().wbt = kept;
		}
	}

	/// <summary>
	/// Works like ReadPictureData but also drops kinds 11 and 17. Byte 4 of a kind 10 or 18 chunk
	/// sets the record's flag when it equals 1.
	/// </summary>
	internal void ReadFormulaBlock(ColorRecord record)
	{
		ArrayList chunks = record.Handler().wbt;
		if (chunks == null || chunks.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] chunk = null;
		for (int index = chunks.Count - 1; index >= 0; index--)
		{
			chunk = (byte[])chunks[index];
			byte kind = chunk[0];
			if (kind == 0 || kind == 11 || kind == 17)
			{
				continue;
			}
			if (kind == 10 || kind == 18)
			{
				record.__n6b86b273ff34fce19d6b804e(chunk[4] == 1);
				if (chunk[0] == 18)
				{
					record.aoki((chunk[10] & 1) == 0);
				}
			}
			else if (kind == 20)
			{
				int length = chunk[4];
				byte[] formula = new byte[length];
				Array.Copy(chunk, 10, formula, 0, length);
				record.SetImageData(formula);
			}
			else
			{
				kept.Add(chunk);
			}
		}
		if (kept.Count <= 0)
		{
			record.Handler().wbt = null;
		}
		else
		{
			record.Handler().wbt = kept;
		}
	}

	/// <summary>
	/// Returns without reading when the anchor's fro flag is set. Otherwise it walks the chunks
	/// from last to first: kind 14 gives image data, and kind 19 gives the formula, the selected
	/// index, flags, a count and, when present, the list items.
	/// </summary>
	internal void ReadRangeInfo(CellRecord record)
	{
		if (record.Commands().awye().fro())
		{
			return;
		}
		ArrayList chunks = record.Handler().wbt;
		if (chunks == null || chunks.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] chunk = null;
		for (int index = chunks.Count - 1; index >= 0; index--)
		{
			chunk = (byte[])chunks[index];
			byte kind = chunk[0];
			if (kind == 0 || kind == 12)
			{
				continue;
			}
			if (kind == 14)
			{
				int length = BitConverter.ToUInt16(chunk, 4);
				byte[] formula = new byte[length];
				Array.Copy(chunk, 10, formula, 0, length);
				record.SetImageData(formula);
				continue;
			}
			if (kind != 19)
			{
				kept.Add(chunk);
				continue;
			}
			int position = 4;
			// The 16-bit formula size and the byte after it, used as the item count, are read from
			// the same header. When the formula size is non-zero, that byte is also the number of
			// formula bytes copied.
			int formulaSize = BitConverter.ToUInt16(chunk, position);
			int itemCount = chunk[position + 2];
			position += 2;
			if (formulaSize != 0)
			{
				byte[] formula = new byte[itemCount];
				Array.Copy(chunk, position + 6, formula, 0, itemCount);
				record.adkp(formula);
				position += formulaSize;
			}
			position += 2;
			// The stored selection is one-based, so 0 means nothing is selected. For example, a
			// stored value of 3 selects index 2.
			int selected = BitConverter.ToUInt16(chunk, position) - 1;
			if (selected >= 0)
			{
				record.adks(selected);
			}
			record.adkp((chunk[position + 2] & 8) == 0);
			bool hasItems = (chunk[position + 2] & 2) != 0;
			position += 6;
			record.adkq((int)BitConverter.ToUInt16(chunk, position + 2));
			position += 6;
			position += 4;
			// Inline items are read only when bit 1 of the flags is set, there is no formula, the
			// count is non-zero and bytes remain.
			if (!hasItems || formulaSize != 0 || itemCount == 0 || position >= chunk.Length)
			{
				continue;
			}
			ArrayList items = new ArrayList();
			for (int item = 0; item < itemCount && position < chunk.Length; item++)
			{
				// Each item is a 16-bit length and a flag byte, then that many UTF-16 characters
				// when the flag is non-zero, or ASCII bytes when it is zero.
				int itemLength = BitConverter.ToUInt16(chunk, position);
				if (chunk[position + 2] != 0)
				{
					items.Add(Encoding.Unicode.GetString(chunk, position + 3, itemLength * 2));
					position += 3 + itemLength * 2;
				}
				else
				{
					items.Add(Encoding.ASCII.GetString(chunk, position + 3, itemLength));
					position += 3 + itemLength;
				}
			}
			record.adki = new string[items.Count];
			for (int item = 0; item < items.Count; item++)
			{
				record.adki[item] = (string)items[item];
			}
		}
		if (kept.Count <= 0)
		{
			record.Handler().wbt = null;
		}
		else
		{
			record.Handler().wbt = kept;
		}
	}

	/// <summary>
	/// Same walk as ReadRangeInfo, from last to first. A kind 12 chunk also sets five 16-bit values
	/// from offset 8 and a flag from bit 7 of byte 22. Kind 19 sets the selection mode and either a
	/// single selected index or a list of the selected item numbers.
	/// </summary>
	internal void ReadLabelData(ColumnWidthHost host)
	{
		if (host.Commands().awye().fro())
		{
			return;
		}
		ArrayList chunks = host.Handler().wbt;
		if (chunks == null || chunks.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] chunk = null;
		for (int index = chunks.Count - 1; index >= 0; index--)
		{
			chunk = (byte[])chunks[index];
			byte kind = chunk[0];
			if (kind == 0)
			{
				continue;
			}
			if (kind == 12)
			{
				int position = 8;
				host.akcc((int)BitConverter.ToUInt16(chunk, position));
				host.akcn((int)BitConverter.ToUInt16(chunk, position + 2));
				host.akcb((int)BitConverter.ToUInt16(chunk, position + 4));
				host.akco((int)BitConverter.ToUInt16(chunk, position + 6));
				host.akcf((int)BitConverter.ToUInt16(chunk, position + 8));
				host.akcc((chunk[position + 14] & 128) == 0);
				continue;
			}
			if (kind == 14)
			{
				int length = BitConverter.ToUInt16(chunk, 4);
				byte[] formula = new byte[length];
				Array.Copy(chunk, 10, formula, 0, length);
				host.SetImageData(formula);
				continue;
			}
			if (kind != 19)
			{
				kept.Add(chunk);
				continue;
			}
			int offset = 4;
			int formulaSize = BitConverter.ToUInt16(chunk, offset);
			int formulaLength = chunk[offset + 2];
			offset += 2;
			if (formulaSize != 0)
			{
				byte[] formula = new byte[formulaLength];
				Array.Copy(chunk, offset + 6, formula, 0, formulaLength);
				host.akcc(formula);
				offset += formulaSize;
			}
			offset += 2;
			host.akcc((chunk[offset + 2] & 8) == 0);
			// Bits 4 and 5 of the flag byte choose the mode: 0 single, 16 multi, 32 extend. The
			// value 48 leaves the mode unchanged.
			int selectionType = chunk[offset + 2] & 48;
			if (selectionType == 0)
			{
				host.akcc(FillType3.Single);
			}
			else if (selectionType == 16)
			{
				host.akcc(FillType3.Multi);
			}
			else if (selectionType == 32)
			{
				host.akcc(FillType3.Extend);
			}
			int selected = BitConverter.ToUInt16(chunk, offset) - 1;
			if (selected >= 0 && host.akci() == FillType3.Single)
			{
				host.akcg(selected);
			}
			offset += 6;
			int itemCount = host.akcf();
			if (host.akci() == FillType3.Single)
			{
				continue;
			}
			host.akcc(new ArrayList());
			// In multi or extend mode, each byte after the header marks one item, and a non-zero
			// byte adds that item's number. The count comes from the value set by a kind 12 chunk,
			// which this backward walk may not have reached yet.
			for (int item = 0; item < itemCount && offset + item < chunk.Length; item++)
			{
				if (chunk[offset + item] != 0)
				{
					host.akch().Add((object)(ushort)item);
				}
			}
		}
		if (kept.Count <= 0)
		{
			host.Handler().wbt = null;
		}
		else
		{
			host.Handler().wbt = kept;
		}
	}

	/// <summary>
	/// Reads the shape's code from offset 6 of the type 93 payload and raises the owner's highest
	/// code when needed. The flag bits come from bytes 8 and 9. Sub-chunks from offset 22 are split
	/// out only when the payload is longer than 26 bytes.
	/// </summary>
	private void InitShape(DrawingShape shape, byte[] objectData)
	{
		shape.Code(BitConverter.ToUInt16(objectData, 6));
		if (shape.Code() > shape.Owner().vyy())
		{
			shape.Owner().vzh((int)shape.Code());
		}
		shape.Handler().wcc((objectData[8] & 1) != 0);
		shape.Handler().wce((objectData[8] & 16) != 0);
		shape.Handler().wcf((objectData[9] & 1) != 0);
		shape.Handler().wcb((objectData[9] & 32) != 0);
		shape.Handler().wcd((objectData[9] & 64) != 0);
		if (objectData.Length > 26)
		{
			shape.Handler().wbt = SplitChunks(objectData, 22);
		}
	}

	/// <summary>
	/// Walks the drawing records in data, starting at offset, and applies each to the shape. The
	/// walk ends when the byte count from the 0xF004 header runs out or the data ends. consumed
	/// returns the bytes left, which is 0 when the shape's records were complete. Each record read
	/// is also subtracted from the innermost open group's Flags, which CloseGroups uses to close
	/// the group.
	/// </summary>
	private DrawingShape ReadShapeRecords(out int consumed, DrawingShape shape, byte[] data, int offset, byte[] objectData)
	{
		InitShape(shape, objectData);
		// Clears the shape's property stores before decoding, so a shape read twice, as when it is
		// turned into a picture below, does not keep old values.
		shape.Commands().awxz().baoj();
		shape.Commands().awyb();
		Folder2 group = null;
		int recordSize = 0;
		int remaining = 0;
		ushort propertyId = 0;
		int propertyValue = 0;
		bool countRecord = true;
		bool isGroup = false;
		while (true)
		{
			ushort recordId = BitConverter.ToUInt16(data, offset + 2);
			switch (recordId)
			{
				case 0xF003:
				{
					// A 0xF003 header opens a group. Its size is charged to the parent group, the
					// shape is replaced by a Folder2 when it is not one, and the group is pushed
					// with Flags set to its size.
					isGroup = true;
					int groupSize = BitConverter.ToInt32(data, offset + 4);
					if (groupStack.Count != 0)
					{
						group = (Folder2)groupStack[groupStack.Count - 1];
						group.Flags = group.Flags - (8 + groupSize);
					}
					if (!(shape is Folder2))
					{
						shape = new Folder2(shapes);
						InitShape(shape, objectData);
					}
					group = (Folder2)shape;
					group.Flags = groupSize;
					groupStack.Add(group);
					offset += 8;
					break;
				}
				case 0xF004:
				{
					// A 0xF004 header sets the shape's byte count, including the 8 header bytes,
					// and charges it to the open group. Setting recordSize to 0 makes the later
					// subtraction remove only the header.
					remaining = BitConverter.ToInt32(data, offset + 4) + 8;
					recordSize = 0;
					if (groupStack.Count != 0)
					{
						group = (Folder2)groupStack[groupStack.Count - 1];
						group.Flags = group.Flags - remaining;
					}
					offset += 8;
					break;
				}
				case 0xF009:
				{
					isGroup = true;
					offset += 8;
					recordSize = 16;
					// A 0xF009 record holds the group's left, top, right and bottom. Width and
					// height are stored as right - left and bottom - top, so 100, 50, 300, 150
					// gives width 200 and height 100.
					group = (Folder2)groupStack[groupStack.Count - 1];
					group.Metadata.adgp = BitConverter.ToInt32(data, offset);
					group.Metadata.adgr = BitConverter.ToInt32(data, offset + 4);
					group.Metadata.adgq = BitConverter.ToInt32(data, offset + 8) - group.Metadata.adgp;
					group.Metadata.adgs = BitConverter.ToInt32(data, offset + 12) - group.Metadata.adgr;
					offset += 16;
					break;
				}
				case 0xF00A:
				{
					recordSize = 8;
					// The instance field is the upper 12 bits of the first 16-bit value, cast to a
					// signed short.
					shape.Commands().awyf().aomx((int)(short)(BitConverter.ToUInt16(data, offset) >> 4));
					offset += 8;
					shape.Commands().awyf().aomv(BitConverter.ToInt32(data, offset));
					shape.Commands().awyf().aomz(BitConverter.ToInt32(data, offset + 4));
					offset += 8;
					break;
				}
				case 0xF00B:
				{
					// Property tables hold count entries of 6 bytes each, and their complex or
					// array data follows the table in the same order. For example, 3 entries put
					// the first data block 18 bytes after the table.
					int count = BitConverter.ToInt16(data, offset) >> 4;
					recordSize = BitConverter.ToInt32(data, offset + 4);
					offset += 8;
					int complexOffset = offset + count * 6;
					int start = offset;
					for (int index = 0; index < count; index++)
					{
						propertyId = BitConverter.ToUInt16(data, offset);
						propertyValue = BitConverter.ToInt32(data, offset + 2);
						// Property id 904 is skipped. Ids with bit 15 clear store their 32-bit
						// value directly, and ids with bit 15 set take their value as a byte count
						// of data after the table.
						if (propertyId != 904)
						{
							if ((propertyId & 0x8000) == 0)
							{
								if (propertyId != 4)
								{
									shape.Commands().awxz().baok(propertyId, PropertyKind.Value, (object)propertyValue);
								}
								else
								{
									// Id 4 is turned into an angle, negated when exactly one of
									// IsPrinted and IsProtected is true, and then moved into
									// 0-360. For example, -30 becomes 330.
									double angle = BitFlagHelper2.baok(propertyValue);
									if (shape.IsPrinted() ^ shape.IsProtected())
									{
										angle = -angle;
									}
									if (angle < 0d)
									{
										angle += 360d;
									}
									shape.Commands().awxz().baok(propertyId, (float)angle);
								}
							}
							else if (propertyValue != 0)
							{
								if (!BitFlagHelper2.baok(propertyId, propertyValue))
								{
									CheckLength(data, complexOffset, propertyValue);
									byte[] complexData = new byte[propertyValue];
									Array.Copy(data, complexOffset, complexData, 0, propertyValue);
									shape.Commands().awxz().baok(propertyId, PropertyKind.Complex, (object)complexData);
									complexOffset += propertyValue;
								}
								else
								{
									int elementSize = BitConverter.ToUInt16(data, complexOffset + 4);
									// A stored element size of 65520 is read as 4.
									if (elementSize == 65520)
									{
										elementSize = 4;
									}
									int arraySize = BitConverter.ToUInt16(data, complexOffset) * elementSize;
									// When element count times element size plus the 6-byte header
									// differs from the stored length, 6 is added to the stored
									// length. For example, 4 elements of 4 bytes with a stored 16
									// become 22 bytes.
									if (arraySize + 6 != propertyValue)
									{
										propertyValue += 6;
									}
									CheckLength(data, complexOffset, propertyValue);
									byte[] arrayData = new byte[propertyValue];
									Array.Copy(data, complexOffset, arrayData, 0, propertyValue);
									shape.Commands().awxz().baok(propertyId, PropertyKind.Array, (object)arrayData);
									complexOffset += propertyValue;
								}
							}
						}
						offset += 6;
					}
					// The size used for the byte count is the whole table plus its data, measured
					// from the first entry.
					recordSize = complexOffset - start;
					offset = complexOffset;
					break;
				}
				case 0xF00F:
				{
					offset += 8;
					recordSize = 16;
					// A group's own anchor belongs to the parent group, which is second from the
					// top, because the group itself was pushed when its 0xF003 header was read.
					if (shape is Folder2)
					{
						group = (Folder2)groupStack[groupStack.Count - 2];
					}
					else
					{
						group = (Folder2)groupStack[groupStack.Count - 1];
					}
					// Stored as left and top followed by right and bottom, so width and height are
					// taken as the differences.
					int left = BitConverter.ToInt32(data, offset);
					shape.Commands().awye().fry(left);
					int top = BitConverter.ToInt32(data, offset + 4);
					shape.Commands().awye().frn(top);
					left = BitConverter.ToInt32(data, offset + 8) - left;
					shape.Commands().awye().frp(left);
					top = BitConverter.ToInt32(data, offset + 12) - top;
					shape.Commands().awye().frz(top);
					offset += 16;
					break;
				}
				case 0xF010:
				{
					recordSize = 18;
					offset += 10;
					// Anchors in chart drawings are four 32-bit values. Worksheet anchors are
					// eight 16-bit cell and offset values, each limited to UnitScale.fqz or
					// UnitScale.fra.
					if (OwnerIsSheet())
					{
						shape.Commands().awye().fry(BitConverter.ToInt32(data, offset));
						shape.Commands().awye().frn(BitConverter.ToInt32(data, offset + 4));
						shape.Commands().awye().frp(BitConverter.ToInt32(data, offset + 8));
						shape.Commands().awye().frz(BitConverter.ToInt32(data, offset + 12));
					}
					else
					{
						shape.Commands().awye().frw((int)BitConverter.ToUInt16(data, offset));
						shape.Commands().awye().fry((int)BitConverter.ToUInt16(data, offset + 2));
						if (shape.Commands().awye().frx() > UnitScale.fqz)
						{
							shape.Commands().awye().fry((int)UnitScale.fqz);
						}
						shape.Commands().awye().frt((int)BitConverter.ToUInt16(data, offset + 4));
						shape.Commands().awye().frn((int)BitConverter.ToUInt16(data, offset + 6));
						shape.Commands().awye().fru((int)BitConverter.ToUInt16(data, offset + 8));
						shape.Commands().awye().frp((int)BitConverter.ToUInt16(data, offset + 10));
						if (shape.Commands().awye().frw() > UnitScale.fqz)
						{
							shape.Commands().awye().frp((int)UnitScale.fqz);
						}
						shape.Commands().awye().frx((int)BitConverter.ToUInt16(data, offset + 12));
						shape.Commands().awye().frz((int)BitConverter.ToUInt16(data, offset + 14));
						if (shape.Commands().awye().frz() > UnitScale.fra)
						{
							shape.Commands().awye().frz((int)UnitScale.fra);
						}
					}
					shape.Commands().awye().frn(CellKind7.MoveAndSize);
					offset += 16;
					// After the two moves of 10 and 16 bytes, offset - 18 points at the first byte
					// after the 8-byte header. 1 means move and size, 2 means move, 3 means free
					// floating, and anything else means move and size.
					byte placement = data[offset - 18];
					switch (placement)
					{
						case 1:
							shape.Commands().awye().frd = CellKind7.MoveAndSize;
							shape.Commands().awye().frn(true);
							break;
						case 2:
							shape.Commands().awye().frd = CellKind7.Move;
							break;
						case 3:
							shape.Commands().awye().frd = CellKind7.FreeFloating;
							break;
						default:
							shape.Commands().awye().frd = CellKind7.MoveAndSize;
							break;
					}
					break;
				}
				case 0xF011:
				{
					recordSize = 0;
					offset += 8;
					break;
				}
				case 0xF122:
				{
					int count = BitConverter.ToInt16(data, offset) >> 4;
					DrawingShape target = shape;
					// With no byte count open (remaining is 0), these properties belong to the
					// last shape already in the list. The record is then left out of the count,
					// and reaching the end of the data returns with consumed 0.
					if (remaining == 0 && shapes.Count != 0)
					{
						target = shapes.vza(shapes.Count - 1);
						countRecord = false;
					}
					recordSize = BitConverter.ToInt32(data, offset + 4);
					offset += 8;
					int complexOffset = offset + count * 6;
					for (int index = 0; index < count; index++)
					{
						propertyId = BitConverter.ToUInt16(data, offset);
						propertyValue = BitConverter.ToInt32(data, offset + 2);
						if (propertyId != 904)
						{
							if ((propertyId & 0x8000) == 0)
							{
								target.Commands().awyc().baok(propertyId, PropertyKind.Value, (object)propertyValue);
							}
							else if (propertyValue != 0)
							{
								if (!BitFlagHelper2.baok(propertyId, propertyValue))
								{
									CheckLength(data, complexOffset, propertyValue);
									byte[] complexData = new byte[propertyValue];
									Array.Copy(data, complexOffset, complexData, 0, propertyValue);
									target.Commands().awyc().baok(propertyId, PropertyKind.Complex, (object)complexData);
									complexOffset += propertyValue;
								}
								else
								{
									int arraySize = BitConverter.ToUInt16(data, complexOffset) * BitConverter.ToUInt16(data, complexOffset + 4);
									if (arraySize + 6 != propertyValue)
									{
										propertyValue += 6;
									}
									CheckLength(data, complexOffset, propertyValue);
									byte[] arrayData = new byte[propertyValue];
									Array.Copy(data, complexOffset, arrayData, 0, propertyValue);
									target.Commands().awyc().baok(propertyId, PropertyKind.Array, (object)arrayData);
									complexOffset += propertyValue;
								}
							}
						}
						offset += 6;
					}
					offset = complexOffset;
					break;
				}
				default:
				{
					// Unknown records are kept whole, header included, in the shape's record list
					// after a bounds check.
					recordSize = BitConverter.ToInt32(data, offset + 4);
					CheckLength(data, offset + 8, recordSize);
					byte[] record = new byte[recordSize + 8];
					Array.Copy(data, offset, record, 0, record.Length);
					shape.Commands().awxx().Add(record);
					offset += 8 + recordSize;
					break;
				}
			}
			// Each counted record takes its body plus the 8-byte header from the open byte count.
			// The loop ends when that count reaches zero or the data runs out.
			if (countRecord)
			{
				remaining -= recordSize + 8;
				if (remaining == 0 || offset == data.Length)
				{
					break;
				}
			}
			else if (offset == data.Length)
			{
				consumed = 0;
				return shape;
			}
			countRecord = true;
		}
		// A shape read as a group kind that had no group records, but does have property 16644, is
		// read again from the start as a PictureShape.
		if (!isGroup && shape.GetAlignment() == NodeKind.Group && shape.Commands().awxz().baok((ushort)16644))
		{
			PictureShape picture = new PictureShape(shapes);
			shape = picture;
			int pictureConsumed = 0;
			shape = ReadShapeRecords(out pictureConsumed, shape, data, 0, recordData);
			consumed = pictureConsumed;
			return shape;
		}
		consumed = remaining;
		return shape;
	}

	/// <summary>
	/// Reads the next drawing record and decodes the records after a shape's own ones. Text box
	/// records give an Oval or OfficeArt shape its text. A new group or shape header means the
	/// current shape is finished, so it is stored and the next object is read.
	/// </summary>
	private DrawingShape ReadChildRecords(DrawingShape shape)
	{
		recordType = stream.bblo(headerBuffer);
		if (recordType != 236 && recordType != 60)
		{
			stream.bblm(-2);
			return shape;
		}
		LoadBuffer();
		byte[] data = recordData;
		int offset = 0;
		while (offset + 2 < data.Length)
		{
			ushort recordId = BitConverter.ToUInt16(data, offset + 2);
			switch (recordId)
			{
				// The current shape ends where the next one's header begins. It is added and its
				// groups closed, and then the next object is read from this same payload at the
				// current offset.
				case 0xF003:
				case 0xF004:
					CloseGroups(shape);
					recordType = stream.bblo(headerBuffer);
					if (recordType != 93)
					{
						stream.bblm(-2);
						return shape;
					}
					LoadBuffer();
					shapes.vzi(shape, (Stream)null);
					CloseGroups(shape);
					return ReadShape(data, offset, ToRecordKind(recordData[4]));
				case 0xF005:
				{
					int size = BitConverter.ToInt32(data, offset + 4) + 8;
					// The size includes the 8 header bytes, so it is at least 8 for any size field
					// that is not negative.
					if (size != 0)
					{
						byte[] solverData = new byte[size];
						CopyAcrossRecords(0, offset, solverData, 0, size);
						shapes.vza().ocv().adih = solverData;
					}
					return shape;
				}
				case 0xF00D:
				{
					NodeKind kind = shape.GetAlignment();
					if (kind == NodeKind.Oval)
					{
						ReadTextObject(shape, ((CopyableFormat)shape).GetOrCreateHelper(), false);
						return shape;
					}
					if (kind == NodeKind.OfficeArt)
					{
						ReadTextObject(shape, ((GridItem)shape).GetOrCreateHelper(), false);
						return shape;
					}
					// For other kinds the text box record is skipped whole after a bounds check.
					int textboxSize = BitConverter.ToInt32(data, offset + 4);
					CheckLength(data, offset + 8, textboxSize);
					offset += 8 + textboxSize;
					break;
				}
				case 0xF122:
				{
					int count = BitConverter.ToInt16(data, offset) >> 4;
					offset += 8;
					int complexOffset = offset + count * 6;
					for (int index = 0; index < count; index++)
					{
						ushort propertyId = BitConverter.ToUInt16(data, offset);
						int propertyValue = BitConverter.ToInt32(data, offset + 2);
						if (propertyId != 904)
						{
							if ((propertyId & 0x8000) == 0)
							{
								shape.Commands().awyc().baok(propertyId, PropertyKind.Value, (object)propertyValue);
							}
							else if (propertyValue != 0)
							{
								if (!BitFlagHelper2.baok(propertyId, propertyValue))
								{
									CheckLength(data, complexOffset, propertyValue);
									byte[] complexData = new byte[propertyValue];
									Array.Copy(data, complexOffset, complexData, 0, propertyValue);
									shape.Commands().awyc().baok(propertyId, PropertyKind.Complex, (object)complexData);
									complexOffset += propertyValue;
								}
								else
								{
									int arraySize = BitConverter.ToUInt16(data, complexOffset) * BitConverter.ToUInt16(data, complexOffset + 4);
									if (arraySize + 6 != propertyValue)
									{
										propertyValue += 6;
									}
									CheckLength(data, complexOffset, propertyValue);
									byte[] arrayData = new byte[propertyValue];
									Array.Copy(data, complexOffset, arrayData, 0, propertyValue);
									shape.Commands().awyc().baok(propertyId, PropertyKind.Array, (object)arrayData);
									complexOffset += propertyValue;
								}
							}
						}
						offset += 6;
					}
					offset = complexOffset;
					break;
				}
				default:
					return shape;
			}
		}
		return shape;
	}

	/// <summary>
	/// Reads a type 438 text object into attributes. When skipDrawing is true, one type 236 or 60
	/// record is skipped first. The text then follows in type 60 records, ending with one more type
	/// 60 record that holds the formatting runs.
	/// </summary>
	private void ReadTextObject(DrawingShape shape, AttributeInfo attributes, bool skipDrawing)
	{
		if (skipDrawing)
		{
			recordType = stream.bblo(headerBuffer);
			if (recordType != 236 && recordType != 60)
			{
				stream.bblm(-2);
				return;
			}
			recordLength = stream.bblo(headerBuffer);
			stream.bblm((int)recordLength);
		}
		recordType = stream.bblo(headerBuffer);
		if (recordType != 438)
		{
			stream.bblm(-2);
			return;
		}
		LoadBuffer();
		// Bits 1-3 of the first byte give horizontal alignment, and bits 4-7 give vertical
		// alignment. For example, 0x24 gives 2 (center) and 2 (center). Unlisted values leave the
		// alignment unchanged.
		switch ((recordData[0] & 15) >> 1)
		{
			case 1:
				attributes.vxy(LineStyle3.Left);
				break;
			case 2:
				attributes.vxy(LineStyle3.Center);
				break;
			case 3:
				attributes.vxy(LineStyle3.Right);
				break;
			case 4:
				attributes.vxy(LineStyle3.Justify);
				break;
			case 7:
				attributes.vxy(LineStyle3.Distributed);
				break;
		}
		switch ((recordData[0] & 240) >> 4)
		{
			case 1:
				attributes.vya(LineStyle3.Top);
				break;
			case 2:
				attributes.vya(LineStyle3.Center);
				break;
			case 3:
				attributes.vya(LineStyle3.Bottom);
				break;
			case 4:
				attributes.vya(LineStyle3.Justify);
				break;
			case 7:
				attributes.vya(LineStyle3.Distributed);
				break;
		}
		attributes.vya((recordData[1] & 2) != 0);
		switch (recordData[2])
		{
			case 0:
				attributes.vya(BorderStyle7.Horizontal);
				break;
			case 1:
				attributes.vya(BorderStyle7.Stacked);
				break;
			case 2:
				attributes.vya(BorderStyle7.CounterClockwise);
				break;
			case 3:
				attributes.vya(BorderStyle7.Clockwise);
				break;
		}
		int textLength = BitConverter.ToUInt16(recordData, 10);
		int runsLength = BitConverter.ToUInt16(recordData, 12);
		int formulaLength = BitConverter.ToUInt16(recordData, 16);
		// When the 16-bit value at offset 16 is non-zero, a formula follows. Its length is at
		// offset 18, and its bytes start at offset 24.
		if (formulaLength != 0)
		{
			formulaLength = BitConverter.ToUInt16(recordData, 18);
			byte[] formula = new byte[formulaLength];
			Array.Copy(recordData, 24, formula, 0, formulaLength);
			shape.SetImageData(formula);
		}
		// With no text, the reader expects a one-byte type 60 record and a second type 60 record,
		// and skips both. When they are missing, it steps back and returns.
		if (textLength == 0)
		{
			recordType = stream.bblo(headerBuffer);
			if (recordType != 60)
			{
				stream.bblm(-2);
				return;
			}
			recordLength = stream.bblo(headerBuffer);
			if (recordLength != 1)
			{
				// Steps back over both the type and the length just read, so the record can be
				// read again from its start.
				stream.bblm(-4);
				return;
			}
			stream.bblm(1);
			recordType = stream.bblo(headerBuffer);
			if (recordType != 60)
			{
				stream.bblm(-2);
				return;
			}
			recordLength = stream.bblo(headerBuffer);
			stream.bblm((int)recordLength);
			return;
		}
		string text = "";
		// textLength counts characters. Each record starts with a flag byte, so an 11-byte UTF-16
		// record gives 5 characters and an 11-byte one-byte record gives 10.
		while (textLength != 0)
		{
			recordType = stream.bblo(headerBuffer);
			if (recordType != 60)
			{
				throw new IOException(RecordTableEnumerator.b("", 7));
			}
			LoadBuffer();
			if (recordData[0] != 0)
			{
				text += Encoding.Unicode.GetString(recordData, 1, recordLength - 1);
				textLength -= (recordLength - 1) / 2;
			}
			else
			{
				text += StringDecoder.algp(recordData, 1, recordLength - 1);
				textLength -= recordLength - 1;
			}
		}
		attributes.vxy(text);
		recordType = stream.bblo(headerBuffer);
		if (recordType != 60)
		{
			throw new IOException(RecordTableEnumerator.b("", 7));
		}
		LoadBuffer();
		int fontIndex = 0;
		// Each run entry is 8 bytes: the first character and the font index. More than two entries
		// means the text has several runs, each covering the text up to the next entry's start.
		// Otherwise one font applies to the whole text.
		if (runsLength / 8 > 2)
		{
			for (int position = 0; position < recordLength - 8; position += 8)
			{
				int start = BitConverter.ToUInt16(recordData, position);
				int end = BitConverter.ToUInt16(recordData, position + 8);
				TextRun2 run = attributes.vya(start, end - start);
				fontIndex = BitConverter.ToUInt16(recordData, position + 2);
				// Stored font indexes above 4 are one higher than their place in the font list.
				// For example, 6 selects font 5, while 0 to 4 stay as they are.
				if (fontIndex > 4)
				{
					fontIndex--;
				}
				if (fontIndex < workbook.tch().Count)
				{
					run.amlu().xqy((FontInfo4)workbook.tch()[fontIndex]);
				}
			}
			return;
		}
		fontIndex = BitConverter.ToUInt16(recordData, 2);
		if (fontIndex > 4)
		{
			fontIndex--;
		}
		if (fontIndex < workbook.tch().Count)
		{
			attributes.vxy().xqy((FontInfo4)workbook.tch()[fontIndex]);
		}
	}

	/// <summary>
	/// Copies count bytes from the current payload into target, loading further records with
	/// ReadContinueRecord whenever the payload runs out. Reading then resumes at restartOffset in
	/// each new record, and the return value is the offset reached in the last payload.
	/// </summary>
	private int CopyAcrossRecords(int restartOffset, int offset, byte[] target, int targetOffset, int count)
	{
		if (offset + count <= recordLength)
		{
			Array.Copy(recordData, offset, target, targetOffset, count);
			offset += count;
			return offset;
		}
		while (count - targetOffset > recordLength - offset)
		{
			int available = recordLength - offset;
			Array.Copy(recordData, offset, target, targetOffset, available);
			targetOffset += available;
			ReadContinueRecord();
			offset = restartOffset;
		}
		int rest = count - targetOffset;
		Array.Copy(recordData, offset, target, targetOffset, rest);
		offset += rest;
		return offset;
	}

	/// <summary>
	/// Loads the next record, which must be of type 60, 235 or 236. Empty records are passed over
	/// by calling again, so the loaded record always has data unless the stream ends.
	/// </summary>
	private void ReadContinueRecord()
	{
		recordType = stream.bblo(headerBuffer);
		ushort type = recordType;
		if (type != 60 && type != 235 && type != 236)
		{
			throw new FormulaException(ErrorCode3.InvalidData, RecordTableEnumerator.b("", 7));
		}
		LoadBuffer();
		if (recordLength == 0)
		{
			ReadContinueRecord();
		}
	}

	/// <summary>
	/// Throws for a negative offset or length, or for a length that runs past the end of data. For
	/// example, offset 10 with length 8 in a 16-byte array fails, since 8 &gt; 6.
	/// </summary>
	private static void CheckLength(byte[] data, int offset, int length)
	{
		if (length < 0 || offset < 0 || length > data.Length - offset)
		{
			throw new FormulaException(ErrorCode3.InvalidData, RecordTableEnumerator.b("", 7));
		}
	}

	/// <summary>
	/// Stores the new shape list and attaches it to the owner. A WorkbookContext2 owner gets it
	/// through rpf and a Worksheet2 owner through loa.
	/// </summary>
	private void SetShapes(ItemList2 items)
	{
		shapes = items;
		if (owner is WorkbookContext2)
		{
			WorkbookContext2 context = (WorkbookContext2)owner;
			context.rpf(items);
			return;
		}
		Worksheet2 sheet = (Worksheet2)owner;
		sheet.loa(items);
	}

	/// <summary>
	/// Reads the next record's payload through the parser and refreshes recordData and
	/// recordLength. Any earlier reference to recordData still points at the previous payload.
	/// </summary>
	internal void LoadBuffer()
	{
		recordParser.ahfa(stream);
		recordData = recordParser.Payload();
		recordLength = recordParser.Flags();
	}
}
