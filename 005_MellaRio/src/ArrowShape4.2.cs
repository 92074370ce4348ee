/*
 * Draws an arc shape from static geometry tables inside the host shape's rectangle. The draw
 * override reads the host's position and size, turns on anti-aliasing and derives two adjust
 * values from the host's parameter list. It then builds a ShapeGeometry from the shared tables
 * plus those values and gives it to ShapeRenderer6 to draw. The static constructor fills the
 * tables once, and all instances share them, while adjustValues is rebuilt on every draw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape4 : ShapeBase {
    /// <summary>
    /// Holds the same value as int.MinValue, which the tables below write directly.
    /// </summary>
    internal const int MinimumValue = -2147483648;

    private static readonly Point[] Vertices;

    private static readonly ushort[] Segments;

    private static readonly Point[] Handles;

    private static readonly PathCommand2[] Formulas;

    /// <summary>
    /// Holds the two adjust values passed to ShapeGeometry. Every draw replaces them, so the
    /// constructor default lasts only until the first draw.
    /// </summary>
    private int[] adjustValues;

    #region Constructor

    internal ArrowShape4(RenderContext context, float width, float height, 
        ShapeStyle style)
        : base(context, width, height, style)
    {
        this.adjustValues = new int[2]
        {
            17694720,
            0
        };
    }

    #endregion

    internal override void __n5feceb66ffc86f38d952786c()
    {
        int num;
        int num2;
        int num3;
        int num4;
        RectangleF aRect;
        int num5;
        int num6;
        ArrayList parameters;
        int count;
        ShapeGeometry geometry;
        ShapeRenderer6 renderer;
        num = (int)ShapeHost.ausp();
        num2 = (int)ShapeHost.ausr();
        num3 = (int)ShapeHost.ausm();
        num4 = (int)ShapeHost.auso();
        aRect = new RectangleF(num, num2, num3, num4);
        Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        num5 = 0;
        num6 = 0;
        // Parameters are matched by their xzf id. Id 327 supplies the first adjust value, 328
        // supplies the second, and 329 only serves as a recognised companion.
        parameters = ShapeHost.ausc.agss;
        count = parameters.Count;
        switch (count)
        {
            // With one parameter, id 327 sets the first value and zeroes the second. Id 328 keeps
            // the default first value and sets the second. Any other id leaves both values at 0.
            case 1:
                if (((ShapeParameter)parameters[0]).xzf() == 327)
                {
                    // Convert.ToInt32 turns a null value into 0 and throws on a value it cannot
                    // convert, so a bad parameter stops the draw.
                    num5 = Convert.ToInt32(((ShapeParameter)parameters[0]).xze());
                    num6 = 0;
                }
                else if (((ShapeParameter)parameters[0]).xzf() == 328)
                {
                    num5 = 17694720;
                    num6 = Convert.ToInt32(((ShapeParameter)parameters[0]).xze());
                }
                break;
            // With two parameters, only the ordered pairs 327+328, 327+329 and 328+329 are
            // recognised. For example, 327 then 329 takes the first value from parameter 0 and
            // zeroes the second. Any other pair leaves both values at 0.
            case 2:
                if (((ShapeParameter)parameters[0]).xzf() == 327)
                {
                    if (((ShapeParameter)parameters[1]).xzf() == 328)
                    {
                        num5 = Convert.ToInt32(((ShapeParameter)parameters[0]).xze());
                        num6 = Convert.ToInt32(((ShapeParameter)parameters[1]).xze());
                    }
                    else if (((ShapeParameter)parameters[1]).xzf() == 329)
                    {
                        num5 = Convert.ToInt32(((ShapeParameter)parameters[0]).xze());
                        num6 = 0;
                    }
                }
                else if (((ShapeParameter)parameters[0]).xzf() == 328
                    && ((ShapeParameter)parameters[1]).xzf() == 329)
                {
                    num5 = 17694720;
                    num6 = Convert.ToInt32(((ShapeParameter)parameters[0]).xze());
                }
                break;
            // No parameters, or more than two, fall back to the same pair the constructor sets.
            default:
                num5 = 17694720;
                num6 = 0;
                break;
        }
        this.adjustValues = new int[2]
        {
            num5,
            num6
        };
        // The geometry is rebuilt on each draw from the shared static tables and the current
        // adjust values. Vertex and handle coordinates reach 21600, matching the two 21600
        // arguments.
        geometry = new ShapeGeometry(Vertices, Segments, Formulas, adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, Handles);
        renderer = new ShapeRenderer6(ShapeKind3.Arc, num, num2, num3, num4, ShapeHost.ausx().ayei(), ShapeHost.ausx().ayem(), ShapeHost.ausw().xza(), geometry);
        renderer.amyq((float)ShapeHost.aust());
        renderer.amyq(Canvas, ShapeHost, aRect);
    }

    static ArrowShape4()
    {
        #region Path points

        // Entries 6 to 9 repeat entries 0 to 3. Entries 2, 3 and 4 reappear, in order, as the
        // three Handles.
        Vertices = new Point[]
        {
            new Point(0, 0),
            new Point(21600, 21600),
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(10800, 10800),
            new Point(int.MinValue, -2147483647),
            new Point(0, 0),
            new Point(21600, 21600),
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645)
        };

        Segments = new ushort[]
        {
            42244,
            2,
            24576,
            32788,
            42244,
            32768
        };

        Handles = new Point[]
        {
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(10800, 10800)
        };

        // The first four formulas carry 1028 to 1031. The last four carry 327 and 328, the same
        // ids the draw method reads adjust values from.
        Formulas = new PathCommand2[]
        {
            new PathCommand2(16384, 10800, 1028, 0),
            new PathCommand2(16384, 10800, 1029, 0),
            new PathCommand2(16384, 10800, 1030, 0),
            new PathCommand2(16384, 10800, 1031, 0),
            new PathCommand2(16394, 10800, 327, 0),
            new PathCommand2(16393, 10800, 327, 0),
            new PathCommand2(16394, 10800, 328, 0),
            new PathCommand2(16393, 10800, 328, 0)
        };

        #endregion
    }
}
