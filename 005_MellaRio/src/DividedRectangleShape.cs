/*
 * Fills a rectangle with the layout's fill style and then strokes the paths a configured spr102
 * object builds for the same bounds. The origin comes from the hem/hen fields or from the negated
 * corner of Layout2.aqhg(), and the size from Layout2.aqhs(). Drawing runs with anti-aliasing, and
 * the saved smoothing mode is set again after the base call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DividedRectangleShape : ShapeBase
{
    internal DividedRectangleShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        spr102 obj = new spr102(new spr2519[0], new spr4729[2]
        {
            new spr4729(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 0, -27273042329601L, 1L, 4L, true),
            new spr4729(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 0, -27273042329601L, 3L, 4L, true)
        }, new spr3465[2]
        {
            new spr3465(-27273042329608L, -27273042329609L, -27273042329612L),
            new spr3465(-27273042329610L, -27273042329611L, -27273042329613L)
        }, null, new spr6039[1]
        {
            new spr6039(new spr6285[2] { (spr6285)1, (spr6285)2 }, new long[4] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329611L }, 0L, 0L, (spr5949)1, true, true)
        }, null, null);
        obj.baae(0);
        float num = 0f;
        float num2 = 0f;
        // When Layout2.aqgn is set, hem and hen are used as they are; otherwise the origin is the
        // negated position of Layout2.aqhg(), so a rectangle at (10, 5) gives an origin of (-10,
        // -5).
        if (Layout2.aqgn)
        {
            num = hem;
            num2 = hen;
        }
        else
        {
            RectangleF rectangleF = Layout2.aqhg();
            num = 0f - rectangleF.X;
            RectangleF rectangleF2 = Layout2.aqhg();
            num2 = 0f - rectangleF2.Y;
        }
        // Only the width and height of Layout2.aqhs() are used; its position is replaced by the
        // origin chosen above.
        RectangleF rectangleF3 = Layout2.aqhs();
        float width = rectangleF3.Width;
        RectangleF rectangleF4 = Layout2.aqhs();
        RectangleF rectangleF5 = new RectangleF(num, num2, width, rectangleF4.Height);
        // The current mode is saved before switching to anti-aliasing.
        SmoothingMode smoothingMode = Drawing2.__n4ec9599fc203d176a301536c();
        Drawing2.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(rectangleF5);
        ShapeRenderer2.omr(Layout2.FillStyle(), graphicsPath);
        Pen pen = ShapeRenderer2.omr(Layout2.StrokeStyle());
        // The same bounds that were filled are passed on, so the stroked paths line up with the
        // fill.
        GraphicsPath[] array = obj.baae(rectangleF5.X, rectangleF5.Y, rectangleF5.Width, rectangleF5.Height);
        int num3 = array.Length;
        if (num3 == 0)
        {
            return;
        }
        for (int j = 0; j < num3; j++)
        {
            // StrokeStyle().ajwd() is checked for each path; when it returns true, no path is
            // stroked, but the fill above has already been drawn.
            if (!Layout2.StrokeStyle().ajwd())
            {
                Drawing2.__n5feceb66ffc86f38d952786c(pen, array[j]);
            }
        }
        base.__n6b86b273ff34fce19d6b804e();
        Drawing2.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
