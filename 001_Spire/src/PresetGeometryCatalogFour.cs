/// <summary>
/// Builds one AnimationEffectTables value entirely from literal data and takes no input, allocating
/// every array anew on each call. It hands the constructor these tables in this order: eight
/// ShapeAdjust entries, eleven FormulaTerm entries, four AdjustRecord guides, four BlockEntry
/// handles and three AnimationTrack paths, followed by two AdjustGuide pairs. The same long values
/// recur across several tables. For example, the last two values of each handle reappear in order
/// as the third track's coordinates, so changing one occurrence leaves the others as they were.
/// </summary>
internal class PresetGeometryCatalogFour {
    /// <summary>
    /// Of the builders shown, this is the only one that passes non-empty adjusts and a non-null
    /// handles table.
    /// </summary>
    public static AnimationEffectTables BuildFourthGeometry() {
        // The eight adjusts form four value pairs: 18750 with -8333, 18750 with -16667, 100000
        // with -16667, and 112963 with -8333. Every name argument comes from the same
        // AnimationEffectCollection.b call, which runs once per entry on each build.
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[8] {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 18750L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), -8333L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 18750L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), -16667L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 100000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), -16667L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), 112963L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), -8333L) };
        // The first eight terms alternate -27273042329603 and -27273042329602 as first operand,
        // take the consecutive values 27273042316901 through 27273042316908 as second, and all use
        // 100000 and flag false. The last three use -27273042329601 with 1 and 4, 1 and 2, and 3
        // and 4, all with flag true, matching the whole formula table of
        // PresetGeometryCatalogThree.
        FormulaTerm[] formulas = new FormulaTerm[11] {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329603L, 27273042316901L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329602L, 27273042316902L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329603L, 27273042316903L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329602L, 27273042316904L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329603L, 27273042316905L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329602L, 27273042316906L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329603L, 27273042316907L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329602L, 27273042316908L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true) };
        // The first two columns of these records are identical to those in
        // PresetGeometryCatalogThree; only the third column differs, ending in 620, 621 and 622
        // here. The first record carries 0 in that column, as in One and Three.
        AnimationEffectTables.AdjustRecord[] guides = new AnimationEffectTables.AdjustRecord[4] {
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329620L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329621L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329622L) };
        // Each handle pairs two of the 27273042316901 to 27273042316908 values in swapped order,
        // the even one first, each bounded by -2147483647 and 2147483647, which is plus or minus
        // int.MaxValue. Each handle ends with one coordinate pair that the third track visits in
        // the same order.
        AnimationEffectTables.BlockEntry[] handles = new AnimationEffectTables.BlockEntry[4] {
            new AnimationEffectTables.BlockEntry(false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L),
            new AnimationEffectTables.BlockEntry(false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L),
            new AnimationEffectTables.BlockEntry(false, 27273042316906L, -2147483647L, 2147483647L, 27273042316905L, -2147483647L, 2147483647L, -27273042329617L, -27273042329616L),
            new AnimationEffectTables.BlockEntry(false, 27273042316908L, -2147483647L, 2147483647L, 27273042316907L, -2147483647L, 2147483647L, -27273042329619L, -27273042329618L) };
        // Coordinate counts follow two values per MoveTo or LineTo and none for Close: four points
        // and eight values, then two points and four values, then four points and eight values.
        // The second track reuses -27273042329613 from the first handle and the values ending in
        // 609 and 611 from the first track.
        AnimationTrack[] tracks = new AnimationTrack[3] {
            new AnimationTrack(new ConnectorType[5] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[8] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L }, 0L, 0L, CodeKind.Normal, true, false),
            new AnimationTrack(new ConnectorType[2] { ConnectorType.MoveTo, ConnectorType.LineTo }, new long[4] { -27273042329613L, -27273042329609L, -27273042329613L, -27273042329611L }, 0L, 0L, CodeKind.None, true, false),
            new AnimationTrack(new ConnectorType[4] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo }, new long[8] { -27273042329613L, -27273042329612L, -27273042329615L, -27273042329614L, -27273042329617L, -27273042329616L, -27273042329619L, -27273042329618L }, 0L, 0L, CodeKind.None, true, false) };

        // The two AdjustGuide pairs equal the first and third points of the first track, the
        // values ending in 608 and 609 and then 610 and 611.
        return new AnimationEffectTables(adjusts, formulas, guides, handles, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
    }
}
