internal partial class PresetGeometryB
{
    public static AnimationEffectTables Create()
    {
        // The one value returned by this call is passed to both adjust entries and to every guide
        // term, so all of them hold the same reference.
        var adjustName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 2);
        var adjusts = new Spire.Presentation.ShapeAdjust[2];
        // Both adjust entries start from the same default, 50000.
        adjusts[0] = new Spire.Presentation.ShapeAdjust(adjustName, 50000L);
        adjusts[1] = new Spire.Presentation.ShapeAdjust(adjustName, 50000L);

        // The fifteen terms use five different EffectKind values. Only the last three end in true,
        // and they scale one shared operand by 1/4, 1/2 and 3/4.
        var guides = new FormulaTerm[15];
        guides[0] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, 100000L, -27273042329603L, -27273042329604L, false);
        guides[1] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false);
        // Both Pin terms take 0 as their first operand and differ only in the positive constant
        // and the last operand.
        guides[2] = new FormulaTerm(adjustName, EffectKind.Pin, 0L, 27273042316901L, -27273042329612L, false);
        guides[3] = new FormulaTerm(adjustName, EffectKind.Pin, 0L, 27273042316902L, -27273042329613L, false);
        guides[4] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329604L, -27273042329615L, 100000L, false);
        guides[5] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false);
        guides[6] = new FormulaTerm(adjustName, EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329617L, false);
        guides[7] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329616L, 1L, 2L, false);
        guides[8] = new FormulaTerm(adjustName, EffectKind.AddDivide, -27273042329618L, -27273042329611L, 2L, false);
        guides[9] = new FormulaTerm(adjustName, EffectKind.AddSubtract, -27273042329602L, 0L, -27273042329603L, false);
        // Both Conditional terms share their first operand and differ only in the two operands
        // after it.
        guides[10] = new FormulaTerm(adjustName, EffectKind.Conditional, -27273042329621L, -27273042329618L, -27273042329609L, false);
        guides[11] = new FormulaTerm(adjustName, EffectKind.Conditional, -27273042329621L, -27273042329610L, -27273042329616L, false);
        guides[12] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        guides[13] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        guides[14] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);

        var connections = new AnimationEffectTables.AdjustRecord[4];
        // Only this first record ends in 0, and the other three carry a nonzero third value.
        connections[0] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329620L, 0L);
        connections[1] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329624L);
        connections[2] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329625L);
        connections[3] = new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329609L, -27273042329626L);

        // Each handle holds two triples after the leading false. One triple is all long.MaxValue
        // and the other is a positive constant, 0 and a third value. The two handles fill opposite
        // triples, and each ends with two more constants.
        var handles = new AnimationEffectTables.BlockEntry[2];
        handles[0] = new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329608L, -27273042329618L);
        handles[1] = new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329616L, -27273042329609L);

        var paths = new AnimationTrack[1];
        // Six points are given as pairs, one pair per MoveTo or LineTo, and Close takes none. The
        // twelve values must stay in step with the verbs. Here the two values after the array are
        // 0, where PresetGeometryA has 10 and 10.
        paths[0] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
            },
            new long[]
            {
                -27273042329608L, -27273042329609L, -27273042329616L, -27273042329609L, -27273042329616L, -27273042329618L, -27273042329610L, -27273042329618L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L
            },
            0L, 0L, CodeKind.Normal, true, true
        );

        // The first AdjustGuide starts with the same constant as the path's first value, and the
        // second ends with the same constant as the path's last value.
        return new AnimationEffectTables(adjusts, guides, connections, handles, paths, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329622L), new AnimationEffectTables.AdjustGuide(-27273042329623L, -27273042329611L));
    }
}
