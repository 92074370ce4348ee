internal partial class PresetGeometryA
{
    /// <summary>
    /// Reads no fields or arguments: every array below is built from literals on each call and
    /// passed straight to the AnimationEffectTables constructor.
    /// </summary>
    public static AnimationEffectTables Create()
    {
        var adjustName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
        // The adjust list is empty here, and the return call passes null, not an empty array, in
        // the slot where the other preset files pass their handles.
        var adjusts = new Spire.Presentation.ShapeAdjust[0];

        // Every term divides the same operand by a fixed ratio: the first uses 4/5 and ends in
        // false, and the other three use 3/4, 1/2 and 1/4 and end in true.
        var guides = new FormulaTerm[4];
        guides[0] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329603L, 4, 5, false);
        guides[1] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 3, 4, true);
        guides[2] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1, 2, true);
        guides[3] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1, 4, true);

        var connections = new AnimationEffectTables.AdjustRecord[4];
        connections[0] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329613L);
        connections[1] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329614L);
        connections[2] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329615L);
        connections[3] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);

        // The one path gives its points as x,y pairs, two values per MoveTo or LineTo and none for
        // Close: (0,0), (10,0), (10,8), (5,10), (0,8). The two 10 values after the array equal the
        // largest x and y used.
        var paths = new AnimationTrack[1];
        paths[0] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
            },
            new long[]
            {
                0L, 0L, 10L, 0L, 10L, 8L, 5L, 10L, 0L, 8L
            },
            10L, 10L, CodeKind.Normal, true, true
        );
        return new AnimationEffectTables(adjusts, guides, connections, null, paths, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329612L));
    }
}
