/*
 * Builds a preset geometry from a four-point closed path on a 5 by 5 grid, nine PackedField
 * entries, six adjust items and two link items, with no adjust values and null for the cell items.
 * Each call builds a new writer from these literal arrays.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    internal class PresetGeometryFactory6
    {
		public static GeometryXmlWriter CreateGeometryVariant6()
        {
			int seed=13;
			ShapeAdjust[] adjusts = new ShapeAdjust[0];
			// Six entries pair one operand with a fraction: 2/5, 3/5, 4/5 and 9/10 unflagged, and
			// 1/10 and 1/5 flagged true. The fractions 1/5 and 4/5 match the x values 1 and 4 on
			// the 5-wide path. The other three flagged entries use a different operand with 3/4,
			// 1/2 and 1/4.
			PackedField[] fields = new PackedField[] {
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 2L, 5L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 3L, 5L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 4L, 5L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 9L, 10L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 1L, 10L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329602L, 1L, 5L, true)};
			// The first two items share their third constant, and so do the fourth and fifth. The
			// last item ends with 0.
			GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[] {
				new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329609L, -27273042329616L),
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329616L),
				new GeometryXmlWriter.AdjustItem(-27273042329617L, -27273042329607L, -27273042329618L),
				new GeometryXmlWriter.AdjustItem(-27273042329612L, -27273042329611L, -27273042329619L),
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329619L),
				new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329607L, 0L)};
			// The vertices are (0,5), (1,0), (5,0) and (4,5), then Close. MoveTo and three LineTo
			// use four pairs, and width and height are both 5.
			GeometryPath[] paths = new GeometryPath[] {
				new GeometryPath(new ByteKind[] {
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.Close}, new long[] {
					0L, 5L,
					1L, 0L,
					5L, 0L,
					4L, 5L}, 5L, 5L, ByteFlag.Normal, true, true)};
			return new GeometryXmlWriter(adjusts, fields, adjustItems, null, paths, new GeometryXmlWriter.LinkItem(-27273042329620L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329611L));
        }
    }
}
