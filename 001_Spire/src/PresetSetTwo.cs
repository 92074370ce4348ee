/*
 * Returns one fixed AnimationEffectTables value from literals. An empty shape adjust array, seven
 * formula terms, sixteen adjust records, a null in the slot where PresetSetOne passes block
 * entries, four animation tracks and two adjust guides go to the constructor in that order.
 * Nothing is read or stored, so each call stands alone and yields a new instance.
 */
using System.Drawing.Imaging;
using Spire.Presentation;
using Spire.Presentation.Collections;


/// <summary>
/// Declares no fields; the static builder below is reached through the class name.
/// </summary>
internal class PresetSetTwo
{
        /// <summary>
        /// The shape adjust argument is a zero-length array rather than null, while the block entry
        /// argument is null, so the constructor receives two different kinds of empty input here.
        /// Every name comes from AnimationEffectCollection.b with an empty string and 2. Of the
        /// seven formula terms, the first has kind 10 and the next kind 0. Two kind-1 terms follow,
        /// each with 0 first and the same last value. The final three have a true flag with the
        /// pairs 1 and 2, 3 and 4, and 1 and 4.
        /// </summary>
        public static AnimationEffectTables BuildSecondPreset()
        {
            // Ten of the sixteen adjust records carry a non-zero third value, and the last six
            // carry 0. Records one to four share the first value that opens tracks one and two.
            // Each of the four tracks has five connector entries (a leading 1, three 2s and a
            // closing 0) with eight longs, two for each entry before the 0. In every track the
            // first and fourth pairs share a first value, as do the second and third. The first
            // AdjustGuide equals the third pair of the first track, and the second AdjustGuide
            // equals the first pair of the fourth track.
            return new AnimationEffectTables(new ShapeAdjust[0], new FormulaTerm[]
            {
                new FormulaTerm(AnimationEffectCollection.b("", 2), (EffectKind)10, -27273042329602L, -27273042329603L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 2), (EffectKind)0, 1L, -27273042329612L, 20L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 2), (EffectKind)1, 0L, -27273042329611L, -27273042329613L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 2), (EffectKind)1, 0L, -27273042329610L, -27273042329613L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 2), (EffectKind)0, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 2), (EffectKind)0, -27273042329601L, 3L, 4L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 2), (EffectKind)0, -27273042329601L, 1L, 4L, true)
            }, new AnimationEffectTables.AdjustRecord[]
            {
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329609L, -27273042329616L),
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329613L, -27273042329616L),
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329614L, -27273042329616L),
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329611L, -27273042329616L),
                new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329613L, -27273042329616L),
                new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329615L, -27273042329616L),
                new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329609L, -27273042329617L),
                new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329609L, -27273042329617L),
                new AnimationEffectTables.AdjustRecord(-27273042329613L, -27273042329611L, -27273042329618L),
                new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329611L, -27273042329618L),
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329609L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329613L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329614L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329611L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329613L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329614L, 0L)
            }, null, new AnimationTrack[]
            {
                new AnimationTrack(new ConnectorType[]
                {
                    (ConnectorType)1,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)0
                }, new long[]
                {
                    -27273042329608L,
                    -27273042329609L,
                    -27273042329613L,
                    -27273042329609L,
                    -27273042329613L,
                    -27273042329613L,
                    -27273042329608L,
                    -27273042329613L
                }, 0L, 0L, (CodeKind)1, true, true),
                new AnimationTrack(new ConnectorType[]
                {
                    (ConnectorType)1,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)0
                }, new long[]
                {
                    -27273042329608L,
                    -27273042329614L,
                    -27273042329613L,
                    -27273042329614L,
                    -27273042329613L,
                    -27273042329611L,
                    -27273042329608L,
                    -27273042329611L
                }, 0L, 0L, (CodeKind)1, true, true),
                new AnimationTrack(new ConnectorType[]
                {
                    (ConnectorType)1,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)0
                }, new long[]
                {
                    -27273042329615L,
                    -27273042329609L,
                    -27273042329610L,
                    -27273042329609L,
                    -27273042329610L,
                    -27273042329613L,
                    -27273042329615L,
                    -27273042329613L
                }, 0L, 0L, (CodeKind)1, true, true),
                new AnimationTrack(new ConnectorType[]
                {
                    (ConnectorType)1,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)0
                }, new long[]
                {
                    -27273042329615L,
                    -27273042329614L,
                    -27273042329610L,
                    -27273042329614L,
                    -27273042329610L,
                    -27273042329611L,
                    -27273042329615L,
                    -27273042329611L
                }, 0L, 0L, (CodeKind)1, true, true)
            }, new AnimationEffectTables.AdjustGuide(-27273042329613L, -27273042329613L), new AnimationEffectTables.AdjustGuide(-27273042329615L, -27273042329614L));
        }
}
