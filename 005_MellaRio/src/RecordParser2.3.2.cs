/*
 * Reads a nested stream of typed records into a shared context and settles that context's colour
 * mode and block numbering. ProcessRecord reads a header with a bounding rectangle, then loops
 * over record type codes, handing each to a reader that updates the current shape, colour or cell
 * record, until the nesting level falls back to zero. WriteBlocks picks a colour mode from the
 * cell and render-state counts, merges flag sources onto block descriptors and, when depth is
 * nonzero, numbers them through LinkBlockOffsets. The record buffer afls, filled by ReadRecord, is
 * shared by every reader.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class RecordParser2
{
	private void WriteBlocks()
	{
		if (!afma)
		{
			context.Layout().EnsureLink().ohn((AlignmentKind2)1);
			context.Layout().EnsureBinding().apyu(false);
		}

		// colorMode starts as the kind from mbt(false). The branches below replace it only for
		// exact combinations of cell count (3, 4 or 5) and state count (1 or 2). For example, 4
		// cells, 2 states, state 0 failing ajqx, state 1 passing with kind 37, and a start of 14
		// gives 67.
		RecordKind2 colorMode = context.RenderStateValue().mbt(false).ajqt();
		int stateCount = context.RenderStateValue().Count;

		if (context.Cells().Count == 3 && stateCount == 1 && colorMode == (RecordKind2)37)
		{
			if (context.renderState.mbt(0).ajqz())
			{
				colorMode = (RecordKind2)65;
			}
		}
		else if (context.Cells().Count == 4)
		{
			if (stateCount == 1)
			{
				if (colorMode == (RecordKind2)37 && context.RenderStateValue().mbt(0).ajrh())
				{
					colorMode = (RecordKind2)66;
				}
			}
			else if (stateCount == 2
				&& !context.RenderStateValue().mbt(0).ajqx()
				&& context.RenderStateValue().mbt(1).ajqx()
				&& colorMode == (RecordKind2)14
				&& context.RenderStateValue().mbt(1).ajqt() == (RecordKind2)37)
			{
				colorMode = (RecordKind2)67;
			}
		}
		else if (context.Cells().Count == 5
			&& stateCount == 2
			&& !context.RenderStateValue().mbt(0).ajqx()
			&& context.RenderStateValue().mbt(1).ajqx()
			&& colorMode == (RecordKind2)14
			&& context.RenderStateValue().mbt(1).ajqt() == (RecordKind2)37
			&& context.RenderStateValue().mbt(1).ajrh())
		{
			colorMode = (RecordKind2)68;
		}

		context.ApplyColorMode(colorMode);

		foreach (CellValue2 cell in context.Cells())
		{
			if (cell.atbo() != null && cell.atau() != null)
			{
				cell.atau().jyj();
			}
		}

		// The guard reads RowRangeField, but the loop walks RowRangeValue. Each record not already
		// at Alignment 2 has its frv().avok() set to 2 and its own value set to 1.
		if (context.RowRangeField() != null && context.RowRangeField().Count != 0)
		{
			foreach (RecordBase record in context.RowRangeValue())
			{
				if (record.fsp() != (Alignment)2)
				{
					record.frv().avok().fou((Alignment)2);
					record.fql((Alignment)1);
				}
			}
		}

		if (cellContext2 != null || afme != 0)
		{
			// With cellContext2 present, the haz bits of lookupTable entries 0 and 1 are ORed into
			// it. Without it, the first non-null entry becomes cellRecord, and entry 1's bits are
			// then ORed into entry 0's own object.
			CellRecord cellRecord = cellContext2;
			if (lookupTable != null)
			{
				if (lookupTable[0] != null)
				{
					if (cellRecord != null)
					{
						cellRecord.acxt().haz |= ((CellRecord)lookupTable[0]).acxt().haz;
					}
					else
					{
						cellRecord = (CellRecord)lookupTable[0];
					}
				}
				if (lookupTable[1] != null)
				{
					if (cellRecord != null)
					{
						cellRecord.acxt().haz |= ((CellRecord)lookupTable[1]).acxt().haz;
					}
					else
					{
						cellRecord = (CellRecord)lookupTable[1];
					}
				}
			}

			// Only descriptors with apwz 0 are handled, and any whose index has a FontInfo4 entry
			// with hax 65535 is skipped.
			for (int index = 0; index < blockDescriptors.Count; index++)
			{
				BlockDescriptor descriptor = (BlockDescriptor)blockDescriptors[index];
				if (descriptor.apwz != 0)
				{
					continue;
				}
				CellValue2 value = (CellValue2)descriptor.apwy;
				bool found = false;
				if (cellList != null)
				{
					for (int k = 0; k < cellList.Count; k++)
					{
						FontInfo4 font = (FontInfo4)cellList[k];
						if (font.haw == index && font.hax == 65535)
						{
							found = true;
							break;
						}
					}
				}
				if (found)
				{
					continue;
				}
				ChartNode node = value.atcc();
				if (cellRecord != null)
				{
					cellRecord.acxq(node, -1, cellList);
				}
				else
				{
					// Without a merged record, afme bits map to flags: 1 to 1, 2 to 2, 16 to 3 and
					// 32 to 4. For example, afme 18 sets flags 2 and 3.
					if ((afme & 1) != 0)
					{
						node.aczx((ChartFlagKind)1, true);
					}
					if ((afme & 2) != 0)
					{
						node.aczx((ChartFlagKind)2, true);
					}
					if ((afme & 16) != 0)
					{
						node.aczx((ChartFlagKind)3, true);
					}
					if ((afme & 32) != 0)
					{
						node.aczx((ChartFlagKind)4, true);
					}
				}
			}
		}

		context.revision = depth;
		if (depth != 0)
		{
			LinkBlockOffsets();
		}
		// When aljl accepts the applied mode, the font alignment is reset unless compressed is
		// set, and the font is then passed on to rgj().
		if (ColorGroup.aljl(context.ColorModeValue()))
		{
			if (!compressed)
			{
				context.Font().ohn((AlignmentKind2)0);
			}
			context.rgj().ohz(context.Font());
		}
	}

	/// <summary>
	/// Two passes share one counter: apwz 0 descriptors are numbered first, then apwz 1 descriptors
	/// continue from there, and each frame gets its number minus the cell count. With 3 of each and
	/// 3 cells, the numbers are 0 to 2 and 3 to 5, and the frames get 0 to 2. Other apwz values get
	/// no number.
	/// </summary>
	private void LinkBlockOffsets()
	{
		int offset = 0;
		for (int index = 0; index < blockDescriptors.Count; index++)
		{
			BlockDescriptor descriptor = (BlockDescriptor)blockDescriptors[index];
			if (descriptor.apwz == 0)
			{
				if (descriptor.apxe != null)
				{
					descriptor.apxe.tiz(offset);
				}
				offset++;
			}
		}

		int cellCount = context.Cells().Count;
		for (int index = 0; index < blockDescriptors.Count; index++)
		{
			BlockDescriptor descriptor = (BlockDescriptor)blockDescriptors[index];
			if (descriptor.apwz == 1)
			{
				if (descriptor.apxe != null)
				{
					descriptor.apxe.tiz(offset);
				}
				FrameInfo frame = (FrameInfo)descriptor.apwy;
				frame.asym(offset - cellCount);
				offset++;
			}
		}
	}

	private void ProcessRecord()
	{
		ReadRecord();
		// A header byte of 1 marks the secondary side. Four Int16 bounds follow at offsets 2, 6,
		// 10 and 14, decoded in machine byte order.
		bool isSecondary = afls[0] == 1;
		int left = BitConverter.ToInt16(afls, 2);
		int top = BitConverter.ToInt16(afls, 6);
		int right = BitConverter.ToInt16(afls, 10);
		int bottom = BitConverter.ToInt16(afls, 14);
		context.Layout().aaer(left, top, right, bottom);

		ShapeProperties shape = null;
		int level = 0;
		Color color = Color.Empty;
		bool autoColor = true;
		CellRecord cellRecord = null;

		// The loop ends only by returning at level zero or by an exception. Unknown types are
		// skipped by reading their length and advancing past it.
		while (true)
		{
			aflr = reader.baap(aflp);
			ushort recordType = aflr;
			switch (recordType)
			{
				case 10:
				case 574:
					throw new IOException();
				case 2134:
					ApplyFontSetting(shape);
					break;
				case 2135:
					cellRecord = ReadCell(shape, false);
					if (cellRecord.acxt() != null)
					{
						cellRecord.acxq(shape, shape.DataBinding, rangeRefs);
					}
					break;
				// The payload is kept only at nesting level 2. At other levels it is skipped.
				case 2206:
					if (level == 2)
					{
						if (shape.Items == null)
						{
							shape.Items = new ArrayList();
						}
						shape.Items.Add(ReadPayloadBytes());
					}
					else
					{
						aflt = reader.baap(aflp);
						reader.baao(aflt);
					}
					break;
				case 4116:
					ReadFormatRecord(isSecondary);
					break;
				case 4125:
					ReadRecord();
					autoColor = true;
					color = Color.Empty;
					// The secondary flag picks bottom or top over left or right, and the colour
					// state is reset for the new shape.
					switch (afls[0])
					{
						case 0:
							shape = isSecondary ? context.BottomBorder() : context.LeftBorder();
							break;
						case 1:
							shape = isSecondary ? context.TopBorder() : context.RightBorder();
							break;
						case 2:
							shape = context.DiagonalBorder();
							break;
					}
					shape.IsAltered = true;
					break;
				case 4126:
					color = ReadColor(shape, out autoColor);
					break;
				case 4127:
					WriteNumericValue(shape);
					break;
				case 4128:
					ReadCellFlags(shape);
					break;
				case 4129:
					ReadCellValue(shape);
					break;
				case 4133:
					cellRecord = new CellRecord(cellContext, context);
					ReadObjectBody(cellRecord, true);
					if (cellRecord.acxu() != null)
					{
						cellRecord.acxq(context, isSecondary);
					}
					break;
				case 4134:
				{
					int index = ReadIndexValue();
					if (index != -1)
					{
						shape.Children.ajoe(index);
						Item item = FindItem(index);
						shape.Children.ajoh(item != null);
						FontInfo2 format = FindFormat(index);
						// The pending colour is written to the children only when
						// ShouldWriteFormat returns false.
						if (!ShouldWriteFormat(format, color))
						{
							shape.Children.ajob().wua(color);
						}
					}
					break;
				}
				// The first 4147 opens the outer block, and the matching 4148 that brings the
				// level back to zero ends parsing.
				case 4147:
					level++;
					WriteSeparator();
					break;
				case 4148:
					WriteDefaultRecord();
					level--;
					if (level == 0)
					{
						return;
					}
					break;
				case 4149:
					ReadSharedFormula();
					break;
				case 4174:
					ReadUnicodeString(shape);
					break;
				case 4175:
					ReadBounds(context.Layout(), !isSecondary);
					break;
				case 4194:
					ReadCellProperties(shape);
					break;
				default:
					aflt = reader.baap(aflp);
					reader.baao(aflt);
					break;
			}
		}
	}

	private byte[] ReadPayloadBytes()
	{
		ReadRecord();
		// The length is an Int32 at offset 12, and the bytes start at offset 16. With a 40-byte
		// buffer, at most 24 bytes are accepted.
		int length = BitConverter.ToInt32(afls, 12);
		if (length < 0 || length > afls.Length - 16)
		{
			throw new IOException();
		}
		byte[] payload = new byte[length];
		Array.Copy(afls, 16, payload, 0, length);
		return payload;
	}

	/// <summary>
	/// With a colour, this returns true when it equals the format's wux. Without one, it returns
	/// true when wub is -1 or above 56, so a wub of 10 gives false.
	/// </summary>
	internal static bool ShouldWriteFormat(FontInfo2 format, Color color)
	{
		if (!color.IsEmpty)
		{
			return format.wux().Equals(color);
		}
		if (format.wub() == -1)
		{
			return true;
		}
		return format.wub() > 56;
	}

	private FontInfo2 FindFormat(int index)
	{
		return cellContext.srk(index);
	}

	/// <summary>
	/// A linear search that returns the first item whose adcm matches the index, or null if none
	/// does.
	/// </summary>
	private Item FindItem(int index)
	{
		foreach (Item item in context.VisitedList())
		{
			if (item.adcm == index)
			{
				return item;
			}
		}
		return null;
	}
}
