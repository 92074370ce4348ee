/*
 * Builds a second, smaller geometry description for GeometryXmlWriter in the same shape as
 * GeometryPresetFirst. It uses two ShapeAdjust defaults, 28 PackedField entries, four AdjustItem
 * triples, two CellItem entries, one GeometryPath with four command kinds and eight values, and
 * two LinkItem pairs. All are literals passed straight to the writer's constructor. Names come
 * from spr2325 and spr2327 accessors, each run through TextLineFormatCollection.b with 2 as the
 * second argument, and each call creates fresh arrays and keeps no state.
 */
using Spire.Presentation.Collections;

internal class GeometryPresetSecond
{
	public static GeometryXmlWriter BuildPresetGeometry()
	{
		// w is 2 for all 30 name lookups, two adjusts plus 28 fields.
		int w = 2;
		// Defaults are 0 and 16200000. Across these two adjusts and the fields, each of the 26
		// spr2325 accessors a to z is called exactly once, in the order a, l, m, b to j, k, n to
		// z.
		Spire.Presentation.ShapeAdjust[] obj = new Spire.Presentation.ShapeAdjust[2]
		{
			new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b(spr2325.a(), w), 0L),
			new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b(spr2325.k(), w), 16200000L)
		};
		Spire.Presentation.ShapeAdjust[] array = obj;
		// Field operands mix shared large constants with literals such as 21599999, 21600000 and
		// 2700000; the ByteCode values used are a, c, d, f, g, h, l and m. The last five entries
		// are the only ones with the bool set to true. Two of them take -27273042329602 and
		// -27273042329603 with (1,2), and three take -27273042329601 with (1,4), (1,2) and (3,4).
		PackedField[] obj2 = new PackedField[28]
		{
			new PackedField(TextLineFormatCollection.b(spr2325.l(), w), ByteCode.g, 0L, 27273042316901L, 21599999L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.m(), w), ByteCode.g, 0L, 27273042316902L, 21599999L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.b(), w), ByteCode.c, -27273042329613L, 0L, -27273042329612L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.c(), w), ByteCode.c, -27273042329614L, 21600000L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.d(), w), ByteCode.d, -27273042329614L, -27273042329614L, -27273042329615L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.e(), w), ByteCode.m, -27273042329635L, -27273042329612L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.f(), w), ByteCode.h, -27273042329636L, -27273042329612L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.g(), w), ByteCode.f, -27273042329635L, -27273042329618L, -27273042329617L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.h(), w), ByteCode.l, -27273042329636L, -27273042329618L, -27273042329617L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.i(), w), ByteCode.c, -27273042329606L, -27273042329619L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.j(), w), ByteCode.c, -27273042329607L, -27273042329620L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.n(), w), ByteCode.m, -27273042329635L, -27273042329613L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.o(), w), ByteCode.h, -27273042329636L, -27273042329613L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.p(), w), ByteCode.f, -27273042329635L, -27273042329624L, -27273042329623L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.q(), w), ByteCode.l, -27273042329636L, -27273042329624L, -27273042329623L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.r(), w), ByteCode.c, -27273042329606L, -27273042329625L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.s(), w), ByteCode.c, -27273042329607L, -27273042329626L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.t(), w), ByteCode.h, -27273042329635L, 2700000L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.u(), w), ByteCode.m, -27273042329636L, 2700000L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.v(), w), ByteCode.c, -27273042329606L, 0L, -27273042329629L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.w(), w), ByteCode.c, -27273042329606L, -27273042329629L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.x(), w), ByteCode.c, -27273042329607L, 0L, -27273042329630L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.y(), w), ByteCode.c, -27273042329607L, -27273042329630L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2325.z(), w), ByteCode.a, -27273042329602L, 1L, 2L, true),
			new PackedField(TextLineFormatCollection.b(spr2327.a(), w), ByteCode.a, -27273042329603L, 1L, 2L, true),
			new PackedField(TextLineFormatCollection.b(spr2327.b(), w), ByteCode.a, -27273042329601L, 1L, 4L, true),
			new PackedField(TextLineFormatCollection.b(spr2327.c(), w), ByteCode.a, -27273042329601L, 1L, 2L, true),
			new PackedField(TextLineFormatCollection.b(spr2327.d(), w), ByteCode.a, -27273042329601L, 3L, 4L, true)
		};
		PackedField[] array2 = obj2;
		// Four AdjustItem triples: the first ends in 0, and the others end in -27273042329637,
		// -27273042329638 and -27273042329639.
		GeometryXmlWriter.AdjustItem[] obj3 = new GeometryXmlWriter.AdjustItem[4]
		{
			new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329637L),
			new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329638L),
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329639L)
		};
		GeometryXmlWriter.AdjustItem[] array3 = obj3;
		// Both CellItem entries set the flag to true and fill the first triple with long.MaxValue.
		// The second triple holds 27273042316901 or 27273042316902 followed by 0 and 21599999, the
		// same value the first two PackedField entries take as their third operand.
		GeometryXmlWriter.CellItem[] obj4 = new GeometryXmlWriter.CellItem[2]
		{
			new GeometryXmlWriter.CellItem(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 21599999L, -27273042329621L, -27273042329622L),
			new GeometryXmlWriter.CellItem(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, 21599999L, -27273042329627L, -27273042329628L)
		};
		GeometryXmlWriter.CellItem[] array4 = obj4;
		GeometryPath[] array5 = new GeometryPath[1];
		int num2 = 0;
		// Four kinds, ByteKind.a, ByteKind.c and ByteKind.d, with default(ByteKind) last as in the
		// other presets. They go with the eight values below, whose first two, -27273042329621 and
		// -27273042329622, are also the last two values of the first CellItem.
		ByteKind[] obj5 = new ByteKind[4]
		{
			ByteKind.a,
			ByteKind.c,
			ByteKind.d,
			default(ByteKind)
		};
		array5[num2] = new GeometryPath(obj5, new long[8]
		{
			-27273042329621L,
			-27273042329622L,
			-27273042329635L,
			-27273042329636L,
			-27273042329612L,
			-27273042329616L,
			-27273042329606L,
			-27273042329607L
		}, 0L, 0L, ByteFlag.a, true, true);
		// The LinkItem pairs (-27273042329631, -27273042329632) and (-27273042329633,
		// -27273042329634) are the last constructor arguments and share the LinkItem type, so the
		// compiler does not check their order.
		return new GeometryXmlWriter(array, array2, array3, array4, array5, new GeometryXmlWriter.LinkItem(-27273042329631L, -27273042329632L), new GeometryXmlWriter.LinkItem(-27273042329633L, -27273042329634L));
	}
}
