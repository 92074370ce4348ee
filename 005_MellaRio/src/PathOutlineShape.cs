/*
 * Draws a shape whose outline comes from a ShapeGeometry built from one fixed series and two fixed
 * value ranges, scaled into a rectangle sized by hex.arnm(). The rectangle's origin is OriginX and
 * OriginY when hex.armh is set, and otherwise the negated location of hex.arna(). Each built path
 * is stroked with antialiasing, then the base content is drawn and the saved smoothing mode is put
 * back.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathOutlineShape : ShapePainter2 {
    internal PathOutlineShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style) {
    }

    internal override void __n5feceb66ffc86f38d952786c() {
        Snapshot[] snapshots = new Snapshot[0];
        SegmentRecord[] segments = new SegmentRecord[0];
        var seriesData = new ChartSeriesData[1];
        var seriesArray = seriesData;
        int index = 0;
        CommentVisibility[] visibilities = new CommentVisibility[2];
        visibilities[0] = ((CommentVisibility)1);
        visibilities[1] = ((CommentVisibility)2);
        seriesArray[index] = new ChartSeriesData(visibilities, new long[]{-27273042329608L, -27273042329609L, 
        -27273042329610L, -27273042329611L}, 0L, 0L, ((FillMode4)0), true, true);
        ShapeGeometry geometry = new ShapeGeometry(snapshots, segments, null, null, seriesArray, new ValueRange(-27273042329608L, -27273042329609L), new ValueRange(-27273042329610L, -27273042329611L));
        geometry.State((RenderMode)0);
        float dx = 0f;
        float dy = 0f;
        if (hex.armh) {
            dx = OriginX;
            dy = OriginY;
        } else {
            RectangleF area = hex.arna();
            dx = -area.X;
            area = hex.arna();
            dy = -area.Y;
        }
        RectangleF rectangleF = hex.arnm();
        float width = rectangleF.Width;
        rectangleF = hex.arnm();
        RectangleF sector = new RectangleF(dx, dy, width, rectangleF.Height);
        // The current smoothing mode is saved so it can be restored after drawing. When BuildPaths
        // yields no paths, the method returns before that restore and before base.DrawContent.
        SmoothingMode smoothingMode = Graphics.__n8527a891e224136950ff32ca();
        Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(sector);
        LabelLayout3.CreatePathBrush(hex.arnn(), graphicsPath);
        Pen pen = LabelLayout3.CreatePen(hex.arno());
        GraphicsPath[] paths = geometry.BuildPaths(sector.X, sector.Y, sector.Width, sector.Height);
        int pathCount = paths.Length;
        if (pathCount == 0) {
            return;
        }
        // Each path is stroked with the pen from hex.arno() only while hex.arno().akxz() is false,
        // and the check is repeated for every path.
        for (int i = 0; i < pathCount; i++) {
            if (!hex.arno().akxz()) {
                Graphics.__n5feceb66ffc86f38d952786c(pen, paths[i]);
            }
        }
        base.DrawContent();
        Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
