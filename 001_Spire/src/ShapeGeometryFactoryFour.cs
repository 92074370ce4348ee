/*
 * Returns a fixed set of geometry tables with no adjust values and no formula terms, holding two
 * paths on a 10 by 10 grid: an open path of two separate strokes and a closed four-corner outline.
 * Each call builds new arrays, so no state is shared between calls.
 */
using Spire.Presentation;

internal class ShapeGeometryFactoryFour
{
    /// <summary>
    /// Static and parameterless, so the result never varies and callers can ask for a fresh copy at
    /// any time.
    /// </summary>
    public static AnimationEffectTables BuildGeometryVariantFour()
    {
        // Values are read as x,y pairs, one per MoveTo or LineTo, so eight values serve four
        // commands. The first path goes from (0,0) to (10,10), then restarts at (0,10) and goes to
        // (10,0), giving two crossing diagonals with CodeKind.None. The second visits (0,0),
        // (0,10), (10,10) and (10,0), then closes back to the start with CodeKind.Normal and the
        // opposite pair of flags.
        return new AnimationEffectTables(
            new ShapeAdjust[]
            {
            },
            new FormulaTerm[]
            {
            },
            null,
            null,
            new AnimationTrack[]
            {
                new AnimationTrack(new ConnectorType[]
                {
                    ConnectorType.MoveTo,
                    ConnectorType.LineTo,
                    ConnectorType.MoveTo,
                    ConnectorType.LineTo
                },
                new long[]
                {
                    0L,
                    0L,
                    10L,
                    10L,
                    0L,
                    10L,
                    10L,
                    0L
                },
                10L,
                10L,
                CodeKind.None,
                true,
                false),
            new AnimationTrack(new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            },
            new long[]
            {
                0L,
                0L,
                0L,
                10L,
                10L,
                10L,
                10L,
                0L
            },
            10L,
            10L,
            CodeKind.Normal,
            false,
            true)
            },
            null,
            null);
    }
}
