/*
 * Draws a shape through ShapeRenderer2 using fixed static vertex, segment, formula, text-rectangle
 * and connection tables plus four adjust values. The drawing method reads position and size from
 * GameApi and sets anti-aliased smoothing on the graphics context. It replaces the adjust values
 * from guide entries when any exist, builds the geometry, hands it to the renderer and then calls
 * the base method.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer : AdjustableShapeBase
{
    internal const int MinIntValue = -2147483648;

    private static readonly Point[] Vertices = new Point[]
    {
        new Point(0, 0),
        new Point(21600, 0),
        new Point(21600, 21600),
        new Point(0, 21600),
        new Point(0, 0),
        new Point(int.MinValue, -2147483647),
        new Point(-2147483646, -2147483645),
        new Point(-2147483646, 0),
        new Point(-2147483646, 21600)
    };

    private static readonly ushort[] SegmentInfo = new ushort[]
    {
        4,
        24576,
        32768,
        1,
        43520,
        32768,
        1,
        43520,
        32803
    };

    private static readonly Point[] ConnectionPoints = new Point[]
    {
        new Point(10800, 0),
        new Point(0, 10800),
        new Point(10800, 21600),
        new Point(21600, 10800),
        new Point(int.MinValue, -2147483647)
    };

    private static readonly PathSegment[] Formulas = new PathSegment[]
    {
        new PathSegment(8192, 327, 0, 0),
        new PathSegment(8192, 328, 0, 0),
        new PathSegment(8192, 329, 0, 0),
        new PathSegment(8192, 330, 0, 0),
        new PathSegment(8192, 331, 0, 0),
        new PathSegment(8192, 332, 0, 0),
        new PathSegment(8192, 333, 0, 0),
        new PathSegment(8192, 334, 0, 0)
    };

    /// <summary>
    /// Defaults for the four adjust values; this instance field persists between calls, and the
    /// drawing method replaces the whole array whenever the guide list is non-empty.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        -8280,
        24300,
        -1800,
        4050
    };

    private static readonly TextRectangle[] TextRectangles = new TextRectangle[]
    {
        new TextRectangle(0, 0, 21600, 21600)
    };

    internal ShapeRenderer(RenderContext3 context, float offsetX, float offsetY, ShapeStyle3 style)
        : base(context, offsetX, offsetY, style)
    {
    }

    override internal void __n5feceb66ffc86f38d952786c()
    {
        // Position and size are truncated to int, so 10.7 becomes 10, before forming the
        // rectangle.
        int left = (int)GameApi.asvk();
        int top = (int)GameApi.asvm();
        int width = (int)GameApi.asvh();
        int height = (int)GameApi.asvj();
        RectangleF rect = new RectangleF(left, top, width, height);
        GraphicsContext.__n8527a891e224136950ff32ca();
        GraphicsContext.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        ArrayList list = GameApi.asux.afec;
        int adjust1 = -8280;
        int adjust2 = 24300;
        int adjust3 = -1800;
        int adjust4 = 4050;
        // Only guide entries keyed 327 to 330 are read, one per adjust value; other keys are
        // skipped, and a later entry with the same key overwrites an earlier one. A non-empty list
        // with no matching keys still resets all four values to the defaults above, while an empty
        // list keeps the previous array.
        if (list.Count >= 1)
        {
            IEnumerator enumerator = list.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    GuideEntry current = (GuideEntry)enumerator.Current;
                    if (current.wqz() == 327)
                    {
                        adjust1 = Convert.ToInt32(current.wqy());
                    }
                    else if (current.wqz() == 328)
                    {
                        adjust2 = Convert.ToInt32(current.wqy());
                    }
                    else if (current.wqz() == 329)
                    {
                        adjust3 = Convert.ToInt32(current.wqy());
                    }
                    else if (current.wqz() == 330)
                    {
                        adjust4 = Convert.ToInt32(current.wqy());
                    }
                }
            }
            finally
            {
                // Disposes the enumerator when it implements IDisposable, matching what foreach
                // does.
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
            this.adjustValues = new int[]
            {
                adjust1,
                adjust2,
                adjust3,
                adjust4
            };
        }
        // The static tables are shared by every instance; only adjustValues varies from call to
        // call.
        ShapeGeometry3 fillStyle = new ShapeGeometry3(ShapeRenderer.Vertices, ShapeRenderer.SegmentInfo, ShapeRenderer.Formulas, this.adjustValues, ShapeRenderer.TextRectangles, 21600, 21600, int.MinValue, int.MinValue, ShapeRenderer.ConnectionPoints);
        // When wqv returns true, wqt sets the colour to white before wqu is read for the renderer
        // below.
        if (GameApi.asvr().wqv())
        {
            GameApi.asvr().wqt(Color.White);
        }
        ShapeRenderer2 renderer = new ShapeRenderer2(ShapeKind2.AccentBorderCallout1, left, top, width, height, GameApi.asvs().awfz(), GameApi.asvs().awgd(), GameApi.asvr().wqu(), fillStyle);
        // The single-value algk call comes before the call that receives the graphics context and
        // rectangle, and the base method runs last.
        renderer.algk((float)GameApi.asvo());
        renderer.algk(GraphicsContext, GameApi, rect);
        base.__n6b86b273ff34fce19d6b804e();
    }
}
