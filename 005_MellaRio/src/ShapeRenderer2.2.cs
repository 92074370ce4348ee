/*
 * Draws a shape whose outline comes from static path, segment, formula, text-rectangle and
 * connection tables laid out on a 21600 by 21600 grid. Each call reads integer bounds from
 * ShapeHost, prepares Canvas and collects eight adjust values from the host's parameter list. It
 * then wraps those values with the static tables in a ShapeGeometry and hands that to a
 * ShapeRenderer6, which draws it. The adjustValues field carries the adjust values between calls,
 * and the base method runs last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer2 : ShapeBase
{
    internal const int UnsetValue = -2147483648;

    private static readonly Point[] pathPoints;

    private static readonly ushort[] segmentInfo;

    private static readonly Point[] connectionPoints;

    private static readonly PathCommand2[] formulas;

    private static readonly PointPair[] textRectangles;

    /// <summary>
    /// These defaults match the locals in the draw method. The field is replaced only when the host
    /// supplies at least one parameter, so an empty list leaves whatever the previous call stored.
    /// </summary>
    private int[] adjustValues = new int[] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

    static ShapeRenderer2()
    {
        Point[] pointArray = new Point[] { new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600), new Point(0, 0), new Point(-2147483648, -2147483647), new Point(-2147483646, -2147483645), new Point(-2147483644, -2147483643), new Point(-2147483642, -2147483641), new Point(-2147483642, 0), new Point(-2147483642, 21600) };
        ShapeRenderer2.pathPoints = pointArray;
        ushort[] numArray = new ushort[] { 4, 24576, 32768, 3, 43520, 32768, 1, 43520, 32803 };
        ShapeRenderer2.segmentInfo = numArray;
        Point[] pointArray1 = new Point[] { new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800), new Point(-2147483648, -2147483647) };
        ShapeRenderer2.connectionPoints = pointArray1;
        // Each formula entry names one of the ids 327 to 334 that the draw method reads from the
        // parameter list, in the same order as adjustValues.
        PathCommand2[] commandArray = new PathCommand2[] { new PathCommand2(8192, 327, 0, 0), new PathCommand2(8192, 328, 0, 0), new PathCommand2(8192, 329, 0, 0), new PathCommand2(8192, 330, 0, 0), new PathCommand2(8192, 331, 0, 0), new PathCommand2(8192, 332, 0, 0), new PathCommand2(8192, 333, 0, 0), new PathCommand2(8192, 334, 0, 0) };
        ShapeRenderer2.formulas = commandArray;
        PointPair[] pairArray = new PointPair[] { new PointPair(0, 0, 21600, 21600) };
        ShapeRenderer2.textRectangles = pairArray;
    }

    internal ShapeRenderer2(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        IEnumerator enumerator = null;
        // The casts to int truncate fractional host values toward zero before the geometry sees
        // them, and bounds holds those truncated values as floats.
        int left = (int)ShapeHost.ausp();
        int top = (int)ShapeHost.ausr();
        int width = (int)ShapeHost.ausm();
        int height = (int)ShapeHost.auso();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        ArrayList parameters = ShapeHost.ausc.agss;
        int adjust1 = 23400;
        int adjust2 = 24400;
        int adjust3 = 25200;
        int adjust4 = 21600;
        int adjust5 = 25200;
        int adjust6 = 4050;
        int adjust7 = 23400;
        int adjust8 = 4050;
        // Ids 327 to 334 fill the eight adjust slots and other ids are ignored. When an id
        // repeats, the last one in the list wins. Convert.ToInt32 throws if a value cannot be
        // turned into an int.
        if (parameters.Count > 0)
        {
            enumerator = parameters.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ShapeParameter parameter = (ShapeParameter)enumerator.Current;
                    if (parameter.xzf() == 327)
                    {
                        adjust1 = Convert.ToInt32(parameter.xze());
                    }
                    if (parameter.xzf() == 328)
                    {
                        adjust2 = Convert.ToInt32(parameter.xze());
                    }
                    if (parameter.xzf() == 329)
                    {
                        adjust3 = Convert.ToInt32(parameter.xze());
                    }
                    if (parameter.xzf() == 330)
                    {
                        adjust4 = Convert.ToInt32(parameter.xze());
                    }
                    if (parameter.xzf() == 331)
                    {
                        adjust5 = Convert.ToInt32(parameter.xze());
                    }
                    if (parameter.xzf() == 332)
                    {
                        adjust6 = Convert.ToInt32(parameter.xze());
                    }
                    if (parameter.xzf() == 333)
                    {
                        adjust7 = Convert.ToInt32(parameter.xze());
                    }
                    if (parameter.xzf() == 334)
                    {
                        adjust8 = Convert.ToInt32(parameter.xze());
                    }
                }
            }
            finally
            {
                // This mirrors foreach disposal: the enumerator is disposed only if it implements
                // IDisposable.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            ShapeRenderer2 renderer2 = this;
            // Every slot is written, so ids missing from the list fall back to the default locals
            // rather than keeping earlier stored values.
            int[] numArray = new int[] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
            renderer2.adjustValues = numArray;
        }
        ShapeGeometry geometry = new ShapeGeometry(ShapeRenderer2.pathPoints, ShapeRenderer2.segmentInfo, ShapeRenderer2.formulas, this.adjustValues, ShapeRenderer2.textRectangles, 21600, 21600, -2147483648, -2147483648, ShapeRenderer2.connectionPoints);
        // When ausw().xzb() is true, White is passed to xyz before ausw().xza() is read as a
        // constructor argument below.
        if (ShapeHost.ausw().xzb())
        {
            ShapeHost.ausw().xyz(Color.White);
        }
        // The renderer gets the integer bounds, two values from ausx(), the ausw() value and the
        // geometry. amyq is then called first with aust() and afterwards with Canvas, ShapeHost
        // and bounds.
        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind3.qp, left, top, width, height, ShapeHost.ausx().ayei(), ShapeHost.ausx().ayem(), ShapeHost.ausw().xza(), geometry);
        renderer.amyq((float)ShapeHost.aust());
        renderer.amyq(Canvas, ShapeHost, bounds);
        base.__n6b86b273ff34fce19d6b804e();
    }
}
