/// <summary>
/// Describes a preset shape with three adjust defaults of 25000 and a chain of 24 packed fields.
/// Adjust items, three cell items, one path and two link items then go with them into a
/// GeometryXmlWriter. Each of the three Pin fields has a cell item that repeats its operand triple,
/// so every such bound is written twice and the two copies must be kept in step. After its MoveTo,
/// the path uses only LineTo segments.
/// </summary>
internal class CirclePresetGeometry
{
	public static GeometryXmlWriter CreateCircleGeometry()
	{
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[3];
		adjusts[0] = new Spire.Presentation.ShapeAdjust("", 25000L);
		adjusts[1] = new Spire.Presentation.ShapeAdjust("", 25000L);
		adjusts[2] = new Spire.Presentation.ShapeAdjust("", 25000L);
		PackedField[] fields = new PackedField[24];
		// fields[0], fields[2] and fields[5] are the Pin steps. Their triples reappear in
		// cellItems[1], cellItems[0] and cellItems[2], in that order.
		fields[0] = new PackedField("", ByteCode.Pin, 0L, 27273042316902L, 50000L, false);
		fields[1] = new PackedField("", ByteCode.MultiplyDivide, -27273042329612L, 2L, 1L, false);
		// The upper bound here is a reference, not the literal 50000 used by fields[0].
		fields[2] = new PackedField("", ByteCode.Pin, 0L, 27273042316901L, -27273042329613L, false);
		fields[3] = new PackedField("", ByteCode.AddSubtract, 100000L, 0L, -27273042329613L, false);
		fields[4] = new PackedField("", ByteCode.MultiplyDivide, -27273042329615L, 1L, 2L, false);
		fields[5] = new PackedField("", ByteCode.Pin, 0L, 27273042316903L, -27273042329616L, false);
		fields[6] = new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, -27273042329617L, 100000L, false);
		fields[7] = new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false);
		// fields[8] and fields[9] use the same two references, placing the second one in the third
		// and then the second slot. fields[11]/[12] and fields[17]/[18] repeat that pairing.
		fields[8] = new PackedField("", ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329619L, false);
		fields[9] = new PackedField("", ByteCode.AddSubtract, -27273042329606L, -27273042329619L, 0L, false);
		fields[10] = new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, -27273042329614L, 200000L, false);
		fields[11] = new PackedField("", ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329622L, false);
		fields[12] = new PackedField("", ByteCode.AddSubtract, -27273042329606L, -27273042329622L, 0L, false);
		fields[13] = new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329618L, false);
		// Same first two operands as fields[7], but with 50000 rather than 100000 as the third
		// operand.
		fields[14] = new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, -27273042329612L, 50000L, false);
		fields[15] = new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329626L, false);
		fields[16] = new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329619L, false);
		fields[17] = new PackedField("", ByteCode.AddSubtract, -27273042329628L, 0L, -27273042329622L, false);
		fields[18] = new PackedField("", ByteCode.AddSubtract, -27273042329628L, -27273042329622L, 0L, false);
		// The only field whose three operands are all references.
		fields[19] = new PackedField("", ByteCode.MultiplyDivide, -27273042329622L, -27273042329618L, -27273042329619L, false);
		fields[20] = new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329631L, false);
		// The last three fields reuse the 3 and 4, 1 and 2, 1 and 4 pairs seen in the other
		// presets, and only they set the trailing flag.
		fields[21] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		fields[22] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		fields[23] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[4];
		adjustItems[0] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329633L);
		adjustItems[1] = new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329628L, -27273042329634L);
		adjustItems[2] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329630L, -27273042329635L);
		adjustItems[3] = new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329628L, 0L);
		GeometryXmlWriter.CellItem[] cellItems = new GeometryXmlWriter.CellItem[3];
		// Cell items 0 and 1 fill the first triple and leave the second as long.MaxValue.
		// cellItems[2] does the reverse.
		cellItems[0] = new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329623L, -27273042329618L);
		cellItems[1] = new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L);
		cellItems[2] = new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329616L, -27273042329610L, -27273042329618L);
		GeometryPath[] paths = new GeometryPath[1];
		ByteKind[] kinds = new ByteKind[18];
		kinds[0] = ByteKind.MoveTo;
		kinds[1] = ByteKind.LineTo;
		kinds[2] = ByteKind.LineTo;
		kinds[3] = ByteKind.LineTo;
		kinds[4] = ByteKind.LineTo;
		kinds[5] = ByteKind.LineTo;
		kinds[6] = ByteKind.LineTo;
		kinds[7] = ByteKind.LineTo;
		kinds[8] = ByteKind.LineTo;
		kinds[9] = ByteKind.LineTo;
		kinds[10] = ByteKind.LineTo;
		kinds[11] = ByteKind.LineTo;
		kinds[12] = ByteKind.LineTo;
		kinds[13] = ByteKind.LineTo;
		kinds[14] = ByteKind.LineTo;
		kinds[15] = ByteKind.LineTo;
		kinds[16] = ByteKind.LineTo;
		// The kinds that are set are one MoveTo and sixteen LineTo, each taking two values: 17 × 2
		// = 34.
		paths[0] = new GeometryPath(kinds, new long[34]
		{
			-27273042329608L, -27273042329628L, -27273042329618L, -27273042329627L, -27273042329618L, -27273042329629L, -27273042329623L, -27273042329629L, -27273042329623L, -27273042329618L,
			-27273042329620L, -27273042329618L, -27273042329606L, -27273042329609L, -27273042329621L, -27273042329618L, -27273042329624L, -27273042329618L, -27273042329624L, -27273042329629L,
			-27273042329625L, -27273042329629L, -27273042329625L, -27273042329627L, -27273042329610L, -27273042329628L, -27273042329625L, -27273042329611L, -27273042329625L, -27273042329630L,
			-27273042329618L, -27273042329630L, -27273042329618L, -27273042329611L
		}, 0L, 0L, ByteFlag.Normal, true, true);
		// The two link items use references not shared with the arrow or chevron presets.
		return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329631L, -27273042329629L), new GeometryXmlWriter.LinkItem(-27273042329632L, -27273042329630L));
	}
}
