/*
 * Returns one fixed AnimationEffectTables value built entirely from literals. The static builder
 * passes shape adjust values, formula terms, adjust records, a null in the slot where PresetSetOne
 * passes block entries, one animation track and two adjust guides to the constructor, in that
 * order. No input is read and no field is kept, so calls share no state and need no particular
 * order.
 */
using System.Drawing.Imaging;
using Spire.Presentation;
using Spire.Presentation.Collections;


/// <summary>
/// Declares no fields or instance members, so callers reach the builder below through the class
/// name and every call starts from the same literal data.
/// </summary>
internal class PresetSetFour
{
        /// <summary>
        /// Each call evaluates every array literal again and constructs a new
        /// AnimationEffectTables, so no instance is shared between calls. The track's connector
        /// list holds a leading 1, six 2s and a closing 0, and its fourteen longs form seven pairs,
        /// two for each entry before the 0. Those seven pairs are the same seven that open the
        /// AdjustRecord entries, listed in another order, and the first AdjustGuide repeats one of
        /// them. A value changed in one of these tables therefore no longer matches the others.
        /// </summary>
        public static AnimationEffectTables BuildFourthPreset()
        {
            // Every name comes from AnimationEffectCollection.b with the same arguments, an empty
            // string and 11. The twenty-four formula terms run as nine of kind 0, then ten of kind
            // 1, then five of kind 0 whose final flag is true and whose last two values are small
            // pairs such as 1 and 2 or 3 and 4. The first six kind-1 terms share their first value
            // and mirror each other: three put 0 in the second slot, and the next three carry the
            // same values in reverse order in the second slot with 0 in the third.
            return new AnimationEffectTables(new ShapeAdjust[]
            {
                new ShapeAdjust(AnimationEffectCollection.b("", 11), 102572L),
                new ShapeAdjust(AnimationEffectCollection.b("", 11), 105210L)
            }, new FormulaTerm[]
            {
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329631L, 27273042316901L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329632L, 27273042316902L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329607L, 27273042316902L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329612L, 97493L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329612L, 78183L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329612L, 43388L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329613L, 62349L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329613L, 22252L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329613L, 90097L, 100000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329606L, 0L, -27273042329615L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329606L, 0L, -27273042329616L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329606L, 0L, -27273042329617L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329606L, -27273042329617L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329606L, -27273042329616L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329606L, -27273042329615L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329614L, 0L, -27273042329618L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329614L, -27273042329619L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329614L, -27273042329620L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)1, -27273042329611L, 0L, -27273042329627L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329602L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329603L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 11), (EffectKind)0, -27273042329601L, 3L, 4L, true)
            }, new AnimationEffectTables.AdjustRecord[]
            {
                new AnimationEffectTables.AdjustRecord(-27273042329625L, -27273042329627L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329626L, -27273042329628L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329624L, -27273042329629L, -27273042329633L),
                new AnimationEffectTables.AdjustRecord(-27273042329623L, -27273042329629L, -27273042329633L),
                new AnimationEffectTables.AdjustRecord(-27273042329621L, -27273042329628L, -27273042329634L),
                new AnimationEffectTables.AdjustRecord(-27273042329622L, -27273042329627L, -27273042329634L),
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329635L)
            }, null, new AnimationTrack[]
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
                    (ConnectorType)0
                }, new long[]
                {
                    -27273042329621L,
                    -27273042329628L,
                    -27273042329622L,
                    -27273042329627L,
                    -27273042329606L,
                    -27273042329609L,
                    -27273042329625L,
                    -27273042329627L,
                    -27273042329626L,
                    -27273042329628L,
                    -27273042329624L,
                    -27273042329629L,
                    -27273042329623L,
                    -27273042329629L
                }, 0L, 0L, (CodeKind)1, true, true)
            }, new AnimationEffectTables.AdjustGuide(-27273042329622L, -27273042329627L), new AnimationEffectTables.AdjustGuide(-27273042329625L, -27273042329630L));
        }
}
