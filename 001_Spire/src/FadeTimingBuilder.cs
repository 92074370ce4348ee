/*
 * Builds a small fixed AnimationEffectTables from literal data on each call. It holds no adjust
 * values, five formula terms, four adjust records, one closed track and two guides, with null for
 * the block entries. It takes no input and keeps no state.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class FadeTimingBuilder
{
    public static AnimationEffectTables CreateFadeTiming()
    {
        ShapeAdjust[] adjustments = new ShapeAdjust[0];

        // Four of the five terms set the final flag to true; only the first, with
        // -27273042329602L, 3 and 4, leaves it false.
        FormulaTerm[] formulas = new FormulaTerm[]
        {
            new FormulaTerm( AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329602L, 3L, 4L, false),
            new FormulaTerm( AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaTerm( AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329602L, 1L, 4L, true),
            new FormulaTerm( AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm( AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };

        AnimationEffectTables.AdjustRecord[] records = new[]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329613L),
            new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329607L, -27273042329615L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329616L),
            new AnimationEffectTables.AdjustRecord(-27273042329612L, -27273042329607L, 0L)
        };

        // The lone track's six values give one pair each to the MoveTo and the two LineTo steps
        // and none to Close. They use only 0, 1 and 2, and the two arguments after the array are 2
        // and 2, where the other builders here pass 0 and 0.
        AnimationTrack[] tracks = new AnimationTrack[]
        {
            new AnimationTrack( new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            }, new long[]
            {
                0L,
                2L,
                1L,
                0L,
                2L,
                2L
            }, 2L, 2L, CodeKind.Normal, true, true)
        };

        return new AnimationEffectTables(adjustments, formulas, records, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329607L), new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329611L));
    }

    public FadeTimingBuilder()
    {

    }
}
