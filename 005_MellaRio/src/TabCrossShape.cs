/*
 * Builds the outline of a cross-like figure as one 18-vertex polygon: a triangular head at the top
 * centre and another at the bottom centre, a vertical column joining them, and a horizontal bar
 * across the full width. GetPath first settles four size values. Each one comes either from a
 * built-in constant or from a ShapeParameter in Parent.Controller.arrayList_0, chosen by how many
 * parameters there are and which codes their method_2 returns. It then derives the remaining
 * offsets from those four values and the rectangle. Finally it places the vertices round from the
 * top apex down the right side and adds them to a new GraphicsPath for the caller.
 */
using System;
using System.Drawing.Drawing2D;

internal class TabCrossShape : ShapeBase2
{
    /// <summary>
    /// Forwards every argument to ShapeBase2 unchanged. The class has no fields, so each GetPath
    /// call recomputes the geometry from the current parameters.
    /// </summary>
    internal TabCrossShape(IGraphicsCanvas canvas, float x, float y, DiagramElement parent)
        : base(canvas, x, y, parent)
    {
    }

    /// <summary>
    /// Returns a fresh path for the given rectangle, with rectangle.X and rectangle.Y as the origin
    /// of every vertex, so the figure follows the rectangle. Parent.Controller.arrayList_0 is read
    /// on every call, so changed parameters show on the next call.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath GetPath(System.Drawing.RectangleF rectangle)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // All sizes start at zero. The switch below sets widthOfArrowhead, widthOfarrow,
        // widthOfshaft and heightOfshaft, and the other four values are derived from them after
        // it.
        float widthOfArrowhead = 0;
        float heightOfArrowhead = 0;
        float heightOfHandle = 0;
        float widthOfarrow = 0;
        float widthOfshaft = 0;
        float heightOfshaft = 0;
        float cX = 0;
        float cY = 0;
        // Vertex 0 is the top apex, 1 to 8 run down the right side, 9 is the bottom apex, and 10
        // to 17 climb back up the left side.
        System.Drawing.PointF[] array = new System.Drawing.PointF[18];
        // The parameter count picks the branch. Within it, the method_2 codes of the parameters,
        // read in list order, decide which sizes come from parameters and which keep their
        // constants. widthOfArrowhead and widthOfshaft scale with rectangle.Height, while
        // widthOfarrow and heightOfshaft scale with rectangle.Width.
        switch (Parent.Controller.arrayList_0.Count)
        {
            // No parameters, or more than four: all four sizes use built-in constants times the
            // matching rectangle side. Three of them are divided by float_2, while
            // widthOfArrowhead uses a ready-made fraction.
            default:
                widthOfArrowhead = rectangle.Height * (float)0.25462964;
                widthOfarrow = rectangle.Width * 5200 / float_2;
                widthOfshaft = rectangle.Height * 2630 / float_2;
                heightOfshaft = rectangle.Width * 8193 / float_2;
                break;
            case 1:
                // With one parameter, code 327 replaces widthOfArrowhead, 328 replaces
                // widthOfarrow and 329 replaces widthOfshaft. The value is method_0's result
                // converted with Convert.ToSingle and divided by float_2, the same divisor the
                // constants use.
                if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327)
                {
                    widthOfArrowhead = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    widthOfarrow = rectangle.Width * 5200 / float_2;
                    widthOfshaft = rectangle.Height * 2630 / float_2;
                    heightOfshaft = rectangle.Width * 8193 / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328)
                {
                    widthOfArrowhead = rectangle.Height * (float)0.25462964;
                    widthOfarrow = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
                    widthOfshaft = rectangle.Height * 2630 / float_2;
                    heightOfshaft = rectangle.Width * 8193 / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 329)
                {
                    widthOfArrowhead = rectangle.Height * (float)0.25462964;
                    widthOfarrow = rectangle.Width * 5200 / float_2;
                    widthOfshaft = rectangle.Height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
                    heightOfshaft = rectangle.Width * 8193 / float_2;
                }
                else
                {
                    // Reached by every code other than 327, 328 and 329, not just one code, and
                    // that parameter then replaces heightOfshaft.
                    widthOfArrowhead = rectangle.Height * (float)0.25462964;
                    widthOfarrow = rectangle.Width * 5200 / float_2;
                    widthOfshaft = rectangle.Height * 2630 / float_2;
                    heightOfshaft = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
                }
                break;
            case 2:
                // Two parameters must carry codes in ascending order from 327 to 330, and each
                // value goes to the size its code names. For example, codes 328 then 330 replace
                // widthOfarrow and heightOfshaft, and the other two sizes keep their constants.
                if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328)
                {
                    widthOfArrowhead = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    widthOfarrow = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
                    widthOfshaft = rectangle.Height * 2630 / float_2;
                    heightOfshaft = rectangle.Width * 8193 / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329)
                {
                    widthOfArrowhead = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    widthOfarrow = rectangle.Width * 5200 / float_2;
                    widthOfshaft = rectangle.Height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
                    heightOfshaft = rectangle.Width * 8193 / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 330)
                {
                    widthOfArrowhead = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    widthOfarrow = rectangle.Width * 5200 / float_2;
                    widthOfshaft = rectangle.Height * 2630 / float_2;
                    heightOfshaft = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329)
                {
                    widthOfArrowhead = rectangle.Height * (float)0.25462964;
                    widthOfarrow = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
                    widthOfshaft = rectangle.Height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
                    heightOfshaft = rectangle.Width * 8193 / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 330)
                {
                    widthOfArrowhead = rectangle.Height * (float)0.25462964;
                    widthOfarrow = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
                    widthOfshaft = rectangle.Height * 2630 / float_2;
                    heightOfshaft = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 329 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 330)
                {
                    widthOfArrowhead = rectangle.Height * (float)0.25462964;
                    widthOfarrow = rectangle.Width * 5200 / float_2;
                    widthOfshaft = rectangle.Height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
                    heightOfshaft = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
                }
                break;
            // Three parameters follow the same ascending-code rule, and each accepted triple
            // leaves exactly one size at its constant. For example, 327-328-329 leaves
            // heightOfshaft and 328-329-330 leaves widthOfArrowhead.
            case 3:
                if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 329)
                {
                    widthOfArrowhead = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    widthOfarrow = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
                    widthOfshaft = rectangle.Height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
                    heightOfshaft = rectangle.Width * 8193 / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 330)
                {
                    widthOfArrowhead = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    widthOfarrow = rectangle.Width * 5200 / float_2;
                    widthOfshaft = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0())) / float_2;
                    heightOfshaft = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 330)
                {
                    widthOfArrowhead = rectangle.Height * (float)0.25462964;
                    widthOfarrow = rectangle.Width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0())) / float_2;
                    widthOfshaft = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0())) / float_2;
                    heightOfshaft = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328 &&
                    ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 330)
                {
                    widthOfArrowhead = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    widthOfarrow = rectangle.Width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0())) / float_2;
                    widthOfshaft = rectangle.Height * 2630 / float_2;
                    heightOfshaft = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
                }
                break;
            // Four parameters are assigned by position alone, the first to widthOfArrowhead
            // through the fourth to heightOfshaft, with no method_2 check.
            case 4:
                widthOfArrowhead = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                widthOfarrow = rectangle.Width * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0())) / float_2;
                widthOfshaft = rectangle.Height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0())) / float_2;
                heightOfshaft = rectangle.Width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[3]).method_0()) / float_2;
                break;
        }
        // cX is the column width: the rectangle width less a heightOfshaft margin on each side.
        // Half of it is added to or taken from the centre, so the column edges land at X +
        // heightOfshaft and X + Width - heightOfshaft.
        cX = rectangle.Width - heightOfshaft * 2;
        // cY is the distance from the head's left base corner to the centre. At vertices 11 and 12
        // it cancels widthOfarrow, so their x reduces to X + heightOfshaft, matching vertices 15
        // and 16.
        cY = rectangle.Width / 2 - widthOfarrow;
        // The heads' depth reuses widthOfshaft, so the top head's base lies widthOfshaft below the
        // top edge and the bottom head's base lies widthOfshaft above the bottom edge.
        heightOfArrowhead = widthOfshaft;
        // The bar spans from Y + widthOfArrowhead to Y + Height - widthOfArrowhead. Example: Width
        // 100, Height 100, heightOfshaft 30, widthOfarrow 20, widthOfshaft 25 and widthOfArrowhead
        // 40 give cX 40 and cY 30. That makes a column from x 30 to 70, a bar from y 40 to 60, and
        // head bases at y 25 and 75.
        heightOfHandle = rectangle.Height - widthOfArrowhead * 2;
        // Top apex at the horizontal centre.
        array[0] = new System.Drawing.PointF(rectangle.X + rectangle.Width / 2, rectangle.Y);
        // Right end of the top head's base, widthOfarrow in from the right edge; in the example
        // (80, 25).
        array[1] = new System.Drawing.PointF(rectangle.X + rectangle.Width - widthOfarrow, rectangle.Y + heightOfArrowhead);
        // Vertices 2 and 3 step in to the column's right edge and run down it to the top of the
        // bar.
        array[2] = new System.Drawing.PointF(rectangle.X + rectangle.Width / 2 + cX / 2, rectangle.Y + heightOfArrowhead);
        array[3] = new System.Drawing.PointF(rectangle.X + rectangle.Width / 2 + cX / 2, rectangle.Y + widthOfArrowhead);
        // Vertices 4 and 5 are the bar's right end, flush with the rectangle's right edge.
        array[4] = new System.Drawing.PointF(rectangle.X + rectangle.Width, rectangle.Y + widthOfArrowhead);
        array[5] = new System.Drawing.PointF(rectangle.X + rectangle.Width, rectangle.Y + widthOfArrowhead + heightOfHandle);
        array[6] = new System.Drawing.PointF(rectangle.X + rectangle.Width / 2 + cX / 2, rectangle.Y + widthOfArrowhead + heightOfHandle);
        // The long y expression reduces to Y + Height - widthOfshaft, the bottom head's base, so
        // vertices 6 to 8 mirror 1 to 3 below the bar.
        array[7] = new System.Drawing.PointF(rectangle.X + rectangle.Width / 2 + cX / 2, rectangle.Y + widthOfArrowhead + heightOfHandle + widthOfArrowhead - heightOfArrowhead);
        array[8] = new System.Drawing.PointF(rectangle.X + rectangle.Width - widthOfarrow, rectangle.Y + widthOfArrowhead + heightOfHandle + widthOfArrowhead - heightOfArrowhead);
        // Bottom apex; vertices 10 to 17 then repeat the right side's steps in mirror order up the
        // left side.
        array[9] = new System.Drawing.PointF(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height);
        array[10] = new System.Drawing.PointF(rectangle.X + widthOfarrow, rectangle.Y + widthOfArrowhead + heightOfHandle + widthOfArrowhead - heightOfArrowhead);
        array[11] = new System.Drawing.PointF(rectangle.X + widthOfarrow + cY - cX / 2, rectangle.Y + widthOfArrowhead + heightOfHandle + widthOfArrowhead - heightOfArrowhead);
        array[12] = new System.Drawing.PointF(rectangle.X + widthOfarrow + cY - cX / 2, rectangle.Y + widthOfArrowhead + heightOfHandle);
        array[13] = new System.Drawing.PointF(rectangle.X, rectangle.Y + widthOfArrowhead + heightOfHandle);
        // Vertices 13 and 14 are the bar's left end at rectangle.X.
        array[14] = new System.Drawing.PointF(rectangle.X, rectangle.Y + widthOfArrowhead);
        array[15] = new System.Drawing.PointF(rectangle.X + heightOfshaft, rectangle.Y + widthOfArrowhead);
        array[16] = new System.Drawing.PointF(rectangle.X + heightOfshaft, rectangle.Y + heightOfArrowhead);
        array[17] = new System.Drawing.PointF(rectangle.X + widthOfarrow, rectangle.Y + heightOfArrowhead);
        // AddPolygon closes the outline from vertex 17 back to vertex 0, so no closing segment is
        // added by hand.
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
