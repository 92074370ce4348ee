/*
 * Builds a fixed AnimationEffectTables preset from literals: one adjust, ten formula terms, four
 * records, one block, three line-only tracks and two guides. Each track's value array has two
 * entries per step, and the third track reuses the points of the first two.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class TimelinePresetOne
{
    public static AnimationEffectTables BuildPresetOne()
    {
        // This is passed with an empty string to each AnimationEffectCollection.b call in this
        // method.
        int key = 14;

        ShapeAdjust[] adjusts = new ShapeAdjust[1];
        adjusts[0] = new ShapeAdjust(AnimationEffectCollection.b("", key), 16667L);

        FormulaTerm[] formulas = new FormulaTerm[10];
        // The Pin term's bounds, 0 and 50000, are the same literals as the first triple of the
        // block at the end of this method. Changing one without the other makes them disagree.
        formulas[0] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316901L, 50000L, false);
        formulas[1] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false);
        formulas[2] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329613L, 1L, 5L, false);
        formulas[3] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329613L, false);
        formulas[4] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329615L, -27273042329614L, 0L, false);
        formulas[5] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329613L, false);
        formulas[6] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329617L, -27273042329614L, 0L, false);
        // The last three terms are the only ones passing true. They use the operand pairs 3 and 4,
        // 1 and 2, and 1 and 4.
        formulas[7] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        formulas[8] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        formulas[9] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);

        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[4];
        records[0] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329619L);
        records[1] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329620L);
        records[2] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329621L);
        // Of the four records, only this last one passes 0 as its third operand.
        records[3] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);

        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[1];
        // The first triple carries the Pin bounds 0 and 50000. The second triple is all
        // long.MaxValue, which is the reverse of preset three.
        blocks[0] = new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329611L);

        AnimationTrack[] tracks = new AnimationTrack[3];

        ConnectorType[] firstSteps = new ConnectorType[6];
        firstSteps[0] = ConnectorType.MoveTo;
        firstSteps[1] = ConnectorType.LineTo;
        firstSteps[2] = ConnectorType.LineTo;
        firstSteps[3] = ConnectorType.LineTo;
        firstSteps[4] = ConnectorType.LineTo;
        // Five set steps (one MoveTo and four LineTo) take the ten values as five points. Slot 5
        // keeps default(ConnectorType).
        tracks[0] = new AnimationTrack(firstSteps, new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329617L, -27273042329615L, -27273042329611L, -27273042329608L, -27273042329611L }, 0L, 0L, CodeKind.Normal, false, false);

        ConnectorType[] secondSteps = new ConnectorType[4];
        secondSteps[0] = ConnectorType.MoveTo;
        secondSteps[1] = ConnectorType.LineTo;
        secondSteps[2] = ConnectorType.LineTo;
        // Three points fill six values, and slot 3 is left at the default value.
        tracks[1] = new AnimationTrack(secondSteps, new long[] { -27273042329615L, -27273042329611L, -27273042329616L, -27273042329618L, -27273042329610L, -27273042329617L }, 0L, 0L, CodeKind.DarkenLess, false, false);

        ConnectorType[] thirdSteps = new ConnectorType[8];
        thirdSteps[0] = ConnectorType.MoveTo;
        thirdSteps[1] = ConnectorType.LineTo;
        thirdSteps[2] = ConnectorType.LineTo;
        thirdSteps[3] = ConnectorType.LineTo;
        thirdSteps[4] = ConnectorType.LineTo;
        thirdSteps[5] = ConnectorType.LineTo;
        thirdSteps[6] = ConnectorType.LineTo;
        thirdSteps[7] = ConnectorType.LineTo;
        // All eight slots are set, so this array has no unset trailing slot. Its first three
        // points repeat tracks[1]. It then returns to that track's start and runs through the
        // points of tracks[0] in another order.
        tracks[2] = new AnimationTrack(thirdSteps, new long[] { -27273042329615L, -27273042329611L, -27273042329616L, -27273042329618L, -27273042329610L, -27273042329617L, -27273042329615L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329617L }, 0L, 0L, CodeKind.None, true, false);

        // The guides equal the first and third points of tracks[0].
        return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329617L));
    }
}
