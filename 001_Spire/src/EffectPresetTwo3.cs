/*
 * Builds one AnimationEffectTables from literal data and returns it, reading no parameters or
 * shared state, so every call allocates new arrays. Two Pin terms give the codes 27273042316901
 * and 27273042316902 the bounds 0 and 50000, and two BlockEntry objects repeat those bounds. The
 * other terms, four records and one closed track share negative codes near -27273042329600, and
 * the track's first two points reappear in the block entries.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Holds no state; the static CreateSequence is its only member.
/// </summary>
internal class EffectPresetTwo3
{

    #region 静态方法

    /// <summary>
    /// The output depends only on the literals; every ShapeAdjust and FormulaTerm takes its name
    /// from the same b call with argument 5.
    /// </summary>
    public static AnimationEffectTables CreateSequence()
    {
        ShapeAdjust[] shapeAdj = new ShapeAdjust[]
			{
			new ShapeAdjust( AnimationEffectCollection.b("噧唩", 5), 16667L), new ShapeAdjust( AnimationEffectCollection.b("噧唩", 5), 0L)
			}
            ;
        // Sixteen terms. Both Pin terms use the range 0 to 50000. The single IfElse term takes
        // -27273042329621, -27273042329619 and -27273042329620 as operands. Two MultiplyDivide
        // terms use 29289 over 100000. Only the last three pass true, with ratios 1/4, 1/2 and 3/4
        // on -27273042329601.
        FormulaTerm[] gottList = new FormulaTerm[]
			{
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.Pin, 0L, 27273042316901L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.Pin, 0L, 27273042316902L, 50000L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329616L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.MultiplyDivide, -27273042329614L, 29289L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.MultiplyDivide, -27273042329616L, 29289L, 100000L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.AddSubtract, -27273042329619L, 0L, -27273042329620L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.IfElse, -27273042329621L, -27273042329619L, -27273042329620L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329622L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329622L, false),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("噧唩", 5), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
			}
            ;
        // The third codes of these four records, 0, -27273042329625, -27273042329626 and
        // -27273042329627, are the same set the track's four ArcTo entries use in their third
        // slot.
        AnimationEffectTables.AdjustRecord[] list = new AnimationEffectTables.AdjustRecord[]
			{
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L), new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329625L), new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329626L), new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329627L)
			}
            ;
        // Both entries fill the first triple with a Pin code and its 0 to 50000 bounds, and leave
        // the second triple as long.MaxValue. Their final pairs, (-27273042329614,
        // -27273042329609) and (-27273042329617, -27273042329609), are the track's first two
        // points.
        AnimationEffectTables.BlockEntry[] list2 = new AnimationEffectTables.BlockEntry[]
			{
            new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329614L, -27273042329609L), new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329617L, -27273042329609L)
			}
            ;
        // One closed path of a MoveTo, four LineTo and four ArcTo. Its 26 values match two per
        // MoveTo or LineTo and four per ArcTo (10 + 16). Every ArcTo ends with -27273042329625.
        AnimationTrack[] list3 = new AnimationTrack[]
			{
            new AnimationTrack(new ConnectorType[]
				{
				ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.Close
				}
                , new long[]
				{
				-27273042329614L, -27273042329609L, -27273042329617L, -27273042329609L, -27273042329616L, -27273042329616L, -27273042329627L, -27273042329625L, -27273042329610L, -27273042329615L, -27273042329614L, -27273042329614L, 0L, -27273042329625L, -27273042329616L, -27273042329611L, -27273042329616L, -27273042329616L, -27273042329625L, -27273042329625L, -27273042329608L, -27273042329614L, -27273042329614L, -27273042329614L, -27273042329626L, -27273042329625L
				}
                , 0L, 0L, CodeKind.Normal, true, true)
			}
            ;
        // The first guide uses -27273042329622 for both of its codes; the second pairs
        // -27273042329623 with -27273042329624.
        return new AnimationEffectTables(shapeAdj, gottList, list, list2, list3, new AnimationEffectTables.AdjustGuide(-27273042329622L, -27273042329622L), new AnimationEffectTables.AdjustGuide(-27273042329623L, -27273042329624L));
    }

    #endregion

}
