/*
 * Builds one fixed AnimationEffectTables instance from hard-coded data. It takes no input and
 * keeps no shared state. The single static method fills, in turn, an empty adjust array, 29
 * FormulaTerm guides, four AdjustRecord guidance rows, a max and a min AdjustGuide, and five
 * AnimationTrack paths. It then passes them all to the AnimationEffectTables constructor, with
 * null in the handle slot. Each call builds fresh arrays, so callers never receive the same array
 * objects from two calls. Many long constants recur across guides, guidance, paths and the max/min
 * pairs, so a value changed in one place may need changing wherever else it appears.
 */
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Diagrams;
using Spire.Presentation.Charts;
using Spire.Presentation.Drawing.Geometry2D;
namespace Spire.Presentation.Core.Geometry.Presets.CustomPreset{
    /// <summary>
    /// Has no fields and no instance members; all of its work happens in the static method below,
    /// which needs no object to be created first.
    /// </summary>
    internal class EffectPresetFactory
    {
        /// <summary>
        /// Guide entries 0 and 5 share one first operand and use the pairs (3,8) and (3,4). Entries
        /// 6 to 15 share another and run (1,16), (1,8), (3,16) up to (7,8), in rising order of
        /// quotient. Entries 1 to 4 are Subtraction terms that swap their second and third operands
        /// pairwise, for example (…607, 0, …612) then (…607, …612, 0). Entries 16 to 25 subtract
        /// with 0 as the third operand, over two shared first operands. Only entries 26 to 28 end
        /// in true. The first guidance row has 0 as its third value, and the other three rows each
        /// have a distinct constant.
        /// </summary>
        public static AnimationEffectTables CreateEffectPreset()
        {
            // adjust values
            Spire.Presentation.ShapeAdjust[] adjustValues = new Spire.Presentation.ShapeAdjust[0];

            // guides
            FormulaTerm[] guide = new FormulaTerm[]
            {
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329604L, 3L, 8L, false), //0
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329607L, 0L, -27273042329612L, false), //1
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329607L, -27273042329612L, 0L, false), //2
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329606L, 0L, -27273042329612L, false), //3
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329606L, -27273042329612L, 0L, false), //4
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329604L, 3L, 4L, false), //5
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 1L, 16L, false), //6
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 1L, 8L, false), //7
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 3L, 16L, false), //8
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 5L, 16L, false), //9
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 7L, 16L, false), //10
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 9L, 16L, false), //11
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 11L, 16L, false), //12
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 3L, 4L, false), //13
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 13L, 16L, false), //14
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329617L, 7L, 8L, false), //15
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329613L, -27273042329618L, 0L, false), //16
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329613L, -27273042329620L, 0L, false), //17
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329613L, -27273042329621L, 0L, false), //18
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329613L, -27273042329625L, 0L, false), //19
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329615L, -27273042329619L, 0L, false), //20
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329615L, -27273042329622L, 0L, false), //21
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329615L, -27273042329623L, 0L, false), //22
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329615L, -27273042329624L, 0L, false), //23
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329615L, -27273042329626L, 0L, false), //24
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Subtraction, -27273042329615L, -27273042329627L, 0L, false), //25
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329601L, 1L, 4L, true), //26
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329601L, 1L, 2L, true), //27
                new FormulaTerm(AnimationEffectCollection.DecodeString("", 11),EffectKind.Addition, -27273042329601L, 3L, 4L, true), //28
            };

            // guidances
            AnimationEffectTables.AdjustRecord[] guidance = new AnimationEffectTables.AdjustRecord[]
            {
                    new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L),
                    new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329638L),
                    new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329639L),
                    new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329640L)
            };

            // Max holds the same two constants as the first point of path 0 and of path 4. If this
            // pair is edited without the paths, those points no longer coincide with it.
            AnimationEffectTables.AdjustGuide max = new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L);
            // Min differs from max in both positions. Crossing the two pairs gives the four points
            // of path 4 in its drawn order: (…608,…609), (…610,…609), (…610,…611), (…608,…611).
            AnimationEffectTables.AdjustGuide min = new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L);
            // The value array holds two entries for each MoveTo or LineTo and none for each Close;
            // path 0, for example, has 15 such commands and 30 values, so commands and values must
            // be edited together. Path 1 opens with the last four points of path 0, path 2 starts
            // with path 0's fifth and sixth points, and path 4 repeats path 0's first closed
            // subpath. Only path 3 ends without Close and restarts with MoveTo three more times.
            // Only paths 3 and 4 set the first trailing flag, and only path 4 sets the second.
            AnimationTrack[] pathList = new AnimationTrack[5];
            //path0
            pathList[0] = new AnimationTrack(new ConnectorType[] {   ConnectorType.MoveTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.Close,
                                                    ConnectorType.MoveTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.Close,},new long[]{
                -27273042329608L, -27273042329609L,
                -27273042329610L, -27273042329609L,
                -27273042329610L, -27273042329611L,
                -27273042329608L, -27273042329611L,
                -27273042329606L, -27273042329613L,
                -27273042329615L, -27273042329607L,
                -27273042329632L, -27273042329607L,
                -27273042329632L, -27273042329614L,
                -27273042329637L, -27273042329614L,
                -27273042329637L, -27273042329607L,
                -27273042329616L, -27273042329607L,
                -27273042329636L, -27273042329630L,
                -27273042329636L, -27273042329628L,
                -27273042329635L, -27273042329628L,
                -27273042329635L, -27273042329629L
                }, 0L, 0L, CodeKind.Right, false, false);

            // path1
            pathList[1] = new AnimationTrack(new ConnectorType[] {  ConnectorType.MoveTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.Close,
                                                    ConnectorType.MoveTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.Close,},new long[]{
                -27273042329636L, -27273042329630L,
                -27273042329636L, -27273042329628L,
                -27273042329635L, -27273042329628L,
                -27273042329635L, -27273042329629L,
                -27273042329632L, -27273042329607L,
                -27273042329632L, -27273042329614L,
                -27273042329633L, -27273042329614L,
                -27273042329633L, -27273042329631L,
                -27273042329634L, -27273042329631L,
                -27273042329634L, -27273042329614L,
                -27273042329637L, -27273042329614L,
                -27273042329637L, -27273042329607L}, 0L, 0L, CodeKind.Down, false, false);

            // path2
            pathList[2] = new AnimationTrack(new ConnectorType[] {  ConnectorType.MoveTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.Close,
                                                    ConnectorType.MoveTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.LineTo,
                                                    ConnectorType.Close,},new long[]{
            -27273042329606L, -27273042329613L,
            -27273042329615L, -27273042329607L,
            -27273042329616L, -27273042329607L,
            -27273042329633L, -27273042329631L,
            -27273042329634L, -27273042329631L,
            -27273042329634L, -27273042329614L,
            -27273042329633L, -27273042329614L }, 0L, 0L, CodeKind.Down2, false, false);

            // path3
            pathList[3] = new AnimationTrack(new ConnectorType[] {   ConnectorType.MoveTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.Close,
                                                        ConnectorType.MoveTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.MoveTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.MoveTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo}, new long[]{
                -27273042329606L, -27273042329613L,
                -27273042329635L, -27273042329629L,
                -27273042329635L, -27273042329628L,
                -27273042329636L, -27273042329628L,
                -27273042329636L, -27273042329630L,
                -27273042329616L, -27273042329607L,
                -27273042329637L, -27273042329607L,
                -27273042329637L, -27273042329614L,
                -27273042329632L, -27273042329614L,
                -27273042329632L, -27273042329607L,
                -27273042329615L, -27273042329607L,
                -27273042329635L, -27273042329629L,
                -27273042329636L, -27273042329630L,
                -27273042329637L, -27273042329607L,
                -27273042329632L, -27273042329607L,
                -27273042329633L, -27273042329614L,
                -27273042329633L, -27273042329631L,
                -27273042329634L, -27273042329631L,
                -27273042329634L, -27273042329614L}, 0L, 0L, CodeKind.Center, true, false);

            // path4
            pathList[4] = new AnimationTrack(new ConnectorType[] {   ConnectorType.MoveTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.LineTo,
                                                        ConnectorType.Close}, new long[]{
                -27273042329608L, -27273042329609L,
                -27273042329610L, -27273042329609L,
                -27273042329610L, -27273042329611L,
                -27273042329608L, -27273042329611L }, 0L, 0L, CodeKind.Center, true, true);
            // Arguments go in the order adjust values, guides, guidance, handles, paths, max, min.
            // The adjust slot gets an array of length zero rather than null. The handle slot gets
            // null because this method builds no BlockEntry array, unlike the shape-adjust
            // factory, which passes three entries in the same position.
            return new AnimationEffectTables(adjustValues, guide, guidance, null, pathList, max, min);
        }

    }
}
