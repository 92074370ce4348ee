/// <summary>
/// Builds a single-path shape definition for GeometryXmlWriter from four adjust values, thirty
/// PackedField formulas, four handle items, four connection items, one path and two LinkItem
/// values, passed to the constructor in that order. Every name comes from b with byte 14, and no
/// outside state is read, so repeated calls give equal content in fresh objects. Most of the file
/// is the path: 33 commands over 64 constant values. Many of those values are the same negative
/// constants that the formulas, handles and LinkItems use.
/// </summary>
internal class GeometryPresetOne
{
	/// <summary>
	/// This is static and takes no input. The arrays built here are new on every call, so one
	/// call's results share no arrays with another's.
	/// </summary>
	public static GeometryXmlWriter CreateGeometryOne()
	{
		// The first three adjust values start at 18515 and the fourth at 48123. All four names
		// come from the same b call used for the formulas below.
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[4]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), 18515L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), 18515L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), 18515L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), 48123L)
		};
		// The size 30 must match the initializer count for the code to compile. Entries 15 to 20
		// and 22 to 27 are ByteCode 1 pairs that share a first operand and move the zero from the
		// second slot to the third. For example, (-27273042329606, 0, -27273042329623) is followed
		// by (-27273042329606, -27273042329623, 0). Only the last three entries have the final
		// bool true, with ByteCode 0, first operand -27273042329601 and literal pairs (3, 4), (1,
		// 2) and (1, 4).
		PackedField[] formulas = new PackedField[30]
		{
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)11, 0L, 27273042316902L, 50000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329612L, 2L, 1L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)11, 0L, 27273042316901L, -27273042329613L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, 50000L, 0L, -27273042329612L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)11, 0L, 27273042316903L, -27273042329615L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329616L, 2L, 1L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, 100000L, 0L, -27273042329617L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)11, -27273042329614L, 27273042316904L, -27273042329618L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329604L, -27273042329612L, 100000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329604L, -27273042329614L, 200000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329604L, -27273042329616L, 100000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329602L, -27273042329619L, 200000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329603L, -27273042329619L, 200000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329610L, 0L, -27273042329622L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329606L, 0L, -27273042329623L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329606L, -27273042329623L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329606L, 0L, -27273042329620L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329606L, -27273042329620L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329606L, 0L, -27273042329621L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329606L, -27273042329621L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329611L, 0L, -27273042329622L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329607L, 0L, -27273042329624L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329607L, -27273042329624L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329607L, 0L, -27273042329620L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329607L, -27273042329620L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329607L, 0L, -27273042329621L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)1, -27273042329607L, -27273042329621L, 0L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329601L, 3L, 4L, true),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329601L, 1L, 2L, true),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)14), (ByteCode)0, -27273042329601L, 1L, 4L, true)
		};
		// The fourth handle item is the only one with 0 as its third value. Handles one and three
		// share the first value -27273042329606, and handles two and four share the second value
		// -27273042329607.
		GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[4]
		{
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329639L),
			new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329640L),
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329641L),
			new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
		};
		// The first two connection items set the first triple and leave the second as
		// long.MaxValue; the last two do the reverse. Each set triple repeats a ByteCode 11
		// formula's operands with the first two swapped. For the fourth item, formula eight's
		// (-27273042329614, 27273042316904, -27273042329618) becomes (27273042316904,
		// -27273042329614, -27273042329618).
		GeometryXmlWriter.CellItem[] connections = new GeometryXmlWriter.CellItem[4]
		{
			new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329630L, -27273042329622L),
			new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329628L, -27273042329609L),
			new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329615L, -27273042329610L, -27273042329622L),
			new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316904L, -27273042329614L, -27273042329618L, -27273042329608L, -27273042329633L)
		};
		// The array has one slot, filled at pathIndex 0 below.
		GeometryPath[] paths = new GeometryPath[1];
		int pathIndex = 0;
		// The sequence is (ByteKind)1, then 31 entries of (ByteKind)2, then (ByteKind)0. The
		// coordinate list below holds 64 values, exactly twice the 32 commands before the 0.
		// Adding or removing a command here breaks that ratio unless the list changes with it.
		ByteKind[] commands = new ByteKind[33]
		{
			(ByteKind)1,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)0
		};
		// The path is built with (ByteFlag)1 and both trailing bools true. Its list opens with the
		// pair (-27273042329608, -27273042329607), the same two values that form the second handle
		// item's first and second values.
		paths[pathIndex] = new GeometryPath(commands, new long[64]
		{
			-27273042329608L, -27273042329607L, -27273042329622L, -27273042329635L, -27273042329622L, -27273042329637L, -27273042329626L, -27273042329637L, -27273042329626L, -27273042329633L,
			-27273042329630L, -27273042329633L, -27273042329630L, -27273042329622L, -27273042329628L, -27273042329622L, -27273042329606L, -27273042329609L, -27273042329629L, -27273042329622L,
			-27273042329631L, -27273042329622L, -27273042329631L, -27273042329633L, -27273042329627L, -27273042329633L, -27273042329627L, -27273042329637L, -27273042329625L, -27273042329637L,
			-27273042329625L, -27273042329635L, -27273042329610L, -27273042329607L, -27273042329625L, -27273042329636L, -27273042329625L, -27273042329638L, -27273042329627L, -27273042329638L,
			-27273042329627L, -27273042329634L, -27273042329631L, -27273042329634L, -27273042329631L, -27273042329632L, -27273042329629L, -27273042329632L, -27273042329606L, -27273042329611L,
			-27273042329628L, -27273042329632L, -27273042329630L, -27273042329632L, -27273042329630L, -27273042329634L, -27273042329626L, -27273042329634L, -27273042329626L, -27273042329638L,
			-27273042329622L, -27273042329638L, -27273042329622L, -27273042329636L
		}, 0L, 0L, (ByteFlag)1, true, true);
		// Both LinkItem pairs also appear in the path list. (-27273042329626, -27273042329633) are
		// its 9th and 10th values, and (-27273042329627, -27273042329634) are its 41st and 42nd.
		return new GeometryXmlWriter(adjusts, formulas, handles, connections, paths, new GeometryXmlWriter.LinkItem(-27273042329626L, -27273042329633L), new GeometryXmlWriter.LinkItem(-27273042329627L, -27273042329634L));
	}
}
