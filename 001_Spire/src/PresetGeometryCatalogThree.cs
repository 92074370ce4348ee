/// <summary>
/// Builds an AnimationEffectTables value from literals and allocates new arrays on each call. It
/// holds no adjusts, three FormulaTerm entries, four AdjustRecord guides, null handles and one
/// closed four-point track, plus two AdjustGuide pairs.
/// </summary>
internal class PresetGeometryCatalogThree {
    public static AnimationEffectTables BuildThirdGeometry() {
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[0];
        // The three terms share the first operand and flag true and differ only in the number
        // pairs 1 and 4, 1 and 2, and 3 and 4.
        FormulaTerm[] formulas = new FormulaTerm[3] {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true) };
        AnimationEffectTables.AdjustRecord[] guides = new AnimationEffectTables.AdjustRecord[4] {
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329612L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329613L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329614L) };
        // This track has the same connector list and eight coordinates as the first track of
        // PresetGeometryCatalogFour, but passes true for its last flag where that one passes
        // false.
        AnimationTrack[] tracks = new AnimationTrack[1] {
            new AnimationTrack(new ConnectorType[5] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[8] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L }, 0L, 0L, CodeKind.Normal, true, true) };

        // The two AdjustGuide pairs are the first and third points of the track above.
        return new AnimationEffectTables(adjusts, formulas, guides, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
    }
}
