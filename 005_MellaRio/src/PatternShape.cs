/*
 * Strokes a shape produced by a WorkbookModel, which is built from up to three adjustable values
 * plus fixed formula tokens, arc definitions and one path. The values come from element.arlw.mls
 * or from defaults. BuildPaths turns the model, together with a rectangle sized from armr() at a
 * chosen origin, into GraphicsPath objects. Each path is drawn with the pen from armt() under
 * anti-aliasing. LayoutContent then runs, and the earlier smoothing mode is restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PatternShape : ShapeElement
{
    internal PatternShape(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        long num = 0L;
        long num2 = 0L;
        long num3 = 0L;
        // In a non-empty list, each missing value takes its own default. A one-entry list
        // therefore keeps mls[0] and uses -670584 and 75000 for the rest. A null arlw or an empty
        // list uses all three defaults.
        if (element.arlw != null && element.arlw.mls.Count > 0)
        {
            num = Convert.ToInt64(element.arlw.mls[0]);
            num2 = element.arlw.mls.Count > 1 ? Convert.ToInt64(element.arlw.mls[1]) : -670584L;
            num3 = element.arlw.mls.Count > 2 ? Convert.ToInt64(element.arlw.mls[2]) : 75000L;
        }
        else
        {
            num = -25532L;
            num2 = -670584L;
            num3 = 75000L;
        }
        // The three values become the model's NamedValue entries in order. The tokens, arcs and
        // the single MoveTo-plus-five-LineTo path use fixed long operands that this method never
        // alters. Within this method, only those values and the rectangle passed to BuildPaths
        // change from call to call.
        WorkbookModel model = new WorkbookModel(new NamedValue[3]
        {
            new NamedValue(element.arma.Workbook.SR1C1(), num),
            new NamedValue(element.arma.Workbook.SR1C1(), num2),
            new NamedValue(element.arma.Workbook.SR1C1(), num3)
        }, new FormulaToken3[6]
        {
            new FormulaToken3(element.arma.Workbook.SR1C1(), PathCommandKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new FormulaToken3(element.arma.Workbook.SR1C1(), PathCommandKind.MultiplyDivide, -27273042329602L, 27273042316903L, 100000L, false),
            new FormulaToken3(element.arma.Workbook.SR1C1(), PathCommandKind.AddDivide, -27273042329612L, -27273042329613L, 2L, false),
            new FormulaToken3(element.arma.Workbook.SR1C1(), PathCommandKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new FormulaToken3(element.arma.Workbook.SR1C1(), PathCommandKind.AddDivide, -27273042329609L, -27273042329615L, 2L, false),
            new FormulaToken3(element.arma.Workbook.SR1C1(), PathCommandKind.AddDivide, -27273042329611L, -27273042329615L, 2L, false)
        }, null, new ArcDefinition[3]
        {
            new ArcDefinition(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, 9223372036854775807L, 9223372036854775807L, -27273042329612L, -27273042329616L),
            new ArcDefinition(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L),
            new ArcDefinition(false, 27273042316903L, -2147483647L, 2147483647L, long.MaxValue, 9223372036854775807L, 9223372036854775807L, -27273042329613L, -27273042329617L)
        }, new ShapePath[1]
        {
            new ShapePath(new SegmentKind2[6]
            {
                SegmentKind2.MoveTo,
                SegmentKind2.LineTo,
                SegmentKind2.LineTo,
                SegmentKind2.LineTo,
                SegmentKind2.LineTo,
                SegmentKind2.LineTo
            }, new long[12]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329612L,
                -27273042329609L,
                -27273042329612L,
                -27273042329615L,
                -27273042329613L,
                -27273042329615L,
                -27273042329613L,
                -27273042329611L,
                -27273042329610L,
                -27273042329611L
            }, 0L, 0L, FillMode2.None, true, true)
        }, new FieldPair(-27273042329608L, -27273042329609L), new FieldPair(-27273042329610L, -27273042329611L));
        model.Kind(RenderMode2.Default);
        float left = 0f;
        float top = 0f;
        // When arlm or arlo is true, the paths are placed at originX and originY; otherwise they
        // are placed at the negated X and Y of armf(). Width and height always come from armr().
        if (element.arlm)
        {
            left = originX;
            top = originY;
        }
        else if (element.arlo)
        {
            left = originX;
            top = originY;
        }
        else
        {
            left = -element.armf().X;
            top = -element.armf().Y;
        }
        RectangleF rectangleF = element.armr();
        float width = rectangleF.Width;
        RectangleF rectangleF2 = element.armr();
        float height = rectangleF2.Height;
        RectangleF rectangleF3 = new RectangleF(left, top, width, height);
        SmoothingMode smoothingMode = graphics.__n8527a891e224136950ff32ca();
        graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddRectangle(rectangleF3);
        ShapeGeometry2.CreatePathBrush(element.arms(), graphicsPath);
        System.Drawing.Pen pen = ShapeGeometry2.CreatePen(element.armt());
        // BuildPaths gets the rectangle's position and size. If it returns no paths, the method
        // ends here and LayoutContent is not called.
        GraphicsPath[] paths = model.BuildPaths(rectangleF3.X, rectangleF3.Y, rectangleF3.Width, rectangleF3.Height);
        if (paths.Length == 0)
        {
            return;
        }
        for (int i = 0; i < paths.Length; i++)
        {
            // Paths are only stroked here, never filled, and none are drawn while armt().akxe() is
            // true; this test is repeated for every path.
            if (!element.armt().akxe())
            {
                graphics.__n5feceb66ffc86f38d952786c(pen, paths[i]);
            }
        }
        base.LayoutContent();
        graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
