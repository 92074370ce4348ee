/// <summary>
/// Builds one AnimationEffectTables value from fixed literal data, allocating new arrays on every
/// call so no caller shares arrays with another. It hands seven formula terms, six adjust records,
/// one track and two adjust guides to the AnimationEffectTables constructor, with an empty adjust
/// array and a null block-entry array.
/// </summary>
internal class AlternateAnimationFactory
{
	public static AnimationEffectTables CreateAlternateAnimationData()
	{
		// The same key index goes, with an empty string, into every b call that names a term
		// below.
		int keyIndex = 14;
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[0];
		// All seven terms use kind 0 with small ratio pairs such as 7/12 and 3/4; the first three
		// pass false as the last argument and the last four pass true.
		FormulaTerm[] terms = new FormulaTerm[]
			{
				new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329603L, 7L, 12L, false),
				new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329602L, 7L, 12L, false),
				new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329603L, 11L, 12L, false),
				new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329601L, 3L, 4L, true),
				new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329601L, 1L, 2L, true),
				new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329601L, 1L, 4L, true),
				new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", keyIndex), (EffectKind)0, -27273042329602L, 1L, 12L, true)
			};
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[]
			{
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329609L, -27273042329615L),
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329616L),
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329611L, -27273042329617L),
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329617L),
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329611L, -27273042329617L),
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329607L, 0L)
			};
		AnimationTrack[] tracks = new AnimationTrack[1];
		ConnectorType[] segmentTypes = new ConnectorType[]
			{
				(ConnectorType)1,
				(ConnectorType)2,
				(ConnectorType)2,
				(ConnectorType)0
			};
		// The six values give two for each of the three nonzero segment types, and the trailing 0
		// entry has none, the same count the default factory's track follows.
		tracks[0] = new AnimationTrack(segmentTypes, new long[]{-27273042329608L, -27273042329611L, -27273042329608L, -27273042329609L, -27273042329610L, -27273042329611L}, 0L, 0L, (CodeKind)1, true, true);
		return new AnimationEffectTables(adjusts, terms, records, (AnimationEffectTables.BlockEntry[])null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329612L), new AnimationEffectTables.AdjustGuide(-27273042329613L, -27273042329614L));
	}
}
