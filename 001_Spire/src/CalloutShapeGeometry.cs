/*
 * Builds a callout ShapeGeometry3 from fixed tables and returns a new instance with new arrays on
 * each call. The tables are two adjust defaults, 37 formula terms, five guide definitions, one
 * adjust-handle entry and one path with its point codes. The same large negative codes recur
 * across the terms, the guide definitions, the handle entry, the path points and the two final
 * value pairs. Changing a code in one table therefore changes what every other use of that code
 * refers to.
 */
using Spire.Presentation;

internal class CalloutShapeGeometry
{
	public static ShapeGeometry3 Create()
	{
		// Default adjust values -20833 and 62500. Terms 0 and 1 use the codes 27273042316901 and
		// 27273042316902 with 100000, and the handle entry uses the same two codes.
		ShapeAdjust[] array = new ShapeAdjust[2];
		array[0] = new ShapeAdjust("0", -20833L);
		array[1] = new ShapeAdjust("1", 62500L);
		ShapeAdjust[] adjusts = array;
		// The array is sized to exactly 37 terms and every index from 0 to 36 is assigned, so
		// adding a term means resizing the array as well.
		FormulaTerm[] array2 = new FormulaTerm[37];
		array2[0] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329602L, 27273042316901L, 100000L, false);
		array2[1] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329603L, 27273042316902L, 100000L, false);
		array2[2] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329606L, -27273042329612L, 0L, false);
		array2[3] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329607L, -27273042329613L, 0L, false);
		array2[4] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329614L, 0L, -27273042329606L, false);
		array2[5] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329615L, 0L, -27273042329607L, false);
		array2[6] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329612L, -27273042329603L, -27273042329602L, false);
		array2[7] = new FormulaTerm("4", EffectKind.ᜄ, -27273042329613L, 0L, 0L, false);
		array2[8] = new FormulaTerm("4", EffectKind.ᜄ, -27273042329618L, 0L, 0L, false);
		array2[9] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329619L, 0L, -27273042329620L, false);
		// Terms 10 to 13 pair small literals (7 and 2, then 10 and 5) with the code
		// -27273042329612. Terms 14 to 17 repeat that layout with -27273042329613 and
		// -27273042329603 in place of -27273042329612 and -27273042329602.
		array2[10] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329612L, 7L, 2L, false);
		array2[11] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329612L, 10L, 5L, false);
		array2[12] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329602L, -27273042329622L, 12L, false);
		array2[13] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329602L, -27273042329623L, 12L, false);
		array2[14] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329613L, 7L, 2L, false);
		array2[15] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329613L, 10L, 5L, false);
		array2[16] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329603L, -27273042329626L, 12L, false);
		array2[17] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329603L, -27273042329627L, 12L, false);
		// Terms 18 to 33 are sixteen ᜃ terms in alternating pairs. Each even term starts with
		// -27273042329612 or -27273042329613, and each odd term starts with -27273042329621.
		array2[18] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329612L, -27273042329608L, -27273042329614L, false);
		array2[19] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329621L, -27273042329608L, -27273042329630L, false);
		array2[20] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329613L, -27273042329624L, -27273042329614L, false);
		array2[21] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329621L, -27273042329632L, -27273042329624L, false);
		array2[22] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329612L, -27273042329614L, -27273042329610L, false);
		array2[23] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329621L, -27273042329610L, -27273042329634L, false);
		array2[24] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329613L, -27273042329614L, -27273042329624L, false);
		array2[25] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329621L, -27273042329636L, -27273042329624L, false);
		array2[26] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329612L, -27273042329628L, -27273042329615L, false);
		array2[27] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329621L, -27273042329628L, -27273042329638L, false);
		array2[28] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329613L, -27273042329609L, -27273042329615L, false);
		array2[29] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329621L, -27273042329640L, -27273042329609L, false);
		array2[30] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329612L, -27273042329615L, -27273042329628L, false);
		array2[31] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329621L, -27273042329628L, -27273042329642L, false);
		array2[32] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329613L, -27273042329615L, -27273042329611L, false);
		array2[33] = new FormulaTerm("3", EffectKind.ᜃ, -27273042329621L, -27273042329644L, -27273042329611L, false);
		// Only the last three terms pass true as the final flag, and they use the literal pairs 3
		// and 4, 1 and 2, and 1 and 4.
		array2[34] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329601L, 3L, 4L, true);
		array2[35] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329601L, 1L, 2L, true);
		array2[36] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329601L, 1L, 4L, true);
		FormulaTerm[] guides = array2;
		ShapeGeometry3.GuideDefinition[] array3 = new ShapeGeometry3.GuideDefinition[5];
		// Four of the five definitions carry a code in the third slot, while entry 3 passes 0
		// there.
		array3[0] = new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329646L);
		array3[1] = new ShapeGeometry3.GuideDefinition(-27273042329608L, -27273042329607L, -27273042329647L);
		array3[2] = new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329611L, -27273042329648L);
		array3[3] = new ShapeGeometry3.GuideDefinition(-27273042329610L, -27273042329607L, 0L);
		array3[4] = new ShapeGeometry3.GuideDefinition(-27273042329614L, -27273042329615L, -27273042329648L);
		ShapeGeometry3.GuideDefinition[] definitions = array3;
		ShapeGeometry3.AdjustEntry[] array4 = new ShapeGeometry3.AdjustEntry[1];
		// The single handle entry bounds both axes from -2147483647 to 2147483647, which is the
		// full int range except int.MinValue. Its last two arguments are the codes also used as
		// the inputs of terms 4 and 5.
		array4[0] = new ShapeGeometry3.AdjustEntry(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L);
		spr᳒[] array5 = new spr᳒[1];
		// The path starts with one ᜁ command followed by ᜂ commands.
		PathCommand[] array6 = new PathCommand[17];
		array6[0] = PathCommand.ᜁ;
		array6[1] = PathCommand.ᜂ;
		array6[2] = PathCommand.ᜂ;
		array6[3] = PathCommand.ᜂ;
		array6[4] = PathCommand.ᜂ;
		array6[5] = PathCommand.ᜂ;
		array6[6] = PathCommand.ᜂ;
		array6[7] = PathCommand.ᜂ;
		array6[8] = PathCommand.ᜂ;
		array6[9] = PathCommand.ᜂ;
		array6[10] = PathCommand.ᜂ;
		array6[11] = PathCommand.ᜂ;
		array6[12] = PathCommand.ᜂ;
		array6[13] = PathCommand.ᜂ;
		array6[14] = PathCommand.ᜂ;
		array6[15] = PathCommand.ᜂ;
		// The 32 codes are read as 16 coordinate pairs, one pair for each assigned command, and
		// the first pair matches the first value pair passed at the end of Create.
		array5[0] = new spr᳒(array6, new long[]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329624L,
			-27273042329609L,
			-27273042329633L,
			-27273042329641L,
			-27273042329625L,
			-27273042329609L,
			-27273042329610L,
			-27273042329609L,
			-27273042329610L,
			-27273042329628L,
			-27273042329635L,
			-27273042329643L,
			-27273042329610L,
			-27273042329629L,
			-27273042329610L,
			-27273042329611L,
			-27273042329625L,
			-27273042329611L,
			-27273042329637L,
			-27273042329645L,
			-27273042329624L,
			-27273042329611L,
			-27273042329608L,
			-27273042329611L,
			-27273042329608L,
			-27273042329629L,
			-27273042329631L,
			-27273042329639L,
			-27273042329608L,
			-27273042329628L
		}, 0L, 0L, sprⱺ.ᜁ, true, true);
		// The handle array goes in the slot where the heptagon geometry passes null, so this slot
		// accepts either.
		return new ShapeGeometry3(adjusts, guides, definitions, array4, array5, new ShapeGeometry3.ValuePair(-27273042329608L, -27273042329609L), new ShapeGeometry3.ValuePair(-27273042329610L, -27273042329611L));
	}
}
