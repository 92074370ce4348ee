internal partial class PresetGeometryFactoryTwo
{
    /// <summary>
    /// Static and parameterless; each call allocates the tables and the writer anew, so no instance
    /// is shared between callers.
    /// </summary>
    public static GeometryXmlWriter Create()
    {
        // An empty adjust array, eleven PackedField entries and eight adjust items, with the cell
        // item slot null. The first two fields apply Cosine and Sine with the same literal 2700000
        // as their second operand. The last five are MultiplyDivide entries passing true, with
        // constant pairs (1, 2), (1, 2), (3, 4), (1, 2) and (1, 4). Only the seventh adjust item
        // has 0 as its third argument. The single closed path is a MoveTo and four QuadBezierTo
        // steps. Its 18 values fit two for the start and four per curve (2 + 16), and one of them
        // is a literal 0.
        return new GeometryXmlWriter(
		     new Spire.Presentation.ShapeAdjust[0],
			new PackedField[11]{
				new PackedField("", ByteCode.Cosine, -27273042329618L, 2700000L, 0L, false),
				new PackedField("", ByteCode.Sine, -27273042329619L, 2700000L, 0L, false),
				new PackedField("", ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329612L, false),
				new PackedField("", ByteCode.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
				new PackedField("", ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329613L, false),
				new PackedField("", ByteCode.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
				new PackedField("", ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true),
				new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true),
				new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			},
			new GeometryXmlWriter.AdjustItem[8]{
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329620L),
				new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329616L, -27273042329620L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329621L),
				new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329617L, -27273042329622L),
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329622L),
				new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329617L, -27273042329622L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329616L, -27273042329620L)
			},
			null,
			new GeometryPath[1]{
				new GeometryPath(
					new ByteKind[6]
					{
						ByteKind.MoveTo,
						ByteKind.QuadBezierTo,
						ByteKind.QuadBezierTo,
						ByteKind.QuadBezierTo,
						ByteKind.QuadBezierTo,
						ByteKind.Close
					},
					new long[18]
					{
						-27273042329608L, -27273042329607L, -27273042329618L, -27273042329619L, -27273042329621L, -27273042329622L, -27273042329618L, -27273042329619L, -27273042329620L, -27273042329622L, -27273042329618L, -27273042329619L, 0L, -27273042329622L, -27273042329618L, -27273042329619L, -27273042329622L, -27273042329622L
					},
					0L, 0L, ByteFlag.Normal, true, true)
			},
			 new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329616L),  new GeometryXmlWriter.LinkItem(-27273042329615L, -27273042329617L));
    }
}
