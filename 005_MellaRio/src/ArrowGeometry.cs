/*
 * Draws an arrow preset from fixed outline tables and one adjust value. The static constructor
 * fills the vertex, segment, connection, guide and text-box tables once. Each draw call reads the
 * shape's position and size, chooses the adjust value and wraps the tables and that value in a
 * ShapeGeometry3. It sets Color.White through xzu when auts().xzw() is false, then hands
 * everything to a PresetShape5, which is rotated and then drawn onto Canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class ArrowGeometry : ShapeRenderer3 {
    internal const int UnsetValue = -2147483648;
    private static readonly Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly Point[] ConnectionSites;
    private static readonly ShapeGuide[] Guides;
    private static readonly TextRect[] TextBoxes;

    /// <summary>
    /// Replaced on every draw call, so the initial 1800 matters only before the first draw.
    /// </summary>
    private int[] adjustValues = new int[]{
        1800
    };

    internal ArrowGeometry(RenderContext2 context, float originLeft, float originTop, ShapeStyle style) : base(context, originLeft, originTop, style) {
    }

    internal override void __n5feceb66ffc86f38d952786c() {
        ShapeGeometry3 geometry;
        // Casting to int drops any fractional part, so bounds carries a whole-number position and
        // size.
        int left = (int)Shape.autk();
        int top = (int)Shape.autm();
        int width = (int)Shape.auth();
        int height = (int)Shape.autj();
        RectangleF bounds = new RectangleF(((float)left), ((float)top), ((float)width), ((float)height));
        Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        // Only the first entry is read and any others are ignored; with an empty list 1800 is put
        // back, so an adjust value left by an earlier call on this instance is not reused.
        if (Shape.ausx.agtn.Count > 0) {
            int adjustment = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
            adjustValues = new int[]{
                adjustment
            };
        } else {
            adjustValues = new int[]{
                1800
            };
        }

        // Vertex coordinates range up to 21600, which matches the two 21600 arguments;
        // int.MinValue is the same value as UnsetValue.
        geometry = new ShapeGeometry3(Vertices, SegmentInfo, Guides, adjustValues, TextBoxes, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);

        if (!Shape.auts().xzw()) {
            Shape.auts().xzu(Color.White);
        }

        PresetShape5 preset = new PresetShape5(ShapeKind3.Arrow, left, top, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), geometry);
        preset.Rotation(((float)Shape.autp()));
        preset.Draw(Canvas, Shape, bounds);
    }

    /// <summary>
    /// Runs once per type, so all instances share these arrays and only adjustValues differs
    /// between them.
    /// </summary>
    static ArrowGeometry() {
        // The last eight points repeat the first eight.
        Vertices = new Point[]{
            new Point(21600, 0),
            new Point(10800, 0),
            new Point(0, -2147483645),
            new Point(0, -2147483647),
            new Point(0, -2147483646),
            new Point(0, -2147483644),
            new Point(10800, 21600),
            new Point(21600, 21600),
            new Point(21600, 0),
            new Point(21600, 0),
            new Point(10800, 0),
            new Point(0, -2147483645),
            new Point(0, -2147483647),
            new Point(0, -2147483646),
            new Point(0, -2147483644),
            new Point(10800, 21600),
            new Point(21600, 21600)
        };
        SegmentInfo = new ushort[]{
            8193,
            1,
            8193,
            1,
            24576,
            32788,
            8193,
            1,
            8193,
            32768
        };
        ConnectionSites = new Point[]{
            new Point(21600, 0),
            new Point(0, 10800),
            new Point(21600, 21600)
        };
        Guides = new ShapeGuide[]{
            new ShapeGuide(8193, 327, 1, 2),
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(32768, 21600, 0, 327),
            new ShapeGuide(8192, 1024, 0, 0),
            new ShapeGuide(32768, 21600, 0, 1024)
        };
        TextBoxes = new TextRect[]{
            new TextRect(new Point(6350, -2147483645), new Point(21600, -2147483644))
        };
    }
}
