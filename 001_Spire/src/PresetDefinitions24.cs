/*
 * Builds a fixed AnimationEffectTables preset and is the only preset here that supplies adjust
 * values and a block entry. Two ShapeAdjust defaults, 25000 and 115470, precede twenty-four
 * guides. The guides mix kinds 0 to 3, 11 and 13, and they use two large positive constants
 * alongside the shared negative ones. Six AdjustRecord entries, one BlockEntry, a six-connector
 * track and two AdjustGuide pairs complete the arguments passed to AnimationEffectTables.
 */
using Spire.Presentation;

internal class PresetDefinitions24
{
	public static AnimationEffectTables BuildDefinitionWith24Guides()
	{
		// Both entries are built with a null first argument, as is every FormulaTerm here.
		Spire.Presentation.ShapeAdjust[] adjustValues = new Spire.Presentation.ShapeAdjust[]
		{
			new Spire.Presentation.ShapeAdjust(null, 25000L),
			new Spire.Presentation.ShapeAdjust(null, 115470L)
		};

		FormulaTerm[] guides = new FormulaTerm[24];
		guides[0] = new FormulaTerm(null, (EffectKind)0, 50000L, -27273042329602L, -27273042329604L, false);
		// 27273042316901L appears again in the BlockEntry below, and 27273042316902L appears in
		// the next guide. These two are positive, whereas the other large constants in these
		// presets are negative.
		guides[1] = new FormulaTerm(null, (EffectKind)11, 0L, 27273042316901L, -27273042329612L, false);
		guides[2] = new FormulaTerm(null, (EffectKind)0, -27273042329632L, 27273042316902L, 100000L, false);
		guides[3] = new FormulaTerm(null, (EffectKind)0, -27273042329604L, -27273042329613L, 100000L, false);
		guides[4] = new FormulaTerm(null, (EffectKind)1, -27273042329610L, 0L, -27273042329615L, false);
		guides[5] = new FormulaTerm(null, (EffectKind)13, -27273042329614L, 3600000L, 0L, false);
		guides[6] = new FormulaTerm(null, (EffectKind)1, -27273042329607L, 0L, -27273042329617L, false);
		guides[7] = new FormulaTerm(null, (EffectKind)1, -27273042329607L, -27273042329617L, 0L, false);
		// The -1 here and the one in guide 14 are the only negative small operands in the guide
		// list.
		guides[8] = new FormulaTerm(null, (EffectKind)0, -27273042329612L, -1L, 2L, false);
		guides[9] = new FormulaTerm(null, (EffectKind)1, -27273042329613L, -27273042329620L, 0L, false);
		guides[10] = new FormulaTerm(null, (EffectKind)3, -27273042329621L, 4L, 2L, false);
		guides[11] = new FormulaTerm(null, (EffectKind)3, -27273042329621L, 3L, 2L, false);
		guides[12] = new FormulaTerm(null, (EffectKind)3, -27273042329621L, -27273042329620L, 0L, false);
		guides[13] = new FormulaTerm(null, (EffectKind)2, -27273042329613L, -27273042329624L, -27273042329620L, false);
		guides[14] = new FormulaTerm(null, (EffectKind)0, -27273042329625L, -27273042329623L, -1L, false);
		guides[15] = new FormulaTerm(null, (EffectKind)1, -27273042329622L, -27273042329626L, 0L, false);
		// Guides 16 and 17 share the divisor 24 and the same middle constant, each pairing it with
		// a different leading constant.
		guides[16] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, -27273042329627L, 24L, false);
		guides[17] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, -27273042329627L, 24L, false);
		guides[18] = new FormulaTerm(null, (EffectKind)1, -27273042329610L, 0L, -27273042329628L, false);
		guides[19] = new FormulaTerm(null, (EffectKind)1, -27273042329611L, 0L, -27273042329629L, false);
		guides[20] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 1L, 2L, true);
		guides[21] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 4L, true);
		guides[22] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 2L, true);
		guides[23] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 3L, 4L, true);

		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[6];
		records[0] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);
		records[1] = new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329619L, -27273042329633L);
		records[2] = new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329619L, -27273042329633L);
		records[3] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329634L);
		records[4] = new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329618L, -27273042329635L);
		records[5] = new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329618L, -27273042329635L);

		// Takes a false flag and then eight longs: the constant shared with guide 1, a zero, a
		// negative constant, three long.MaxValue entries and two more negative constants.
		AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[]
		{
			new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329609L)
		};

		AnimationTrack[] tracks = new AnimationTrack[1];
		// The array has seven slots with indices 0 to 5 assigned, so connectors[6] keeps the
		// default (ConnectorType)0. One kind-1 and five kind-2 entries give six pairs, matching
		// the twelve point values.
		ConnectorType[] connectors = new ConnectorType[7];
		connectors[0] = (ConnectorType)1;
		connectors[1] = (ConnectorType)2;
		connectors[2] = (ConnectorType)2;
		connectors[3] = (ConnectorType)2;
		connectors[4] = (ConnectorType)2;
		connectors[5] = (ConnectorType)2;
		tracks[0] = new AnimationTrack(connectors, new long[]
		{
			-27273042329608L, -27273042329607L, -27273042329615L, -27273042329618L, -27273042329616L, -27273042329618L, -27273042329610L, -27273042329607L, -27273042329616L, -27273042329619L, -27273042329615L, -27273042329619L
		}, 0L, 0L, (CodeKind)1, true, true);

		// The blocks array goes in the fourth position, where the other presets pass null.
		return new AnimationEffectTables(adjustValues, guides, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329628L, -27273042329629L), new AnimationEffectTables.AdjustGuide(-27273042329630L, -27273042329631L));
	}
}
