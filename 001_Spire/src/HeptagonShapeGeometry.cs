/*
 * Builds a heptagon ShapeGeometry3 from fixed tables and returns a new instance on each call. The
 * tables are two adjust defaults, 24 formula terms and seven guide definitions, plus one path of
 * seven commands whose points are 14 codes forming seven pairs. No handle entries are supplied. As
 * in the other preset geometries, shared negative codes tie the terms, definitions, path points
 * and value pairs together, so they must be edited together.
 */
using Spire.Presentation;

internal class HeptagonShapeGeometry
{
	public static ShapeGeometry3 Create()
	{
		ShapeAdjust[] array = new ShapeAdjust[2];
		array[0] = new ShapeAdjust("0", 102572L);
		array[1] = new ShapeAdjust("1", 105210L);
		ShapeAdjust[] adjusts = array;
		// Terms 0 to 2 combine codes with the adjust codes and 100000. Terms 1 and 2 both use the
		// second adjust code.
		FormulaTerm[] array2 = new FormulaTerm[24];
		array2[0] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329631L, 27273042316901L, 100000L, false);
		array2[1] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329632L, 27273042316902L, 100000L, false);
		array2[2] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329607L, 27273042316902L, 100000L, false);
		// Terms 3 to 8 apply literal numerators over 100000: three of them to -27273042329612 and
		// three to -27273042329613.
		array2[3] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329612L, 97493L, 100000L, false);
		array2[4] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329612L, 78183L, 100000L, false);
		array2[5] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329612L, 43388L, 100000L, false);
		array2[6] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329613L, 62349L, 100000L, false);
		array2[7] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329613L, 22252L, 100000L, false);
		array2[8] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329613L, 90097L, 100000L, false);
		// Terms 9 to 14 are ᜁ terms on the same first code, with the other code placed in either
		// the second or the third slot and 0 in the remaining one. The pairs 9 and 14, 10 and 13,
		// and 11 and 12 mirror each other.
		array2[9] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329606L, 0L, -27273042329615L, false);
		array2[10] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329606L, 0L, -27273042329616L, false);
		array2[11] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329606L, 0L, -27273042329617L, false);
		array2[12] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329606L, -27273042329617L, 0L, false);
		array2[13] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329606L, -27273042329616L, 0L, false);
		array2[14] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329606L, -27273042329615L, 0L, false);
		array2[15] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329614L, 0L, -27273042329618L, false);
		array2[16] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329614L, -27273042329619L, 0L, false);
		array2[17] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329614L, -27273042329620L, 0L, false);
		array2[18] = new FormulaTerm("1", EffectKind.ᜁ, -27273042329611L, 0L, -27273042329627L, false);
		// Only the final five terms carry true, and they use the literal pairs 1 and 2 (three
		// times), 1 and 4, and 3 and 4.
		array2[19] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329602L, 1L, 2L, true);
		array2[20] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329603L, 1L, 2L, true);
		array2[21] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329601L, 1L, 4L, true);
		array2[22] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329601L, 1L, 2L, true);
		array2[23] = new FormulaTerm("0", EffectKind.ᜀ, -27273042329601L, 3L, 4L, true);
		FormulaTerm[] guides = array2;
		ShapeGeometry3.GuideDefinition[] array3 = new ShapeGeometry3.GuideDefinition[7];
		// The first two definitions pass 0 as the third argument, and the other five pass a code.
		array3[0] = new ShapeGeometry3.GuideDefinition(-27273042329625L, -27273042329627L, 0L);
		array3[1] = new ShapeGeometry3.GuideDefinition(-27273042329626L, -27273042329628L, 0L);
		array3[2] = new ShapeGeometry3.GuideDefinition(-27273042329624L, -27273042329629L, -27273042329633L);
		array3[3] = new ShapeGeometry3.GuideDefinition(-27273042329623L, -27273042329629L, -27273042329633L);
		array3[4] = new ShapeGeometry3.GuideDefinition(-27273042329621L, -27273042329628L, -27273042329634L);
		array3[5] = new ShapeGeometry3.GuideDefinition(-27273042329622L, -27273042329627L, -27273042329634L);
		array3[6] = new ShapeGeometry3.GuideDefinition(-27273042329606L, -27273042329609L, -27273042329635L);
		ShapeGeometry3.GuideDefinition[] definitions = array3;
		spr᳒[] array4 = new spr᳒[1];
		PathCommand[] array5 = new PathCommand[8];
		array5[0] = PathCommand.ᜁ;
		array5[1] = PathCommand.ᜂ;
		array5[2] = PathCommand.ᜂ;
		array5[3] = PathCommand.ᜂ;
		array5[4] = PathCommand.ᜂ;
		array5[5] = PathCommand.ᜂ;
		array5[6] = PathCommand.ᜂ;
		// The 14 codes give seven coordinate pairs, one pair for each command assigned from index
		// 0 to 6.
		array4[0] = new spr᳒(array5, new long[]
		{
			-27273042329621L,
			-27273042329628L,
			-27273042329622L,
			-27273042329627L,
			-27273042329606L,
			-27273042329609L,
			-27273042329625L,
			-27273042329627L,
			-27273042329626L,
			-27273042329628L,
			-27273042329624L,
			-27273042329629L,
			-27273042329623L,
			-27273042329629L
		}, 0L, 0L, sprⱺ.ᜁ, true, true);
		// Passes null for the handle entries, and the first value pair repeats the second point
		// pair of the path.
		return new ShapeGeometry3(adjusts, guides, definitions, null, array4, new ShapeGeometry3.ValuePair(-27273042329622L, -27273042329627L), new ShapeGeometry3.ValuePair(-27273042329625L, -27273042329630L));
	}
}
