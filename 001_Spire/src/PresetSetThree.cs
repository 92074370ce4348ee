/*
 * Returns one fixed AnimationEffectTables value from literals. A single shape adjust entry,
 * fifteen formula terms, four adjust records, one block entry, one animation track and two adjust
 * guides go to the constructor in that order. Each call builds fresh arrays and a new instance,
 * and no state is read or kept.
 */
using System.Drawing.Imaging;
using Spire.Presentation;
using Spire.Presentation.Collections;


/// <summary>
/// Declares no fields; callers use the static builder below through the class name.
/// </summary>
internal class PresetSetThree
{
        /// <summary>
        /// The track lists thirteen connector entries (a leading 1, eleven 2s and a closing 0) with
        /// twenty-four longs, two for each entry before the 0. Its twelve pairs begin and end on
        /// the same first value. The first pair equals the first AdjustGuide and the seventh pair
        /// equals the second, so changing one of those values means changing every place it appears
        /// to keep them equal.
        /// </summary>
        public static AnimationEffectTables BuildThirdPreset()
        {
            // All names come from AnimationEffectCollection.b with an empty string and 8. The
            // value 73490 recurs in the first kind-11 term, the next two kind-0 terms and the only
            // block entry. That block entry carries the term's positive constant, then 0, then
            // 73490, so the 0 moves from first to second place, and long.MaxValue fills its three
            // preceding value slots. The eight kind-1 terms form two mirrored groups of four, each
            // sharing a first value: two terms put 0 in the second slot, then two put 0 in the
            // third slot with the same values in reverse.
            return new AnimationEffectTables(new ShapeAdjust[]
            {
                new ShapeAdjust(AnimationEffectCollection.b("", 8), 23520L)
            }, new FormulaTerm[]
            {
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)11, 0L, 27273042316901L, 73490L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)0, -27273042329602L, 73490L, 200000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)0, -27273042329603L, 73490L, 200000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)0, -27273042329604L, -27273042329612L, 200000L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)1, -27273042329606L, 0L, -27273042329613L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)1, -27273042329606L, 0L, -27273042329615L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)1, -27273042329606L, -27273042329615L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)1, -27273042329606L, -27273042329613L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)1, -27273042329607L, 0L, -27273042329614L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)1, -27273042329607L, 0L, -27273042329615L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)1, -27273042329607L, -27273042329615L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)1, -27273042329607L, -27273042329614L, 0L, false),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)0, -27273042329601L, 1L, 4L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)0, -27273042329601L, 1L, 2L, true),
                new FormulaTerm(AnimationEffectCollection.b("", 8), (EffectKind)0, -27273042329601L, 3L, 4L, true)
            }, new AnimationEffectTables.AdjustRecord[]
            {
                new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329607L, 0L),
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329623L, -27273042329624L),
                new AnimationEffectTables.AdjustRecord(-27273042329616L, -27273042329607L, -27273042329625L),
                new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329620L, -27273042329626L)
            }, new AnimationEffectTables.BlockEntry[]
            {
                new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, 73490L, -27273042329608L, -27273042329621L)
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
                    (ConnectorType)2,
                    (ConnectorType)0
                }, new long[]
                {
                    -27273042329616L,
                    -27273042329621L,
                    -27273042329617L,
                    -27273042329621L,
                    -27273042329617L,
                    -27273042329620L,
                    -27273042329618L,
                    -27273042329620L,
                    -27273042329618L,
                    -27273042329621L,
                    -27273042329619L,
                    -27273042329621L,
                    -27273042329619L,
                    -27273042329622L,
                    -27273042329618L,
                    -27273042329622L,
                    -27273042329618L,
                    -27273042329623L,
                    -27273042329617L,
                    -27273042329623L,
                    -27273042329617L,
                    -27273042329622L,
                    -27273042329616L,
                    -27273042329622L
                }, 0L, 0L, (CodeKind)1, true, true)
            }, new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329621L), new AnimationEffectTables.AdjustGuide(-27273042329619L, -27273042329622L));
        }
}
