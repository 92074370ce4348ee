/// <summary>
/// Builds one fixed definition for AnimationEffectTables entirely from literal data: one adjust
/// value of 100000, a list of formula terms, eight adjust records, one block entry, one track of
/// connector commands and two adjust guides. Nothing is computed here, and every value is a
/// constant written in place. Many of the large negative longs recur across the tables, so one
/// value can be an operand in formula terms, records, the track and the guides at once. The adjust
/// value and all formula terms share the name from AnimationEffectCollection.b at index 6.
/// </summary>
internal class ShapeDefinitionFactory
{
    /// <summary>
    /// Every call allocates a new AnimationEffectTables and fresh arrays, so results are never
    /// shared between callers. Arguments are positional: adjust values, formula terms, adjust
    /// records, block entries, tracks, then two AdjustGuide values. Reordering or removing entries
    /// in any array changes what sits at each position. The track lists seven commands (MoveTo,
    /// ArcTo, two LineTo, two ArcTo, Close) and 22 longs, then 0, 0, CodeKind.Normal and two true
    /// flags. Both AdjustGuide pairs reuse value pairs found in the adjust records.
    /// </summary>
    public static AnimationEffectTables CreateDefinition()
    {
        // The 23 formula terms run in this order: a Pin whose values 0, 27273042316901 and 200000
        // also appear in the single BlockEntry, a Sqrt, and four MultiplyDivide. Next come a Cos
        // and Sin pair with second operand 2700000, two AddSubtract, two AddDivide with third
        // operand 2, and another Cos and Sin pair with 2700000. Then come four AddSubtract that
        // alternate which operand is zero, and five MultiplyDivide flagged true whose last two
        // operands are 1 and 2, 1 and 2, 1 and 4, 1 and 2, then 3 and 4.
        return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[]
        {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), 100000L)
        }, new FormulaTerm[]
        {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.Pin, 0L, 27273042316901L, 200000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.Sqrt, 2L, 0L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329630L, -27273042329613L, 1L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329631L, -27273042329613L, 1L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329614L, -27273042329612L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329615L, -27273042329612L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.Cos, -27273042329616L, 2700000L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.Sin, -27273042329617L, 2700000L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329606L, -27273042329618L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329619L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddDivide, -27273042329606L, -27273042329620L, 2L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddDivide, -27273042329607L, -27273042329621L, 2L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.Cos, -27273042329630L, 2700000L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.Sin, -27273042329631L, 2700000L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329624L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329606L, -27273042329624L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329625L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329607L, -27273042329625L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
        }, new AnimationEffectTables.AdjustRecord[]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329627L, -27273042329629L, -27273042329632L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329632L),
            new AnimationEffectTables.AdjustRecord(-27273042329626L, -27273042329629L, -27273042329632L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329633L),
            new AnimationEffectTables.AdjustRecord(-27273042329626L, -27273042329628L, -27273042329634L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329634L),
            new AnimationEffectTables.AdjustRecord(-27273042329620L, -27273042329621L, -27273042329634L),
        }, new AnimationEffectTables.BlockEntry[]
        {
            new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 200000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L),
        }, new AnimationTrack[]
        {
            new AnimationTrack(new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.ArcTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.ArcTo,
                ConnectorType.ArcTo,
                ConnectorType.Close
            }, new long[]
            {
                -27273042329608L, -27273042329607L, -27273042329630L, -27273042329631L, -27273042329633L, -27273042329632L, -27273042329622L, -27273042329609L, -27273042329620L,
                -27273042329621L, -27273042329610L, -27273042329623L, -27273042329610L, -27273042329607L, -27273042329630L, -27273042329631L, 0L, -27273042329632L,
                -27273042329630L, -27273042329631L, -27273042329632L, -27273042329632L,
            }, 0L, 0L, CodeKind.Normal, true, true),
        }, new AnimationEffectTables.AdjustGuide(-27273042329626L, -27273042329628L), new AnimationEffectTables.AdjustGuide(-27273042329627L, -27273042329629L));
    }
}
