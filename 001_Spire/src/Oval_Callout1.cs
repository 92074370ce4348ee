/*
 * Both classes build fixed AnimationEffectTables objects entirely from literal data. Each static
 * method fills arrays of adjust defaults, formula terms, adjust records, block entries and tracks,
 * then passes them with two AdjustGuide values to a single constructor call. Going by the content,
 * the tracks are drawn outlines built from move, line, quadratic-curve and arc commands and their
 * values, not timed animation steps. The same long values recur across several arrays, so a
 * literal changed in one table may need matching changes in others. The methods share no state and
 * allocate every array anew on each call, so they can be called in any order.
 */
using Spire.Presentation;

/// <summary>
/// Has no fields and needs no instance; its one static method holds the whole three-adjust table
/// set.
/// </summary>
internal class AnimationSequenceBuilder
{
    /// <summary>
    /// Builds the set with three adjusts, 47 formula terms, four records, three blocks and three
    /// tracks, and returns it straight from the constructor.
    /// </summary>
    public static AnimationEffectTables CreateMainSequence()
    {
        // The defaults 25000 and 50000 lie inside the literal bounds of the first two Pin terms
        // below (0 to 100000 and 25000 to 75000). The three entries match the three Pin terms and
        // the three block entries in count.
        ShapeAdjust[] adjusts = new ShapeAdjust[3]
        {
            new ShapeAdjust("", 25000L),
            new ShapeAdjust("", 50000L),
            new ShapeAdjust("", 12500L)
        };
        // The terms keep a fixed order, and the last four are the only ones with isNoFillOverload
        // set to true. Only the first two Pin terms have literal bounds; the seventh takes all of
        // its operands from the recurring large negative values. Apart from 0, the literals here
        // are 100000, 25000, 75000, 200000 and 4, and the small pairs 1 and 2, 14 and 16, 1 and 8,
        // 3 and 4, and 1 and 4. The AddDivide term also has a literal 2.
        FormulaTerm[] formulas = new FormulaTerm[47]
        {
            new FormulaTerm("", EffectKind.Pin, 0L, 27273042316901L, 100000L, false),
            new FormulaTerm("", EffectKind.Pin, 25000L, 27273042316902L, 75000L, false),
            new FormulaTerm("", EffectKind.AddSubtract, 100000L, 0L, -27273042329612L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329614L, 1L, 2L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329612L, 0L, -27273042329615L, false),
            new FormulaTerm("", EffectKind.Maximum, 0L, -27273042329616L, 0L, false),
            new FormulaTerm("", EffectKind.Pin, -27273042329617L, 27273042316903L, -27273042329612L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329619L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329620L, -27273042329655L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329621L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329655L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329603L, -27273042329618L, 100000L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, 4L, -27273042329625L, -27273042329602L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329621L, -27273042329621L, -27273042329602L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329621L, 0L, -27273042329627L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329626L, -27273042329628L, 1L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329621L, 1L, 2L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329626L, -27273042329630L, 1L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329630L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329633L, 0L, -27273042329625L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329620L, -27273042329620L, -27273042329602L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329620L, 0L, -27273042329635L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329626L, -27273042329636L, 1L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329637L, -27273042329634L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329625L, -27273042329634L, -27273042329638L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329639L, -27273042329625L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329640L, -27273042329634L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329633L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329625L, 14L, 16L, false),
            new FormulaTerm("", EffectKind.AddDivide, -27273042329643L, -27273042329642L, 2L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329637L, -27273042329642L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329638L, -27273042329642L, 0L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329620L, 1L, 2L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329626L, -27273042329647L, 1L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329648L, -27273042329642L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329647L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329641L, -27273042329642L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329629L, -27273042329634L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329633L, -27273042329633L, -27273042329652L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329625L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329602L, 1L, 8L, isNoFillOverload: true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, isNoFillOverload: true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, isNoFillOverload: true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, isNoFillOverload: true)
        };
        // Each record holds three values. Only the last record has 0 as its third value. The first
        // and third records share the same first value.
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[4]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329633L, -27273042329656L),
            new AnimationEffectTables.AdjustRecord(-27273042329655L, -27273042329644L, -27273042329657L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329658L),
            new AnimationEffectTables.AdjustRecord(-27273042329624L, -27273042329644L, 0L)
        };
        // Each block has a flag, two groups of three values and a final pair; in every entry
        // exactly one group is filled and the other is all long.MaxValue. The filled groups repeat
        // the middle operand and bounds of the Pin terms in order. The first block's second group
        // (27273042316901, 0, 100000) matches term 1, the second block's first group matches term
        // 2, and the third block's second group matches term 7. A Pin bound edited in one place
        // must therefore be edited in the other.
        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[3]
        {
            new AnimationEffectTables.BlockEntry(isStretchedInXDirectionOverload: false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329606L, -27273042329633L),
            new AnimationEffectTables.BlockEntry(isStretchedInXDirectionOverload: false, 27273042316902L, 25000L, 75000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329611L),
            new AnimationEffectTables.BlockEntry(isStretchedInXDirectionOverload: false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, -27273042329617L, -27273042329612L, -27273042329608L, -27273042329654L)
        };
        // Each track's value count fits two values per MoveTo or LineTo, four per QuadBezierTo and
        // none for Close. For the first track that is 2 + 7×2 + 6×4 = 40, and for the second 2 +
        // 4×2 + 2×4 = 18. The third track repeats the first track's 15 commands and 40 values
        // exactly, then adds four separate MoveTo/LineTo segments, giving 40 + 8×2 = 56. The
        // tracks use CodeKind Normal, DarkenLess and None in that order, and only the third sets
        // isHVInitializedOverload. The second track begins and ends on the same pair before its
        // Close.
        AnimationTrack[] tracks = new AnimationTrack[3]
        {
            new AnimationTrack(new ConnectorType[15]
            {
                ConnectorType.MoveTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            }, new long[40]
            {
                -27273042329608L, -27273042329609L, -27273042329630L, -27273042329631L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L,
                -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329632L, -27273042329631L, -27273042329610L, -27273042329609L, -27273042329624L, -27273042329644L,
                -27273042329610L, -27273042329642L, -27273042329650L, -27273042329649L, -27273042329623L, -27273042329645L, -27273042329623L, -27273042329646L, -27273042329606L, -27273042329651L,
                -27273042329620L, -27273042329646L, -27273042329620L, -27273042329645L, -27273042329647L, -27273042329649L, -27273042329608L, -27273042329642L, -27273042329655L, -27273042329644L
            }, 0L, 0L, CodeKind.Normal, isHVInitializedOverload: false, isXyInitializedOverload: false),
            new AnimationTrack(new ConnectorType[8]
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.Close
            }, new long[18]
            {
                -27273042329621L, -27273042329652L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L,
                -27273042329622L, -27273042329629L, -27273042329622L, -27273042329652L, -27273042329606L, -27273042329653L, -27273042329621L, -27273042329652L
            }, 0L, 0L, CodeKind.DarkenLess, isHVInitializedOverload: false, isXyInitializedOverload: false),
            new AnimationTrack(new ConnectorType[23]
            {
                ConnectorType.MoveTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.QuadBezierTo,
                ConnectorType.LineTo,
                ConnectorType.Close,
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.MoveTo,
                ConnectorType.LineTo
            }, new long[56]
            {
                -27273042329608L, -27273042329609L, -27273042329630L, -27273042329631L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L,
                -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329632L, -27273042329631L, -27273042329610L, -27273042329609L, -27273042329624L, -27273042329644L,
                -27273042329610L, -27273042329642L, -27273042329650L, -27273042329649L, -27273042329623L, -27273042329645L, -27273042329623L, -27273042329646L, -27273042329606L, -27273042329651L,
                -27273042329620L, -27273042329646L, -27273042329620L, -27273042329645L, -27273042329647L, -27273042329649L, -27273042329608L, -27273042329642L, -27273042329655L, -27273042329644L,
                -27273042329620L, -27273042329645L, -27273042329620L, -27273042329638L, -27273042329623L, -27273042329638L, -27273042329623L, -27273042329645L, -27273042329621L, -27273042329629L,
                -27273042329621L, -27273042329652L, -27273042329622L, -27273042329652L, -27273042329622L, -27273042329629L
            }, 0L, 0L, CodeKind.None, isHVInitializedOverload: true, isXyInitializedOverload: false)
        };
        // The second guide's pair (-27273042329623, -27273042329646) also appears as a LineTo
        // point in the first and third tracks, so moving that point means updating the guide as
        // well.
        return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329620L, -27273042329633L), new AnimationEffectTables.AdjustGuide(-27273042329623L, -27273042329646L));
    }
}

/// <summary>
/// Holds a single static factory for the smaller table set, which has one adjust, one block and one
/// two-contour track.
/// </summary>
internal class AlternateSequenceBuilder
{
    /// <summary>
    /// Builds one adjust, 15 terms, eight records, one block and one track, and returns them in a
    /// single constructor call, with no shared state or input.
    /// </summary>
    public static AnimationEffectTables CreateAlternateSequence()
    {
        // The default 25000 lies inside the bounds 0 to 50000 that the first Pin term and the
        // block entry both use.
        ShapeAdjust[] adjusts = new ShapeAdjust[1]
        {
            new ShapeAdjust("", 25000L)
        };
        // The Cosine and Sine terms share the literal 2700000 as their second operand. Terms seven
        // to ten come in pairs that swap the second and third operands around the same first
        // value, for example (606, 0, 616) and then (606, 616, 0). The last five terms are the
        // only ones with isNoFillOverload set to true.
        FormulaTerm[] formulas = new FormulaTerm[15]
        {
            new FormulaTerm("", EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329622L, 0L, -27273042329613L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329623L, 0L, -27273042329613L, false),
            new FormulaTerm("", EffectKind.Cosine, -27273042329622L, 2700000L, 0L, false),
            new FormulaTerm("", EffectKind.Sine, -27273042329623L, 2700000L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329616L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329606L, -27273042329616L, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329617L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329607L, -27273042329617L, 0L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, isNoFillOverload: true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, isNoFillOverload: true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, isNoFillOverload: true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, isNoFillOverload: true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, isNoFillOverload: true)
        };
        // Eight records; the seventh is the only one whose third value is 0. The other third
        // values come from just three recurring values. The second and sixth records also supply
        // the first two values of the two guides passed at the end.
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[8]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329624L),
            new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329620L, -27273042329624L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329625L),
            new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329621L, -27273042329626L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329626L),
            new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329621L, -27273042329626L),
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329620L, -27273042329624L)
        };
        // Unlike every main-sequence block, this one sets the stretch flag to true. Its first
        // group (27273042316901, 0, 50000) repeats the first Pin term's middle operand and bounds,
        // and its second group is all long.MaxValue. The final pair (-27273042329613,
        // -27273042329607) is also the start point of the track's second contour.
        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[1]
        {
            new AnimationEffectTables.BlockEntry(isStretchedInXDirectionOverload: true, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329607L)
        };
        // There are 12 commands and 36 values, which fits two values per MoveTo and four per
        // ArcTo: 2×2 + 8×4 = 36. Each contour is a MoveTo, four arcs and a Close. Every arc in a
        // contour repeats the same first two values. In the second contour, each arc ends with the
        // literal -5400000, where the first contour uses a recurring large value instead. Both
        // flags are true here, unlike any main-sequence track.
        AnimationTrack[] tracks = new AnimationTrack[1]
        {
            new AnimationTrack(new ConnectorType[12]
            {
                ConnectorType.MoveTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.Close,
                ConnectorType.MoveTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.Close
            }, new long[36]
            {
                -27273042329608L, -27273042329607L, -27273042329622L, -27273042329623L, -27273042329625L, -27273042329626L, -27273042329622L, -27273042329623L, -27273042329624L, -27273042329626L,
                -27273042329622L, -27273042329623L, 0L, -27273042329626L, -27273042329622L, -27273042329623L, -27273042329626L, -27273042329626L, -27273042329613L, -27273042329607L,
                -27273042329614L, -27273042329615L, -27273042329625L, -5400000L, -27273042329614L, -27273042329615L, -27273042329626L, -5400000L, -27273042329614L, -27273042329615L,
                0L, -5400000L, -27273042329614L, -27273042329615L, -27273042329624L, -5400000L
            }, 0L, 0L, CodeKind.Normal, isHVInitializedOverload: true, isXyInitializedOverload: true)
        };
        // The guide pairs equal the first two values of the second and sixth records, so editing
        // those records means editing the guides to match.
        return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329620L), new AnimationEffectTables.AdjustGuide(-27273042329619L, -27273042329621L));
    }
}
