/*
 * Builds a second fixed AnimationEffectTables from hard-coded data: three adjust values with
 * defaults, seventy-six formula terms, three adjust records, two block entries, one track and two
 * adjust guides, all passed to one constructor call. The first three terms are Pin terms whose
 * ranges the block entries repeat. A long run of trigonometric, AddSubtract, Max, Min and IfElse
 * terms follows. Large negative values recur across terms, records, blocks and the track, so
 * renumbering one must be carried through every array. Each call builds a fresh table.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class DefaultPresetFactory {
    /// <summary>
    /// The method is static and stateless, so every call returns a newly built table with identical
    /// contents.
    /// </summary>
    public static AnimationEffectTables CreateDefaultPresets() {
        // Term and adjust names come from AnimationEffectCollection.b with this key; the alternate
        // factory uses 2.
        int key = 1;
        // Taken in order against the three Pin terms, each default lies inside that term's range:
        // 10800000 and 0 fall within 0 to 21599999, and 25000 falls within 0 to 50000. 10800000 is
        // half of the 21600000 constant used in the terms, and 25000 is half of the 50000 bound.
        ShapeAdjust[] adjusts = new ShapeAdjust[] {
            new ShapeAdjust(AnimationEffectCollection.b("", key), 10800000L),
            new ShapeAdjust(AnimationEffectCollection.b("", key), 0L),
            new ShapeAdjust(AnimationEffectCollection.b("", key), 25000L),
        };
        // The first three Pin terms bound values between 0 and 21599999, one below the 21600000
        // used later, or between 0 and 50000. Terms eight to nineteen (Sin, Cos, arc-tangent pairs
        // and four AddSubtracts) recur as terms twenty-three to thirty-four, with operands ending
        // 632 and 633 instead of 683 and 684. Terms thirty-five to sixty-four form four groups
        // built on 21600000, 27000000, 32400000 and 37800000, which are steps of 5400000. The
        // first two groups use Max and the last two Min, and each group ends in IfElse. Only the
        // last five terms set the final flag.
        FormulaTerm[] terms = new FormulaTerm[] {
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316901L, 21599999L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316902L, 21599999L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316903L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329613L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329615L, 21600000L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.IfElse, -27273042329615L, -27273042329615L, -27273042329616L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 0L, 0L, -27273042329617L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329683L, -27273042329612L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos, -27273042329684L, -27273042329612L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329683L, -27273042329613L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos, -27273042329684L, -27273042329613L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.CosArcTan, -27273042329683L, -27273042329620L, -27273042329619L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.SinArcTan, -27273042329684L, -27273042329620L, -27273042329619L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.CosArcTan, -27273042329683L, -27273042329622L, -27273042329621L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.SinArcTan, -27273042329684L, -27273042329622L, -27273042329621L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329623L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329624L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329625L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329626L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329683L, 0L, -27273042329631L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329684L, 0L, -27273042329631L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329632L, -27273042329613L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos, -27273042329633L, -27273042329613L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Sin, -27273042329632L, -27273042329612L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Cos, -27273042329633L, -27273042329612L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.CosArcTan, -27273042329632L, -27273042329635L, -27273042329634L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.SinArcTan, -27273042329633L, -27273042329635L, -27273042329634L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.CosArcTan, -27273042329632L, -27273042329637L, -27273042329636L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.SinArcTan, -27273042329633L, -27273042329637L, -27273042329636L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329638L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329639L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329640L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329641L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 21600000L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329617L, 0L, -27273042329646L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Max, -27273042329627L, -27273042329642L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Max, -27273042329629L, -27273042329644L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Max, -27273042329648L, -27273042329649L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.IfElse, -27273042329647L, -27273042329610L, -27273042329650L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329685L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 27000000L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.IfElse, -27273042329652L, -27273042329652L, -27273042329653L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329617L, 0L, -27273042329654L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Max, -27273042329628L, -27273042329643L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Max, -27273042329630L, -27273042329645L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Max, -27273042329656L, -27273042329657L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.IfElse, -27273042329655L, -27273042329611L, -27273042329658L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329686L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 32400000L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.IfElse, -27273042329660L, -27273042329660L, -27273042329661L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329617L, 0L, -27273042329662L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Min, -27273042329627L, -27273042329642L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Min, -27273042329629L, -27273042329644L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Min, -27273042329664L, -27273042329665L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.IfElse, -27273042329663L, -27273042329608L, -27273042329666L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329687L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, 37800000L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.IfElse, -27273042329668L, -27273042329668L, -27273042329669L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329617L, 0L, -27273042329670L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Min, -27273042329628L, -27273042329643L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Min, -27273042329630L, -27273042329645L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.Min, -27273042329672L, -27273042329673L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.IfElse, -27273042329671L, -27273042329609L, -27273042329674L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddDivide, -27273042329627L, -27273042329644L, 2L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddDivide, -27273042329628L, -27273042329645L, 2L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddDivide, -27273042329629L, -27273042329642L, 2L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddDivide, -27273042329630L, -27273042329643L, 2L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329612L, 0L, -27273042329685L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329613L, -27273042329685L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddDivide, -27273042329680L, -27273042329681L, 2L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
        };
        // Three records of three values each. The first two end in the values 680 and 681, which
        // are the operands of the AddDivide term just before the five flagged terms. The third
        // record starts with the 606 and 607 values that the AddSubtract terms of both
        // trigonometric groups take as their first operand.
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[] {
            new AnimationEffectTables.AdjustRecord(-27273042329676L, -27273042329677L, -27273042329680L),
            new AnimationEffectTables.AdjustRecord(-27273042329678L, -27273042329679L, -27273042329681L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329607L, -27273042329682L),
        };
        // Two entries of nine values, each repeating a Pin term's triple. The first carries 901
        // with 0 and 21599999 in its fifth to seventh slots. It has long.MaxValue in the first
        // three slots, where the second entry carries 903 with 0 and 50000; the second entry also
        // carries 902 with 0 and 21599999. The last two values of the entries (ending 627/628 and
        // 642/643) are the first and fourth pairs of the track's values.
        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[] {
            new AnimationEffectTables.BlockEntry(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 21599999L, -27273042329627L, -27273042329628L),
            new AnimationEffectTables.BlockEntry(true, 27273042316903L, 0L, 50000L, 27273042316902L, 0L, 21599999L, -27273042329642L, -27273042329643L),
        };
        // A one-element array, so this table describes a single track, where the alternate table
        // has four.
        AnimationTrack[] tracks = new AnimationTrack[1];
        ConnectorType[] commands = new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.Close };
        // Twelve values for four non-Close commands, where the alternate tracks use two per
        // command. If MoveTo and LineTo take two each, each ArcTo takes four, and the block
        // entries' final pairs land on the MoveTo and the LineTo. The track uses CodeKind.Normal
        // with both trailing flags true.
        tracks[0] = new AnimationTrack(commands, new long[] { -27273042329627L, -27273042329628L, -27273042329683L, -27273042329684L, -27273042329612L, -27273042329617L, -27273042329642L, -27273042329643L, -27273042329632L, -27273042329633L, -27273042329613L, -27273042329618L }, 0L, 0L, CodeKind.Normal, true, true);
        // No term, record, block or track in this table takes any of the four guide values as an
        // operand.
        return new AnimationEffectTables(adjusts, terms, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329667L, -27273042329675L), new AnimationEffectTables.AdjustGuide(-27273042329651L, -27273042329659L));
    }
}
