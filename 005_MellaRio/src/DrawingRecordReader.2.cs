/*
 * Builds drawing shapes from a record-oriented byte source and attaches them to a drawing held by
 * the owner. ReadRecords loops over records: it gathers shape bytes from records of type 60 or
 * 236, then, at a record of type 93, lets CreateShape pick a shape class from that record's kind
 * byte through MapRecordType. ParseShapeRecords fills the shape's properties and anchor, and a
 * kind-specific reader then consumes follow-up records. recordType, recordData and recordLength
 * are shared and overwritten by every FillBuffer, so any helper that reads on replaces the bytes
 * its caller was indexing. groupStack carries open groups across shapes until AttachToGroup closes
 * them.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DrawingRecordReader
{
	/// <summary>
	/// Kinds with no named FormatKind2 member are made by casting the raw kind byte. MapRecordType
	/// returns these four for bytes 20, 25, 29 and 30, so CreateShape can switch on them like the
	/// named members.
	/// </summary>
	private const FormatKind2 DropDownKind = (FormatKind2)20;
	private const FormatKind2 NoteKind = (FormatKind2)25;
	private const FormatKind2 ReservedKind = (FormatKind2)29;
	private const FormatKind2 ExtendedKind = (FormatKind2)30;
	/// <summary>
	/// Used by ReadNextContinue when the record after a split block is not one of the three
	/// accepted types.
	/// </summary>
	private const ErrorCode2 InvalidRecordError = (ErrorCode2)18;

	private RecordSource recordSource;
	/// <summary>
	/// Two-byte scratch buffer passed to each reader.ᜀ call whose result is taken as a record type
	/// or a record length.
	/// </summary>
	private byte[] headerBuffer;
	private ByteReader reader;
	/// <summary>
	/// Type of the record read most recently. ReadRecords, SplitRecordFragments,
	/// ReadTrailingRecords, ReadTextRecords and ReadNextContinue all overwrite it.
	/// </summary>
	private ushort recordType;

	/// <summary>
	/// Filled only by FillBuffer. Offsets computed into one record become meaningless as soon as
	/// any helper reads the next one.
	/// </summary>
	private byte[] recordData;
	private ushort recordLength;

	private FormulaBookContext context;

	private Workbook4 workbook;

	/// <summary>
	/// Set when a container record with bytes 2 and 240 opens a new drawing, otherwise taken from
	/// workbook.gya() on the first shape. Every shape object is constructed against it.
	/// </summary>
	private sprᩯ drawing;

	private object owner;
	/// <summary>
	/// Set by ReadRecords, and only for owners that are not Workbook5. The DropDownKind branch of
	/// CreateShape needs both this flag and cellRange before it can drop a field.
	/// </summary>
	private bool hasCellRange;

	private CellRange3 cellRange;

	/// <summary>
	/// Open Page2 groups, innermost last. ParseShapeRecords pushes a group at each 61443
	/// sub-record, and AttachToGroup pops groups whose byte counter has reached zero.
	/// </summary>
	private ArrayList groupStack;

	/// <summary>
	/// groupStack is not created here. ReadRecords must run before any path that indexes
	/// groupStack.
	/// </summary>
	internal DrawingRecordReader(RecordSource source, ByteReader reader, FormulaBookContext context, Workbook4 workbook, object owner)
	{
		recordSource = source;
		this.reader = reader;
		headerBuffer = new byte[2];
		this.workbook = workbook;
		this.context = context;
		this.owner = owner;
	}

	/// <summary>
	/// Decides the anchor format read for 61456 sub-records and whether new objects are also
	/// registered in the workbook's collections. SetDrawing casts any other owner to Workbook4.
	/// </summary>
	internal bool IsSheetOwner()
	{
		return owner is Workbook5;
	}

	/// <summary>
	/// Runs until it meets a record type it does not handle, or until a sub-record with bytes 5 and
	/// 240 has been stored. Each pass through the loop either skips a record or builds at most one
	/// shape from one run of 60/236 records followed by one 93 record.
	/// </summary>
	internal void ReadRecords()
	{
		if (groupStack == null)
		{
			groupStack = new ArrayList();
		}
		reader.ᜁ(-2);
		// Reset on every call so that a range found for an earlier owner never applies here.
		hasCellRange = false;
		cellRange = null;
		if (!IsSheetOwner())
		{
			// A null result, or a null range from it, leaves hasCellRange false, and the drop-down
			// filter in CreateShape then stays off.
			ArrayData rangeData = context.ᜇ().ᜀ(RecordTableEnumerator.b("㠱戳恵圷椹吻\t焼催尶嬾匠ᜁ꽄\t筸恛吹吻䔀儂䀄堆倈㔊簌Ẏ瑐⡒Ҕ砖⡘朚✜\t瑢╤\t\u0878⭦♨\ue0acቮ瘰✲಴㸶皸㌺ᠼ\u0f7e羀", 10), workbook.gyc());
			if (rangeData != null)
			{
				cellRange = rangeData.mlk();
				if (cellRange != null)
				{
					hasCellRange = true;
				}
			}
		}

		while (true)
		{
			recordType = reader.ᜀ(headerBuffer);
			ushort type = recordType;
			// Type 127 carries a 32-bit total at byte 4. The bytes already in this record
			// (recordLength - 4) are subtracted, and each following record's length is deducted
			// until the total is used up. Example: a total of 100 in a 40-byte record leaves 64,
			// so records of 30 and 34 bytes are passed over.
			if (type == 127)
			{
				FillBuffer();
				int totalLength = BitConverter.ToInt32(recordData, 4);
				int remaining = totalLength - (recordLength - 4);
				while (remaining > 0)
				{
					recordType = reader.ᜀ(headerBuffer);
					int length = reader.ᜀ(headerBuffer);
					reader.ᜁ(length);
					remaining -= length;
				}
				continue;
			}
			// Any record type other than 60 or 236 ends the read.
			if (type != 60 && type != 236)
			{
				reader.ᜁ(-2);
				return;
			}

			FillBuffer();
			int offset = 0;
			// A record whose bytes 2 and 3 are 2 and 240 opens a new drawing. Its id is the 16-bit
			// value at offset 8 shifted right by 4, so 0x0030 gives 3. The id is written back to
			// the context only when it exceeds the stored value.
			if (recordData[2] == 2 && recordData[3] == 240)
			{
				int drawingId = BitConverter.ToInt16(recordData, offset + 8) >> 4;
				drawing = new sprᩯ(context, workbook, context.jwx(), owner, drawingId);
				if (drawingId > context.jwx().ᜄ().ᜁ())
				{
					context.jwx().ᜄ().ᜀ((ushort)drawingId);
				}
				SetDrawing(drawing);
				// Past the 16-byte prefix, two 32-bit values at offsets 16 and 20 go into the
				// drawing, and child sub-records begin at offset 24.
				offset += 16;
				drawing.ᜃ().ᜀ().ᜀ(BitConverter.ToInt32(recordData, offset));
				drawing.ᜃ().ᜀ().ᜁ(BitConverter.ToInt32(recordData, offset + 4));
				offset += 8;
				ushort childType;
				// Each child has an 8-byte header with its 16-bit type at +2 and its 32-bit length
				// at +4. For 61443, both its own header and the whole next sub-record are skipped
				// before the loop ends. A 61728 child is kept whole, header included.
				do
				{
					childType = BitConverter.ToUInt16(recordData, offset + 2);
					switch (childType)
					{
					case 61443:
						offset += 8;
						offset += 8 + BitConverter.ToInt32(recordData, offset + 4);
						break;
					case 61720:
						offset += 8 + BitConverter.ToInt32(recordData, offset + 4);
						break;
					case 61728:
					{
						byte[] rules = CopyBytes(recordData, offset, 8 + BitConverter.ToInt32(recordData, offset + 4));
						drawing.ᜃ().ᜉ().ᜁ = rules;
						offset += rules.Length;
						break;
					}
					}
				}
				while (childType != 61443 && offset < recordLength);
			}

			// When the container children used up the whole record, there is no shape in it, and
			// the loop reads the next record.
			if (offset >= recordLength)
			{
				continue;
			}
			if (drawing == null)
			{
				drawing = workbook.gya();
			}
			// Bytes 5 and 240 mark a block whose length at +4 plus its 8-byte header may run past
			// this record. CopyAcrossRecords pulls the remainder from the following records, and
			// reading then stops.
			if (recordData[offset + 2] == 5 && recordData[offset + 3] == 240)
			{
				int solverLength = BitConverter.ToInt32(recordData, offset + 4) + 8;
				if (solverLength == 0)
				{
					return;
				}
				byte[] solver = new byte[solverLength];
				CopyAcrossRecords(0, offset, solver, 0, solverLength);
				drawing.ᜃ().ᜁ().ᜀ = solver;
				return;
			}

			// Shape bytes run from the current offset to the end of the record. Each further 60 or
			// 236 record is appended whole, so a shape split over several records is parsed as one
			// array.
			byte[] shapeData = new byte[recordLength - offset];
			Array.Copy(recordData, offset, shapeData, 0, recordLength - offset);
			recordType = reader.ᜀ(headerBuffer);
			while (recordType == 60 || recordType == 236)
			{
				FillBuffer();
				byte[] joined = new byte[shapeData.Length + recordLength];
				Array.Copy(shapeData, 0, joined, 0, shapeData.Length);
				Array.Copy(recordData, 0, joined, shapeData.Length, recordLength);
				shapeData = joined;
				recordType = reader.ᜀ(headerBuffer);
			}
			// Shape bytes must be followed by a type-93 record. Otherwise reading ends without
			// building the shape.
			if (recordType != 93)
			{
				reader.ᜁ(-2);
				return;
			}
			FillBuffer();
			// After FillBuffer, recordData is the type-93 record. Its byte 4 picks the kind, and
			// ParseShapeRecords uses the whole record as the object header.
			sprả shape = CreateShape(shapeData, 0, MapRecordType(recordData[4]));
			if (shape != null)
			{
				// CreateShape returns null only in the drop-down branch, when a field matches the
				// cell range. Nothing is then added or nested.
				drawing.ᜀ(shape, (Stream)null);
				AttachToGroup(shape);
			}
		}
	}

	/// <summary>
	/// Each branch creates its class against the current drawing and calls ParseShapeRecords from
	/// offset 0 of data, with recordData as the header. Some branches then read follow-up records.
	/// A nonzero consumed value means the data ended before the 61444 container's byte count did.
	/// Kinds with no branch, including ᜍ and ReservedKind, get a plain sprả whose bytes are not
	/// parsed.
	/// </summary>
	private sprả CreateShape(byte[] data, int offset, FormatKind2 kind)
	{
		sprả shape = null;
		int consumed;
		switch (kind)
		{
		case FormatKind2.ᜀ:
		{
			Page2 group = new Page2(drawing);
			shape = group;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			break;
		}
		case FormatKind2.ᜁ:
		{
			sprⱎ item = new sprⱎ(drawing);
			shape = item;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			break;
		}
		case FormatKind2.ᜂ:
		{
			FormulaCell cell = new FormulaCell(drawing);
			shape = cell;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			if (consumed != 0)
			{
				ReadTextRecords(shape, cell.eqq(), true);
			}
			break;
		}
		case FormatKind2.ᜃ:
		{
			DerivedFormatCollection formats = new DerivedFormatCollection(drawing);
			shape = formats;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			if (consumed != 0)
			{
				ReadTrailingRecords(shape);
			}
			break;
		}
		case FormatKind2.ᜄ:
		{
			sprᴠ item = new sprᴠ(drawing);
			shape = item;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			if (consumed != 0)
			{
				ReadTextRecords(shape, item.eqq(), true);
			}
			break;
		}
		case FormatKind2.ᜅ:
		{
			// The nested sprᮻ reader continues on the same record source and reader. This branch
			// returns only after that reader has consumed the book's records.
			Workbook5 book = new Workbook5(context.ᜊ(workbook.ᜩ()), drawing);
			if (!IsSheetOwner())
			{
				workbook.gxo().ᜁ(book);
			}
			shape = book.jfq();
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			sprᮻ bookReader = new sprᮻ(recordSource, reader, context, workbook);
			bookReader.ᜀ(book);
			break;
		}
		case FormatKind2.ᜆ:
		{
			sprὕ textBox = new sprὕ(drawing);
			if (!IsSheetOwner())
			{
				workbook.ᝄ().ᜁ(textBox);
			}
			shape = textBox;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			if (consumed > 0)
			{
				ReadTextRecords(shape, textBox.eqq(), true);
			}
			break;
		}
		case FormatKind2.ᜇ:
		{
			lt item = new lt(drawing);
			shape = item;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			ReadTextRecords(shape, item.eqq(), true);
			break;
		}
		case FormatKind2.ᜈ:
		{
			PageLayoutHost layout = new PageLayoutHost(drawing);
			shape = layout;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			ReadFormulaRecords(layout);
			// When HasContinuationRecords holds, the parsed layout is copied into a ChartObject
			// that replaces it. The chart, not the layout, is then registered (gxn instead of gxk)
			// and has its records read by ReadCellRecords.
			if (HasContinuationRecords(shape))
			{
				ChartObject chart = new ChartObject(drawing);
				CellSource source = new CellSource(true);
				((sprả)chart).CopyFrom(shape, source);
				((sprả)chart).ᜀ(shape.ᜤ());
				shape = chart;
				if (!IsSheetOwner())
				{
					workbook.gxn().ᜁ(chart);
				}
				chart.ᜀ(true);
				ReadCellRecords(chart);
			}
			else if (!IsSheetOwner())
			{
				workbook.gxk().ᜁ(layout);
			}
			break;
		}
		case FormatKind2.ᜉ:
		{
			sprᱏ item = new sprᱏ(drawing);
			shape = item;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			break;
		}
		case FormatKind2.ᜊ:
		{
			ItemCollection2 items = new ItemCollection2(drawing);
			if (!IsSheetOwner())
			{
				workbook.ᜎ().ᜁ(items);
			}
			shape = items;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			ReadTextRecords(shape, items.eqq(), true);
			ReadRowRecords(items);
			break;
		}
		case FormatKind2.ᜋ:
		{
			ContainerItem container = new ContainerItem(drawing);
			shape = container;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			ReadTextRecords(shape, container.eqq(), true);
			ReadNameRecords(container);
			break;
		}
		case FormatKind2.ᜌ:
		{
			bv item = new bv(drawing);
			shape = item;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			ReadTextRecords(shape, item.eqq(), true);
			break;
		}
		case FormatKind2.ᜎ:
		{
			StatsSource stats = new StatsSource(drawing);
			shape = stats;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			break;
		}
		case FormatKind2.ᜏ:
		{
			VariantItem item = new VariantItem(drawing);
			shape = item;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			break;
		}
		case FormatKind2.ᜐ:
		{
			ItemGroup3 group = new ItemGroup3(drawing);
			shape = group;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			ReadChartRecords(group);
			break;
		}
		case FormatKind2.ᜑ:
		{
			ShapeNode node = new ShapeNode(drawing);
			shape = node;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			ReadTextRecords(shape, node.eqq(), true);
			break;
		}
		case DropDownKind:
		{
			sprẺ field = new sprẺ(drawing);
			shape = field;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			// Only a top-level field, with no group open, is tested against the range. A match
			// returns null, which skips ReadFieldRecords and keeps ReadRecords from adding the
			// shape. Example: if the range's nxq is 2, the anchor needs ᜉ() 2, ᜋ() 3, ᜄ() at least
			// ᜁ()+1, ᜄ() no more than ᜃ+1, and ᜁ() at least ᜂ.
			if (cellRange != null && hasCellRange && groupStack.Count == 0)
			{
				CellState anchor = shape.ជ().ᜊ();
				if (anchor.ᜉ() == cellRange.ᜆ().nxq
					&& anchor.ᜋ() == cellRange.ᜆ().nxq + 1
					&& anchor.ᜄ() - anchor.ᜁ() >= 1
					&& anchor.ᜄ() <= cellRange.ᜆ().ᜃ + 1
					&& anchor.ᜁ() >= cellRange.ᜆ().ᜂ)
				{
					return null;
				}
			}
			ReadFieldRecords(field);
			break;
		}
		case NoteKind:
		{
			// The note is added to the workbook collection before parsing, and its text goes to
			// note.ᜏ() rather than to the shape.
			aao note = new aao(workbook.ᜏ());
			workbook.ᜏ().ᜁ(note);
			shape = note.ᜉ();
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			ReadTextRecords(shape, note.ᜏ(), true);
			break;
		}
		case ExtendedKind:
		{
			FormulaCellV4 cell = new FormulaCellV4(drawing);
			shape = cell;
			shape = ParseShapeRecords(out consumed, shape, data, 0, recordData);
			if (consumed != 0)
			{
				ReadTrailingRecords(shape);
			}
			break;
		}
		default:
			shape = new sprả(drawing, kind, drawing);
			break;
		}
		return shape;
	}

	/// <summary>
	/// Adds a shape to the innermost open group. A group shape is itself on top of the stack, so it
	/// is added to the group below. Groups are then closed from the inside out; the walk stops at
	/// the first group whose remaining byte counter ᜁ() is not zero.
	/// </summary>
	private void AttachToGroup(sprả shape)
	{
		if (groupStack.Count == 0)
		{
			return;
		}
		int count = groupStack.Count;
		if (shape.ᜨ() != FormatKind2.ᜀ)
		{
			((Page2)groupStack[count - 1]).ᜀ(shape);
		}
		else
		{
			count--;
			if (count > 0)
			{
				((Page2)groupStack[count - 1]).ᜀ(shape);
			}
		}

		int index = count - 1;
		while (index >= 0)
		{
			if (((Page2)groupStack[index]).ᜁ() != 0)
			{
				return;
			}
			Page2 group = (Page2)groupStack[index];
			ArrayList children = group.ᜆ();
			bool resized = false;
			double scaleX = 1d;
			double scaleY = 1d;
			// Group bounds grow only for groups whose eph() is false and whose width and height
			// are nonzero. Children reaching more than 10 units past the frame trigger the growth.
			if (!group.eph() && group.GetWidth2() != 0 && group.GetHeight() != 0)
			{
				int right = group.ᜃ().ᜁ + group.ᜃ().nqo;
				int bottom = group.ᜃ().ᜃ + group.ᜃ().ᜂ;
				for (int i = 0; i < children.Count; i++)
				{
					sprả child = (sprả)children[i];
					int childRight = child.ជ().ᜊ().ᜈ() + child.ជ().ᜊ().ᜇ();
					if (childRight > right)
					{
						right = childRight;
					}
					int childBottom = child.ជ().ᜊ().ᜀ() + child.ជ().ᜊ().ᜃ();
					if (childBottom > bottom)
					{
						bottom = childBottom;
					}
				}
				resized = right > group.ᜃ().ᜁ + group.ᜃ().nqo + 10 || bottom > group.ᜃ().ᜃ + group.ᜃ().ᜂ + 10;
				if (resized)
				{
					double width = right - group.ᜃ().nqo;
					scaleX = width / group.ᜃ().ᜁ;
					double height = bottom - group.ᜃ().ᜂ;
					scaleY = height / group.ᜃ().ᜃ;
					group.ᜃ().ᜁ = right - group.ᜃ().nqo;
					group.ᜃ().ᜃ = bottom - group.ᜃ().ᜂ;
				}
			}

			for (int i = 0; i < children.Count; i++)
			{
				sprả child = (sprả)children[i];
				// Child positions are mapped into a 0..4000 span of the group frame, rounded by
				// adding 0.5. Example: origin 100, frame width 200 and child left 150 give
				// (50/200)*4000+0.5 = 1000.5, stored as 1000. Negative results are raised to 0.
				child.ជ().ᜊ().ᜇ((int)((double)(child.ជ().ᜊ().ᜇ() - group.ᜃ().nqo) / (double)group.ᜃ().ᜁ * 4000d + 0.5));
				if (child.ជ().ᜊ().ᜇ() < 0)
				{
					child.ជ().ᜊ().ᜇ(0);
				}
				child.ជ().ᜊ().ᜂ((int)((double)(child.ជ().ᜊ().ᜃ() - group.ᜃ().ᜂ) / (double)group.ᜃ().ᜃ * 4000d + 0.5));
				child.ជ().ᜊ().ᜁ((int)((double)child.ជ().ᜊ().ᜈ() / (double)group.ᜃ().ᜁ * 4000d + 0.5));
				child.ជ().ᜊ().ᜄ((int)((double)child.ជ().ᜊ().ᜀ() / (double)group.ᜃ().ᜃ * 4000d + 0.5));
			}

			if (resized && !group.eph())
			{
				group.SetWidth((int)(group.GetWidth2() * scaleX));
				group.SetHeight((int)(group.GetHeight() * scaleY));
			}
			// A closed group is popped. The walk then moves to its parent, which may have reached
			// zero in the same step.
			groupStack.RemoveAt(index);
			index--;
		}
	}

	/// <summary>
	/// Unlisted bytes (10, 21–24, 26–28 and above 30) throw ArgumentException. Bytes 6 and 13 map
	/// to the same kind.
	/// </summary>
	internal FormatKind2 MapRecordType(byte type)
	{
		switch (type)
		{
		case 0:
			return FormatKind2.ᜀ;
		case 1:
			return FormatKind2.ᜁ;
		case 2:
			return FormatKind2.ᜂ;
		case 3:
			return FormatKind2.ᜃ;
		case 4:
			return FormatKind2.ᜄ;
		case 5:
			return FormatKind2.ᜅ;
		case 6:
			return FormatKind2.ᜆ;
		case 7:
			return FormatKind2.ᜇ;
		case 8:
			return FormatKind2.ᜈ;
		case 9:
			return FormatKind2.ᜉ;
		case 11:
			return FormatKind2.ᜊ;
		case 12:
			return FormatKind2.ᜋ;
		case 13:
			return FormatKind2.ᜆ;
		case 14:
			return FormatKind2.ᜌ;
		case 15:
			return FormatKind2.ᜍ;
		case 16:
			return FormatKind2.ᜎ;
		case 17:
			return FormatKind2.ᜏ;
		case 18:
			return FormatKind2.ᜐ;
		case 19:
			return FormatKind2.ᜑ;
		case 20:
			return DropDownKind;
		case 25:
			return NoteKind;
		case 29:
			return ReservedKind;
		case 30:
			return ExtendedKind;
		}
		throw new ArgumentException(RecordTableEnumerator.b("䜠弢嬤嬦輨か䘪", 19));
	}

	/// <summary>
	/// Splits bytes from offset into sub-records, each with a kind byte at +0 and a 16-bit length
	/// at +2 after a 4-byte header. Example: length 6 gives a 10-byte fragment. A kind-19 fragment
	/// is always the last one returned.
	/// </summary>
	internal ArrayList SplitRecordFragments(byte[] data, int offset)
	{
		ArrayList fragments = new ArrayList();
		byte[] fragment = null;
		int length = 0;
		while (offset < data.Length)
		{
			byte kind = data[offset];
			if (kind == 19)
			{
				length = BitConverter.ToUInt16(data, offset + 2);
				int total = data.Length - offset;
				// The rest of the data is kept as one fragment unless the declared length is
				// nonzero, shorter than what remains, and ends exactly one byte before the array
				// ends. Only in that case are the following records joined on.
				if (length == 0 || length + 4 >= total || length + offset + 4 != data.Length - 1)
				{
					fragment = new byte[data.Length - offset];
					Array.Copy(data, offset, fragment, 0, fragment.Length);
					fragments.Add(fragment);
					return fragments;
				}

				ArrayList continuations = new ArrayList();
				// Following type-60 records are appended until a different type appears, or until
				// one starts with bytes 15, 0, 4 or 2, 240. In the second case ᜁ is called with
				// the negative of that record's length plus 4, and the record is not joined.
				while (true)
				{
					recordType = reader.ᜀ(headerBuffer);
					if (recordType != 60)
					{
						reader.ᜁ(-2);
						break;
					}
					FillBuffer();
					if (recordLength > 4 && recordData[0] == 15 && recordData[1] == 0
						&& (recordData[2] == 4 || recordData[2] == 2) && recordData[3] == 240)
					{
						reader.ᜁ(-(recordLength + 4));
						break;
					}
					continuations.Add(recordData);
					total += recordLength;
				}

				fragment = new byte[total];
				Array.Copy(data, offset, fragment, 0, data.Length - offset);
				total = data.Length - offset;
				for (int i = 0; i < continuations.Count; i++)
				{
					byte[] part = (byte[])continuations[i];
					Array.Copy(part, 0, fragment, total, part.Length);
					total += part.Length;
				}
				fragments.Add(fragment);
				return fragments;
			}

			// Stops once fewer than three bytes remain, too few to hold the length at +2.
			if (offset + 2 >= data.Length)
			{
				return fragments;
			}
			length = BitConverter.ToUInt16(data, offset + 2);
			fragment = new byte[length + 4];
			Array.Copy(data, offset, fragment, 0, fragment.Length);
			fragments.Add(fragment);
			offset += fragment.Length;
		}
		return fragments;
	}

	/// <summary>
	/// Only the first kind-9 fragment decides the result: true when its size at +2 exceeds the
	/// 16-bit value at +4 by exactly 6. Otherwise the result is the bit-2 flag from the last kind-8
	/// fragment before it. Example: size 20 and value 14 give 20-16 = 4, so true.
	/// </summary>
	internal bool HasContinuationRecords(sprả shape)
	{
		ArrayList records = shape.ᜦ().ktj;
		bool flag = false;
		if (records == null || records.Count == 0)
		{
			return false;
		}
		for (int index = 0; index < records.Count; index++)
		{
			byte[] record = (byte[])records[index];
			if (record[0] == 9)
			{
				int size = BitConverter.ToUInt16(record, 2);
				int expected = BitConverter.ToUInt16(record, 4) + 2;
				if (size - expected != 4)
				{
					return flag;
				}
				return true;
			}
			if (record[0] == 8 && record.Length > 4)
			{
				flag = (record[4] & 2) != 0;
			}
		}
		return false;
	}

	/// <summary>
	/// Kind-7 and kind-9 fragments are consumed and others are kept in their order. Whenever the
	/// kind-8 value is not one of the listed cases, or the case-3 branch returns early, ktj is left
	/// untouched.
	/// </summary>
	internal void ReadCellRecords(ChartObject chart)
	{
		ArrayList records = chart.ᜦ().ktj;
		if (records == null || records.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] record = null;
		int position = 0;
		for (int index = 0; index < records.Count; index++)
		{
			record = (byte[])records[index];
			byte kind = record[0];
			if (kind == 0)
			{
				continue;
			}
			switch (kind)
			{
			case 7:
				break;
			case 8:
				chart.ᜀ(record[4]);
				switch (chart.qqg())
				{
				case 0:
				case 1:
				case 3:
				case 5:
				case 8:
				case 9:
					break;
				default:
					return;
				}
				break;
			case 9:
			{
				position = 2;
				int size = BitConverter.ToUInt16(record, position);
				switch (chart.qqg())
				{
				case 0:
				case 1:
				case 5:
				case 8:
				case 9:
				{
					int formulaLength = BitConverter.ToUInt16(record, position + 2);
					position = 18;
					int nameLength = BitConverter.ToUInt16(record, position);
					// A nonzero flag byte after the character count means two bytes per character.
					// Otherwise ReadFixedUnicode reads nameLength single-byte characters. The
					// 32-bit value read next sits at the formula length plus 6.
					if (record[position + 2] != 0)
					{
						chart.ᜃ(Encoding.Unicode.GetString(record, position + 3, nameLength * 2));
					}
					else
					{
						chart.ᜃ(UnicodeText.ReadFixedUnicode(record, position + 3, nameLength));
					}
					position = formulaLength + 6;
					chart.ᜂ(BitConverter.ToInt32(record, position));
					break;
				}
				case 3:
				{
					int length = BitConverter.ToUInt16(record, position + 2);
					// When the length plus 2 equals the size, the fragment refers to an entry by
					// sheet index at byte 13 and 1-based group index at byte 15.
					// Children()[groupIndex - 1] turns the 1-based index into a list position.
					if (length + 2 == size)
					{
						int sheetIndex = BitConverter.ToInt16(record, 13);
						int groupIndex = BitConverter.ToInt32(record, 15);
						CellRow rows = context.ᜆ();
						if (rows == null || rows.Count == 0 || sheetIndex >= rows.Count || sheetIndex < 0)
						{
							return;
						}
						sprᴚ reference = rows.ᜀ(sheetIndex);
						if (reference.WorkbookName() != null)
						{
							string first = null;
							string second = null;
							reference.SplitReference(out first, out second);
							chart.ᜃ(first);
							chart.ᜀ(second, true, false);
							chart.ᜀ(sheetIndex);
						}
						CellGroup cellGroup = (CellGroup)reference.Children()[groupIndex - 1];
						chart.ᜂ(cellGroup.ᜌ());
						return;
					}
					if (length + 6 != size)
					{
						return;
					}
					int formulaLength = BitConverter.ToUInt16(record, position + 2);
					position = 18;
					int nameLength = BitConverter.ToUInt16(record, position);
					if (record[position + 2] != 0)
					{
						chart.ᜃ(Encoding.Unicode.GetString(record, position + 3, nameLength * 2));
					}
					else
					{
						chart.ᜃ(UnicodeText.ReadFixedUnicode(record, position + 3, nameLength));
					}
					position = formulaLength + 6;
					chart.ᜂ(BitConverter.ToInt32(record, position));
					break;
				}
				}
				break;
			}
			default:
				kept.Add(record);
				break;
			}
		}
		if (kept.Count > 0)
		{
			chart.ᜦ().ktj = kept;
			return;
		}
		chart.ᜦ().ktj = null;
	}

	/// <summary>
	/// Reads values into the layout without removing any fragment. Kind-8 fragments count only when
	/// byte 2 is 2, and the scan stops at a value outside the listed cases. Kind-9 fragments with a
	/// nonzero size at +4 are decoded with the formula size taken from +6.
	/// </summary>
	internal void ReadFormulaRecords(PageLayoutHost layout)
	{
		ArrayList records = layout.ᜦ().ktj;
		if (records == null || records.Count == 0)
		{
			return;
		}
		byte[] record = null;
		for (int index = 0; index < records.Count; index++)
		{
			record = (byte[])records[index];
			byte kind = record[0];
			if (kind == 0)
			{
				continue;
			}
			if (kind == 8)
			{
				if (record[2] != 2)
				{
					continue;
				}
				layout.ᜀ(record[4]);
				switch (layout.ᜈ())
				{
				case 0:
				case 1:
				case 3:
				case 8:
				case 9:
					break;
				default:
					return;
				}
			}
			else if (kind == 9)
			{
				int size = BitConverter.ToUInt16(record, 4);
				if (size == 0)
				{
					continue;
				}
				int formulaSize = BitConverter.ToUInt16(record, 6);
				layout.ᜋ(context.ᜫ().ᜀ(12, formulaSize, record, 0, 0, false));
				if (layout.eqx() != null && layout.eqx().StartsWith(RecordTableEnumerator.b("", 19)))
				{
					layout.ᜋ(layout.eqx().Substring(1));
				}
			}
		}
	}

	/// <summary>
	/// Walks the fragments from last to first, so the kept list is in reverse order. A kind byte of
	/// 0, 1 or 2 at offset 4 sets the attribute; other values leave it unchanged. Kind 20 uses the
	/// one-byte size at offset 4 and data from offset 10.
	/// </summary>
	internal void ReadRowRecords(ItemCollection2 items)
	{
		ArrayList records = items.ᜦ().ktj;
		if (records == null || records.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] record = null;
		int position = 0;
		for (int index = records.Count - 1; index >= 0; index--)
		{
			record = (byte[])records[index];
			byte kind = record[0];
			if (kind == 0)
			{
				continue;
			}
			switch (kind)
			{
			case 10:
			case 18:
				position = 4;
				switch (record[position])
				{
				case 0:
					items.ᜂ(Attribute2.ᜀ);
					break;
				case 1:
					items.ᜂ(Attribute2.ᜁ);
					break;
				case 2:
					items.ᜂ(Attribute2.ᜂ);
					break;
				}
				if (record[0] == 18)
				{
					items.ᜀ((record[10] & 1) == 0);
				}
				break;
			case 20:
			{
				position = 4;
				int size = record[position];
				position += 6;
				byte[] data = new byte[size];
				Array.Copy(record, position, data, 0, size);
				items.set_Data(data);
				break;
			}
			default:
				kept.Add(record);
				break;
			}
		}
		if (kept.Count > 0)
		{
			items.ᜦ().ktj = kept;
			return;
		}
		items.ᜦ().ktj = null;
	}

	/// <summary>
	/// Same pattern as ReadRowRecords, reverse walk included. Kinds 11 and 17 are dropped, and byte
	/// 4 equal to 1 gives true.
	/// </summary>
	internal void ReadNameRecords(ContainerItem item)
	{
		ArrayList records = item.ᜦ().ktj;
		if (records == null || records.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] record = null;
		int position = 0;
		for (int index = records.Count - 1; index >= 0; index--)
		{
			record = (byte[])records[index];
			byte kind = record[0];
			if (kind == 0)
			{
				continue;
			}
			switch (kind)
			{
			case 10:
			case 18:
				position = 4;
				item.ᜂ(record[position] == 1);
				if (record[0] == 18)
				{
					item.ᜀ((record[10] & 1) == 0);
				}
				break;
			case 11:
			case 17:
				break;
			case 20:
			{
				position = 4;
				int size = record[position];
				position += 6;
				byte[] data = new byte[size];
				Array.Copy(record, position, data, 0, size);
				item.set_Data(data);
				break;
			}
			default:
				kept.Add(record);
				break;
			}
		}
		if (kept.Count > 0)
		{
			item.ᜦ().ktj = kept;
			return;
		}
		item.ᜦ().ktj = null;
	}

	/// <summary>
	/// Nothing is done when the anchor's ᜌ() is true. With no formula, the kind-19 layout puts the
	/// 1-based selection at byte 8 (0 stores nothing, 3 stores 2), flags at byte 10, a 16-bit value
	/// at 16 and item strings from 24.
	/// </summary>
	internal void ReadFieldRecords(sprẺ field)
	{
		if (field.ជ().ᜊ().ᜌ())
		{
			return;
		}
		ArrayList records = field.ᜦ().ktj;
		if (records == null || records.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] record = null;
		int position = 0;
		int count = 0;
		for (int index = records.Count - 1; index >= 0; index--)
		{
			record = (byte[])records[index];
			byte kind = record[0];
			if (kind == 0)
			{
				continue;
			}
			switch (kind)
			{
			case 12:
				break;
			case 13:
				kept.Add(record);
				break;
			case 14:
			{
				position = 4;
				count = BitConverter.ToUInt16(record, position);
				position += 6;
				byte[] data = new byte[count];
				Array.Copy(record, position, data, 0, count);
				field.set_Data(data);
				break;
			}
			case 19:
			{
				position = 4;
				int formulaSize = BitConverter.ToUInt16(record, position);
				count = record[position + 2];
				position += 2;
				if (formulaSize != 0)
				{
					byte[] formula = new byte[count];
					Array.Copy(record, position + 6, formula, 0, count);
					field.ᜀ(formula);
					position += formulaSize;
				}
				position += 2;
				int selection = BitConverter.ToUInt16(record, position) - 1;
				if (selection >= 0)
				{
					field.ᜀ(selection);
				}
				field.ᜀ((record[position + 2] & 8) == 0);
				bool hasItems = (record[position + 2] & 2) != 0;
				position += 6;
				field.ᜂ((int)BitConverter.ToUInt16(record, position + 2));
				position += 6;
				position += 4;
				// Item strings are read only when flag bit 2 is set, there is no formula and byte
				// 6 gave a count. Each string has a 16-bit length and a flag byte. Example: length
				// 3 with flag 0 reads three ASCII bytes and advances 6; with a nonzero flag it
				// reads six bytes as UTF-16 and advances 9.
				if (hasItems && formulaSize == 0 && count != 0 && position < record.Length)
				{
					ArrayList items = new ArrayList();
					for (int item = 0; item < count && position < record.Length; item++)
					{
						int length = BitConverter.ToUInt16(record, position);
						if (record[position + 2] != 0)
						{
							items.Add(Encoding.Unicode.GetString(record, position + 3, length * 2));
							position += 3 + length * 2;
						}
						else
						{
							items.Add(Encoding.ASCII.GetString(record, position + 3, length));
							position += 3 + length;
						}
					}
					field.nrb = new string[items.Count];
					for (int i = 0; i < items.Count; i++)
					{
						field.nrb[i] = (string)items[i];
					}
				}
				break;
			}
			default:
				kept.Add(record);
				break;
			}
		}
		if (kept.Count > 0)
		{
			field.ᜦ().ktj = kept;
			return;
		}
		field.ᜦ().ktj = null;
	}

	/// <summary>
	/// Skipped when the anchor's ᜌ() is true. Fragments are walked last to first. Kind 12 supplies
	/// five 16-bit values from offset 8 and a flag from bit 128 of byte 22.
	/// </summary>
	internal void ReadChartRecords(ItemGroup3 group)
	{
		if (group.ជ().ᜊ().ᜌ())
		{
			return;
		}
		ArrayList records = group.ᜦ().ktj;
		if (records == null || records.Count == 0)
		{
			return;
		}
		ArrayList kept = new ArrayList();
		byte[] record = null;
		int position = 0;
		int size = 0;
		for (int index = records.Count - 1; index >= 0; index--)
		{
			record = (byte[])records[index];
			byte kind = record[0];
			if (kind == 0)
			{
				continue;
			}
			switch (kind)
			{
			case 12:
				position = 8;
				group.ᜇ((int)BitConverter.ToUInt16(record, position));
				group.ᜆ((int)BitConverter.ToUInt16(record, position + 2));
				group.ᜄ((int)BitConverter.ToUInt16(record, position + 4));
				group.ᜁ((int)BitConverter.ToUInt16(record, position + 6));
				group.ᜃ((int)BitConverter.ToUInt16(record, position + 8));
				group.ᜀ((record[position + 14] & 128) == 0);
				break;
			case 13:
				kept.Add(record);
				break;
			case 14:
			{
				position = 4;
				size = BitConverter.ToUInt16(record, position);
				position += 6;
				byte[] data = new byte[size];
				Array.Copy(record, position, data, 0, size);
				group.set_Data(data);
				break;
			}
			case 19:
			{
				position = 4;
				int formulaSize = BitConverter.ToUInt16(record, position);
				size = record[position + 2];
				position += 2;
				if (formulaSize != 0)
				{
					byte[] formula = new byte[size];
					Array.Copy(record, position + 6, formula, 0, size);
					group.ᜀ(formula);
					position += formulaSize;
				}
				position += 2;
				group.ᜀ((record[position + 2] & 8) == 0);
				// Bits 16 and 32 of the flag byte choose among three spr᳢ values; the value 48
				// leaves the current one.
				int selectionMode = record[position + 2] & 48;
				if (selectionMode == 0)
				{
					group.ᜀ(spr᳢.ᜀ);
				}
				else if (selectionMode == 16)
				{
					group.ᜀ(spr᳢.ᜁ);
				}
				else if (selectionMode == 32)
				{
					group.ᜀ(spr᳢.ᜂ);
				}
				int selection = BitConverter.ToUInt16(record, position) - 1;
				if (selection >= 0 && (int)group.ᜇ() == 0)
				{
					group.ᜂ(selection);
				}
				position += 6;
				int itemCount = group.ᜌ();
				// When ᜇ() is nonzero, a list of indices replaces the single selection. Each of
				// the ᜌ() bytes after the flags that is nonzero adds its index, so bytes 0, 1, 1
				// give 1 and 2.
				if ((int)group.ᜇ() != 0)
				{
					group.ᜀ(new ArrayList());
					for (int item = 0; item < itemCount && position + item < record.Length; item++)
					{
						if (record[position + item] != 0)
						{
							group.ᜈ().Add((ushort)item);
						}
					}
				}
				break;
			}
			default:
				kept.Add(record);
				break;
			}
		}
		if (kept.Count > 0)
		{
			group.ᜦ().ktj = kept;
			return;
		}
		group.ᜦ().ktj = null;
	}

	/// <summary>
	/// Byte 8, bits 1 and 16, and byte 9, bits 1, 32 and 64, become five flags. A header longer
	/// than 26 bytes holds fragments from offset 22. Splitting them can read further records and so
	/// replace recordData.
	/// </summary>
	private void ReadObjectHeader(sprả shape, byte[] header)
	{
		shape.ᜀ(BitConverter.ToUInt16(header, 6));
		if (shape.ᜤ() > shape.GetProperties().ᜁ())
		{
			shape.GetProperties().ᜂ((int)shape.ᜤ());
		}
		shape.ᜦ().ᜁ((header[8] & 1) != 0);
		shape.ᜦ().ᜂ((header[8] & 16) != 0);
		shape.ᜦ().ᜄ((header[9] & 1) != 0);
		shape.ᜦ().ᜃ((header[9] & 32) != 0);
		shape.ᜦ().ᜀ((header[9] & 64) != 0);
		if (header.Length > 26)
		{
			shape.ᜦ().ktj = SplitRecordFragments(header, 22);
		}
	}

	/// <summary>
	/// Walks sub-records with an 8-byte header (16-bit kind at +2, 32-bit length at +4). The 61444
	/// container sets remaining to its length plus 8, and each sub-record then subtracts its body
	/// plus 8. Example: length 42 gives 50, then 42 after its own header, 26 after a 61450, and 0
	/// after a 61456, which ends the loop with consumed 0.
	/// </summary>
	private sprả ParseShapeRecords(out int consumed, sprả shape, byte[] data, int offset, byte[] header)
	{
		ReadObjectHeader(shape, header);
		shape.ជ().ᜋ().ᜃ();
		shape.ជ().ᜄ();
		Page2 group = null;
		int bodyLength = 0;
		int remaining = 0;
		bool countsTowardContainer = true;
		bool isGroup = false;
		while (true)
		{
			ushort kind = BitConverter.ToUInt16(data, offset + 2);
			switch (kind)
			{
			// A group container takes only its own header here. Its full size is charged to the
			// enclosing group's counter. A non-group shape is replaced by a Page2 and its header
			// re-read before the group is pushed with its own length as counter.
			case 61443:
			{
				isGroup = true;
				int groupLength = BitConverter.ToInt32(data, offset + 4);
				if (groupStack.Count != 0)
				{
					group = (Page2)groupStack[groupStack.Count - 1];
					group.ᜀ(group.ᜁ() - (8 + groupLength));
				}
				if (!(shape is Page2))
				{
					shape = new Page2(drawing);
					ReadObjectHeader(shape, header);
				}
				group = (Page2)shape;
				group.ᜀ(groupLength);
				groupStack.Add(group);
				offset += 8;
				break;
			}
			case 61444:
				remaining = BitConverter.ToInt32(data, offset + 4) + 8;
				bodyLength = 0;
				if (groupStack.Count != 0)
				{
					group = (Page2)groupStack[groupStack.Count - 1];
					group.ᜀ(group.ᜁ() - remaining);
				}
				offset += 8;
				break;
			case 61449:
				isGroup = true;
				offset += 8;
				bodyLength = 16;
				group = (Page2)groupStack[groupStack.Count - 1];
				// The frame stores left and top, with width and height as right minus left and
				// bottom minus top. Example: left 100 and right 1100 give width 1000. A 61449 with
				// no group on the stack throws.
				group.ᜃ().nqo = BitConverter.ToInt32(data, offset);
				group.ᜃ().ᜂ = BitConverter.ToInt32(data, offset + 4);
				group.ᜃ().ᜁ = BitConverter.ToInt32(data, offset + 8) - group.ᜃ().nqo;
				group.ᜃ().ᜃ = BitConverter.ToInt32(data, offset + 12) - group.ᜃ().ᜂ;
				offset += 16;
				break;
			case 61450:
				bodyLength = 8;
				shape.ជ().ᜂ().ᜀ(BitConverter.ToUInt16(data, offset) >> 4);
				offset += 8;
				shape.ជ().ᜂ().ᜁ(BitConverter.ToInt32(data, offset));
				shape.ជ().ᜂ().ᜂ(BitConverter.ToInt32(data, offset + 4));
				offset += 8;
				break;
			case 61451:
			{
				// The count is the upper 12 bits of the first 16-bit value. Fixed 6-byte entries
				// (id, 32-bit value) come first, and variable-length data follows at count*6. The
				// body length is recomputed from the bytes actually walked.
				int count = BitConverter.ToInt16(data, offset) >> 4;
				bodyLength = BitConverter.ToInt32(data, offset + 4);
				offset += 8;
				int complexOffset = offset + count * 6;
				int start = offset;
				for (int index = 0; index < count; index++)
				{
					ushort propertyId = BitConverter.ToUInt16(data, offset);
					int propertyValue = BitConverter.ToInt32(data, offset + 2);
					if (propertyId != 904)
					{
						// When the id has bit 32768 set, the value is a byte count of data at
						// complexOffset. Array-form data carries an element count at +0 and an
						// element size at +4, with 65520 read as 4; when count*size+6 differs, 6
						// is added. Example: 3 elements of 4 bytes with value 12 gives 18 bytes
						// copied.
						if ((propertyId & 32768) != 0)
						{
							if (propertyValue != 0)
							{
								byte[] value;
								if (IndexBlock.ᜀ(propertyId, propertyValue))
								{
									int elementSize = BitConverter.ToUInt16(data, complexOffset + 4);
									if (elementSize == 65520)
									{
										elementSize = 4;
									}
									int arrayLength = BitConverter.ToUInt16(data, complexOffset) * elementSize;
									if (arrayLength + 6 != propertyValue)
									{
										propertyValue += 6;
									}
									value = CopyBytes(data, complexOffset, propertyValue);
									shape.ជ().ᜋ().ᜀ(propertyId, ShapeKind.ᜅ, value);
								}
								else
								{
									value = CopyBytes(data, complexOffset, propertyValue);
									shape.ជ().ᜋ().ᜀ(propertyId, ShapeKind.ᜄ, value);
								}
								complexOffset += propertyValue;
							}
						}
						else if (propertyId == 4)
						{
							// Rotation is negated when exactly one of eqm() and ឍ() is true, then
							// moved into 0..360. Example: -30 becomes 330.
							double rotation = IndexBlock.ᜀ(propertyValue);
							if (shape.eqm() ^ shape.ឍ())
							{
								rotation = -rotation;
							}
							if (rotation < 0d)
							{
								rotation += 360d;
							}
							shape.ជ().ᜋ().ᜁ(propertyId, (float)rotation);
						}
						else
						{
							shape.ជ().ᜋ().ᜀ(propertyId, ShapeKind.ᜀ, propertyValue);
						}
					}
					offset += 6;
				}
				bodyLength = complexOffset - start;
				offset = complexOffset;
				break;
			}
			case 61455:
			{
				offset += 8;
				bodyLength = 16;
				if (shape is Page2)
				{
					group = (Page2)groupStack[groupStack.Count - 2];
				}
				else
				{
					group = (Page2)groupStack[groupStack.Count - 1];
				}
				// Stores left and top, then width and height as right minus left and bottom minus
				// top, from four 32-bit values.
				int left = BitConverter.ToInt32(data, offset);
				shape.ជ().ᜊ().ᜇ(left);
				int top = BitConverter.ToInt32(data, offset + 4);
				shape.ជ().ᜊ().ᜂ(top);
				left = BitConverter.ToInt32(data, offset + 8) - left;
				shape.ជ().ᜊ().ᜁ(left);
				top = BitConverter.ToInt32(data, offset + 12) - top;
				shape.ជ().ᜊ().ᜄ(top);
				offset += 16;
				break;
			}
			case 61456:
				bodyLength = 18;
				offset += 10;
				// Owners other than Workbook5 get eight 16-bit fields, some capped at
				// CellState.enl or enm. Workbook5 owners get four 32-bit values. In both cases the
				// 16-bit value at the start of the body (data[offset - 18]) chooses enp, and 1
				// also sets a flag.
				if (!IsSheetOwner())
				{
					shape.ជ().ᜊ().ᜀ((int)BitConverter.ToUInt16(data, offset));
					shape.ជ().ᜊ().ᜇ((int)BitConverter.ToUInt16(data, offset + 2));
					if (shape.ជ().ᜊ().ᜇ() > CellState.enl)
					{
						shape.ជ().ᜊ().ᜇ((int)CellState.enl);
					}
					shape.ជ().ᜊ().ᜅ((int)BitConverter.ToUInt16(data, offset + 4));
					shape.ជ().ᜊ().ᜂ((int)BitConverter.ToUInt16(data, offset + 6));
					shape.ជ().ᜊ().ᜃ((int)BitConverter.ToUInt16(data, offset + 8));
					shape.ជ().ᜊ().ᜁ((int)BitConverter.ToUInt16(data, offset + 10));
					if (shape.ជ().ᜊ().ᜈ() > CellState.enl)
					{
						shape.ជ().ᜊ().ᜁ((int)CellState.enl);
					}
					shape.ជ().ᜊ().ᜆ((int)BitConverter.ToUInt16(data, offset + 12));
					shape.ជ().ᜊ().ᜄ((int)BitConverter.ToUInt16(data, offset + 14));
					if (shape.ជ().ᜊ().ᜀ() > CellState.enm)
					{
						shape.ជ().ᜊ().ᜄ((int)CellState.enm);
					}
				}
				else
				{
					shape.ជ().ᜊ().ᜇ(BitConverter.ToInt32(data, offset));
					shape.ជ().ᜊ().ᜂ(BitConverter.ToInt32(data, offset + 4));
					shape.ជ().ᜊ().ᜁ(BitConverter.ToInt32(data, offset + 8));
					shape.ជ().ᜊ().ᜄ(BitConverter.ToInt32(data, offset + 12));
				}
				shape.ជ().ᜊ().ᜀ(NodeKind3.ᜂ);
				offset += 16;
				switch (data[offset - 18])
				{
				case 1:
					shape.ជ().ᜊ().enp = NodeKind3.ᜂ;
					shape.ជ().ᜊ().ᜀ(true);
					break;
				case 2:
					shape.ជ().ᜊ().enp = NodeKind3.ᜁ;
					break;
				case 3:
					shape.ជ().ᜊ().enp = NodeKind3.ᜀ;
					break;
				default:
					shape.ជ().ᜊ().enp = NodeKind3.ᜂ;
					break;
				}
				break;
			case 61457:
				bodyLength = 0;
				offset += 8;
				break;
			case 61730:
			{
				int count = BitConverter.ToInt16(data, offset) >> 4;
				sprả target = shape;
				// With no 61444 counter yet and shapes already in the drawing, the properties
				// belong to the last shape added. Such a sub-record is not charged to remaining,
				// and reaching the end of data then returns consumed 0.
				if (remaining == 0 && drawing.Count != 0)
				{
					target = drawing.ᜇ(drawing.Count - 1);
					countsTowardContainer = false;
				}
				bodyLength = BitConverter.ToInt32(data, offset + 4);
				offset += 8;
				int complexOffset = offset + count * 6;
				for (int index = 0; index < count; index++)
				{
					ushort propertyId = BitConverter.ToUInt16(data, offset);
					int propertyValue = BitConverter.ToInt32(data, offset + 2);
					if (propertyId != 904)
					{
						if ((propertyId & 32768) == 0)
						{
							target.ជ().ᜉ().ᜀ(propertyId, ShapeKind.ᜀ, propertyValue);
						}
						else if (propertyValue != 0)
						{
							byte[] value;
							if (IndexBlock.ᜀ(propertyId, propertyValue))
							{
								int arrayLength = BitConverter.ToUInt16(data, complexOffset) * BitConverter.ToUInt16(data, complexOffset + 4);
								if (arrayLength + 6 != propertyValue)
								{
									propertyValue += 6;
								}
								value = CopyBytes(data, complexOffset, propertyValue);
								target.ជ().ᜉ().ᜀ(propertyId, ShapeKind.ᜅ, value);
							}
							else
							{
								value = CopyBytes(data, complexOffset, propertyValue);
								target.ជ().ᜉ().ᜀ(propertyId, ShapeKind.ᜄ, value);
							}
							complexOffset += propertyValue;
						}
					}
					offset += 6;
				}
				offset = complexOffset;
				break;
			}
			default:
			{
				// Unrecognised sub-records are kept whole, header included, in the shape's ᜈ()
				// list.
				bodyLength = BitConverter.ToInt32(data, offset + 4);
				byte[] record = CopyBytes(data, offset, bodyLength + 8);
				shape.ជ().ᜈ().Add(record);
				offset += 8 + bodyLength;
				break;
			}
			}

			if (countsTowardContainer)
			{
				remaining -= bodyLength + 8;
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
			countsTowardContainer = true;
		}

		// A non-group shape of kind ᜀ whose ᜋ().ᜁ(16644) is true is parsed again from offset 0 as
		// a PageLayoutHost, and that parse's consumed value is returned.
		if (!isGroup && shape.ᜨ() == FormatKind2.ᜀ && shape.ជ().ᜋ().ᜁ((ushort)16644))
		{
			PageLayoutHost layout = new PageLayoutHost(drawing);
			shape = layout;
			int layoutConsumed;
			shape = ParseShapeRecords(out layoutConsumed, shape, data, 0, recordData);
			consumed = layoutConsumed;
			return shape;
		}
		consumed = remaining;
		return shape;
	}

	/// <summary>
	/// Reads one following 60/236 record and walks its sub-records. A 61443 or 61444 starts the
	/// next shape: the current one is nested and added, a type-93 record must follow, and
	/// CreateShape builds the next shape from that offset. The result is not used by CreateShape.
	/// </summary>
	private sprả ReadTrailingRecords(sprả shape)
	{
		recordType = reader.ᜀ(headerBuffer);
		if (recordType != 236 && recordType != 60)
		{
			reader.ᜁ(-2);
			return shape;
		}
		FillBuffer();
		byte[] data = recordData;
		int offset = 0;
		while (offset + 2 < data.Length)
		{
			ushort kind = BitConverter.ToUInt16(data, offset + 2);
			switch (kind)
			{
			case 61443:
			case 61444:
				AttachToGroup(shape);
				recordType = reader.ᜀ(headerBuffer);
				if (recordType != 93)
				{
					reader.ᜁ(-2);
					return shape;
				}
				FillBuffer();
				drawing.ᜀ(shape, (Stream)null);
				AttachToGroup(shape);
				return CreateShape(data, offset, MapRecordType(recordData[4]));
			case 61445:
			{
				// Same handling as the matching branch in ReadRecords: the block may span later
				// records and is stored on the drawing.
				int solverLength = BitConverter.ToInt32(recordData, offset + 4) + 8;
				if (solverLength != 0)
				{
					byte[] solver = new byte[solverLength];
					CopyAcrossRecords(0, offset, solver, 0, solverLength);
					drawing.ᜃ().ᜁ().ᜀ = solver;
				}
				return shape;
			}
			case 61453:
			{
				// Text for these two kinds is read without skipping an object record, since the
				// record carrying 61453 has already been read here.
				FormatKind2 shapeKind = shape.ᜨ();
				if (shapeKind == FormatKind2.ᜃ)
				{
					ReadTextRecords(shape, ((DerivedFormatCollection)shape).eqq(), false);
					return shape;
				}
				if (shapeKind == ExtendedKind)
				{
					ReadTextRecords(shape, ((FormulaCellV4)shape).eqq(), false);
					return shape;
				}
				break;
			}
			case 61730:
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
						if ((propertyId & 32768) == 0)
						{
							shape.ជ().ᜉ().ᜀ(propertyId, ShapeKind.ᜀ, propertyValue);
						}
						else if (propertyValue != 0)
						{
							byte[] value;
							if (IndexBlock.ᜀ(propertyId, propertyValue))
							{
								int arrayLength = BitConverter.ToUInt16(data, complexOffset) * BitConverter.ToUInt16(data, complexOffset + 4);
								if (arrayLength + 6 != propertyValue)
								{
									propertyValue += 6;
								}
								value = CopyBytes(data, complexOffset, propertyValue);
								shape.ជ().ᜉ().ᜀ(propertyId, ShapeKind.ᜅ, value);
							}
							else
							{
								value = CopyBytes(data, complexOffset, propertyValue);
								shape.ជ().ᜉ().ᜀ(propertyId, ShapeKind.ᜄ, value);
							}
							complexOffset += propertyValue;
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
	/// Expects a type-438 record, optionally after one 60/236 record that is skipped by its length.
	/// Example: byte 0 equal to 22 gives (22&amp;15)&gt;&gt;1 = 3, so ᜈ, and (22&amp;240)&gt;&gt;4
	/// = 1, so ᜉ.
	/// </summary>
	private void ReadTextRecords(sprả shape, spr᩿ text, bool skipObjectRecord)
	{
		if (skipObjectRecord)
		{
			recordType = reader.ᜀ(headerBuffer);
			if (recordType != 236 && recordType != 60)
			{
				reader.ᜁ(-2);
				return;
			}
			recordLength = reader.ᜀ(headerBuffer);
			reader.ᜁ(recordLength);
		}
		recordType = reader.ᜀ(headerBuffer);
		if (recordType != 438)
		{
			reader.ᜁ(-2);
			return;
		}
		FillBuffer();
		switch ((recordData[0] & 15) >> 1)
		{
		case 1:
			text.ᜀ(FormatInfo.ᜇ);
			break;
		case 2:
			text.ᜀ(FormatInfo.ᜁ);
			break;
		case 3:
			text.ᜀ(FormatInfo.ᜈ);
			break;
		case 4:
			text.ᜀ(FormatInfo.ᜆ);
			break;
		case 5:
		case 6:
			break;
		default:
			text.ᜀ(FormatInfo.ᜃ);
			break;
		}
		switch ((recordData[0] & 240) >> 4)
		{
		case 1:
			text.ᜁ(FormatInfo.ᜉ);
			break;
		case 2:
			text.ᜁ(FormatInfo.ᜁ);
			break;
		case 3:
			text.ᜁ(FormatInfo.ᜀ);
			break;
		case 4:
			text.ᜁ(FormatInfo.ᜆ);
			break;
		case 7:
			text.ᜁ(FormatInfo.ᜃ);
			break;
		}
		text.ᜀ((recordData[1] & 2) != 0);
		switch (recordData[2])
		{
		case 0:
			text.ᜀ(nd.ᜂ);
			break;
		case 1:
			text.ᜀ(nd.ᜃ);
			break;
		case 2:
			text.ᜀ(nd.ᜁ);
			break;
		case 3:
			text.ᜀ(nd.ᜀ);
			break;
		}

		// Offset 10 holds a character count, 12 a byte count of run data and 16 a formula flag.
		// When the flag is set, the real formula size is at 18 and its bytes start at 24.
		int textLength = BitConverter.ToUInt16(recordData, 10);
		int runsLength = BitConverter.ToUInt16(recordData, 12);
		int formulaLength = BitConverter.ToUInt16(recordData, 16);
		if (formulaLength != 0)
		{
			formulaLength = BitConverter.ToUInt16(recordData, 18);
			byte[] formula = new byte[formulaLength];
			Array.Copy(recordData, 24, formula, 0, formulaLength);
			shape.set_Data(formula);
		}

		bool hasText = textLength != 0;
		if (hasText)
		{
			string value = "";
			// Text may span several type-60 records, and any other type throws. A leading 0 byte
			// means one byte per character; otherwise the bytes are UTF-16. Example: an 11-byte
			// record with flag 1 adds 5 characters.
			while (textLength != 0)
			{
				recordType = reader.ᜀ(headerBuffer);
				if (recordType != 60)
				{
					throw new IOException(RecordTableEnumerator.b("", 19));
				}
				FillBuffer();
				if (recordData[0] == 0)
				{
					value += UnicodeText.ReadFixedUnicode(recordData, 1, recordLength - 1);
					textLength -= recordLength - 1;
				}
				else
				{
					value += Encoding.Unicode.GetString(recordData, 1, recordLength - 1);
					textLength -= (recordLength - 1) / 2;
				}
			}
			text.ᜀ(value);
			recordType = reader.ᜀ(headerBuffer);
			if (recordType != 60)
			{
				throw new IOException(RecordTableEnumerator.b("", 19));
			}
			FillBuffer();
			int index = 0;
			// Runs are 8 bytes each. A run's length is the next run's start minus its own. Index
			// values above 4 are lowered by one, so 6 becomes 5, and are applied only when below
			// context.jwo().Count. With two runs or fewer, only the first index applies, to the
			// whole text.
			if (runsLength / 8 > 2)
			{
				for (int position = 0; position < recordLength - 8; position += 8)
				{
					int start = BitConverter.ToUInt16(recordData, position);
					int end = BitConverter.ToUInt16(recordData, position + 8);
					ColoredSpan span = text.ᜀ(start, end - start);
					index = BitConverter.ToUInt16(recordData, position + 2);
					if (index > 4)
					{
						index--;
					}
					if (index < context.jwo().Count)
					{
						span.ᜂ().ᜀ((CellRecord3)context.jwo()[index]);
					}
				}
				return;
			}
			index = BitConverter.ToUInt16(recordData, 2);
			if (index > 4)
			{
				index--;
			}
			if (index < context.jwo().Count)
			{
				text.ᜐ().ᜀ((CellRecord3)context.jwo()[index]);
			}
			return;
		}

		// Without text, a type-60 record of length exactly 1 is expected, followed by another
		// type-60 record that is skipped by its length.
		recordType = reader.ᜀ(headerBuffer);
		if (recordType != 60)
		{
			reader.ᜁ(-2);
			return;
		}
		recordLength = reader.ᜀ(headerBuffer);
		if (recordLength != 1)
		{
			reader.ᜁ(-4);
			return;
		}
		reader.ᜁ(1);
		recordType = reader.ᜀ(headerBuffer);
		if (recordType != 60)
		{
			reader.ᜁ(-2);
			return;
		}
		recordLength = reader.ᜀ(headerBuffer);
		reader.ᜁ(recordLength);
	}

	/// <summary>
	/// Copies count bytes into target, moving to following records as each one runs out; later
	/// parts start at continueOffset. Example: recordLength 100, offset 60 and count 150 copy 40
	/// bytes, read the next record, then copy the other 110 if it is long enough. Returns the
	/// offset after the last byte copied.
	/// </summary>
	private int CopyAcrossRecords(int continueOffset, int offset, byte[] target, int targetOffset, int count)
	{
		if (offset + count <= recordLength)
		{
			Array.Copy(recordData, offset, target, targetOffset, count);
			offset += count;
			return offset;
		}
		int copied;
		while (count - targetOffset > recordLength)
		{
			copied = recordLength - offset;
			Array.Copy(recordData, offset, target, targetOffset, copied);
			targetOffset += copied;
			ReadNextContinue();
			offset = continueOffset;
		}
		copied = count - targetOffset;
		Array.Copy(recordData, offset, target, targetOffset, copied);
		offset += copied;
		return offset;
	}

	/// <summary>
	/// Accepts types 60, 235 and 236 and throws for any other. A zero-length record is skipped by
	/// reading again.
	/// </summary>
	private void ReadNextContinue()
	{
		recordType = reader.ᜀ(headerBuffer);
		ushort type = recordType;
		if (type != 60 && type != 235 && type != 236)
		{
			throw new FormulaException(InvalidRecordError, RecordTableEnumerator.b("🐠쀂耄漆愈洊同琎専ऐऒॖデヘモ\ue20c", 11));
		}
		FillBuffer();
		if (recordLength == 0)
		{
			ReadNextContinue();
		}
	}

	/// <summary>
	/// Also hands the drawing to the owner. An owner that is neither Workbook5 nor Workbook4 makes
	/// the cast throw InvalidCastException.
	/// </summary>
	private void SetDrawing(sprᩯ value)
	{
		drawing = value;
		if (owner is Workbook5)
		{
			Workbook5 book = (Workbook5)owner;
			book.ᜀ(value);
			return;
		}
		Workbook4 sheetBook = (Workbook4)owner;
		sheetBook.ᜀ(value);
	}

	/// <summary>
	/// recordSource reads the next body from reader. recordData and recordLength are then replaced
	/// together, so the two always describe the same record.
	/// </summary>
	internal void FillBuffer()
	{
		recordSource.pfb(reader);
		recordData = recordSource.ᜆ();
		recordLength = recordSource.ᜄ();
	}

	/// <summary>
	/// Throws instead of copying part of the bytes when the requested range does not fit inside
	/// source.
	/// </summary>
	private static byte[] CopyBytes(byte[] source, int offset, int length)
	{
		if (offset < 0 || length < 0 || offset > source.Length || length > source.Length - offset)
		{
			throw new ArgumentOutOfRangeException("length");
		}
		byte[] result = new byte[length];
		Array.Copy(source, offset, result, 0, length);
		return result;
	}
}
