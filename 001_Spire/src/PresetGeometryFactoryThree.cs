internal partial class PresetGeometryFactoryThree
{
    /// <summary>
    /// Static and stateless; each call builds its tables and writer anew.
    /// </summary>
    public static GeometryXmlWriter Create()
    {
        // One adjust entry with starting value 50000, and five PackedField entries, of which only
        // the last passes true. The adjust item slot is null. The single cell item fills its first
        // triple with bounds -2147483647 and 2147483647, which are int.MaxValue negated and
        // int.MaxValue, and leaves the second triple as long.MaxValue. The path has no Close step:
        // it is a MoveTo and two CubicBezierTo steps, and its 14 values fit two for the start and
        // six per curve (2 + 12).
        return new GeometryXmlWriter(
		new Spire.Presentation.ShapeAdjust[1]
				{
					new Spire.Presentation.ShapeAdjust("", 50000L)
				},

				new PackedField[5]{
					new PackedField("", ByteCode.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
					new PackedField("", ByteCode.AddDivide, -27273042329608L, -27273042329612L, 2L, false),
					new PackedField("", ByteCode.AddDivide, -27273042329610L, -27273042329612L, 2L, false),
					new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, 3L, 4L, false),
					new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, 1L, 4L, true)
				},
				null,
				new GeometryXmlWriter.CellItem[1]{
					new GeometryXmlWriter.CellItem(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
				},
			new				GeometryPath[1]
				{
					new GeometryPath(
						new ByteKind[3]
						{
							ByteKind.MoveTo,
							ByteKind.CubicBezierTo,
							ByteKind.CubicBezierTo
						},
						new long[14]
						{
							-27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329616L, -27273042329612L, -27273042329607L, -27273042329612L, -27273042329615L, -27273042329614L, -27273042329611L, -27273042329610L, -27273042329611L
						},
						0L, 0L, ByteFlag.None, true, true)
			},
			new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
