/*
 * Assembles a fixed AnimationEffectTables in the same layout as EightAdjustPreset, with four
 * ShapeAdjust defaults, seven MultiplyDivide terms, four AdjustRecord entries, two BlockEntry
 * handles and three AnimationTrack paths. Compared with that builder it has half the adjust,
 * stepped formula and handle entries, plus one more track. Each call allocates new arrays with
 * identical contents and keeps no state.
 */
using Spire.Presentation.Collections;
using Spire.Presentation;

internal class FourAdjustPreset
{
    public static AnimationEffectTables BuildFourAdjustPreset()
    {
        ShapeAdjust[] guides;
        FormulaTerm[] formulas;
        AnimationEffectTables.AdjustRecord[] cnxList;
        AnimationEffectTables.BlockEntry[] handles;
        AnimationTrack[] pathList;
        ConnectorType[] segments0;
        ConnectorType[] segments1;
        ConnectorType[] segments2;

        guides = new ShapeAdjust[4];
        // The defaults form two positive and negative pairs, 18750/-8333 and 112500/-38333. All
        // four are named through AnimationEffectCollection.b with argument 14.
        guides[0] = new ShapeAdjust(AnimationEffectCollection.b("", 14), 18750);
        guides[1] = new ShapeAdjust(AnimationEffectCollection.b("", 14), -8333);
        guides[2] = new ShapeAdjust(AnimationEffectCollection.b("", 14), 112500);
        guides[3] = new ShapeAdjust(AnimationEffectCollection.b("", 14), -38333);

        formulas = new FormulaTerm[7];
        // Terms 0 to 3 alternate two first operands, step the second and share 100000 with the
        // flag false. Terms 4 to 6 share one first operand, take the pairs (1,4), (1,2), (3,4) and
        // set the flag true.
        formulas[0] = new FormulaTerm(AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329603, 27273042316901, 100000, false);
        formulas[1] = new FormulaTerm(AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329602, 27273042316902, 100000, false);
        formulas[2] = new FormulaTerm(AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329603, 27273042316903, 100000, false);
        formulas[3] = new FormulaTerm(AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329602, 27273042316904, 100000, false);
        formulas[4] = new FormulaTerm(AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329601, 1, 4, true);
        formulas[5] = new FormulaTerm(AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329601, 1, 2, true);
        formulas[6] = new FormulaTerm(AnimationEffectCollection.b("", 14), EffectKind.MultiplyDivide, -27273042329601, 3, 4, true);

        cnxList = new AnimationEffectTables.AdjustRecord[4];
        // The first two values of every entry match EightAdjustPreset. Only the third values of
        // entries 1 to 3 differ, and entry 0 again passes 0.
        cnxList[0] = new AnimationEffectTables.AdjustRecord(-27273042329610, -27273042329607, 0);
        cnxList[1] = new AnimationEffectTables.AdjustRecord(-27273042329606, -27273042329611, -27273042329616);
        cnxList[2] = new AnimationEffectTables.AdjustRecord(-27273042329608, -27273042329607, -27273042329617);
        cnxList[3] = new AnimationEffectTables.AdjustRecord(-27273042329606, -27273042329609, -27273042329618);

        handles = new AnimationEffectTables.BlockEntry[2];
        // Both handles have the same shape as in EightAdjustPreset: stepped second operands from
        // terms 0 to 3 in swapped order, bounds of ±2147483647, and a closing position pair.
        handles[0] = new AnimationEffectTables.BlockEntry(false, 27273042316902, -2147483647, 2147483647, 27273042316901, -2147483647, 2147483647, -27273042329613, -27273042329612);
        handles[1] = new AnimationEffectTables.BlockEntry(false, 27273042316904, -2147483647, 2147483647, 27273042316903, -2147483647, 2147483647, -27273042329615, -27273042329614);

        pathList = new AnimationTrack[3];

        segments0 = new ConnectorType[5];
        segments0[0] = ConnectorType.MoveTo;
        segments0[1] = ConnectorType.LineTo;
        segments0[2] = ConnectorType.LineTo;
        segments0[3] = ConnectorType.LineTo;
        // Four MoveTo/LineTo points cover every combination of the two AdjustGuide pairs. The
        // first trailing flag here is false, where the matching track in EightAdjustPreset passes
        // true.
        pathList[0] = new AnimationTrack(segments0,
                new long[]
                {
                    -27273042329608, -27273042329609,
                    -27273042329610, -27273042329609,
                    -27273042329610, -27273042329611,
                    -27273042329608, -27273042329611
                },
                0, 0, CodeKind.Normal, false, false);

        // A MoveTo and one LineTo take one pair each, so two segments need four values. Both
        // points share their first value, which is also the first value of handle 0's position
        // pair.
        segments1 = new ConnectorType[2];
        segments1[0] = ConnectorType.MoveTo;
        segments1[1] = ConnectorType.LineTo;
        pathList[1] = new AnimationTrack(segments1,
                new long[]
                {
                    -27273042329613, -27273042329609,
                    -27273042329613, -27273042329611
                },
                0, 0, CodeKind.None, true, false);

        // Joins the position pairs of handle 0 and handle 1.
        segments2 = new ConnectorType[2];
        segments2[0] = ConnectorType.MoveTo;
        segments2[1] = ConnectorType.LineTo;
        pathList[2] = new AnimationTrack(segments2,
                new long[]
                {
                    -27273042329613, -27273042329612,
                    -27273042329615, -27273042329614
                },
                0, 0, CodeKind.None, true, false);

        // Identical AdjustGuide pairs to the other builders; they equal the first and third points
        // of track 0.
        return new AnimationEffectTables(guides, formulas, cnxList, handles, pathList,
            new AnimationEffectTables.AdjustGuide(-27273042329608, -27273042329609),
            new AnimationEffectTables.AdjustGuide(-27273042329610, -27273042329611));
    }
}
