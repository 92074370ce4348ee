/// <summary>
/// Builds, on each call to its one static method, a table set with four adjust values, seven guide
/// terms, four connection records, two handles and two paths. Every adjust and guide term holds the
/// one value returned by the b call. The first path is a closed loop of four points, and the two
/// AdjustGuide pairs at the end repeat its first and third points. The second path is a single open
/// segment, and its two endpoints use the same constants as the final pairs of the two handles.
/// </summary>
internal class PresetGeometryD
{
    public static AnimationEffectTables Create()
    {
        var adjustName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
        // The defaults are not kept within 0 to 100000: two are negative and one is 112500.
        var adjusts = new[]
        {
            new Spire.Presentation.ShapeAdjust(adjustName, 18750L), 
            new Spire.Presentation.ShapeAdjust(adjustName, -8333L), 
            new Spire.Presentation.ShapeAdjust(adjustName, 112500L), 
            new Spire.Presentation.ShapeAdjust(adjustName, -38333L), 
        };

        // The first four terms alternate between two first operands and use the four positive
        // constants in order, each divided by 100000. The last three scale a single operand by
        // 1/4, 1/2 and 3/4 and end in true.
        var guides = new FormulaTerm[7];
        guides[0] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329603L, 27273042316901L, 100000L, false);
        guides[1] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329602L, 27273042316902L, 100000L, false);
        guides[2] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329603L, 27273042316903L, 100000L, false);
        guides[3] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329602L, 27273042316904L, 100000L, false);
        guides[4] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        guides[5] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        guides[6] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);

        var connections = new AnimationEffectTables.AdjustRecord[4];
        connections[0] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);
        connections[1] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329616L);
        connections[2] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329617L);
        connections[3] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329618L);

        var handles = new AnimationEffectTables.BlockEntry[2];
        // Unlike the handles in the other files, both triples of each handle are filled, each with
        // -2147483647 and 2147483647 after its positive constant. Each handle lists its higher
        // positive constant first.
        handles[0] = new AnimationEffectTables.BlockEntry(false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L);
        handles[1] = new AnimationEffectTables.BlockEntry(false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L);

        var paths = new AnimationTrack[2];
        // Four points are given as pairs, one per MoveTo or LineTo, and Close adds no values, for
        // eight values in all.
        paths[0] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
            },
            new long[]
            {
                -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L
            },
            0L, 0L, CodeKind.Normal, false, false
        );
        // This open segment has one MoveTo and one LineTo, so it needs exactly four values, and it
        // is drawn with CodeKind.None and a true first flag.
        paths[1] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo
            },
            new long[]
            {
                -27273042329613L, -27273042329612L, -27273042329615L, -27273042329614L
            },
            0L, 0L, CodeKind.None, true, false
        );

        return new AnimationEffectTables(adjusts, guides, connections, handles, paths, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
    }
}
