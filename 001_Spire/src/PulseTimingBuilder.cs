/*
 * Builds a fixed AnimationEffectTables on each call from literal data. Unlike ExitTimingBuilder
 * and FadeTimingBuilder, it supplies one adjust value with a default and one block entry. The Pin
 * term and the block entry both carry 27273042316901L with the literals 0 and 25000, and the
 * adjust default 8333 lies between those two. Two tracks share an identical 44-value array and
 * differ in one step, the final Close, their CodeKind and their flags. It keeps no state and needs
 * no earlier call.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class PulseTimingBuilder
{
    public static AnimationEffectTables CreatePulseTiming()
    {
        // One adjust value with default 8333; its first argument comes from the same
        // AnimationEffectCollection.b call, with 10 as the second argument, as every formula term
        // here.
        ShapeAdjust[] adjustments = new ShapeAdjust[]
        {
            new ShapeAdjust(AnimationEffectCollection.b("", 10), 8333L)
        };

        // Fifteen terms: one Pin, then MultiplyDivide and AddSubtract terms. The MultiplyDivide
        // terms take 100000 or 50000 as their third operand, or the pair 29289 and 100000. The
        // last three are the only ones with the final flag true. They reuse -27273042329601L with
        // 3 and 4, 1 and 2, and 1 and 4, in the reverse order of ExitTimingBuilder.
        FormulaTerm[] formulas = new[]
        {
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.Pin, 0L, 27273042316901L, 25000L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 50000L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329614L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329613L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329613L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329613L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.MultiplyDivide, -27273042329613L, 29289L, 100000L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.AddSubtract, -27273042329613L, -27273042329620L, 0L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329621L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329620L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm( AnimationEffectCollection.b("", 10), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };

        // Laid out like FadeTimingBuilder's records: the first and third start with
        // -27273042329606L, the second and fourth have -27273042329607L as their second value, and
        // only the last has 0 as its third value.
        AnimationEffectTables.AdjustRecord[] records = new[]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329624L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329625L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329626L),
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
        };

        // A single entry whose flag is false and whose next three values are long.MaxValue. Its
        // next three repeat the Pin term's literals in the order 27273042316901, 0, 25000. It ends
        // with -27273042329608L and -27273042329613L.
        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[]
        {
            new AnimationEffectTables.BlockEntry( false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 25000L, -27273042329608L, -27273042329613L)
        };

        // Both tracks take the same 44 values: 2 for the MoveTo, 32 for eight ArcTo groups of
        // four, and 10 for five LineTo pairs. Every ArcTo group starts with -27273042329613L
        // twice. The second track changes the eighth step from LineTo to MoveTo and drops Close,
        // so it splits into two runs that are not closed. Because MoveTo and LineTo both take two
        // values, the array needs no change, but any other swap would shift every later value.
        AnimationTrack[] tracks = new[]
        {
            new AnimationTrack( new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.Close
            }, new long[]
            {
                -27273042329614L,
                -27273042329611L,
                -27273042329613L,
                -27273042329613L,
                -27273042329626L,
                -27273042329626L,
                -27273042329613L,
                -27273042329618L,
                -27273042329613L,
                -27273042329613L,
                0L,
                -5400000L,
                -27273042329613L,
                -27273042329613L,
                -27273042329626L,
                -5400000L,
                -27273042329613L,
                -27273042329613L,
                -27273042329613L,
                -27273042329613L,
                -27273042329625L,
                -27273042329626L,
                -27273042329615L,
                -27273042329609L,
                -27273042329613L,
                -27273042329613L,
                -27273042329624L,
                -27273042329626L,
                -27273042329616L,
                -27273042329617L,
                -27273042329613L,
                -27273042329613L,
                -27273042329625L,
                -5400000L,
                -27273042329613L,
                -27273042329613L,
                -27273042329624L,
                -5400000L,
                -27273042329616L,
                -27273042329619L,
                -27273042329613L,
                -27273042329613L,
                0L,
                -27273042329626L
            }, 0L, 0L, CodeKind.Normal, false, false),
            new AnimationTrack( new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.MoveTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo
            }, new long[]
            {
                -27273042329614L,
                -27273042329611L,
                -27273042329613L,
                -27273042329613L,
                -27273042329626L,
                -27273042329626L,
                -27273042329613L,
                -27273042329618L,
                -27273042329613L,
                -27273042329613L,
                0L,
                -5400000L,
                -27273042329613L,
                -27273042329613L,
                -27273042329626L,
                -5400000L,
                -27273042329613L,
                -27273042329613L,
                -27273042329613L,
                -27273042329613L,
                -27273042329625L,
                -27273042329626L,
                -27273042329615L,
                -27273042329609L,
                -27273042329613L,
                -27273042329613L,
                -27273042329624L,
                -27273042329626L,
                -27273042329616L,
                -27273042329617L,
                -27273042329613L,
                -27273042329613L,
                -27273042329625L,
                -5400000L,
                -27273042329613L,
                -27273042329613L,
                -27273042329624L,
                -5400000L,
                -27273042329616L,
                -27273042329619L,
                -27273042329613L,
                -27273042329613L,
                0L,
                -27273042329626L
            }, 0L, 0L, CodeKind.None, true, true)
        };

        // The start guide uses -27273042329621L for both of its values.
        AnimationEffectTables.AdjustGuide startGuide = new AnimationEffectTables.AdjustGuide(-27273042329621L, -27273042329621L);
        AnimationEffectTables.AdjustGuide endGuide = new AnimationEffectTables.AdjustGuide(-27273042329622L, -27273042329623L);
        // Unlike ExitTimingBuilder and FadeTimingBuilder, the block array passed here is not null.
        return new AnimationEffectTables(adjustments, formulas, records, blocks, tracks, startGuide, endGuide);
    }

    /// <summary>
    /// The empty constructor adds nothing; callers need only the static method.
    /// </summary>
    public PulseTimingBuilder()
    {

    }
}
