/// <summary>
/// Builds a new AnimationEffectTables from fixed literals on each call: no adjust values, two
/// formula terms differing only in their third argument, null adjust-record and block-entry arrays,
/// one track with MoveTo and Close codes over eight point values, and the same two guide pairs that
/// ShapeDataFactory.BuildShapeData passes. The arguments go in the same order as there.
/// </summary>
internal class SampleDataFactory
{
    public static AnimationEffectTables BuildSampleData()
    {
        return new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[0], new FormulaTerm[2]
        {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 6), default(EffectKind), -27273042329602L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("1252AFD5-55CC-496B-8E29-0FFDCF837D64", 6), default(EffectKind), -27273042329603L, 1L, 2L, true)
        }, (AnimationEffectTables.AdjustRecord[])null, (AnimationEffectTables.BlockEntry[])null, new AnimationTrack[1]
        {
            new AnimationTrack(new ConnectorType[2]
            {
                ConnectorType.MoveTo,
                ConnectorType.Close
            }, new long[8]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329612L,
                -27273042329609L,
                -27273042329610L,
                -27273042329613L,
                -27273042329610L,
                -27273042329611L
            }, 0L, 0L, default(CodeKind), true, true)
        }, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
    }
}
