/// <summary>
/// Builds a new AnimationEffectTables on each call from literal tables, the largest set among these
/// factories. It holds one adjust defaulting to 37500, twenty-seven formula terms, eight adjust
/// records, one block entry, one track and two guides. Its names come from
/// AnimationEffectCollection.b with 12 as the second argument, where the other factories pass 6.
/// The track is a single closed polygon of one MoveTo, fifteen LineTo and a Close.
/// </summary>
internal class WipeEffects
{
	public static AnimationEffectTables CreateWipeSequence()
	{
		// Single adjust with default 37500.
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[1]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), 37500L)
		};
		// After the leading Pin term come a Cosine and a Sine term, both with 2700000 as their
		// second argument. Each is followed by two AddSubtract terms on the same first constant
		// that swap their second and third arguments. Terms ten to thirteen apply the factors
		// 92388 and 38268 over 100000 to each of two operands. Terms fourteen to twenty-two are
		// AddSubtract terms on two base constants, arranged mostly in the same swapped pairs. Only
		// the last five terms pass fmla: true.
		FormulaTerm[] formulas = new FormulaTerm[27]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.Pin, 0L, 27273042316901L, 50000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.Cosine, -27273042329634L, 2700000L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329613L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329606L, -27273042329613L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.Sine, -27273042329635L, 2700000L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329616L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329607L, -27273042329616L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329634L, -27273042329612L, 50000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329635L, -27273042329612L, 50000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329619L, 92388L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329619L, 38268L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329620L, 92388L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329620L, 38268L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329621L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329622L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329606L, -27273042329622L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329606L, -27273042329621L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329623L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329624L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329607L, -27273042329624L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329607L, -27273042329623L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329620L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 12), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, fmla: true)
		};
		// The first record equals the first FlyIn record and the last Split record. Records two to
		// four share one third value and records six to eight share another; record five stands
		// alone.
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[8]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
			new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329618L, -27273042329636L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329636L),
			new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329618L, -27273042329636L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329637L),
			new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329617L, -27273042329638L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329638L),
			new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329617L, -27273042329638L)
		};
		// Same slot layout as the Blinds entries: long.MaxValue in the first three numeric slots,
		// then 27273042316901, 0 and 50000, with false as the boolean.
		AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[1]
		{
			new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329633L)
		};
		// Both constants of this guide also appear in the coordinate list below, so renumbering
		// them there affects the guide as well.
		AnimationEffectTables.AdjustGuide guide = new AnimationEffectTables.AdjustGuide(-27273042329625L, -27273042329629L);
		// One slot, assigned at index 0 before the return, so it is never null when passed on.
		AnimationTrack[] tracks = new AnimationTrack[1];
		int index = 0;
		// Seventeen connectors: a MoveTo, fifteen LineTo and a Close, giving sixteen coordinate
		// pairs for one closed outline.
		ConnectorType[] connectors = new ConnectorType[17]
		{
			ConnectorType.MoveTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.Close
		};
		// Thirty-two values, two per MoveTo and LineTo (2 + 15×2), with none for Close. Unlike the
		// Blinds and Split lists, none of these values is a literal zero.
		long[] coordinates = new long[32]
		{
			-27273042329608L,
			-27273042329607L,
			-27273042329625L,
			-27273042329630L,
			-27273042329614L,
			-27273042329617L,
			-27273042329626L,
			-27273042329629L,
			-27273042329606L,
			-27273042329609L,
			-27273042329627L,
			-27273042329629L,
			-27273042329615L,
			-27273042329617L,
			-27273042329628L,
			-27273042329630L,
			-27273042329610L,
			-27273042329607L,
			-27273042329628L,
			-27273042329631L,
			-27273042329615L,
			-27273042329618L,
			-27273042329627L,
			-27273042329632L,
			-27273042329606L,
			-27273042329611L,
			-27273042329626L,
			-27273042329632L,
			-27273042329614L,
			-27273042329618L,
			-27273042329625L,
			-27273042329631L
		};
		// Uses CodeKind.Normal with both flags true, as in FlyIn and Split.
		tracks[index] = new AnimationTrack(connectors, coordinates, 0L, 0L, CodeKind.Normal, true, true);
		// The second guide is built inline; like the first, both of its constants also appear in
		// the coordinate list.
		return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, guide, new AnimationEffectTables.AdjustGuide(-27273042329628L, -27273042329632L));
	}

	/// <summary>
	/// The factory is static, so this empty constructor is not needed to obtain the tables.
	/// </summary>
	public WipeEffects()
		: base()
	{
	}
}
