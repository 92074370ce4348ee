/*
 * Builds one fixed geometry from eleven formula terms, four adjust records, two AdjustGuide pairs
 * and a single closed 24-point outline on a 21600 by 21600 grid. Several formula terms restate
 * outline coordinates as fractions of that grid. The adjust records and AdjustGuide values go to
 * the constructor as literal constants. The factory keeps no state, and each call returns new
 * arrays.
 */
using Spire.Presentation;

/// <summary>
/// The four adjust records each carry three constants, except the last, which has 0 in its third
/// field. The two AdjustGuide arguments come after the single path, in the same order as in the
/// other factories.
/// </summary>
internal class ShapeGeometryFactoryOne
{
    /// <summary>
    /// The outline holds 48 values for 25 commands. One MoveTo and 23 LineTo take an x,y pair each,
    /// which makes 24 pairs, and Close takes none. Adding or removing a point therefore means
    /// changing one LineTo and two values together; otherwise every later pair shifts.
    /// </summary>
    public static AnimationEffectTables BuildGeometryVariantOne()
    {
        // Eight terms take a numerator from the outline and divide it by the grid size 21600. The
        // numerators 14522, 8485, 16702 and 4627 are x values of points such as (14522,0) and
        // (8485,21600), and 6320, 8615, 13937 and 13290 are y values such as (0,8615) and
        // (21600,13290). For example, 14522/21600 ≈ 0.672, about two thirds across. The x terms
        // share one constant and the y terms another. The last three terms split a third constant
        // into 3/4, 1/2 and 1/4 with the flag set.
        return new AnimationEffectTables(
            new ShapeAdjust[]
            {
            },
            new FormulaTerm[]
            {
                new FormulaTerm("ppt_w", EffectKind.MultiplyDivide, -27273042329602L, 4627, 21600, false),
                new FormulaTerm("pptx", EffectKind.MultiplyDivide, -27273042329602L, 8485, 21600, false),
                new FormulaTerm("pptx", EffectKind.MultiplyDivide, -27273042329602L, 16702, 21600, false),
                new FormulaTerm("ppt_w", EffectKind.MultiplyDivide, -27273042329602L, 14522, 21600, false),
                new FormulaTerm("ppt_h", EffectKind.MultiplyDivide, -27273042329603L, 6320, 21600, false),
                new FormulaTerm("ppt_h", EffectKind.MultiplyDivide, -27273042329603L, 8615, 21600, false),
                new FormulaTerm("ppt_h", EffectKind.MultiplyDivide, -27273042329603L, 13937, 21600, false),
                new FormulaTerm("ppt_h", EffectKind.MultiplyDivide, -27273042329603L, 13290, 21600, false),
                new FormulaTerm("logwidth", EffectKind.MultiplyDivide, -27273042329601L, 3, 4, true),
                new FormulaTerm("logwidth", EffectKind.MultiplyDivide, -27273042329601L, 1, 2, true),
                new FormulaTerm("logwidth", EffectKind.MultiplyDivide, -27273042329601L, 1, 4, true),
            },
            new AnimationEffectTables.AdjustRecord[]
            {
                new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329609L, -27273042329620L),
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329617L, -27273042329621L),
                new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329611L, -27273042329622L),
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329619L, 0L)
            },
            null,
            new AnimationTrack[]
            {
                new AnimationTrack(new ConnectorType[]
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
                new long[]
                {
                    10800,
                    5800,
                    14522,
                    0,
                    14155,
                    5325,
                    18380,
                    4457,
                    16702,
                    7315,
                    21097,
                    8137,
                    17607,
                    10475,
                    21600,
                    13290,
                    16837,
                    12942,
                    18145,
                    18095,
                    14020,
                    14457,
                    13247,
                    19737,
                    10532,
                    14935,
                    8485,
                    21600,
                    7715,
                    15627,
                    4762,
                    17617,
                    5667,
                    13937,
                    135,
                    14587,
                    3722,
                    11775,
                    0,
                    8615,
                    4627,
                    7617,
                    370,
                    2295,
                    7312,
                    6320,
                    8352,
                    2295
                },
                21600,
                21600,
                CodeKind.Normal,
                true,
                true)
            },
            new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329616L),
            new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329618L));
    }
}
