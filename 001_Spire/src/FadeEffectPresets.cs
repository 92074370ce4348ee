/*
 * Builds one fixed set of preset tables through a single static factory that has no fields, inputs
 * or shared state, so it can be called at any time and in any order. The factory fills every
 * constructor argument inline: two ShapeAdjust defaults, fourteen FormulaTerms, four
 * AdjustRecords, two BlockEntries, one AnimationTrack and two AdjustGuides. Each name string comes
 * from AnimationEffectCollection.DecodeString under one local key.
 */
using Spire.Presentation.Collections;

/// <summary>
/// Holds no state and only hosts the static factory below, so no instance is ever needed.
/// </summary>
internal class FadeEffectPresets {
	/// <summary>
	/// Returns a new AnimationEffectTables with freshly built arrays on every call, so a caller
	/// that edits one result does not alter the next. Both ShapeAdjust defaults are 50000. The
	/// positive constants 27273042316901 and 27273042316902 appear both as FormulaTerm operands and
	/// in the BlockEntries: the first entry fills its first numeric triple with long.MaxValue, and
	/// the second entry fills its second triple that way.
	/// </summary>
	public static AnimationEffectTables CreateFadeTimeline()
	{
        // Every DecodeString call here receives this same value, so editing it changes the input
        // of all ShapeAdjust and FormulaTerm names at once.
        int key = 14;
        // Arguments are positional. The two AdjustGuides share a type, so swapping them still
        // compiles but hands over different values. The arrays with declared sizes must match
        // their initializer counts, or C# rejects them: adding a term means raising 14 too. Only
        // the last four terms set the final flag. The eight connectors give 14 longs, which make
        // seven pairs, one for each connector other than Close. Negative constants recur across
        // all the sections, and editing one occurrence leaves the others as they were.
        return new AnimationEffectTables(
            new Spire.Presentation.ShapeAdjust[2] {
                new Spire.Presentation.ShapeAdjust(AnimationEffectCollection.DecodeString("", key), 50000L),
                new Spire.Presentation.ShapeAdjust(AnimationEffectCollection.DecodeString("", key), 50000L)
                },
            new FormulaTerm[14] {
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.Pin, 0L, 27273042316901L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329608L, -27273042329615L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329613L, 200000L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329617L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329617L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329618L, -27273042329615L, -27273042329622L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329616L, 0L, -27273042329620L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
            },
            new AnimationEffectTables.AdjustRecord[] {
                new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329609L, -27273042329623L),
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329624L),
                new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329611L, -27273042329625L),
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
            },
            new AnimationEffectTables.BlockEntry[2] {
                new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329610L, -27273042329618L),
                new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329616L, -27273042329609L)
            },
            new AnimationTrack[1] {
                new AnimationTrack(new ConnectorType[8] {
                    ConnectorType.MoveTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.LineTo,
                    ConnectorType.Close
                }, new long[14] {
                    -27273042329608L,
                    -27273042329607L,
                    -27273042329616L,
                    -27273042329609L,
                    -27273042329616L,
                    -27273042329618L,
                    -27273042329610L,
                    -27273042329618L,
                    -27273042329610L,
                    -27273042329619L,
                    -27273042329616L,
                    -27273042329619L,
                    -27273042329616L,
                    -27273042329611L
                }, 0L, 0L, CodeKind.Normal, true, true)
            },
            new AnimationEffectTables.AdjustGuide(-27273042329621L, -27273042329618L),
            new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329619L)
        );
    }
}
