internal partial class ShapeDataFactory
{
	/// <summary>
	/// Builds a new AnimationEffectTables from fixed literals on each call, with arguments in the
	/// same order as SampleDataFactory.BuildSampleData but every slot filled: four adjust values,
	/// seven formula terms, four adjust records, two block entries, two tracks and the same two
	/// guide pairs. The adjust values and formula terms all take the string from the same call with
	/// index 11. Nothing is read from outside, so changing a literal here changes every instance
	/// this method returns.
	/// </summary>
	public static AnimationEffectTables BuildShapeData()
	{
		// The first four formula terms pass 100000 and false, and their second arguments are the
		// values the block entries use: the first entry takes the second and first term's values,
		// the second entry the fourth and third. The last three terms share one first argument and
		// pass the pairs 1 and 4, 1 and 2, and 3 and 4 with true. The second track's four point
		// values are, in order, the last two arguments of each block entry. The first track has
		// five codes, the last left at its default, with CodeKind.NoFill.
		return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[4]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), 18750L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), -8333L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), 112500L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), -38333L)
		}, new FormulaTerm[7]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), default(EffectKind), -27273042329603L, 27273042316901L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), default(EffectKind), -27273042329602L, 27273042316902L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), default(EffectKind), -27273042329603L, 27273042316903L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), default(EffectKind), -27273042329602L, 27273042316904L, 100000L, false),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), default(EffectKind), -27273042329601L, 1L, 4L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), default(EffectKind), -27273042329601L, 1L, 2L, true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 11), default(EffectKind), -27273042329601L, 3L, 4L, true)
		}, new AnimationEffectTables.AdjustRecord[4]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329616L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329617L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329618L)
		}, new AnimationEffectTables.BlockEntry[2]
		{
			new AnimationEffectTables.BlockEntry(false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L),
			new AnimationEffectTables.BlockEntry(false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L)
		}, new AnimationTrack[2]
		{
			new AnimationTrack(new ConnectorType[5]
			{
				ConnectorType.MoveTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				ConnectorType.LineTo,
				default(ConnectorType)
			}, new long[8]
			{
				-27273042329608L,
				-27273042329609L,
				-27273042329610L,
				-27273042329609L,
				-27273042329610L,
				-27273042329611L,
				-27273042329608L,
				-27273042329611L
			}, 0L, 0L, CodeKind.NoFill, true, false),
			new AnimationTrack(new ConnectorType[2]
			{
				ConnectorType.MoveTo,
				ConnectorType.LineTo
			}, new long[4]
			{
				-27273042329613L,
				-27273042329612L,
				-27273042329615L,
				-27273042329614L
			}, 0L, 0L, default(CodeKind), true, false)
		}, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
	}
}
