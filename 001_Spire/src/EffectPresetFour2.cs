/// <summary>
/// Builds an AnimationEffectTables value from five formula terms, four adjust records and one
/// track, passing an empty ShapeAdjust array, a null BlockEntry array and two AdjustGuide pairs.
/// </summary>
internal class EffectPresetFour2
{
	public static AnimationEffectTables CreatePresetFour()
	{
		// Only the first term sets the final flag to false; the other four set it to true and pass
		// small literal pairs such as 3 and 4 or 1 and 6.
		FormulaTerm[] a =
		{
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), (EffectKind) 0, -27273042329602L, 5L, 6L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), (EffectKind) 0, -27273042329601L, 3L, 4L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), (EffectKind) 0, -27273042329601L, 1L, 2L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), (EffectKind) 0, -27273042329601L, 1L, 4L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), (EffectKind) 0, -27273042329602L, 1L, 6L, true),
		};
		AnimationEffectTables.AdjustRecord[] b =
		{
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329613L),
		new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329614L),
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329615L),
		new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
		};
		// Most of the twelve track values are small literals from 0 to 6, the same range as the
		// two size arguments of 6, with two large negative constants in the ninth and tenth
		// positions.
		AnimationTrack[] c =
		{
		new AnimationTrack(new ConnectorType[6]
		{
		ConnectorType.f,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.c,
		ConnectorType.b,
		default(ConnectorType),
		},
		new long[] {
		0L,
		3L,
		1L,
		0L,
		5L,
		0L,
		1L,
		3L,
		-27273042329613L,
		-27273042329614L,
		1L,
		6L,
		}, 6L, 6L, (CodeKind)1, true, true)
		};
		return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[0], a, b, (AnimationEffectTables.BlockEntry[]) null, c, new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329611L));
	}
}
