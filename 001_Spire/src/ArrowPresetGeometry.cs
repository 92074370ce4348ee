/// <summary>
/// Builds one fixed preset shape description and returns it as a GeometryXmlWriter. The parts are
/// one adjust default, eight packed fields, four adjust items, one cell item, a single path and two
/// link items. Each call allocates new arrays, and all values are constants.
/// </summary>
internal class ArrowPresetGeometry
{
	public static GeometryXmlWriter CreateArrowGeometry()
	{
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[1];
		// Single adjust entry with the default 16667.
		adjusts[0] = new Spire.Presentation.ShapeAdjust("", 16667L);
		PackedField[] fields = new PackedField[8];
		// The operand triple here (0, the positive operand, 50000) is repeated in cellItems[0], so
		// a bound changed in one place should be changed in the other.
		fields[0] = new PackedField("", ByteCode.Pin, 0L, 27273042316901L, 50000L, false);
		fields[1] = new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false);
		fields[2] = new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329613L, false);
		fields[3] = new PackedField("", ByteCode.MultiplyDivide, -27273042329613L, 29289L, 100000L, false);
		fields[4] = new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329615L, false);
		// The last three fields pass the same first operand with the pairs 3 and 4, 1 and 2, 1 and
		// 4, and only they set the trailing flag.
		fields[5] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		fields[6] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		fields[7] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[4];
		adjustItems[0] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329617L);
		adjustItems[1] = new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329618L);
		adjustItems[2] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329619L);
		// The last adjust item has 0 as its third value, unlike the three before it.
		adjustItems[3] = new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L);
		GeometryXmlWriter.CellItem[] cellItems = new GeometryXmlWriter.CellItem[1];
		// Only the first operand triple is filled; the second triple is long.MaxValue in every
		// slot.
		cellItems[0] = new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329614L, -27273042329609L);
		GeometryPath[] paths = new GeometryPath[1];
		ByteKind[] kinds = new ByteKind[6];
		kinds[0] = ByteKind.MoveTo;
		kinds[1] = ByteKind.LineTo;
		kinds[2] = ByteKind.ArcTo;
		kinds[3] = ByteKind.LineTo;
		kinds[4] = ByteKind.LineTo;
		// The values pair up with the kinds that are set, two per MoveTo or LineTo and four per
		// ArcTo: 2+2+4+2+2 = 12.
		paths[0] = new GeometryPath(kinds, new long[12]
		{
			-27273042329608L, -27273042329609L, -27273042329614L, -27273042329609L, -27273042329613L, -27273042329613L, -27273042329617L, -27273042329619L, -27273042329610L, -27273042329611L,
			-27273042329608L, -27273042329611L
		}, 0L, 0L, ByteFlag.Normal, true, true);
		return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329611L));
	}
}
