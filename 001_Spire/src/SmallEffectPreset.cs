/*
 * Builds a fixed AnimationEffectTables from two ShapeAdjust defaults, ten formula terms, two
 * BlockEntry handles and one AnimationTrack made of three cubic curves. Where the other builders
 * pass an AdjustRecord array, this one passes null. Each call allocates new arrays and keeps no
 * state.
 */
using Spire.Presentation.Collections;
using Spire.Presentation;

internal class SmallEffectPreset
{
    public static AnimationEffectTables BuildSmallEffectPreset()
    {
        ShapeAdjust[] guides;
        FormulaTerm[] formulas;
        AnimationEffectTables.BlockEntry[] handles;
        AnimationTrack[] pathList;
        ConnectorType[] segments;

        guides = new ShapeAdjust[2];
        // Both defaults are 50000, named through AnimationEffectCollection.b with argument 8.
        guides[0] = new ShapeAdjust(AnimationEffectCollection.b("", 8), 50000);
        guides[1] = new ShapeAdjust(AnimationEffectCollection.b("", 8), 50000);

        formulas = new FormulaTerm[10];
        // Terms 0 and 5 are MultiplyDivide terms that take the two values the handles bound and
        // 100000 as third operand. The other eight are AddDivide terms, each pairing two values
        // with 2 as third operand.
        formulas[0] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.MultiplyDivide, -27273042329602, 27273042316901, 100000, false);
        formulas[1] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.AddDivide, -27273042329608, -27273042329612, 2, false);
        formulas[2] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.AddDivide, -27273042329610, -27273042329612, 2, false);
        formulas[3] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.AddDivide, -27273042329612, -27273042329614, 2, false);
        formulas[4] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.AddDivide, -27273042329614, -27273042329610, 2, false);
        formulas[5] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.MultiplyDivide, -27273042329603, 27273042316902, 100000, false);
        formulas[6] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.AddDivide, -27273042329609, -27273042329617, 2, false);
        formulas[7] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.AddDivide, -27273042329609, -27273042329618, 2, false);
        formulas[8] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.AddDivide, -27273042329618, -27273042329617, 2, false);
        formulas[9] = new FormulaTerm(AnimationEffectCollection.b("", 8), EffectKind.AddDivide, -27273042329611, -27273042329617, 2, false);

        handles = new AnimationEffectTables.BlockEntry[2];
        // Handle 0 fills its first triple with bounds ±2147483647 and long.MaxValue in the second;
        // handle 1 does the reverse.
        handles[0] = new AnimationEffectTables.BlockEntry(false, 27273042316901, -2147483647, 2147483647, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612, -27273042329618);
        handles[1] = new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902, -2147483647, 2147483647, -27273042329614, -27273042329617);

        pathList = new AnimationTrack[1];

        segments = new ConnectorType[4];
        // A MoveTo takes one pair and each CubicBezierTo three, so 1 + 3×3 = 10 pairs, the twenty
        // values below. The first pair is the first AdjustGuide pair and the last pair is the
        // second.
        segments[0] = ConnectorType.MoveTo;
        segments[1] = ConnectorType.CubicBezierTo;
        segments[2] = ConnectorType.CubicBezierTo;
        segments[3] = ConnectorType.CubicBezierTo;
        // Of all tracks in these builders, only this one passes true for both trailing flags.
        pathList[0] = new AnimationTrack(segments,
                new long[]
                {
                    -27273042329608, -27273042329609,
                    -27273042329613, -27273042329609,
                    -27273042329612, -27273042329619,
                    -27273042329612, -27273042329618,
                    -27273042329612, -27273042329620,
                    -27273042329615, -27273042329617,
                    -27273042329614, -27273042329617,
                    -27273042329616, -27273042329617,
                    -27273042329610, -27273042329621,
                    -27273042329610, -27273042329611
                },
                0, 0, CodeKind.None, true, true);

        // The null sits in the AdjustRecord position, so the constructor gets no record array for
        // this table set.
        return new AnimationEffectTables(guides, formulas, null, handles, pathList,
            new AnimationEffectTables.AdjustGuide(-27273042329608, -27273042329609),
            new AnimationEffectTables.AdjustGuide(-27273042329610, -27273042329611));
    }
}
