/*
 * Builds one fixed geometry from eleven formula terms, eight adjust records, two AdjustGuide pairs
 * and three paths. The path width and height are left at 0, and the coordinates are the same large
 * negative constants used by the terms and records, not the small literal numbers of the other
 * factories. Two paths repeat one arc outline with opposite settings, and the third draws two
 * crossing strokes between the AdjustGuide values. Each call allocates new arrays and shares
 * nothing.
 */
using Spire.Presentation;

/// <summary>
/// The first two terms apply Cosine and Sine to different constants, each with 2700000 and 0. The
/// next four come in mirrored pairs: each pair keeps its first operand and swaps which slot holds
/// 0, for example 606 with (0, 612), then 606 with (612, 0), using the constants' endings. Then
/// come two 1/2 terms on separate constants, and three wd32 terms at 3/4, 1/2 and 1/4 with the flag
/// set, the same split that the logwidth terms use in ShapeGeometryFactoryOne.
/// </summary>
internal class ShapeGeometryFactoryTwo
{
    /// <summary>
    /// The arc path holds 18 values for six commands. This count fits MoveTo taking one pair and
    /// each of the four ArcTo taking four values (2 + 4×4 = 18), with Close taking none. Editing
    /// one arc therefore means editing four consecutive values. Several of the eight adjust records
    /// repeat the same constant in their first or third field, such as 606, 614 and 615 in the
    /// first and 620 and 622 in the third.
    /// </summary>
    public static AnimationEffectTables BuildGeometryVariantTwo()
    {
        // The first and third paths use identical command and value arrays. They differ only in
        // CodeKind (Normal against None) and in both flags (false,false against true,true), so any
        // change to the arc outline has to be copied into both to keep them matching. The middle
        // path reuses the four AdjustGuide constants, joining 614,616 to 615,617 and then 615,616
        // to 614,617. These are opposite corners, like the crossing strokes in
        // ShapeGeometryFactoryFour, and the path has the same None/true/false settings.
        return new AnimationEffectTables(
            new ShapeAdjust[]
            {
            },
            new FormulaTerm[]
            {
                new FormulaTerm("ppt_h", EffectKind.Cosine, -27273042329618L, 2700000, 0, false),
                new FormulaTerm("ppt_h", EffectKind.Sine, -27273042329619L, 2700000, 0, false),
                new FormulaTerm("val", EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329612L, false),
                new FormulaTerm("val", EffectKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
                new FormulaTerm("val", EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329613L, false),
                new FormulaTerm("val", EffectKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
                new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329602L, 1, 2, true),
                new FormulaTerm("", EffectKind.MultiplyDivide, -27273042329603L, 1, 2, true),
                new FormulaTerm("wd32", EffectKind.MultiplyDivide, -27273042329601L, 3, 4, true),
                new FormulaTerm("wd32", EffectKind.MultiplyDivide, -27273042329601L, 1, 2, true),
                new FormulaTerm("wd32", EffectKind.MultiplyDivide, -27273042329601L, 1, 4, true)
            },
            new AnimationEffectTables.AdjustRecord[]
            {
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329620L),
                new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329616L, -27273042329620L),
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329621L),
                new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329617L, -27273042329622L),
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329622L),
                new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329617L, -27273042329622L),
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329616L, -27273042329620L)
            },
            null,
            new AnimationTrack[]
            {
                new AnimationTrack(new ConnectorType[]
                {
                        ConnectorType.MoveTo,
                        ConnectorType.ArcTo,
                        ConnectorType.ArcTo,
                        ConnectorType.ArcTo,
                        ConnectorType.ArcTo,
                        ConnectorType.Close
                    },
                    new long[]
                    {
                        -27273042329608L,
                        -27273042329607L,
                        -27273042329618L,
                        -27273042329619L,
                        -27273042329621L,
                        -27273042329622L,
                        -27273042329618L,
                        -27273042329619L,
                        -27273042329620L,
                        -27273042329622L,
                        -27273042329618L,
                        -27273042329619L,
                        0L,
                        -27273042329622L,
                        -27273042329618L,
                        -27273042329619L,
                        -27273042329622L,
                        -27273042329622L
                    },
                    0L,
                    0L,
                    CodeKind.Normal,
                    false,
                    false
                ),
                new AnimationTrack(new ConnectorType[]
                {
                        ConnectorType.MoveTo,
                        ConnectorType.LineTo,
                        ConnectorType.MoveTo,
                        ConnectorType.LineTo
                    },
                    new long[]
                    {
                        -27273042329614L,
                        -27273042329616L,
                        -27273042329615L,
                        -27273042329617L,
                        -27273042329615L,
                        -27273042329616L,
                        -27273042329614L,
                        -27273042329617L
                    },
                    0L,
                    0L,
                    CodeKind.None,
                    true,
                    false
                ),
                new AnimationTrack(new ConnectorType[]
                {
                    ConnectorType.MoveTo,
                    ConnectorType.ArcTo,
                    ConnectorType.ArcTo,
                    ConnectorType.ArcTo,
                    ConnectorType.ArcTo,
                    ConnectorType.Close
                },
                new long[]
                {
                    -27273042329608L,
                    -27273042329607L,
                    -27273042329618L,
                    -27273042329619L,
                    -27273042329621L,
                    -27273042329622L,
                    -27273042329618L,
                    -27273042329619L,
                    -27273042329620L,
                    -27273042329622L,
                    -27273042329618L,
                    -27273042329619L,
                    0L,
                    -27273042329622L,
                    -27273042329618L,
                    -27273042329619L,
                    -27273042329622L,
                    -27273042329622L
                },
                0L,
                0L,
                CodeKind.None,
                true,
                true)
            },
            new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329616L),
            new AnimationEffectTables.AdjustGuide(-27273042329615L, -27273042329617L));
    }
}
