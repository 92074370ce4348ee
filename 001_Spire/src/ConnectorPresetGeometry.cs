/// <summary>
/// Describes the most involved preset here: three adjust defaults, 45 packed fields including Sqrt
/// and ArcTan steps, five adjust items, three cell items and three paths. All of it goes into a
/// GeometryXmlWriter. The first two paths set both trailing flags false and use ByteFlag.Normal and
/// ByteFlag.DarkenLess. The third path uses ByteFlag.None with only its first flag true, and it
/// retraces value pairs from the other two. Every path mixes LineTo and ArcTo segments, so the
/// value counts differ from the kind counts.
/// </summary>
internal class ConnectorPresetGeometry
{
	public static GeometryXmlWriter CreateConnectorGeometry()
	{
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[3];
		adjusts[0] = new Spire.Presentation.ShapeAdjust("", 25000L);
		// The middle adjust defaults to 50000; the outer two default to 25000.
		adjusts[1] = new Spire.Presentation.ShapeAdjust("", 50000L);
		adjusts[2] = new Spire.Presentation.ShapeAdjust("", 25000L);
		PackedField[] fields = new PackedField[45];
		fields[0] = new PackedField("", ByteCode.MultiplyDivide, 50000L, -27273042329602L, -27273042329604L, false);
		// This Pin triple is repeated in cellItems[1], and the one in fields[14] is repeated in
		// cellItems[2]. Edits to these bounds belong in both places.
		fields[1] = new PackedField("", ByteCode.Pin, 0L, 27273042316902L, -27273042329612L, false);
		fields[2] = new PackedField("", ByteCode.Pin, 0L, 27273042316901L, 100000L, false);
		fields[3] = new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false);
		fields[4] = new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false);
		// AddDivide appears only here and in fields[34], with the literal divisors 4 and 2.
		fields[5] = new PackedField("", ByteCode.AddDivide, -27273042329615L, -27273042329616L, 4L, false);
		fields[6] = new PackedField("", ByteCode.AddSubtract, -27273042329653L, 0L, -27273042329617L, false);
		fields[7] = new PackedField("", ByteCode.MultiplyDivide, -27273042329618L, 2L, 1L, false);
		// fields[8] and fields[9] each multiply one reference by itself with divisor 1, followed
		// by an AddSubtract and a Sqrt. fields[17] to fields[20] repeat this four-step sequence
		// with other references.
		fields[8] = new PackedField("", ByteCode.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false);
		fields[9] = new PackedField("", ByteCode.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false);
		fields[10] = new PackedField("", ByteCode.AddSubtract, -27273042329620L, 0L, -27273042329621L, false);
		// Sqrt takes one reference, and its second and third operands are 0.
		fields[11] = new PackedField("", ByteCode.Sqrt, -27273042329622L, 0L, 0L, false);
		fields[12] = new PackedField("", ByteCode.MultiplyDivide, -27273042329623L, -27273042329603L, -27273042329619L, false);
		fields[13] = new PackedField("", ByteCode.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false);
		fields[14] = new PackedField("", ByteCode.Pin, 0L, 27273042316903L, -27273042329625L, false);
		// Unlike in fields[1], fields[2] and fields[14], the positive operand appears here outside
		// a Pin, as the middle operand of a MultiplyDivide.
		fields[15] = new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, 27273042316903L, 100000L, false);
		fields[16] = new PackedField("", ByteCode.AddSubtract, -27273042329618L, -27273042329615L, 0L, false);
		fields[17] = new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, -27273042329603L, 1L, false);
		fields[18] = new PackedField("", ByteCode.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false);
		fields[19] = new PackedField("", ByteCode.AddSubtract, -27273042329629L, 0L, -27273042329630L, false);
		fields[20] = new PackedField("", ByteCode.Sqrt, -27273042329631L, 0L, 0L, false);
		fields[21] = new PackedField("", ByteCode.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329603L, false);
		fields[22] = new PackedField("", ByteCode.AddSubtract, -27273042329618L, -27273042329633L, 0L, false);
		fields[23] = new PackedField("", ByteCode.AddSubtract, -27273042329628L, -27273042329633L, 0L, false);
		fields[24] = new PackedField("", ByteCode.AddSubtract, -27273042329616L, 0L, -27273042329615L, false);
		fields[25] = new PackedField("", ByteCode.MultiplyDivide, -27273042329636L, 1L, 2L, false);
		fields[26] = new PackedField("", ByteCode.AddSubtract, -27273042329634L, 0L, -27273042329637L, false);
		fields[27] = new PackedField("", ByteCode.AddSubtract, -27273042329635L, -27273042329637L, 0L, false);
		fields[28] = new PackedField("", ByteCode.MultiplyDivide, -27273042329616L, 1L, 2L, false);
		fields[29] = new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329640L, false);
		fields[30] = new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329627L, false);
		// ArcTan takes two references and leaves the third operand 0; fields[36] is the only other
		// ArcTan step.
		fields[31] = new PackedField("", ByteCode.ArcTan, -27273042329627L, -27273042329633L, 0L, false);
		// Both leading operands are 0 here, and only the third slot holds a reference.
		fields[32] = new PackedField("", ByteCode.AddSubtract, 0L, 0L, -27273042329643L, false);
		fields[33] = new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329624L, false);
		fields[34] = new PackedField("", ByteCode.AddDivide, -27273042329618L, -27273042329628L, 2L, false);
		fields[35] = new PackedField("", ByteCode.MultiplyDivide, -27273042329615L, 1L, 2L, false);
		fields[36] = new PackedField("", ByteCode.ArcTan, -27273042329624L, -27273042329647L, 0L, false);
		fields[37] = new PackedField("", ByteCode.AddSubtract, -27273042329654L, -27273042329643L, 0L, false);
		fields[38] = new PackedField("", ByteCode.AddSubtract, -27273042329654L, 0L, -27273042329648L, false);
		fields[39] = new PackedField("", ByteCode.AddSubtract, -27273042329648L, 0L, -27273042329655L, false);
		fields[40] = new PackedField("", ByteCode.AddSubtract, -27273042329655L, -27273042329648L, 0L, false);
		// The last four fields set the trailing flag. fields[41] takes a different first operand
		// from the three that follow it.
		fields[41] = new PackedField("", ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true);
		fields[42] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		fields[43] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		fields[44] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[5];
		// Five adjust items here; as in the other presets, only the last has 0 as its third value.
		adjustItems[0] = new GeometryXmlWriter.AdjustItem(-27273042329646L, -27273042329609L, -27273042329654L);
		adjustItems[1] = new GeometryXmlWriter.AdjustItem(-27273042329647L, -27273042329611L, -27273042329655L);
		adjustItems[2] = new GeometryXmlWriter.AdjustItem(-27273042329638L, -27273042329642L, -27273042329655L);
		adjustItems[3] = new GeometryXmlWriter.AdjustItem(-27273042329641L, -27273042329611L, -27273042329655L);
		adjustItems[4] = new GeometryXmlWriter.AdjustItem(-27273042329639L, -27273042329642L, 0L);
		GeometryXmlWriter.CellItem[] cellItems = new GeometryXmlWriter.CellItem[3];
		// cellItems[0] takes a positive operand as its upper bound, whereas fields[2] pins with
		// the literal 100000. The other two cell items mirror fields[1] and fields[14] exactly.
		cellItems[0] = new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 27273042316902L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329635L, -27273042329642L);
		cellItems[1] = new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329638L, -27273042329611L);
		cellItems[2] = new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329625L, -27273042329610L, -27273042329642L);
		GeometryPath[] paths = new GeometryPath[3];
		ByteKind[] firstKinds = new ByteKind[8];
		firstKinds[0] = ByteKind.MoveTo;
		firstKinds[1] = ByteKind.LineTo;
		firstKinds[2] = ByteKind.LineTo;
		firstKinds[3] = ByteKind.ArcTo;
		firstKinds[4] = ByteKind.LineTo;
		firstKinds[5] = ByteKind.ArcTo;
		firstKinds[6] = ByteKind.LineTo;
		// Seven kinds are set and take 2+2+2+4+2+4+2 = 18 values: two per MoveTo or LineTo, four
		// per ArcTo.
		paths[0] = new GeometryPath(firstKinds, new long[18]
		{
			-27273042329641L, -27273042329611L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329642L, -27273042329618L, -27273042329603L, -27273042329649L, -27273042329644L,
			-27273042329628L, -27273042329609L, -27273042329618L, -27273042329603L, -27273042329654L, -27273042329643L, -27273042329639L, -27273042329642L
		}, 0L, 0L, ByteFlag.Normal, false, false);
		ByteKind[] secondKinds = new ByteKind[5];
		secondKinds[0] = ByteKind.MoveTo;
		secondKinds[1] = ByteKind.ArcTo;
		secondKinds[2] = ByteKind.LineTo;
		secondKinds[3] = ByteKind.ArcTo;
		// Four kinds are set and take 2+4+2+4 = 12 values; this is the only path flagged
		// DarkenLess.
		paths[1] = new GeometryPath(secondKinds, new long[12]
		{
			-27273042329646L, -27273042329645L, -27273042329618L, -27273042329603L, -27273042329650L, -27273042329651L, -27273042329608L, -27273042329611L, -27273042329618L, -27273042329603L,
			-27273042329656L, -27273042329652L
		}, 0L, 0L, ByteFlag.DarkenLess, false, false);
		ByteKind[] outlineKinds = new ByteKind[11];
		outlineKinds[0] = ByteKind.MoveTo;
		outlineKinds[1] = ByteKind.ArcTo;
		outlineKinds[2] = ByteKind.LineTo;
		outlineKinds[3] = ByteKind.ArcTo;
		outlineKinds[4] = ByteKind.LineTo;
		outlineKinds[5] = ByteKind.ArcTo;
		outlineKinds[6] = ByteKind.LineTo;
		outlineKinds[7] = ByteKind.LineTo;
		outlineKinds[8] = ByteKind.LineTo;
		outlineKinds[9] = ByteKind.LineTo;
		outlineKinds[10] = ByteKind.ArcTo;
		// The first eleven values copy the second path's values; the twelfth differs. The outline
		// then takes the first path's values from its eleventh value onward and wraps back to its
		// start. Edits to either of those paths usually need a matching edit here. Eleven kinds
		// take 30 values.
		paths[2] = new GeometryPath(outlineKinds, new long[30]
		{
			-27273042329646L, -27273042329645L, -27273042329618L, -27273042329603L, -27273042329650L, -27273042329651L, -27273042329608L, -27273042329611L, -27273042329618L, -27273042329603L,
			-27273042329656L, -27273042329655L, -27273042329628L, -27273042329609L, -27273042329618L, -27273042329603L, -27273042329654L, -27273042329643L, -27273042329639L, -27273042329642L,
			-27273042329641L, -27273042329611L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329642L, -27273042329618L, -27273042329603L, -27273042329649L, -27273042329644L
		}, 0L, 0L, ByteFlag.None, true, false);
		// These two link items are the same as the chevron preset's pair.
		return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
	}
}
