/// <summary>
/// Builds one fixed shape definition and passes it to the GeometryXmlWriter constructor in this
/// order: two adjust values, eighteen PackedField formulas, three handle items, two connection
/// items, two paths and two LinkItem values. The method reads nothing from outside, so every call
/// yields the same content in newly created arrays and objects. The same large negative constants
/// recur across the formulas, handles, connections, paths and LinkItems. Searching for one value
/// shows every place that uses it.
/// </summary>
internal class GeometryPresetFour
{
	/// <summary>
	/// This is a static method with no parameters, so callers need no instance. Each call allocates
	/// every array again, so one call's results share no arrays with another's.
	/// </summary>
	public static GeometryXmlWriter CreateGeometryFour()
	{
		// Both adjust entries take their name from the same b call with byte 12, the byte used for
		// every name in this method. They differ only in their starting values, 8333 and 50000.
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[2]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), 8333L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), 50000L)
		};
		// The declared size must equal the number of initializers or the code does not compile, so
		// adding or removing a formula means changing the 18 too. The final bool is false for the
		// first fourteen entries and true for the last four. Those four all use ByteCode 0 with
		// small literal pairs such as (1, 2) and (3, 4).
		PackedField[] formulas = new PackedField[18]
		{
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)11, 0L, 27273042316902L, 100000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)1, 100000L, 0L, -27273042329612L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)9, -27273042329613L, -27273042329612L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)0, -27273042329614L, 1L, 2L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)0, -27273042329615L, -27273042329603L, -27273042329604L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)11, 0L, 27273042316901L, -27273042329616L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)0, -27273042329604L, -27273042329617L, 100000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)0, -27273042329603L, -27273042329612L, 100000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)1, -27273042329619L, -27273042329618L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)7, -27273042329626L, 2700000L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)13, -27273042329618L, 2700000L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)1, -27273042329610L, 0L, -27273042329621L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)1, -27273042329618L, 0L, -27273042329622L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)1, -27273042329611L, -27273042329622L, -27273042329618L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)0, -27273042329602L, 1L, 2L, true),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)0, -27273042329601L, 1L, 4L, true),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)0, -27273042329601L, 1L, 2L, true),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)12), (ByteCode)0, -27273042329601L, 3L, 4L, true)
		};
		// The first and third handle items share the first value -27273042329610. That value also
		// opens both coordinate lists and is the first value of the second LinkItem.
		GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[3]
		{
			new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329609L, -27273042329627L),
			new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329619L, -27273042329628L),
			new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329611L, -27273042329629L)
		};
		// In both connection items the first three numeric slots are long.MaxValue and the next
		// three are set. Each set triple repeats a formula's operands with its first two swapped:
		// (27273042316901, 0, -27273042329616) matches the sixth formula and (27273042316902, 0,
		// 100000) matches the first.
		GeometryXmlWriter.CellItem[] connections = new GeometryXmlWriter.CellItem[2]
		{
			new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329616L, -27273042329606L, -27273042329618L),
			new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, 100000L, -27273042329608L, -27273042329619L)
		};
		// The array is created empty. Slots 0 and 1 are assigned below through pathIndex and
		// secondIndex.
		GeometryPath[] paths = new GeometryPath[2];
		int pathIndex = 0;
		// There are eight commands, starting with (ByteKind)1 and ending with (ByteKind)0. The
		// second path uses the same first seven without that final 0.
		ByteKind[] commands = new ByteKind[8]
		{
			(ByteKind)1,
			(ByteKind)3,
			(ByteKind)2,
			(ByteKind)3,
			(ByteKind)3,
			(ByteKind)2,
			(ByteKind)3,
			(ByteKind)0
		};
		// The list holds 22 values, mostly shared negative constants plus the literals 0 and
		// -5400000. This path is built with (ByteFlag)1 and both trailing bools false.
		paths[pathIndex] = new GeometryPath(commands, new long[22]
		{
			-27273042329610L, -27273042329611L, -27273042329626L, -27273042329618L, -27273042329627L, -27273042329627L, -27273042329606L, -27273042329620L, -27273042329626L, -27273042329618L,
			0L, -5400000L, -27273042329626L, -27273042329618L, -27273042329627L, -5400000L, -27273042329606L, -27273042329618L, -27273042329626L, -27273042329618L,
			-27273042329628L, -27273042329627L
		}, 0L, 0L, (ByteFlag)1, false, false);
		int secondIndex = 1;
		ByteKind[] secondCommands = new ByteKind[7]
		{
			(ByteKind)1,
			(ByteKind)3,
			(ByteKind)2,
			(ByteKind)3,
			(ByteKind)3,
			(ByteKind)2,
			(ByteKind)3
		};
		// This list is a separate array but matches the first path's list element for element, so
		// any coordinate edit has to be made in both. Only the command array, (ByteFlag)0 and the
		// two true flags set this path apart from the first.
		paths[secondIndex] = new GeometryPath(secondCommands, new long[22]
		{
			-27273042329610L, -27273042329611L, -27273042329626L, -27273042329618L, -27273042329627L, -27273042329627L, -27273042329606L, -27273042329620L, -27273042329626L, -27273042329618L,
			0L, -5400000L, -27273042329626L, -27273042329618L, -27273042329627L, -5400000L, -27273042329606L, -27273042329618L, -27273042329626L, -27273042329618L,
			-27273042329628L, -27273042329627L
		}, 0L, 0L, (ByteFlag)0, true, true);
		// The two LinkItems come last. The second reuses -27273042329610, the value at the head of
		// both coordinate lists.
		return new GeometryXmlWriter(adjusts, formulas, handles, connections, paths, new GeometryXmlWriter.LinkItem(-27273042329623L, -27273042329624L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329625L));
	}
}
