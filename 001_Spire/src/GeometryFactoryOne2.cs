/// <summary>
/// Builds a fixed geometry from one named value, ten fields, four triples, one cell and three
/// paths, and returns the GeometryXmlWriter made from them. The first two paths end in Close and
/// differ in flag, Normal and then DarkenLess, with both trailing flags false. The third path has
/// no Close, uses ByteFlag.None and sets its first trailing flag true. It revisits the value pairs
/// of the first two paths, so it overlaps both.
/// </summary>
internal class GeometryFactoryOne2
{
	public static GeometryXmlWriter BuildGeometry()
	{
		// One named value, 16667.
		Spire.Presentation.ShapeAdjust[] avLst = new Spire.Presentation.ShapeAdjust[1] {new Spire.Presentation.ShapeAdjust("adj",16667L)};

		// The Pin field takes 0 and 50000, the same two numbers that bound the cell's first
		// triple. Seven false entries precede three true ones, which use the ratios 3/4, 1/2 and
		// 1/4.
		PackedField[] gdLst = new PackedField[10] {new PackedField("cosAdj",ByteCode.Pin, 0L, 27273042316901L, 50000L, false), new PackedField("cosAdj",ByteCode.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false), new PackedField("cosAdj",ByteCode.MultiplyDivide, -27273042329613L, 1L, 5L, false), new PackedField("cosAdj",ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329613L, false), new PackedField("sinAdj",ByteCode.AddSubtract, -27273042329615L, -27273042329614L, 0L, false), new PackedField("sinAdj",ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329613L, false), new PackedField("sinAdj",ByteCode.AddSubtract, -27273042329617L, -27273042329614L, 0L, false), new PackedField("a",ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true), new PackedField("x1",ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true), new PackedField("y1",ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)};

		// The last triple ends in 0, while the first three end in distinct constants.
		GeometryXmlWriter.AdjustItem[] pathLst = new GeometryXmlWriter.AdjustItem[] {new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329619L), new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329620L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329621L), new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)};


		// One cell, whose first triple runs from 0 to 50000 and whose second is all long.MaxValue.
		GeometryXmlWriter.CellItem[] guideLst = new GeometryXmlWriter.CellItem[] {new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329611L)};

		// The first two paths hold five and three pairs. The third path's sixteen values give
		// eight pairs, one per command. Its pairs start with the three of the second path and then
		// run through the five of the first, so the two earlier shapes are traced in a single
		// stroke.
		GeometryPath[] rect = new GeometryPath[]{new GeometryPath(new ByteKind[6] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close}, new long[] {-27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329617L, -27273042329615L, -27273042329611L, -27273042329608L, -27273042329611L}, 0L, 0L, ByteFlag.Normal, false, false), new GeometryPath(new ByteKind[4] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close}, new long[] {-27273042329615L, -27273042329611L, -27273042329616L, -27273042329618L, -27273042329610L, -27273042329617L}, 0L, 0L, ByteFlag.DarkenLess, false, false), new GeometryPath(new ByteKind[8] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo}, new long[] {-27273042329615L, -27273042329611L, -27273042329616L, -27273042329618L, -27273042329610L, -27273042329617L, -27273042329615L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329617L}, 0L, 0L, ByteFlag.None, true, false)};

		return new GeometryXmlWriter(avLst, gdLst, pathLst, guideLst, rect, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329617L));
	}

}
