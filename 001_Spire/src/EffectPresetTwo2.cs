/// <summary>
/// Builds an AnimationEffectTables value from two ShapeAdjust values, eighteen formula terms, six
/// adjust records, two BlockEntry items and one track made of two connector groups, plus two
/// AdjustGuide pairs. Constants link these arrays: the operands of each EffectKind 11 term reappear
/// in one BlockEntry. The AdjustGuide pairs reuse constants that also occur in the adjust records
/// and track values.
/// </summary>
internal class EffectPresetTwo2
{
	public static AnimationEffectTables CreatePresetTwo()
	{
		// The second adjust value, 11760, is exactly half of the first, 23520.
		Spire.Presentation.ShapeAdjust[] a =
		{
		new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), 23520),
		new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), 11760),
		};
		// Both EffectKind 11 terms put 0 first, followed by 27273042316901 or 27273042316902. The
		// seventh term's 73490 over 200000 reduces to 36745 over 100000, where 36745 is the first
		// term's third operand. Both EffectKind 2 terms end in 2, and only the last three terms
		// set the final flag to true.
		FormulaTerm[] b =
		{
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 11, 0, 27273042316901L, 36745, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 0, -27273042329612L, 2, 1, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 1, 100000, 0, -27273042329613L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 11, 0, 27273042316902L, -27273042329614L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 0, -27273042329603L, -27273042329612L, 100000, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 0, -27273042329603L, -27273042329615L, 200000, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 0, -27273042329602L, 73490, 200000, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 1, -27273042329607L, 0, -27273042329617L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 1, -27273042329607L, -27273042329617L, 0, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 1, -27273042329619L, 0, -27273042329616L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 1, -27273042329620L, -27273042329616L, 0, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 1, -27273042329606L, 0, -27273042329618L, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 1, -27273042329606L, -27273042329618L, 0, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 2, -27273042329621L, -27273042329619L, 2, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 2, -27273042329620L, -27273042329622L, 2, false),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 0, -27273042329601L, 1L, 4L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 0, -27273042329601L, 1L, 2L, true),
		new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), (EffectKind) 0, -27273042329601L, 3L, 4L, true),
		};
		// The first two records share -27273042329624 as first value and 0 as third; the fourth
		// and fifth share both their first and third values.
		AnimationEffectTables.AdjustRecord[] c =
		{
		new AnimationEffectTables.AdjustRecord(-27273042329624L, -27273042329625L, 0L),
		new AnimationEffectTables.AdjustRecord(-27273042329624L, -27273042329626L, 0L),
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329622L, -27273042329627L),
		new AnimationEffectTables.AdjustRecord(-27273042329623L, -27273042329625L, -27273042329628L),
		new AnimationEffectTables.AdjustRecord(-27273042329623L, -27273042329626L, -27273042329628L),
		new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329621L, -27273042329629L),
		};
		// The first three numeric slots of each entry are long.MaxValue. The next three repeat the
		// operands of one EffectKind 11 term: 27273042316901, 0 and 36745, then 27273042316902, 0
		// and -27273042329614.
		AnimationEffectTables.BlockEntry[] i =
		{
		new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 36745, -27273042329608L, -27273042329621L),
		new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329614L, -27273042329610L, -27273042329619L),
		};
		// The ten connectors form two groups of five, each an f, three b entries and the default
		// member. Of the sixteen values, every odd position holds -27273042329623 or
		// -27273042329624. Each even-position constant appears twice in a row.
		AnimationTrack[] x =
		{
		new AnimationTrack(new ConnectorType[10]
		{
		ConnectorType.f,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		default(ConnectorType),
		ConnectorType.f,
		ConnectorType.b,
		ConnectorType.b,
		ConnectorType.b,
		default(ConnectorType),
		},
		new long[] {
		-27273042329623L,
		-27273042329621L,
		-27273042329624L,
		-27273042329621L,
		-27273042329624L,
		-27273042329619L,
		-27273042329623L,
		-27273042329619L,
		-27273042329623L,
		-27273042329620L,
		-27273042329624L,
		-27273042329620L,
		-27273042329624L,
		-27273042329622L,
		-27273042329623L,
		-27273042329622L,
		}, 0L, 0L, (CodeKind)1, true, true)
		};
		return new AnimationEffectTables(a, b, c, i, x, new AnimationEffectTables.AdjustGuide(-27273042329623L, -27273042329621L), new AnimationEffectTables.AdjustGuide(-27273042329624L, -27273042329622L));
	}
}
