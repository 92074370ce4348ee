/*
 * Builds a minimal preset geometry: no adjust values, two PackedField entries flagged true, two
 * adjust items and one open two-point path, with null passed for the cell items and both link
 * items.
 */
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    internal class PresetGeometryFactory3
    {
		public static GeometryXmlWriter CreateGeometryVariant3()
        {
			int seed=1;
			ShapeAdjust[] adjusts = new ShapeAdjust[0];
			PackedField[] fields = new PackedField[] {
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
				new PackedField(TextLineFormatCollection.b("", seed), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)};
			GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[] {
				new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329609L, -27273042329612L),
				new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329611L, -27273042329613L)};
			// MoveTo and LineTo each read one coordinate pair. There is no Close command, so the
			// path is left open.
			GeometryPath[] paths = new GeometryPath[] {
				new GeometryPath(new ByteKind[] {
					ByteKind.MoveTo,
					ByteKind.LineTo}, new long[] {
					-27273042329608L, -27273042329609L,
					-27273042329610L, -27273042329611L}, 0L, 0L, ByteFlag.Normal, true, true)};
			return new GeometryXmlWriter(adjusts, fields, adjustItems, null, paths, null, null);
        }
    }
}
