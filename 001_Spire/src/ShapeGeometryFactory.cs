/*
 * Builds one fixed set of tables for a shape outline and hands them to AnimationEffectTables in a
 * single constructor call. The static method fills, in order, a five-entry adjust list, a
 * 209-entry formula list, four adjust records, four block entries, one track made of connector
 * kinds and a point list, and two guide pairs. The tables are linked only by repeated long values:
 * the same numbers appear as formula operands, in record and block fields and in the track's
 * points, so a value edited in one place has to be edited wherever else it recurs. No state is
 * kept between calls, and each call builds new arrays.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;


/// <summary>
/// Has no fields and a single static builder, so callers need no instance.
/// </summary>
internal class ShapeGeometryFactory
{
	/// <summary>
	/// Takes no input and returns a new AnimationEffectTables on every call, built from arrays
	/// created locally in this method.
	/// </summary>
	public static AnimationEffectTables CreateShapeGeometry()
	{
		// Every name below comes from passing this key, with the same empty string argument, to
		// AnimationEffectCollection.b, so a change to the key reaches all of those calls at once.
		int key = 5;
		// Five adjust entries, each a name and a long value; the first and last both hold 12500,
		// and the second and third have the same magnitude with opposite signs, -1142319 and
		// 1142319.
		ShapeAdjust[] adjusts = new ShapeAdjust[] {
			new ShapeAdjust(AnimationEffectCollection.b("", key), 12500L),
			new ShapeAdjust(AnimationEffectCollection.b("", key), -1142319L),
			new ShapeAdjust(AnimationEffectCollection.b("", key), 1142319L),
			new ShapeAdjust(AnimationEffectCollection.b("", key), 10800000L),
			new ShapeAdjust(AnimationEffectCollection.b("", key), 12500L)
		};
		// The size has to match the writes below: slots 0 through 208 are each assigned exactly
		// once, in index order, so a new term needs a larger array, and a slot left unwritten
		// keeps its default value.
		FormulaTerm[] formulas = new FormulaTerm[209];
		// Each term takes a name, an EffectKind, three long operands and a flag. Operands mix
		// small literals (0, 1, 2, 25000, 100000, 21599999, 21600000) with large positive values
		// from 27273042316901 to 27273042316905 and large negative values from -27273042329601 to
		// -27273042329820. In the comments below the negative ones are cited by their last three
		// digits, so 606 means -27273042329606. The positive value here and its 25000 reappear, in
		// another order, in blocks[3].
		formulas[0] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mult, 0L, 27273042316905L, 25000L, false);
		// Adds the literals 2 and 1 to value 612, which is also the third operand of formulas[2].
		formulas[1] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329612L, 2L, 1L, false);
		// The operands (0, 27273042316901, 613) reappear as the first triple of blocks[2] with the
		// first two swapped.
		formulas[2] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mult, 0L, 27273042316901L, -27273042329613L, false);
		// formulas[3] and formulas[4] both end in 21599999; their positive values, 27273042316903
		// and 27273042316904, head triples in blocks[2] and blocks[1] that keep the 21599999 and
		// put 0 in the middle.
		formulas[3] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mult, 1L, 27273042316903L, 21599999L, false);
		formulas[4] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mult, 0L, 27273042316904L, 21599999L, false);
		// formulas[5] and formulas[6] share the first operand 604 and the third operand 100000 and
		// differ only in the second operand.
		formulas[5] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329604L, -27273042329614L, 100000L, false);
		formulas[6] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329604L, -27273042329612L, 100000L, false);
		// Adds the literals 1 and 2; formulas[176] and the four flagged terms at the end use the
		// same pair.
		formulas[7] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329617L, 1L, 2L, false);
		// formulas[8] to formulas[13] come in pairs that share every operand except the first: the
		// first pair ends in 619 and 618, the second has 0 then 617, the third has 619 then 0. The
		// first operands of the last two pairs, 620/621 and 622/623, are reused by many later
		// terms.
		formulas[8] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329817L, -27273042329619L, -27273042329618L, false);
		formulas[9] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329818L, -27273042329619L, -27273042329618L, false);
		formulas[10] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329620L, 0L, -27273042329617L, false);
		formulas[11] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329621L, 0L, -27273042329617L, false);
		formulas[12] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329622L, -27273042329619L, 0L, false);
		formulas[13] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329623L, -27273042329619L, 0L, false);
		// formulas[14] to formulas[19] are a six-term group of Sqrt, Sin, Cos, Tan and two Abs.
		// Sqrt and Cos share their first operand, as do Sin and Tan; Cos and Tan share their
		// second and third; the Abs terms start with 606 and 607. The same layout, with other
		// values, repeats at formulas[48], [54], [60] and [190].
		formulas[14] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sqrt, -27273042329624L, -27273042329615L, 0L, false);
		formulas[15] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329625L, -27273042329615L, 0L, false);
		formulas[16] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos, -27273042329624L, -27273042329627L, -27273042329626L, false);
		formulas[17] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Tan, -27273042329625L, -27273042329627L, -27273042329626L, false);
		formulas[18] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329606L, -27273042329628L, 0L, false);
		formulas[19] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329607L, -27273042329629L, 0L, false);
		// Max over 622 and 623, the first operands of formulas[12] and [13]; formulas[78] applies
		// Max to 620 and 621 in the same way.
		formulas[20] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Max, -27273042329622L, -27273042329623L, 0L, false);
		// formulas[21] to [23] repeat one value in the first and second positions with 1 as the
		// third; the same shape appears at [89], [90], [92], [133], [134] and [136].
		formulas[21] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329628L, -27273042329628L, 1L, false);
		formulas[22] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329629L, -27273042329629L, 1L, false);
		formulas[23] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329632L, -27273042329632L, 1L, false);
		// formulas[24] and [25] share their third operand 635 and differ only in the first.
		formulas[24] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329633L, 0L, -27273042329635L, false);
		formulas[25] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329634L, 0L, -27273042329635L, false);
		formulas[26] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329636L, -27273042329637L, -27273042329633L, false);
		formulas[27] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329638L, 1L, -27273042329634L, false);
		// formulas[28], [32] and [33] start with the literal 1 where most terms start with a large
		// value.
		formulas[28] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, 1L, 0L, -27273042329639L, false);
		// This Cat2, and the Cat/Cat2 pairs at [94]/[95] and [138]/[139], carry one value followed
		// by two zeros; the Pin terms at [42], [44], [104] and [146] have the same shape.
		formulas[29] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cat2, -27273042329640L, 0L, 0L, false);
		formulas[30] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329636L, 1L, -27273042329628L, false);
		formulas[31] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329642L, 1L, -27273042329629L, false);
		formulas[32] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.As, 1L, -27273042329641L, -27273042329643L, false);
		formulas[33] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.At, 1L, -27273042329644L, 0L, false);
		// An Abs with 21600000 in the second position followed by a Mod whose first two operands
		// are that Abs term's first operand, 645; the same pairing recurs at [37]/[38],
		// [166]/[167], [169]/[170] and [183]/[184].
		formulas[34] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329645L, 21600000L, 0L, false);
		formulas[35] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329645L, -27273042329645L, -27273042329646L, false);
		// Takes 615, the second operand of formulas[14] and [15], as its third operand;
		// formulas[47] starts with the same value.
		formulas[36] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329647L, 0L, -27273042329615L, false);
		formulas[37] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329648L, 21600000L, 0L, false);
		formulas[38] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329648L, -27273042329648L, -27273042329649L, false);
		// formulas[39] and [40] share the first operand 650, one ending in 819 and the other in
		// the literal 21600000, and formulas[41] then takes 650 as its third operand.
		// formulas[186]/[187] pair 21600000 with a Mod in a similar way.
		formulas[39] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329650L, 0L, -27273042329819L, false);
		formulas[40] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329650L, 0L, 21600000L, false);
		formulas[41] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329651L, -27273042329652L, -27273042329650L, false);
		formulas[42] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, -27273042329653L, 0L, 0L, false);
		// Adds the literals -1 and 1 to 654; formulas[45] and [96] use the same two literals, and
		// formulas[97] uses them with Mod.
		formulas[43] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329654L, -1L, 1L, false);
		// The only Pin over a large positive value; 27273042316902 is also the fifth argument of
		// blocks[0], whose sixth argument, 655, heads formulas[46].
		formulas[44] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 27273042316902L, 0L, 0L, false);
		formulas[45] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329656L, -1L, 1L, false);
		formulas[46] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mult, -27273042329655L, -27273042329657L, 0L, false);
		// Starts with 615, which the six-term group at formulas[14] used as its Sqrt and Sin
		// operand.
		formulas[47] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329615L, -27273042329658L, 0L, false);
		formulas[48] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sqrt, -27273042329624L, -27273042329659L, 0L, false);
		formulas[49] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329625L, -27273042329659L, 0L, false);
		formulas[50] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos, -27273042329624L, -27273042329661L, -27273042329660L, false);
		formulas[51] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Tan, -27273042329625L, -27273042329661L, -27273042329660L, false);
		formulas[52] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329606L, -27273042329662L, 0L, false);
		formulas[53] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329607L, -27273042329663L, 0L, false);
		formulas[54] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sqrt, -27273042329620L, -27273042329616L, 0L, false);
		formulas[55] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329621L, -27273042329616L, 0L, false);
		formulas[56] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos, -27273042329620L, -27273042329667L, -27273042329666L, false);
		formulas[57] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Tan, -27273042329621L, -27273042329667L, -27273042329666L, false);
		formulas[58] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329606L, -27273042329668L, 0L, false);
		formulas[59] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329607L, -27273042329669L, 0L, false);
		formulas[60] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sqrt, -27273042329622L, -27273042329616L, 0L, false);
		formulas[61] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329623L, -27273042329616L, 0L, false);
		formulas[62] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos, -27273042329622L, -27273042329673L, -27273042329672L, false);
		formulas[63] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Tan, -27273042329623L, -27273042329673L, -27273042329672L, false);
		formulas[64] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329606L, -27273042329674L, 0L, false);
		formulas[65] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329607L, -27273042329675L, 0L, false);
		// formulas[66]/[67] and [70]/[71] are Sin and Sqrt terms over 618 and 659; the Abs pair
		// [68]/[69] puts its second value in the second position, while [72]/[73] put it in the
		// third.
		formulas[66] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329618L, -27273042329659L, 0L, false);
		formulas[67] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sqrt, -27273042329618L, -27273042329659L, 0L, false);
		formulas[68] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329630L, -27273042329678L, 0L, false);
		formulas[69] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329631L, -27273042329679L, 0L, false);
		formulas[70] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329618L, -27273042329659L, 0L, false);
		formulas[71] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sqrt, -27273042329618L, -27273042329659L, 0L, false);
		formulas[72] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329630L, 0L, -27273042329682L, false);
		formulas[73] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329631L, 0L, -27273042329683L, false);
		// Four Abs terms pair 684/685 and 680/681 with 606 and 607. Those first operands return as
		// third operands of the Mod terms at formulas[178] to [181], and 684/685 are also the last
		// two fields of blocks[3].
		formulas[74] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329684L, 0L, -27273042329606L, false);
		formulas[75] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329685L, 0L, -27273042329607L, false);
		formulas[76] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329680L, 0L, -27273042329606L, false);
		formulas[77] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329681L, 0L, -27273042329607L, false);
		formulas[78] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Max, -27273042329620L, -27273042329621L, 0L, false);
		// Four Adds share the second operand 690 and alternate 620/621 as the third. formulas[79]
		// to [95] and [98] to [122] are mirrored term by term by [123] to [139] and [140] to
		// [164]: kinds and operand positions match while most values differ, and [96]/[97] have no
		// counterpart. In the mirrored copy of this group, 632 replaces 690 and 622/623 replace
		// 620/621, while the first operands stay the same.
		formulas[79] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329686L, -27273042329690L, -27273042329620L, false);
		formulas[80] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329687L, -27273042329690L, -27273042329621L, false);
		formulas[81] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329688L, -27273042329690L, -27273042329620L, false);
		formulas[82] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329689L, -27273042329690L, -27273042329621L, false);
		formulas[83] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329693L, 0L, -27273042329691L, false);
		formulas[84] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329694L, 0L, -27273042329692L, false);
		// Cos1 takes two values with a zero third; formulas[114], [115], [129], [156], [157] and
		// [175] have the same shape.
		formulas[85] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos1, -27273042329695L, -27273042329696L, 0L, false);
		// formulas[86] and [87] reuse the four values of formulas[83] and [84] crosswise: [86]
		// joins 691 with 694, [87] joins 693 with 692, each with 1 as the third operand.
		formulas[86] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329691L, -27273042329694L, 1L, false);
		formulas[87] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329693L, -27273042329692L, 1L, false);
		formulas[88] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329698L, 0L, -27273042329699L, false);
		formulas[89] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329690L, -27273042329690L, 1L, false);
		formulas[90] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329697L, -27273042329697L, 1L, false);
		formulas[91] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329701L, -27273042329702L, 1L, false);
		formulas[92] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329700L, -27273042329700L, 1L, false);
		formulas[93] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329703L, 0L, -27273042329704L, false);
		formulas[94] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cat, -27273042329705L, 0L, 0L, false);
		formulas[95] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cat2, -27273042329706L, 0L, 0L, false);
		formulas[96] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329696L, -1L, 1L, false);
		formulas[97] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329708L, -1L, 1L, false);
		formulas[98] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329709L, -27273042329695L, 1L, false);
		formulas[99] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329710L, -27273042329707L, 1L, false);
		formulas[100] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329700L, -27273042329696L, 1L, false);
		// formulas[101] to [103] form a three-term pattern: As and Abs share 712 and 711, As in
		// the first and second positions and Abs in the first and third, and the Add joins 1 with
		// 702, the As term's third operand. The pattern repeats at [107]-[109], [143]-[145] and
		// [149]-[151].
		formulas[101] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.As, -27273042329712L, -27273042329711L, -27273042329702L, false);
		formulas[102] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329712L, 0L, -27273042329711L, false);
		formulas[103] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329714L, 1L, -27273042329702L, false);
		formulas[104] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, -27273042329696L, 0L, 0L, false);
		formulas[105] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329716L, -27273042329707L, 1L, false);
		formulas[106] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329700L, -27273042329695L, -1L, false);
		formulas[107] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.As, -27273042329718L, -27273042329717L, -27273042329702L, false);
		formulas[108] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329718L, 0L, -27273042329717L, false);
		formulas[109] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329720L, 1L, -27273042329702L, false);
		// Four Abs terms pair 693 and 694, the first operands of formulas[83] and [84], with two
		// values each; those values go two at a time into the Mod terms formulas[117] and [118],
		// which share the first operand 728.
		formulas[110] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329693L, 0L, -27273042329713L, false);
		formulas[111] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329693L, 0L, -27273042329715L, false);
		formulas[112] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329694L, 0L, -27273042329719L, false);
		formulas[113] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329694L, 0L, -27273042329721L, false);
		formulas[114] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos1, -27273042329722L, -27273042329724L, 0L, false);
		formulas[115] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos1, -27273042329723L, -27273042329725L, 0L, false);
		formulas[116] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329727L, 0L, -27273042329726L, false);
		formulas[117] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329728L, -27273042329713L, -27273042329715L, false);
		formulas[118] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329728L, -27273042329719L, -27273042329721L, false);
		// formulas[119] and [120] add 620 and 621 to 690, the reverse of the operand order used in
		// formulas[79] to [82].
		formulas[119] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329729L, -27273042329620L, -27273042329690L, false);
		formulas[120] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329730L, -27273042329621L, -27273042329690L, false);
		formulas[121] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329606L, -27273042329731L, 0L, false);
		formulas[122] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329607L, -27273042329732L, 0L, false);
		// Mirrors formulas[79] to [82] with the same first operands, 632 in place of 690 and
		// 622/623 in place of 620/621.
		formulas[123] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329686L, -27273042329632L, -27273042329622L, false);
		formulas[124] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329687L, -27273042329632L, -27273042329623L, false);
		formulas[125] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329688L, -27273042329632L, -27273042329622L, false);
		formulas[126] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329689L, -27273042329632L, -27273042329623L, false);
		formulas[127] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329737L, 0L, -27273042329735L, false);
		formulas[128] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329738L, 0L, -27273042329736L, false);
		formulas[129] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos1, -27273042329739L, -27273042329740L, 0L, false);
		formulas[130] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329735L, -27273042329738L, 1L, false);
		formulas[131] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329737L, -27273042329736L, 1L, false);
		formulas[132] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329742L, 0L, -27273042329743L, false);
		formulas[133] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329632L, -27273042329632L, 1L, false);
		formulas[134] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329741L, -27273042329741L, 1L, false);
		formulas[135] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329745L, -27273042329746L, 1L, false);
		formulas[136] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329744L, -27273042329744L, 1L, false);
		formulas[137] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329747L, 0L, -27273042329748L, false);
		formulas[138] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cat, -27273042329749L, 0L, 0L, false);
		formulas[139] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cat2, -27273042329750L, 0L, 0L, false);
		formulas[140] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329709L, -27273042329739L, 1L, false);
		formulas[141] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329752L, -27273042329751L, 1L, false);
		formulas[142] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329744L, -27273042329740L, 1L, false);
		formulas[143] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.As, -27273042329754L, -27273042329753L, -27273042329746L, false);
		formulas[144] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329754L, 0L, -27273042329753L, false);
		formulas[145] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329756L, 1L, -27273042329746L, false);
		formulas[146] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, -27273042329740L, 0L, 0L, false);
		formulas[147] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329758L, -27273042329751L, 1L, false);
		formulas[148] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329744L, -27273042329739L, -1L, false);
		formulas[149] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.As, -27273042329760L, -27273042329759L, -27273042329746L, false);
		formulas[150] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329760L, 0L, -27273042329759L, false);
		formulas[151] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329762L, 1L, -27273042329746L, false);
		formulas[152] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329735L, 0L, -27273042329755L, false);
		formulas[153] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329735L, 0L, -27273042329757L, false);
		formulas[154] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329736L, 0L, -27273042329761L, false);
		formulas[155] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329736L, 0L, -27273042329763L, false);
		formulas[156] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos1, -27273042329764L, -27273042329766L, 0L, false);
		formulas[157] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos1, -27273042329765L, -27273042329767L, 0L, false);
		formulas[158] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329769L, 0L, -27273042329768L, false);
		// formulas[159] and [160] mirror [117] and [118]: a shared first operand, 770, with the
		// values of formulas[152] to [155] taken two at a time.
		formulas[159] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329770L, -27273042329755L, -27273042329757L, false);
		formulas[160] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329770L, -27273042329761L, -27273042329763L, false);
		formulas[161] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329771L, -27273042329622L, -27273042329632L, false);
		formulas[162] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329772L, -27273042329623L, -27273042329632L, false);
		formulas[163] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329606L, -27273042329773L, 0L, false);
		formulas[164] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329607L, -27273042329774L, 0L, false);
		// At over 773 and 774, the second operands of formulas[163] and [164]; formulas[182] does
		// the same with 731 and 732 from formulas[121] and [122].
		formulas[165] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.At, -27273042329773L, -27273042329774L, 0L, false);
		formulas[166] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329777L, 21600000L, 0L, false);
		formulas[167] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329777L, -27273042329777L, -27273042329778L, false);
		// formulas[168], [171] and [172] chain by value: 779 ends [168] and heads [171], and 782
		// from [171] is the third operand of [172].
		formulas[168] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329616L, 0L, -27273042329779L, false);
		formulas[169] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329780L, 21600000L, 0L, false);
		formulas[170] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329780L, -27273042329780L, -27273042329781L, false);
		formulas[171] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329779L, -27273042329782L, 0L, false);
		// formulas[172] and [189] are the only terms with literal zeros in both the first and
		// second positions.
		formulas[172] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, 0L, 0L, -27273042329782L, false);
		// Abs terms over 733 and 734, which are also the last two fields of blocks[2] and a point
		// pair in the track.
		formulas[173] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329733L, 0L, -27273042329775L, false);
		formulas[174] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329734L, 0L, -27273042329776L, false);
		formulas[175] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos1, -27273042329785L, -27273042329786L, 0L, false);
		formulas[176] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329787L, 1L, 2L, false);
		formulas[177] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329788L, 0L, -27273042329618L, false);
		// Four Mod terms share the first operand 789, each pairing a value from
		// formulas[173]/[174] (733, 734, 775, 776) with one from formulas[74]-[77] (680, 681, 684,
		// 685).
		formulas[178] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329789L, -27273042329733L, -27273042329680L, false);
		formulas[179] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329789L, -27273042329734L, -27273042329681L, false);
		formulas[180] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329789L, -27273042329775L, -27273042329684L, false);
		formulas[181] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329789L, -27273042329776L, -27273042329685L, false);
		formulas[182] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.At, -27273042329731L, -27273042329732L, 0L, false);
		formulas[183] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329794L, 21600000L, 0L, false);
		formulas[184] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329794L, -27273042329794L, -27273042329795L, false);
		// Starts the sequence for formulas[182], close to the one after formulas[165], with some
		// operands in other positions: here 616 is the third operand, there the first.
		formulas[185] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329796L, 0L, -27273042329616L, false);
		formulas[186] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329797L, 0L, 21600000L, false);
		formulas[187] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Mod, -27273042329797L, -27273042329798L, -27273042329797L, false);
		formulas[188] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329616L, -27273042329799L, 0L, false);
		formulas[189] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, 0L, 0L, -27273042329799L, false);
		formulas[190] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sqrt, -27273042329624L, -27273042329616L, 0L, false);
		formulas[191] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329625L, -27273042329616L, 0L, false);
		formulas[192] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos, -27273042329624L, -27273042329803L, -27273042329802L, false);
		formulas[193] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Tan, -27273042329625L, -27273042329803L, -27273042329802L, false);
		formulas[194] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329606L, -27273042329804L, 0L, false);
		formulas[195] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329607L, -27273042329805L, 0L, false);
		// formulas[196] to [198] link by value: 820 appears in the first two, 659 heads the last
		// two, and 819 in [198] is also the third operand of formulas[39].
		formulas[196] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329616L, -27273042329820L, 0L, false);
		formulas[197] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329659L, 0L, -27273042329820L, false);
		formulas[198] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329659L, -27273042329819L, 0L, false);
		// formulas[199] and [200] are the only Sin and Sqrt terms with a literal second operand,
		// 2700000, instead of a large value.
		formulas[199] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329620L, 2700000L, 0L, false);
		formulas[200] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sqrt, -27273042329621L, 2700000L, 0L, false);
		// 606 and 607 each appear twice, paired with one value that sits in the third position
		// once and in the second position once.
		formulas[201] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329606L, 0L, -27273042329811L, false);
		formulas[202] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329606L, -27273042329811L, 0L, false);
		formulas[203] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329607L, 0L, -27273042329812L, false);
		formulas[204] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Abs, -27273042329607L, -27273042329812L, 0L, false);
		// The last four terms are the only ones whose flag is true. Each Adds with 1 as the second
		// operand and 2 or, in formulas[208], 4 as the third; formulas[207] and [208] share the
		// first operand 601 and differ only in that literal.
		formulas[205] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329602L, 1L, 2L, true);
		formulas[206] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329603L, 1L, 2L, true);
		formulas[207] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329601L, 1L, 2L, true);
		formulas[208] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Add, -27273042329601L, 1L, 4L, true);

		// Four records of three values each. records[2] starts with 664/665, the last two fields
		// of blocks[0], and the first two values of records[1] and records[3] (790/791, 792/793)
		// are point pairs in the track; records[1] ends in 659, an operand of many formulas.
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329806L, -27273042329807L, -27273042329808L),
			new AnimationEffectTables.AdjustRecord(-27273042329790L, -27273042329791L, -27273042329659L),
			new AnimationEffectTables.AdjustRecord(-27273042329664L, -27273042329665L, -27273042329809L),
			new AnimationEffectTables.AdjustRecord(-27273042329792L, -27273042329793L, -27273042329810L)
		};

		// Each entry is a true flag followed by eight values. blocks[0] and [1] hold long.MaxValue
		// in the second to fourth arguments, blocks[3] in the fifth to seventh, and blocks[2] in
		// neither. The other triples reuse values from formulas[0], [2], [3] and [4] in another
		// order, and the last pairs of blocks[0], [1] and [2] are point pairs in the track.
		AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[]
		{
			new AnimationEffectTables.BlockEntry(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -27273042329655L, 0L, -27273042329664L, -27273042329665L),
			new AnimationEffectTables.BlockEntry(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316904L, 0L, 21599999L, -27273042329670L, -27273042329671L),
			new AnimationEffectTables.BlockEntry(true, 27273042316901L, 0L, -27273042329613L, 27273042316903L, 0L, 21599999L, -27273042329733L, -27273042329734L),
			new AnimationEffectTables.BlockEntry(true, 27273042316905L, 0L, 25000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329684L, -27273042329685L)
		};
		// One track is built; the index variable selects its slot in a one-element array.
		AnimationTrack[] tracks = new AnimationTrack[1];
		int trackIndex = 0;
		// Connector kinds in array order are a MoveTo, a LineTo, a QuadTo, four LineTo and a
		// QuadTo.
		ConnectorType[] connectors = new ConnectorType[9];
		connectors[0] = ConnectorType.MoveTo;
		connectors[1] = ConnectorType.LineTo;
		connectors[2] = ConnectorType.QuadTo;
		connectors[3] = ConnectorType.LineTo;
		connectors[4] = ConnectorType.LineTo;
		connectors[5] = ConnectorType.LineTo;
		connectors[6] = ConnectorType.LineTo;
		connectors[7] = ConnectorType.QuadTo;
		// The point list holds twenty values in ten consecutive pairs, 670/671, 676/677 and so on,
		// several of them shared with records, blocks and formula first operands; the two zeros,
		// CodeKind.Norm and the two true flags follow as further constructor arguments.
		tracks[trackIndex] = new AnimationTrack(connectors, new long[]
		{
			-27273042329670L, -27273042329671L, -27273042329676L, -27273042329677L, -27273042329622L, -27273042329623L, -27273042329783L, -27273042329784L, -27273042329792L, -27273042329793L,
			-27273042329664L, -27273042329665L, -27273042329790L, -27273042329791L, -27273042329733L, -27273042329734L, -27273042329620L, -27273042329621L, -27273042329800L, -27273042329801L
		}, 0L, 0L, CodeKind.Norm, true, true);
		// The five arrays go to the constructor in the order adjusts, formulas, records, blocks,
		// tracks, followed by two AdjustGuide values that interleave their numbers, 813 with 815
		// and 814 with 816.
		return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329813L, -27273042329815L), new AnimationEffectTables.AdjustGuide(-27273042329814L, -27273042329816L));
	}
}
