/*
 * Builds one AnimationEffectTables object purely from literal data and returns it. There are no
 * parameters or fields, so each call allocates fresh arrays and the order of calls does not
 * matter. The method fills five arrays in turn: shape adjust defaults, formula terms, adjust
 * records, block entries and path tracks. It then passes them, with two AdjustGuide pairs, to the
 * constructor by position. The tables are linked only through shared long codes: the negative
 * values near -27273042329600 recur across terms, records, the track and the guides, and
 * 27273042316901 appears in both a Pin term and the block entry.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Has no fields or instance members; the static CreateSequence is its only member.
/// </summary>
internal class EffectPresetOne2
{

    #region 静态方法

    /// <summary>
    /// The result depends only on the literals below, and every ShapeAdjust and FormulaTerm takes
    /// its name from the same b call with argument 7, so changing that name means editing every
    /// entry.
    /// </summary>
    public static AnimationEffectTables CreateSequence()
    {
        // Two defaults, 42533 and 105146. Of the two positive codes used in the terms below, only
        // 27273042316901 has a Pin term; 27273042316902 is passed straight into the second term.
        ShapeAdjust[] shapeAdj = new ShapeAdjust[]
			{
			new ShapeAdjust( AnimationEffectCollection.b("菝喵菪腕舞", 7), 42533L), new ShapeAdjust( AnimationEffectCollection.b("菝喵菪腕舞", 7), 105146L)
			}
            ;
        // Each term carries the shared name, an EffectKind, three long operands and a flag. The
        // first thirty-one pass false and the last five pass true. Those five pair one of the
        // codes -27273042329601 to -27273042329603 with small ratios (1/2, 1/2, 1/4, 1/2, 3/4),
        // where the earlier MultiplyDivide terms use 100000 or 50000 as the third operand.
        FormulaTerm[] gottList = new FormulaTerm[]
			{
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329643L, 27273042316902L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329613L, 95106L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329613L, 58779L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329614L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329615L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, -27273042329615L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, -27273042329614L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329644L, 80902L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329644L, 30902L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329620L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329621L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329607L, -27273042329621L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329607L, -27273042329620L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329613L, -27273042329612L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329644L, -27273042329612L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329626L, 80902L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329626L, 30902L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329627L, 95106L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329627L, 58779L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329626L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329628L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329629L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, -27273042329629L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, -27273042329628L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329606L, -27273042329626L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329630L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329631L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329607L, -27273042329631L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329607L, -27273042329630L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329627L, false),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("菝喵菪腕舞", 7), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
			}
            ;
        // Ten records of three codes each. Each record's first two codes equal one of the track's
        // odd-numbered points; for example, (-27273042329619, -27273042329623) is its ninth point.
        // Moving such a point in the track therefore leaves the record on the old codes unless
        // both are edited. Two records end in 0.
        AnimationEffectTables.AdjustRecord[] list = new AnimationEffectTables.AdjustRecord[]
			{
            new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329623L, 0L), new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329624L, 0L), new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329625L, -27273042329645L), new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329645L), new AnimationEffectTables.AdjustRecord(-27273042329617L, -27273042329625L, -27273042329645L), new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329624L, -27273042329646L), new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329623L, -27273042329646L), new AnimationEffectTables.AdjustRecord(-27273042329617L, -27273042329622L, -27273042329647L), new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329647L), new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329622L, -27273042329647L)
			}
            ;
        // One entry. Its first triple is all long.MaxValue, and its second triple repeats the only
        // Pin term's 0, 27273042316901 and 50000, followed by the codes -27273042329606 and
        // -27273042329642.
        AnimationEffectTables.BlockEntry[] list2 = new AnimationEffectTables.BlockEntry[]
			{
            new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329642L)
			}
            ;
        // A single closed path: one MoveTo, nineteen LineTo and a Close. The value array holds 40
        // codes, which is exactly two for each of the twenty MoveTo and LineTo entries.
        AnimationTrack[] list3 = new AnimationTrack[]
			{
            new AnimationTrack(new ConnectorType[]
				{
				ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
				}
                , new long[]
				{
				-27273042329616L, -27273042329623L, -27273042329633L, -27273042329639L, -27273042329617L, -27273042329622L, -27273042329634L, -27273042329638L, -27273042329606L, -27273042329609L, -27273042329635L, -27273042329638L, -27273042329618L, -27273042329622L, -27273042329636L, -27273042329639L, -27273042329619L, -27273042329623L, -27273042329637L, -27273042329607L, -27273042329619L, -27273042329624L, -27273042329636L, -27273042329640L, -27273042329618L, -27273042329625L, -27273042329635L, -27273042329641L, -27273042329606L, -27273042329611L, -27273042329634L, -27273042329641L, -27273042329617L, -27273042329625L, -27273042329633L, -27273042329640L, -27273042329616L, -27273042329624L, -27273042329632L, -27273042329607L
				}
                , 0L, 0L, CodeKind.Normal, true, true)
			}
            ;
        // The guides reuse track points: (-27273042329633, -27273042329639) is the track's second
        // point and (-27273042329636, -27273042329640) is its twelfth.
        return new AnimationEffectTables(shapeAdj, gottList, list, list2, list3, new AnimationEffectTables.AdjustGuide(-27273042329633L, -27273042329639L), new AnimationEffectTables.AdjustGuide(-27273042329636L, -27273042329640L));
    }

    #endregion

}
