/// <summary>
/// Builds a fixed geometry with no named values and no cell table. It passes an empty array for the
/// named values but null for the cells. Its single path ends in Close and uses small literal values
/// instead of the shared negative constants.
/// </summary>
internal class GeometryFactoryFour2
{
	public static GeometryXmlWriter BuildGeometry()
	{
		Spire.Presentation.ShapeAdjust[] avLst = new Spire.Presentation.ShapeAdjust[0];

		// Two false fields with ratio 3/4 come first. Four true fields follow, one with 3/4 and
		// three with 1/4.
		PackedField[] gdLst = new PackedField[6] {new PackedField("_1",ByteCode.MultiplyDivide, -27273042329602L, 3L, 4L, false), new PackedField("_1",ByteCode.MultiplyDivide, -27273042329603L, 3L, 4L, false), new PackedField("_1",ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true), new PackedField("_2",ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true), new PackedField("_2",ByteCode.MultiplyDivide, -27273042329602L, 1L, 4L, true), new PackedField("_2",ByteCode.MultiplyDivide, -27273042329603L, 1L, 4L, true)};

		GeometryXmlWriter.AdjustItem[] pathLst = new GeometryXmlWriter.AdjustItem[] {new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329614L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329607L, -27273042329614L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329615L)};

		// Twelve literals form six pairs, one per MoveTo and LineTo. Every value lies between 0
		// and the 2, 2 passed after the array.
		GeometryPath[] rect = new GeometryPath[]{new GeometryPath(new ByteKind[7] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close}, new long[] {0L, 0L, 2L, 0L, 1L, 1L, 2L, 2L, 0L, 2L, 1L, 1L}, 2L, 2L, ByteFlag.Normal, true, true)};

		// The fourth argument is null here, whereas the named values above are an empty array.
		return new GeometryXmlWriter(avLst, gdLst, pathLst, null, rect, new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329617L), new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329613L));
	}

}
