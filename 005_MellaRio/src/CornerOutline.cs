/// <summary>
/// Draws a shape from five separate paths, which the code calls main, roll, curl, end and tail. The
/// draw method asks BuildPartPath for parts 0 to 4 and creates a brush for each. It fills all five
/// unless atkx().xdh() is true, strokes all five with one pen unless atkq().awvf() is true, and
/// then calls the base LayoutAndDraw. BuildPartPath scales every measure by one size value and
/// picks the orientation from ShapeHost.atjt.
/// </summary>
internal class CornerOutline : ShapeBase2 {
    internal CornerOutline(RenderContext context, float left, float top, ShapeStyle2 style) : base(context, left, top, style) {
    }
    /// <summary>
    /// Left, top, width and height come from the host, and BuildPartPath reads width and height
    /// from the host again when it computes size.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c() {
        float left = ShapeHost.atks();
        var top = ShapeHost.atku();
        var width = ShapeHost.atkp();
        var height = ShapeHost.atkr();
        var pen = PaintFactory.hdl(ShapeHost.atkq());
        var mainPath = BuildPartPath(left, top, width, height, 0);
        var mainBrush = PaintFactory.hdl(ShapeHost.atkx(), mainPath);
        var rollPath = BuildPartPath(left, top, width, height, 1);
        var rollBrush = PaintFactory.hdl(ShapeHost.atkx(), rollPath);
        var curlPath = BuildPartPath(left, top, width, height, 2);
        // Only the curl and tail brushes are built with the extra arguments 0.8f and 0f, which the
        // other three lack.
        var curlBrush = PaintFactory.hdl(ShapeHost.atkx(), curlPath, 0.8f, 0f);
        var endPath = BuildPartPath(left, top, width, height, 3);
        var endBrush = PaintFactory.hdl(ShapeHost.atkx(), endPath);
        var tailPath = BuildPartPath(left, top, width, height, 4);
        var tailBrush = PaintFactory.hdl(ShapeHost.atkx(), tailPath, 0.8f, 0f);
        // Fills run in the order main, roll, end, curl, tail, so a later part is painted over any
        // earlier part it overlaps.
        if (!ShapeHost.atkx().xdh()) {
            Canvas2.__n5feceb66ffc86f38d952786c(mainBrush, mainPath);
            Canvas2.__n5feceb66ffc86f38d952786c(rollBrush, rollPath);
            Canvas2.__n5feceb66ffc86f38d952786c(endBrush, endPath);
            Canvas2.__n5feceb66ffc86f38d952786c(curlBrush, curlPath);
            Canvas2.__n5feceb66ffc86f38d952786c(tailBrush, tailPath);
        }
        // Strokes follow all fills, so none of these fills covers an outline, and one pen draws
        // all five paths.
        if (!ShapeHost.atkq().awvf()) {
            Canvas2.__n5feceb66ffc86f38d952786c(pen, mainPath);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, rollPath);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, curlPath);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, endPath);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, tailPath);
        }
        // The base LayoutAndDraw runs last, so whatever it draws sits over the shape.
        base.LayoutAndDraw();
    }
    /// <summary>
    /// Returns one part's outline for the orientation in ShapeHost.atjt; any part value other than
    /// 0 to 3 takes the final branch. An atjt outside 1 to 4 matches no case and yields an empty
    /// path. Within one figure, GDI+ joins each added arc or line to the previous end point, so
    /// StartFigure marks where two pieces must stay apart.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath BuildPartPath(float x, float y, float width, float height, int part) {
        var path = new System.Drawing.Drawing2D.GraphicsPath();
        var adjust = 0f;
        // size is adj * min(width, height) / 21600. For a 200 by 100 host, the default 2761 gives
        // about 12.78 and adj 5400 gives 25.
        if (ShapeHost.atkf.afrr.Count > 0)
            adjust = System.Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) * (ShapeHost.atkp() > ShapeHost.atkr() ? ShapeHost.atkr() : ShapeHost.atkp()) / 21600f;
        else
            adjust = 2761f * (ShapeHost.atkp() > ShapeHost.atkr() ? ShapeHost.atkr() : ShapeHost.atkp()) / 21600f;
        var size = adjust;
        var corner = ShapeHost.atjt;
        switch (corner) {
        // Case 1 puts the band along the top, from y to y+size, and the small pieces at the
        // bottom-left.
        case 1:
            if (part == 0) {
                // Start 0 with sweep -180 runs from the circle's right point over the top to its
                // left point at (x+size, y+size/2), where the vertical line continues down.
                path.AddArc(x + size, y, size, size, 0f, -180f);
                path.AddLine(x + size, y + size / 2f, x + size, y + height - size / 2f);
                path.AddArc(x, y + height - size, size, size, 0f, 90f);
                // A new figure keeps the bottom edge from joining the bottom-left arc. It runs
                // right along the bottom and up the right side to y+size, and the automatic join
                // to the small arc then draws the band's lower edge back to the left.
                path.StartFigure();
                path.AddLine(x + size / 2f, y + height, x + width - 1.5f * size, y + height);
                path.AddArc(x + width - 2f * size, y + height - size, size, size, 90f, -90f);
                path.AddLine(x + width - size, y + height - size / 2f, x + width - size, y + size);
                path.AddArc(x + 1.25f * size, y + size / 2f, size / 2f, size / 2f, 90f, 180f);
                path.AddLine(x + 1.5f * size, y + size / 2f, x + 2f * size, y + size / 2f);
            } else if (part == 1) {
                // The band starts with a right-half arc at its left end and runs from x+1.5*size
                // to x+width-size/2 with a rounded cap. With size 12.78 and width 200, that is
                // about 19.2 to 193.6.
                path.AddArc(x + size, y, size, size, -90f, 180f);
                path.StartFigure();
                path.AddLine(x + 1.5f * size, y + size, x + width - size / 2f, y + size);
                path.AddArc(x + width - size, y, size, size, 90f, -180f);
                path.AddLine(x + width - size / 2f, y, x + 1.5f * size, y);
            } else if (part == 2) {
                // A quarter arc and a half arc of half the diameter are closed into one piece by
                // CloseFigure.
                path.AddArc(x + size, y, size, size, 0f, 90f);
                path.AddArc(x + 1.25f * size, y + size / 2f, size / 2f, size / 2f, 90f, 180f);
                path.CloseFigure();
            } else if (part == 3) {
                // Part 3 is the right half of a small circle plus three sides of a size/2 square
                // beside it; the fourth side stays open.
                path.AddArc(x + 0.25f * size, y + height - size, size / 2f, size / 2f, -90f, 180f);
                path.StartFigure();
                path.AddLine(x + size / 2f, y + height - size / 2f, x + size, y + height - size / 2f);
                path.AddLine(x + size, y + height - size / 2f, x + size, y + height - size);
                path.AddLine(x + size, y + height - size, x + size / 2f, y + height - size);
            } else {
                path.AddArc(x + 0.25f * size, y + height - size, size / 2f, size / 2f, 90f, -180f);
                path.StartFigure();
                path.AddArc(x, y + height - size, size, size, -90f, -270f);
                path.AddLine(x + size, y + height - size / 2f, x + size / 2f, y + height - size / 2f);
            }
            break;
        // Case 2 mirrors case 1 top to bottom, so the band spans y+height-size to y+height and the
        // small pieces sit at the top-left.
        case 2:
            if (part == 0) {
                path.AddArc(x + size, y + height - size, size, size, 0f, 180f);
                path.AddLine(x + size, y + height - size / 2f, x + size, y + size / 2f);
                path.AddArc(x, y, size, size, 0f, -90f);
                path.StartFigure();
                path.AddLine(x + size / 2f, y, x + width - 1.5f * size, y);
                path.AddArc(x + width - 2f * size, y, size, size, 270f, 90f);
                path.AddLine(x + width - size, y + size / 2f, x + width - size, y + height - size);
                path.AddArc(x + 1.25f * size, y + height - size, size / 2f, size / 2f, 270f, -180f);
                path.AddLine(x + 1.5f * size, y + height - size / 2f, x + 2f * size, y + height - size / 2f);
            } else if (part == 1) {
                path.AddArc(x + size, y + height - size, size, size, 270f, 180f);
                path.StartFigure();
                path.AddLine(x + 1.5f * size, y + height, x + width - size / 2f, y + height);
                path.AddArc(x + width - size, y + height - size, size, size, 90f, -180f);
                path.AddLine(x + width - size / 2f, y + height - size, x + 1.5f * size, y + height - size);
            } else if (part == 2) {
                path.AddArc(x + size, y + height - size, size, size, 0f, -90f);
                path.AddArc(x + 1.25f * size, y + height - size, size / 2f, size / 2f, 270f, -180f);
                path.CloseFigure();
            } else if (part == 3) {
                path.AddArc(x + 0.25f * size, y + size / 2f, size / 2f, size / 2f, 270f, 180f);
                path.StartFigure();
                path.AddLine(x + size / 2f, y + size, x + size, y + size);
                path.AddLine(x + size, y + size, x + size, y + size / 2f);
                path.AddLine(x + size, y + size / 2f, x + size / 2f, y + size / 2f);
            } else {
                path.AddArc(x + 0.25f * size, y + size / 2f, size / 2f, size / 2f, 270f, 180f);
                path.StartFigure();
                path.AddArc(x, y, size, size, 90f, 270f);
                path.AddLine(x + size, y + size / 2f, x + size / 2f, y + size / 2f);
            }
            break;
        // Case 4 mirrors case 1 left to right. The band stays on top, but the curl moves to
        // x+width-2*size and the small pieces sit at the bottom-right.
        case 4:
            if (part == 0) {
                path.AddArc(x + width - 2f * size, y, size, size, 180f, 180f);
                path.AddLine(x + width - size, y + size / 2f, x + width - size, y + height - size / 2f);
                path.AddArc(x + width - size, y + height - size, size, size, 180f, -90f);
                path.StartFigure();
                path.AddLine(x + width - size / 2f, y + height, x + 1.5f * size, y + height);
                path.AddArc(x + size, y + height - size, size, size, 90f, 90f);
                path.AddLine(x + size, y + height - size / 2f, x + size, y + size);
                path.AddArc(x + width - 1.75f * size, y + size / 2f, size / 2f, size / 2f, 90f, -180f);
                path.AddLine(x + width - 1.5f * size, y + size / 2f, x + width - 2f * size, y + size / 2f);
            } else if (part == 1) {
                // Here the band is traced leftward from its right end around the cap at x, and the
                // curl's half arc is a separate figure.
                path.AddLine(x + width - 1.5f * size, y, x + size / 2f, y);
                path.AddArc(x, y, size, size, 270f, -180f);
                path.AddLine(x + size / 2f, y + size, x + width - 1.5f * size, y + size);
                path.StartFigure();
                path.AddArc(x + width - 2f * size, y, size, size, 90f, 180f);
            } else if (part == 2) {
                path.AddArc(x + width - 2f * size, y, size, size, 180f, -90f);
                path.AddArc(x + width - 1.75f * size, y + size / 2f, size / 2f, size / 2f, 90f, -180f);
                path.CloseFigure();
            } else if (part == 3) {
                path.AddArc(x + width - 0.75f * size, y + height - size, size / 2f, size / 2f, 90f, 180f);
                path.StartFigure();
                path.AddLine(x + width - size / 2f, y + height - size, x + width - size, y + height - size);
                path.AddLine(x + width - size, y + height - size / 2f, x + width - size / 2f, y + height - size / 2f);
            } else {
                path.AddArc(x + width - 0.75f * size, y + height - size, size / 2f, size / 2f, 90f, 180f);
                path.AddArc(x + width - size, y + height - size, size, size, 270f, 270f);
                path.StartFigure();
                path.AddLine(x + width - size, y + height - size / 2f, x + width - size / 2f, y + height - size / 2f);
            }
            break;
        // Case 3 combines both mirrors, with the band along the bottom, the curl at the right end
        // and the small pieces at the top-right.
        case 3:
            if (part == 0) {
                path.AddArc(x + width - 2f * size, y + height - size, size, size, 180f, -180f);
                path.AddLine(x + width - size, y + height - size / 2f, x + width - size, y + size / 2f);
                path.AddArc(x + width - size, y, size, size, 180f, 90f);
                path.StartFigure();
                path.AddLine(x + width - size / 2f, y, x + 1.5f * size, y);
                path.AddArc(x + size, y, size, size, 270f, -90f);
                path.AddLine(x + size, y + size / 2f, x + size, y + height - size);
                path.AddLine(x + size, y + height - size, x + width - 1.5f * size, y + height - size);
                path.AddArc(x + width - 1.75f * size, y + height - size, size / 2f, size / 2f, 270f, 180f);
                path.AddLine(x + width - 1.5f * size, y + height - size / 2f, x + width - 2f * size, y + height - size / 2f);
            } else if (part == 1) {
                path.AddLine(x + width - 1.5f * size, y + height - size, x + size / 2f, y + height - size);
                path.AddArc(x, y + height - size, size, size, 270f, -180f);
                path.AddLine(x + size / 2f, y + height, x + width - 1.5f * size, y + height);
                path.StartFigure();
                path.AddArc(x + width - 2f * size, y + height - size, size, size, 90f, 180f);
            } else if (part == 2) {
                path.AddArc(x + width - 2f * size, y + height - size, size, size, 270f, -90f);
                path.AddArc(x + width - 1.75f * size, y + height - size, size / 2f, size / 2f, 90f, -180f);
                path.CloseFigure();
            } else if (part == 3) {
                path.AddArc(x + width - 0.75f * size, y + size / 2f, size / 2f, size / 2f, 270f, -180f);
                path.StartFigure();
                path.AddLine(x + width - size / 2f, y + size, x + width - size, y + size);
                path.AddLine(x + width - size, y + size, x + width - size, y + size / 2f);
                path.AddLine(x + width - size, y + size / 2f, x + width - size / 2f, y + size / 2f);
            } else {
                path.AddArc(x + width - 0.75f * size, y + size / 2f, size / 2f, size / 2f, 270f, -180f);
                path.AddArc(x + width - size, y, size, size, 90f, -270f);
                path.AddLine(x + width - size, y + size / 2f, x + width - size / 2f, y + size / 2f);
                path.StartFigure();
            }
            break;
        }
        return path;
    }
}
