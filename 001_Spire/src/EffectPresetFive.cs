/// <summary>
/// Builds one AnimationEffectTables value from literal tables: ten formula terms, four adjust
/// records and a single track. These go to the constructor with an empty ShapeAdjust array, a null
/// BlockEntry array and two AdjustGuide pairs. Nothing outside the method is read, and each call
/// allocates fresh arrays holding the same data.
/// </summary>
internal class EffectPresetFive
{
	public static AnimationEffectTables CreatePresetFive()
	{
		// All ten terms share the same b("", 1) first argument. The first five set the last flag
		// to false and combine large negative constants, while the last five set it to true and
		// pass small literal pairs such as 1 and 2 or 3 and 4.
		FormulaTerm[] a =
		{
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 7, -27273042329617L, 2700000L, 0L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 13, -27273042329618L, 2700000L, 0L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 1, -27273042329606L, -27273042329612L, 0L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 1, -27273042329607L, 0L, -27273042329613L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 1, -27273042329607L, -27273042329613L, 0L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 0, -27273042329602L, 1L, 2L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 0, -27273042329603L, 1L, 2L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 0, -27273042329601L, 3L, 4L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 0, -27273042329601L, 1L, 2L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), (EffectKind) 0, -27273042329601L, 1L, 4L, true),
		};
		// Only the fourth record has 0 as its third value; the other three each carry a distinct
		// third constant.
		AnimationEffectTables.AdjustRecord[] b =
		{
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329619L),
		new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329620L),
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329621L),
		new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
		};
		// The connector list holds five entries ending in the default member, followed by ten
		// values and size arguments of 0 and 0.
		AnimationTrack[] c =
		{
		new AnimationTrack(new ConnectorType[5]
		{
		ConnectorType.f,
		ConnectorType.b,
		ConnectorType.c,
		ConnectorType.b,
		default(ConnectorType),
		},
		new long[] {
		-27273042329608L,
		-27273042329609L,
		-27273042329606L,
		-27273042329609L,
		-27273042329617L,
		-27273042329618L,
		-27273042329619L,
		-27273042329620L,
		-27273042329608L,
		-27273042329611L,
		}, 0L, 0L, (CodeKind)1, true, true)
		};
		return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[0], a, b, (AnimationEffectTables.BlockEntry[]) null, c, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329615L), new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329616L));
	}
}
