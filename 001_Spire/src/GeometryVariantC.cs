/*
 * Builds the smallest of the three writers from constants. One ShapeAdjust, ten PackedFields, four
 * AdjustItems, one CellItem and one path go to the GeometryXmlWriter constructor together with two
 * LinkItems. Every call creates fresh arrays and stores nothing.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class GeometryVariantC {
	public static GeometryXmlWriter BuildGeometryVariantC() {
		// A single adjust with default 16667, matching the single ByteCode 11 field and single
		// CellItem; each b call here passes an empty string and 12.
		ShapeAdjust [] adjusts = new ShapeAdjust [] {
			new ShapeAdjust (TextLineFormatCollection.b ("", 12), 16667L)
		};
		// Only the first field has ByteCode 11. Only the last three pass true, with the operand
		// pairs 3/4, 1/2 and 1/4 that also end the other builders' field lists.
		PackedField [] fields = new PackedField[] {
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)11, 0L, 27273042316901L, 50000L, false),
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)0, -27273042329604L, -27273042329612L, 100000L, false),
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)1, -27273042329610L, 0L, -27273042329613L, false),
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)1, -27273042329611L, 0L, -27273042329613L, false),
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)0, -27273042329613L, 70711L, 100000L, false),
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)1, -27273042329610L, 0L, -27273042329616L, false),
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)1, -27273042329611L, 0L, -27273042329616L, false),
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)0, -27273042329601L, 3L, 4L, true),
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)0, -27273042329601L, 1L, 2L, true),
			new PackedField (TextLineFormatCollection.b ("", 12),
					(ByteCode)0, -27273042329601L, 1L, 4L, true)
		};
		// The third values of the first three items, -27273042329619, -27273042329620 and
		// -27273042329621, each occur in the path longs just before a -5400000.
		GeometryXmlWriter.AdjustItem [] adjustItems = new GeometryXmlWriter.AdjustItem [] {
			new GeometryXmlWriter.AdjustItem (
					-27273042329606L, -27273042329609L, -27273042329619L
				),
			new GeometryXmlWriter.AdjustItem (-27273042329608L, -27273042329607L, -27273042329620L),
			new GeometryXmlWriter.AdjustItem (
					-27273042329606L, -27273042329611L, -27273042329621L
				),
			new GeometryXmlWriter.AdjustItem (-27273042329610L, -27273042329607L, 0L)
		};
		// Takes the first field's operands, reordered as 27273042316901, 0, 50000, in its first
		// triple.
		GeometryXmlWriter.CellItem [] cellItems = new GeometryXmlWriter.CellItem [] {
			new GeometryXmlWriter.CellItem (false, 27273042316901L, 0L, 50000L,
					long.MaxValue, long.MaxValue, long.MaxValue,
					-27273042329613L, -27273042329609L)
		};
		GeometryPath [] paths = new GeometryPath [1];
		// One kind 1, four kind 3 and three kind 2 before the closing kind 0 give 2 + 16 + 6 = 24
		// longs, and -5400000 sits at every sixth position.
		paths [0] = new GeometryPath (new ByteKind[] {
						(ByteKind)1, (ByteKind)3, (ByteKind)2, (ByteKind)3,
						(ByteKind)2, (ByteKind)3, (ByteKind)2, (ByteKind)3,
						(ByteKind)0
					}, new long [] {
						-27273042329608L, -27273042329613L, -27273042329613L,
						-27273042329613L, -27273042329621L, -5400000L,
						-27273042329614L, -27273042329609L, -27273042329613L,
						-27273042329613L, -27273042329620L, -5400000L,
						-27273042329610L, -27273042329615L, -27273042329613L,
						-27273042329613L, -27273042329619L, -5400000L,
						-27273042329613L, -27273042329611L, -27273042329613L,
						-27273042329613L, 0L, -5400000L
					}, 0L, 0L, (ByteFlag)1, true, true);

		// The first LinkItem passes the same constant twice.
		return new GeometryXmlWriter (
				adjusts,
				fields,
				adjustItems,
				cellItems,
				paths,
				new GeometryXmlWriter.LinkItem (
						-27273042329616L,
						-27273042329616L
					),
				new GeometryXmlWriter.LinkItem (
						-27273042329617L,
						-27273042329618L
					)
			);
	}
}
