/*
 * Assembles one fixed AnimationEffectTables value entirely from literals, taking no input and
 * keeping no state between calls. BuildLongSequence builds seven parts in turn: one shape
 * adjustment, fifty formula terms, four adjust records, one block entry, a 35-slot command array
 * wrapped with its value list in a single AnimationTrack, and two adjust guides. It passes them to
 * the AnimationEffectTables constructor in that order. The parts share no variables and relate to
 * one another only through literal values that recur across them. Because every array is created
 * inside the method, each call allocates a complete new set.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Has no fields and only the one static method, so it serves purely as a container for that
/// builder.
/// </summary>
internal class LongSequencePresetFactory {
    /// <summary>
    /// Nothing is cached here, so every call rebuilds all the arrays and the resulting tables
    /// object from scratch.
    /// </summary>
    public static AnimationEffectTables BuildLongSequence() {
        // The same key goes unchanged, together with an empty string, to every
        // AnimationEffectCollection.b call in this method. The other factories use 10 and 0
        // instead.
        int key = 3;
        // The single default, 25000, lies between the 12500 and 46875 operands that appear both in
        // the first Pin term and in the block entry.
        ShapeAdjust[] adjustments = new ShapeAdjust[] {
            new ShapeAdjust(AnimationEffectCollection.b("", key), 25000L)
        };
        // Fifty terms in a fixed order. Only the first is a Pin, and the rest are AddSubtract or
        // MultiplyDivide. Only the final three pass true as their last argument, and all three
        // share the same first operand, paired with the literals 3 and 4, then 1 and 2, then 1 and
        // 4. Every name comes from an identical b call, so the terms are distinguished only by
        // their kind, operands, flag and position.
        FormulaTerm[] formulas = new FormulaTerm[] {
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 12500L, 27273042316901L, 46875L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 50000L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329613L, 30274L, 32768L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329613L, 12540L, 32768L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329614L, 50000L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329615L, 50000L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 50000L, 0L, -27273042329614L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 50000L, 0L, -27273042329615L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329613L, 23170L, 32768L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 50000L, -27273042329620L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 50000L, 0L, -27273042329620L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329618L, 3L, 4L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329619L, 3L, 4L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329623L, 3662L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329624L, 3662L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329624L, 12500L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 100000L, 0L, -27273042329623L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 100000L, 0L, -27273042329625L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 100000L, 0L, -27273042329626L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 100000L, 0L, -27273042329627L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 18436L, 21600L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 3163L, 21600L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 3163L, 21600L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 18436L, 21600L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329621L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329622L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329623L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329625L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329626L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329627L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329628L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329629L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329630L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329631L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329612L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, -27273042329613L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329613L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329621L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329622L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329623L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329625L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329626L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329627L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329628L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329629L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329630L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, -27273042329631L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };
        // Four records of three values each. The last record has 0 as its third value where the
        // others have negative operands. Each record's first two values also appear as an adjacent
        // pair in the track's value list, at value positions 36, 24, 12 and 0 respectively.
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[] {
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329659L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329660L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329661L),
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
        };
        // The single block entry repeats the Pin term's 27273042316901, 12500 and 46875 in its
        // second to fourth slots and fills the next three with long.MaxValue. The short-sequence
        // factory reverses that placement. Its last two values, -27273042329646 and
        // -27273042329607, reappear together in the track value list just before its final four
        // values.
        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[] {
            new AnimationEffectTables.BlockEntry(false, 27273042316901L, 12500L, 46875L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329646L, -27273042329607L)
        };
        // Only 26 of the 35 slots are assigned. Indices 3, 7, 11, 15, 19, 23, 27, 31 and 34 keep
        // the enum's default, because a new C# array starts zero-filled.
        ConnectorType[] commands = new ConnectorType[35];
        // The first of eight groups, each a MoveTo followed by two LineTo commands and then one
        // slot left unassigned, covering indices 0 through 31.
        commands[0] = ConnectorType.MoveTo;
        commands[1] = ConnectorType.LineTo;
        commands[2] = ConnectorType.LineTo;
        commands[4] = ConnectorType.MoveTo;
        commands[5] = ConnectorType.LineTo;
        commands[6] = ConnectorType.LineTo;
        commands[8] = ConnectorType.MoveTo;
        commands[9] = ConnectorType.LineTo;
        commands[10] = ConnectorType.LineTo;
        commands[12] = ConnectorType.MoveTo;
        commands[13] = ConnectorType.LineTo;
        commands[14] = ConnectorType.LineTo;
        commands[16] = ConnectorType.MoveTo;
        commands[17] = ConnectorType.LineTo;
        commands[18] = ConnectorType.LineTo;
        // Sixth group, indices 20 to 22. Like the others, it is followed by an untouched slot,
        // here index 23.
        commands[20] = ConnectorType.MoveTo;
        commands[21] = ConnectorType.LineTo;
        commands[22] = ConnectorType.LineTo;
        commands[24] = ConnectorType.MoveTo;
        commands[25] = ConnectorType.LineTo;
        commands[26] = ConnectorType.LineTo;
        commands[28] = ConnectorType.MoveTo;
        commands[29] = ConnectorType.LineTo;
        commands[30] = ConnectorType.LineTo;
        // The closing group differs: a MoveTo at 32 and an ArcTo at 33, with slot 34 left at the
        // default.
        commands[32] = ConnectorType.MoveTo;
        commands[33] = ConnectorType.ArcTo;
        // The list holds 54 values. Two for each of the 9 MoveTo and 16 LineTo commands make 50,
        // and the remaining four come after the pair for the final MoveTo, ending in the literal
        // 21600000. The two 0L arguments, CodeKind.Normal and the two true flags are the same in
        // every factory's track.
        AnimationTrack[] tracks = new AnimationTrack[] {
            new AnimationTrack(commands, new long[]{-27273042329610L, -27273042329607L, -27273042329642L, -27273042329658L, -27273042329642L, -27273042329654L, -27273042329632L, -27273042329633L, -27273042329643L, -27273042329653L, -27273042329644L, -27273042329652L, -27273042329606L, -27273042329609L, -27273042329645L, -27273042329651L, -27273042329641L, -27273042329651L, -27273042329634L, -27273042329633L, -27273042329640L, -27273042329652L, -27273042329639L, -27273042329653L, -27273042329608L, -27273042329607L, -27273042329638L, -27273042329654L, -27273042329638L, -27273042329658L, -27273042329634L, -27273042329635L, -27273042329639L, -27273042329657L, -27273042329640L, -27273042329656L, -27273042329606L, -27273042329611L, -27273042329641L, -27273042329655L, -27273042329645L, -27273042329655L, -27273042329632L, -27273042329635L, -27273042329644L, -27273042329656L, -27273042329643L, -27273042329657L, -27273042329646L, -27273042329607L, -27273042329647L, -27273042329648L, -27273042329660L, 21600000L}, 0L, 0L, CodeKind.Normal, true, true)
        };
        // The parts reach the constructor in the order they were built, followed by two
        // AdjustGuide values of two operands each. None of those four guide operands occurs
        // anywhere else in this method.
        return new AnimationEffectTables(adjustments, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329637L, -27273042329650L), new AnimationEffectTables.AdjustGuide(-27273042329636L, -27273042329649L));
    }
}
