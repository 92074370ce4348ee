/*
 * Builds one fixed ShapeGeometry3 sample from literal tables and returns it, reading no input.
 * CreateSampleData fills, in turn, three ShapeAdjust values, a list of FormulaTerm records, five
 * guide definitions, three adjust entries and three geometry paths. It then passes them, with two
 * ValuePair arguments, to the ShapeGeometry3 constructor. The same large long constants recur
 * across these tables, so editing a constant in one table leaves the other tables' copies of it
 * unchanged.
 */
using Spire.Presentation;

internal class GeometrySamples
{
    /// <summary>
    /// Static and parameterless, so every call builds a new ShapeGeometry3 with its own arrays, all
    /// filled from the same constants.
    /// </summary>
    public static ShapeGeometry3 CreateSampleData()
    {
        // All three entries use the same name string, and only their position tells them apart,
        // with values 25000, 50000 and 25000 in that order; the first and third entries are
        // identical.
        ShapeAdjust[] av =
        {
            new ShapeAdjust("adj", 25000L),
            new ShapeAdjust("adj", 50000L),
            new ShapeAdjust("adj", 25000L)
        };
        // Forty-five terms, each with a kind, three long operands and a trailing flag; the flag is
        // true only for the last four. Operands mix small literals (0, 1, 2, 4, 50000, 100000)
        // with large negative constants. Sqrt terms set only the first operand, and ArcTan2 terms
        // leave the third at zero. The three Pin terms carry the positive constants
        // 27273042316901, 27273042316902 and 27273042316903 in their second slot, and these
        // reappear in the adjust entries below.
        FormulaTerm[] lst = 
        {
            new FormulaTerm("", EffectKind.MultiplyDivide, 50000L, -27273042329603, -27273042329604, false),
            new FormulaTerm("", EffectKind.Pin, 0L, 27273042316902, -27273042329612, false),
            new FormulaTerm("", EffectKind.Pin, 0L, 27273042316901, -27273042329613, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329604, -27273042329614, 100000L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329604, -27273042329613, 100000L, false),
            new FormulaTerm("", EffectKind.AddDivide, -27273042329615, -27273042329616, 4L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329653, 0L, -27273042329617, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329618, 2L, 1L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329619,-27273042329619,1L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329615, -27273042329615, 1L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329620, 0L, -27273042329621, false),
            new FormulaTerm("", EffectKind.Sqrt, -27273042329622, 0L, 0L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329623, -27273042329602, -27273042329619, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, 100000L,  -27273042329624,-27273042329604, false),
            new FormulaTerm("", EffectKind.Pin, 0L, 27273042316903, -27273042329625, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329604, -27273042329626, 100000L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329618, -27273042329615, 0L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329602, -27273042329602, 1L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329627, -27273042329627, 1L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329629, 0L, -27273042329630, false),
            new FormulaTerm("", EffectKind.Sqrt, -27273042329631, 0L, 0L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329632, -27273042329618, -27273042329602, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329618, -27273042329633, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329628, -27273042329633, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329616, 0L, -27273042329615, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329636, 1L, 2L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329634, 0L, -27273042329637, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329635, -27273042329637, 0L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329616, 1L, 2L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329611, 0L, -27273042329640, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329610, 0L, -27273042329627, false),
            new FormulaTerm("", EffectKind.ArcTan2, -27273042329627, -27273042329633, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329654, 0L, -27273042329643, false),
            new FormulaTerm("", EffectKind.AddSubtract, 0L, 0L, -27273042329643, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329610, 0L, -27273042329624, false),
            new FormulaTerm("", EffectKind.AddDivide, -27273042329618, -27273042329628, 2L, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329615, 1L, 2L, false),
            new FormulaTerm("", EffectKind.ArcTan2, -27273042329624, -27273042329648, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329649, 0L, -27273042329655, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329655, -27273042329649, 0L, false),
            new FormulaTerm("", EffectKind.AddSubtract, -27273042329654, 0L, -27273042329649, false),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329603, 1L, 2L, true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329601, 1L, 2L, true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329601, 1L, 4L, true),
            new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329601,3L, 4L, true)
        };
        
        // Five definitions of three long values each, and the last three put zero in the third
        // slot.
        ShapeGeometry3.GuideDefinition[] ldp =
        {
            new ShapeGeometry3.GuideDefinition(-27273042329608, -27273042329647, -27273042329654),
            new ShapeGeometry3.GuideDefinition(-27273042329642, -27273042329639, -27273042329655),
            new ShapeGeometry3.GuideDefinition(-27273042329610, -27273042329641, 0L),
            new ShapeGeometry3.GuideDefinition(-27273042329642, -27273042329638, 0L),
            new ShapeGeometry3.GuideDefinition(-27273042329610, -27273042329648, 0L)
        };

        // Each entry fills one of its two three-value groups and sets the other to long.MaxValue:
        // the first two entries fill the second group, and the third fills the first. A filled
        // group holds a positive constant, zero and a negative constant, and the same positive and
        // negative pair appears in a Pin term above. For example, 27273042316901 with
        // -27273042329613 appears in the third term, so changing one copy leaves the other as it
        // was. The last two values of each entry are a further pair of negative constants.
        ShapeGeometry3.AdjustEntry[] lstGuides =
        {
            new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901, 0, -27273042329613, -27273042329642, -27273042329634),
            new ShapeGeometry3.AdjustEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902, 0, -27273042329612, -27273042329610, -27273042329638),
            new ShapeGeometry3.AdjustEntry(false, 27273042316903, 0, -27273042329625, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329642, -27273042329611)
        };
        
        // Value counts fit two values per MoveTo and LineTo, four per ArcTo and none per Close:
        // the first path has 2 + 4 + 4×2 + 4 = 18, the second 2 + 4 + 4 = 10 and the third 30. The
        // third path repeats the first path's first 18 values, and its final LineTo and ArcTo
        // reuse the second path's MoveTo point and first ArcTo values. Each path has its own fill
        // mode (Normal, DarkenLess, None). Only the third path, which has no Close, passes true in
        // the first trailing boolean.
        GeometryPath[] lsts = 
        {
            new GeometryPath(new PathCommand[]
                     {
                       PathCommand.MoveTo, PathCommand.ArcTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.ArcTo, PathCommand.Close
                     },
                    new long[]
                      {
                       -27273042329608, 
                        -27273042329618,
                        -27273042329602, 
                        -27273042329618, 
                        -27273042329654,
                        -27273042329645,
                        -27273042329642,
                        -27273042329638,
                        -27273042329610,
                        -27273042329641,
                        -27273042329642,
                        -27273042329639,
                        -27273042329642,
                        -27273042329635,
                        -27273042329602,
                        -27273042329618,
                        -27273042329644,
                        -27273042329643
                      },0, 0, PathFillMode.Normal, false, false),
            new GeometryPath(new PathCommand[]
                     {
                      PathCommand.MoveTo, PathCommand.ArcTo, PathCommand.ArcTo, PathCommand.Close
                     },
                    new long[]
                    {
                        -27273042329610,
                        -27273042329615,
                        -27273042329602,
                        -27273042329618,
                        -27273042329656,
                        -27273042329650,
                        -27273042329602,
                        -27273042329618,
                        -27273042329652,
                        -27273042329651,
                    },0, 0, PathFillMode.DarkenLess, false, false),
            new GeometryPath(new PathCommand[]
                     {
                      PathCommand.MoveTo, PathCommand.ArcTo, PathCommand.LineTo, PathCommand.LineTo, PathCommand.LineTo, 
                      PathCommand.LineTo, PathCommand.ArcTo, PathCommand.LineTo, PathCommand.ArcTo, PathCommand.LineTo, PathCommand.ArcTo
                     },
                    new long[]
                    {
                        -27273042329608,
                        -27273042329618,
                        -27273042329602,
                        -27273042329618,
                        -27273042329654,
                        -27273042329645,
                        -27273042329642,
                        -27273042329638,
                        -27273042329610,
                        -27273042329641,
                        -27273042329642,
                        -27273042329639,
                        -27273042329642,
                        -27273042329635,
                        -27273042329602,
                        -27273042329618,
                        -27273042329644,
                        -27273042329643,
                        -27273042329608,
                        -27273042329618,
                        -27273042329602,
                        -27273042329618,
                        -27273042329654,
                        -27273042329655,
                        -27273042329610,
                        -27273042329615,
                        -27273042329602,
                        -27273042329618,
                        -27273042329656,
                        -27273042329650
                    },0, 0, PathFillMode.None, true, false),
        };
        // The two ValuePair arguments reuse constants also found in the other tables; for example,
        // -27273042329608 also opens the first guide definition and the first path.
        return new ShapeGeometry3(av, lst, ldp, lstGuides, lsts, new ShapeGeometry3.ValuePair(-27273042329608, -27273042329609), new ShapeGeometry3.ValuePair(-27273042329610, -27273042329611));
    }
}
