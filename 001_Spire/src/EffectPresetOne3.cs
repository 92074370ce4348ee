/// <summary>
/// Builds an AnimationEffectTables value from literal data: one ShapeAdjust of 25000, twelve
/// formula terms, four adjust records, one BlockEntry and one track, plus two AdjustGuide pairs.
/// The first formula term and the BlockEntry both contain the positive constant 27273042316901 and
/// the value 50000, so the pair is written out in two places and an edit to one leaves the other as
/// it was.
/// </summary>
internal class EffectPresetOne3
{
	public static AnimationEffectTables CreatePresetOne()
	{
		// The single adjust value, 25000, uses the same b("", 11) first argument as every formula
		// term below.
		Spire.Presentation.ShapeAdjust[] a =
		{
		new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), 25000),
		};
		// The terms run through EffectKind 11 once, then 0, then three of kind 1, four of kind 3
		// that all start with -27273042329616, and finally three of kind 0. Only those last three
		// set the final flag to true, each pairing -27273042329601 with a small literal pair (3
		// and 4, 1 and 2, 1 and 4).
		FormulaTerm[] b =
		{
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 11, 0, 27273042316901L, 50000, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 0, -27273042329604L, -27273042329612L, 100000, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 1, -27273042329610L, 0, -27273042329613L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 1, -27273042329611L, 0, -27273042329613L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 1, -27273042329602L, 0, -27273042329603L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 3, -27273042329616L, -27273042329608L, -27273042329613L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 3, -27273042329616L, -27273042329610L, -27273042329614L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 3, -27273042329616L, -27273042329613L, -27273042329609L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 3, -27273042329616L, -27273042329615L, -27273042329611L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 0, -27273042329601L, 3L, 4L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 0, -27273042329601L, 1L, 2L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), (EffectKind) 0, -27273042329601L, 1L, 4L, true),
		};
		// Only the fourth record has 0 as its third value.
		AnimationEffectTables.AdjustRecord[] c =
		{
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329621L),
		new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329622L),
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329623L),
		new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
		};
		// The BlockEntry fills its first three numeric slots with 27273042316901, 0 and 50000, the
		// same operands as the EffectKind 11 term, and leaves the next three at long.MaxValue.
		AnimationEffectTables.BlockEntry[] i =
		{
		new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329609L),
		};
		// Thirteen connectors run f first, then eleven b entries, then the default member last.
		// The 24 track values that follow are twice the twelve non-default connectors.
		AnimationTrack[] x =
		{
		new AnimationTrack(new ConnectorType[13]
		{
		ConnectorType.f,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		default(ConnectorType),
		},
		new long[] {
		-27273042329608L,
		-27273042329613L,
		-27273042329613L,
		-27273042329613L,
		-27273042329613L,
		-27273042329609L,
		-27273042329614L,
		-27273042329609L,
		-27273042329614L,
		-27273042329613L,
		-27273042329610L,
		-27273042329613L,
		-27273042329610L,
		-27273042329615L,
		-27273042329614L,
		-27273042329615L,
		-27273042329614L,
		-27273042329611L,
		-27273042329613L,
		-27273042329611L,
		-27273042329613L,
		-27273042329615L,
		-27273042329608L,
		-27273042329615L,
		}, 0L, 0L, (CodeKind)1, true, true)
		};
		// All five arrays passed here are non-null. The two AdjustGuide pairs use constants from
		// -27273042329617 to -27273042329620.
		return new AnimationEffectTables(a, b, c, i, x, new AnimationEffectTables.AdjustGuide(-27273042329617L, -27273042329619L), new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329620L));
	}
}
