/*
 * Builds a fixed AnimationEffectTables preset whose single track alternates kind-3 and kind-2
 * connectors and refers almost entirely to shared negative constants. Nine guides, four
 * AdjustRecord entries, the track and two AdjustGuide pairs go to AnimationEffectTables, with an
 * empty ShapeAdjust array and null block entries.
 */
using Spire.Presentation;

internal class PresetDefinitions9
{
	public static AnimationEffectTables BuildDefinitionWith9Guides()
	{
		Spire.Presentation.ShapeAdjust[] adjustValues = new Spire.Presentation.ShapeAdjust[0];

		FormulaTerm[] guides = new FormulaTerm[9];
		// Guides 0 and 1 apply kind 1 with the same third operand, and guide 2 pairs that operand
		// with 29289 and 100000. Guides 3 and 4 repeat the kind-1 pattern with a different third
		// operand.
		guides[0] = new FormulaTerm(null, (EffectKind)1, -27273042329610L, 0L, -27273042329617L, false);
		guides[1] = new FormulaTerm(null, (EffectKind)1, -27273042329611L, 0L, -27273042329617L, false);
		guides[2] = new FormulaTerm(null, (EffectKind)0, -27273042329617L, 29289L, 100000L, false);
		guides[3] = new FormulaTerm(null, (EffectKind)1, -27273042329610L, 0L, -27273042329614L, false);
		guides[4] = new FormulaTerm(null, (EffectKind)1, -27273042329611L, 0L, -27273042329614L, false);
		// Guide 5 takes 1/6 of a constant that no other guide here starts from.
		guides[5] = new FormulaTerm(null, (EffectKind)0, -27273042329604L, 1L, 6L, true);
		guides[6] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 3L, 4L, true);
		guides[7] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 2L, true);
		guides[8] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 4L, true);

		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[4];
		records[0] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329618L);
		records[1] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329619L);
		records[2] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329620L);
		records[3] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);

		AnimationTrack[] tracks = new AnimationTrack[1];
		// The array has nine slots with indices 0 to 7 assigned, so connectors[8] keeps the
		// default (ConnectorType)0. One kind-1, four kind-3 and three kind-2 entries give 1 + 8 +
		// 3 = 12 pairs, matching the 24 values.
		ConnectorType[] connectors = new ConnectorType[9];
		connectors[0] = (ConnectorType)1;
		connectors[1] = (ConnectorType)3;
		connectors[2] = (ConnectorType)2;
		connectors[3] = (ConnectorType)3;
		connectors[4] = (ConnectorType)2;
		connectors[5] = (ConnectorType)3;
		connectors[6] = (ConnectorType)2;
		connectors[7] = (ConnectorType)3;
		tracks[0] = new AnimationTrack(connectors, new long[]
		{
			-27273042329608L, -27273042329617L, -27273042329617L, -27273042329617L, -27273042329619L, -27273042329620L, -27273042329612L, -27273042329609L, -27273042329617L, -27273042329617L, -27273042329618L, -27273042329620L, -27273042329610L, -27273042329613L, -27273042329617L, -27273042329617L, 0L, -27273042329620L, -27273042329617L, -27273042329611L, -27273042329617L, -27273042329617L, -27273042329620L, -27273042329620L
		}, 0L, 0L, (CodeKind)1, true, true);

		// The first AdjustGuide repeats one constant in both positions, the only pair in these
		// presets to do so.
		return new AnimationEffectTables(adjustValues, guides, records, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329614L), new AnimationEffectTables.AdjustGuide(-27273042329615L, -27273042329616L));
	}
}
