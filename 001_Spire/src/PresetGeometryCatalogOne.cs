/// <summary>
/// Builds an AnimationEffectTables value from literals with no adjusts and no handles. It passes
/// five FormulaTerm entries, four AdjustRecord guides and three AnimationTrack paths to the
/// constructor, together with two AdjustGuide pairs and null in the handles slot, allocating new
/// arrays on each call.
/// </summary>
internal class PresetGeometryCatalogOne {
    public static AnimationEffectTables BuildFirstGeometry() {
        // An empty array, not null, goes to the adjusts slot, while the handles slot later
        // receives null.
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[0];
        // Only the first term has flag false, pairing -27273042329602 with 3 and 4. The other four
        // take 1 and 4, 1 and 4, 1 and 2, and 3 and 4 with flag true.
        FormulaTerm[] formulas = new FormulaTerm[5] {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329602L, 3L, 4L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329602L, 1L, 4L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true) };
        AnimationEffectTables.AdjustRecord[] guides = new AnimationEffectTables.AdjustRecord[4] {
            new AnimationEffectTables.AdjustRecord(-27273042329612L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329613L),
            new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329607L, -27273042329615L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329616L) };
        // These tracks use small literal coordinates, with size arguments 2 and 2 for the first
        // and third, which have three points and six values each, and 5 and 5 for the two-point
        // second. The first and third share identical coordinates and differ only in CodeKind and
        // the two flags.
        AnimationTrack[] tracks = new AnimationTrack[3] {
            new AnimationTrack(new ConnectorType[4] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[6] { 0L, 0L, 2L, 0L, 1L, 2L }, 2L, 2L, CodeKind.Normal, false, false),
            new AnimationTrack(new ConnectorType[2] { ConnectorType.MoveTo, ConnectorType.LineTo }, new long[4] { 2L, 4L, 3L, 4L }, 5L, 5L, CodeKind.None, true, false),
            new AnimationTrack(new ConnectorType[4] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[6] { 0L, 0L, 2L, 0L, 1L, 2L }, 2L, 2L, CodeKind.None, true, true) };

        // The first values of both AdjustGuide pairs, ending in 614 and 612, are first-column
        // values of the third and first guide records.
        return new AnimationEffectTables(adjusts, formulas, guides, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329612L, -27273042329607L));
    }
}
