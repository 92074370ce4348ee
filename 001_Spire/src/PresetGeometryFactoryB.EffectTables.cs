partial class PresetGeometryFactoryB
{
    /// <summary>
    /// Builds new tables on each call, with one adjust, ten formula terms, four records, a single
    /// block and one track.
    /// </summary>
    public static AnimationEffectTables CreateGeometryVariantB()
    {
        Spire.Presentation.ShapeAdjust[] adjusts =
            new Spire.Presentation.ShapeAdjust[] {
				new Spire.Presentation.ShapeAdjust("adj", 16667L)
			};
        // The fifth term takes the literals 70711 and 100000 as its second and third operands. As
        // in variant A, only the trailing three terms pass true, with fractions 3/4, 1/2 and 1/4.
        FormulaTerm[] formulas =
            new FormulaTerm[] {
				new FormulaTerm("*/ x 27273042316902167 1000000", EffectKind.Pin, 0, 27273042316901L, 50000L, false), 
				new FormulaTerm("+- 0 ss g0", EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false), 
				new FormulaTerm("+- width 0 ss", EffectKind.AddSubtract, -27273042329610L, 0, -27273042329613L, false), 
				new FormulaTerm("+- hd2 0 wd2", EffectKind.AddSubtract, -27273042329611L, 0, -27273042329613L, false), 
				new FormulaTerm("*/ ss g9 32768", EffectKind.MultiplyDivide, -27273042329613L, 70711L, 100000L, false), 
				new FormulaTerm("+- hd2 0 iwd2", EffectKind.AddSubtract, -27273042329610L, 0, -27273042329616L, false), 
				new FormulaTerm("+- wd2 0 iwd2", EffectKind.AddSubtract, -27273042329611L, 0, -27273042329616L, false), 
				new FormulaTerm("val 1800000", EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true), 
				new FormulaTerm("val 600000", EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true), 
				new FormulaTerm("if 30000 1800000 600000", EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			};
        // As in variant A, the last record passes 0 as its third value.
        AnimationEffectTables.AdjustRecord[] records =
            new AnimationEffectTables.AdjustRecord[] {
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329619L), 
				new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329620L), 
				new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329621L), 
				new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
			};
        // A single block that fills its first group and leaves the second group at long.MaxValue.
        AnimationEffectTables.BlockEntry[] blocks =
            new AnimationEffectTables.BlockEntry[] {
				new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, 
				-27273042329613L, -27273042329609L)
			};
        // Nine commands with 24 values, which line up as two for MoveTo and for each LineTo and
        // four for each ArcTo: 2+4+2+4+2+4+2+4 = 24. The literal -5400000 is the last value of all
        // four ArcTo groups, so inserting a command means inserting a group of the matching size.
        AnimationTrack[] tracks =
            new AnimationTrack[] {
				new AnimationTrack(new ConnectorType[] {ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, 
				ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.Close}, new long[] 
				{-27273042329608L, -27273042329613L, -27273042329613L, -27273042329613L, -27273042329621L, 
				-5400000L, -27273042329614L, -27273042329609L, -27273042329613L, -27273042329613L, -27273042329620L, 
				-5400000L, -27273042329610L, -27273042329615L, -27273042329613L, -27273042329613L, 
				-27273042329619L, -5400000L, -27273042329613L, -27273042329611L, -27273042329613L, 
				-27273042329613L, 0L, -5400000L}, 0L, 0L, CodeKind.StretchToRight, true, true)
			};
        // Both values of the first guide are the same code.
        return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329616L),
          new AnimationEffectTables.AdjustGuide(-27273042329617L, -27273042329618L));
    }
}
