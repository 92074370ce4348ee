/*
 * Assembles one fixed geometry description and hands it to a GeometryXmlWriter. It creates three
 * named ShapeAdjust defaults, 41 PackedField entries, five AdjustItem triples, one CellItem, a
 * single GeometryPath and two LinkItem pairs as literal arrays, and passes them in that order to
 * the writer's constructor. Every name comes from TextLineFormatCollection.b applied to an spr2324
 * or spr2326 accessor with the same second argument. Nothing is cached or shared: each call builds
 * new arrays and needs no prior setup.
 */
using Spire.Presentation.Collections;

internal class GeometryPresetFirst
{
	/// <summary>
	/// Static and parameterless, so the result depends only on the literals below and on what the
	/// name lookups return; each call constructs new arrays and a new writer.
	/// </summary>
	public static GeometryXmlWriter BuildPresetGeometry()
	{
		// num2 stays 0 and is the second argument of every TextLineFormatCollection.b call in this
		// method, so changing it changes all 44 name lookups at once: the three adjust names and
		// the 41 field names.
		int num2 = 0;
		// Each ShapeAdjust pairs a looked-up name with a default long value; here the defaults are
		// -20833, 62500 and 16667, and the first is the only negative one.
		Spire.Presentation.ShapeAdjust[] obj = new Spire.Presentation.ShapeAdjust[3]
		{
			new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b(spr2324.a(), num2), -20833L),
			new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b(spr2324.b(), num2), 62500L),
			new Spire.Presentation.ShapeAdjust(TextLineFormatCollection.b(spr2324.c(), num2), 16667L)
		};
		// array and obj refer to the same array object; the assignment copies the reference, not
		// the elements.
		Spire.Presentation.ShapeAdjust[] array = obj;
		// Each of the 41 fields takes a name, a ByteCode (a, c, d or e here), three long operands
		// and a bool. Operands are either small literals such as 100000, 12, 10, 7, 5, 2 and
		// 29289, or large negative constants that also recur in the adjust items, path values and
		// link items, and changing one occurrence does not change the others. The last three
		// entries are the only ones whose bool is true; they share the first operand
		// -27273042329601 and differ in the pairs (3,4), (1,2) and (1,4).
		PackedField[] obj2 = new PackedField[41]
		{
			new PackedField(TextLineFormatCollection.b(spr2324.d(), num2), ByteCode.a, -27273042329602L, 27273042316901L, 100000L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.e(), num2), ByteCode.a, -27273042329603L, 27273042316902L, 100000L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.f(), num2), ByteCode.c, -27273042329606L, -27273042329612L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.g(), num2), ByteCode.c, -27273042329607L, -27273042329613L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.h(), num2), ByteCode.a, -27273042329612L, -27273042329603L, -27273042329602L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.i(), num2), ByteCode.e, -27273042329613L, 0L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.j(), num2), ByteCode.e, -27273042329616L, 0L, 0L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.k(), num2), ByteCode.c, -27273042329617L, 0L, -27273042329618L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.l(), num2), ByteCode.d, -27273042329612L, 7L, 2L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.m(), num2), ByteCode.d, -27273042329612L, 10L, 5L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.n(), num2), ByteCode.a, -27273042329602L, -27273042329620L, 12L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.o(), num2), ByteCode.a, -27273042329602L, -27273042329621L, 12L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.p(), num2), ByteCode.d, -27273042329613L, 7L, 2L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.q(), num2), ByteCode.d, -27273042329613L, 10L, 5L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.r(), num2), ByteCode.a, -27273042329603L, -27273042329624L, 12L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.s(), num2), ByteCode.a, -27273042329603L, -27273042329625L, 12L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.t(), num2), ByteCode.d, -27273042329612L, -27273042329608L, -27273042329614L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.u(), num2), ByteCode.d, -27273042329619L, -27273042329608L, -27273042329628L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.v(), num2), ByteCode.d, -27273042329613L, -27273042329622L, -27273042329614L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.w(), num2), ByteCode.d, -27273042329619L, -27273042329630L, -27273042329622L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.x(), num2), ByteCode.d, -27273042329612L, -27273042329614L, -27273042329610L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.y(), num2), ByteCode.d, -27273042329619L, -27273042329610L, -27273042329632L, false),
			new PackedField(TextLineFormatCollection.b(spr2324.z(), num2), ByteCode.d, -27273042329613L, -27273042329614L, -27273042329622L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.a(), num2), ByteCode.d, -27273042329619L, -27273042329634L, -27273042329622L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.b(), num2), ByteCode.d, -27273042329612L, -27273042329626L, -27273042329615L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.c(), num2), ByteCode.d, -27273042329619L, -27273042329626L, -27273042329636L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.d(), num2), ByteCode.d, -27273042329613L, -27273042329609L, -27273042329615L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.e(), num2), ByteCode.d, -27273042329619L, -27273042329638L, -27273042329609L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.f(), num2), ByteCode.d, -27273042329612L, -27273042329615L, -27273042329626L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.g(), num2), ByteCode.d, -27273042329619L, -27273042329626L, -27273042329640L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.h(), num2), ByteCode.d, -27273042329613L, -27273042329615L, -27273042329611L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.i(), num2), ByteCode.d, -27273042329619L, -27273042329642L, -27273042329611L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.j(), num2), ByteCode.a, -27273042329604L, 27273042316903L, 100000L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.k(), num2), ByteCode.c, -27273042329610L, 0L, -27273042329644L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.l(), num2), ByteCode.c, -27273042329611L, 0L, -27273042329644L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.m(), num2), ByteCode.a, -27273042329644L, 29289L, 100000L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.n(), num2), ByteCode.c, -27273042329610L, 0L, -27273042329647L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.o(), num2), ByteCode.c, -27273042329611L, 0L, -27273042329647L, false),
			new PackedField(TextLineFormatCollection.b(spr2326.p(), num2), ByteCode.a, -27273042329601L, 3L, 4L, true),
			new PackedField(TextLineFormatCollection.b(spr2326.q(), num2), ByteCode.a, -27273042329601L, 1L, 2L, true),
			new PackedField(TextLineFormatCollection.b(spr2326.r(), num2), ByteCode.a, -27273042329601L, 1L, 4L, true)
		};
		PackedField[] array2 = obj2;
		// Five AdjustItem triples: the fourth is the only one with 0 as its third value, the first
		// and third share the first value -27273042329606, and the third and fifth share the third
		// value -27273042329652.
		GeometryXmlWriter.AdjustItem[] obj3 = new GeometryXmlWriter.AdjustItem[5]
		{
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329650L),
			new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329651L),
			new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329652L),
			new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
			new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329615L, -27273042329652L)
		};
		GeometryXmlWriter.AdjustItem[] array3 = obj3;
		// The single CellItem has false as its flag and starts its two triples with 27273042316901
		// and 27273042316902, the second operands of the first two PackedField entries. Each is
		// followed by -2147483647 and 2147483647, that is -int.MaxValue and int.MaxValue, and the
		// item ends with -27273042329614 and -27273042329615.
		GeometryXmlWriter.CellItem[] obj4 = new GeometryXmlWriter.CellItem[1]
		{
			new GeometryXmlWriter.CellItem(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
		};
		GeometryXmlWriter.CellItem[] array4 = obj4;
		// Only one path is built, so array5 has length 1 and num3 is its only index, 0.
		GeometryPath[] array5 = new GeometryPath[1];
		int num3 = 0;
		// There are 21 command kinds: ByteKind.a first, then four runs each led by ByteKind.c and
		// followed by four, four, four and three ByteKind.d entries, with default(ByteKind) last.
		ByteKind[] obj5 = new ByteKind[21]
		{
			ByteKind.a,
			ByteKind.c,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.c,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.c,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			ByteKind.c,
			ByteKind.d,
			ByteKind.d,
			ByteKind.d,
			default(ByteKind)
		};
		// The 48 values passed with the kinds contain 0 once, at index 28, and -27273042329644 ten
		// times. The trailing arguments 0, 0, ByteFlag.a, true and true are the same in all three
		// BuildPresetGeometry methods.
		array5[num3] = new GeometryPath(obj5, new long[48]
		{
			-27273042329608L,
			-27273042329644L,
			-27273042329644L,
			-27273042329644L,
			-27273042329651L,
			-27273042329652L,
			-27273042329622L,
			-27273042329609L,
			-27273042329631L,
			-27273042329639L,
			-27273042329623L,
			-27273042329609L,
			-27273042329645L,
			-27273042329609L,
			-27273042329644L,
			-27273042329644L,
			-27273042329650L,
			-27273042329652L,
			-27273042329610L,
			-27273042329626L,
			-27273042329633L,
			-27273042329641L,
			-27273042329610L,
			-27273042329627L,
			-27273042329610L,
			-27273042329646L,
			-27273042329644L,
			-27273042329644L,
			0L,
			-27273042329652L,
			-27273042329623L,
			-27273042329611L,
			-27273042329635L,
			-27273042329643L,
			-27273042329622L,
			-27273042329611L,
			-27273042329644L,
			-27273042329611L,
			-27273042329644L,
			-27273042329644L,
			-27273042329652L,
			-27273042329652L,
			-27273042329608L,
			-27273042329627L,
			-27273042329629L,
			-27273042329637L,
			-27273042329608L,
			-27273042329626L
		}, 0L, 0L, ByteFlag.a, true, true);
		// The two LinkItem arguments share one type, so swapping them still compiles. The first
		// pair repeats -27273042329647, which is also the third operand of two PackedField
		// entries; the second pair is (-27273042329648, -27273042329649).
		return new GeometryXmlWriter(array, array2, array3, array4, array5, new GeometryXmlWriter.LinkItem(-27273042329647L, -27273042329647L), new GeometryXmlWriter.LinkItem(-27273042329648L, -27273042329649L));
	}
}
