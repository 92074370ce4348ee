/*
 * Builds a preset geometry whose closed twelve-vertex path is written entirely in shared negative
 * constants. It also has eleven PackedField entries, twelve adjust items and two link items, with
 * no adjust values and null for the cell items. The same constant pairs appear in several arrays:
 * every path vertex is also the first two members of one adjust item, and both link items reuse
 * vertex pairs. Changing a constant in one array leaves the matching copies elsewhere on the old
 * value.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    internal class PresetGeometryFactory7
    {
		public static GeometryXmlWriter CreateGeometryVariant7()
        {
			int seed=9;
			ShapeAdjust[] adjusts = new ShapeAdjust[0];
			// Eight entries use the numerators 2894, 7906, 13694 and 18706 over 21600, the same
			// four for each of two operands. The numerators pair up to 21600: 2894 + 18706 = 21600
			// and 7906 + 13694 = 21600. The last three entries are flagged true with 1/4, 1/2 and
			// 3/4.
			PackedField[] fields = new PackedField[] {
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 2894L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 7906L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 13694L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 18706L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 2894L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 7906L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 13694L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 18706L, 21600L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)};
			// The first four items end in 0. The other eight end in one of three constants: the
			// next two share one, the four after them share the next, and the last two share the
			// final one.
			GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[] {
				new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329616L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329617L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329618L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329619L, 0L),
				new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329611L, -27273042329620L),
				new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329611L, -27273042329620L),
				new GeometryXmlWriter.AdjustItem(-27273042329612L, -27273042329619L, -27273042329621L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329618L, -27273042329621L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329617L, -27273042329621L),
				new GeometryXmlWriter.AdjustItem(-27273042329612L, -27273042329616L, -27273042329621L),
				new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329609L, -27273042329622L),
				new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329609L, -27273042329622L)};
			// MoveTo and eleven LineTo read twelve pairs, and Close takes none. Width and height
			// are 0, as in CreateGeometryVariant1, 2 and 3.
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
					ByteKind.Close}, new long[] {
					-27273042329608L, -27273042329617L,
					-27273042329612L, -27273042329616L,
					-27273042329613L, -27273042329609L,
					-27273042329614L, -27273042329609L,
					-27273042329615L, -27273042329616L,
					-27273042329610L, -27273042329617L,
					-27273042329610L, -27273042329618L,
					-27273042329615L, -27273042329619L,
					-27273042329614L, -27273042329611L,
					-27273042329613L, -27273042329611L,
					-27273042329612L, -27273042329619L,
					-27273042329608L, -27273042329618L}, 0L, 0L, ByteFlag.Normal, true, true)};
			// Both link items reuse path vertices: (-27273042329612, -27273042329616) and
			// (-27273042329615, -27273042329619).
			return new GeometryXmlWriter(adjusts, fields, adjustItems, null, paths, new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329616L), new GeometryXmlWriter.LinkItem(-27273042329615L, -27273042329619L));
        }
    }
}
