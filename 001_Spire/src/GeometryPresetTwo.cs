/// <summary>
/// Builds a single-path shape definition for GeometryXmlWriter from one adjust value starting at
/// 25000, twelve PackedField formulas, four handle items, one connection item, one path and two
/// LinkItem values. All names come from b with byte 7, and no state outside the method is read, so
/// each call returns equal content in new objects.
/// </summary>
internal class GeometryPresetTwo
{
	public static GeometryXmlWriter CreateGeometryTwo()
	{
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[1]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), 25000L)
		};
		// The four ByteCode 3 entries share the first operand -27273042329616 and differ in their
		// other two operands. The final bool is true only for the last three entries, which follow
		// the ByteCode 0 pattern shared with the other presets.
		PackedField[] formulas = new PackedField[12]
		{
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)11, 0L, 27273042316901L, 50000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)0, -27273042329604L, -27273042329612L, 100000L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)1, -27273042329610L, 0L, -27273042329613L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)1, -27273042329611L, 0L, -27273042329613L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)1, -27273042329602L, 0L, -27273042329603L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)3, -27273042329616L, -27273042329608L, -27273042329613L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)3, -27273042329616L, -27273042329610L, -27273042329614L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)3, -27273042329616L, -27273042329613L, -27273042329609L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)3, -27273042329616L, -27273042329615L, -27273042329611L, false),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)0, -27273042329601L, 3L, 4L, true),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)0, -27273042329601L, 1L, 2L, true),
			new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", (byte)7), (ByteCode)0, -27273042329601L, 1L, 4L, true)
		};
		// The fourth handle item is the only one with 0 as its third value. The first and second
		// values of all four handles are identical to those in GeometryPresetOne; only the third
		// values differ.
		GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[4]
		{
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329621L),
			new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329622L),
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329623L),
			new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
		};
		// The connection sets (27273042316901, 0, 50000), which is the first formula's operands
		// with the first two swapped. It leaves the second triple as long.MaxValue.
		GeometryXmlWriter.CellItem[] connections = new GeometryXmlWriter.CellItem[1]
		{
			new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329609L)
		};
		GeometryPath[] paths = new GeometryPath[1];
		int pathIndex = 0;
		// The sequence is (ByteKind)1, eleven (ByteKind)2 and a closing (ByteKind)0. That gives
		// twelve commands before the 0, against 24 coordinate values below.
		ByteKind[] commands = new ByteKind[13]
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
			(ByteKind)0
		};
		// The list opens with (-27273042329608, -27273042329613) and ends with (-27273042329608,
		// -27273042329615). -27273042329613 is its most frequent value, appearing eight times.
		paths[pathIndex] = new GeometryPath(commands, new long[24]
		{
			-27273042329608L, -27273042329613L, -27273042329613L, -27273042329613L, -27273042329613L, -27273042329609L, -27273042329614L, -27273042329609L, -27273042329614L, -27273042329613L,
			-27273042329610L, -27273042329613L, -27273042329610L, -27273042329615L, -27273042329614L, -27273042329615L, -27273042329614L, -27273042329611L, -27273042329613L, -27273042329611L,
			-27273042329613L, -27273042329615L, -27273042329608L, -27273042329615L
		}, 0L, 0L, (ByteFlag)1, true, true);
		// Neither LinkItem pair appears in the path list. Both use values from -27273042329617 to
		// -27273042329620, which occur nowhere else in this method.
		return new GeometryXmlWriter(adjusts, formulas, handles, connections, paths, new GeometryXmlWriter.LinkItem(-27273042329617L, -27273042329619L), new GeometryXmlWriter.LinkItem(-27273042329618L, -27273042329620L));
	}
}
