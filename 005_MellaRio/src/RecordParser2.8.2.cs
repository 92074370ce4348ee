/*
 * Turns a stream of binary records into series frames, cell values, nodes and line, area and label
 * formatting. DispatchRecord is the central loop: it reads record types from reader, sends each
 * known type to one reader method, and hands unknown types off by reading their length into aflt
 * and passing it to reader.baao. Every reader method first calls ReadRecord and then reads fields
 * at fixed offsets in afls. Because the next ReadRecord overwrites afls, a method must use all its
 * fields before calling another reader.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser2
{
	/// <summary>
	/// With a descriptor, no record is read and the afls bytes already present are decoded; without
	/// one, a new record is read and a new BlockDescriptor is appended. Bytes used: kind at 0 and
	/// 1, a double at 2, flags at 10 and 11, doubles at 12 and 20.
	/// </summary>
	private void DecodeEntry(CellValue2 series, CellValue2 source, BlockDescriptor descriptor)
	{
		if (descriptor == null)
		{
			ReadRecord();
		}
		// Title is the fallback, so an afls[0] above 4 also decodes as Title; afls[0]=0 gives
		// Title only when afls[1] is 1.
		AsyncMode mode = AsyncMode.Title;
		switch (afls[0])
		{
		case 0:
			if (afls[1] != 1)
			{
				mode = AsyncMode.Row;
			}
			else
			{
				mode = AsyncMode.Title;
			}
			break;
		case 1:
			mode = AsyncMode.Values;
			break;
		case 2:
			mode = AsyncMode.Categories;
			break;
		case 3:
			mode = AsyncMode.BubbleSizes;
			break;
		case 4:
			mode = AsyncMode.Column;
			break;
		}
		int index = series.atbu().hac(mode);
		FrameInfo frame = series.atbu().hac(index);
		if (descriptor != null)
		{
			descriptor.apwy = frame;
		}
		else
		{
			blockDescriptors.Add(new BlockDescriptor(frame, 1));
		}
		// afls[1] is reused here as a parameter: Column passes it as an int, Row stores the raw
		// byte.
		switch (mode)
		{
		case AsyncMode.Column:
			frame.asyj((int)afls[1]);
			break;
		case AsyncMode.Row:
			frame.asxv = afls[1];
			break;
		}
		double value = BitConverter.ToDouble(afls, 2);
		// A NaN in bytes 2..9 leaves the frame's existing value unchanged.
		if (!double.IsNaN(value))
		{
			frame.asym(value);
		}
		frame.asyj(afls[10] == 1);
		frame.asyk(afls[11] == 1);
		frame.asyj(BitConverter.ToDouble(afls, 12));
		frame.asyk(BitConverter.ToDouble(afls, 20));
		// Non-empty source text wins: asym(false) is called before the text is stored.
		if (source.atbg() != null && source.atbg() != "")
		{
			frame.asym(false);
			frame.asyk(source.atbg());
		}
		frame.apxn(source.atay());
	}

	private void ReadHeader(CellValue2 value)
	{
		ReadRecord();
		value.atat(GetRowAt((int)BitConverter.ToUInt16(afls, 0)));
	}

	private void DispatchRecord(object target)
	{
		ReadRecord();
		bool attached = false;
		Node node = new Node(target);
		// Bit 0 of byte 6 sets ojc for any target type.
		if ((afls[6] & 1) != 0)
		{
			node.ojc = true;
		}
		if (target is CellValue2)
		{
			CellValue2 cell = (CellValue2)target;
			ushort index = BitConverter.ToUInt16(afls, 0);
			// 65534 hands off to ReadRecords and returns without entering the loop; 65535 attaches
			// the node to the cell itself. Any other index attaches it to a sub-record and
			// retargets the loop, so later 4108 records take the CellRecord3 branch.
			if (index == 65534)
			{
				ReadRecords();
				return;
			}
			if (index == 65535)
			{
				cell.atat(node);
				cell.ataq((int)BitConverter.ToUInt16(afls, 4));
			}
			else
			{
				CellRecord3 record = cell.ataq().jyj((int)index);
				record.aahc(node);
				target = record;
				attached = true;
			}
		}
		else if (target is CellKey)
		{
			CellKey key = (CellKey)target;
			key.ajqn(node);
		}
		// Records 4147 and 4148 open and close nesting levels. For the sequence 4147, 4147, 4148,
		// 4148, depth runs 1, 2, 1, 0, and the method returns at the second 4148.
		int depth = 0;
		bool hasLine = false;
		bool hasArea = false;
		while (true)
		{
			aflr = reader.baap(aflp);
			ushort type = aflr;
			switch (type)
			{
			case 10:
			case 574:
				// Types 10 and 574 are not accepted inside this block and abort parsing.
				throw new IOException(RecordTableEnumerator.b("Ὕ⩋㱍寏⹑ⱓ〕ڗ䅙塛琝", 15));
			case 2212:
				ReadPayload(node);
				break;
			case 4103:
				ReadFontFormat(node.ojq());
				hasLine = true;
				break;
			case 4105:
				ApplyFormatRecord(node.oju());
				break;
			case 4106:
				ReadCellFormat(node.ojp());
				hasArea = true;
				break;
			case 4107:
				ReadLevel(node.ojw());
				break;
			case 4108:
				if (target is CellValue2)
				{
					WriteStyleFlags(((CellValue2)target).atcc());
				}
				else if (target is CellRecord3)
				{
					WriteStyleFlags(((CellRecord3)target).aahu());
				}
				else if (target is CellKey)
				{
					ReadRecord();
					afme = afls[0];
				}
				else
				{
					// With no chart node, 4 is passed to reader.baao instead of reading a record.
					WriteStyleFlags((ChartNode)null);
				}
				break;
			case 4147:
				depth++;
				WriteSeparator();
				break;
			case 4148:
				// A sub-record that closes without any line (4103) or area (4106) record gets
				// automatic defaults: apyf(true) on the line and Automatic on the area.
				if (attached && !hasArea && !hasLine)
				{
					node.ojq().apyf(true);
					node.ojp().ohn(AlignmentKind2.Automatic);
				}
				WriteDefaultRecord();
				depth--;
				if (depth == 0)
				{
					return;
				}
				break;
			case 4156:
				ReadColumnSpans(node.ojp());
				break;
			case 4189:
				ReadFlags(node);
				break;
			case 4191:
				ReadAlignment(node);
				break;
			case 4198:
				ReadObjectName(node.ojp());
				break;
			default:
				aflt = reader.baap(aflp);
				reader.baao((int)aflt);
				break;
			}
		}
	}

	private void ReadPayload(Node node)
	{
		ReadRecord();
		int size = BitConverter.ToInt32(afls, 20);
		// The bound keeps size + 8 from overflowing int. For example, size 100 gives a 108-byte
		// array.
		if (size < 0 || size > int.MaxValue - 8)
		{
			throw new IOException();
		}
		int num = size + 8;
		node.oiv = new byte[num];
		// Only the aflt - 16 bytes after offset 16 are available, so a longer declared size leaves
		// the tail of oiv zero.
		if (num > aflt - 16)
		{
			Array.Copy(afls, 16, node.oiv, 0, aflt - 16);
		}
		else
		{
			Array.Copy(afls, 16, node.oiv, 0, num);
		}
	}

	private void ReadFlags(Node node)
	{
		ReadRecord();
		node.ojs((afls[0] & 1) != 0);
		node.ojm((afls[0] & 2) != 0);
		node.okc((afls[0] & 4) != 0);
	}

	private void ReadAlignment(Node node)
	{
		ReadRecord();
		byte b = afls[0];
		// afls[0] selects the family (0 gives box or pyramid, 1 gives cylinder or cone) and
		// afls[1] the shape. Other values leave the node unchanged.
		if (b == 0)
		{
			switch (afls[1])
			{
			case 0:
				node.ojj(BorderKind2.Box);
				break;
			case 1:
				node.ojj(BorderKind2.PyramidToPoint);
				break;
			case 2:
				node.ojj(BorderKind2.PyramidToMax);
				break;
			}
		}
		else if (b == 1)
		{
			switch (afls[1])
			{
			case 0:
				node.ojj(BorderKind2.Cylinder);
				break;
			case 1:
				node.ojj(BorderKind2.ConeToPoint);
				break;
			case 2:
				node.ojj(BorderKind2.ConeToMax);
				break;
			}
		}
	}

	private void WriteStyleFlags(ChartNode chartNode)
	{
		if (chartNode == null)
		{
			reader.baao(4);
			return;
		}
		ReadRecord();
		// Only set bits (0, 1, 4, 5) are applied; a clear bit never resets a flag already on the
		// node.
		bool a = (afls[0] & 1) != 0;
		if (a)
		{
			chartNode.aczx(ChartFlagKind.Value, a);
		}
		a = (afls[0] & 2) != 0;
		if (a)
		{
			chartNode.aczx(ChartFlagKind.Percentage, a);
		}
		a = (afls[0] & 16) != 0;
		if (a)
		{
			chartNode.aczx(ChartFlagKind.CategoryName, a);
		}
		a = (afls[0] & 32) != 0;
		if (a)
		{
			chartNode.aczx(ChartFlagKind.BubbleSize, a);
		}
	}

	private void ReadCount(CellValue2 value)
	{
		ReadRecord();
		afly = BitConverter.ToUInt16(afls, 6);
	}

	private string ReadText()
	{
		ReadRecord();
		// afls[2] is a character count and a nonzero afls[3] selects UTF-16. For example, count 5
		// reads 10 bytes from offset 4 as Unicode or 5 bytes as ASCII.
		byte b = afls[2];
		if (b == 0)
		{
			return "";
		}
		if (afls[3] != 0)
		{
			return Encoding.Unicode.GetString(afls, 4, 2 * b);
		}
		return Encoding.ASCII.GetString(afls, 4, b);
	}

	private void ReadCell(CellValue2 target)
	{
		ReadRecord();
		int length = BitConverter.ToUInt16(afls, 6);
		int format = BitConverter.ToUInt16(afls, 4);
		if (length == 0)
		{
			return;
		}
		// The copy starts at the length field, so array[0..1] hold the length and array[2] is
		// afls[8]. For example, length 7 copies 9 bytes.
		byte[] array = new byte[length + 2];
		Array.Copy(afls, 6, array, 0, length + 2);
		RangeDataSource cell = WriterFactory.Create(cellContext, formulaContext);
		byte token = array[2];
		switch (token)
		{
		case 57:
		case 89:
		case 121:
			cell.__n5feceb66ffc86f38d952786c(DataType3.Name);
			break;
		case 58:
		case 60:
		case 90:
		case 92:
		case 122:
		case 124:
			cell.__n5feceb66ffc86f38d952786c(DataType3.Reference);
			// A reference token stays a plain reference only when its length is exactly 7; the
			// range tokens below need exactly 11.
			if (length != 7)
			{
				cell.__n5feceb66ffc86f38d952786c(DataType3.Formula);
			}
			break;
		case 59:
		case 61:
		case 91:
		case 93:
		case 123:
		case 125:
			cell.__n5feceb66ffc86f38d952786c(DataType3.Range);
			if (length != 11)
			{
				cell.__n5feceb66ffc86f38d952786c(DataType3.Formula);
			}
			break;
		default:
			cell.__n5feceb66ffc86f38d952786c(DataType3.Formula);
			break;
		}
		cell.__n5feceb66ffc86f38d952786c(array);
		// afls[0] picks the destination: 0 stores the raw bytes, 1 stores the source with its
		// format, 2 and 3 pass the source to atat and atbn.
		switch (afls[0])
		{
		case 0:
			target.atat((object)array);
			break;
		case 1:
			target.atbp(cell);
			target.ataa = format;
			break;
		case 2:
			target.atat(cell);
			break;
		case 3:
			target.atbn(cell);
			break;
		}
	}

	private void ReadOptions(ElementState state)
	{
		ReadRecord();
		state.SetSelected((afls[0] & 4) != 0);
		state.SetEnabledState((afls[2] & 1) != 0);
	}

	private void ReadCellFormat(ShapeProperties properties)
	{
		ReadRecord();
		// Pattern 5 with bit 3 set and bit 2 clear marks the properties as unaltered, which ends
		// decoding.
		if ((afls[8] & 8) != 0 && (afls[8] & 4) == 0 && afls[4] == 5)
		{
			properties.IsAltered = false;
		}
		if (!properties.IsAltered)
		{
			return;
		}
		BorderInfo format = properties.Format;
		// Bit 0 of byte 8 leaves the format untouched.
		bool flag = (afls[8] & 1) != 0;
		if (flag)
		{
			return;
		}
		// Solid is set first, so an afls[4] value outside 0..8 still ends up solid.
		format.apxn(ModeKind.Solid);
		switch (afls[4])
		{
		case 0:
			format.apxn(ModeKind.Solid);
			break;
		case 1:
			format.apxn(ModeKind.Dash);
			break;
		case 2:
			format.apxn(ModeKind.Dot);
			break;
		case 3:
			format.apxn(ModeKind.DashDot);
			break;
		case 4:
			format.apxn(ModeKind.DashDotDot);
			break;
		case 5:
			format.apyu(false);
			break;
		case 6:
			format.apxn(ModeKind.DarkGray);
			break;
		case 7:
			format.apxn(ModeKind.MediumGray);
			break;
		case 8:
			format.apxn(ModeKind.LightGray);
			break;
		}
		switch (afls[6])
		{
		case 0:
			format.apxn(UnderlineKind.Narrow);
			break;
		case 1:
			format.apxn(UnderlineKind.Medium);
			break;
		case 2:
			format.apxn(UnderlineKind.Wide);
			break;
		case 255:
			format.apxn(UnderlineKind.Hairline);
			break;
		}
		// Color is applied only when the index in byte 10 is below 64.
		if (afls[10] < 64)
		{
			format.apxw(ReadColorAt(afls, 0));
		}
	}

	private void ReadFontFormat(BorderInfo line)
	{
		ReadRecord();
		// Bit 0 of byte 8 is stored through apyf and skips the rest of the record.
		bool flag = (afls[8] & 1) != 0;
		if (flag)
		{
			line.apyf(flag);
			return;
		}
		line.apxn(ModeKind.Solid);
		switch (afls[6])
		{
		case 0:
			line.apxn(UnderlineKind.Narrow);
			break;
		case 1:
			line.apxn(UnderlineKind.Medium);
			break;
		case 2:
			line.apxn(UnderlineKind.Wide);
			break;
		case 255:
			line.apxn(UnderlineKind.Hairline);
			break;
		}
		int num2 = afls[10];
		// Indexes below 64 are resolved through the palette reached from cellContext; higher
		// values leave the color unchanged.
		if (num2 < 64)
		{
			line.apxn(cellContext.srs().qrz(num2));
		}
		switch (afls[4])
		{
		case 0:
			line.apxn(ModeKind.Solid);
			break;
		case 1:
			line.apxn(ModeKind.Dash);
			break;
		case 2:
			line.apxn(ModeKind.Dot);
			break;
		case 3:
			line.apxn(ModeKind.DashDot);
			break;
		case 4:
			line.apxn(ModeKind.DashDotDot);
			break;
		case 5:
			line.apyu(false);
			break;
		case 6:
			line.apxn(ModeKind.DarkGray);
			break;
		case 7:
			line.apxn(ModeKind.MediumGray);
			break;
		case 8:
			line.apxn(ModeKind.LightGray);
			break;
		}
	}

	private void ReadLevel(LevelRecord level)
	{
		ReadRecord();
		level.okh((int)BitConverter.ToUInt16(afls, 0));
	}
}
