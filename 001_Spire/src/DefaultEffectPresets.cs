/*
 * Assembles one fixed AnimationEffectTables value from hard-coded tables: five ShapeAdjust
 * defaults, thirty-five FormulaTerm entries, five AdjustRecord entries, five BlockEntry rows, one
 * AnimationTrack and two AdjustGuide pairs. Nothing is read from input, so every call builds new
 * arrays holding the same numbers and passes them straight to the AnimationEffectTables
 * constructor. The tables are linked by value: each BlockEntry repeats the operands of one Pin
 * formula, so editing a Pin term without its matching row puts the two out of step.
 */
using Spire.Presentation;

/// <summary>
/// Holds no state; its only member is the static factory below.
/// </summary>
internal class DefaultEffectPresets
{
    /// <summary>
    /// Takes no arguments and has no branches, so the returned tables depend only on the literals
    /// in this body.
    /// </summary>
    public static AnimationEffectTables CreateDefaultPreset()
    {
        // Five entries, each named by the same call b("", 0), with defaults 25000, 25000, 25000,
        // 43750 and 75000 in that order. The count matches the five Pin formulas and five
        // BlockEntry rows below, and 25000 is also the last operand of the Pin term built on
        // 27273042316902.
        ShapeAdjust[] adjust =
        {
            new ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), 25000),
            new ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), 25000),
            new ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), 25000),
            new ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), 43750),
            new ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), 75000)
        };

        // Each term has a name, an EffectKind, three long operands and a flag. The flag is true
        // only on the final three, which all take -27273042329601 with ratio pairs 1/4, 3/4 and
        // 1/2. Pin terms put 0 or a large negative constant first, one of 27273042316901 to
        // 27273042316905 second, and a literal or constant third, for example (0, 27273042316902,
        // 25000).
        FormulaTerm[] formulas =
        {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.Pin, 0, 27273042316902, 25000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329612, 2, 1, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.Pin, 0, 27273042316901, -27273042329613, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329614, -27273042329604, -27273042329603, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, 100000, 0, -27273042329615, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329616, -27273042329603, -27273042329604, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.Pin, 0, 27273042316903, -27273042329617, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329618, -27273042329614, 0, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329619, -27273042329604, -27273042329603, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.Pin, -27273042329620, 27273042316905, 100000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329604, -27273042329614, 100000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329604, -27273042329612, 100000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329622, 1, 2, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329623, 0, -27273042329624, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329603, -27273042329621, 100000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329604, -27273042329618, 100000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329626, 0, -27273042329627, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329610, 0, -27273042329625, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329629, 1, 2, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.Minimum, -27273042329630, -27273042329628, 0, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329631, 100000, -27273042329604, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.Pin, 0, 27273042316904, -27273042329632, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329604, -27273042329633, 100000, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329634, 0, -27273042329622, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.Maximum, -27273042329635, 0, 0, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329622, -27273042329636, 0, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329610, 0, -27273042329623, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329638, 0, -27273042329623, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329639, -27273042329625, 0, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329629, 0, -27273042329634, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddSubtract, -27273042329640, 0, -27273042329636, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.AddDivide, -27273042329622, -27273042329640, 2, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329601, 1, 4, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329601, 3, 4, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), EffectKind.MultiplyDivide, -27273042329601, 1, 2, true)
        };

        // Five records of three longs; the third value is 0 only in the third record, and the rest
        // end in -27273042329644 or -27273042329645, constants that reappear among the track
        // values.
        AnimationEffectTables.AdjustRecord[] guideList =
        {
            new AnimationEffectTables.AdjustRecord(-27273042329639, -27273042329628, -27273042329644),
            new AnimationEffectTables.AdjustRecord(-27273042329638, -27273042329626, -27273042329644),
            new AnimationEffectTables.AdjustRecord(-27273042329610, -27273042329628, 0),
            new AnimationEffectTables.AdjustRecord(-27273042329643, -27273042329609, -27273042329645),
            new AnimationEffectTables.AdjustRecord(-27273042329624, -27273042329611, -27273042329644)
        };
        // Each row has a flag, false in every row here, then two operand triples of which exactly
        // one is filled and the other is all long.MaxValue, then two more longs. A filled triple
        // copies a Pin term's operands in (middle, first, third) order: Pin (0, 27273042316901,
        // -27273042329613) becomes (27273042316901, 0, -27273042329613) in the first row. Rows 1,
        // 2 and 4 fill the first triple, rows 3 and 5 the second.
        AnimationEffectTables.BlockEntry[] cxnCollection =
        {
            new AnimationEffectTables.BlockEntry(false, 27273042316901, 0, -27273042329613, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329622, -27273042329611),
            new AnimationEffectTables.BlockEntry(false, 27273042316902, 0, 25000, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329639, -27273042329611),
            new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903, 0, -27273042329617, -27273042329639, -27273042329628),
            new AnimationEffectTables.BlockEntry(false, 27273042316904, 0, -27273042329632, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329634, -27273042329609),
            new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316905, -27273042329620, 100000, -27273042329610, -27273042329626)
        };
        // One track of sixteen commands: one MoveTo, ten LineTo, four ArcTo and a Close. Its 38
        // values fit two per MoveTo and LineTo and four per ArcTo, since 2 + 10 × 2 + 4 × 4 = 38,
        // so the value list stays aligned only if values are added or removed together with their
        // command.
        AnimationTrack[] paths =
        {
            new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo,
                            ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo,
                            ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.ArcTo,
                            ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.Close},
                new long[]{
                            -27273042329608, -27273042329611, -27273042329608, -27273042329634, -27273042329634,
                            -27273042329634, -27273042329646, -27273042329644, -27273042329641, -27273042329609,
                            -27273042329634, -27273042329634, -27273042329645, -27273042329644, -27273042329629,
                            -27273042329628, -27273042329610, -27273042329628, -27273042329638, -27273042329626,
                            -27273042329639, -27273042329628, -27273042329640, -27273042329628, -27273042329640,
                            -27273042329637, -27273042329636, -27273042329636, 0, -5400000,
                            -27273042329637, -27273042329622, -27273042329636, -27273042329636, -27273042329645,
                            -5400000, -27273042329622, -27273042329611},
                0, 0, CodeKind.Normal, true, true),
        };
        // Both AdjustGuide pairs are built inline from -27273042329608 through -27273042329611,
        // constants that also occur in the track values above.
        return new AnimationEffectTables(adjust, formulas, guideList, cxnCollection, paths, new AnimationEffectTables.AdjustGuide(-27273042329608, -27273042329609), new AnimationEffectTables.AdjustGuide(-27273042329610, -27273042329611));
    }
}
