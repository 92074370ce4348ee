/*
 * Builds one GeometryXmlWriter from constant data. The single static method fills arrays of
 * ShapeAdjust, PackedField, AdjustItem, CellItem and GeometryPath values, then passes them to the
 * writer's constructor in that order, followed by two LinkItem values. Nothing is kept in fields,
 * so each call allocates new arrays and a new writer, and calls need no particular order. The same
 * long constants recur across the arrays; the counts and matches noted below are what to keep in
 * step when editing.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Has no instance members and only holds the static builder below.
/// </summary>
internal class GeometryVariantA {
	/// <summary>
	/// Takes no input, so the result depends only on the literals below and on what
	/// TextLineFormatCollection.b returns.
	/// </summary>
	public static GeometryXmlWriter BuildGeometryVariantA() {
		// Two adjusts with defaults 16667 and 50000, matching the two ByteCode 11 fields and the
		// two CellItems below; every b call in this file passes an empty string and 10.
		ShapeAdjust [] adjusts = new ShapeAdjust [] {
			new ShapeAdjust (TextLineFormatCollection.b ("", 10), 16667L),
			new ShapeAdjust (TextLineFormatCollection.b ("", 10), 50000L)
		};
		// Twenty-four entries, each with a ByteCode, three long operands and a flag. The first two
		// use ByteCode 11 and every other entry uses 0 or 1. Only the last five pass true, with
		// the operand pairs 1/8, 1/32, 3/4, 1/2 and 1/4.
		PackedField [] fields = new PackedField[] {
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)11, 0L, 27273042316901L, 33333L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)11, 25000L, 27273042316902L, 75000L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329610L, 0L, -27273042329631L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329602L, -27273042329613L, 200000L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329606L, 0L, -27273042329615L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329606L, -27273042329615L, 0L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329616L, -27273042329632L, 0L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329617L, 0L, -27273042329632L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329616L, -27273042329631L, 0L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329617L, 0L, -27273042329631L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329620L, 0L, -27273042329632L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329621L, -27273042329632L, 0L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329603L, -27273042329612L, 200000L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329603L, -27273042329612L, 100000L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329611L, 0L, -27273042329625L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329626L, 1L, 2L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329603L, -27273042329612L, 400000L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329611L, 0L, -27273042329628L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)1, -27273042329625L, 0L, -27273042329628L, false),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329602L, 1L, 8L, true),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329602L, 1L, 32L, true),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329601L, 3L, 4L, true),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329601L, 1L, 2L, true),
			new PackedField (TextLineFormatCollection.b ("", 10),
					(ByteCode)0, -27273042329601L, 1L, 4L, true)
		};
		// Four items of three longs. The third values of the first three items also occur in the
		// long arrays of all three paths, and the last item passes 0 there.
		GeometryXmlWriter.AdjustItem [] adjustItems = new GeometryXmlWriter.AdjustItem [] {
			new GeometryXmlWriter.AdjustItem (-27273042329606L, -27273042329625L, -27273042329633L),
			new GeometryXmlWriter.AdjustItem (-27273042329631L, -27273042329627L, -27273042329634L),
			new GeometryXmlWriter.AdjustItem (-27273042329606L, -27273042329611L, -27273042329635L),
			new GeometryXmlWriter.AdjustItem (-27273042329614L, -27273042329627L, 0L)
		};
		// Each item pairs a long.MaxValue triple with the operands of one ByteCode 11 field,
		// reordered. For example, field (11, 0, 27273042316901, 33333) reappears as
		// 27273042316901, 0, 33333 in the second triple of the first item. Field (11, 25000,
		// 27273042316902, 75000) reappears as 27273042316902, 25000, 75000 in the first triple of
		// the second item.
		GeometryXmlWriter.CellItem [] cellItems = new GeometryXmlWriter.CellItem [] {
			new GeometryXmlWriter.CellItem (false, long.MaxValue, long.MaxValue, long.MaxValue,
					27273042316901L, 0L, 33333L,
					-27273042329606L, -27273042329625L),
			new GeometryXmlWriter.CellItem (false, 27273042316902L, 25000L, 75000L,
					long.MaxValue, long.MaxValue, long.MaxValue,
					-27273042329616L, -27273042329609L)
		};
		// Every one of the three slots is assigned below before the array is passed on, so none is
		// left null.
		GeometryPath [] paths = new GeometryPath [3];
		// The longs line up with the kinds at two values for each kind 1 or 2, four for each kind
		// 3 and none for the closing kind 0. Here one kind 1, thirteen kind 2 and six kind 3 give
		// 2 + 26 + 24 = 52 longs.
		paths [0] = new GeometryPath (new ByteKind[] {
						(ByteKind)1, (ByteKind)2, (ByteKind)3,
						(ByteKind)2, (ByteKind)3, (ByteKind)2,
						(ByteKind)3, (ByteKind)2, (ByteKind)3, (ByteKind)2,
						(ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2,
						(ByteKind)3, (ByteKind)2, (ByteKind)3, (ByteKind)2,
						(ByteKind)2, (ByteKind)2, (ByteKind)0
					}, new long [] {
						-27273042329608L, -27273042329609L, -27273042329622L,
						-27273042329609L, -27273042329632L, -27273042329628L,
						-27273042329633L, -27273042329634L, -27273042329618L,
						-27273042329624L, -27273042329632L, -27273042329628L,
						-27273042329633L, -10800000L, -27273042329619L,
						-27273042329625L, -27273042329632L, -27273042329628L,
						-27273042329635L, -10800000L, -27273042329623L,
						-27273042329624L, -27273042329632L, -27273042329628L,
						-27273042329635L, -27273042329634L, -27273042329610L,
						-27273042329609L, -27273042329614L, -27273042329627L,
						-27273042329610L, -27273042329626L, -27273042329617L,
						-27273042329626L, -27273042329617L, -27273042329629L,
						-27273042329632L, -27273042329628L, 0L, -27273042329635L,
						-27273042329618L, -27273042329611L, -27273042329632L,
						-27273042329628L, -27273042329635L, -27273042329635L,
						-27273042329616L, -27273042329626L, -27273042329608L,
						-27273042329626L, -27273042329631L, -27273042329627L
					}, 0L, 0L, (ByteFlag)1, false, false);
		// Two runs, each opened by kind 1 and closed by kind 0. By the same count, two kind 1,
		// four kind 2 and four kind 3 give 4 + 8 + 16 = 28 longs. Unlike path 0, it passes
		// ByteFlag 5.
		paths [1] = new GeometryPath (new ByteKind[] {
						(ByteKind)1, (ByteKind)3, (ByteKind)2, (ByteKind)3,
						(ByteKind)2, (ByteKind)0, (ByteKind)1,
						(ByteKind)3, (ByteKind)2, (ByteKind)3, (ByteKind)2,
						(ByteKind)0
					}, new long [] {
						-27273042329620L, -27273042329628L, -27273042329632L,
						-27273042329628L, 0L, -27273042329635L,
						-27273042329618L, -27273042329624L, -27273042329632L,
						-27273042329628L, -27273042329633L, -10800000L,
						-27273042329620L, -27273042329625L, -27273042329621L,
						-27273042329628L, -27273042329632L, -27273042329628L,
						-27273042329634L, -5400000L, -27273042329619L,
						-27273042329624L, -27273042329632L, -27273042329628L,
						-27273042329633L, -27273042329634L,
						-27273042329621L, -27273042329625L
					}, 0L, 0L, (ByteFlag)5, false, false);
		// Repeats the 21 kinds and 52 longs of path 0 exactly, then adds four kind 1 and kind 2
		// pairs with 16 more longs, 68 in all. It passes ByteFlag 0 and true for the first
		// boolean, where path 0 passes 1 and false.
		paths [2] = new GeometryPath (new ByteKind[] {
						(ByteKind)1, (ByteKind)2, (ByteKind)3, (ByteKind)2,
						(ByteKind)3, (ByteKind)2, (ByteKind)3, (ByteKind)2,
						(ByteKind)3, (ByteKind)2, (ByteKind)2, (ByteKind)2,
						(ByteKind)2, (ByteKind)2, (ByteKind)3, (ByteKind)2,
						(ByteKind)3, (ByteKind)2, (ByteKind)2, (ByteKind)2,
						(ByteKind)0, (ByteKind)1, (ByteKind)2,
						(ByteKind)1, (ByteKind)2, (ByteKind)1, (ByteKind)2,
						(ByteKind)1, (ByteKind)2
					}, new long [] {
						-27273042329608L, -27273042329609L, -27273042329622L,
						-27273042329609L, -27273042329632L, -27273042329628L,
						-27273042329633L, -27273042329634L, -27273042329618L,
						-27273042329624L, -27273042329632L, -27273042329628L,
						-27273042329633L, -10800000L, -27273042329619L,
						-27273042329625L, -27273042329632L, -27273042329628L,
						-27273042329635L, -10800000L, -27273042329623L,
						-27273042329624L, -27273042329632L, -27273042329628L,
						-27273042329635L, -27273042329634L, -27273042329610L,
						-27273042329609L, -27273042329614L, -27273042329627L,
						-27273042329610L, -27273042329626L, -27273042329617L,
						-27273042329626L, -27273042329617L, -27273042329629L,
						-27273042329632L, -27273042329628L, 0L, -27273042329635L,
						-27273042329618L, -27273042329611L, -27273042329632L,
						-27273042329628L, -27273042329635L, -27273042329635L,
						-27273042329616L, -27273042329626L, -27273042329608L,
						-27273042329626L, -27273042329631L, -27273042329627L,
						-27273042329620L, -27273042329628L, -27273042329620L,
						-27273042329625L, -27273042329621L, -27273042329625L,
						-27273042329621L, -27273042329628L, -27273042329616L,
						-27273042329626L, -27273042329616L, -27273042329630L,
						-27273042329617L, -27273042329630L, -27273042329617L,
						-27273042329626L
					}, 0L, 0L, (ByteFlag)0, true, false);

		// The two LinkItems share a type, so swapping them would still compile and only their
		// position keeps them apart.
		return new GeometryXmlWriter (
			adjusts,
			fields,
			adjustItems,
			cellItems,
			paths,
			new GeometryXmlWriter.LinkItem (
					-27273042329616L,
					-27273042329625L
				),
			new GeometryXmlWriter.LinkItem (
					-27273042329617L,
					-27273042329611L
				)
		);
	}
}
