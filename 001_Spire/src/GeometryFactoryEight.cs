/// <summary>
/// Builds one fixed geometry and returns it wrapped in a new GeometryXmlWriter. The method takes no
/// input and reads no state, so every call yields a writer over the same constant tables. It fills
/// five arrays and passes them to the writer's constructor in a set order: named values, fields,
/// triples, cells and paths, followed by two pairs. Many operands are large negative constants that
/// recur across the tables, so one constant can appear in a field, a path and a pair at once.
/// </summary>
internal class GeometryFactoryEight
{
	/// <summary>
	/// Each call creates its arrays afresh, so two calls never hand out the same array instances.
	/// </summary>
	public static GeometryXmlWriter BuildGeometry()
	{
		// Four named starting values, two of them negative.
		Spire.Presentation.ShapeAdjust[] avLst = new Spire.Presentation.ShapeAdjust[4] {new Spire.Presentation.ShapeAdjust("adj1",18750L), new Spire.Presentation.ShapeAdjust("adj2",-8333L), new Spire.Presentation.ShapeAdjust("adj3",112500L), new Spire.Presentation.ShapeAdjust("adj4",-38333L)};

		// The four leading fields use MultiplyDivide with 100000 as third operand and a false
		// flag. The last three share the name _1 and carry the literals 1/4, 1/2 and 3/4 with a
		// true flag, so all false entries come before all true ones.
		PackedField[] gdLst = new PackedField[7] {new PackedField("a1",ByteCode.MultiplyDivide, -27273042329603L, 27273042316901L, 100000L, false), new PackedField("a2",ByteCode.MultiplyDivide, -27273042329602L, 27273042316902L, 100000L, false), new PackedField("a3",ByteCode.MultiplyDivide, -27273042329603L, 27273042316903L, 100000L, false), new PackedField("a4",ByteCode.MultiplyDivide, -27273042329602L, 27273042316904L, 100000L, false), new PackedField("_1",ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true), new PackedField("_1",ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true), new PackedField("_1",ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)};

		// The first triple ends in 0, while the other three end in distinct constants.
		GeometryXmlWriter.AdjustItem[] pathLst = new GeometryXmlWriter.AdjustItem[] {new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329616L), new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329617L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329618L)};

		// Each cell holds two -2147483647 to 2147483647 ranges, followed by two more constants.
		GeometryXmlWriter.CellItem[] guideLst = new GeometryXmlWriter.CellItem[] {new GeometryXmlWriter.CellItem(false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L), new GeometryXmlWriter.CellItem(false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L)};

		// The values are read in pairs. The first path has four pairs, one for the MoveTo and one
		// for each of its three LineTo commands before Close. Each of the two later paths has two
		// pairs. Only the first path uses ByteFlag.Normal.
		GeometryPath[] rect = new GeometryPath[]{new GeometryPath(new ByteKind[5] {ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close}, new long[] {-27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L}, 0L, 0L, ByteFlag.Normal, true, false), new GeometryPath(new ByteKind[2] {ByteKind.MoveTo, ByteKind.LineTo}, new long[] {-27273042329613L, -27273042329609L, -27273042329613L, -27273042329611L}, 0L, 0L, ByteFlag.None, true, false), new GeometryPath(new ByteKind[2] {ByteKind.MoveTo, ByteKind.LineTo}, new long[] {-27273042329613L, -27273042329612L, -27273042329615L, -27273042329614L}, 0L, 0L, ByteFlag.None, true, false)};

		// The two pairs passed last repeat constants that also appear among the first path's
		// values.
		return new GeometryXmlWriter(avLst, gdLst, pathLst, guideLst, rect, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
	}

}
