internal partial class PresetGeometryC
{
    public static AnimationEffectTables Create()
    {
        // The value returned here is shared by the single adjust entry and all nine guide terms.
        var adjustName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 1);
        var adjusts = new Spire.Presentation.ShapeAdjust[1];
        // The only adjust entry starts at 25000.
        adjusts[0] = new Spire.Presentation.ShapeAdjust(adjustName, 25000L);

        // Of the nine terms, guides[3] puts the same operand in both of its first two slots with 0
        // last. The last four end in true and scale an operand by 3/4, 1/2, 1/4 and then 1/2 of a
        // second operand.
        var guides = new FormulaTerm[9];
        guides[0] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false);
        guides[1] = new FormulaTerm(adjustName, EffectKind.Pin, 0L, 27273042316901L, -27273042329612L, false);
        guides[2] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 200000L, false);
        guides[3] = new FormulaTerm(adjustName, EffectKind.AddSubtract, -27273042329614L, -27273042329614L, 0L, false);
        guides[4] = new FormulaTerm(adjustName, EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false);
        guides[5] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        guides[6] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        guides[7] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        guides[8] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true);

        // The first two records share their first and third values and differ only in the middle
        // one. Only the last record ends in 0.
        var connections = new AnimationEffectTables.AdjustRecord[5];
        connections[0] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329615L, -27273042329617L);
        connections[1] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329617L);
        connections[2] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329618L);
        connections[3] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329619L);
        connections[4] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);

        // The one handle leaves its first triple all long.MaxValue and fills the second with a
        // positive constant and 0, the same pattern as the first handle in PresetGeometryB.
        var handles = new AnimationEffectTables.BlockEntry[1];
        handles[0] = new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329606L, -27273042329615L);

        // Each path takes two values per MoveTo or LineTo, four per ArcTo and none for Close.
        // paths[0] therefore needs 2+4+2+4 = 12 values, which its array holds, so changing a verb
        // means changing the array to match. Its first ArcTo ends in the literal -10800000, and
        // its second ArcTo has 0 in its third slot.
        var paths = new AnimationTrack[3];
        paths[0] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.Close
            },
            new long[]
            {
                -27273042329608L, -27273042329614L, -27273042329620L, -27273042329614L, -27273042329618L, -10800000L, -27273042329610L, -27273042329616L, -27273042329620L, -27273042329614L, 0L, -27273042329618L
            },
            0L, 0L, CodeKind.Normal, false, false
        );
        // This path starts at the same point as paths[0] and ends with the same ArcTo values. It
        // drops the LineTo and ends its first ArcTo with a different last value, giving 2+4+4 = 10
        // values, and it uses CodeKind.Lighten instead of Normal.
        paths[1] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.ArcTo, ConnectorType.Close
            },
            new long[]
            {
                -27273042329608L, -27273042329614L, -27273042329620L, -27273042329614L, -27273042329618L, -27273042329618L, -27273042329620L, -27273042329614L, 0L, -27273042329618L
            },
            0L, 0L, CodeKind.Lighten, false, false
        );
        // This path has no Close. It totals 2+4+4+2+4+2 = 18 values, and it is the only path here
        // with CodeKind.None and a true first flag.
        paths[2] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.ArcTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo
            },
            new long[]
            {
                -27273042329610L, -27273042329614L, -27273042329620L, -27273042329614L, 0L, -27273042329618L, -27273042329620L, -27273042329614L, -27273042329618L, -27273042329618L, -27273042329610L, -27273042329616L, -27273042329620L, -27273042329614L, 0L, -27273042329618L, -27273042329608L, -27273042329614L
            },
            0L, 0L, CodeKind.None, true, false
        );

        // The first AdjustGuide starts with the same constant as the first value of paths[0] and
        // paths[1], and the second starts with the one that opens paths[2].
        return new AnimationEffectTables(adjusts, guides, connections, handles, paths, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329615L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329616L));
    }
}
