/// <summary>
/// Builds a fixed geometry and returns it as a GeometryXmlWriter. It fills tables of named values,
/// computed fields, point triples, two cells and a single path, then passes them all to the
/// writer's constructor. The field table mixes the Pin, MultiplyDivide and AddSubtract codes. The
/// single path is one run of seven value pairs that ends in Close. In each cell, one of the two
/// triples is filled entirely with long.MaxValue.
/// </summary>
internal class GeometryFactoryFive
{
	public static GeometryXmlWriter BuildGeometry()
	{
		// Two named values, both 50000.
		Spire.Presentation.ShapeAdjust[] avLst = new Spire.Presentation.ShapeAdjust[2] {new Spire.Presentation.ShapeAdjust("adj1",50000L), new Spire.Presentation.ShapeAdjust("adj2",50000L)};

		// Fourteen fields, with sinAdj and cosAdj each used twice as names. Both Pin entries take
		// 0 as their first operand. The ten false entries precede the four true ones, which use
		// the literal ratios 1/2, 3/4, 1/2 and 1/4 against a shared constant.
		PackedField[] gdLst = new PackedField[14] {new PackedField("adj1",ByteCode.MultiplyDivide, 100000L, -27273042329603L, -27273042329604L, false), new PackedField("cosAdj",ByteCode.Pin, 0L, 27273042316901L, 100000L, false), new PackedField("sinAdj",ByteCode.Pin, 0L, 27273042316902L, -27273042329612L, false), new PackedField("a1",ByteCode.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false), new PackedField("sinAdj",ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329615L, false), new PackedField("adj3",ByteCode.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false), new PackedField("cosAdj",ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329617L, false), new PackedField("cadj2",ByteCode.AddSubtract, -27273042329606L, -27273042329617L, 0L, false), new PackedField("rw",ByteCode.MultiplyDivide, -27273042329618L, -27273042329615L, -27273042329622L, false), new PackedField("yAdj",ByteCode.AddSubtract, -27273042329616L, -27273042329620L, 0L, false), new PackedField("a",ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true), new PackedField("c",ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true), new PackedField("x1",ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true), new PackedField("y1",ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)};

		// Only the fourth triple ends in 0.
		GeometryXmlWriter.AdjustItem[] pathLst = new GeometryXmlWriter.AdjustItem[] {new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329623L), new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329616L, -27273042329624L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329625L), new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329616L, 0L)};

		// In the first cell, the first triple spans 0 to 100000 and the second is all
		// long.MaxValue. The second cell reverses this, putting long.MaxValue first and a triple
		// running from 0 to a constant second.
		GeometryXmlWriter.CellItem[] guideLst = new GeometryXmlWriter.CellItem[] {new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 100000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329618L, -27273042329609L), new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329608L, -27273042329616L)};

		// Fourteen values give seven pairs, one for the MoveTo and one for each of the six LineTo
		// commands, with Close taking none. Five of the pairs share the same second value.
		GeometryPath[] rect = new GeometryPath[]{new GeometryPath(new ByteKind[8] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close}, new long[] {-27273042329608L, -27273042329616L, -27273042329618L, -27273042329616L, -27273042329618L, -27273042329609L, -27273042329619L, -27273042329609L, -27273042329619L, -27273042329616L, -27273042329610L, -27273042329616L, -27273042329606L, -27273042329611L}, 0L, 0L, ByteFlag.Normal, true, true)};

		return new GeometryXmlWriter(avLst, gdLst, pathLst, guideLst, rect, new GeometryXmlWriter.LinkItem(-27273042329618L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329619L, -27273042329621L));
	}

}
