/*
 * Builds one fixed AnimationEffectTables from hard-coded data: an empty adjust list, thirteen
 * formula terms, four adjust records, no block entries, four tracks and two adjust guides, all
 * passed to one constructor call at the end. The same large negative values recur across the
 * terms, records, tracks and guides, so a value changed in one array has to be changed everywhere
 * it appears. Nothing is cached, and each call allocates new arrays.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class AlternatePresetFactory {
    /// <summary>
    /// The method is static and keeps no state, so every call returns a newly built table with
    /// identical contents.
    /// </summary>
    public static AnimationEffectTables CreateAlternatePresets() {
        // Every term name comes from AnimationEffectCollection.b with this key and an empty
        // string; the default factory passes 1 instead.
        int key = 2;
        // An empty array rather than null, so this table declares no adjust values but still
        // passes a non-null array for that argument.
        ShapeAdjust[] adjusts = new ShapeAdjust[0];
        // Thirteen terms. The second to fifth form two pairs that use the same two operands in
        // swapped slots, for example the value ending 607 with the 612 value first in the third
        // slot and then in the second. The last three share the value ending 601 with the
        // constants 1 and 4, 1 and 2, and 3 and 4, and they are the only terms whose final flag is
        // true.
        FormulaTerm[] terms = new FormulaTerm[] {
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, 3L, 8L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329607L, -27273042329612L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329612L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, 3L, 4L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329617L, 3L, 4L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329617L, 7L, 8L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329615L, -27273042329618L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329615L, -27273042329619L, 0L, false),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
        };
        // Four records of three values each. Only the first ends in 0, and the other three end in
        // values (622, 623, 624) that appear nowhere else in this table.
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[] {
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329622L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329623L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329624L),
        };
        // The code fills all four slots below in order; any slot left unassigned would reach the
        // constructor as null.
        AnimationTrack[] tracks = new AnimationTrack[4];
        // The outline commands are the frame commands followed by the shade commands. Its value
        // array is likewise the frame's eight values followed by the shade's fourteen, so these
        // three tracks have to be edited together.
        ConnectorType[] outlineCommands = new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close };
        // Eleven non-Close commands with twenty-two values, which is two per command, since Close
        // takes none; this track uses CodeKind.Normal with both trailing flags false.
        tracks[0] = new AnimationTrack(outlineCommands, new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329620L, -27273042329607L, -27273042329615L, -27273042329613L, -27273042329615L, -27273042329614L, -27273042329621L, -27273042329613L, -27273042329616L, -27273042329613L, -27273042329616L, -27273042329614L, -27273042329621L, -27273042329614L }, 0L, 0L, CodeKind.Normal, false, false);
        ConnectorType[] shadeCommands = new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close };
        // Seven non-Close commands with fourteen values; this is the only track with
        // CodeKind.Darken.
        tracks[1] = new AnimationTrack(shadeCommands, new long[] { -27273042329620L, -27273042329607L, -27273042329615L, -27273042329613L, -27273042329615L, -27273042329614L, -27273042329621L, -27273042329613L, -27273042329616L, -27273042329613L, -27273042329616L, -27273042329614L, -27273042329621L, -27273042329614L }, 0L, 0L, CodeKind.Darken, false, false);
        // Same command sequence as the shade track.
        ConnectorType[] strokeCommands = new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close };
        // The values match the shade track except that the fourth and sixth (ending 613 and 614)
        // are swapped; it uses CodeKind.None with only the first trailing flag true.
        tracks[2] = new AnimationTrack(strokeCommands, new long[] { -27273042329620L, -27273042329607L, -27273042329615L, -27273042329614L, -27273042329615L, -27273042329613L, -27273042329621L, -27273042329613L, -27273042329616L, -27273042329613L, -27273042329616L, -27273042329614L, -27273042329621L, -27273042329614L }, 0L, 0L, CodeKind.None, true, false);
        ConnectorType[] frameCommands = new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close };
        // Four non-Close commands over eight values, all taken from the two AdjustGuide pairs
        // below; this is the only track here with both trailing flags true.
        tracks[3] = new AnimationTrack(frameCommands, new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L }, 0L, 0L, CodeKind.None, true, true);
        // This is null rather than an empty array, unlike the adjust list; the default factory
        // passes a populated array here.
        AnimationEffectTables.BlockEntry[] blocks = null;
        // Each AdjustGuide takes two values, and the first pair also opens the frame and outline
        // tracks' value arrays.
        return new AnimationEffectTables(adjusts, terms, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
    }
}
