/*
 * Builds a fixed AnimationEffectTables from literals: one adjust value, eight formula terms, six
 * records and one block entry. It adds a path of MoveTo, two LineTo and Close, plus two guides,
 * and returns the result. No state survives between calls.
 */
using Spire.Presentation;

internal class SimpleEntrancePreset
{
    public static AnimationEffectTables CreateSimpleEntrance()
    {
        string name = @"MSODEL57557";
        var adjustValues = new ShapeAdjust[1]
        { 
            new ShapeAdjust(name, 50000)
        };
        // The Pin term takes 0, 27273042316901L and 100000, the trio the block entry repeats. The
        // last four terms are the only ones flagged true, each taking 1/2, 3/4 or 1/4 of one
        // operand.
        var timeNodes = new FormulaTerm[8]
        { 
            new FormulaTerm(name, EffectKind.Pin, 0L, 27273042316901L, 100000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329602L), (-27273042329612L), 200000L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329602L), (-27273042329612L), 100000L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329613L), (-27273042329616L), 0L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329602L), 1L, 2L, true),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329601L), 3L, 4L, true),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329601L), 1L, 2L, true),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329601L), 1L, 4L, true)
        };
        // The second record reuses -27273042329613L and -27273042329607L, the pair later given to
        // anchor. Only the last record has 0 as its third value.
        var animationPoints = new AdjustRecord[6]
        { 
            new AdjustRecord((-27273042329614L), (-27273042329609L), (-27273042329617L)),
            new AdjustRecord((-27273042329613L), (-27273042329607L), (-27273042329618L)),
            new AdjustRecord((-27273042329608L), (-27273042329611L), (-27273042329619L)),
            new AdjustRecord((-27273042329614L), (-27273042329611L), (-27273042329619L)),
            new AdjustRecord((-27273042329610L), (-27273042329611L), (-27273042329619L)),
            new AdjustRecord((-27273042329615L), (-27273042329607L), 0L)
        };
        // Here the long.MaxValue triple fills the last three of the six slots. The closing pair,
        // -27273042329614L and -27273042329609L, is also the path's second coordinate pair.
        var shapeAdjustConsts = new BlockEntry[1]
        { 
            new BlockEntry(false, 27273042316901L, 0L, 100000L, long.MaxValue, long.MaxValue, long.MaxValue, (-27273042329614L), (-27273042329609L))
        };
        // There are six coordinates, two for each of the three commands before Close.
        var geoProps = new AnimationTrack[1] 
        {
            new AnimationTrack(new ConnectorType[4] 
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            },
            new long[6]
            {
                (-27273042329608L),
                (-27273042329611L),
                (-27273042329614L),
                (-27273042329609L),
                (-27273042329610L),
                (-27273042329611L)
            },
            0L, 0L,
            CodeKind.Normal,
            true,
            true)
        };
        var anchor = new AdjustGuide((-27273042329613L), (-27273042329607L)); 
        var ctrl = new AdjustGuide((-27273042329615L), (-27273042329611L));
        
        return new AnimationEffectTables(adjustValues, timeNodes, animationPoints, shapeAdjustConsts, geoProps, anchor, ctrl);
    }
}
