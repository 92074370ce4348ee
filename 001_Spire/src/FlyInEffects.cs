/// <summary>
/// Returns a new AnimationEffectTables on each call, built from literal tables with no input and no
/// state carried between calls. It holds one adjust value, eight formula terms, four adjust
/// records, one block entry, one track and two guides. The single track is a closed path of one
/// MoveTo, four LineTo and a Close over ten coordinate constants.
/// </summary>
internal class FlyInEffects
{
	public static AnimationEffectTables CreateFlyInSequence()
	{
		// Default value 16667, the same default that the Split factory uses.
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[1]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), 16667L)
		};
		// Only the last three terms pass fmla: true, using MultiplyDivide with the pairs 1 and 4,
		// 1 and 2, then 3 and 4 on one constant operand. The fifth term is the only AddDivide in
		// this group of factories, and its last argument is 2.
		FormulaTerm[] formulas = new FormulaTerm[8]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.Pin, 0L, 27273042316901L, 50000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329613L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329613L, 1L, 2L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddDivide, -27273042329614L, -27273042329610L, 2L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, fmla: true)
		};
		// The first record is the only one whose third value is 0; the Split and Wipe factories
		// each contain a record equal to it.
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[4]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329617L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329618L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329619L)
		};
		// Passes false, fills the first three numeric slots with 27273042316901, 0 and 50000, and
		// leaves the next three at long.MaxValue.
		AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[1]
		{
			new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329614L, -27273042329609L)
		};
		// The first guide is kept in a local and passed as the sixth constructor argument; the
		// second guide is built inline at the return.
		AnimationEffectTables.AdjustGuide guide = new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329615L);
		AnimationTrack[] tracks = new AnimationTrack[1];
		int index = 0;
		ConnectorType[] connectors = new ConnectorType[6]
		{
			ConnectorType.MoveTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.LineTo,
			ConnectorType.Close
		};
		// Ten values, two for the MoveTo and two for each LineTo (2 + 4×2); Close takes none.
		long[] coordinates = new long[10]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329614L,
			-27273042329609L,
			-27273042329610L,
			-27273042329613L,
			-27273042329610L,
			-27273042329611L,
			-27273042329608L,
			-27273042329611L
		};
		// Uses CodeKind.Normal with both flags true.
		tracks[index] = new AnimationTrack(connectors, coordinates, 0L, 0L, CodeKind.Normal, true, true);
		return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, guide, new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329611L));
	}

	public FlyInEffects()
		: base()
	{
	}
}
