/// <summary>
/// Builds a new AnimationEffectTables on each call to its static factory, using only literal
/// tables. The tables are two adjust values, nineteen formula terms, three adjust records, two
/// block entries, two tracks and two guides. No input is read and no state is kept between calls,
/// so every call returns new arrays holding the same values. Both tracks use the same twenty-two
/// coordinate constants. The first track's connectors end in Close; the second track drops that
/// Close and takes different CodeKind and flag arguments.
/// </summary>
internal class BlindsEffects
{
	public static AnimationEffectTables CreateBlindsSequence()
	{
		// Default values 8333 and 50000 are the only plain inputs here; the rest of the tables are
		// fixed long constants and literal arguments.
		Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[2]
		{
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), 8333L),
			new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), 50000L)
		};
		// Only the last four terms pass fmla: true. Each of them is a MultiplyDivide on a constant
		// operand with the multiplier and divisor pairs 1 and 2, 1 and 4, 1 and 2, then 3 and 4.
		// The Cosine and Sine terms both take 2700000 as their second argument and 0 as their
		// third.
		FormulaTerm[] formulas = new FormulaTerm[19]
		{
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.Pin, 0L, 27273042316902L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, 100000L, 0L, -27273042329612L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.Min, -27273042329613L, -27273042329612L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329614L, 1L, 2L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329615L, -27273042329603L, -27273042329604L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.Pin, 0L, 27273042316901L, -27273042329616L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329604L, -27273042329617L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329619L, 0L, -27273042329618L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329618L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.Cosine, -27273042329627L, 2700000L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.Sine, -27273042329618L, 2700000L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329608L, -27273042329622L, 0L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329618L, 0L, -27273042329623L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.AddSubtract, -27273042329611L, -27273042329623L, -27273042329618L),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, fmla: true),
			new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("\0", 6), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, fmla: true)
		};
		// Three records of three constants each; the first and third share their first value.
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[3]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329609L, -27273042329628L),
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329619L, -27273042329629L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329611L, -27273042329630L)
		};
		// Both entries pass false and leave their first three numeric slots at long.MaxValue while
		// filling the next three. The FlyIn and Split entries use the opposite arrangement.
		AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[2]
		{
			new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, -27273042329616L, -27273042329606L, -27273042329618L),
			new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316902L, 0L, 100000L, -27273042329610L, -27273042329619L)
		};
		// Both slots are assigned below, at index and outlineIndex, before the return, so neither
		// is left null when the array reaches the constructor.
		AnimationTrack[] tracks = new AnimationTrack[2];
		int index = 0;
		// Eight connectors: one MoveTo, four ArcTo, two LineTo and a Close. The 22 coordinate
		// values below line up as two per MoveTo and LineTo and four per ArcTo (2 + 2×2 + 4×4 =
		// 22), with none for Close. Adding or removing a connector therefore shifts every later
		// group of values.
		ConnectorType[] fillConnectors = new ConnectorType[8]
		{
			ConnectorType.MoveTo,
			ConnectorType.ArcTo,
			ConnectorType.LineTo,
			ConnectorType.ArcTo,
			ConnectorType.ArcTo,
			ConnectorType.LineTo,
			ConnectorType.ArcTo,
			ConnectorType.Close
		};
		// Every four-value ArcTo group here begins with the same two constants. The only literal
		// values are -5400000, which appears twice, and 0, which appears once. This track uses
		// CodeKind.Normal with both flags false.
		tracks[index] = new AnimationTrack(fillConnectors, new long[22]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329627L,
			-27273042329618L,
			-27273042329630L,
			-27273042329628L,
			-27273042329606L,
			-27273042329620L,
			-27273042329627L,
			-27273042329618L,
			-27273042329629L,
			-5400000L,
			-27273042329627L,
			-27273042329618L,
			-27273042329630L,
			-5400000L,
			-27273042329606L,
			-27273042329621L,
			-27273042329627L,
			-27273042329618L,
			0L,
			-27273042329628L
		}, 0L, 0L, CodeKind.Normal, false, false);
		int outlineIndex = 1;
		// This is the fill list without its final Close. Because Close takes no coordinates, the
		// same 22 values still line up with these seven connectors.
		ConnectorType[] outlineConnectors = new ConnectorType[7]
		{
			ConnectorType.MoveTo,
			ConnectorType.ArcTo,
			ConnectorType.LineTo,
			ConnectorType.ArcTo,
			ConnectorType.ArcTo,
			ConnectorType.LineTo,
			ConnectorType.ArcTo
		};
		// The coordinates repeat the fill track element for element, but this track takes
		// CodeKind.None and both flags true. A change to one coordinate list needs the same change
		// in the other to keep the two tracks' shape data identical.
		tracks[outlineIndex] = new AnimationTrack(outlineConnectors, new long[22]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329627L,
			-27273042329618L,
			-27273042329630L,
			-27273042329628L,
			-27273042329606L,
			-27273042329620L,
			-27273042329627L,
			-27273042329618L,
			-27273042329629L,
			-5400000L,
			-27273042329627L,
			-27273042329618L,
			-27273042329630L,
			-5400000L,
			-27273042329606L,
			-27273042329621L,
			-27273042329627L,
			-27273042329618L,
			0L,
			-27273042329628L
		}, 0L, 0L, CodeKind.None, true, true);
		// The two guides are passed after the tracks, in this order. The arrays built in this call
		// go straight to the constructor.
		return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329625L), new AnimationEffectTables.AdjustGuide(-27273042329624L, -27273042329626L));
	}

	public BlindsEffects()
		: base()
	{
	}
}
