/*
 * Builds a fixed AnimationEffectTables preset with five guides, five AdjustRecord entries and
 * three tracks. The track coordinates are mostly small integers on a 6 by 6 grid. The fill and
 * outline tracks have identical point data and differ only in CodeKind and flags, and the line
 * track reuses points from that path. Everything goes to AnimationEffectTables with an empty
 * ShapeAdjust array, null block entries and two AdjustGuide pairs.
 */
using Spire.Presentation;

internal class PresetDefinitions5
{
	public static AnimationEffectTables BuildDefinitionWith5Guides()
	{
		Spire.Presentation.ShapeAdjust[] adjustValues = new Spire.Presentation.ShapeAdjust[0];

		FormulaTerm[] guides = new FormulaTerm[5];
		// Only this first guide has the flag cleared; its ratio is 5/6 of the second constant.
		guides[0] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 5L, 6L, false);
		guides[1] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 1L, 3L, true);
		guides[2] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 3L, 4L, true);
		guides[3] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 2L, true);
		guides[4] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 4L, true);

		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[5];
		records[0] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329613L, -27273042329614L);
		records[1] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329614L);
		records[2] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329615L);
		records[3] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329616L);
		records[4] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);

		AnimationTrack[] tracks = new AnimationTrack[3];
		// The array has five slots with indices 0 to 3 assigned, so fillConnectors[4] keeps the
		// default (ConnectorType)0. Kinds 1, 3, 2 and 3 take one, two, one and two pairs, six
		// pairs in all, matching the twelve values.
		ConnectorType[] fillConnectors = new ConnectorType[5];
		fillConnectors[0] = (ConnectorType)1;
		fillConnectors[1] = (ConnectorType)3;
		fillConnectors[2] = (ConnectorType)2;
		fillConnectors[3] = (ConnectorType)3;
		// The values run from 0 to 6 against size arguments of 6, and one shared negative constant
		// appears in three places.
		tracks[0] = new AnimationTrack(fillConnectors, new long[]
		{
			0L, 1L, 3L, 1L, -27273042329615L, -27273042329615L, 6L, 5L, 3L, 1L, 0L, -27273042329615L
		}, 6L, 6L, (CodeKind)1, false, false);
		ConnectorType[] lineConnectors = new ConnectorType[2];
		lineConnectors[0] = (ConnectorType)1;
		lineConnectors[1] = (ConnectorType)3;
		// Both slots are filled, with kinds 1 and 3, and the six values give three pairs.
		tracks[1] = new AnimationTrack(lineConnectors, new long[]
		{
			6L, 1L, 3L, 1L, 0L, -27273042329615L
		}, 6L, 6L, (CodeKind)0, true, false);
		ConnectorType[] outlineConnectors = new ConnectorType[5];
		outlineConnectors[0] = (ConnectorType)1;
		outlineConnectors[1] = (ConnectorType)3;
		outlineConnectors[2] = (ConnectorType)2;
		outlineConnectors[3] = (ConnectorType)3;
		// The point data is the same as tracks[0], but with CodeKind 0 and both flags set.
		tracks[2] = new AnimationTrack(outlineConnectors, new long[]
		{
			0L, 1L, 3L, 1L, -27273042329615L, -27273042329615L, 6L, 5L, 3L, 1L, 0L, -27273042329615L
		}, 6L, 6L, (CodeKind)0, true, true);

		return new AnimationEffectTables(adjustValues, guides, records, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329613L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329612L));
	}
}
