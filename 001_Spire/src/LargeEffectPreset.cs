/*
 * Builds a fixed AnimationEffectTables from three ShapeAdjust defaults and forty-six formula terms
 * of six kinds: MultiplyDivide, Pin, AddDivide, AddSubtract, SquareRoot and ArcTan. It adds five
 * AdjustRecord entries, three BlockEntry handles and three AnimationTrack paths that mix LineTo
 * and QuadBezierTo segments. The builder takes no input and keeps no state; it fills the arrays in
 * order and passes them, with two AdjustGuide pairs, to one constructor. Unlike the simpler
 * builders here, each handle fills just one of its two triples, and two tracks end on the literal
 * -5400000.
 */
using Spire.Presentation.Collections;
using Spire.Presentation;

internal class LargeEffectPreset
{
    /// <summary>
    /// Returns a new table set on each call; no field holds it, so a caller that changes it changes
    /// only its own copy.
    /// </summary>
    public static AnimationEffectTables BuildLargeEffectPreset()
    {
        ShapeAdjust[] guides;
        FormulaTerm[] formulas;
        AnimationEffectTables.AdjustRecord[] cnxList;
        AnimationEffectTables.BlockEntry[] handles;
        AnimationTrack[] pathList;
        ConnectorType[] segments0;
        ConnectorType[] segments1;
        ConnectorType[] segments2;

        guides = new ShapeAdjust[3];
        // Defaults of 25000, 50000 and 25000, named through AnimationEffectCollection.b with
        // argument 16, like every other name in this builder.
        guides[0] = new ShapeAdjust(AnimationEffectCollection.b("", 16), 25000);
        guides[1] = new ShapeAdjust(AnimationEffectCollection.b("", 16), 50000);
        guides[2] = new ShapeAdjust(AnimationEffectCollection.b("", 16), 25000);

        formulas = new FormulaTerm[46];
        // Forty-six terms, kept in the listed order; they are passed as one array, so an entry's
        // index is how the rest of the table sees it.
        formulas[0] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, 50000, -27273042329602, -27273042329604, false);
        // Terms 1, 2 and 14 are Pin terms with 0 as first operand. Term 2 has the literal 100000
        // as its upper operand, and the other two have a large negative constant.
        formulas[1] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.Pin, 0, 27273042316902, -27273042329612, false);
        formulas[2] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.Pin, 0, 27273042316901, 100000, false);
        formulas[3] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329604, -27273042329614, 100000, false);
        formulas[4] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329604, -27273042329613, 100000, false);
        formulas[5] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddDivide, -27273042329615, -27273042329616, 4, false);
        formulas[6] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329654, 0, -27273042329617, false);
        // Term 7 takes 2 and 1 as its last operands. Terms 8, 9, 17 and 18 pass one value in both
        // leading slots with 1 as third.
        formulas[7] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329618, 2, 1, false);
        formulas[8] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329619, -27273042329619, 1, false);
        formulas[9] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329615, -27273042329615, 1, false);
        formulas[10] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329620, 0, -27273042329621, false);
        // Terms 11 and 20 are the two SquareRoot terms; each sets only its first operand and
        // passes 0 for the other two.
        formulas[11] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.SquareRoot, -27273042329622, 0, 0, false);
        formulas[12] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329623, -27273042329603, -27273042329619, false);
        formulas[13] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, 100000, -27273042329624, -27273042329604, false);
        formulas[14] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.Pin, 0, 27273042316903, -27273042329625, false);
        formulas[15] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329604, 27273042316903, 100000, false);
        formulas[16] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329618, -27273042329615, 0, false);
        formulas[17] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329603, -27273042329603, 1, false);
        formulas[18] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329627, -27273042329627, 1, false);
        formulas[19] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329629, 0, -27273042329630, false);
        formulas[20] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.SquareRoot, -27273042329631, 0, 0, false);
        formulas[21] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329632, -27273042329618, -27273042329603, false);
        formulas[22] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329618, -27273042329633, 0, false);
        formulas[23] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329628, -27273042329633, 0, false);
        formulas[24] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329616, 0, -27273042329615, false);
        formulas[25] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329636, 1, 2, false);
        formulas[26] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329634, 0, -27273042329637, false);
        formulas[27] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329635, -27273042329637, 0, false);
        formulas[28] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329616, 1, 2, false);
        formulas[29] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329610, 0, -27273042329640, false);
        formulas[30] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329609, -27273042329627, 0, false);
        // Terms 31 and 36 are the two ArcTan terms; each takes two operands and passes 0 as third.
        formulas[31] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.ArcTan, -27273042329627, -27273042329633, 0, false);
        // Both leading operands are 0, here and in term 38, so only the third operand is set.
        formulas[32] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, 0, 0, -27273042329643, false);
        formulas[33] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329609, -27273042329624, 0, false);
        formulas[34] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddDivide, -27273042329618, -27273042329628, 2, false);
        formulas[35] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329615, 1, 2, false);
        formulas[36] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.ArcTan, -27273042329624, -27273042329647, 0, false);
        formulas[37] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329648, 0, -27273042329643, false);
        formulas[38] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, 0, 0, -27273042329649, false);
        formulas[39] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329655, 0, -27273042329643, false);
        formulas[40] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329643, -27273042329648, 0, false);
        formulas[41] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.AddSubtract, -27273042329655, 0, -27273042329648, false);
        // Terms 42 to 45 are the only terms with the trailing flag true. Term 42 uses a different
        // first operand, with (1,2); terms 43 to 45 share one, with (1,4), (3,4) and (1,2).
        formulas[42] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329602, 1, 2, true);
        formulas[43] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329601, 1, 4, true);
        formulas[44] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329601, 3, 4, true);
        formulas[45] = new FormulaTerm(AnimationEffectCollection.b("", 16), EffectKind.MultiplyDivide, -27273042329601, 1, 2, true);

        cnxList = new AnimationEffectTables.AdjustRecord[5];
        // Entries 0 to 2 share the same third value, entry 3 has another, and entry 4 passes 0.
        cnxList[0] = new AnimationEffectTables.AdjustRecord(-27273042329641, -27273042329609, -27273042329656);
        cnxList[1] = new AnimationEffectTables.AdjustRecord(-27273042329638, -27273042329642, -27273042329656);
        cnxList[2] = new AnimationEffectTables.AdjustRecord(-27273042329647, -27273042329609, -27273042329656);
        cnxList[3] = new AnimationEffectTables.AdjustRecord(-27273042329646, -27273042329611, -27273042329655);
        cnxList[4] = new AnimationEffectTables.AdjustRecord(-27273042329639, -27273042329642, 0);

        handles = new AnimationEffectTables.BlockEntry[3];
        // Handles 0 and 1 set only the first triple, with 0 as lower bound and a constant as
        // upper, and fill the second with long.MaxValue; handle 2 does the reverse. Each handle's
        // bounded value is also the middle operand of one Pin term: handle 0 with term 2, handle 1
        // with term 1, handle 2 with term 14.
        handles[0] = new AnimationEffectTables.BlockEntry(false, 27273042316901, 0, -27273042329613, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329635, -27273042329642);
        handles[1] = new AnimationEffectTables.BlockEntry(false, 27273042316902, 0, -27273042329612, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329638, -27273042329609);
        handles[2] = new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903, 0, -27273042329625, -27273042329610, -27273042329642);

        pathList = new AnimationTrack[3];

        segments0 = new ConnectorType[7];
        // MoveTo, two LineTo, two QuadBezierTo, then LineTo. A QuadBezierTo takes two coordinate
        // pairs and the others one, so 1+1+1+2+2+1 = 8 pairs, the sixteen values below.
        segments0[0] = ConnectorType.MoveTo;
        segments0[1] = ConnectorType.LineTo;
        segments0[2] = ConnectorType.LineTo;
        segments0[3] = ConnectorType.QuadBezierTo;
        segments0[4] = ConnectorType.QuadBezierTo;
        segments0[5] = ConnectorType.LineTo;
        pathList[0] = new AnimationTrack(segments0,
                 new long[]
                 {
                     -27273042329641, -27273042329609,
                     -27273042329639, -27273042329642,
                     -27273042329635, -27273042329642,
                     -27273042329618, -27273042329603,
                     -27273042329651, -27273042329652,
                     -27273042329618, -27273042329603,
                     -27273042329653, -27273042329649,
                     -27273042329638, -27273042329642
                 },
                 0, 0, CodeKind.Normal, false, false);

        segments1 = new ConnectorType[5];
        // MoveTo, QuadBezierTo, LineTo, QuadBezierTo: 1+2+1+2 = 6 pairs, twelve values. Its last
        // pair mixes a constant with the literal -5400000.
        segments1[0] = ConnectorType.MoveTo;
        segments1[1] = ConnectorType.QuadBezierTo;
        segments1[2] = ConnectorType.LineTo;
        segments1[3] = ConnectorType.QuadBezierTo;
        // Passes CodeKind.DarkenLess, the only track in these four builders that does.
        pathList[1] = new AnimationTrack(segments1,
                new long[]
                {
                    -27273042329618, -27273042329611,
                    -27273042329618, -27273042329603,
                    -27273042329655, -27273042329655,
                    -27273042329615, -27273042329609,
                    -27273042329618, -27273042329603,
                    -27273042329657, -5400000
                },
                0, 0, CodeKind.DarkenLess, false, false);

        segments2 = new ConnectorType[11];
        // Eleven segments need 1+2+1+1+1+1+2+1+2+1+2 = 15 pairs, the thirty values below; a change
        // to the segment kinds must keep this count matched.
        segments2[0] = ConnectorType.MoveTo;
        segments2[1] = ConnectorType.QuadBezierTo;
        segments2[2] = ConnectorType.LineTo;
        segments2[3] = ConnectorType.LineTo;
        segments2[4] = ConnectorType.LineTo;
        segments2[5] = ConnectorType.LineTo;
        segments2[6] = ConnectorType.QuadBezierTo;
        segments2[7] = ConnectorType.LineTo;
        segments2[8] = ConnectorType.QuadBezierTo;
        segments2[9] = ConnectorType.LineTo;
        segments2[10] = ConnectorType.QuadBezierTo;
        // Its pairs 1 to 3 equal track 0's last three, and pairs 4 to 7 equal track 0's first
        // four. Pair 8 differs from track 0's pair 4 only in its second value, and pairs 9 to 14
        // repeat all of track 1. It passes true as the first trailing flag, where tracks 0 and 1
        // pass false.
        pathList[2] = new AnimationTrack(segments2,
                 new long[]
                 {
                     -27273042329646, -27273042329645,
                     -27273042329618, -27273042329603,
                     -27273042329653, -27273042329649,
                     -27273042329638, -27273042329642,
                     -27273042329641, -27273042329609,
                     -27273042329639, -27273042329642,
                     -27273042329635, -27273042329642,
                     -27273042329618, -27273042329603,
                     -27273042329651, -27273042329643,
                     -27273042329618, -27273042329611,
                     -27273042329618, -27273042329603,
                     -27273042329655, -27273042329655,
                     -27273042329615, -27273042329609,
                     -27273042329618, -27273042329603,
                     -27273042329657, -5400000
                 },
                 0, 0, CodeKind.None, true, false);

        // Same AdjustGuide pairs as the other builders, although no track here uses them as corner
        // points.
        return new AnimationEffectTables(guides, formulas, cnxList, handles, pathList,
            new AnimationEffectTables.AdjustGuide(-27273042329608, -27273042329609),
            new AnimationEffectTables.AdjustGuide(-27273042329610, -27273042329611));
    }
}
