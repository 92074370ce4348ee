/// <summary>
/// Builds an AnimationEffectTables value from five formula terms, four adjust records and one
/// track, with an empty ShapeAdjust array and a null BlockEntry array. The track's two size
/// arguments are both 21600, and its literal values reuse the numbers from the first two terms.
/// </summary>
internal class EffectPresetThree
{
	public static AnimationEffectTables CreatePresetThree()
	{
		// The first two terms pair -27273042329603 with 17322 and with 20172 against 21600, and
		// both of those numbers reappear among the track values.
		FormulaTerm[] a =
		{
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), (EffectKind) 0, -27273042329603L, 17322L, 21600, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), (EffectKind) 0, -27273042329603L, 20172L, 21600, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), (EffectKind) 0, -27273042329601L, 3L, 4L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), (EffectKind) 0, -27273042329601L, 1L, 2L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), (EffectKind) 0, -27273042329601L, 1L, 4L, true),
		};
		AnimationEffectTables.AdjustRecord[] b =
		{
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329614L),
		new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329615L),
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329613L, -27273042329616L),
		new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
		};
		// Among the twelve track values, 10800 is exactly half of the 21600 size arguments.
		AnimationTrack[] c =
		{
		new AnimationTrack(new ConnectorType[5]
		{
		ConnectorType.f,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.d,
		default(ConnectorType),
		},
		new long[] {
		0L,
		0L,
		21600,
		0L,
		21600,
		17322L,
		10800L,
		17322L,
		10800L,
		23922L,
		0L,
		20172L,
		}, 21600, 21600, (CodeKind)1, true, true)
		};
		return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[0], a, b, (AnimationEffectTables.BlockEntry[]) null, c, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329612L));
	}
}
