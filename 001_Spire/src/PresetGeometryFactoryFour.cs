/// <summary>
/// Supplies one fixed geometry definition: Create passes constant tables straight into the
/// GeometryXmlWriter constructor and returns the result. The tables are an empty adjust array,
/// seven PackedField entries built from ByteCode operations, twelve adjust items, a null in the
/// slot the other factories use for cell items, four paths and two link items. The class keeps no
/// state and needs no call order, because everything that varies lives in the literal constants.
/// </summary>
internal class PresetGeometryFactoryFour
{
    /// <summary>
    /// Static and parameterless, so the geometry it describes is identical on every call; each call
    /// allocates fresh arrays and a fresh writer instead of handing back a shared instance.
    /// </summary>
    public static GeometryXmlWriter Create()
    {
        // Only the last three PackedField entries pass true as their final argument, and the last
        // four of the twelve adjust items pass 0 as their third. Each path is a MoveTo, two LineTo
        // steps and a Close over six values, which fits three coordinate pairs. All four paths use
        // ByteFlag.Normal and true for both trailing flags.
        return new GeometryXmlWriter(
		new Spire.Presentation.ShapeAdjust[0],
			new PackedField[7]{
				new PackedField("", ByteCode.Modulo, -27273042329602L, -27273042329603L, 0L, false),
				new PackedField("", ByteCode.MultiplyDivide, 1L, -27273042329612L, 20L, false),
				new PackedField("", ByteCode.AddSubtract, 0L, -27273042329611L, -27273042329613L, false),
				new PackedField("", ByteCode.AddSubtract, 0L, -27273042329610L, -27273042329613L, false),
				new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			},
			new GeometryXmlWriter.AdjustItem[12]{
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329609L, -27273042329616L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329613L, -27273042329616L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329614L, -27273042329616L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329611L, -27273042329616L),
				new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329609L, -27273042329617L),
				new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329609L, -27273042329617L),
				new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329611L, -27273042329618L),
				new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329611L, -27273042329618L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329609L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329613L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329614L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329611L, 0L)
			},
			null,
			new GeometryPath[4]{
				new GeometryPath(
					new ByteKind[4]
					{
						ByteKind.MoveTo,
						ByteKind.LineTo,
						ByteKind.LineTo,
						ByteKind.Close
					},
					new long[6]
					{
						 -27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329608L, -27273042329613L
					},
					0L, 0L, ByteFlag.Normal, true, true),new GeometryPath(
					new ByteKind[4]
					{
						ByteKind.MoveTo,
						ByteKind.LineTo,
						ByteKind.LineTo,
						ByteKind.Close
					},
					new long[6]
					{
						-27273042329608L, -27273042329614L, -27273042329613L, -27273042329611L, -27273042329608L, -27273042329611L
					},
					0L, 0L, ByteFlag.Normal, true, true),new GeometryPath(
					new ByteKind[4]
					{
						ByteKind.MoveTo,
						ByteKind.LineTo,
						ByteKind.LineTo,
						ByteKind.Close
					},
					new long[6]
					{
						-27273042329615L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329613L
					},
					0L, 0L, ByteFlag.Normal, true, true),new GeometryPath(
					new ByteKind[4]
					{
						ByteKind.MoveTo,
						ByteKind.LineTo,
						ByteKind.LineTo,
						ByteKind.Close
					},
					new long[6]
					{
						-27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L, -27273042329615L, -27273042329611L
					},
					0L, 0L, ByteFlag.Normal, true, true)
			},
			 new GeometryXmlWriter.LinkItem(-27273042329613L, -27273042329613L),  new GeometryXmlWriter.LinkItem(-27273042329615L, -27273042329614L));
    }
}
