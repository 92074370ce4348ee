/*
 * Builds a fixed geometry with two adjust defaults and returns it as a new GeometryXmlWriter.
 * Eighteen guides derive offsets from the adjusts and from each other. Six handles and two
 * connection items refer to those values, and one path draws two closed rectangles. The large
 * negative constants are the only link between these arrays and the final link pair, so each must
 * be matched wherever it recurs.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class PresetShapeBuilderC
{
	public static GeometryXmlWriter BuildPresetC()
	{
		ShapeAdjust[] adjusts = new ShapeAdjust[2];
		// The first default, 23520, is twice the second, 11760, and lies inside the 0..36745 range
		// pinned by guides[0]. The second adjust is pinned in guides[3] against an upper bound
		// that is itself a reference, not a literal.
		adjusts[0] = new ShapeAdjust(TextLineFormatCollection.b("", 5), 23520L);
		adjusts[1] = new ShapeAdjust(TextLineFormatCollection.b("", 5), 11760L);
		PackedField[] guides = new PackedField[18];
		guides[0] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.Pin, 0L, 27273042316901L, 36745L, false);
		// guides[1] multiplies by 2 and divides by 1, a plain doubling. guides[2] starts from the
		// literal 100000.
		guides[1] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.MultiplyDivide, -27273042329612L, 2L, 1L, false);
		guides[2] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.AddSubtract, 100000L, 0L, -27273042329613L, false);
		guides[3] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.Pin, 0L, 27273042316902L, -27273042329614L, false);
		guides[4] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false);
		guides[5] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.MultiplyDivide, -27273042329603L, -27273042329615L, 200000L, false);
		// 73490 is exactly twice the 36745 limit used in guides[0] and connections[0].
		guides[6] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.MultiplyDivide, -27273042329602L, 73490L, 200000L, false);
		guides[7] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329617L, false);
		guides[8] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.AddSubtract, -27273042329607L, -27273042329617L, 0L, false);
		guides[9] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.AddSubtract, -27273042329619L, 0L, -27273042329616L, false);
		guides[10] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.AddSubtract, -27273042329620L, -27273042329616L, 0L, false);
		guides[11] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329618L, false);
		guides[12] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.AddSubtract, -27273042329606L, -27273042329618L, 0L, false);
		// Guides 13 and 14 each add two references and divide by 2.
		guides[13] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.AddDivide, -27273042329621L, -27273042329619L, 2L, false);
		guides[14] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.AddDivide, -27273042329620L, -27273042329622L, 2L, false);
		guides[15] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		guides[16] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		guides[17] = new PackedField(TextLineFormatCollection.b("", 5), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[6];
		// Handles 0 and 1 share their first value, as do handles 3 and 4, and those two values are
		// the rectangles' x references. Handles 2 and 5 share a different first value. Handles 0
		// and 1 pass 0 as their third value.
		handles[0] = new GeometryXmlWriter.AdjustItem(-27273042329624L, -27273042329625L, 0L);
		handles[1] = new GeometryXmlWriter.AdjustItem(-27273042329624L, -27273042329626L, 0L);
		handles[2] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329622L, -27273042329627L);
		handles[3] = new GeometryXmlWriter.AdjustItem(-27273042329623L, -27273042329625L, -27273042329628L);
		handles[4] = new GeometryXmlWriter.AdjustItem(-27273042329623L, -27273042329626L, -27273042329628L);
		handles[5] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329621L, -27273042329629L);
		GeometryXmlWriter.CellItem[] connections = new GeometryXmlWriter.CellItem[2];
		// Both items use the second range triple. connections[1] repeats guides[3], including its
		// reference upper bound, so that reference must stay identical in both places.
		connections[0] = new GeometryXmlWriter.CellItem(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, 36745L, -27273042329608L, -27273042329621L);
		connections[1] = new GeometryXmlWriter.CellItem(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316902L, 0L, -27273042329614L, -27273042329610L, -27273042329619L);
		GeometryPath[] paths = new GeometryPath[1];
		// Two closed four-point subpaths, each using only two x and two y references, form two
		// axis-aligned rectangles with the same left and right edges. Two subpaths of four points
		// at two values each give 16 entries.
		paths[0] = new GeometryPath(new ByteKind[]
		{
			ByteKind.MoveTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.Close,
			ByteKind.MoveTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.Close
		}, new long[]
		{
			-27273042329623L,
			-27273042329621L,
			-27273042329624L,
			-27273042329621L,
			-27273042329624L,
			-27273042329619L,
			-27273042329623L,
			-27273042329619L,
			-27273042329623L,
			-27273042329620L,
			-27273042329624L,
			-27273042329620L,
			-27273042329624L,
			-27273042329622L,
			-27273042329623L,
			-27273042329622L
		}, 0L, 0L, ByteFlag.Normal, true, true);
		// The links are opposite corners: the first point of the first rectangle and the third
		// point of the second, so together they span both rectangles.
		return new GeometryXmlWriter(adjusts, guides, handles, connections, paths, new GeometryXmlWriter.LinkItem(-27273042329623L, -27273042329621L), new GeometryXmlWriter.LinkItem(-27273042329624L, -27273042329622L));
	}
}
