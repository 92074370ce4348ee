/*
 * Builds one AnimationEffectTables entirely from literal data and returns it, with no input and no
 * state kept between calls. CreateComplexEntrance fills seven tables in turn: adjust values,
 * formula terms, records, a block entry, a path track and two guides. It then passes them to the
 * AnimationEffectTables constructor in that order. Many arguments are large negative longs that
 * recur across several tables, so find every use of a value before changing one.
 */
using Spire.Presentation;

/// <summary>
/// The class has no fields, and its only member is static.
/// </summary>
internal class ComplexEntrancePreset
{
    /// <summary>
    /// Takes no arguments, so its output never varies; the effect changes only by editing the
    /// literals below.
    /// </summary>
    public static AnimationEffectTables CreateComplexEntrance()
    {
        // This tag goes to every ShapeAdjust and FormulaTerm in the method; the other tables take
        // no name.
        string name = @"MSODEL51301";
        // C# requires the declared length to equal the initializer count, so adding or removing an
        // entry here or in any array below means changing both.
        var adjustValues = new ShapeAdjust[3] 
        {
            new ShapeAdjust(name, 34601L),
            new ShapeAdjust(name, 102572L),
            new ShapeAdjust(name, 105210L)
        };    
        // The leading Pin term takes 0, 27273042316901L and 50000, the same trio the block entry
        // carries. The divisor-100000 terms reuse two factor sets: 97493, 78183 and 43388 with
        // both -27273042329613L and -27273042329631L, and 62349, 22252 and 90097 with both
        // -27273042329614L and -27273042329632L. Every AddSubtract term starts from
        // -27273042329606L or -27273042329615L. Several come in pairs that put one operand, such
        // as -27273042329616L, once in the third slot and once in the second. The last five terms
        // are the only ones flagged true, and each takes 1/2, 1/4 or 3/4 of one operand.
        var timeNodes = new FormulaTerm[43]
        { 
            new FormulaTerm(name, EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329650L), 27273042316902L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329651L), 27273042316903L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329607L), 27273042316903L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329613L), 97493L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329613L), 78183L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329613L), 43388L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329614L), 62349L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329614L), 22252L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329614L), 90097L, 100000L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), 0L, (-27273042329616L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), 0L, (-27273042329617L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), 0L, (-27273042329618L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), (-27273042329618L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), (-27273042329617L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), (-27273042329616L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329615L), 0L, (-27273042329619L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329615L), (-27273042329620L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329615L), (-27273042329621L), 0L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329613L), (-27273042329612L), 50000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329614L), (-27273042329612L), 50000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329631L), 97493L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329631L), 78183L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329631L), 43388L, 100000L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), 0L, (-27273042329633L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), 0L, (-27273042329634L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), 0L, (-27273042329635L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), (-27273042329635L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), (-27273042329634L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), (-27273042329633L), 0L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329632L), 90097L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329632L), 22252L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329632L), 62349L, 100000L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329615L), 0L, (-27273042329642L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329615L), 0L, (-27273042329643L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329615L), (-27273042329644L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329615L), (-27273042329632L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329615L), 0L, (-27273042329632L), false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329602L), 1L, 2L, true),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329603L), 1L, 2L, true),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329601L), 1L, 4L, true),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329601L), 1L, 2L, true),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329601L), 3L, 4L, true)
        };   
        // The first two records end in 0. The next four pair up on a shared third value,
        // -27273042329652L then -27273042329653L, and the seventh ends in -27273042329654L.
        var animationPoints = new AdjustRecord[7] 
        { 
            new AdjustRecord((-27273042329626L), (-27273042329628L), 0L),
            new AdjustRecord((-27273042329627L), (-27273042329629L), 0L),
            new AdjustRecord((-27273042329625L), (-27273042329630L), (-27273042329652L)),
            new AdjustRecord((-27273042329624L), (-27273042329630L), (-27273042329652L)),
            new AdjustRecord((-27273042329622L), (-27273042329629L), (-27273042329653L)),
            new AdjustRecord((-27273042329623L), (-27273042329628L), (-27273042329653L)),
            new AdjustRecord((-27273042329606L), (-27273042329609L), (-27273042329654L))
        };
        // Three long.MaxValue slots come first, then the Pin trio from the formula list, then two
        // references. The simple entrance preset puts the triple in the other three of those six
        // slots.
        var shapeAdjustConsts = new BlockEntry[1] 
        {
            new BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, (-27273042329606L), (-27273042329649L))
        }; 
        // The 15 commands are one MoveTo, 13 LineTo and a Close. The 28 coordinates give two
        // values to each of the 14 commands before Close, so a command added or dropped needs its
        // coordinates added or dropped too.
        var geoProps = new AnimationTrack[1] 
        { 
            new AnimationTrack(new ConnectorType[15]
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            },
            new long[28]
            {
                (-27273042329622L),
                (-27273042329629L),
                (-27273042329636L),
                (-27273042329646L),
                (-27273042329623L),
                (-27273042329628L),
                (-27273042329638L),
                (-27273042329645L),
                (-27273042329606L),
                (-27273042329609L),
                (-27273042329639L),
                (-27273042329645L),
                (-27273042329626L),
                (-27273042329628L),
                (-27273042329641L),
                (-27273042329646L),
                (-27273042329627L),
                (-27273042329629L),
                (-27273042329640L),
                (-27273042329647L),
                (-27273042329625L),
                (-27273042329630L),
                (-27273042329606L),
                (-27273042329648L),
                (-27273042329624L),
                (-27273042329630L),
                (-27273042329637L),
                (-27273042329647L)
            },
            0L, 0L,
            CodeKind.Normal,
            true,
            true) 
        };
        // The ctrl pair, -27273042329640L with -27273042329647L, is also one of the coordinate
        // pairs in the path above.
        var anchor = new AdjustGuide((-27273042329637L), (-27273042329645L));
        var ctrl = new AdjustGuide((-27273042329640L), (-27273042329647L));

        // Every table passed here is non-null.
        return new AnimationEffectTables(adjustValues, timeNodes, animationPoints, shapeAdjustConsts, geoProps, anchor, ctrl);
    }
}
