/*
 * Builds a fixed geometry with two adjust defaults and returns it as a new GeometryXmlWriter.
 * Twenty-six guides derive values from the adjusts and from one another. Three paths draw with
 * those values: a main closed outline, a two-subpath path carrying the DarkenLess flag, and a
 * third that restarts at the outline's first point and ends with four separate open strokes. The
 * large negative constants are the only link between guides, handles, connection items, path
 * coordinates and the two final link pairs, so an edit to one must be matched wherever it recurs.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class PresetShapeBuilderB
{
	public static GeometryXmlWriter BuildPresetB()
	{
		ShapeAdjust[] adjusts = new ShapeAdjust[2];
		// The defaults 16667 and 50000 fall inside the ranges pinned by guides[0] (0..33333) and
		// guides[1] (25000..75000). The connection items repeat those same bounds, so a range
		// change has to touch both places.
		adjusts[0] = new ShapeAdjust(TextLineFormatCollection.b("", 13), 16667L);
		adjusts[1] = new ShapeAdjust(TextLineFormatCollection.b("", 13), 50000L);
		PackedField[] guides = new PackedField[26];
		guides[0] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.Pin, 0L, 27273042316901L, 33333L, false);
		guides[1] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.Pin, 25000L, 27273042316902L, 75000L, false);
		guides[2] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329633L, false);
		guides[3] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false);
		// Guides 4 and 5 share operands with the last two arguments swapped, giving a mirrored add
		// and subtract. Guides 6 to 11 follow the same add-in-one, subtract-in-the-other pattern
		// in pairs.
		guides[4] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329615L, false);
		guides[5] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329606L, -27273042329615L, 0L, false);
		guides[6] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329616L, -27273042329634L, 0L, false);
		guides[7] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329617L, 0L, -27273042329634L, false);
		guides[8] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329616L, -27273042329633L, 0L, false);
		guides[9] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329617L, 0L, -27273042329633L, false);
		guides[10] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329620L, 0L, -27273042329634L, false);
		guides[11] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329621L, -27273042329634L, 0L, false);
		// Guides 12, 14 and 18 take identical operands and differ only in the divisor: 200000,
		// 100000 and 400000.
		guides[12] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 200000L, false);
		guides[13] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329624L, false);
		guides[14] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false);
		guides[15] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329626L, false);
		guides[16] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329609L, -27273042329626L, 0L, false);
		// This is the only AddDivide here. It combines two references and divides by 2.
		guides[17] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddDivide, -27273042329628L, -27273042329611L, 2L, false);
		guides[18] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 400000L, false);
		guides[19] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329630L, false);
		guides[20] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.AddSubtract, -27273042329625L, 0L, -27273042329630L, false);
		// The trailing guides flagged true take fixed fractions of shared references: 1/8 and 1/32
		// of one, then 3/4, 1/2 and 1/4 of another.
		guides[21] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.MultiplyDivide, -27273042329602L, 1L, 8L, true);
		guides[22] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.MultiplyDivide, -27273042329602L, 1L, 32L, true);
		guides[23] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		guides[24] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		guides[25] = new PackedField(TextLineFormatCollection.b("", 13), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		// Handles 1 and 3 share their second value, and both of their coordinate pairs are also
		// points of paths[0]. Handles 0 and 2 share their first value, and only handles[3] has 0
		// in its third slot.
		GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[4];
		handles[0] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329635L);
		handles[1] = new GeometryXmlWriter.AdjustItem(-27273042329633L, -27273042329629L, -27273042329636L);
		handles[2] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329627L, -27273042329637L);
		handles[3] = new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329629L, 0L);
		GeometryXmlWriter.CellItem[] connections = new GeometryXmlWriter.CellItem[2];
		// Each connection item fills one triple of range slots with long.MaxValue and the other
		// with the bounds of a Pin guide. connections[0] uses the second triple (guides[0]),
		// connections[1] the first (guides[1]). The last two values here equal the first two of
		// handles[2].
		connections[0] = new GeometryXmlWriter.CellItem(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, 33333L, -27273042329606L, -27273042329627L);
		connections[1] = new GeometryXmlWriter.CellItem(false, 27273042316902L, 25000L, 75000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329616L, -27273042329611L);
		GeometryPath[] paths = new GeometryPath[3];
		// One MoveTo and thirteen LineTo at two values each, plus six ArcTo at four each, give 28
		// + 24 = 52 entries, exactly the length below. Keep both arrays in step when adding or
		// removing a command.
		paths[0] = new GeometryPath(new ByteKind[]
		{
			ByteKind.MoveTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.Close
		}, new long[]
		{
			-27273042329608L,
			-27273042329611L,
			-27273042329622L,
			-27273042329611L,
			-27273042329634L,
			-27273042329630L,
			-27273042329637L,
			-10800000L,
			-27273042329618L,
			-27273042329625L,
			-27273042329634L,
			-27273042329630L,
			-27273042329637L,
			-27273042329636L,
			-27273042329619L,
			-27273042329627L,
			-27273042329634L,
			-27273042329630L,
			-27273042329635L,
			-27273042329636L,
			-27273042329623L,
			-27273042329625L,
			-27273042329634L,
			-27273042329630L,
			-27273042329635L,
			-10800000L,
			-27273042329610L,
			-27273042329611L,
			-27273042329614L,
			-27273042329629L,
			-27273042329610L,
			-27273042329628L,
			-27273042329617L,
			-27273042329628L,
			-27273042329617L,
			-27273042329630L,
			-27273042329634L,
			-27273042329630L,
			0L,
			-5400000L,
			-27273042329618L,
			-27273042329609L,
			-27273042329634L,
			-27273042329630L,
			-27273042329635L,
			-5400000L,
			-27273042329616L,
			-27273042329628L,
			-27273042329608L,
			-27273042329628L,
			-27273042329633L,
			-27273042329629L
		}, 0L, 0L, ByteFlag.Normal, false, false);
		// Two closed subpaths, each made of MoveTo, ArcTo, LineTo, ArcTo and LineTo. Two MoveTo
		// and four LineTo at two values each plus four ArcTo at four give 12 + 16 = 28 values.
		// Only this path carries DarkenLess.
		paths[1] = new GeometryPath(new ByteKind[]
		{
			ByteKind.MoveTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.Close,
			ByteKind.MoveTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.Close
		}, new long[]
		{
			-27273042329620L,
			-27273042329631L,
			-27273042329634L,
			-27273042329630L,
			0L,
			-5400000L,
			-27273042329618L,
			-27273042329625L,
			-27273042329634L,
			-27273042329630L,
			-27273042329637L,
			-27273042329636L,
			-27273042329620L,
			-27273042329627L,
			-27273042329621L,
			-27273042329631L,
			-27273042329634L,
			-27273042329630L,
			-27273042329636L,
			-27273042329637L,
			-27273042329619L,
			-27273042329625L,
			-27273042329634L,
			-27273042329630L,
			-27273042329637L,
			-10800000L,
			-27273042329621L,
			-27273042329627L
		}, 0L, 0L, ByteFlag.DarkenLess, false, false);
		// The first 22 commands start at the same point as paths[0] and close an outline. The four
		// MoveTo/LineTo pairs that follow are open segments with no Close. Five MoveTo and
		// eighteen LineTo at two values plus six ArcTo at four give 46 + 24 = 70 entries. This is
		// the only path here passing ByteFlag.None and true as its first bool.
		paths[2] = new GeometryPath(new ByteKind[]
		{
			ByteKind.MoveTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.LineTo,
			ByteKind.ArcTo,
			ByteKind.Close,
			ByteKind.MoveTo,
			ByteKind.LineTo,
			ByteKind.MoveTo,
			ByteKind.LineTo,
			ByteKind.MoveTo,
			ByteKind.LineTo,
			ByteKind.MoveTo,
			ByteKind.LineTo
		}, new long[]
		{
			-27273042329608L,
			-27273042329611L,
			-27273042329633L,
			-27273042329629L,
			-27273042329608L,
			-27273042329628L,
			-27273042329616L,
			-27273042329628L,
			-27273042329616L,
			-27273042329630L,
			-27273042329634L,
			-27273042329630L,
			-27273042329636L,
			-27273042329637L,
			-27273042329619L,
			-27273042329609L,
			-27273042329634L,
			-27273042329630L,
			-27273042329635L,
			-27273042329637L,
			-27273042329617L,
			-27273042329628L,
			-27273042329617L,
			-27273042329628L,
			-27273042329610L,
			-27273042329628L,
			-27273042329614L,
			-27273042329629L,
			-27273042329610L,
			-27273042329611L,
			-27273042329623L,
			-27273042329611L,
			-27273042329634L,
			-27273042329630L,
			-27273042329637L,
			-27273042329636L,
			-27273042329619L,
			-27273042329625L,
			-27273042329634L,
			-27273042329630L,
			-27273042329637L,
			-10800000L,
			-27273042329618L,
			-27273042329627L,
			-27273042329634L,
			-27273042329630L,
			-27273042329635L,
			-10800000L,
			-27273042329622L,
			-27273042329625L,
			-27273042329634L,
			-27273042329630L,
			-27273042329635L,
			-27273042329636L,
			-27273042329620L,
			-27273042329627L,
			-27273042329620L,
			-27273042329631L,
			-27273042329621L,
			-27273042329631L,
			-27273042329621L,
			-27273042329627L,
			-27273042329616L,
			-27273042329632L,
			-27273042329616L,
			-27273042329628L,
			-27273042329617L,
			-27273042329628L,
			-27273042329617L,
			-27273042329632L
		}, 0L, 0L, ByteFlag.None, true, false);
		// The links' x references also position the last two open strokes of paths[2], and the
		// second link's y reference is the one shared by connections[0] and handles[2].
		return new GeometryXmlWriter(adjusts, guides, handles, connections, paths, new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329617L, -27273042329627L));
	}
}
