/*
 * Builds a GeometryXmlWriter from constants in the same shape as GeometryVariantA. Three
 * ShapeAdjusts, twenty-four PackedFields, four AdjustItems, three CellItems and a single path go
 * to the constructor together with two LinkItems. Each call creates all of them anew and keeps no
 * state.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class GeometryVariantB {
	public static GeometryXmlWriter BuildGeometryVariantB() {
		// Three adjusts, all with default 22500, matching the three ByteCode 11 fields and three
		// CellItems below; every b call here passes an empty string and 8.
		ShapeAdjust [] adjusts = new ShapeAdjust [] {
			new ShapeAdjust (TextLineFormatCollection.b ("", 8), 22500L),
			new ShapeAdjust (TextLineFormatCollection.b ("", 8), 22500L),
			new ShapeAdjust (TextLineFormatCollection.b ("", 8), 22500L)
		};
		// The ByteCode 11 entries are the first, third and sixth, and the third and sixth take a
		// negative constant as their last operand. The twentieth is the only entry whose three
		// operands are all negative constants. Only the last three pass true.
		PackedField [] fields = new PackedField[] {
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)11, 0L, 27273042316902L, 50000L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)0, -27273042329612L, 2L, 1L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)11, 0L, 27273042316901L, -27273042329613L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, 100000L, 0L, -27273042329613L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)0, -27273042329615L, 1L, 2L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)11, 0L, 27273042316903L, -27273042329616L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)0, -27273042329604L, -27273042329617L, 100000L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)0, -27273042329604L, -27273042329612L, 100000L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329606L, 0L, -27273042329619L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329606L, -27273042329619L, 0L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)0, -27273042329604L, -27273042329614L, 200000L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329606L, 0L, -27273042329622L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329606L, -27273042329622L, 0L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329610L, 0L, -27273042329618L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329607L, 0L, -27273042329619L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329607L, -27273042329619L, 0L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329607L, 0L, -27273042329622L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329607L, -27273042329622L, 0L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329611L, 0L, -27273042329618L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)0, -27273042329622L, -27273042329618L,
					-27273042329619L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)1, -27273042329610L, 0L, -27273042329631L, false),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)0, -27273042329601L, 3L, 4L, true),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)0, -27273042329601L, 1L, 2L, true),
			new PackedField (TextLineFormatCollection.b ("", 8),
					(ByteCode)0, -27273042329601L, 1L, 4L, true)
		};
		// Four items, as in the other builders, with the last taking 0 as its third value.
		GeometryXmlWriter.AdjustItem [] adjustItems = new GeometryXmlWriter.AdjustItem [] {
			new GeometryXmlWriter.AdjustItem (-27273042329606L, -27273042329609L, -27273042329633L),
			new GeometryXmlWriter.AdjustItem (-27273042329608L, -27273042329607L, -27273042329634L),
			new GeometryXmlWriter.AdjustItem (-27273042329606L, -27273042329611L, -27273042329635L),
			new GeometryXmlWriter.AdjustItem (-27273042329610L, -27273042329607L, 0L)
		};
		// Each item pairs a long.MaxValue triple with one ByteCode 11 field's operands, reordered:
		// 27273042316901, 0, -27273042329613 from the third field, 27273042316902, 0, 50000 from
		// the first, and 27273042316903, 0, -27273042329616 from the sixth. Only the third item
		// puts its constants in the second triple.
		GeometryXmlWriter.CellItem [] cellItems = new GeometryXmlWriter.CellItem [] {
			new GeometryXmlWriter.CellItem (false, 27273042316901L, 0L, -27273042329613L,
					long.MaxValue, long.MaxValue, long.MaxValue,
					-27273042329623L, -27273042329618L),
			new GeometryXmlWriter.CellItem (false, 27273042316902L, 0L, 50000L,
					long.MaxValue, long.MaxValue, long.MaxValue,
					-27273042329620L, -27273042329609L),
			new GeometryXmlWriter.CellItem (false, long.MaxValue, long.MaxValue, long.MaxValue,
					27273042316903L, 0L, -27273042329616L,
					-27273042329610L, -27273042329618L)
		};
		// One slot, filled right below, so the array holds no null.
		GeometryPath [] paths = new GeometryPath [1];
		// One kind 1, twenty-three kind 2 and a closing kind 0 give 2 + 46 = 48 longs, with no
		// kind 3. This path passes true for both booleans, which no path in GeometryVariantA does.
		paths [0] = new GeometryPath (new ByteKind[] {
						(ByteKind)1, (ByteKind)2, (ByteKind)2, (ByteKind)2,
						(ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2,
						(ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2,
						(ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2,
						(ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2,
						(ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2,
						(ByteKind)0
					}, new long [] {
						-27273042329608L, -27273042329607L, -27273042329618L,
						-27273042329626L, -27273042329618L, -27273042329628L,
						-27273042329623L, -27273042329628L, -27273042329623L,
						-27273042329618L, -27273042329620L, -27273042329618L,
						-27273042329606L, -27273042329609L, -27273042329621L,
						-27273042329618L, -27273042329624L, -27273042329618L,
						-27273042329624L, -27273042329628L, -27273042329625L,
						-27273042329628L, -27273042329625L, -27273042329626L,
						-27273042329610L, -27273042329607L, -27273042329625L,
						-27273042329627L, -27273042329625L, -27273042329629L,
						-27273042329624L, -27273042329629L, -27273042329624L,
						-27273042329630L, -27273042329621L, -27273042329630L,
						-27273042329606L, -27273042329611L, -27273042329620L,
						-27273042329630L, -27273042329623L, -27273042329630L,
						-27273042329623L, -27273042329629L, -27273042329618L,
						-27273042329629L, -27273042329618L, -27273042329627L
					}, 0L, 0L, (ByteFlag)1, true, true);

		// Both LinkItems share a type, so their order is kept only by position.
		return new GeometryXmlWriter (
			adjusts,
			fields,
			adjustItems,
			cellItems,
			paths,
			new GeometryXmlWriter.LinkItem (
					-27273042329631L,
					-27273042329628L
				),
			new GeometryXmlWriter.LinkItem (
					-27273042329632L,
					-27273042329629L
				)
		);
	}
}
