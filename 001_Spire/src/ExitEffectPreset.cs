/*
 * Builds a fixed AnimationEffectTables from literal data in one static method and returns it. It
 * has no adjust values: that array is empty. The records and block-entry arguments are null. What
 * remains is a set of formula terms, one path track whose commands form two MoveTo to Close runs,
 * and two guides. Each call allocates new arrays and a new result.
 */
using Spire.Presentation;

internal class ExitEffectPreset
{
    /// <summary>
    /// Takes no input, so the literals below fully determine the result.
    /// </summary>
    public static AnimationEffectTables CreateExitPreset()
    {
        // Every FormulaTerm here gets this tag; since no adjust values exist, it is used nowhere
        // else.
        string name = @"MSODEL34881151";
        // This array is empty rather than null, while records and block entries are passed as null
        // at the end.
        var adjustValues = new ShapeAdjust[0];
        // The 34 terms mix MultiplyDivide, AddSubtract, Cosine, Sine, ArcTangent and Modulus.
        // Cosine and Sine come in adjacent pairs that share their second operand, such as 480000
        // or -27273042329619L. Each of the two Modulus terms is followed by a MultiplyDivide whose
        // divisor is a reference rather than a constant. The last three terms are the only ones
        // flagged true, and each takes a fixed fraction of one operand.
        var timeNodes = new FormulaTerm[34]
        { 
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329604L), 1L, 20L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329643L), 0L, (-27273042329612L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329644L), 0L, (-27273042329612L), false),
            new FormulaTerm(name, EffectKind.Cosine, (-27273042329643L), 480000L, 0L, false),
            new FormulaTerm(name, EffectKind.Sine, (-27273042329644L), 480000L, 0L, false),
            new FormulaTerm(name, EffectKind.ArcTangent, (-27273042329615L), (-27273042329616L), 0L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329617L), 2L, 1L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329645L), 0L, (-27273042329617L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329645L), (-27273042329618L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329645L), 0L, (-27273042329618L), false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329643L), 1L, 4L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329644L), 1L, 4L, false),
            new FormulaTerm(name, EffectKind.Cosine, (-27273042329644L), (-27273042329619L), 0L, false),
            new FormulaTerm(name, EffectKind.Sine, (-27273042329643L), (-27273042329619L), 0L, false),
            new FormulaTerm(name, EffectKind.Modulus, (-27273042329624L), (-27273042329625L), 0L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329643L), (-27273042329644L), (-27273042329626L), false),
            new FormulaTerm(name, EffectKind.Cosine, (-27273042329627L), (-27273042329619L), 0L, false),
            new FormulaTerm(name, EffectKind.Sine, (-27273042329627L), (-27273042329619L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), (-27273042329628L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329644L), (-27273042329629L), 0L, false),
            new FormulaTerm(name, EffectKind.Cosine, (-27273042329623L), (-27273042329617L), 0L, false),
            new FormulaTerm(name, EffectKind.Sine, (-27273042329622L), (-27273042329617L), 0L, false),
            new FormulaTerm(name, EffectKind.Modulus, (-27273042329632L), (-27273042329633L), 0L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329622L), (-27273042329623L), (-27273042329634L), false),
            new FormulaTerm(name, EffectKind.Cosine, (-27273042329635L), (-27273042329617L), 0L, false),
            new FormulaTerm(name, EffectKind.Sine, (-27273042329635L), (-27273042329617L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329606L), (-27273042329636L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329611L), 0L, (-27273042329623L), false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329639L), (-27273042329637L), 0L, false),
            new FormulaTerm(name, EffectKind.AddSubtract, (-27273042329643L), 0L, (-27273042329613L), false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329645L), 2L, 1L, false),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329602L), 1L, 2L, true),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329603L), 1L, 4L, true),
            new FormulaTerm(name, EffectKind.MultiplyDivide, (-27273042329601L), 1L, 2L, true)
        };
        // The eight commands hold two runs: MoveTo, ArcTo, LineTo, ArcTo, Close, then MoveTo,
        // ArcTo, Close. The final coordinate, -21600000L, is the only one not drawn from the large
        // negative values shared with the other tables.
        var geoProps = new AnimationTrack[1] 
        {
            new AnimationTrack(new ConnectorType[8]
            {
                ConnectorType.MoveTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.Close,
                ConnectorType.MoveTo,
                ConnectorType.ArcTo,
                ConnectorType.Close
            },
            new long[18]
            {
                (-27273042329630L),
                (-27273042329631L),
                (-27273042329643L),
                (-27273042329644L),
                (-27273042329619L),
                (-27273042329620L),
                (-27273042329638L),
                (-27273042329640L),
                (-27273042329622L),
                (-27273042329623L),
                (-27273042329617L),
                (-27273042329621L),
                (-27273042329641L),
                (-27273042329644L),
                (-27273042329613L),
                (-27273042329614L),
                (-27273042329645L),
                (-21600000L)
            },
            0L, 0L,
            CodeKind.Normal,
            true,
            true)
        };
        // None of the four values given to anchor and ctrl, -27273042329608L through
        // -27273042329611L, appears among the path coordinates.
        var anchor = new AdjustGuide((-27273042329608L), (-27273042329609L));
        var ctrl = new AdjustGuide((-27273042329610L), (-27273042329611L));

        // Null fills the third and fourth positions, the records and block entries.
        return new AnimationEffectTables(adjustValues, timeNodes, null, null, geoProps, anchor, ctrl);
    }
}
