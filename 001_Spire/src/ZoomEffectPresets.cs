/*
 * Builds one fixed set of preset tables through a static factory with no inputs, fields or shared
 * state, so calls need no order and each returns its own object. It has the same argument layout
 * as the fade and wipe presets, but more content: thirty-seven FormulaTerms, five AdjustRecords, a
 * single BlockEntry, and a track of sixteen points. Most of the terms are IfElse selections. All
 * names come from DecodeString with one local key, and the two ShapeAdjust defaults are -20833 and
 * 62500.
 */
using Spire.Presentation.Collections;

/// <summary>
/// Stateless host for one static factory. It has no constructor logic or fields, so nothing carries
/// over between calls and no instance is needed.
/// </summary>
internal class ZoomEffectPresets {
	/// <summary>
	/// A new AnimationEffectTables and new arrays are built on every call. The first ShapeAdjust
	/// default is negative, unlike the defaults in the other presets. The single BlockEntry fills
	/// both numeric triples: each pairs one positive constant with -2147483647 and 2147483647, the
	/// magnitude of int.MaxValue, where the other presets use 0 with 50000 or 100000 and
	/// long.MaxValue placeholders. The first two terms pair -27273042329602 and -27273042329603
	/// with those two positive constants and 100000. The two Absolute terms take 0 for both
	/// trailing operands.
	/// </summary>
	public static AnimationEffectTables CreateZoomTimeline()
	{
        // Passed to every DecodeString call in the method, so changing it changes the input of all
        // thirty-seven term names and both adjust names in one step.
        int key = 4;
        // Terms 11–12 and 15–16 are IfElse choices on -27273042329612 and on -27273042329613. Each
        // chooses between 7 and 2, or between 10 and 5. Each result then feeds a MultiplyDivide
        // term with 12 as its last operand. Terms 19–34 form eight IfElse pairs: the first term of
        // each pair tests -27273042329612 or -27273042329613 in turn, and the second tests
        // -27273042329621. The three final terms alone set the flag. The 17 connectors give 32
        // longs, which make 16 pairs. The third and fifth AdjustRecords share the same third
        // value.
        return new AnimationEffectTables(
            new Spire.Presentation.ShapeAdjust[2] {
                new Spire.Presentation.ShapeAdjust(AnimationEffectCollection.DecodeString("", key), -20833L),
                new Spire.Presentation.ShapeAdjust(AnimationEffectCollection.DecodeString("", key), 62500L)
                },
            new FormulaTerm[37] {
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329614L, 0L, -27273042329606L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329607L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329612L, -27273042329603L, -27273042329602L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.Absolute, -27273042329613L, 0L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.Absolute, -27273042329618L, 0L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.AddSubtract, -27273042329619L, 0L, -27273042329620L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329612L, 7L, 2L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329612L, 10L, 5L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329622L, 12L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329623L, 12L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329613L, 7L, 2L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329613L, 10L, 5L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329626L, 12L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329627L, 12L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329612L, -27273042329608L, -27273042329614L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329621L, -27273042329608L, -27273042329630L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329613L, -27273042329624L, -27273042329614L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329621L, -27273042329632L, -27273042329624L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329612L, -27273042329614L, -27273042329610L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329621L, -27273042329610L, -27273042329634L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329613L, -27273042329614L, -27273042329624L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329621L, -27273042329636L, -27273042329624L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329612L, -27273042329628L, -27273042329615L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329621L, -27273042329628L, -27273042329638L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329613L, -27273042329609L, -27273042329615L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329621L, -27273042329640L, -27273042329609L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329612L, -27273042329615L, -27273042329628L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329621L, -27273042329628L, -27273042329642L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329613L, -27273042329615L, -27273042329611L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.IfElse, -27273042329621L, -27273042329644L, -27273042329611L, false),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.DecodeString("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
            },
            new AnimationEffectTables.AdjustRecord[] {
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329646L),
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329647L),
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329648L),
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329615L, -27273042329648L)
            },
            new AnimationEffectTables.BlockEntry[1] {
                new AnimationEffectTables.BlockEntry(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
            },
            new AnimationTrack[1] {
                new AnimationTrack(new ConnectorType[17] {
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
                }, new long[32] {
                    -27273042329608L,
                    -27273042329609L,
                    -27273042329624L,
                    -27273042329609L,
                    -27273042329633L,
                    -27273042329641L,
                    -27273042329625L,
                    -27273042329609L,
                    -27273042329610L,
                    -27273042329609L,
                    -27273042329610L,
                    -27273042329628L,
                    -27273042329635L,
                    -27273042329643L,
                    -27273042329610L,
                    -27273042329629L,
                    -27273042329610L,
                    -27273042329611L,
                    -27273042329625L,
                    -27273042329611L,
                    -27273042329637L,
                    -27273042329645L,
                    -27273042329624L,
                    -27273042329611L,
                    -27273042329608L,
                    -27273042329611L,
                    -27273042329608L,
                    -27273042329629L,
                    -27273042329631L,
                    -27273042329639L,
                    -27273042329608L,
                    -27273042329628L
                }, 0L, 0L, CodeKind.Normal, true, true)
            },
            new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L),
            new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L)
        );
    }
}
