/*
 * Builds and returns one AnimationEffectTables from literal data only, with no parameters or
 * shared state, so every call gets new arrays and calls may come in any order. Two Pin terms give
 * the codes 27273042316901 and 27273042316902 lower and upper bounds, and the two BlockEntry
 * objects repeat those same bounds. The formula terms, records and three path tracks share
 * negative codes near -27273042329600. The constructor receives the five arrays and two
 * AdjustGuide pairs by position.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Holds no state; the static CreateSequence is its only member.
/// </summary>
internal class EffectPresetThree2
{

    #region 静态方法

    /// <summary>
    /// The result depends only on the literals; every ShapeAdjust and FormulaTerm takes its name
    /// from the same b call with argument 9.
    /// </summary>
    public static AnimationEffectTables CreateSequence()
    {
        // Two defaults, 16667 and 50000, matching the two Pin terms below in number.
        ShapeAdjust[] shapeAdj = new ShapeAdjust[]
			{
			new ShapeAdjust( AnimationEffectCollection.b("覜袪嗓", 9), 16667L), new ShapeAdjust( AnimationEffectCollection.b("覜袪嗓", 9), 50000L)
			}
            ;
        // Twenty-six terms. The first Pin puts 27273042316901 between 0 and 33333, and the second
        // puts 27273042316902 between 25000 and 75000, a range that does not start at 0. One term
        // is AddDivide. The operand pair -27273042329603, -27273042329612 appears in three
        // MultiplyDivide terms, with third operands 200000, 100000 and 400000. Only the last five
        // pass true, each pairing -27273042329602 or -27273042329601 with a small ratio: 1/8,
        // 1/32, 3/4, 1/2, 1/4.
        FormulaTerm[] gottList = new FormulaTerm[]
			{
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.Pin, 0L, 27273042316901L, 33333L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.Pin, 25000L, 27273042316902L, 75000L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329633L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329615L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329606L, -27273042329615L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329616L, -27273042329634L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329617L, 0L, -27273042329634L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329616L, -27273042329633L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329617L, 0L, -27273042329633L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329620L, 0L, -27273042329634L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329621L, -27273042329634L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, 200000L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329624L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329626L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329609L, -27273042329626L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddDivide, -27273042329628L, -27273042329611L, 2L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.MultiplyDivide, -27273042329603L, -27273042329612L, 400000L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329630L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.AddSubtract, -27273042329625L, 0L, -27273042329630L, false),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.MultiplyDivide, -27273042329602L, 1L, 8L, true),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.MultiplyDivide, -27273042329602L, 1L, 32L, true),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("覜袪嗓", 9), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			}
            ;
        // Four records; only the last ends in 0 rather than a third code.
        AnimationEffectTables.AdjustRecord[] list = new AnimationEffectTables.AdjustRecord[]
			{
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329635L), new AnimationEffectTables.AdjustRecord(-27273042329633L, -27273042329629L, -27273042329636L), new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329627L, -27273042329637L), new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329629L, 0L)
			}
            ;
        // The two entries fill opposite triples. The first leaves its first triple as
        // long.MaxValue and repeats the first Pin's 27273042316901, 0 and 33333 in the second. The
        // second puts 27273042316902, 25000 and 75000 first and leaves the second triple as
        // long.MaxValue.
        AnimationEffectTables.BlockEntry[] list2 = new AnimationEffectTables.BlockEntry[]
			{
            new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 33333L, -27273042329606L, -27273042329627L), new AnimationEffectTables.BlockEntry(false, 27273042316902L, 25000L, 75000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329616L, -27273042329611L)
			}
            ;
        // Three tracks, with CodeKind Normal, DarkenLess and None; only the third passes true for
        // the first flag. The value counts match two per MoveTo or LineTo and four per ArcTo. The
        // first track's 14 two-value and 6 ArcTo entries give 28 + 24 = 52 values, the second
        // gives 12 + 16 = 28, and the third gives 46 + 24 = 70. The last 16 of the third track are
        // four MoveTo/LineTo pairs after its Close. Every ArcTo opens with -27273042329634 and
        // -27273042329630.
        AnimationTrack[] list3 = new AnimationTrack[]
			{
            new AnimationTrack(new ConnectorType[]
				{
				ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
				}
                , new long[]
				{
				-27273042329608L, -27273042329611L, -27273042329622L, -27273042329611L, -27273042329634L, -27273042329630L, -27273042329637L, -10800000L, -27273042329618L, -27273042329625L, -27273042329634L, -27273042329630L, -27273042329637L, -27273042329636L, -27273042329619L, -27273042329627L, -27273042329634L, -27273042329630L, -27273042329635L, -27273042329636L, -27273042329623L, -27273042329625L, -27273042329634L, -27273042329630L, -27273042329635L, -10800000L, -27273042329610L, -27273042329611L, -27273042329614L, -27273042329629L, -27273042329610L, -27273042329628L, -27273042329617L, -27273042329628L, -27273042329617L, -27273042329630L, -27273042329634L, -27273042329630L, 0L, -5400000L, -27273042329618L, -27273042329609L, -27273042329634L, -27273042329630L, -27273042329635L, -5400000L, -27273042329616L, -27273042329628L, -27273042329608L, -27273042329628L, -27273042329633L, -27273042329629L
				}
                , 0L, 0L, CodeKind.Normal, false, false), new AnimationTrack(new ConnectorType[]
				{
				ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.Close, ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.Close
				}
                , new long[]
				{
				-27273042329620L, -27273042329631L, -27273042329634L, -27273042329630L, 0L, -5400000L, -27273042329618L, -27273042329625L, -27273042329634L, -27273042329630L, -27273042329637L, -27273042329636L, -27273042329620L, -27273042329627L, -27273042329621L, -27273042329631L, -27273042329634L, -27273042329630L, -27273042329636L, -27273042329637L, -27273042329619L, -27273042329625L, -27273042329634L, -27273042329630L, -27273042329637L, -10800000L, -27273042329621L, -27273042329627L
				}
                , 0L, 0L, CodeKind.DarkenLess, false, false), new AnimationTrack(new ConnectorType[]
				{
				ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.Close, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.MoveTo, ConnectorType.LineTo
				}
                , new long[]
				{
				-27273042329608L, -27273042329611L, -27273042329633L, -27273042329629L, -27273042329608L, -27273042329628L, -27273042329616L, -27273042329628L, -27273042329616L, -27273042329630L, -27273042329634L, -27273042329630L, -27273042329636L, -27273042329637L, -27273042329619L, -27273042329609L, -27273042329634L, -27273042329630L, -27273042329635L, -27273042329637L, -27273042329617L, -27273042329628L, -27273042329617L, -27273042329628L, -27273042329610L, -27273042329628L, -27273042329614L, -27273042329629L, -27273042329610L, -27273042329611L, -27273042329623L, -27273042329611L, -27273042329634L, -27273042329630L, -27273042329637L, -27273042329636L, -27273042329619L, -27273042329625L, -27273042329634L, -27273042329630L, -27273042329637L, -10800000L, -27273042329618L, -27273042329627L, -27273042329634L, -27273042329630L, -27273042329635L, -10800000L, -27273042329622L, -27273042329625L, -27273042329634L, -27273042329630L, -27273042329635L, -27273042329636L, -27273042329620L, -27273042329627L, -27273042329620L, -27273042329631L, -27273042329621L, -27273042329631L, -27273042329621L, -27273042329627L, -27273042329616L, -27273042329632L, -27273042329616L, -27273042329628L, -27273042329617L, -27273042329628L, -27273042329617L, -27273042329632L
				}
                , 0L, 0L, CodeKind.None, true, false)
			}
            ;
        // Each guide pairs two codes; the first pair also begins the first BlockEntry's final
        // codes only in part, since that entry ends with -27273042329606, not -27273042329616.
        return new AnimationEffectTables(shapeAdj, gottList, list, list2, list3, new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329617L, -27273042329627L));
    }

    #endregion

}
