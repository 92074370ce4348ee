/*
 * Builds one fixed set of animation effect tables from literal data and passes it to the
 * AnimationEffectTables constructor. The arguments, in order, are an empty ShapeAdjust array,
 * eight formula terms, four adjustment records, a null argument, four tracks of connector commands
 * with coordinate values, and two adjustment guides. Nothing is read from input, so every call
 * produces the same content.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class AnimationFactory
{
    /// <summary>
    /// Static and stateless: each call allocates new arrays and term objects, so one call's result
    /// shares no arrays with another's.
    /// </summary>
    public static AnimationEffectTables BuildAnimationSequence()
    {
        // The large negative longs recur across terms, records, tracks and guides, while small
        // positive operands appear only in the formula terms. The last three multiply-divide terms
        // take the pairs 1,4, then 1,2, then 3,4, with the flag true. Each track's value array
        // holds two values per MoveTo or LineTo and none per Close. The first track's fourteen
        // values are the fourth track's eight followed by the six that the second and third tracks
        // share, and those two tracks differ only in CodeKind and the first flag.
        return new AnimationEffectTables(new ShapeAdjust[0], new FormulaTerm[] { 
            new FormulaTerm(AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329604L, 3L, 8L, false), 
            new FormulaTerm(AnimationEffectCollection.b("", 19), EffectKind.AddSubtract, -27273042329607L, 0L, -27273042329612L, false), 
            new FormulaTerm(AnimationEffectCollection.b("", 19), EffectKind.AddSubtract, -27273042329607L, -27273042329612L, 0L, false), 
            new FormulaTerm(AnimationEffectCollection.b("", 19), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329612L, false), 
            new FormulaTerm(AnimationEffectCollection.b("", 19), EffectKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false), 
            new FormulaTerm(AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true), 
            new FormulaTerm(AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true), 
            new FormulaTerm(AnimationEffectCollection.b("", 19), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
         }, new AnimationEffectTables.AdjustRecord[] { 
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L), 
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329617L), 
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329618L), 
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329619L)
         }, null, new AnimationTrack[] { 
            new AnimationTrack(new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close, ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[] { 
                -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, 
                -27273042329608L, -27273042329611L, -27273042329615L, -27273042329607L, -27273042329616L, -27273042329613L, 
                -27273042329616L, -27273042329614L
             }, 0L, 0L, CodeKind.Normal, false, false), 
            new AnimationTrack(new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[] { 
                -27273042329615L, -27273042329607L, -27273042329616L, -27273042329613L, -27273042329616L, -27273042329614L
             }, 0L, 0L, CodeKind.Darken, false, false), 
            new AnimationTrack(new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[] { 
                -27273042329615L, -27273042329607L, -27273042329616L, -27273042329613L, -27273042329616L, -27273042329614L
             }, 0L, 0L, CodeKind.None, true, false), 
            new AnimationTrack(new ConnectorType[] { ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[] { 
                -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, 
                -27273042329608L, -27273042329611L
             }, 0L, 0L, CodeKind.None, true, true)
         }, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
    }
}
