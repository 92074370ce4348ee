/*
 * Builds a fixed AnimationEffectTables from literal data: an empty adjust list, twenty-three
 * formula terms, four adjust records and four connector tracks. It also supplies two guides and
 * passes null for the block entries. CreateExitTiming reads no input and keeps no state, so every
 * call allocates fresh arrays from the same literals. The large negative literals recur across
 * formulas, records, tracks and guides, and editing one occurrence leaves the others as they are.
 * Each track pairs a list of ConnectorType steps with a flat array of long values that the steps
 * consume in order.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Holds no fields; an instance carries nothing, and all data comes from the static factory below.
/// </summary>
internal class ExitTimingBuilder
{
    /// <summary>
    /// Builds the adjust, formula, record and track arrays in order, then passes them with two
    /// guides to the AnimationEffectTables constructor. Nothing is cached, so callers that ask
    /// repeatedly pay for every allocation again.
    /// </summary>
    public static AnimationEffectTables CreateExitTiming()
    {
        // No adjust values are defined here, unlike PulseTimingBuilder and WipeTimingBuilder,
        // which each supply one with a default.
        ShapeAdjust[] adjustments = new ShapeAdjust[0];

        // Twenty-three terms of MultiplyDivide and AddSubtract kinds, each taking its first
        // argument from the same AnimationEffectCollection.b call. The MultiplyDivide terms mostly
        // pair a large negative literal with small literal pairs such as 3 and 8, 7 and 8, 5 and 8
        // or 1 and 4. Each AddSubtract term has 0 as either its second or its third operand. Only
        // the last three terms set the final flag to true; they all use -27273042329601L with the
        // pairs 1 and 4, 1 and 2, and 3 and 4.
        FormulaTerm[] formulas = new[]
        {
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329604L, 3L, 8L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329612L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329607L, -27273042329612L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329612L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329604L, 3L, 4L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329617L, 7L, 8L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329617L, 3L, 4L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329617L, 5L, 8L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329617L, 3L, 8L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329617L, 1L, 4L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329613L, -27273042329619L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329613L, -27273042329620L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329613L, -27273042329622L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329615L, -27273042329618L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329615L, -27273042329619L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329615L, -27273042329620L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329615L, -27273042329621L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.AddSubtract, -27273042329615L, -27273042329622L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329617L, 1L, 8L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm( AnimationEffectCollection.b("", 7), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };

        // Four records of three longs. The first ends in 0, while the other three end in the
        // consecutive literals -27273042329632L, -27273042329633L and -27273042329634L. The second
        // and fourth records both start with -27273042329606L.
        AnimationEffectTables.AdjustRecord[] records = new[]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329632L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329633L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329634L)
        };

        // In every track the value count matches two values per MoveTo or LineTo, four per ArcTo
        // and none per Close. For example, the first track has 21 steps and 46 values: 8 for its
        // opening MoveTo, three LineTo and Close, plus 38 for the rest. Adding or removing a step
        // means adding or removing its values at the same place. The second track repeats the
        // first from its second MoveTo on, with Darken instead of Normal. The last track repeats
        // the first track's opening five steps and eight values, with both flags true.
        AnimationTrack[] tracks = new[]
        {
            new AnimationTrack( new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.Close,
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            }, new long[]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329610L,
                -27273042329609L,
                -27273042329610L,
                -27273042329611L,
                -27273042329608L,
                -27273042329611L,
                -27273042329616L,
                -27273042329625L,
                -27273042329627L,
                -27273042329613L,
                -27273042329606L,
                -27273042329625L,
                -27273042329628L,
                -27273042329625L,
                -27273042329628L,
                -27273042329624L,
                -27273042329631L,
                -27273042329631L,
                0L,
                -27273042329632L,
                -27273042329629L,
                -27273042329623L,
                -27273042329631L,
                -27273042329631L,
                -27273042329632L,
                -27273042329632L,
                -27273042329630L,
                -27273042329625L,
                -27273042329615L,
                -27273042329625L,
                -27273042329615L,
                -27273042329624L,
                -27273042329621L,
                -27273042329621L,
                -27273042329633L,
                -5400000L,
                -27273042329606L,
                -27273042329614L,
                -27273042329621L,
                -27273042329621L,
                -27273042329632L,
                -5400000L,
                -27273042329626L,
                -27273042329625L
            }, 0L, 0L, CodeKind.Normal, false, false),
            new AnimationTrack( new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            }, new long[]
            {
                -27273042329616L,
                -27273042329625L,
                -27273042329627L,
                -27273042329613L,
                -27273042329606L,
                -27273042329625L,
                -27273042329628L,
                -27273042329625L,
                -27273042329628L,
                -27273042329624L,
                -27273042329631L,
                -27273042329631L,
                0L,
                -27273042329632L,
                -27273042329629L,
                -27273042329623L,
                -27273042329631L,
                -27273042329631L,
                -27273042329632L,
                -27273042329632L,
                -27273042329630L,
                -27273042329625L,
                -27273042329615L,
                -27273042329625L,
                -27273042329615L,
                -27273042329624L,
                -27273042329621L,
                -27273042329621L,
                -27273042329633L,
                -5400000L,
                -27273042329606L,
                -27273042329614L,
                -27273042329621L,
                -27273042329621L,
                -27273042329632L,
                -5400000L,
                -27273042329626L,
                -27273042329625L
            }, 0L, 0L, CodeKind.Darken, false, false),
            new AnimationTrack( new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            }, new long[]
            {
                -27273042329616L,
                -27273042329625L,
                -27273042329626L,
                -27273042329625L,
                -27273042329626L,
                -27273042329624L,
                -27273042329621L,
                -27273042329621L,
                0L,
                -27273042329632L,
                -27273042329629L,
                -27273042329614L,
                -27273042329621L,
                -27273042329621L,
                -27273042329632L,
                -27273042329632L,
                -27273042329615L,
                -27273042329625L,
                -27273042329630L,
                -27273042329625L,
                -27273042329630L,
                -27273042329624L,
                -27273042329631L,
                -27273042329631L,
                -27273042329633L,
                -5400000L,
                -27273042329606L,
                -27273042329623L,
                -27273042329631L,
                -27273042329631L,
                -27273042329632L,
                -5400000L,
                -27273042329628L,
                -27273042329625L,
                -27273042329606L,
                -27273042329625L,
                -27273042329627L,
                -27273042329613L
            }, 0L, 0L, CodeKind.None, true, false),
            new AnimationTrack( new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            }, new long[]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329610L,
                -27273042329609L,
                -27273042329610L,
                -27273042329611L,
                -27273042329608L,
                -27273042329611L
            }, 0L, 0L, CodeKind.None, true, true)
        };

        // Block entries are passed as null here, whereas PulseTimingBuilder and WipeTimingBuilder
        // pass a one-entry array. The first guide is (-27273042329608L, -27273042329609L) and the
        // second is (-27273042329610L, -27273042329611L). These are the first and third value
        // pairs of the last track.
        return new AnimationEffectTables(adjustments, formulas, records, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
    }

    /// <summary>
    /// The empty constructor adds nothing; callers need only the static method.
    /// </summary>
    public ExitTimingBuilder()
    {

    }
}
