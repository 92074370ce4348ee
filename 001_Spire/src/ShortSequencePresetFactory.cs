/*
 * Builds a fixed AnimationEffectTables from literals, in the same order as the other factories.
 * This preset has two adjustments, 23 formula terms, six adjust records, one block entry, one
 * track of twelve commands and two guides. Unlike the other two, its formula list includes Cosine
 * and Sine terms, and its command list has no ArcTo. As a result, the 24 track values are exactly
 * two per command. Each call allocates every array again, and no state is kept.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ShortSequencePresetFactory {
    public static AnimationEffectTables BuildShortSequence() {
        // A zero key, passed unchanged with an empty string to every b call in this method.
        int key = 0;
        // The first default, 28868, lies inside the 0 to 50000 operands of the Pin term and of the
        // block entry. The second default, 115470, is above 50000. Its reference 27273042316902
        // appears only as the second operand of the second formula term.
        ShapeAdjust[] adjustments = new ShapeAdjust[] {
            new ShapeAdjust(AnimationEffectCollection.b("", key), 28868L),
            new ShapeAdjust(AnimationEffectCollection.b("", key), 115470L)
        };
        // Twenty-three terms, of which only the last six pass true. The Cosine term takes the
        // literal 1800000 and the Sine term 3600000 as their second operand, each with 0 as the
        // third.
        FormulaTerm[] formulas = new FormulaTerm[] {
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329629L, 27273042316902L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cosine, -27273042329613L, 1800000L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329614L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329614L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329630L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329613L, -27273042329612L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329631L, -27273042329612L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329618L, 1L, 2L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329618L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329620L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329620L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329618L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sine, -27273042329619L, 3600000L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329625L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329625L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329619L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 1L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };
        // Six records, where the first two end in 0 and the fourth and fifth share the same third
        // value. Each record's first two values recur in the track, in record order at value
        // positions 8, 12, 16, 20, 0 and 4. These are the MoveTo pair and every second LineTo pair
        // after it.
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[] {
            new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329630L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329617L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329632L),
            new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329617L, -27273042329633L),
            new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329630L, -27273042329633L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329634L)
        };
        // The only block entry that puts long.MaxValue in its second to fourth slots and the
        // reference, 0 and 50000 in the fifth to seventh. The other two factories use the reverse
        // placement.
        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[] {
            new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329628L)
        };
        // Thirteen slots: a MoveTo at 0 and LineTo commands at 1 through 11, with index 12 left at
        // the zero default of a new array.
        ConnectorType[] commands = new ConnectorType[13];
        commands[0] = ConnectorType.MoveTo;
        commands[1] = ConnectorType.LineTo;
        commands[2] = ConnectorType.LineTo;
        commands[3] = ConnectorType.LineTo;
        commands[4] = ConnectorType.LineTo;
        commands[5] = ConnectorType.LineTo;
        commands[6] = ConnectorType.LineTo;
        commands[7] = ConnectorType.LineTo;
        commands[8] = ConnectorType.LineTo;
        commands[9] = ConnectorType.LineTo;
        commands[10] = ConnectorType.LineTo;
        commands[11] = ConnectorType.LineTo;
        // Twenty-four values, two for each of the twelve assigned commands. No extra values
        // follow, since there is no ArcTo.
        AnimationTrack[] tracks = new AnimationTrack[] {
            new AnimationTrack(commands, new long[]{-27273042329615L, -27273042329630L, -27273042329622L, -27273042329626L, -27273042329606L, -27273042329609L, -27273042329623L, -27273042329626L, -27273042329616L, -27273042329630L, -27273042329624L, -27273042329607L, -27273042329616L, -27273042329617L, -27273042329623L, -27273042329627L, -27273042329606L, -27273042329611L, -27273042329622L, -27273042329627L, -27273042329615L, -27273042329617L, -27273042329621L, -27273042329607L}, 0L, 0L, CodeKind.Normal, true, true)
        };
        // All four guide operands, -27273042329621, -27273042329626, -27273042329624 and
        // -27273042329627, also appear in the track value list above.
        return new AnimationEffectTables(adjustments, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329621L, -27273042329626L), new AnimationEffectTables.AdjustGuide(-27273042329624L, -27273042329627L));
    }
}
