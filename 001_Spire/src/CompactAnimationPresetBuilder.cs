/// <summary>
/// Builds one fixed set of animation effect tables entirely from literal values, with no input and
/// no shared state. CreateCompactPreset fills, in turn, the adjust values, formula terms, adjust
/// records, block entries and a single track. It then hands them all, with two guides, to the
/// AnimationEffectTables constructor. Every call allocates new arrays, so callers never share
/// instances.
/// </summary>
internal class CompactAnimationPresetBuilder
{
    public static AnimationEffectTables CreateCompactPreset()
    {
        // The same key goes to every b call below, each time with an empty first argument.
        int key = 7;
        var adjustValues = new Spire.Presentation.ShapeAdjust[1];
        // adjustValues and adjustArray refer to one array, so the element written at index 0 is
        // what adjusts later carries.
        Spire.Presentation.ShapeAdjust[] adjustArray = adjustValues;
        adjustValues[0] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), 12500L);
        var adjusts = adjustArray;
        // Seven terms. The last three share their first operand and the true flag, and differ only
        // in the pairs 3,4 then 1,2 then 1,4.
        var terms = new FormulaTerm[7];
        terms[0] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectKind.Pin, 0L, 27273042316901L, 50000L, false);
        terms[1] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false);
        terms[2] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329613L, false);
        terms[3] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329613L, false);
        terms[4] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        terms[5] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        terms[6] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        var formulas = terms;
        // Four records. Only the last one has 0 as its third value.
        var records = new AnimationEffectTables.AdjustRecord[4];
        records[0] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329616L);
        records[1] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329617L);
        records[2] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329618L);
        records[3] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);
        var adjustRecords = records;
        var entries = new AnimationEffectTables.BlockEntry[1];
        // Three of the nine values are long.MaxValue. Others repeat literals already used in
        // terms[0] and the records.
        entries[0] = new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329609L);
        var blockEntries = entries;
        var tracks = new AnimationTrack[1];
        var trackArray = tracks;
        int trackIndex = 0;
        // MoveTo is at 0 and 5, LineTo at 1–3 and 6–8. Slots 4 and 9 are never assigned and keep
        // the enum's default value.
        var connectors = new ConnectorType[10];
        connectors[0] = ConnectorType.MoveTo;
        connectors[1] = ConnectorType.LineTo;
        connectors[2] = ConnectorType.LineTo;
        connectors[3] = ConnectorType.LineTo;
        connectors[5] = ConnectorType.MoveTo;
        connectors[6] = ConnectorType.LineTo;
        connectors[7] = ConnectorType.LineTo;
        connectors[8] = ConnectorType.LineTo;
        // Sixteen values go with the ten connector slots. The offsets are both 0L, the kind is
        // Normal and both flags are true.
        trackArray[trackIndex] = new AnimationTrack(connectors, new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329613L, -27273042329613L, -27273042329613L, -27273042329615L, -27273042329614L, -27273042329615L, -27273042329614L, -27273042329613L }, 0L, 0L, CodeKind.Normal, true, true);
        // The first guide uses one value for both of its arguments.
        return new AnimationEffectTables(adjusts, formulas, adjustRecords, blockEntries, tracks, new AnimationEffectTables.AdjustGuide(-27273042329613L, -27273042329613L), new AnimationEffectTables.AdjustGuide(-27273042329614L, -27273042329615L));
    }
}
