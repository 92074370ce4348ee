partial class PresetGeometryFactoryA
{
    /// <summary>
    /// Each call allocates new arrays and a new AnimationEffectTables, so no result is shared
    /// between calls.
    /// </summary>
    public static AnimationEffectTables CreateGeometryVariantA()
    {
        // Three named adjust values, all starting at 22500.
        Spire.Presentation.ShapeAdjust[] adjusts =
            new Spire.Presentation.ShapeAdjust[] {
				new Spire.Presentation.ShapeAdjust("adj1", 22500L),
				new Spire.Presentation.ShapeAdjust("adj2", 22500L),
				new Spire.Presentation.ShapeAdjust("adj3", 22500L)
			};
        // Twenty-four terms, each with a text, an EffectKind and three long operands. The kind and
        // operands are passed separately from the text, so editing the text alone leaves them
        // unchanged. Small literals such as 2, 100000 and 200000 sit beside large codes, and both
        // must stay exactly as written. Only the last three terms pass true as the final flag,
        // with fractions 3/4, 1/2 and 1/4 on the same code.
        FormulaTerm[] formulas =
            new FormulaTerm[] {
				new FormulaTerm("*/ x 27273042316902167 1000000", EffectKind.Pin, 0, 27273042316902L, 50000L, false), 
				new FormulaTerm("+- width 0 *ss", EffectKind.MultiplyDivide, -27273042329612L, 2L, 1L, false), 
				new FormulaTerm("*/ y 27273042316901167 1000000", EffectKind.Pin, 0, 27273042316901L, -27273042329613L, false), 
				new FormulaTerm("*/ ss a 100000", EffectKind.AddSubtract, 100000L, 0, -27273042329613L, false), 
				new FormulaTerm("+/ -270000 * 2 pi 1", EffectKind.MultiplyDivide, -27273042329615L, 1L, 2L, false), 
				new FormulaTerm("*/ y 27273042316903167 1000000", EffectKind.Pin, 0, 27273042316903L, -27273042329616L, false), 
				new FormulaTerm("+- 0 ss g0", EffectKind.MultiplyDivide, -27273042329604L, -27273042329617L, 100000L, false), 
				new FormulaTerm("+- width 0 h0", EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false), 
				new FormulaTerm("+- hd2 0 wd4", EffectKind.AddSubtract, -27273042329606L, 0, -27273042329619L, false), 
				new FormulaTerm("+- wd2 0 wd4", EffectKind.AddSubtract, -27273042329606L, -27273042329619L, 0, false), 
				new FormulaTerm("*/ ss a 200000", EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 200000L, false), 
				new FormulaTerm("+- wd2 0 h30", EffectKind.AddSubtract, -27273042329606L, 0, -27273042329622L, false), 
				new FormulaTerm("+- hd2 0 h30", EffectKind.AddSubtract, -27273042329606L, -27273042329622L, 0, false), 
				new FormulaTerm("+- hd2 0 x10", EffectKind.AddSubtract, -27273042329610L, 0, -27273042329618L, false), 
				new FormulaTerm("+- wd2 0 x10", EffectKind.AddSubtract, -27273042329607L, 0, -27273042329619L, false), 
				new FormulaTerm("+- hd2 0 x20", EffectKind.AddSubtract, -27273042329607L, -27273042329619L, 0, false), 
				new FormulaTerm("+- wd2 0 x20", EffectKind.AddSubtract, -27273042329607L, 0, -27273042329622L, false), 
				new FormulaTerm("+- hd2 0 x20", EffectKind.AddSubtract, -27273042329607L, -27273042329622L, 0, false), 
				new FormulaTerm("+- hd2 0 x21", EffectKind.AddSubtract, -27273042329611L, 0, -27273042329618L, false), 
				new FormulaTerm("+- wd2 0 x22", EffectKind.MultiplyDivide, -27273042329622L, -27273042329618L, -27273042329619L, false), 
				new FormulaTerm("+- wd2 0 x31", EffectKind.AddSubtract, -27273042329610L, 0, -27273042329631L, false), 
				new FormulaTerm("val 1800000", EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true), 
				new FormulaTerm("val 600000", EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true), 
				new FormulaTerm("if 30000 1800000 600000", EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			};
        // Four records of three values; only the last one passes 0 as its third value, where the
        // others pass a code.
        AnimationEffectTables.AdjustRecord[] records =
            new AnimationEffectTables.AdjustRecord[] {
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329633L), 
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329634L), 
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329635L), 
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
			};
        // Each block fills one of its two three-value groups and sets the other group wholly to
        // long.MaxValue. The first two fill the group after the flag and the third fills the later
        // group. Every block ends with two more codes.
        AnimationEffectTables.BlockEntry[] blocks =
            new AnimationEffectTables.BlockEntry[] {
				new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329623L, -27273042329618L), 
				new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L), 
				new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329616L, -27273042329610L, -27273042329618L)
			};
        // One track of 25 commands, a MoveTo, 23 LineTo and a Close, with 48 values that line up
        // as 24 pairs: one pair for each MoveTo or LineTo and none for Close. Adding or removing a
        // command means adding or removing its pair to keep the two arrays in step. The trailing
        // 0, 0, StretchToRight and two true flags are the same in every variant here.
        AnimationTrack[] tracks =
            new AnimationTrack[] {
				new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, 
				ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, 
				ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, 
				ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, 
				ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close}, new long[] {-27273042329608L, -27273042329607L, -27273042329618L, 
				-27273042329626L, -27273042329618L, -27273042329628L, -27273042329623L, -27273042329628L, 
				-27273042329623L, -27273042329618L, -27273042329620L, -27273042329618L, -27273042329606L, 
				-27273042329609L, -27273042329621L, -27273042329618L, -27273042329624L, -27273042329618L, 
				-27273042329624L, -27273042329628L, -27273042329625L, -27273042329628L, -27273042329625L, 
				-27273042329626L, -27273042329610L, -27273042329607L, -27273042329625L, -27273042329627L, 
				-27273042329625L, -27273042329629L, -27273042329624L, -27273042329629L, -27273042329624L, 
				-27273042329630L, -27273042329621L, -27273042329630L, -27273042329606L, -27273042329611L, 
				-27273042329620L, -27273042329630L, -27273042329623L, -27273042329630L, -27273042329623L, 
				-27273042329629L, -27273042329618L, -27273042329629L, -27273042329618L, -27273042329627L}, 
				0L, 0L, CodeKind.StretchToRight, true, true)
			};
        // The tables are passed in the order adjusts, formulas, records, blocks, tracks, followed
        // by two guides of two codes each.
        return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329631L, -27273042329628L),
          new AnimationEffectTables.AdjustGuide(-27273042329632L, -27273042329629L));
    }
}
