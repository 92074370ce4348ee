/*
 * Builds a fixed AnimationEffectTables preset from seven guides, four AdjustRecord entries and one
 * track on a 5 by 5 grid. These go to AnimationEffectTables with an empty ShapeAdjust array, null
 * block entries and two AdjustGuide pairs.
 */
using Spire.Presentation;

internal class PresetDefinitions7
{
	public static AnimationEffectTables BuildDefinitionWith7Guides()
	{
		Spire.Presentation.ShapeAdjust[] adjustValues = new Spire.Presentation.ShapeAdjust[0];

		FormulaTerm[] guides = new FormulaTerm[7];
		// Four guides use the first constant: guides 0 and 1 give 4/5 and 9/10 with the flag
		// cleared, and guides 3 and 6 give 1/10 and 1/5 with it set. The other three guides use
		// 3/4, 1/2 and 1/4 of a second constant with the flag set.
		guides[0] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 4L, 5L, false);
		guides[1] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 9L, 10L, false);
		guides[2] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 3L, 4L, true);
		guides[3] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 1L, 10L, true);
		guides[4] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 2L, true);
		guides[5] = new FormulaTerm(null, (EffectKind)0, -27273042329601L, 1L, 4L, true);
		guides[6] = new FormulaTerm(null, (EffectKind)0, -27273042329602L, 1L, 5L, true);

		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[4];
		records[0] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329614L);
		records[1] = new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329607L, -27273042329616L);
		records[2] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329617L);
		// Only this last record has 0 as its third value.
		records[3] = new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329607L, 0L);

		AnimationTrack[] tracks = new AnimationTrack[1];
		// The array has five slots with indices 0 to 3 assigned, so connectors[4] keeps the
		// default (ConnectorType)0. Four one-pair connectors match the eight values, which stay
		// within 0 to 5 like the two size arguments of 5.
		ConnectorType[] connectors = new ConnectorType[5];
		connectors[0] = (ConnectorType)1;
		connectors[1] = (ConnectorType)2;
		connectors[2] = (ConnectorType)2;
		connectors[3] = (ConnectorType)2;
		tracks[0] = new AnimationTrack(connectors, new long[]
		{
			0L, 0L, 5L, 0L, 4L, 5L, 1L, 5L
		}, 5L, 5L, (CodeKind)1, true, true);

		return new AnimationEffectTables(adjustValues, guides, records, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329611L));
	}
}
