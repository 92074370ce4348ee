/*
 * Builds a preset geometry whose single closed path is given as literal coordinates on a 21600 by
 * 21600 grid, not as the shared negative constants. Eleven PackedField entries pair a shared
 * operand with a numerator over 21600 taken from those coordinates. Three more entries, flagged
 * true, use 1/4, 1/2 and 3/4. Four adjust items and two link items use further negative constants.
 * Null is passed for the cell items, and every call returns a new writer with the same contents.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    internal class PresetGeometryFactory4
    {
		public static GeometryXmlWriter CreateGeometryVariant4()
        {
			int seed=19;
			ShapeAdjust[] adjusts = new ShapeAdjust[0];
			// Each numerator matches a path coordinate. The first four, 9722, 5372, 11612 and
			// 14640, are all x values and share one operand. The seven y values that follow, 1887,
			// 6382, 12877, 19712, 18842, 15935 and 6645, share another operand. For example, 9722
			// and 1887 together form the final vertex (9722, 1887).
			PackedField[] fields = new PackedField[] {
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 9722L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 5372L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 11612L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 14640L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 1887L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 6382L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 12877L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 19712L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 18842L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 15935L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 6645L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)};
			GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[] {
				new GeometryXmlWriter.AdjustItem(-27273042329612L, -27273042329616L, -27273042329623L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329618L, -27273042329624L),
				new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329620L, -27273042329625L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329622L, 0L)};
			// MoveTo and 27 LineTo read 28 coordinate pairs, and Close takes none. Every value
			// lies between 0 and 21600, and 21600 is passed as both width and height. The edge is
			// reached at x = 21600 in (21600, 6645) and at y = 21600 in (4917, 21600).
			GeometryPath[] paths = new GeometryPath[] {
				new GeometryPath(new ByteKind[] {
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.Close}, new long[] {
					11462L, 4342L,
					14790L, 0L,
					14525L, 5777L,
					18007L, 3172L,
					16380L, 6532L,
					21600L, 6645L,
					16985L, 9402L,
					18270L, 11290L,
					16380L, 12310L,
					18877L, 15632L,
					14640L, 14350L,
					14942L, 17370L,
					12180L, 15935L,
					11612L, 18842L,
					9872L, 17370L,
					8700L, 19712L,
					7527L, 18125L,
					4917L, 21600L,
					4805L, 18240L,
					1285L, 17825L,
					3330L, 15370L,
					0L, 12877L,
					3935L, 11592L,
					1172L, 8270L,
					5372L, 7817L,
					4502L, 3625L,
					8550L, 6382L,
					9722L, 1887L}, 21600L, 21600L, ByteFlag.Normal, true, true)};
			// Null is passed for the cell items here, while both link items are given.
			return new GeometryXmlWriter(adjusts, fields, adjustItems, null, paths, new GeometryXmlWriter.LinkItem(-27273042329613L, -27273042329617L), new GeometryXmlWriter.LinkItem(-27273042329615L, -27273042329621L));
        }
    }
}
