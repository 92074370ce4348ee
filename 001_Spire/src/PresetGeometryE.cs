/// <summary>
/// Builds, on each call, a table set whose single adjust feeds a Pin term, and whose one handle
/// repeats that term's 0 and 50000. Of its six paths, the first is an inner loop of four points.
/// The next four are each a quadrilateral joining one side of an outer four-point loop to the
/// matching side of the inner loop, and each uses a different CodeKind. The last path, with
/// CodeKind.None, retraces both loops and adds four segments linking each outer point to its inner
/// counterpart. The outer points O1 to O4 are the first four pairs of paths[5], and the inner
/// points I1 to I4 are those of paths[0].
/// </summary>
internal class PresetGeometryE
{
    public static AnimationEffectTables Create()
    {
        var adjustName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 1);
        var adjusts = new Spire.Presentation.ShapeAdjust[1];
        // The default 12500 is a quarter of the 50000 that both the Pin term and the handle carry
        // as their last bound value.
        adjusts[0] = new Spire.Presentation.ShapeAdjust(adjustName, 12500L);

        var guides = new FormulaTerm[7];
        // The Pin term takes 0, the positive constant and 50000, the same three values the handle
        // below holds in its first triple.
        guides[0] = new FormulaTerm(adjustName, EffectKind.Pin, 0L, 27273042316901L, 50000L, false);
        guides[1] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false);
        // These two terms share their 0 middle operand and their last operand, and differ only in
        // the first.
        guides[2] = new FormulaTerm(adjustName, EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329613L, false);
        guides[3] = new FormulaTerm(adjustName, EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329613L, false);
        guides[4] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        guides[5] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        guides[6] = new FormulaTerm(adjustName, EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);

        // The eight records form four consecutive pairs. Each pair shares its third value and one
        // of the first two, and differs in the other.
        var connections = new AnimationEffectTables.AdjustRecord[8];
        connections[0] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);
        connections[1] = new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329607L, 0L);
        connections[2] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329616L);
        connections[3] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329615L, -27273042329616L);
        connections[4] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329617L);
        connections[5] = new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329607L, -27273042329617L);
        connections[6] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329618L);
        connections[7] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329613L, -27273042329618L);

        var handles = new AnimationEffectTables.BlockEntry[1];
        // The first triple carries the adjust's constant with 0 and 50000, and the second triple
        // is all long.MaxValue. The last two values match I1's y and O1's y as used in the paths.
        handles[0] = new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329609L);

        var paths = new AnimationTrack[6];
        // This loop defines the inner points I1 to I4 in order. Four pairs plus Close give eight
        // values.
        paths[0] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
            },
            new long[]
            {
                -27273042329613L, -27273042329613L, -27273042329614L, -27273042329613L, -27273042329614L, -27273042329615L, -27273042329613L, -27273042329615L
            },
            0L, 0L, CodeKind.Normal, false, false
        );
        // Runs O1, O2, I2, I1, the band between the first side of each loop.
        paths[1] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
            },
            new long[]
            {
                -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329614L, -27273042329613L, -27273042329613L, -27273042329613L
            },
            0L, 0L, CodeKind.LightenLess, false, false
        );
        // Runs O4, I4, I3, O3, the band between the third side of each loop.
        paths[2] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
            },
            new long[]
            {
                -27273042329608L, -27273042329611L, -27273042329613L, -27273042329615L, -27273042329614L, -27273042329615L, -27273042329610L, -27273042329611L
            },
            0L, 0L, CodeKind.DarkenLess, false, false
        );
        // Runs O1, I1, I4, O4, the band between the fourth side of each loop.
        paths[3] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
            },
            new long[]
            {
                -27273042329608L, -27273042329609L, -27273042329613L, -27273042329613L, -27273042329613L, -27273042329615L, -27273042329608L, -27273042329611L
            },
            0L, 0L, CodeKind.Lighten, false, false
        );
        // Runs O2, O3, I3, I2, the band between the second side of each loop.
        paths[4] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close
            },
            new long[]
            {
                -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329614L, -27273042329615L, -27273042329614L, -27273042329613L
            },
            0L, 0L, CodeKind.Darken, false, false
        );
        // The 18 verbs need 32 values: 16 MoveTo or LineTo verbs at two each, plus two Close verbs
        // with none. The values trace the outer loop O1 to O4, then the inner loop I1 to I4. They
        // end with four segments in this order: O1 to I1, O4 to I4, O2 to I2 and O3 to I3.
        paths[5] = new AnimationTrack
        (
            new ConnectorType[]
            {
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close,
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close,
                ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.MoveTo,
                ConnectorType.LineTo, ConnectorType.MoveTo, ConnectorType.LineTo
            },
            new long[]
            {
                -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L,
                -27273042329613L, -27273042329613L, -27273042329614L, -27273042329613L, -27273042329614L, -27273042329615L, -27273042329613L, -27273042329615L,
                -27273042329608L, -27273042329609L, -27273042329613L, -27273042329613L, -27273042329608L, -27273042329611L, -27273042329613L, -27273042329615L,
                -27273042329610L, -27273042329609L, -27273042329614L, -27273042329613L, -27273042329610L, -27273042329611L, -27273042329614L, -27273042329615L
            },
            0L, 0L, CodeKind.None, true, false
        );

        // The two AdjustGuide pairs equal I1 and I3, the first and third points of the inner loop
        // in paths[0].
        return new AnimationEffectTables(adjusts, guides, connections, handles, paths, new AnimationEffectTables.AdjustGuide(-27273042329613L, -27273042329613L), new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329615L));
    }
}
