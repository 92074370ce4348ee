/*
 * Builds one fixed geometry and returns it as a new GeometryXmlWriter: one adjust default, fifteen
 * guide formulas, four handles, one connection item, one closed eight-point path and two link
 * pairs. Nothing names these pieces to each other except the large negative constants, which recur
 * across guides, handles, path coordinates and links. Editing one occurrence therefore means
 * matching it wherever it recurs. Each call allocates fresh arrays and keeps no state.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class PresetShapeBuilderA
{
	public static GeometryXmlWriter BuildPresetA()
	{
		ShapeAdjust[] adjusts = new ShapeAdjust[1];
		// The default 12500 sits inside the 0..50000 range that both guides[0] and connections[0]
		// carry. Keep all three values in step when the range changes.
		adjusts[0] = new ShapeAdjust(TextLineFormatCollection.b("", 4), 12500L);
		PackedField[] guides = new PackedField[15];
		guides[0] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.Pin, 0L, 27273042316901L, 50000L, false);
		guides[1] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.MultiplyDivide, -27273042329622L, -27273042329612L, 50000L, false);
		guides[2] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.MultiplyDivide, -27273042329623L, -27273042329612L, 50000L, false);
		guides[3] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.Cosine, -27273042329613L, 2700000L, 0L, false);
		guides[4] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.Sine, -27273042329614L, 2700000L, 0L, false);
		// Guides 5 and 6 use the same operands with the second and third arguments swapped, giving
		// a mirrored pair. Guides 7 and 8 repeat the pattern with another reference.
		guides[5] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329615L, false);
		guides[6] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.AddSubtract, -27273042329606L, -27273042329615L, 0L, false);
		guides[7] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329616L, false);
		guides[8] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.AddSubtract, -27273042329607L, -27273042329616L, 0L, false);
		guides[9] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329614L, false);
		// The trailing guides are the only ones flagged true. Each takes a fixed fraction (1/2,
		// 1/2, 3/4, 1/2, 1/4) of a shared reference rather than a shape-specific operand.
		guides[10] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true);
		guides[11] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true);
		guides[12] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		guides[13] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		guides[14] = new PackedField(TextLineFormatCollection.b("", 4), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		// The first two values of each handle match one of the path's odd points: handle 0 is
		// point 3, handle 1 is point 1, handle 2 is point 7 and handle 3 is point 5. Only
		// handles[3] has 0 in its third slot.
		GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[4];
		handles[0] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329624L);
		handles[1] = new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329625L);
		handles[2] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329626L);
		handles[3] = new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L);
		GeometryXmlWriter.CellItem[] connections = new GeometryXmlWriter.CellItem[1];
		connections[0] = new GeometryXmlWriter.CellItem(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329621L);
		GeometryPath[] paths = new GeometryPath[1];
		// One MoveTo and seven LineTo at two values each need sixteen values, the length below.
		// The even points use only two x and two y references, so they are the corners of an
		// axis-aligned rectangle, and the outline alternates between those corners and the handle
		// points.
		paths[0] = new GeometryPath(new ByteKind[]
		{
			ByteKind.MoveTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.Close
		}, new long[]
		{
			-27273042329608L,
			-27273042329607L,
			-27273042329617L,
			-27273042329619L,
			-27273042329606L,
			-27273042329609L,
			-27273042329618L,
			-27273042329619L,
			-27273042329610L,
			-27273042329607L,
			-27273042329618L,
			-27273042329620L,
			-27273042329606L,
			-27273042329611L,
			-27273042329617L,
			-27273042329620L
		}, 0L, 0L, ByteFlag.Normal, true, true);
		// The two links are opposite corners of that rectangle, path points 2 and 6.
		return new GeometryXmlWriter(adjusts, guides, handles, connections, paths, new GeometryXmlWriter.LinkItem(-27273042329617L, -27273042329619L), new GeometryXmlWriter.LinkItem(-27273042329618L, -27273042329620L));
	}
}
