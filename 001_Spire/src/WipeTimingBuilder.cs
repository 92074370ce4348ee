/*
 * Builds a fixed AnimationEffectTables on each call with one adjust value defaulting to 50000,
 * nine formula terms, four records, one block entry and one closed four-point track. The Pin term
 * and the block entry share 27273042316901L with the literals 0 and 100000, and 50000 lies between
 * those two. It takes no input and keeps no state.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class WipeTimingBuilder
{
    public static AnimationEffectTables CreateWipeTiming()
    {
        ShapeAdjust[] adjustments = new[]
        {
            new ShapeAdjust( AnimationEffectCollection.b("", 3), 50000L)
        };

        // Nine terms, and only this builder uses EffectKind.AddDivide, in two terms that each end
        // with the literal 2. Only the last two terms set the final flag to true.
        FormulaTerm[] formulas = new[]
        {
            new FormulaTerm( AnimationEffectCollection.b("", 3), EffectKind.Pin, 0L, 27273042316901L, 100000L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329602L, -27273042329612L, 100000L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329613L, 1L, 2L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 3), EffectKind.AddDivide, -27273042329613L, -27273042329610L, 2L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329616L, 1L, 2L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 3), EffectKind.AddDivide, -27273042329616L, -27273042329611L, 2L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm( AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };

        // The second and third records share the third value -27273042329619L, and only the first
        // ends in 0.
        AnimationEffectTables.AdjustRecord[] records = new[]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329618L, -27273042329619L),
            new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329617L, -27273042329619L),
            new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329609L, -27273042329620L)
        };

        // The entry's last two values, -27273042329608L and -27273042329616L, are also the track's
        // first value pair.
        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[]
        {
            new AnimationEffectTables.BlockEntry( false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329608L, -27273042329616L)
        };

        // Eight values: one pair for the MoveTo and for each of the three LineTo steps, and none
        // for Close.
        AnimationTrack[] tracks = new AnimationTrack[]
        {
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
                -27273042329616L,
                -27273042329613L,
                -27273042329609L,
                -27273042329610L,
                -27273042329609L,
                -27273042329608L,
                -27273042329611L
            }, 0L, 0L, CodeKind.Normal, true, true)
        };

        AnimationEffectTables.AdjustGuide startGuide = new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L);
        AnimationEffectTables.AdjustGuide endGuide = new AnimationEffectTables.AdjustGuide(-27273042329615L, -27273042329618L);
        return new AnimationEffectTables(adjustments, formulas, records, blocks, tracks, startGuide, endGuide);
    }

    /// <summary>
    /// The empty constructor adds nothing; callers need only the static method.
    /// </summary>
    public WipeTimingBuilder()
    {

    }
}
