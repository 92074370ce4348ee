/// <summary>
/// Builds a fixed geometry whose three paths mix small literals with shared constants, each with 6,
/// 6 passed after its values. The first and third paths have identical commands and values. They
/// differ only in flag, Normal versus None, and in the trailing pair, false, false versus true,
/// true. The second path is an open MoveTo and ArcTo. There are no named values, so an empty array
/// and a null cell table are passed.
/// </summary>
internal class GeometryFactoryTwo2
{
	public static GeometryXmlWriter BuildGeometry()
	{
		Spire.Presentation.ShapeAdjust[] avLst = new Spire.Presentation.ShapeAdjust[0];

		// One false field at ratio 2/3 comes first, followed by four true fields at 3/4, 1/2, 1/4
		// and 1/6.
		PackedField[] gdLst = new PackedField[5] {new PackedField("y1",ByteCode.MultiplyDivide, -27273042329602L, 2L, 3L, false), new PackedField("x1",ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true), new PackedField("x2",ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true), new PackedField("y2",ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true), new PackedField("y3",ByteCode.MultiplyDivide, -27273042329602L, 1L, 6L, true)};

		// Five triples, of which only the last two end in 0.
		GeometryXmlWriter.AdjustItem[] pathLst = new GeometryXmlWriter.AdjustItem[] {new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329613L), new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329614L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329615L), new GeometryXmlWriter.AdjustItem(-27273042329612L, -27273042329607L, 0L), new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)};

		// Each ArcTo takes four values, here 1, 3 and two constants. Every literal value stays
		// within 0 to 6, matching the 6, 6 passed after each array.
		GeometryPath[] rect = new GeometryPath[]{new GeometryPath(new ByteKind[6] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.Close}, new long[] {1L, 0L, 5L, 0L, 1L, 3L, -27273042329613L, -27273042329614L, 1L, 6L, 1L, 3L, -27273042329615L, -27273042329614L}, 6L, 6L, ByteFlag.Normal, false, false), new GeometryPath(new ByteKind[2] {ByteKind.MoveTo, ByteKind.ArcTo}, new long[] {5L, 6L, 1L, 3L, -27273042329615L, -27273042329614L}, 6L, 6L, ByteFlag.None, true, false), new GeometryPath(new ByteKind[6] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.Close}, new long[] {1L, 0L, 5L, 0L, 1L, 3L, -27273042329613L, -27273042329614L, 1L, 6L, 1L, 3L, -27273042329615L, -27273042329614L}, 6L, 6L, ByteFlag.None, true, true)};

		return new GeometryXmlWriter(avLst, gdLst, pathLst, null, rect, new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329611L));
	}

}
