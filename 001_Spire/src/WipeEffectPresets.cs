/*
 * Builds one fixed set of preset tables through a single static factory that keeps no state and
 * takes no input, so it can be called in any order. The constructor call has the same layout as
 * the fade preset above: two ShapeAdjust defaults of 0 and 16667, sixteen FormulaTerms, four
 * AdjustRecords, two BlockEntries, one AnimationTrack and two AdjustGuides. Every name comes from
 * DecodeString under one local key.
 */
using Spire.Presentation.Collections;

/// <summary>
/// Stateless holder for the static factory below; nothing here is ever instantiated or cached.
/// </summary>
internal class WipeEffectPresets {
	/// <summary>
	/// Builds a new AnimationEffectTables and new arrays on each call, so no two callers share one
	/// result. Both Pin terms take 0 first and 50000 last. Both BlockEntries also carry 0 and 50000
	/// after one of the two positive constants, and fill their second triple with long.MaxValue.
	/// Because 50000 is written separately in each of these places, changing it in one place leaves
	/// the others unchanged.
	/// </summary>
	public static AnimationEffectTables CreateWipeTimeline()
	{
        // The same value goes to every DecodeString call below, so one edit here changes the input
        // of all sixteen term names and both adjust names together.
        int key = 18;
        // Among the sixteen terms there is a single IfElse, which chooses on -27273042329620
        // between -27273042329614 and -27273042329617. The list ends with three MultiplyDivide
        // terms using the literal pairs 1/4, 1/2 and 3/4, and these are the only terms with the
        // final flag set. The nine connectors are MoveTo, seven LineTo and Close, and the 16 longs
        // give eight pairs. The first AdjustRecord has 0 as its third value. The first AdjustGuide
        // passes the same constant twice. Declared sizes of 2 and 16 must match their initializer
        // counts, or the code will not compile.
        return new AnimationEffectTables(
            new Spire.Presentation.ShapeAdjust[2] {
                new Spire.Presentation.ShapeAdjust(AnimationEffectCollection.DecodeString("", key), 0L),
                new Spire.Presentation.ShapeAdjust(AnimationEffectCollection.DecodeString("", key), 16667L)
                },
            new FormulaTerm[16] {
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.Pin, 0L, 27273042316902L, 50000L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329614L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329617L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329617L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329620L, -27273042329614L, -27273042329617L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329621L, 1L, 2L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329622L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329622L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
            },
            new AnimationEffectTables.AdjustRecord[] {
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329625L),
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329626L),
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329627L)
            },
            new AnimationEffectTables.BlockEntry[2] {
                new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329614L, -27273042329609L),
                new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329618L, -27273042329609L)
            },
            new AnimationTrack[1] {
                new AnimationTrack(new ConnectorType[9] {
                    ConnectorType.MoveTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.Close
                }, new long[16] {
                    -27273042329614L,
                    -27273042329609L,
                    -27273042329618L,
                    -27273042329609L,
                    -27273042329610L,
                    -27273042329617L,
                    -27273042329610L,
                    -27273042329616L,
                    -27273042329615L,
                    -27273042329611L,
                    -27273042329617L,
                    -27273042329611L,
                    -27273042329608L,
                    -27273042329619L,
                    -27273042329608L,
                    -27273042329614L,
                }, 0L, 0L, CodeKind.Normal, true, true)
            },
            new AnimationEffectTables.AdjustGuide(-27273042329622L, -27273042329622L),
            new AnimationEffectTables.AdjustGuide(-27273042329623L, -27273042329624L)
        );
    }
}
