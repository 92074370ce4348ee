/*
 * Decodes binary chart records into chart settings. Each reader first calls LoadChunk so that
 * recordData holds the current record's body, then picks flag bits and fixed-offset fields out of
 * it with masks and BitConverter, and passes them to a DrawingObject, an agmo object, a
 * CellValueWriter or a CellData. The readers share recordStream, recordBuffer, recordData,
 * recordLength and agms. WriteCellRecord builds on the chart kind an earlier type reader has
 * already set, so the 2-D type record has to be read before the 3-D view record. Structured blocks
 * are checked by reading the next record id and throwing IOException when it is not the one
 * expected.
 */
using System;
using System.IO;

internal partial class SheetRecordReader
{
	/// <summary> Reads the surface chart flags.</summary>
	private void WriteStyleFlags(DrawingObject chart)
	{
		LoadChunk();

		// Bit 0 picks the coloured or uncoloured surface kind, and bit 1 sets IsUpdating on its
		// own; a flag byte of 3 gives Surface3D with IsUpdating true.
		if ((recordData[0] & 1) == 0)
			chart.SetObjectKindSilently(RecordKind.SurfaceNoColor3D);
		else
			chart.SetObjectKindSilently(RecordKind.Surface3D);

		chart.IsUpdating((recordData[0] & 2) != 0);
	}

	/// <summary> Reads the filled radar chart flags.</summary>
	private void WriteCompactFlags(DrawingObject chart)
	{
		LoadChunk();
		chart.IsEditable((recordData[0] & 1) != 0);
		chart.SetObjectKindSilently(RecordKind.RadarFilled);
	}

	/// <summary> Reads the radar chart flags.</summary>
	private void WriteExtendedFlags(DrawingObject chart)
	{
		LoadChunk();
		chart.IsEditable((recordData[0] & 1) != 0);
		chart.IsUpdating((recordData[0] & 2) != 0);
		chart.SetObjectKindSilently(RecordKind.Radar);
	}

	/// <summary> Reads the area chart flags.</summary>
	private void WriteBoolState(DrawingObject chart)
	{
		LoadChunk();

		// The percent bit counts only when the stacked bit is set, so a flag byte of 2 gives plain
		// Area, 1 gives AreaStacked and 3 gives Area100PercentStacked.
		bool stacked = (recordData[0] & 1) != 0;
		bool percent = (recordData[0] & 2) != 0;

		chart.IsUpdating((recordData[0] & 4) != 0);

		if (!stacked)
			chart.SetObjectKindSilently(RecordKind.Area);
		else if (percent)
			chart.SetObjectKindSilently(RecordKind.Area100PercentStacked);
		else
			chart.SetObjectKindSilently(RecordKind.AreaStacked);
	}

	/// <summary> Reads a link record and the node that follows it.</summary>
	private void ReadFormulaRecord(DrawingObject chart)
	{
		LoadChunk();

		AttributeNode node = null;

		// Byte 0 picks which link node to use, and cases 0 to 2 also set a flag on the chart. Any
		// other value leaves node null, and the method returns without reading the following
		// record.
		switch (recordData[0])
		{
			case 0:
				chart.akuq(true);
				node = chart.TertiaryLink();
				break;
			case 1:
				chart.SetEnabledSilently(true);
				node = chart.PrimaryLink();
				break;
			case 2:
				chart.SetAllowedSilently(true);
				node = chart.SecondaryLink();
				break;
			case 3:
				node = chart.DefaultLink();
				break;
		}

		if (node == null)
			return;

		// The following record must have id 4103, or an IOException is thrown; its body is then
		// parsed into the chosen node.
		agms = recordStream.bbkt(recordBuffer);

		if (agms != 4103)
			throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));

		ParseStyleRecord(node);
	}

	/// <summary> Reads the scatter / bubble chart settings.</summary>
	private void WriteIntegerRecord(DrawingObject chart)
	{
		LoadChunk();

		// Bit 0 of byte 4 tells scatter from bubble. For scatter the method returns before the
		// other bubble fields are read.
		if ((recordData[4] & 1) == 0)
		{
			chart.SetObjectKindSilently(RecordKind.ScatterMarkers);
			return;
		}

		chart.IsUpdating((recordData[4] & 4) != 0);
		chart.IsHidden((recordData[4] & 2) != 0);
		chart.SetObjectKindSilently(RecordKind.Bubble);
		chart.Spacing(BitConverter.ToUInt16(recordData, 0));

		// Byte 2 values other than 1 or 2 leave the anchor as it was.
		switch (recordData[2])
		{
			case 1:
				chart.Anchor(AnchorPosition.Area);
				break;
			case 2:
				chart.Anchor(AnchorPosition.Width);
				break;
		}
	}

	/// <summary> Reads the pie-split settings.</summary>
	private void WriteDoubleRecord(DrawingObject chart)
	{
		LoadChunk();

		// A split type of 0 returns before anything is set. Values other than 0 to 2 keep the
		// current kind but still apply the fields below.
		switch (recordData[0])
		{
			case 0:
				return;
			case 1:
				chart.SetObjectKindSilently(RecordKind.PieOfPie);
				break;
			case 2:
				chart.SetObjectKindSilently(RecordKind.PieBar);
				break;
		}

		// When byte 1 is not 1, byte 2 picks the split mode and the field that supplies
		// ScaleFactor: an int16 at offset 4 or 6, or a double at offset 12. The custom mode
		// supplies none and turns auto-scale off instead.
		if (recordData[1] != 1)
		{
			switch (recordData[2])
			{
				case 0:
					chart.TextFormat(DateValue.Position);
					chart.ScaleFactor(BitConverter.ToInt16(recordData, 4));
					break;
				case 1:
					chart.TextFormat(DateValue.Percent);
					chart.ScaleFactor(BitConverter.ToInt16(recordData, 6));
					break;
				case 2:
					chart.TextFormat(DateValue.Value);
					chart.ScaleFactor(BitConverter.ToDouble(recordData, 12));
					break;
				case 3:
					chart.TextFormat(DateValue.Custom);
					chart.IsAutoScale(false);
					break;
			}
		}

		chart.Scale(BitConverter.ToUInt16(recordData, 8));
		chart.LeftMargin(BitConverter.ToUInt16(recordData, 10));
		chart.IsUpdating((recordData[20] & 1) != 0);
	}

	/// <summary> Reads the pie / doughnut chart settings.</summary>
	private void WriteDimensionRecord(DrawingObject chart)
	{
		LoadChunk();

		chart.Rotation(BitConverter.ToUInt16(recordData, 0));
		chart.Skew(BitConverter.ToUInt16(recordData, 2));
		chart.IsUpdating((recordData[4] & 1) != 0);
		chart.IsRepeatable((recordData[4] & 2) != 0);

		// The skew just stored is read back from the chart. Zero gives Pie and any other value
		// gives Doughnut, so a skew of 50 yields Doughnut.
		if (chart.Skew() == 0)
		{
			chart.SetObjectKindSilently(RecordKind.Pie);
			return;
		}

		chart.SetObjectKindSilently(RecordKind.Doughnut);
	}

	/// <summary> Reads the line chart flags.</summary>
	private void WriteAlignmentRecord(DrawingObject chart)
	{
		LoadChunk();

		bool stacked = (recordData[0] & 1) != 0;
		bool percent = (recordData[0] & 2) != 0;

		chart.IsUpdating((recordData[0] & 4) != 0);

		// Same bit rules as the area reader: the percent bit only refines a stacked line.
		RecordKind kind = RecordKind.Line;

		if (stacked)
		{
			if (percent)
				kind = RecordKind.Line100PercentStacked;
			else
				kind = RecordKind.LineStacked;
		}

		chart.SetObjectKindSilently(kind);
	}

	/// <summary>
	/// Advances the stream past a 12-byte body without loading it into recordData, so the chart is
	/// left unchanged.
	/// </summary>
	private void SkipPadding(DrawingObject chart)
	{
		recordStream.bbkr(12);
	}

	/// <summary> Reads the 3-D view and turns the chart kind into its 3-D form.</summary>
	private void WriteCellRecord(DrawingObject chart)
	{
		LoadChunk();

		// Six int16 fields at offsets 0 to 10 go to agmo, and byte 12 holds the view flags.
		agmo.rod((int)BitConverter.ToInt16(recordData, 0));
		agmo.rps((int)BitConverter.ToInt16(recordData, 2));
		agmo.roj(BitConverter.ToInt16(recordData, 4));
		agmo.rny(BitConverter.ToInt16(recordData, 6));
		agmo.roi((int)BitConverter.ToInt16(recordData, 8));
		agmo.roj((int)BitConverter.ToInt16(recordData, 10));
		agmo.rof((recordData[12] & 4) != 0);
		agmo.rqb((recordData[12] & 32) != 0);
		// The sense of bit 0 is inverted here: a clear bit passes true.
		agmo.rny((recordData[12] & 1) == 0);

		// The clustered bit is consulted only for ColumnClustered.
		bool clustered = (recordData[12] & 2) != 0;

		// Maps the 2-D kind set by an earlier reader to its 3-D form. All six line kinds collapse
		// to Line3D, and kinds not listed stay unchanged.
		switch (chart.ObjectKind())
		{
			case RecordKind.Area:
				chart.SetObjectKindSilently(RecordKind.Area3D);
				return;
			case RecordKind.AreaStacked:
				chart.SetObjectKindSilently(RecordKind.Area3DStacked);
				return;
			case RecordKind.Area100PercentStacked:
				chart.SetObjectKindSilently(RecordKind.Area3D100PercentStacked);
				return;
			case RecordKind.BarClustered:
				chart.SetObjectKindSilently(RecordKind.Bar3DClustered);
				return;
			case RecordKind.BarStacked:
				chart.SetObjectKindSilently(RecordKind.Bar3DStacked);
				return;
			case RecordKind.Bar100PercentStacked:
				chart.SetObjectKindSilently(RecordKind.Bar3D100PercentStacked);
				return;
			case RecordKind.ColumnClustered:
				if (clustered)
					chart.SetObjectKindSilently(RecordKind.Column3DClustered);
				else
					chart.SetObjectKindSilently(RecordKind.Column3D);
				return;
			case RecordKind.ColumnStacked:
				chart.SetObjectKindSilently(RecordKind.Column3DStacked);
				return;
			case RecordKind.Column100PercentStacked:
				chart.SetObjectKindSilently(RecordKind.Column3D100PercentStacked);
				return;
			case RecordKind.LineMarkers:
			case RecordKind.LineMarkersStacked:
			case RecordKind.LineMarkers100PercentStacked:
			case RecordKind.Line:
			case RecordKind.LineStacked:
			case RecordKind.Line100PercentStacked:
				chart.SetObjectKindSilently(RecordKind.Line3D);
				return;
			case RecordKind.Pie:
				chart.SetObjectKindSilently(RecordKind.Pie3D);
				return;
			case RecordKind.PieExploded:
				chart.SetObjectKindSilently(RecordKind.PieExploded3D);
				return;
			case RecordKind.Surface3D:
				// A surface becomes a contour only when agmo.rqr() is 90 and agmo.rqp() is 0;
				// otherwise it stays Surface3D.
				if (agmo.rqr() == 90 && agmo.rqp() == 0)
					chart.SetObjectKindSilently(RecordKind.SurfaceContour);
				return;
			case RecordKind.SurfaceNoColor3D:
				if (agmo.rqr() == 90 && agmo.rqp() == 0)
					chart.SetObjectKindSilently(RecordKind.SurfaceContourNoColor);
				return;
		}
	}

	/// <summary> Reads the bar / column chart settings.</summary>
	private void WriteRangeRecord(DrawingObject chart)
	{
		LoadChunk();

		// The int16 at offset 0 is negated before it is stored, so a stored 20 passes -20.
		chart.Transparency(-BitConverter.ToInt16(recordData, 0));
		chart.LeftMargin(BitConverter.ToInt16(recordData, 2));

		bool horizontal = (recordData[4] & 1) != 0;
		bool stacked = (recordData[4] & 2) != 0;
		bool percent = (recordData[4] & 4) != 0;

		chart.IsUpdating((recordData[4] & 8) != 0);

		RecordKind kind;

		// Bit 0 picks bar or column, and the stacked and percent bits then apply in the same order
		// as in the area reader.
		if (horizontal)
		{
			if (!stacked)
				kind = RecordKind.BarClustered;
			else if (percent)
				kind = RecordKind.Bar100PercentStacked;
			else
				kind = RecordKind.BarStacked;
		}
		else
		{
			if (!stacked)
				kind = RecordKind.ColumnClustered;
			else if (percent)
				kind = RecordKind.Column100PercentStacked;
			else
				kind = RecordKind.ColumnStacked;
		}

		chart.SetObjectKindSilently(kind);
	}

	/// <summary> Reads the legend block up to its closing record.</summary>
	private void WriteCellValue()
	{
		// The opening record is read by WriteCellStyle, and the loop then runs until the matching
		// closing record.
		agmo.roj(true);

		CellValueWriter writer = agmo.roi();

		WriteCellStyle(writer);

		// Id 4147 raises depth and 4148 lowers it. When depth comes back to 0, the collected
		// record is applied to writer and the method returns. A 4148 seen before any 4147 takes
		// depth to -1, and the loop goes on.
		int depth = 0;
		BinaryRecord record = new BinaryRecord(styleTable, agmo);

		while (true)
		{
			agms = recordStream.bbkt(recordBuffer);
			ushort id = agms;

			switch (id)
			{
				// Ids 10 and 574 inside the block end the read with an IOException.
				case 10:
				case 574:
					throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
				case 2205:
					LoadChunk();
					// Exactly recordLength bytes of the body are copied into a new array kept on
					// record.
					record.adyj = new byte[recordLength];
					Array.Copy(recordData, 0, record.adyj, 0, recordLength);
					break;
				case 2213:
					LoadChunk();
					record.adyk = new byte[recordLength];
					Array.Copy(recordData, 0, record.adyk, 0, recordLength);
					break;
				case 4133:
					WriteWindowState(record, false);
					break;
				case 4146:
					ReadFrameRecord(record);
					break;
				case 4147:
					depth++;
					WriteRecordTrailer();
					break;
				case 4148:
					WriteRecordFooter();
					depth--;
					if (depth == 0)
					{
						record.adyn(writer, true);
						return;
					}
					break;
				case 4175:
					WritePageOffsets(writer);
					break;
				default:
					// Any other record has a length read from the stream, and that many bytes are
					// skipped.
					recordLength = recordStream.bbkt(recordBuffer);
					recordStream.bbkr(recordLength);
					break;
			}
		}
	}

	/// <summary> Reads the legend position and placement.</summary>
	private void WriteCellStyle(CellValueWriter writer)
	{
		LoadChunk();

		// Bit 4 of byte 18 is passed to the writer before the position is checked.
		writer.abbw((recordData[18] & 16) != 0);

		int x = BitConverter.ToInt32(recordData, 0);
		int y = BitConverter.ToInt32(recordData, 4);

		// Position and size are applied only when both x and y are non-negative, and a size of
		// zero is not passed on.
		if (x >= 0 && y >= 0)
		{
			writer.rkv(x);
			writer.rkx(y);

			int size = BitConverter.ToInt32(recordData, 8);
			if (size != 0)
				writer.rlb(size);

			size = BitConverter.ToInt32(recordData, 12);
			if (size != 0)
				writer.rla(size);

			writer.rko((recordData[18] & 4) != 0);
			writer.rkq((recordData[18] & 8) != 0);
		}

		// Byte 16 picks the docking. Value 7 depends on writer.rkm(), and values 5, 6 and above 7
		// set nothing.
		switch (recordData[16])
		{
			case 0:
				writer.abbw(Alignment5.Bottom);
				return;
			case 1:
				writer.abbw(Alignment5.Corner);
				return;
			case 2:
				writer.abbw(Alignment5.Top);
				return;
			case 3:
				writer.abbw(Alignment5.Right);
				return;
			case 4:
				writer.abbw(Alignment5.Left);
				return;
			case 7:
				if (writer.rkm())
					writer.abbw(Alignment5.Right);
				else
					writer.abbw(Alignment5.NotDocked);
				return;
		}
	}

	/// <summary> Reads the frame that must follow.</summary>
	private void ReadSharedFormula()
	{
		// Two bytes are skipped, and the next record must have id 4146, or an IOException is
		// thrown before any frame is read.
		agnb = true;
		recordStream.bbkr(2);

		ushort id = recordStream.bbkt(recordBuffer);

		if (id != 4146)
			throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));

		ReadFrameRecord(agmo.rph());
	}

	/// <summary> Reads the value axis range.</summary>
	private void WriteNumberRecord(CellData range)
	{
		LoadChunk();

		// Bits 0 to 4 of byte 40 each mark one of the five doubles, at offsets 0, 8, 16, 24 and
		// 32, as automatic; a value is applied only when its bit is clear.
		byte flags = recordData[40];
		bool logarithmic = (flags & 32) != 0;

		range.txr(logarithmic);

		if ((flags & 1) == 0)
		{
			// With the logarithmic bit set, the stored number is treated as a base-10 exponent, so
			// a stored 2 becomes 100.
			if (!logarithmic)
				range.txq((object)BitConverter.ToDouble(recordData, 0));
			else
				range.txq((object)Math.Pow(10d, BitConverter.ToDouble(recordData, 0)));
		}

		if ((flags & 2) == 0)
		{
			if (!logarithmic)
				range.txi((object)BitConverter.ToDouble(recordData, 8));
			else
				range.txi((object)Math.Pow(10d, BitConverter.ToDouble(recordData, 8)));
		}

		if ((flags & 4) == 0)
		{
			if (!logarithmic)
				range.txq(BitConverter.ToDouble(recordData, 16));
			else
				range.txq(Math.Pow(10d, BitConverter.ToDouble(recordData, 16)));
		}

		if ((flags & 8) == 0)
		{
			if (!logarithmic)
				range.txt(BitConverter.ToDouble(recordData, 24));
			else
				range.txt(Math.Pow(10d, BitConverter.ToDouble(recordData, 24)));
		}

		if ((flags & 16) == 0)
		{
			if (!logarithmic)
				range.txo(BitConverter.ToDouble(recordData, 32));
			else
				range.txo(Math.Pow(10d, BitConverter.ToDouble(recordData, 32)));
		}

		// Bit 6 is passed as a flag, and bit 7 sets ValueKind5.Maximum.
		range.txv((flags & 64) != 0);

		if ((flags & 128) != 0)
			range.txr(ValueKind5.Maximum);
	}
}
