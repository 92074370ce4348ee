/*
 * Builds one fixed AnimationEffectTables preset from literal data and returns a new instance on
 * every call. BuildPresetFour fills, in order, two ShapeAdjust defaults, 48 FormulaTerm entries,
 * five AdjustRecords, one BlockEntry and five AnimationTracks, then passes them with two
 * AdjustGuides to the AnimationEffectTables constructor. Nothing is computed and no state is kept
 * between calls: every operand is a literal passed through unchanged. In each track the long array
 * holds two values for each MoveTo step and four for each ArcTo step.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class TimelinePresetFour
{
    /// <summary>
    /// Every call allocates its own arrays, so two results never share the arrays built here.
    /// </summary>
    public static AnimationEffectTables BuildPresetFour()
    {
        // This value and an empty string are the two arguments of every
        // AnimationEffectCollection.b call below; the other presets pass 14, 19 and 7.
        int key = 5;

        ShapeAdjust[] adjusts = new ShapeAdjust[2];
        // The two adjusts differ only in their default literal: -20833 here and 62500 on the next
        // line. No other preset has a negative adjust default.
        adjusts[0] = new ShapeAdjust(AnimationEffectCollection.b("", key), -20833L);
        adjusts[1] = new ShapeAdjust(AnimationEffectCollection.b("", key), 62500L);

        // All 48 slots are filled, from 0 through 47. A term added without raising this length
        // throws IndexOutOfRangeException when its index is assigned.
        FormulaTerm[] formulas = new FormulaTerm[48];
        // Each term takes a name, a kind, three long operands and a flag. Only entries 0 and 1 use
        // 100000 as the third operand.
        formulas[0] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
        formulas[1] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false);
        formulas[2] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false);
        formulas[3] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false);
        // Entries 4 to 7 alternate CosArcTan and SinArcTan. Entries 4 and 5 share their last two
        // operands, and 6 and 7 share another pair. The first operands cross over: 4 and 7 both
        // use -27273042329655, and 5 and 6 both use -27273042329656.
        formulas[4] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.CosArcTan, -27273042329655L, -27273042329612L, -27273042329613L, false);
        formulas[5] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.SinArcTan, -27273042329656L, -27273042329612L, -27273042329613L, false);
        formulas[6] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.CosArcTan, -27273042329656L, -27273042329616L, -27273042329617L, false);
        formulas[7] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.SinArcTan, -27273042329655L, -27273042329616L, -27273042329617L, false);
        formulas[8] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329618L, 0L, false);
        formulas[9] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329619L, 0L, false);
        formulas[10] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329620L, 0L, -27273042329614L, false);
        formulas[11] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329621L, 0L, -27273042329615L, false);
        // This is the only Modulus term in this preset.
        formulas[12] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Modulus, -27273042329622L, -27273042329623L, 0L, false);
        // Entries 13, 16, 22, 29, 30 and 34 to 41 are all MultiplyDivide terms whose third operand
        // is 21600. The second operand ranges from 67 (entry 38) up to 21582 (entry 40).
        formulas[13] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, 6600L, 21600L, false);
        formulas[14] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329624L, 0L, -27273042329625L, false);
        formulas[15] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329626L, 1L, 3L, false);
        formulas[16] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, 1800L, 21600L, false);
        formulas[17] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329627L, -27273042329628L, 0L, false);
        formulas[18] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329629L, -27273042329622L, -27273042329624L, false);
        formulas[19] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329629L, -27273042329623L, -27273042329624L, false);
        formulas[20] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329630L, -27273042329614L, 0L, false);
        formulas[21] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329631L, -27273042329615L, 0L, false);
        formulas[22] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, 4800L, 21600L, false);
        formulas[23] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329627L, 2L, 1L, false);
        formulas[24] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329634L, -27273042329635L, 0L, false);
        formulas[25] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329636L, -27273042329622L, -27273042329624L, false);
        formulas[26] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329636L, -27273042329623L, -27273042329624L, false);
        formulas[27] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329637L, -27273042329614L, 0L, false);
        formulas[28] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329638L, -27273042329615L, 0L, false);
        formulas[29] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, 1200L, 21600L, false);
        formulas[30] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, 600L, 21600L, false);
        formulas[31] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329614L, -27273042329642L, 0L, false);
        formulas[32] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329632L, -27273042329641L, 0L, false);
        formulas[33] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329639L, -27273042329628L, 0L, false);
        formulas[34] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 2977L, 21600L, false);
        formulas[35] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 3262L, 21600L, false);
        formulas[36] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 17087L, 21600L, false);
        formulas[37] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 17337L, 21600L, false);
        formulas[38] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 67L, 21600L, false);
        formulas[39] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 21577L, 21600L, false);
        formulas[40] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 21582L, 21600L, false);
        formulas[41] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 1235L, 21600L, false);
        // This is the only ArcTan term. It reuses the operand pair of entries 4 and 5 and passes 0
        // as its last operand.
        formulas[42] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.ArcTan, -27273042329612L, -27273042329613L, 0L, false);
        // Entries 43 to 47 are the only ones passing true. Each is MultiplyDivide, with second and
        // third operands 1 and 2, 1 and 2, 1 and 2, 1 and 4, and then 3 and 4. Every other preset
        // also ends its formula list with a run of true entries.
        formulas[43] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true);
        formulas[44] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true);
        formulas[45] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        formulas[46] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        formulas[47] = new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);

        // Five records take three operands each. Record 2 is the only one whose third operand is
        // 0.
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[5];
        // Records 0 and 2 both take -27273042329607 as their second operand. Records 1 and 3 both
        // take -27273042329606 as their first operand.
        records[0] = new AnimationEffectTables.AdjustRecord(-27273042329650L, -27273042329607L, -27273042329657L);
        records[1] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329651L, -27273042329658L);
        records[2] = new AnimationEffectTables.AdjustRecord(-27273042329652L, -27273042329607L, 0L);
        records[3] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329653L, -27273042329659L);
        records[4] = new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329615L, -27273042329654L);

        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[1];
        // There is a single block with a false flag. It holds two triples, each bounded by
        // -2147483647 and 2147483647 (minus and plus int.MaxValue), followed by two more operands.
        // Presets one and three instead fill one whole triple with long.MaxValue, and preset two
        // passes null.
        blocks[0] = new AnimationEffectTables.BlockEntry(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L);

        // The array has exactly five slots, one per track built below. The bubble tracks pass 0
        // and 0 as the two longs after their values, where the outline and detail tracks pass
        // 43200 and 43200.
        AnimationTrack[] tracks = new AnimationTrack[5];

        // Thirteen slots are allocated but only 0 through 11 are set, so slot 12 keeps
        // default(ConnectorType). The bubble arrays below also leave their last slot unset.
        ConnectorType[] outlineSteps = new ConnectorType[13];
        outlineSteps[0] = ConnectorType.MoveTo;
        outlineSteps[1] = ConnectorType.ArcTo;
        outlineSteps[2] = ConnectorType.ArcTo;
        outlineSteps[3] = ConnectorType.ArcTo;
        outlineSteps[4] = ConnectorType.ArcTo;
        outlineSteps[5] = ConnectorType.ArcTo;
        outlineSteps[6] = ConnectorType.ArcTo;
        outlineSteps[7] = ConnectorType.ArcTo;
        outlineSteps[8] = ConnectorType.ArcTo;
        outlineSteps[9] = ConnectorType.ArcTo;
        outlineSteps[10] = ConnectorType.ArcTo;
        outlineSteps[11] = ConnectorType.ArcTo;
        // One MoveTo and eleven ArcTo steps account for all 46 values: 2 for the MoveTo, then 11
        // groups of 4. For example, the first ArcTo takes 6753, 9190, -11429249 and 7426832. A new
        // step needs its values inserted at the matching position, or every later group shifts.
        tracks[0] = new AnimationTrack(outlineSteps, new long[] { 3900L, 14370L, 6753L, 9190L, -11429249L, 7426832L, 5333L, 7267L, -8646143L, 5396714L, 4365L, 5945L, -8748475L, 5983381L, 4857L, 6595L, -7859164L, 7034504L, 5333L, 7273L, -4722533L, 6541615L, 6775L, 9220L, -2776035L, 7816140L, 5785L, 7867L, 37501L, 6842000L, 6752L, 9215L, 1347096L, 6910353L, 7720L, 10543L, 3974558L, 4542661L, 4360L, 5918L, -16496525L, 8804134L, 4345L, 5945L, -14809710L, 9151131L }, 43200L, 43200L, CodeKind.Normal, true, true);

        // Each bubble is one MoveTo and one ArcTo over six values. The ArcTo group repeats one
        // literal twice and ends with 0 and 21600000. The three bubbles differ only in their
        // MoveTo pair and that repeated literal.
        ConnectorType[] firstBubbleSteps = new ConnectorType[3];
        firstBubbleSteps[0] = ConnectorType.MoveTo;
        firstBubbleSteps[1] = ConnectorType.ArcTo;
        tracks[1] = new AnimationTrack(firstBubbleSteps, new long[] { -27273042329643L, -27273042329615L, -27273042329642L, -27273042329642L, 0L, 21600000L }, 0L, 0L, CodeKind.Normal, true, true);

        ConnectorType[] secondBubbleSteps = new ConnectorType[3];
        secondBubbleSteps[0] = ConnectorType.MoveTo;
        secondBubbleSteps[1] = ConnectorType.ArcTo;
        tracks[2] = new AnimationTrack(secondBubbleSteps, new long[] { -27273042329644L, -27273042329633L, -27273042329641L, -27273042329641L, 0L, 21600000L }, 0L, 0L, CodeKind.Normal, true, true);

        ConnectorType[] thirdBubbleSteps = new ConnectorType[3];
        thirdBubbleSteps[0] = ConnectorType.MoveTo;
        thirdBubbleSteps[1] = ConnectorType.ArcTo;
        tracks[3] = new AnimationTrack(thirdBubbleSteps, new long[] { -27273042329645L, -27273042329640L, -27273042329628L, -27273042329628L, 0L, 21600000L }, 0L, 0L, CodeKind.Normal, true, true);

        // Eleven MoveTo/ArcTo pairs fill all 22 slots, so unlike the other step arrays in this
        // method, this one has no unset trailing slot.
        ConnectorType[] detailSteps = new ConnectorType[22];
        detailSteps[0] = ConnectorType.MoveTo;
        detailSteps[1] = ConnectorType.ArcTo;
        detailSteps[2] = ConnectorType.MoveTo;
        detailSteps[3] = ConnectorType.ArcTo;
        detailSteps[4] = ConnectorType.MoveTo;
        detailSteps[5] = ConnectorType.ArcTo;
        detailSteps[6] = ConnectorType.MoveTo;
        detailSteps[7] = ConnectorType.ArcTo;
        detailSteps[8] = ConnectorType.MoveTo;
        detailSteps[9] = ConnectorType.ArcTo;
        detailSteps[10] = ConnectorType.MoveTo;
        detailSteps[11] = ConnectorType.ArcTo;
        detailSteps[12] = ConnectorType.MoveTo;
        detailSteps[13] = ConnectorType.ArcTo;
        detailSteps[14] = ConnectorType.MoveTo;
        detailSteps[15] = ConnectorType.ArcTo;
        detailSteps[16] = ConnectorType.MoveTo;
        detailSteps[17] = ConnectorType.ArcTo;
        detailSteps[18] = ConnectorType.MoveTo;
        detailSteps[19] = ConnectorType.ArcTo;
        detailSteps[20] = ConnectorType.MoveTo;
        detailSteps[21] = ConnectorType.ArcTo;
        // The 66 values form 11 groups of six, one group per MoveTo/ArcTo pair. The third and
        // fourth value of each group repeat a pair from the outline track; the first group's 4345,
        // 5945 equals the outline's eleventh arc. This is the only track here passing
        // CodeKind.None and false as the last flag.
        tracks[4] = new AnimationTrack(detailSteps, new long[] { 4693L, 26177L, 4345L, 5945L, 5204520L, 1585770L, 6928L, 34899L, 4360L, 5918L, 4416628L, 686848L, 16478L, 39090L, 6752L, 9215L, 8257449L, 844866L, 28827L, 34751L, 6752L, 9215L, 387196L, 959901L, 34129L, 22954L, 5785L, 7867L, -4217541L, 4255042L, 41798L, 15354L, 5333L, 7273L, 1819082L, 1665090L, 38324L, 5426L, 4857L, 6595L, -824660L, 891534L, 29078L, 3952L, 4857L, 6595L, -8950887L, 1091722L, 22141L, 4720L, 4365L, 5945L, -9809656L, 1061181L, 14000L, 5192L, 6753L, 9190L, -4002417L, 739161L, 4127L, 15789L, 6753L, 9190L, 9459261L, 711490L }, 43200L, 43200L, CodeKind.None, true, false);

        // The four AdjustGuide literals appear nowhere else in this method. The argument order
        // (adjusts, formulas, records, blocks, tracks, then two guides) is the same in all four
        // presets.
        return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329646L, -27273042329647L), new AnimationEffectTables.AdjustGuide(-27273042329648L, -27273042329649L));
    }
}
