/*
 * Builds a third literal geometry description for GeometryXmlWriter. It uses three ShapeAdjust
 * entries that all default to 25000, 23 PackedField entries, eight AdjustItem triples, three
 * CellItem entries, one GeometryPath of 13 command kinds and 24 values, and two LinkItem pairs,
 * passed in that order to the writer's constructor. Names come from the same spr2324 and spr2326
 * accessors that GeometryPresetFirst uses, but through TextLineFormatCollection.b with 19 instead
 * of 0 as the second argument. Every call allocates new arrays and touches no shared state.
 */
using Spire.Presentation.Collections;

internal class GeometryPresetThird
{
	public static GeometryXmlWriter BuildPresetGeometry()
	{
		// num is 19 for all 26 name lookups. spr2324.n() here is the same call GeometryPresetFirst
		// makes for one of its fields; only this argument differs.
		int num = 19;
		Spire.Presentation.ShapeAdjust[] obj = new Spire.Presentation.ShapeAdjust[3]
		{
			new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b(spr2324.n(), num), 25000L),
			new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b(spr2324.o(), num), 25000L),
			new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b(spr2324.p(), num), 25000L)
		};
		Spire.Presentation.ShapeAdjust[] array = obj;
		// Fields use ByteCode a, c, g and Li, and the two Li entries share the first operand
		// -27273042329617 and the third operand 2. The fourth entry takes the literal 100000 as
		// its first operand rather than a shared constant. The last three, the only ones with the
		// bool true, repeat the -27273042329601 entries with (3,4), (1,2) and (1,4) seen in
		// GeometryPresetFirst.
		PackedField[] obj2 = new PackedField[23]
		{
			new PackedField(TextLineFormatCollection.b(spr2324.q(), num), ByteCode.g, 0L, 27273042316902L, 50000L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.r(), num), ByteCode.a, -27273042329612L, 2L, 1L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.s(), num), ByteCode.g, 0L, 27273042316901L, -27273042329613L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.t(), num), ByteCode.c, 100000L, 0L, -27273042329613L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.u(), num), ByteCode.g, 0L, 27273042316903L, -27273042329615L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.v(), num), ByteCode.a, -27273042329604L, -27273042329616L, 100000L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.w(), num), ByteCode.a, -27273042329604L, -27273042329612L, 50000L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.x(), num), ByteCode.c, -27273042329610L, 0L, -27273042329618L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.y(), num), ByteCode.c, -27273042329611L, 0L, -27273042329618L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.z(), num), ByteCode.a, -27273042329604L, -27273042329612L, 100000L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.a(), num), ByteCode.c, -27273042329610L, 0L, -27273042329621L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.b(), num), ByteCode.c, -27273042329611L, 0L, -27273042329621L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.c(), num), ByteCode.a, -27273042329604L, -27273042329614L, 200000L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.d(), num), ByteCode.c, -27273042329622L, 0L, -27273042329624L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.e(), num), ByteCode.c, -27273042329622L, -27273042329624L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.f(), num), ByteCode.c, -27273042329623L, 0L, -27273042329624L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.g(), num), ByteCode.c, -27273042329623L, -27273042329624L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.h(), num), ByteCode.a, -27273042329624L, -27273042329617L, -27273042329621L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.i(), num), ByteCode.Li, -27273042329617L, -27273042329626L, 2L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.j(), num), ByteCode.Li, -27273042329617L, -27273042329628L, 2L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.k(), num), ByteCode.a, -27273042329601L, 3L, 4L, true),
			new PackedField(TextLineFormatCollection.b(spr2326.l(), num), ByteCode.a, -27273042329601L, 1L, 2L, true),
			new PackedField(TextLineFormatCollection.b(spr2326.m(), num), ByteCode.a, -27273042329601L, 1L, 4L, true)
		};
		PackedField[] array2 = obj2;
		// Eight AdjustItem triples: only the last two have 0 as their third value, and
		// -27273042329617 appears in four of them.
		GeometryXmlWriter.AdjustItem[] obj3 = new GeometryXmlWriter.AdjustItem[8]
		{
			new GeometryXmlWriter.AdjustItem(-27273042329622L, -27273042329609L, -27273042329632L),
			new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329617L, -27273042329633L),
			new GeometryXmlWriter.AdjustItem(-27273042329617L, -27273042329620L, -27273042329632L),
			new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329623L, -27273042329633L),
			new GeometryXmlWriter.AdjustItem(-27273042329617L, -27273042329611L, -27273042329634L),
			new GeometryXmlWriter.AdjustItem(-27273042329630L, -27273042329628L, -27273042329634L),
			new GeometryXmlWriter.AdjustItem(-27273042329626L, -27273042329631L, 0L),
			new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329617L, 0L)
		};
		GeometryXmlWriter.AdjustItem[] array3 = obj3;
		// Each of the three CellItem entries has false as its flag and long.MaxValue in exactly
		// one of its two triples. The other triple starts with 27273042316901, 27273042316902 or
		// 27273042316903, followed by 0 and then either a shared constant or the literal 50000.
		GeometryXmlWriter.CellItem[] obj4 = new GeometryXmlWriter.CellItem[3]
		{
			new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329613L, -27273042329625L, -27273042329627L),
			new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329619L, -27273042329609L),
			new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329615L, -27273042329625L, -27273042329617L)
		};
		GeometryXmlWriter.CellItem[] array4 = obj4;
		GeometryPath[] array5 = new GeometryPath[1];
		int num3 = 0;
		// There are 13 kinds: ByteKind.a, eleven ByteKind.d entries and default(ByteKind) last.
		// The 24 values below are twice the twelve non-default kinds.
		ByteKind[] obj5 = new ByteKind[13]
		{
			ByteKind.a,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			default(ByteKind)
		};
		// -27273042329617 occurs eight times among these 24 values, at the even indexes 2, 4, 20
		// and 22 and the odd indexes 9, 11, 15 and 17; no other value occurs more than twice.
		array5[num3] = new GeometryPath(obj5, new long[24]
		{
			-27273042329608L,
			-27273042329623L,
			-27273042329617L,
			-27273042329620L,
			-27273042329617L,
			-27273042329627L,
			-27273042329625L,
			-27273042329627L,
			-27273042329625L,
			-27273042329617L,
			-27273042329619L,
			-27273042329617L,
			-27273042329622L,
			-27273042329609L,
			-27273042329610L,
			-27273042329617L,
			-27273042329626L,
			-27273042329617L,
			-27273042329626L,
			-27273042329628L,
			-27273042329617L,
			-27273042329628L,
			-27273042329617L,
			-27273042329611L
		}, 0L, 0L, ByteFlag.a, true, true);
		// The second values of the two LinkItem pairs, -27273042329627 and -27273042329628, each
		// also occur twice among the path values above.
		return new GeometryXmlWriter(array, array2, array3, array4, array5, new GeometryXmlWriter.LinkItem(-27273042329629L, -27273042329627L), new GeometryXmlWriter.LinkItem(-27273042329622L, -27273042329628L));
	}
}
