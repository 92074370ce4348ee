/*
 * Builds a fixed AnimationEffectTables preset whose single track lies on a 21600 by 21600 grid.
 * Fourteen guides pair one of two constants with a numerator over 21600, and ten of those
 * numerators reappear as coordinates in the track's point list. Changing one of them may therefore
 * need the matching point updated. The guides, seven AdjustRecord entries, the track and two
 * AdjustGuide pairs go to AnimationEffectTables, with an empty ShapeAdjust array and null block
 * entries.
 */
using Spire.Presentation;

internal class PresetDefinitions17
{
	public static AnimationEffectTables BuildDefinitionWith17Guides()
	{
		Spire.Presentation.ShapeAdjust[] adjustValues = new Spire.Presentation.ShapeAdjust[0];

		FormulaTerm[] guides = new FormulaTerm[17];
		// Guides 0 to 6 use the first constant and guides 7 to 13 the second, each with a
		// numerator over 21600 and the flag cleared. Within each group the numerators rise, for
		// example from 5022 up to 16577 in the first.
		guides[0] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 5022L, 21600L, false);
		guides[1] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 8472L, 21600L, false);
		guides[2] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 8757L, 21600L, false);
		guides[3] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 10012L, 21600L, false);
		guides[4] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 12860L, 21600L, false);
		guides[5] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 13917L, 21600L, false);
		guides[6] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 16577L, 21600L, false);
		guides[7] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 3890L, 21600L, false);
		guides[8] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 6080L, 21600L, false);
		guides[9] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 7437L, 21600L, false);
		guides[10] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 9705L, 21600L, false);
		guides[11] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 12007L, 21600L, false);
		guides[12] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 14277L, 21600L, false);
		guides[13] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 14915L, 21600L, false);
		// The last three guides switch to the flag set with ratios 3/4, 1/2 and 1/4, a trio that
		// several other presets also carry.
		guides[14] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 3L, 4L, true);
		guides[15] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 2L, true);
		guides[16] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 4L, true);

		// Records 5 and 6 have 0 as their third value. The first five use one of three constants
		// in that position.
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[7];
		records[0] = new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329609L, -27273042329626L);
		records[1] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329619L, -27273042329626L);
		records[2] = new AnimationEffectTables.AdjustRecord(-27273042329612L, -27273042329622L, -27273042329627L);
		records[3] = new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329625L, -27273042329627L);
		records[4] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329611L, -27273042329628L);
		records[5] = new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329623L, 0L);
		records[6] = new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329620L, 0L);

		AnimationTrack[] tracks = new AnimationTrack[1];
		// The array has twelve slots with indices 0 to 10 assigned, so connectors[11] keeps the
		// default (ConnectorType)0. One kind-1 entry followed by ten kind-2 entries gives eleven
		// pairs, matching the 22 point values.
		ConnectorType[] connectors = new ConnectorType[12];
		connectors[0] = (ConnectorType)1;
		connectors[1] = (ConnectorType)2;
		connectors[2] = (ConnectorType)2;
		connectors[3] = (ConnectorType)2;
		connectors[4] = (ConnectorType)2;
		connectors[5] = (ConnectorType)2;
		connectors[6] = (ConnectorType)2;
		connectors[7] = (ConnectorType)2;
		connectors[8] = (ConnectorType)2;
		connectors[9] = (ConnectorType)2;
		connectors[10] = (ConnectorType)2;
		// The points are plain coordinates from 0 to 21600, matching the two 21600 size arguments,
		// rather than shared negative constants.
		tracks[0] = new AnimationTrack(connectors, new long[]
		{
			8472L, 0L, 12860L, 6080L, 11050L, 6797L, 16577L, 12007L, 14767L, 12877L, 21600L, 21600L, 10012L, 14915L, 12222L, 13987L, 5022L, 9705L, 7602L, 8382L, 0L, 3890L
		}, 21600L, 21600L, (CodeKind)1, true, true);

		return new AnimationEffectTables(adjustValues, guides, records, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329621L), new AnimationEffectTables.AdjustGuide(-27273042329617L, -27273042329624L));
	}
}
