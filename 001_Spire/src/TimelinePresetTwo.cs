/*
 * Builds a fixed AnimationEffectTables preset with no adjusts and no block. It uses five formula
 * terms, five records, three tracks and two guides. The tracks mix LineTo and ArcTo steps over
 * small literals.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class TimelinePresetTwo
{
    public static AnimationEffectTables BuildPresetTwo()
    {
        int key = 7;

        // The adjusts array is empty rather than null, while the blocks argument below is null.
        ShapeAdjust[] adjusts = new ShapeAdjust[0];

        FormulaTerm[] formulas = new FormulaTerm[5];
        // This is the only term passing false. The four after it pass true.
        formulas[0] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 2L, 3L, false);
        formulas[1] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        formulas[2] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        formulas[3] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        formulas[4] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 1L, 6L, true);

        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[5];
        records[0] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329613L);
        records[1] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329614L);
        records[2] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329615L);
        records[3] = new AnimationEffectTables.AdjustRecord(-27273042329612L, -27273042329607L, 0L);
        records[4] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);

        AnimationTrack[] tracks = new AnimationTrack[3];

        ConnectorType[] firstSteps = new ConnectorType[6];
        firstSteps[0] = ConnectorType.MoveTo;
        firstSteps[1] = ConnectorType.LineTo;
        firstSteps[2] = ConnectorType.ArcTo;
        firstSteps[3] = ConnectorType.LineTo;
        firstSteps[4] = ConnectorType.ArcTo;
        // The 14 values split as 2 for the MoveTo, 2 for each LineTo and 4 for each ArcTo. The
        // point coordinates stay within 0 to 6, matching the two 6s that follow.
        tracks[0] = new AnimationTrack(firstSteps, new long[] { 1L, 0L, 5L, 0L, 1L, 3L, -27273042329613L, -27273042329614L, 1L, 6L, 1L, 3L, -27273042329615L, -27273042329614L }, 6L, 6L, CodeKind.Normal, false, false);

        ConnectorType[] secondSteps = new ConnectorType[2];
        secondSteps[0] = ConnectorType.MoveTo;
        secondSteps[1] = ConnectorType.ArcTo;
        // One MoveTo and one ArcTo take six values. The ArcTo group is the same as the last one in
        // tracks[0].
        tracks[1] = new AnimationTrack(secondSteps, new long[] { 5L, 6L, 1L, 3L, -27273042329615L, -27273042329614L }, 6L, 6L, CodeKind.None, true, false);

        ConnectorType[] thirdSteps = new ConnectorType[6];
        thirdSteps[0] = ConnectorType.MoveTo;
        thirdSteps[1] = ConnectorType.LineTo;
        thirdSteps[2] = ConnectorType.ArcTo;
        thirdSteps[3] = ConnectorType.LineTo;
        thirdSteps[4] = ConnectorType.ArcTo;
        // The steps and values are the same as in tracks[0]. Only the CodeKind and the two flags
        // differ.
        tracks[2] = new AnimationTrack(thirdSteps, new long[] { 1L, 0L, 5L, 0L, 1L, 3L, -27273042329613L, -27273042329614L, 1L, 6L, 1L, 3L, -27273042329615L, -27273042329614L }, 6L, 6L, CodeKind.None, true, true);

        // Null is passed for blocks. This is the only preset without a block array.
        return new AnimationEffectTables(adjusts, formulas, records, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329611L));
    }
}
