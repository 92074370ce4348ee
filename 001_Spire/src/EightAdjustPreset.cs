/*
 * Builds one fixed AnimationEffectTables from eight ShapeAdjust defaults, eleven MultiplyDivide
 * formula terms, four AdjustRecord entries, four BlockEntry handles and two AnimationTrack paths,
 * then adds two AdjustGuide pairs. Nothing is read from outside and nothing is kept, so each call
 * fills new arrays with the same contents. The arrays are filled position by position and passed
 * together to one constructor, so the receiving code sees each entry by its index.
 */
using Spire.Presentation.Collections;
using Spire.Presentation;

internal class EightAdjustPreset
{
    /// <summary>
    /// Static and parameterless; the returned object is built fresh on every call and no field of
    /// the class holds it.
    /// </summary>
    public static AnimationEffectTables BuildEightAdjustPreset()
    {
        ShapeAdjust[] guides;
        FormulaTerm[] formulas;
        AnimationEffectTables.AdjustRecord[] cnxList;
        AnimationEffectTables.BlockEntry[] handles;
        AnimationTrack[] pathList;
        ConnectorType[] segments0;
        ConnectorType[] segments1;

        // The defaults come in positive and negative pairs: 18750/-8333, 18750/-16667,
        // 100000/-16667, 112963/-8333. Every name comes from the same call,
        // AnimationEffectCollection.b("", 3).
        guides = new ShapeAdjust[8];
        guides[0] = new ShapeAdjust(AnimationEffectCollection.b("", 3), 18750);
        guides[1] = new ShapeAdjust(AnimationEffectCollection.b("", 3), -8333);
        guides[2] = new ShapeAdjust(AnimationEffectCollection.b("", 3), 18750);
        guides[3] = new ShapeAdjust(AnimationEffectCollection.b("", 3), -16667);
        guides[4] = new ShapeAdjust(AnimationEffectCollection.b("", 3), 100000);
        guides[5] = new ShapeAdjust(AnimationEffectCollection.b("", 3), -16667);
        guides[6] = new ShapeAdjust(AnimationEffectCollection.b("", 3), 112963);
        guides[7] = new ShapeAdjust(AnimationEffectCollection.b("", 3), -8333);

        // Terms 0 to 7 alternate between two first operands, step their second operand through
        // consecutive values, and share 100000 as the third operand with the flag false. Terms 8
        // to 10 share one first operand, take the number pairs (1,4), (1,2) and (3,4), and set the
        // flag true.
        formulas = new FormulaTerm[11];
        formulas[0] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329603, 27273042316901, 100000, false);
        formulas[1] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329602, 27273042316902, 100000, false);
        formulas[2] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329603, 27273042316903, 100000, false);
        formulas[3] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329602, 27273042316904, 100000, false);
        formulas[4] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329603, 27273042316905, 100000, false);
        formulas[5] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329602, 27273042316906, 100000, false);
        formulas[6] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329603, 27273042316907, 100000, false);
        formulas[7] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329602, 27273042316908, 100000, false);
        formulas[8] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329601, 1, 4, true);
        formulas[9] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329601, 1, 2, true);
        formulas[10] = new FormulaTerm(AnimationEffectCollection.b("", 3), EffectKind.MultiplyDivide, -27273042329601, 3, 4, true);

        // Entry 0 passes 0 as its third value, where entries 1 to 3 each pass a large negative
        // constant.
        cnxList = new AnimationEffectTables.AdjustRecord[4];
        cnxList[0] = new AnimationEffectTables.AdjustRecord(-27273042329610, -27273042329607, 0);
        cnxList[1] = new AnimationEffectTables.AdjustRecord(-27273042329606, -27273042329611, -27273042329620);
        cnxList[2] = new AnimationEffectTables.AdjustRecord(-27273042329608, -27273042329607, -27273042329621);
        cnxList[3] = new AnimationEffectTables.AdjustRecord(-27273042329606, -27273042329609, -27273042329622);

        // Each handle takes two of the stepped second operands from terms 0 to 7, even one first,
        // then odd one. Each of these is bounded by -2147483647 and 2147483647, and each handle
        // ends in a pair of negative constants. The four entries differ only in these values.
        handles = new AnimationEffectTables.BlockEntry[4];
        handles[0] = new AnimationEffectTables.BlockEntry(false, 27273042316902, -2147483647, 2147483647, 27273042316901, -2147483647, 2147483647, -27273042329613, -27273042329612);
        handles[1] = new AnimationEffectTables.BlockEntry(false, 27273042316904, -2147483647, 2147483647, 27273042316903, -2147483647, 2147483647, -27273042329615, -27273042329614);
        handles[2] = new AnimationEffectTables.BlockEntry(false, 27273042316906, -2147483647, 2147483647, 27273042316905, -2147483647, 2147483647, -27273042329617, -27273042329616);
        handles[3] = new AnimationEffectTables.BlockEntry(false, 27273042316908, -2147483647, 2147483647, 27273042316907, -2147483647, 2147483647, -27273042329619, -27273042329618);

        pathList = new AnimationTrack[2];

        // One MoveTo and three LineTo segments take one coordinate pair each, which matches the
        // eight values below. The pairs are every combination of the two values in each
        // AdjustGuide pair passed at the end.
        segments0 = new ConnectorType[5];
        segments0[0] = ConnectorType.MoveTo;
        segments0[1] = ConnectorType.LineTo;
        segments0[2] = ConnectorType.LineTo;
        segments0[3] = ConnectorType.LineTo;
        pathList[0] = new AnimationTrack(segments0,
                new long[]
                {
                    -27273042329608, -27273042329609,
                    -27273042329610, -27273042329609,
                    -27273042329610, -27273042329611,
                    -27273042329608, -27273042329611
                },
                0, 0, CodeKind.Normal, true, false);

        // The four points here are the position pairs that end the four handles, in handle order.
        segments1 = new ConnectorType[4];
        segments1[0] = ConnectorType.MoveTo;
        segments1[1] = ConnectorType.LineTo;
        segments1[2] = ConnectorType.LineTo;
        segments1[3] = ConnectorType.LineTo;
        // Passes CodeKind.None, where track 0 passes CodeKind.Normal; the flags after it match
        // track 0.
        pathList[1] = new AnimationTrack(segments1,
                new long[]
                {
                    -27273042329613, -27273042329612,
                    -27273042329615, -27273042329614,
                    -27273042329617, -27273042329616,
                    -27273042329619, -27273042329618
                },
                0, 0, CodeKind.None, true, false);

        // These pairs are the first and third points of track 0.
        return new AnimationEffectTables(guides, formulas, cnxList, handles, pathList,
            new AnimationEffectTables.AdjustGuide(-27273042329608, -27273042329609),
            new AnimationEffectTables.AdjustGuide(-27273042329610, -27273042329611));
    }
}
