/*
 * Builds a fixed AnimationEffectTables instance that, unlike the effect preset, carries six
 * ShapeAdjust values and three BlockEntry handles. Guides 0 to 5 alternate between two first
 * operands, pair each with a distinct second operand from 27273042316901 to 27273042316906, and
 * use 100000 as the third. The handles reuse those same six constants, and their closing point
 * pairs are the points of the third path, so guides, handles and paths stay linked through shared
 * values. New arrays are created on each call and passed to the constructor with the same max and
 * min constants as the effect preset.
 */
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Diagrams;
using Spire.Presentation.Charts;
using Spire.Presentation.Drawing.Geometry2D;
namespace Spire.Presentation.Core.Geometry.Presets.CustomPreset{
    /// <summary>
    /// Holds no state; the single static method builds the whole table on each call.
    /// </summary>
    internal class ShapeAdjustPresetFactory
    {
        /// <summary>
        /// Guides 6 to 8 are the same three true-flagged terms, with pairs (1,4), (1,2) and (3,4),
        /// that end the effect preset's guide list. The four guidance rows keep that preset's first
        /// two columns and its leading 0, but use different third values in rows two to four.
        /// </summary>
        public static AnimationEffectTables CreateShapeAdjustPreset()
        {
            // The six values form three pairs, each a positive value followed by a negative one:
            // (18750, -8333), (18750, -16667) and (112500, -46667). That is the same count as the
            // handle entries below.
            Spire.Presentation.ShapeAdjust[] adjustValues = new Spire.Presentation.ShapeAdjust[]
            {
                new Spire.Presentation.ShapeAdjust( AnimationEffectCollection.DecodeString("", 15), 18750),
                new Spire.Presentation.ShapeAdjust( AnimationEffectCollection.DecodeString("", 15), -8333),
                new Spire.Presentation.ShapeAdjust( AnimationEffectCollection.DecodeString("", 15), 18750),
                new Spire.Presentation.ShapeAdjust( AnimationEffectCollection.DecodeString("", 15), -16667),
                new Spire.Presentation.ShapeAdjust( AnimationEffectCollection.DecodeString("", 15), 112500),
                new Spire.Presentation.ShapeAdjust( AnimationEffectCollection.DecodeString("", 15), -46667),
            };

            // guides
            FormulaTerm[] guide = new FormulaTerm[]
            {
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 15),EffectKind.Addition, -27273042329603L, 27273042316901L, 100000L, false), //0
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 15),EffectKind.Addition, -27273042329602L, 27273042316902L, 100000L, false), //1
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 15),EffectKind.Addition, -27273042329603L, 27273042316903L, 100000L, false), //2
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 15),EffectKind.Addition, -27273042329602L, 27273042316904L, 100000L, false), //3
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 15),EffectKind.Addition, -27273042329603L, 27273042316905L, 100000L, false), //4
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 15),EffectKind.Addition, -27273042329602L, 27273042316906L, 100000L, false), //5
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 15),EffectKind.Addition, -27273042329601L, 1L, 4L, true), //6
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 15),EffectKind.Addition, -27273042329601L, 1L, 2L, true), //7
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 15),EffectKind.Addition, -27273042329601L, 3L, 4L, true) //8
            };

            // guidances
            AnimationEffectTables.AdjustRecord[] guidance = new AnimationEffectTables.AdjustRecord[]
            {
                    new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
                    new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329618L),
                    new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329619L),
                    new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329620L)
            };

            // Each handle names a constant and then the one just below it: …902 with …901, …904
            // with …903, and …906 with …905. These are the second operands of guides 1/0, 3/2 and
            // 5/4. Each constant is bounded by -2147483647 and 2147483647, which is plus and minus
            // int.MaxValue. Each handle then ends with a point that the third path visits in the
            // same order. The second path's x-constant …613 is handle 0's as well.
            AnimationEffectTables.BlockEntry[] handle = new AnimationEffectTables.BlockEntry[]
            {
                    new AnimationEffectTables.BlockEntry( false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L),
                    new AnimationEffectTables.BlockEntry( false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L),
                    new AnimationEffectTables.BlockEntry( false, 27273042316906L, -2147483647L, 2147483647L, 27273042316905L, -2147483647L, 2147483647L, -27273042329617L, -27273042329616L)
            };
            // paths
            AnimationTrack[] pathList = new AnimationTrack[]
            {
                new AnimationTrack(new ConnectorType[] {   ConnectorType.MoveTo,
                                            ConnectorType.LineTo,
                                            ConnectorType.LineTo,
                                            ConnectorType.LineTo,
                                            ConnectorType.Close}, new long[]{
                        -27273042329608L, -27273042329609L,
                        -27273042329610L, -27273042329609L,
                        -27273042329610L, -27273042329611L,
                        -27273042329608L, -27273042329611L }, 0L, 0L, CodeKind.Right, false, false),

                new AnimationTrack(new ConnectorType[] {   ConnectorType.MoveTo,
                                                    ConnectorType.LineTo}, new long[]{
                -27273042329613L, -27273042329609L,
                -27273042329613L, -27273042329611L} , 0L, 0L, CodeKind.Center, true, false),

                new AnimationTrack(new ConnectorType[] {   ConnectorType.MoveTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo}, new long[]{
                -27273042329613L, -27273042329612L,
                -27273042329615L, -27273042329614L,
                -27273042329617L, -27273042329616L}, 0L, 0L, CodeKind.Center, true, false)
            };

            // Path 0 is the same four-point closed outline as the effect preset's path 4, but with
            // CodeKind.Right and both flags false. The max and min guides are built inline from
            // that preset's constants, and crossing their pairs yields exactly those four points.
            return new AnimationEffectTables(adjustValues, guide, guidance, handle, pathList, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));

        }

    }
}
