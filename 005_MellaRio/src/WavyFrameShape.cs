/// <summary>
/// Builds a closed path with a wavy top and bottom edge. The override ignores its rectangle
/// argument and uses position and size from gee. The overload takes left, top, width and height,
/// then derives a wave height y from aksh[0] and a horizontal shift x from aksh[1], both in
/// hundred-thousandths of the height and width. The sign of x picks one of two Bezier layouts.
/// </summary>
internal class WavyFrameShape : ShapeBase2 {
    internal WavyFrameShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3) {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF A_0)
    {
        return __n5feceb66ffc86f38d952786c(gee.aswe(), gee.aswf(), gee.aswb(), gee.aswc());
    }

    /// <summary>
    /// Without adjust values, y = 6520 * height / 100000; for a height of 100 that is 6.52, and x
    /// is 0.
    /// </summary>
    public System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(float A_0, float A_1, float A_2, float A_3) {
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

        float y = 0;
        float x = 0;

        if (gee.asvn != null && gee.asvn.aksh.Count > 0)
        {
            y = System.Convert.ToSingle(gee.asvn.aksh[0]) * A_3 / 100000f;
            x = gee.asvn.aksh.Count > 1 ? System.Convert.ToSingle(gee.asvn.aksh[1]) * A_2 / 100000f : 0;
        }
        else
        {
            y = 6520 * A_3 / 100000f;
            x = 0 * A_2 / 100000f;
        }

        // Example: a width of 200 with aksh[1] = 5000 gives x = 10 and width = 180. The top edge
        // then runs from left + 20 to left + 200, and the bottom edge from left + 180 back to
        // left.
        float width = A_2 - 2 * System.Math.Abs(x);

        if (x >= 0)
        {
           // Each half-wave's control points sit at y offsets of -2y and +4y from the edge line,
           // so the curve swings above and then below it.
           gp.AddBezier(A_0 + 2 * System.Math.Abs(x), A_1 + y,
             A_0 + 2 * System.Math.Abs(x) + width / 4, A_1 - 2 * y,
             A_0 + 2 * System.Math.Abs(x) + 1 * width / 4, A_1 + 4 * y,
             A_0 + 2 * System.Math.Abs(x) + 1 * width / 2, A_1 + y);
           gp.AddBezier(A_0 + 2 * System.Math.Abs(x) + 1 * width / 2, A_1 + y,
            A_0 + 2 * System.Math.Abs(x) + 1 * width / 2 + width / 4, A_1 - 2 * y,
            A_0 + 2 * System.Math.Abs(x) + 1 * width / 2 + 1 * width / 4, A_1 + 4 * y,
            A_0 + A_2, A_1 + y);

            gp.AddBezier(A_0 + width, A_1 + A_3 - y,
                A_0 + 3 * width / 4, A_1 + A_3 + 2 * y,
                A_0 + 3 * width / 4, A_1 + A_3 - 4 * y,
                A_0 + width / 2, A_1 + A_3 - y);
            gp.AddBezier(A_0 + width / 2, A_1 + A_3 - y,
            A_0 + 1 * width / 4, A_1 + A_3 + 2 * y,
            A_0 + 1 * width / 4, A_1 + A_3 - 4 * y,
            A_0, A_1 + A_3 - y);
            // CloseFigure adds straight sides joining the end of the bottom edge to the start of
            // the top edge.
            gp.CloseFigure();
        }
        else
        {
            // With a negative x, the top control points swap their quarter positions and the
            // bottom edge runs left to right.
            gp.AddBezier(A_0 + 2 * System.Math.Abs(x), A_1 + y,
             A_0 + 2 * System.Math.Abs(x) + 3 * width / 4, A_1 - 2 * y,
             A_0 + 2 * System.Math.Abs(x) + 3 * width / 4, A_1 + 4 * y,
             A_0 + 2 * System.Math.Abs(x) + 1 * width / 2, A_1 + y);
            gp.AddBezier(A_0 + 2 * System.Math.Abs(x) + 1 * width / 2, A_1 + y,
              A_0 + 2 * System.Math.Abs(x) + 1 * width / 4, A_1 - 2 * y,
              A_0 + 2 * System.Math.Abs(x) + 1 * width / 4, A_1 + 4 * y,
              A_0 + 2 * System.Math.Abs(x), A_1 + y);

            gp.AddBezier(A_0, A_1 + A_3 - y,
                A_0 + 1 * width / 4, A_1 + A_3+ 2 * y,
                A_0 + 1 * width / 4, A_1 + A_3 - 4 * y,
                A_0 + 1 * width / 2, A_1 + A_3 - y);
            gp.AddBezier(A_0 + 1 * width / 2, A_1 + A_3 - y,
            A_0 + 3 * width / 4, A_1 + A_3 + 2 * y,
            A_0 + 3 * width / 4, A_1 + A_3 - 4 * y,
            A_0 + width, A_1 + A_3 - y);
            gp.CloseFigure();
        }
        return gp;
    }
}
