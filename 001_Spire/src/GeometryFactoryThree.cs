/// <summary>
/// Builds a fixed geometry from ten fields, four triples and one path that ends in Close. It passes
/// an empty named-value array and null for the cell table. The fields open with a Cosine entry and
/// a Sine entry, both with 2700000 as second operand. The path joins line segments with one ArcTo.
/// </summary>
internal class GeometryFactoryThree
{
	public static GeometryXmlWriter BuildGeometry()
	{
		Spire.Presentation.ShapeAdjust[] avLst = new Spire.Presentation.ShapeAdjust[0];

		// Each AddSubtract entry puts a constant in either the second or third slot and 0 in the
		// other. Five false fields precede five true ones.
		PackedField[] gdLst = new PackedField[10] {new PackedField("sw1",ByteCode.Cosine, -27273042329617L, 2700000L, 0L, false), new PackedField("sw2",ByteCode.Sine, -27273042329618L, 2700000L, 0L, false), new PackedField("cosAdj",ByteCode.AddSubtract, -27273042329606L, -27273042329612L, 0L, false), new PackedField("sinAdj",ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329613L, false), new PackedField("sinAdj",ByteCode.AddSubtract, -27273042329607L, -27273042329613L, 0L, false), new PackedField("c",ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true), new PackedField("a",ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true), new PackedField("a",ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true), new PackedField("x1",ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true), new PackedField("y1",ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)};

		GeometryXmlWriter.AdjustItem[] pathLst = new GeometryXmlWriter.AdjustItem[] {new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329619L), new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329620L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329621L), new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)};

		// The ten values split as two for the MoveTo, two for the LineTo, four for the ArcTo, two
		// for the last LineTo and none for Close. The first two ArcTo values are the constants
		// that open the Cosine and Sine fields.
		GeometryPath[] rect = new GeometryPath[]{new GeometryPath(new ByteKind[5] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.Close}, new long[] {-27273042329608L, -27273042329609L, -27273042329606L, -27273042329609L, -27273042329617L, -27273042329618L, -27273042329619L, -27273042329620L, -27273042329608L, -27273042329611L}, 0L, 0L, ByteFlag.Normal, true, true)};

		return new GeometryXmlWriter(avLst, gdLst, pathLst, null, rect, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329615L), new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329616L));
	}

}
