/*
 * Builds one fixed AnimationEffectTables preset from hard-coded data. It takes no input and
 * creates fresh arrays on each call. Eleven FormulaTerm guides, eight AdjustRecord entries and
 * three AnimationTrack objects go to the AnimationEffectTables constructor, together with two
 * AdjustGuide pairs, an empty ShapeAdjust array and null for the block-entry slot. The same large
 * constants recur across the guide, record and track arrays, so a change to one value usually has
 * to be made wherever it appears.
 */
using Spire.Presentation;

internal class PresetDefinitions11
{
	public static AnimationEffectTables BuildDefinitionWith11Guides()
	{
		Spire.Presentation.ShapeAdjust[] adjustValues = new Spire.Presentation.ShapeAdjust[0];

		// The first six terms have the flag cleared and use kinds 7, 13 and 1. The last five all
		// use kind 0 with the flag set and small ratio pairs: 1/2, 1/2, 3/4, 1/2 and 1/4.
		FormulaTerm[] guides = new FormulaTerm[11];
		guides[0] = new FormulaTerm(null, (EffectKind)7, -27273042329618L, 2700000L, 0L, false);
		guides[1] = new FormulaTerm(null, (EffectKind)13, -27273042329619L, 2700000L, 0L, false);
		guides[2] = new FormulaTerm(null, (EffectKind)1, -27273042329606L, 0L, -27273042329612L, false);
		guides[3] = new FormulaTerm(null, (EffectKind)1, -27273042329606L, -27273042329612L, 0L, false);
		guides[4] = new FormulaTerm(null, (EffectKind)1, -27273042329607L, 0L, -27273042329613L, false);
		guides[5] = new FormulaTerm(null, (EffectKind)1, -27273042329607L, -27273042329613L, 0L, false);
		guides[6] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 1L, 2L, true);
		guides[7] = new FormulaTerm(null, (EffectKind)0, -27273042329603L, 1L, 2L, true);
		guides[8] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 3L, 4L, true);
		guides[9] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 2L, true);
		guides[10] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 4L, true);

		// Each record holds three longs. Only records[6] has 0 as its third value; the others use
		// one of three constants there.
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[8];
		records[0] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329620L);
		records[1] = new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329616L, -27273042329620L);
		records[2] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329621L);
		records[3] = new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329617L, -27273042329622L);
		records[4] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329622L);
		records[5] = new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329617L, -27273042329622L);
		records[6] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);
		records[7] = new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329616L, -27273042329620L);

		AnimationTrack[] tracks = new AnimationTrack[3];
		// The array has six slots but only indices 0 to 4 are assigned, so fillConnectors[5] keeps
		// the default (ConnectorType)0. The outline track below has the same shape, while the line
		// track fills every slot.
		ConnectorType[] fillConnectors = new ConnectorType[6];
		fillConnectors[0] = (ConnectorType)1;
		fillConnectors[1] = (ConnectorType)3;
		fillConnectors[2] = (ConnectorType)3;
		fillConnectors[3] = (ConnectorType)3;
		fillConnectors[4] = (ConnectorType)3;
		// The 18 values form nine pairs. That matches one pair for the leading kind-1 connector
		// plus two for each of the four kind-3 connectors, so adding or removing a connector means
		// resizing this array to keep the count.
		tracks[0] = new AnimationTrack(fillConnectors, new long[]
		{
			-27273042329608L, -27273042329607L, -27273042329618L, -27273042329619L, -27273042329621L, -27273042329622L, -27273042329618L, -27273042329619L, -27273042329620L, -27273042329622L, -27273042329618L, -27273042329619L, 0L, -27273042329622L, -27273042329618L, -27273042329619L, -27273042329622L, -27273042329622L
		}, 0L, 0L, (CodeKind)1, false, false);
		ConnectorType[] lineConnectors = new ConnectorType[4];
		lineConnectors[0] = (ConnectorType)1;
		lineConnectors[1] = (ConnectorType)2;
		lineConnectors[2] = (ConnectorType)1;
		lineConnectors[3] = (ConnectorType)2;
		// The eight values form four pairs, one for each kind-1 or kind-2 connector. This track
		// passes CodeKind 0 with flags true then false, unlike the fill track's CodeKind 1 with
		// both flags false.
		tracks[1] = new AnimationTrack(lineConnectors, new long[]
		{
			-27273042329606L, -27273042329609L, -27273042329606L, -27273042329611L, -27273042329608L, -27273042329607L, -27273042329610L, -27273042329607L
		}, 0L, 0L, (CodeKind)0, true, false);
		ConnectorType[] outlineConnectors = new ConnectorType[6];
		outlineConnectors[0] = (ConnectorType)1;
		outlineConnectors[1] = (ConnectorType)3;
		outlineConnectors[2] = (ConnectorType)3;
		outlineConnectors[3] = (ConnectorType)3;
		outlineConnectors[4] = (ConnectorType)3;
		// The point data is an identical copy of tracks[0]; only CodeKind 0 and both flags set
		// differ. An edit to one copy leaves the two out of step unless it is repeated.
		tracks[2] = new AnimationTrack(outlineConnectors, new long[]
		{
			-27273042329608L, -27273042329607L, -27273042329618L, -27273042329619L, -27273042329621L, -27273042329622L, -27273042329618L, -27273042329619L, -27273042329620L, -27273042329622L, -27273042329618L, -27273042329619L, 0L, -27273042329622L, -27273042329618L, -27273042329619L, -27273042329622L, -27273042329622L
		}, 0L, 0L, (CodeKind)0, true, true);

		// The fourth argument is null because no block entries are defined here. The last two
		// arguments are AdjustGuide pairs built from four distinct constants.
		return new AnimationEffectTables(adjustValues, guides, records, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329616L), new AnimationEffectTables.AdjustGuide(-27273042329615L, -27273042329617L));
	}
}
