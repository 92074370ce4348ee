/*
 * Returns one fixed AnimationEffectTables value built from literals. The static builder first
 * fills a local array with four shape adjust entries. It then passes that array, twenty-two
 * formula terms, four adjust records, four block entries, one animation track and two adjust
 * guides to the constructor, in that order. Nothing is read or stored, so calls are independent
 * and need no order.
 */
using System.Drawing.Imaging;
using Spire.Presentation;
using Spire.Presentation.Collections;


/// <summary>
/// Declares no fields or instance state; callers reach the builder below through the class name.
/// </summary>
internal class PresetSetOne
{
        /// <summary>
        /// Each call rebuilds every array and returns a new AnimationEffectTables. Moving the shape
        /// adjust list into a local before the call does not change the result, since the local is
        /// used once as the first argument. The track's twelve connector entries (a leading 1, ten
        /// 2s and a closing 0) sit beside twenty-two longs, two for each entry before the 0. Its
        /// first pair equals the first AdjustGuide, its tenth pair equals the second AdjustGuide,
        /// and the track starts and ends with the same value.
        /// </summary>
        public static AnimationEffectTables BuildFirstPreset()
        {
            // All four names come from AnimationEffectCollection.b with an empty string and 19,
            // the same arguments used for every name in this builder. The first three entries
            // share 25000 and the last holds 64977; the repeated values stay as separate entries.
            ShapeAdjust[] array = new ShapeAdjust[]
            {
                new ShapeAdjust(AnimationEffectCollection.b("", 19), 25000L),
                new ShapeAdjust(AnimationEffectCollection.b("", 19), 25000L),
                new ShapeAdjust(AnimationEffectCollection.b("", 19), 25000L),
                new ShapeAdjust(AnimationEffectCollection.b("", 19), 64977L)
            };
            // Four formula terms have kind 11, each with 0 first, one of four distinct positive
            // constants second and a last value. Each block entry repeats one of these terms: it
            // carries that constant, then 0, then the term's last value. That triple fills slots
            // two to four in the first two entries and slots five to seven in the last two, with
            // long.MaxValue in the other three. The remaining terms use kinds 0, 1 and 2. The last
            // three have a true flag with the pairs 3 and 4, 1 and 2, and 1 and 4.
            return new AnimationEffectTables(array, new FormulaTerm[]
            {
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, 50000L, -27273042329602L, -27273042329604L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)11, 0L, 27273042316902L, -27273042329612L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, -27273042329613L, 2L, 1L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)11, 0L, 27273042316901L, -27273042329614L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, 100000L, -27273042329603L, -27273042329604L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)11, 0L, 27273042316903L, -27273042329616L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, -27273042329617L, -27273042329604L, -27273042329603L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)1, 100000L, 0L, -27273042329618L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)11, 0L, 27273042316904L, -27273042329619L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, -27273042329604L, -27273042329613L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, -27273042329604L, -27273042329615L, 200000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)1, -27273042329606L, 0L, -27273042329621L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)1, -27273042329606L, 0L, -27273042329622L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)1, -27273042329606L, -27273042329622L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)1, -27273042329606L, -27273042329621L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, -27273042329604L, -27273042329617L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, -27273042329603L, -27273042329620L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)1, -27273042329611L, 0L, -27273042329628L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)2, -27273042329629L, -27273042329611L, 2L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, -27273042329601L, 3L, 4L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 19), (EffectKind)0, -27273042329601L, 1L, 4L, true)
            }, new AnimationEffectTables.AdjustRecord[]
            {
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329631L),
                new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329629L, -27273042329632L),
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329633L),
                new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329629L, 0L)
            }, new AnimationEffectTables.BlockEntry[]
            {
                new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, -27273042329614L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329624L, -27273042329627L),
                new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, -27273042329612L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329623L, -27273042329609L),
                new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316903L, 0L, -27273042329616L, -27273042329610L, -27273042329627L),
                new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316904L, 0L, -27273042329619L, -27273042329608L, -27273042329629L)
            }, new AnimationTrack[]
            {
                new AnimationTrack(new ConnectorType[]
                {
                    (ConnectorType)1,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)2,
                    (ConnectorType)0
                }, new long[]
                {
                    -27273042329608L,
                    -27273042329629L,
                    -27273042329624L,
                    -27273042329629L,
                    -27273042329624L,
                    -27273042329627L,
                    -27273042329623L,
                    -27273042329627L,
                    -27273042329606L,
                    -27273042329609L,
                    -27273042329626L,
                    -27273042329627L,
                    -27273042329625L,
                    -27273042329627L,
                    -27273042329625L,
                    -27273042329629L,
                    -27273042329610L,
                    -27273042329629L,
                    -27273042329610L,
                    -27273042329611L,
                    -27273042329608L,
                    -27273042329611L
                }, 0L, 0L, (CodeKind)1, true, true)
            }, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329629L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
        }
}
