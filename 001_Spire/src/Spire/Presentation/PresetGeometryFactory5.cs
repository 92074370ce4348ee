/*
 * Builds a preset geometry from a five-point closed path on a 10 by 10 grid, four PackedField
 * entries, four adjust items and two link items, with no adjust values and null for the cell
 * items.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    internal class PresetGeometryFactory5
    {
		public static GeometryXmlWriter CreateGeometryVariant5()
        {
			int seed=14;
			ShapeAdjust[] adjusts = new ShapeAdjust[0];
			// The first entry pairs an operand with 4 and 5, which lines up with the y value 8 out
			// of 10 used by the vertices (10, 8) and (0, 8). The other three are flagged true with
			// 3/4, 1/2 and 1/4.
			PackedField[] fields = new PackedField[] {
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329603L, 4L, 5L, false),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)};
			GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[] {
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329613L),
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329614L),
				new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329615L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)};
			// The vertices in order are (0,0), (10,0), (10,8), (5,10) and (0,8), followed by
			// Close, and both width and height are 10.
			GeometryPath[] paths = new GeometryPath[] {
				new GeometryPath(new ByteKind[] {
					ByteKind.MoveTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.LineTo,
					ByteKind.Close}, new long[] {
					0L, 0L,
					10L, 0L,
					10L, 8L,
					5L, 10L,
					0L, 8L}, 10L, 10L, ByteFlag.Normal, true, true)};
			// The first link item reuses the same two constants that open an adjust item in
			// CreateGeometryVariant1.
			return new GeometryXmlWriter(adjusts, fields, adjustItems, null, paths, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329612L));
        }
    }
}
