/// <summary>
/// Builds a new AnimationEffectTables per call from fixed literal tables, with the same structure
/// as the FlyIn factory. It shares that factory's adjust default of 16667, its first two formula
/// terms and the slot layout of its single block entry. It has ten formula terms and its own adjust
/// records. Its one closed track alternates ArcTo and LineTo connectors, and its first guide
/// repeats one constant in both positions.
/// </summary>
internal class SplitEffects
{
	public static AnimationEffectTables CreateSplitSequence()
	{
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[1]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), 16667L)
		};
		// The fifth term passes 29289 and 100000 as its MultiplyDivide arguments. The last three
		// terms pass fmla: true with the pairs 3 and 4, 1 and 2, then 1 and 4, the reverse of the
		// order in FlyIn.
		FormulaTerm[] formulas = new FormulaTerm[10]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.Pin, 0L, 27273042316901L, 50000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329613L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329613L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329613L, 29289L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329616L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329616L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, fmla: true)
		};
		// The last record, whose third value is 0, equals the first FlyIn record.
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[4]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329619L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329620L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329621L),
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
		};
		// The layout matches the FlyIn entry; only the seventh numeric argument differs.
		AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[1]
		{
			new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329613L, -27273042329609L)
		};
		// Both arguments are the same constant.
		AnimationEffectTables.AdjustGuide guide = new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329616L);
		AnimationTrack[] tracks = new AnimationTrack[1];
		int index = 0;
		// Nine connectors: a MoveTo, then four ArcTo and three LineTo in alternation, then a
		// Close.
		ConnectorType[] connectors = new ConnectorType[9]
		{
			ConnectorType.MoveTo,
			ConnectorType.ArcTo,
			ConnectorType.LineTo,
			ConnectorType.ArcTo,
			ConnectorType.LineTo,
			ConnectorType.ArcTo,
			ConnectorType.LineTo,
			ConnectorType.ArcTo,
			ConnectorType.Close
		};
		// Twenty-four values: 2 for the MoveTo, 4 for each ArcTo and 2 for each LineTo (2 + 16 +
		// 6). Each ArcTo group starts with -27273042329613 twice and ends with -27273042329621,
		// and the first of these constants fills ten slots, so changing it in one place leaves the
		// others as they were.
		long[] coordinates = new long[24]
		{
			-27273042329608L,
			-27273042329613L,
			-27273042329613L,
			-27273042329613L,
			-27273042329620L,
			-27273042329621L,
			-27273042329614L,
			-27273042329609L,
			-27273042329613L,
			-27273042329613L,
			-27273042329619L,
			-27273042329621L,
			-27273042329610L,
			-27273042329615L,
			-27273042329613L,
			-27273042329613L,
			0L,
			-27273042329621L,
			-27273042329613L,
			-27273042329611L,
			-27273042329613L,
			-27273042329613L,
			-27273042329621L,
			-27273042329621L
		};
		// Uses CodeKind.Normal with both flags true, as in FlyIn.
		tracks[index] = new AnimationTrack(connectors, coordinates, 0L, 0L, CodeKind.Normal, true, true);
		return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, guide, new AnimationEffectTables.AdjustGuide(-27273042329617L, -27273042329618L));
	}

	public SplitEffects()
		: base()
	{
	}
}
