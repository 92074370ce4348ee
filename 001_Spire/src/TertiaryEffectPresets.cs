/*
 * Builds a third fixed AnimationEffectTables value from literals: three ShapeAdjust defaults,
 * twenty-three formula terms, eight AdjustRecord entries, three BlockEntry rows and one
 * straight-edged track. It follows the default preset's pattern, with each of its three Pin
 * formulas mirrored by one BlockEntry triple, and everything is rebuilt on each call.
 */
using Spire.Presentation;

internal class TertiaryEffectPresets
{
    public static AnimationEffectTables CreateTertiaryPreset()
    {
        // All three defaults are 25000 and all names come from b("", 14), the same call the
        // formula terms use. The Pin term built on 27273042316902 ends in 50000 here, where the
        // default preset's ends in 25000.
        ShapeAdjust[] adjust =
         {
            new ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), 25000),
            new ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), 25000),
            new ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), 25000)
        };

        // Terms use only Pin, MultiplyDivide, AddSubtract and AddDivide. There are three Pin
        // terms, one each on 27273042316901, 27273042316902 and 27273042316903. Two AddDivide
        // terms take -27273042329617 with a divisor of 2. The true flag sits on the final three,
        // over -27273042329601 with ratios 3/4, 1/2 and 1/4, an order that differs from both other
        // presets.
        FormulaTerm[] formulas =
        {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.Pin, 0, 27273042316902, 50000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329612, 2, 1, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.Pin, 0, 27273042316901, -27273042329613, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddSubtract, 100000, 0, -27273042329613, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.Pin, 0, 27273042316903, -27273042329615, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329604, -27273042329616, 100000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329604, -27273042329612, 50000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddSubtract, -27273042329610, 0, -27273042329618, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddSubtract, -27273042329611, 0, -27273042329618, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329604, -27273042329612, 100000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddSubtract, -27273042329610, 0, -27273042329621, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddSubtract, -27273042329611, 0, -27273042329621, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329604, -27273042329614, 200000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddSubtract, -27273042329622, 0, -27273042329624, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddSubtract, -27273042329622, -27273042329624, 0, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddSubtract, -27273042329623, 0, -27273042329624, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddSubtract, -27273042329623, -27273042329624, 0, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329624, -27273042329617, -27273042329621, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddDivide, -27273042329617, -27273042329626, 2, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.AddDivide, -27273042329617, -27273042329628, 2, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329601, 3, 4, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329601, 1, 2, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329601, 1, 4, true),
        };

        // Eight records; the third value is 0 only in the last two, and the others end in
        // -27273042329632, -27273042329633 or -27273042329634.
        AnimationEffectTables.AdjustRecord[] guideList =
        {
            new AnimationEffectTables.AdjustRecord(-27273042329622, -27273042329609, -27273042329632),
            new AnimationEffectTables.AdjustRecord(-27273042329619, -27273042329617, -27273042329633),
            new AnimationEffectTables.AdjustRecord(-27273042329617, -27273042329620, -27273042329632),
            new AnimationEffectTables.AdjustRecord(-27273042329608, -27273042329623, -27273042329633),
            new AnimationEffectTables.AdjustRecord(-27273042329617, -27273042329611, -27273042329634),
            new AnimationEffectTables.AdjustRecord(-27273042329630, -27273042329628, -27273042329634),
            new AnimationEffectTables.AdjustRecord(-27273042329626, -27273042329631, 0),
            new AnimationEffectTables.AdjustRecord(-27273042329610, -27273042329617, 0)
        };

        // Three rows, each filling one triple and leaving the other at long.MaxValue: rows 1 and 3
        // fill the second triple, row 2 the first. The triples match the Pin terms in (middle,
        // first, third) order; for example Pin (0, 27273042316902, 50000) appears as
        // (27273042316902, 0, 50000). All flags are false.
        AnimationEffectTables.BlockEntry[] cxnCollection =
        {
            new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901, 0, -27273042329613, -27273042329625, -27273042329627),
            new AnimationEffectTables.BlockEntry(false, 27273042316902, 0, 50000, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329619, -27273042329609),
            new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903, 0, -27273042329615, -27273042329625, -27273042329617)
        };

        // One closed outline of MoveTo, eleven LineTo and Close, with 24 values, two for each of
        // the twelve point commands. Unlike the other presets' tracks it has no ArcTo.
        AnimationTrack[] paths =
        {
            new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo,
                            ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo,
                            ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo,
                            ConnectorType.Close},
                new long[]{
                            -27273042329608, -27273042329623, -27273042329617, -27273042329620, -27273042329617,
                            -27273042329627, -27273042329625, -27273042329627, -27273042329625, -27273042329617,
                            -27273042329619, -27273042329617, -27273042329622, -27273042329609, -27273042329610,
                            -27273042329617, -27273042329626, -27273042329617, -27273042329626, -27273042329628,
                            -27273042329617, -27273042329628, -27273042329617, -27273042329611},
                0, 0, CodeKind.Normal, true, true),
        };
        // The block-entry argument here is an array, where the secondary preset passes null.
        return new AnimationEffectTables(adjust, formulas, guideList, cxnCollection, paths, new AnimationEffectTables.AdjustGuide(-27273042329629, -27273042329627), new AnimationEffectTables.AdjustGuide(-27273042329622, -27273042329628));
    }
}
