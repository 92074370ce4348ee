/*
 * Decodes fields of the current record buffer into formatting objects and refines the kind of
 * drawing objects once their group data is known. ApplyFormat and ApplyColorStyle each call
 * LoadChunk first. They then read fixed offsets of recordData: flag bits in byte 10, a style code
 * in byte 8, RGB bytes at 0 and 4, 16-bit palette indexes at 12 and 14, and a size at 16.
 * ReadRecords walks recordStream by record id and tracks nesting between ids 4147 and 4148. The
 * WriteCell* methods inspect a shape's CellRecord3 group and, when it matches, switch the shape to
 * a more specific RecordKind through SetObjectKindSilently.
 */
using System;
using System.Drawing;
using System.IO;

internal partial class SheetRecordReader
{
	private void ApplyFormat(CellFormat7 format)
	{
		LoadChunk();
		bool isAutomatic = (recordData[10] & 1) != 0;
		// Bit 1 is passed to oqu before the automatic check, so it is applied even when the record
		// is automatic.
		format.oqu((recordData[10] & 2) != 0);
		if (isAutomatic)
		{
			format.oqu(BorderStyle8.Automatic);
			return;
		}
		// Codes 0 and 1 set None or Solid; codes 2 to 18 set a pattern kind on oqz() instead; any
		// other code leaves both unchanged.
		switch (recordData[8])
		{
		case 0:
			format.oqu(BorderStyle8.None);
			break;
		case 1:
			format.oqu(BorderStyle8.Solid);
			break;
		case 2:
			format.oqz().bbeg(PatternKind2.Percent50);
			break;
		case 3:
			format.oqz().bbeg(PatternKind2.Percent75);
			break;
		case 4:
			format.oqz().bbeg(PatternKind2.Percent25);
			break;
		case 5:
			format.oqz().bbeg(PatternKind2.DarkHorizontal);
			break;
		case 6:
			format.oqz().bbeg(PatternKind2.DarkVertical);
			break;
		case 7:
			format.oqz().bbeg(PatternKind2.DarkDownwardDiagonal);
			break;
		case 8:
			format.oqz().bbeg(PatternKind2.DarkUpwardDiagonal);
			break;
		case 9:
			format.oqz().bbeg(PatternKind2.DiagonalCrosshatch);
			break;
		case 10:
			format.oqz().bbeg(PatternKind2.ThickDiagonalCrosshatch);
			break;
		case 11:
			format.oqz().bbeg(PatternKind2.LightHorizontal);
			break;
		case 12:
			format.oqz().bbeg(PatternKind2.LightVertical);
			break;
		case 13:
			format.oqz().bbeg(PatternKind2.LightDownwardDiagonal);
			break;
		case 14:
			format.oqz().bbeg(PatternKind2.LightUpwardDiagonal);
			break;
		case 15:
			format.oqz().bbeg(PatternKind2.SmallGrid);
			break;
		case 16:
			format.oqz().bbeg(PatternKind2.LightDiagonalCrosshatch);
			break;
		case 17:
			format.oqz().bbeg(PatternKind2.Percent12);
			break;
		case 18:
			format.oqz().bbeg(PatternKind2.Percent6);
			break;
		}
		// Colors are applied only when both checks pass; otherwise the format keeps whatever
		// colors it already had.
		if (format.oqx() != BorderStyle8.Solid)
		{
			return;
		}
		if (format.oqz().bbef() != CellTypeKind.Pattern)
		{
			return;
		}
		int foreground = BitConverter.ToInt32(recordData, 0);
		int foregroundIndex = BitConverter.ToUInt16(recordData, 12);
		// A zero 32-bit value with an index below 64 counts as a palette reference. For example,
		// bytes 0–3 all zero and index 10 at offset 12 store Indexed 10. A nonzero value, or an
		// index of 64 or more, stores the RGB of bytes 0–2 instead, so a nonzero byte 3 alone
		// forces the RGB path.
		if (foreground == 0 && foregroundIndex < 64)
		{
			format.oqz().bbem().augz.SetColor(AttributeId.Indexed, BitConverter.ToUInt16(recordData, 12));
		}
		else
		{
			ThemeColor foreColor = format.oqz().bbem().augz;
			Color color = ReadColor(recordData, 0);
			foreColor.SetColor(AttributeId.Rgb, color.ToArgb());
		}
		// The background follows the same rule, using bytes 4–7 and the index at offset 14.
		int background = BitConverter.ToInt32(recordData, 4);
		int backgroundIndex = BitConverter.ToUInt16(recordData, 14);
		if (background == 0 && backgroundIndex < 64)
		{
			format.oqz().bbem().auha.SetColor(AttributeId.Indexed, BitConverter.ToUInt16(recordData, 14));
		}
		else
		{
			ThemeColor backColor = format.oqz().bbem().auha;
			Color color = ReadColor(recordData, 4);
			backColor.SetColor(AttributeId.Rgb, color.ToArgb());
		}
	}

	private void ApplyColorStyle(AttributeRecord marker)
	{
		LoadChunk();
		// An automatic record leaves the marker completely untouched, including its size and
		// colors.
		bool isAutomatic = (recordData[10] & 1) != 0;
		if (isAutomatic)
		{
			return;
		}
		// Codes 0 to 9 pick a marker shape; any other code keeps the current one.
		switch (recordData[8])
		{
		case 0:
			marker.agig(BorderLineStyle.None);
			break;
		case 1:
			marker.agig(BorderLineStyle.Square);
			break;
		case 2:
			marker.agig(BorderLineStyle.Diamond);
			break;
		case 3:
			marker.agig(BorderLineStyle.Triangle);
			break;
		case 4:
			marker.agig(BorderLineStyle.Cross);
			break;
		case 5:
			marker.agig(BorderLineStyle.Star);
			break;
		case 6:
			marker.agig(BorderLineStyle.DowJones);
			break;
		case 7:
			marker.agig(BorderLineStyle.StandardDeviation);
			break;
		case 8:
			marker.agig(BorderLineStyle.Circle);
			break;
		case 9:
			marker.agig(BorderLineStyle.Plus);
			break;
		}
		// Integer division by 20 means 100 and 119 both give 5, and any value below 20 gives 0.
		marker.agih(BitConverter.ToUInt16(recordData, 16) / 20);
		// Bit 0x10 turns the background off. Otherwise index 255 means the RGB bytes at 4–6, and
		// any other index is looked up through formatTable.rcd.
		if ((recordData[10] & 0x10) != 0)
		{
			marker.agid(BorderStyle8.None);
		}
		else
		{
			int backgroundIndex = BitConverter.ToUInt16(recordData, 14);
			if (backgroundIndex != 255)
			{
				marker.agig(formatTable.rcd(backgroundIndex));
			}
			else
			{
				marker.agig(Color.FromArgb(recordData[4], recordData[5], recordData[6]));
			}
		}
		// Bit 0x20 turns the foreground off and ends processing, so the index at offset 12 is then
		// never read.
		if ((recordData[10] & 0x20) != 0)
		{
			marker.agin(BorderStyle8.None);
			return;
		}
		int foregroundIndex = BitConverter.ToUInt16(recordData, 12);
		// Index 79 maps straight to black before any table lookup; 255 selects the RGB bytes at
		// 0–2.
		if (foregroundIndex == 79)
		{
			marker.agih(Color.Black);
			return;
		}
		if (foregroundIndex != 255)
		{
			marker.agih(formatTable.rcd(foregroundIndex));
			return;
		}
		marker.agih(Color.FromArgb(recordData[0], recordData[1], recordData[2]));
	}

	/// <summary>
	/// Each of these helpers passes a fixed count to recordStream.bbkr: 18 for the header and 2 for
	/// the others.
	/// </summary>
	private void WriteRecordEnd()
	{
		recordStream.bbkr(2);
	}

	private void WriteRecordHeader()
	{
		recordStream.bbkr(18);
	}

	private void WriteRecordTrailer()
	{
		recordStream.bbkr(2);
	}

	private void WriteRecordFooter()
	{
		recordStream.bbkr(2);
	}

	private DrawingObject GetSheetNode(int index)
	{
		// The collection is grown only when index is past its end. For example, with 3 entries and
		// index 5, missing is 3, so entries 3, 4 and 5 are added before the lookup.
		if (index >= agmo.rpd().Count)
		{
			int missing = index - agmo.rpd().Count + 1;
			for (int i = 0; i < missing; i++)
			{
				DrawingObject node = new DrawingObject(agmo.rpd());
				agmo.rpd().mju(node);
			}
		}
		return agmo.rpd().mjv(index);
	}

	private string FindStyleName(int charCount)
	{
		// The first record with a matching CharCount wins, so duplicates resolve in tdy() order.
		// No match returns an empty string rather than null.
		foreach (StringRecord record in styleTable.tdy())
		{
			if (record.CharCount() == charCount)
			{
				return record.Text();
			}
		}
		return "";
	}

	private void ReadRecords()
	{
		// Depth counts open 4147 records. The method returns only when a 4148 brings depth back to
		// 0; for example, ids 4147, 4147, 4148, 4148 give depths 1, 2, 1, 0.
		int depth = 0;
		while (true)
		{
			// The id is kept in the field agms as well as the local, so the last id read stays
			// visible after return.
			agms = recordStream.bbkt(recordBuffer);
			ushort recordId = agms;
			// Ids 10 and 574 abort the scan with an IOException, whatever the current depth.
			if (recordId == 10 || recordId == 574)
			{
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("JV", 18));
			}
			switch (recordId)
			{
			case 4147:
				WriteRecordTrailer();
				depth++;
				break;
			case 4148:
				WriteRecordFooter();
				depth--;
				if (depth == 0)
				{
					return;
				}
				break;
			default:
				// For every other id, a second bbkt call reads a length, which is then passed to
				// bbkr. The nesting ids read no length and use the fixed count of their helper
				// instead.
				recordLength = recordStream.bbkt(recordBuffer);
				recordStream.bbkr((int)recordLength);
				break;
			}
		}
	}

	private IndexClass ClassifyIndex(int index)
	{
		// Only 0, 1 and 2 are distinguished; every other value, negatives included, falls back to
		// Primary, the same as 0.
		switch (index)
		{
		case 0:
			return IndexClass.Primary;
		case 1:
			return IndexClass.Secondary;
		case 2:
			return IndexClass.Tertiary;
		default:
			return IndexClass.Primary;
		}
	}

	private Color ReadColor(byte[] data, int offset)
	{
		// Reads three consecutive bytes as red, green and blue; this FromArgb overload gives a
		// fully opaque color.
		return Color.FromArgb(data[offset], data[offset + 1], data[offset + 2]);
	}

	private Color ReadPaletteColor(byte[] data, int offset)
	{
		// The index is read as a signed 16-bit value before the lookup through
		// styleTable.tcm().rcd.
		int index = BitConverter.ToInt16(data, offset);
		return styleTable.tcm().rcd(index);
	}

	private void WriteCellFormat(DrawingObject shape)
	{
		// Only the 3D bar and column kinds change, and only when a group exists and group.oso is
		// true. Any osz() value not listed keeps the current kind.
		CellRecord3 group = shape.GetGroup();
		if (group == null)
		{
			return;
		}
		switch (shape.ObjectKind())
		{
		case RecordKind.Bar3DClustered:
			if (!group.oso)
			{
				return;
			}
			switch (group.osz())
			{
			case CellAlignment.ConeToMax:
				shape.SetObjectKindSilently(RecordKind.ConeBarClustered);
				break;
			case CellAlignment.Cylinder:
				shape.SetObjectKindSilently(RecordKind.CylinderBarClustered);
				break;
			case CellAlignment.PyramidToMax:
				shape.SetObjectKindSilently(RecordKind.PyramidBarClustered);
				break;
			}
			break;
		case RecordKind.Bar3DStacked:
			if (!group.oso)
			{
				return;
			}
			switch (group.osz())
			{
			case CellAlignment.ConeToMax:
				shape.SetObjectKindSilently(RecordKind.ConeBarStacked);
				break;
			case CellAlignment.Cylinder:
				shape.SetObjectKindSilently(RecordKind.CylinderBarStacked);
				break;
			case CellAlignment.PyramidToMax:
				shape.SetObjectKindSilently(RecordKind.PyramidBarStacked);
				break;
			}
			break;
		case RecordKind.Bar3DStacked100:
			if (!group.oso)
			{
				return;
			}
			switch (group.osz())
			{
			case CellAlignment.ConeToMax:
			// The 100% kinds also accept plain Cone and Pyramid, while the clustered and stacked
			// kinds react only to the ToMax forms.
			case CellAlignment.Cone:
				shape.SetObjectKindSilently(RecordKind.ConeBarStacked100);
				break;
			case CellAlignment.Cylinder:
				shape.SetObjectKindSilently(RecordKind.CylinderBarStacked100);
				break;
			case CellAlignment.PyramidToMax:
			case CellAlignment.Pyramid:
				shape.SetObjectKindSilently(RecordKind.PyramidBarStacked100);
				break;
			}
			break;
		// Column3D maps to the 3D clustered variants, while Column3DClustered maps to the plain
		// clustered ones.
		case RecordKind.Column3D:
			if (!group.oso)
			{
				return;
			}
			switch (group.osz())
			{
			case CellAlignment.ConeToMax:
				shape.SetObjectKindSilently(RecordKind.Cone3DClustered);
				break;
			case CellAlignment.Cylinder:
				shape.SetObjectKindSilently(RecordKind.Cylinder3DClustered);
				break;
			case CellAlignment.PyramidToMax:
				shape.SetObjectKindSilently(RecordKind.Pyramid3DClustered);
				break;
			}
			break;
		case RecordKind.Column3DClustered:
			if (!group.oso)
			{
				return;
			}
			switch (group.osz())
			{
			case CellAlignment.ConeToMax:
				shape.SetObjectKindSilently(RecordKind.ConeClustered);
				break;
			case CellAlignment.Cylinder:
				shape.SetObjectKindSilently(RecordKind.CylinderClustered);
				break;
			case CellAlignment.PyramidToMax:
				shape.SetObjectKindSilently(RecordKind.PyramidClustered);
				break;
			}
			break;
		case RecordKind.Column3DStacked:
			if (!group.oso)
			{
				return;
			}
			switch (group.osz())
			{
			case CellAlignment.ConeToMax:
				shape.SetObjectKindSilently(RecordKind.ConeStacked);
				break;
			case CellAlignment.Cylinder:
				shape.SetObjectKindSilently(RecordKind.CylinderStacked);
				break;
			case CellAlignment.PyramidToMax:
				shape.SetObjectKindSilently(RecordKind.PyramidStacked);
				break;
			}
			break;
		case RecordKind.Column3DStacked100:
			if (!group.oso)
			{
				return;
			}
			switch (group.osz())
			{
			case CellAlignment.ConeToMax:
			case CellAlignment.Cone:
				shape.SetObjectKindSilently(RecordKind.ConeStacked100);
				break;
			case CellAlignment.Cylinder:
				shape.SetObjectKindSilently(RecordKind.CylinderStacked100);
				break;
			case CellAlignment.PyramidToMax:
			case CellAlignment.Pyramid:
				shape.SetObjectKindSilently(RecordKind.PyramidStacked100);
				break;
			}
			break;
		}
	}

	private void WriteCellValue(DrawingObject shape)
	{
		CellRecord3 group = shape.GetGroup();
		if (group == null)
		{
			return;
		}
		// Marker kinds drop to plain line kinds only when otg() is non-null and otf().agif()
		// reports None.
		if (group.otg() == null)
		{
			return;
		}
		if (group.otf().agif() != BorderLineStyle.None)
		{
			return;
		}
		switch (shape.ObjectKind())
		{
		case RecordKind.LineMarkers:
			shape.SetObjectKindSilently(RecordKind.Line);
			break;
		case RecordKind.LineMarkersStacked:
			shape.SetObjectKindSilently(RecordKind.LineStacked);
			break;
		case RecordKind.LineMarkersStacked100:
			shape.SetObjectKindSilently(RecordKind.LineStacked100);
			break;
		}
	}

	private void WriteCellStyle(DrawingObject shape)
	{
		CellRecord3 group = shape.GetGroup();
		if (group == null)
		{
			return;
		}
		// Pie, Pie3D and Doughnut become exploded only when ote() is non-null and oth().otq() is
		// nonzero.
		if (group.ote() == null)
		{
			return;
		}
		if (group.oth().otq() == 0)
		{
			return;
		}
		switch (shape.ObjectKind())
		{
		case RecordKind.Pie:
			shape.SetObjectKindSilently(RecordKind.PieExploded);
			break;
		case RecordKind.Pie3D:
			shape.SetObjectKindSilently(RecordKind.Pie3DExploded);
			break;
		case RecordKind.Doughnut:
			shape.SetObjectKindSilently(RecordKind.DoughnutExploded);
			break;
		}
	}

	private void WriteCellFlag(DrawingObject shape)
	{
		CellRecord3 group = shape.GetGroup();
		if (group == null)
		{
			return;
		}
		// The current kind is not checked, so any shape whose group has otj() true becomes
		// RadarFilled.
		if (group.otj())
		{
			shape.SetObjectKindSilently(RecordKind.RadarFilled);
		}
	}

	private void WriteCellLock(DrawingObject shape)
	{
		CellRecord3 group = shape.GetGroup();
		if (group == null)
		{
			return;
		}
		// The current kind is not checked here either: a group with a non-null otg() whose
		// otf().agif() is None turns any shape into Radar.
		bool hasMarkers = group.otg() == null || group.otf().agif() != BorderLineStyle.None;
		if (!hasMarkers)
		{
			shape.SetObjectKindSilently(RecordKind.Radar);
		}
	}

	private void WriteCellDetail(DrawingObject shape, CellRecord3 group)
	{
		// group must be non-null because it is used without a check. hasLines is false only when
		// otc() is non-null and otb().arfz() is false. In that case the result is ScatterMarkers
		// whatever the smoothing; for example, otg() and otc() both null with osu() true give
		// ScatterSmoothedLineMarkers.
		bool hasMarkers = group.otg() == null || group.otf().agif() != BorderLineStyle.None;
		bool hasLines = group.otc() == null || group.otb().arfz();
		bool isSmoothed = group.osu();
		if (!hasLines)
		{
			shape.SetObjectKindSilently(RecordKind.ScatterMarkers);
			return;
		}
		if (hasMarkers)
		{
			if (isSmoothed)
			{
				shape.SetObjectKindSilently(RecordKind.ScatterSmoothedLineMarkers);
			}
			else
			{
				shape.SetObjectKindSilently(RecordKind.ScatterLineMarkers);
			}
			return;
		}
		if (isSmoothed)
		{
			shape.SetObjectKindSilently(RecordKind.ScatterSmoothedLine);
		}
		else
		{
			shape.SetObjectKindSilently(RecordKind.ScatterLine);
		}
	}
}
