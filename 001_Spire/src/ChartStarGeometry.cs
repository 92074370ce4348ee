/*
 * Builds a fixed preset geometry on a 10 by 10 grid with no adjust values or guides. It has two
 * paths: three crossing strokes with no fill, and a filled outline of the whole box.
 */
using Spire.Presentation;

internal class ChartStarGeometry
{
    public static ShapeGeometry3 Create()
    {
        ShapeAdjust[] adjusts = new ShapeAdjust[0];
        GeometryGuide[] guides = new GeometryGuide[0];
        GeometryPath[] paths = new GeometryPath[2];
        PathCommand[] starCommands = new PathCommand[6];
        starCommands[0] = PathCommand.MoveTo;
        starCommands[1] = PathCommand.LineTo;
        starCommands[2] = PathCommand.MoveTo;
        starCommands[3] = PathCommand.LineTo;
        starCommands[4] = PathCommand.MoveTo;
        starCommands[5] = PathCommand.LineTo;
        // Three separate MoveTo/LineTo pairs, one stroke per pair: diagonal (0,0)-(10,10),
        // diagonal (0,10)-(10,0) and vertical (5,0)-(5,10), all crossing at (5,5).
        paths[0] = new GeometryPath(starCommands, new long[] { 0L, 0L, 10L, 10L, 0L, 10L, 10L, 0L, 5L, 0L, 5L, 10L }, 10L, 10L, PathFillMode.None, true, false);
        PathCommand[] frameCommands = new PathCommand[5];
        frameCommands[0] = PathCommand.MoveTo;
        frameCommands[1] = PathCommand.LineTo;
        frameCommands[2] = PathCommand.LineTo;
        frameCommands[3] = PathCommand.LineTo;
        // Corners (0,0), (0,10), (10,10) and (10,0) follow the full box edge, filled with
        // PathFillMode.Normal.
        paths[1] = new GeometryPath(frameCommands, new long[] { 0L, 0L, 0L, 10L, 10L, 10L, 10L, 0L }, 10L, 10L, PathFillMode.Normal, false, true);
        return new ShapeGeometry3(adjusts, guides, null, null, paths, null, null);
    }
}
