/*
 * Builds another fixed AnimationEffectTables value, this one with no adjust entries and no block
 * entries: seven formula terms, twelve AdjustRecord entries, four short tracks and two AdjustGuide
 * pairs. With no ShapeAdjust defaults there are no Pin terms either, so nothing here must stay
 * matched to a BlockEntry row.
 */
using Spire.Presentation;

internal class SecondaryEffectPresets
{
    public static AnimationEffectTables CreateSecondaryPreset()
    {
        // An empty array, while the block-entry argument in the constructor call below is null, so
        // consumers of these tables see both forms of an absent table.
        ShapeAdjust[] adjust = { };

        // All seven terms are named by b("", 16). The first is a Modulus term; the last three
        // carry the true flag and take -27273042329601 with ratios 1/2, 3/4 and 1/4, the reverse
        // of the default preset's 1/4, 3/4, 1/2.
        FormulaTerm[] formulas =
        {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), EffectKind.Modulus, -27273042329602, -27273042329603, 0, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, 1, -27273042329612, 20, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, 0, -27273042329611, -27273042329613, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, 0, -27273042329610, -27273042329613, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329601, 1, 2, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329601, 3, 4, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329601, 1, 4, true),

        };

        // Twelve records in three groups of four: the first four share -27273042329608 and
        // -27273042329616, the middle four pair -27273042329613 or -27273042329615 with
        // -27273042329617 or -27273042329618, and the last four share -27273042329610 with a third
        // value of 0.
        AnimationEffectTables.AdjustRecord[] guideList =
        {
            new AnimationEffectTables.AdjustRecord(-27273042329608, -27273042329609, -27273042329616),
            new AnimationEffectTables.AdjustRecord(-27273042329608, -27273042329613, -27273042329616),
            new AnimationEffectTables.AdjustRecord(-27273042329608, -27273042329614, -27273042329616),
            new AnimationEffectTables.AdjustRecord(-27273042329608, -27273042329611, -27273042329616),
            new AnimationEffectTables.AdjustRecord(-27273042329613, -27273042329609, -27273042329617),
            new AnimationEffectTables.AdjustRecord(-27273042329615, -27273042329609, -27273042329617),
            new AnimationEffectTables.AdjustRecord(-27273042329613, -27273042329611, -27273042329618),
            new AnimationEffectTables.AdjustRecord(-27273042329615, -27273042329611, -27273042329618),
            new AnimationEffectTables.AdjustRecord(-27273042329610, -27273042329609, 0),
            new AnimationEffectTables.AdjustRecord(-27273042329610, -27273042329613, 0),
            new AnimationEffectTables.AdjustRecord(-27273042329610, -27273042329614, 0),
            new AnimationEffectTables.AdjustRecord(-27273042329610, -27273042329611, 0)

        };

        // Each of the four tracks has MoveTo, one LineTo and one ArcTo in some order, then Close,
        // and carries eight values: 2 + 2 + 4 = 8, two per point command and four per arc.
        AnimationTrack[] paths =
        {
            new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.Close}, new long[]{-27273042329608, -27273042329609, -27273042329613,-27273042329609, -27273042329613,
                -27273042329613, 0, -27273042329618 }, 0, 0, CodeKind.Normal, true, true),
            new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.Close}, new long[]{-27273042329608, -27273042329614, -27273042329613,
               -27273042329613, -27273042329617, -27273042329618,-27273042329608, -27273042329611 }, 0, 0, CodeKind.Normal, true, true),
            new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.Close}, new long[]{-27273042329610, -27273042329609, -27273042329610,
                -27273042329613,-27273042329613, -27273042329613, -27273042329618, -27273042329618}, 0, 0, CodeKind.Normal, true, true),
            new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.Close}, new long[]{-27273042329615, -27273042329611 ,-27273042329613
            ,-27273042329613, -27273042329616 ,-27273042329618, -27273042329610, -27273042329611}, 0, 0, CodeKind.Normal, true, true)
        };
        return new AnimationEffectTables(adjust, formulas, guideList, null, paths, new AnimationEffectTables.AdjustGuide(-27273042329613, -27273042329613), new AnimationEffectTables.AdjustGuide(-27273042329615, -27273042329614));
    }
}
