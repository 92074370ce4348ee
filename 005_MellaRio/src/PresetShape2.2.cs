/// <summary>
/// Draws an AccentBorderCallout1 preset through ShapeRenderer6 from a fixed geometry on a
/// 21600-unit grid. The static constructor fills the shared vertex, segment, formula,
/// connection-site and text-box tables once. Each draw reads up to four adjustment values from
/// ShapeHost's parameter list, stores them in Adjustments, and passes them with those tables to
/// ShapeGeometry before rendering.
/// </summary>
internal class PresetShape2 : ShapeBase {
    internal const int UnboundedLimit = -2147483648;
    private static readonly System.Drawing.Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly System.Drawing.Point[] ConnectionSites;
    private static readonly PathCommand2[] Formulas;
    private static readonly PointPair[] TextBoxRects;
    /// <summary>
    /// The defaults match the local fallbacks in the draw method. The array is replaced only when
    /// the host has parameters, and the replacement stays on this instance.
    /// </summary>
    private int[] Adjustments = new int[] {-8280, 24300, -1800, 4050};

    internal PresetShape2(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style) {
    }

    internal override void __n5feceb66ffc86f38d952786c() {
        int left = (int)ShapeHost.ausp();
        int top = (int)ShapeHost.ausr();
        int width = (int)ShapeHost.ausm();
        int height = (int)ShapeHost.auso();
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
        Canvas.__n8527a891e224136950ff32ca();
        // Anti-aliasing is requested on the canvas before any drawing.
        Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Collections.ArrayList parameters = ShapeHost.ausc.agss;
        int adjust1 = -8280;
        int adjust2 = 24300;
        int adjust3 = -1800;
        int adjust4 = 4050;
        // Parameters are matched by xzf() ids 327–330 to the four adjustments, and other ids are
        // ignored. A repeated id keeps its last value and an unseen id keeps its default, so a
        // list holding only 328 = 20000 yields {-8280, 20000, -1800, 4050}.
        if (ShapeHost.ausc.agss.Count > 0) {
            System.Collections.IEnumerator enumerator = default;
            try {
                enumerator = parameters.GetEnumerator();
                while (enumerator.MoveNext()) {
                    ShapeParameter parameter = (ShapeParameter)enumerator.Current;
                    switch (parameter.xzf()) {
                    case 327: {
                        adjust1 = System.Convert.ToInt32(parameter.xze());
                        break;
                    }
                    case 328: {
                        adjust2 = System.Convert.ToInt32(parameter.xze());
                        break;
                    }
                    case 329: {
                        adjust3 = System.Convert.ToInt32(parameter.xze());
                        break;
                    }
                    case 330: {
                        adjust4 = System.Convert.ToInt32(parameter.xze());
                        break;
                    }
                    }
                }
            } finally {
                // The enumerator is disposed only if it implements IDisposable, as foreach would
                // do.
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
            this.Adjustments = new int[4] {adjust1, adjust2, adjust3, adjust4};
        }
        // The two 21600 arguments match the span of the vertex and text-box tables.
        ShapeGeometry geometry = new ShapeGeometry(Vertices, SegmentInfo, Formulas, Adjustments, TextBoxRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
        // When ausw().xzb() is false, xyz is called with Color.White before ausw().xza() is passed
        // to the renderer.
        if (!ShapeHost.ausw().xzb()) {
            ShapeHost.ausw().xyz(System.Drawing.Color.White);
        }
        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind3.AccentBorderCallout1, left, top, width, height, ShapeHost.ausx().ayei(), ShapeHost.ausx().ayem(), ShapeHost.ausw().xza(), geometry);
        // aust() reaches the renderer before the draw call that takes Canvas, ShapeHost and
        // bounds.
        renderer.amyq((float)ShapeHost.aust());
        renderer.amyq(Canvas, ShapeHost, bounds);
        base.__n6b86b273ff34fce19d6b804e();
    }

    static PresetShape2() {
        // The first five vertices trace the 21600 square, starting and ending at the origin.
        Vertices = new System.Drawing.Point[] {new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 0), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(0, 21600), new System.Drawing.Point(0, 0), new System.Drawing.Point(int.MinValue, -2147483647), new System.Drawing.Point(-2147483646, -2147483645), new System.Drawing.Point(-2147483646, 0), new System.Drawing.Point(-2147483646, 21600)};
        SegmentInfo = new ushort[] {4, 24576, 32768, 1, 43520, 32768, 1, 43520, 32803};
        // The first four connection sites are the midpoints of the square's sides.
        ConnectionSites = new System.Drawing.Point[] {new System.Drawing.Point(10800, 0), new System.Drawing.Point(0, 10800), new System.Drawing.Point(10800, 21600), new System.Drawing.Point(21600, 10800), new System.Drawing.Point(int.MinValue, -2147483647)};
        // The eight formula entries share 8192 and carry ids 327–334. The first four ids are the
        // ones read from the host parameters.
        Formulas = new PathCommand2[] {new PathCommand2(8192, 327, 0, 0), new PathCommand2(8192, 328, 0, 0), new PathCommand2(8192, 329, 0, 0), new PathCommand2(8192, 330, 0, 0), new PathCommand2(8192, 331, 0, 0), new PathCommand2(8192, 332, 0, 0), new PathCommand2(8192, 333, 0, 0), new PathCommand2(8192, 334, 0, 0)};
        TextBoxRects = new PointPair[] {new PointPair(0, 0, 21600, 21600)};
    }
}
