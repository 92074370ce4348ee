/// <summary>
/// Builds an AnimationEffectTables value from literals, allocating new arrays on each call. It
/// holds no adjusts, eight FormulaTerm entries, four AdjustRecord guides, null handles and three
/// multi-part tracks made of lines and cubic curves, plus two AdjustGuide pairs. All three tracks
/// pass 21600 for both size arguments, the same 21600 that is the third argument of the first five
/// formula terms. Their coordinates are plain numbers rather than the large negative values the
/// guides use.
/// </summary>
internal class PresetGeometryCatalogTwo {
    public static AnimationEffectTables BuildSecondGeometry() {
        // An empty adjusts array is passed, and null goes to the handles slot on return.
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[0];
        // The first five terms pair -27273042329603 or -27273042329602 with 3675, 20782, 9298,
        // 12286 and 18595 over 21600, and every one of these except 12286 also appears literally
        // in the track coordinates. The last three repeat the 3 and 4, 1 and 2, 1 and 4 terms with
        // flag true that PresetGeometryCatalogThree has, in reverse order.
        FormulaTerm[] formulas = new FormulaTerm[8] {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329603L, 3675L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329603L, 20782L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329602L, 9298L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329602L, 12286L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329602L, 18595L, 21600L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true) };
        // In this table the record with 0 in its third column is the last one rather than the
        // first, and its first-column values differ from the other builders' guides.
        AnimationEffectTables.AdjustRecord[] guides = new AnimationEffectTables.AdjustRecord[4] {
            new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329609L, -27273042329617L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329618L),
            new AnimationEffectTables.AdjustRecord(-27273042329614L, -27273042329613L, -27273042329619L),
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L) };
        // Coordinate counts follow two values per MoveTo or LineTo, six per CubicBezierTo and none
        // per Close. The first track has subpaths of 6, 8 and 8 points for 44 values, the second
        // has 6, 7 and 7 points for 40, and the third has 18 points for 36. A connector list and
        // its coordinate array therefore change together. The second track closes only its first
        // subpath, and the third reuses many of the first track's points as one closed subpath.
        AnimationTrack[] tracks = new AnimationTrack[3] {
            new AnimationTrack(new ConnectorType[19] {
                    ConnectorType.MoveTo, ConnectorType.CubicBezierTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close,
                    ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.CubicBezierTo, ConnectorType.LineTo, ConnectorType.Close,
                    ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.CubicBezierTo, ConnectorType.LineTo, ConnectorType.Close },
                new long[44] { 0L, 20782L, 9298L, 23542L, 9298L, 18022L, 18595L, 18022L, 18595L, 3675L, 0L, 3675L, 1532L, 3675L, 1532L, 1815L, 20000L, 1815L, 20000L, 16252L, 19298L, 16252L, 18595L, 16352L, 18595L, 16352L, 18595L, 3675L, 2972L, 1815L, 2972L, 0L, 21600L, 0L, 21600L, 14392L, 20800L, 14392L, 20000L, 14467L, 20000L, 14467L, 20000L, 1815L },
                21600L, 21600L, CodeKind.Normal, false, false),
            new AnimationTrack(new ConnectorType[15] {
                    ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.CubicBezierTo, ConnectorType.Close,
                    ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.CubicBezierTo,
                    ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.CubicBezierTo },
                new long[40] { 0L, 3675L, 18595L, 3675L, 18595L, 18022L, 9298L, 18022L, 9298L, 23542L, 0L, 20782L, 1532L, 3675L, 1532L, 1815L, 20000L, 1815L, 20000L, 16252L, 19298L, 16252L, 18595L, 16352L, 18595L, 16352L, 2972L, 1815L, 2972L, 0L, 21600L, 0L, 21600L, 14392L, 20800L, 14392L, 20000L, 14467L, 20000L, 14467L },
                21600L, 21600L, CodeKind.None, true, false),
            new AnimationTrack(new ConnectorType[13] {
                    ConnectorType.MoveTo, ConnectorType.CubicBezierTo, ConnectorType.LineTo, ConnectorType.CubicBezierTo, ConnectorType.LineTo, ConnectorType.CubicBezierTo,
                    ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close },
                new long[36] { 0L, 20782L, 9298L, 23542L, 9298L, 18022L, 18595L, 18022L, 18595L, 16352L, 18595L, 16352L, 19298L, 16252L, 20000L, 16252L, 20000L, 14467L, 20000L, 14467L, 20800L, 14392L, 21600L, 14392L, 21600L, 0L, 2972L, 0L, 2972L, 1815L, 1532L, 1815L, 1532L, 3675L, 0L, 3675L },
                21600L, 21600L, CodeKind.None, false, true) };

        // Of the AdjustGuide values, those ending in 608 and 613 occur in the guides table, while
        // those ending in 612 and 616 do not.
        return new AnimationEffectTables(adjusts, formulas, guides, null, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329612L), new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329613L));
    }
}
