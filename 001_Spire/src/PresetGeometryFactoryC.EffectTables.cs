partial class PresetGeometryFactoryC
{
    /// <summary>
    /// Builds new tables on each call: two adjusts, eighteen terms, four records, two blocks and
    /// one closed four-point track.
    /// </summary>
    public static AnimationEffectTables CreateGeometryVariantC()
    {
        Spire.Presentation.ShapeAdjust[] adjusts =
            new Spire.Presentation.ShapeAdjust[] {
				new Spire.Presentation.ShapeAdjust("adj1", 25000L),
				new Spire.Presentation.ShapeAdjust("adj2", 25000L)
			};
        // These terms use AddDivide and Max, kinds that variants A and B do not use. The trailing
        // five terms pass true rather than three. The first two of those divide two different
        // codes by 3, while the last three share one code with fractions 1/4, 1/2 and 3/4.
        FormulaTerm[] formulas =
            new FormulaTerm[] {
				new FormulaTerm("+/ a 2 100000", EffectKind.MultiplyDivide, 50000L, -27273042329602L, -27273042329604L, false), 
				new FormulaTerm("*/ x 27273042316901167 1000000", EffectKind.Pin, 0, 27273042316901L, 
				-27273042329612L, false), 
				new FormulaTerm("*/ x 27273042316902167 1000000", EffectKind.Pin, 0, 27273042316902L, 
				-27273042329612L, false), 
				new FormulaTerm("*/ ss a 200000", EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 
				200000L, false), 
				new FormulaTerm("*/ ss a 100000", EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 
				100000L, false), 
				new FormulaTerm("+- hc 0 dy1", EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 
				100000L, false), 
				new FormulaTerm("+- width 0 dx1", EffectKind.AddSubtract, -27273042329610L, 0, -27273042329617L, 
				false), 
				new FormulaTerm("*/ dy1 dx1 wd2", EffectKind.AddDivide, -27273042329610L, -27273042329618L, 
				2L, false), 
				new FormulaTerm("+- hc 0 dy2", EffectKind.MultiplyDivide, -27273042329625L, -27273042329613L, 
				-27273042329612L, false), 
				new FormulaTerm("sqrt ?", EffectKind.Max, -27273042329613L, -27273042329614L, 0L, false), 
				new FormulaTerm("+- hc 0 sdy", EffectKind.MultiplyDivide, -27273042329626L, -27273042329621L, 
				-27273042329612L, false), 
				new FormulaTerm("+- hc 0 dy3", EffectKind.MultiplyDivide, -27273042329625L, -27273042329614L, 
				-27273042329612L, false), 
				new FormulaTerm("*/ dx3 sdy dy3", EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329623L, 
				false), 
				new FormulaTerm("val 1800000", EffectKind.MultiplyDivide, -27273042329602L, 1L, 3L, true), 
				new FormulaTerm("val 600000", EffectKind.MultiplyDivide, -27273042329603L, 1L, 3L, true), 
				new FormulaTerm("if 30000 1800000 600000", EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true), 
				new FormulaTerm("if 30000 2400000 600000", EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true), 
				new FormulaTerm("if 30000 2400000 1800000", EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
			};
        // Unlike variants A and B, the first record here, not the last, carries 0 as its third
        // value.
        AnimationEffectTables.AdjustRecord[] records =
            new AnimationEffectTables.AdjustRecord[] {
				new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329607L, 0L), 
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329627L), 
				new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329607L, -27273042329628L), 
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329629L)
			};
        // Both blocks fill their first group, share the same code as their fourth argument and end
        // with the same code. They differ only in their second and eighth arguments.
        AnimationEffectTables.BlockEntry[] blocks =
            new AnimationEffectTables.BlockEntry[] {
				new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, 
				long.MaxValue, -27273042329616L, -27273042329609L), 
				new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, 
				long.MaxValue, -27273042329618L, -27273042329609L)
			};
        // Eight values forming four pairs, one pair for the MoveTo and one for each LineTo, then
        // Close with none.
        AnimationTrack[] tracks =
            new AnimationTrack[] {
				new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, 
				ConnectorType.LineTo, ConnectorType.Close}, new long[] {-27273042329608L, -27273042329611L, 
				-27273042329616L, -27273042329609L, -27273042329618L, -27273042329609L, -27273042329610L, 
				-27273042329611L}, 0L, 0L, CodeKind.StretchToRight, true, true)
			};
        // The second guide's second value is the same code as the track's second value, so
        // changing one alone breaks that match.
        return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329620L, 
          -27273042329622L), new AnimationEffectTables.AdjustGuide(-27273042329624L, -27273042329611L));
    }
}
