/// <summary>
/// Builds one fixed set of effect tables with no adjusts and no blocks. It holds eleven formula
/// terms, twelve records, a single closed track of twelve points and two guides. A fresh instance
/// is built on each call.
/// </summary>
class PresetGeometryFactoryD
{
    public static AnimationEffectTables CreateGeometryVariantD()
    {
        // The first eight terms pair one of two codes with 2894, 7906, 13694 or 18706 over 21600,
        // repeating the same four ratios for each code in the same order. The trailing three pass
        // true with fractions 1/4, 1/2 and 3/4, the reverse of the order used by variants A and B.
        FormulaTerm[] formulas =
            new FormulaTerm[] {
				new FormulaTerm("*/ 21600 x 7460", EffectKind.MultiplyDivide, -27273042329602L, 2894L, 21600L, false), 
				new FormulaTerm("*/ 21600 x 20390", EffectKind.MultiplyDivide, -27273042329602L, 7906L, 21600L, false), 
				new FormulaTerm("*/ 21600 x 35310", EffectKind.MultiplyDivide, -27273042329602L, 13694L, 21600L, false), 
				new FormulaTerm("*/ 21600 x 48233", EffectKind.MultiplyDivide, -27273042329602L, 18706L, 21600L, false), 
				new FormulaTerm("*/ 21600 y 7460", EffectKind.MultiplyDivide, -27273042329603L, 2894L, 21600L, false), 
				new FormulaTerm("*/ 21600 y 20390", EffectKind.MultiplyDivide, -27273042329603L, 7906L, 21600L, false), 
				new FormulaTerm("*/ 21600 y 35310", EffectKind.MultiplyDivide, -27273042329603L, 13694L, 21600L, false), 
				new FormulaTerm("*/ 21600 y 48233", EffectKind.MultiplyDivide, -27273042329603L, 18706L, 21600L, false), 
				new FormulaTerm("val 1800000", EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true), 
				new FormulaTerm("val 600000", EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true), 
				new FormulaTerm("if 30000 1800000 600000", EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
			};
        // Twelve records in groups by third value: the first four pass 0, the next two share one
        // code, the next four share another and the last two share a third.
        AnimationEffectTables.AdjustRecord[] records =
            new AnimationEffectTables.AdjustRecord[] {
				new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329616L, 0L), 
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329617L, 0L), 
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329618L, 0L), 
				new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329619L, 0L), 
				new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329611L, -27273042329620L), 
				new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329611L, -27273042329620L), 
				new AnimationEffectTables.AdjustRecord(-27273042329612L, -27273042329619L, -27273042329621L), 
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329618L, -27273042329621L), 
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329617L, -27273042329621L), 
				new AnimationEffectTables.AdjustRecord(-27273042329612L, -27273042329616L, -27273042329621L), 
				new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329609L, -27273042329622L), 
				new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329609L, -27273042329622L)
			};
        // Twelve point commands, a MoveTo and eleven LineTo, with 24 values forming one pair each.
        // The last pair matches the first two values of the eighth record.
        AnimationTrack[] tracks =
            new AnimationTrack[] {
				new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, 
				ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, 
				ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close}, new long[] {-27273042329608L, 
				-27273042329617L, -27273042329612L, -27273042329616L, -27273042329613L, -27273042329609L,
				-27273042329614L, -27273042329609L, -27273042329615L, -27273042329616L, 
				-27273042329610L, -27273042329617L, -27273042329610L, -27273042329618L, 
				-27273042329615L, -27273042329619L, -27273042329614L, -27273042329611L, 
				-27273042329613L, -27273042329611L, -27273042329612L, -27273042329619L, 
				-27273042329608L, -27273042329618L}, 0L, 0L, CodeKind.StretchToRight, true, true)
			};
        // Adjusts are passed as an empty array while blocks are passed as null, making this the
        // only variant here without a block array.
        return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[0], formulas, records, (
          AnimationEffectTables.BlockEntry[])null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329616L), new AnimationEffectTables.AdjustGuide(
          -27273042329615L, -27273042329619L));
    }
}
