/*
 * Builds a fixed AnimationEffectTables from literals, in the same seven-part order as the other
 * factories. This preset has two adjustments of 16667 each, ten formula terms, four adjust
 * records, two block entries, one eight-slot command track and two guides. The two Pin terms at
 * the head of the formula list correspond to the two block entries, which repeat their
 * 27273042316901 or 27273042316902 value and their 0 and 50000 operands. Every array is created
 * per call, so nothing is shared between calls.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class PairedSequencePresetFactory {
    public static AnimationEffectTables BuildPairedSequence() {
        // The key is passed unchanged, with an empty string, to every b call below.
        int key = 10;
        ShapeAdjust[] adjustments = new ShapeAdjust[] {
            new ShapeAdjust(AnimationEffectCollection.b("", key), 16667L),
            new ShapeAdjust(AnimationEffectCollection.b("", key), 16667L)
        };
        // Ten terms. Two Pin terms come first, and only the final three pass true, each on the
        // same first operand with the literals 1 and 4, 1 and 2, and 3 and 4.
        FormulaTerm[] formulas = new FormulaTerm[] {
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316902L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329615L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329614L, 29289L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddDivide, -27273042329616L, -27273042329610L, 2L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };
        // The first record has 0 as its third value, while the other three end in negative
        // operands.
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[] {
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329619L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329620L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329621L)
        };
        // Each entry's last two values, -27273042329614 or -27273042329616 followed by
        // -27273042329609, form the first and second value pairs of the track.
        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[] {
            new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329614L, -27273042329609L),
            new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329616L, -27273042329609L)
        };
        // Seven of the eight slots are assigned: a MoveTo, five LineTo commands and an ArcTo.
        // Index 7 keeps the enum default.
        ConnectorType[] commands = new ConnectorType[8];
        commands[0] = ConnectorType.MoveTo;
        commands[1] = ConnectorType.LineTo;
        commands[2] = ConnectorType.LineTo;
        commands[3] = ConnectorType.LineTo;
        commands[4] = ConnectorType.LineTo;
        commands[5] = ConnectorType.LineTo;
        commands[6] = ConnectorType.ArcTo;
        // Sixteen values: twelve for the six MoveTo and LineTo commands at two each, followed by
        // four more.
        AnimationTrack[] tracks = new AnimationTrack[] {
            new AnimationTrack(commands, new long[]{-27273042329614L, -27273042329609L, -27273042329616L, -27273042329609L, -27273042329610L, -27273042329615L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329608L, -27273042329614L, -27273042329614L, -27273042329614L, -27273042329620L, -27273042329619L}, 0L, 0L, CodeKind.Normal, true, true)
        };
        // The first guide passes -27273042329617 as both of its operands.
        return new AnimationEffectTables(adjustments, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329617L, -27273042329617L), new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329611L));
    }
}
