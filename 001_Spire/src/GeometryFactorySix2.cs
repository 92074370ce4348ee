/// <summary>
/// Builds a fixed geometry of one open path, a MoveTo followed by a single CubicBezierTo. It has
/// two true-flagged fields at ratio 1/2, and passes null for both triples and cells.
/// </summary>
internal class GeometryFactorySix2
{
	public static GeometryXmlWriter BuildGeometry()
	{
		Spire.Presentation.ShapeAdjust[] avLst = new Spire.Presentation.ShapeAdjust[0];

		PackedField[] gdLst = new PackedField[2] {new PackedField("_1",ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true), new PackedField("_1",ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true)};

		// Eight values: one pair for the MoveTo and three pairs for the CubicBezierTo.
		GeometryPath[] rect = new GeometryPath[]{new GeometryPath(new ByteKind[2] {ByteKind.MoveTo, ByteKind.CubicBezierTo}, new long[] {-27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329610L, -27273042329613L, -27273042329610L, -27273042329611L}, 0L, 0L, ByteFlag.None, true, true)};

		return new GeometryXmlWriter(avLst, gdLst, null, null, rect, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
	}

}
