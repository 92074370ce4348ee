/// <summary>
/// Builds a fixed geometry from two named values, four fields, two cells and one open path, and
/// passes null for the triple table. Two fields use AddDivide with 2 as the third operand, each
/// combining two constants. The other two use MultiplyDivide with 100000.
/// </summary>
internal class GeometryFactorySeven
{
	public static GeometryXmlWriter BuildGeometry()
	{
		Spire.Presentation.ShapeAdjust[] avLst = new Spire.Presentation.ShapeAdjust[2] {new Spire.Presentation.ShapeAdjust("adj1",50000L), new Spire.Presentation.ShapeAdjust("adj2",50000L)};

		PackedField[] gdLst = new PackedField[4] {new PackedField("adj1",ByteCode.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false), new PackedField("ss",ByteCode.AddDivide, -27273042329612L, -27273042329610L, 2L, false), new PackedField("adj2",ByteCode.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false), new PackedField("sd",ByteCode.AddDivide, -27273042329609L, -27273042329614L, 2L, false)};

		// Each cell puts the -2147483647 to 2147483647 range in one triple and long.MaxValue in
		// the other. The first cell uses the first slot for the range, and the second cell the
		// second slot.
		GeometryXmlWriter.CellItem[] guideLst = new GeometryXmlWriter.CellItem[] {new GeometryXmlWriter.CellItem(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L), new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L)};

		// Ten values give five pairs for the MoveTo and the four LineTo commands, and with no
		// Close the path stays open. Each pair keeps one value of the pair before it, so the
		// segments step between the two axes.
		GeometryPath[] rect = new GeometryPath[]{new GeometryPath(new ByteKind[5] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo}, new long[] {-27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329614L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L}, 0L, 0L, ByteFlag.None, true, true)};

		// The third argument is null because this geometry has no triple table.
		return new GeometryXmlWriter(avLst, gdLst, null, guideLst, rect, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
	}

}
