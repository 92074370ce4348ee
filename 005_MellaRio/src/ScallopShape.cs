/*
 * Builds a closed wavy outline whose top and bottom edges are each two cubic Bezier humps.
 * GetRtfGraphicsPath takes the host's position and size and hands them to GetGraphicsPath. That
 * method reads a wave depth and a horizontal shift from the host's adjust values and derives the
 * span and offset of each edge. It traces the edges in an order that depends on the shift's sign
 * and on whether the shape is mirrored.
 */
using System;

#region usings

using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

/// <summary>
/// 这个类表示一个自定义的图形形状。
/// </summary>
internal class ScallopShape : ShapeBase2
{
    /// <summary>
    /// 波浪图形形状类的构造函数
    /// </summary>
    /// <param name="shape">自定义形状</param>
    /// <param name="scaleX">定义了自动图形路径的比例宽度</param>
    /// <param name="scaleY">定义了自动图形路径的比例高度</param>
    /// <param name="adjust">定义渲染自定义图形形状的调整值</param>
    internal ScallopShape(RenderContext shape, float scaleX, float scaleY, ShapeStyle2 adjust)
        :
            base(shape, scaleX, scaleY, adjust)
    {
    }

    /// <summary>
    /// 获取此形状的波浪图形
    /// </summary>
    /// <param name="rectangle">可用矩形。</param>
    /// <returns>图形路径</returns>
    internal override GraphicsPath GetRtfGraphicsPath(RectangleF rectangle)
    {
        // Geometry comes from the host's own left, top, width and height.
        float x = this.ShapeHost.GetLeft();
        float y = this.ShapeHost.GetTop();
        float width = this.ShapeHost.GetWidth();
        float height = this.ShapeHost.GetHeight();

        return this.GetGraphicsPath(x, y, width, height);
    }

    /// <summary>
    /// 获取波浪图形的路径。
    /// </summary>
    /// <param name="x">矩形区域左上角顶点的x坐标位置</param>
    /// <param name="y">矩形区域左上角顶点的y坐标位置</param>
    /// <param name="width">矩形区域的宽</param>
    /// <param name="height">矩形区域的高</param>
    /// <returns>图形路径</returns>
    public GraphicsPath GetGraphicsPath(float x, float y, float width, float height)
    {
        GraphicsPath path = new GraphicsPath();
        float MinusPAdj = 0;
        float dx = 0;
        // The number of adjust values decides how depth (MinusPAdj) and shift (dx) are read.
        // Values are scaled by height/21600 or width/21600. For example, height 216 gives the
        // default depth 2880·216/21600 = 28.8.
        int count = this.ShapeHost.Adjustments.AdjustValues.Count;

        switch (count)
        {
            case 1:
                AdjustValue2 first = (AdjustValue2)this.ShapeHost.Adjustments.AdjustValues[0];
                // A single value other than id 327 is read as the shift with the default depth. Id
                // 327 is read as the depth, leaving dx at 0.
                if (first.GetId() != 327)
                {
                    MinusPAdj = 2880F * height / 21600F;
                    // The shift is centred on 10800: with width 400, a value of 16200 gives dx =
                    // 5400·400/21600 = 100, and a value below 10800 gives a negative dx.
                    dx = (Convert.ToSingle(first.GetFormula()) - 10800F) * width / 21600F;
                }
                else
                {
                    MinusPAdj = Convert.ToSingle(first.GetFormula()) * height / 21600F;
                }
                break;
            // The first value is the depth and the second is the shift.
            case 2:
                MinusPAdj = Convert.ToSingle(((AdjustValue2)this.ShapeHost.Adjustments.AdjustValues[0]).GetFormula()) * height / 21600F;
                dx = (Convert.ToSingle(((AdjustValue2)this.ShapeHost.Adjustments.AdjustValues[1]).GetFormula()) - 10800F) * width / 21600F;
                break;
            // With no values or more than two, the default depth is used and dx stays 0.
            default:
                MinusPAdj = 2880F * height / 21600F;
                break;
        }

        // Each edge spans wave = width − 2|dx|. One edge starts at x and the other at ox = x +
        // 2|dx|, so the edges are offset by 2|dx|. For width 400 and dx 100: wave 200, with one
        // edge over [x, x+200] and the other over [x+200, x+400].
        float ox = x + 2F * Math.Abs(dx);
        float wave = width - 2F * Math.Abs(dx);
        // Mirrored only when exactly one flip is set; flipping both ways leaves the wave order
        // unchanged.
        bool flipped = this.ShapeHost.IsFlipHorizontal() != this.ShapeHost.IsFlipVertical();

        if (!flipped)
        {
            // A non-negative shift puts the top edge on the left span and the bottom edge on the
            // right span; a negative shift swaps them.
            if (dx >= 0)
            {
                // Each hum spans wave/2 around the baseline y + MinusPAdj. Its control points sit
                // at −2 and +4 times the depth, giving one dip and one rise per half.
                path.AddBezier(x, y + MinusPAdj, x + wave / 4, y - 2 * MinusPAdj,
                    x + wave / 4, y + 4 * MinusPAdj, x + wave / 2, y + MinusPAdj);

                path.AddBezier(x + wave / 2, y + MinusPAdj, x + wave / 2 + wave / 4, y - 2 * MinusPAdj,
                    x + wave / 2 + wave / 4, y + 4 * MinusPAdj, x + wave, y + MinusPAdj);

                // GraphicsPath joins this curve's start to the previous end with a straight line,
                // forming the right-hand side of the outline.
                path.AddBezier(x + width, y + height - MinusPAdj, ox + 3 * wave / 4, y + height + 2 * MinusPAdj,
                    ox + 3 * wave / 4, y + height - 4 * MinusPAdj, ox + wave / 2, y + height - MinusPAdj);

                path.AddBezier(ox + wave / 2, y + height - MinusPAdj, ox + wave / 4, y + height + 2 * MinusPAdj,
                    ox + wave / 4, y + height - 4 * MinusPAdj, ox, y + height - MinusPAdj);
            }
            else
            {
                path.AddBezier(ox, y + MinusPAdj, ox + wave / 4, y - 2 * MinusPAdj,
                    ox + wave / 4, y + 4 * MinusPAdj, ox + wave / 2, y + MinusPAdj);

                path.AddBezier(ox + wave / 2, y + MinusPAdj, ox + wave / 2 + wave / 4, y - 2 * MinusPAdj,
                    ox + wave / 2 + wave / 4, y + 4 * MinusPAdj, x + width, y + MinusPAdj);

                path.AddBezier(x + wave, y + height - MinusPAdj, x + 3 * wave / 4, y + height + 2 * MinusPAdj,
                    x + 3 * wave / 4, y + height - 4 * MinusPAdj, x + wave / 2, y + height - MinusPAdj);

                path.AddBezier(x + wave / 2, y + height - MinusPAdj, x + wave / 4, y + height + 2 * MinusPAdj,
                    x + wave / 4, y + height - 4 * MinusPAdj, x, y + height - MinusPAdj);
            }
        }
        else
        {
            // Mirrored case: the top is traced right to left and the bottom left to right, with
            // the shifted spans swapped.
            if (dx >= 0)
            {
                path.AddBezier(x + width, y + MinusPAdj, ox + 3 * wave / 4, y - 2 * MinusPAdj,
                    ox + 3 * wave / 4, y + 4 * MinusPAdj, ox + wave / 2, y + MinusPAdj);

                path.AddBezier(ox + wave / 2, y + MinusPAdj, ox + wave / 4, y - 2 * MinusPAdj,
                    ox + wave / 4, y + 4 * MinusPAdj, ox, y + MinusPAdj);

                path.AddBezier(x, y + height - MinusPAdj, x + wave / 4, y + height + 2 * MinusPAdj,
                    x + wave / 4, y + height - 4 * MinusPAdj, x + wave / 2, y + height - MinusPAdj);

                path.AddBezier(x + wave / 2, y + height - MinusPAdj, x + 3 * wave / 4, y + height + 2 * MinusPAdj,
                    x + 3 * wave / 4, y + height - 4 * MinusPAdj, x + wave, y + height - MinusPAdj);
            }
            else
            {
                path.AddBezier(x + wave, y + MinusPAdj, x + 3 * wave / 4, y - 2 * MinusPAdj,
                    x + 3 * wave / 4, y + 4 * MinusPAdj, x + wave / 2, y + MinusPAdj);

                path.AddBezier(x + wave / 2, y + MinusPAdj, x + wave / 4, y - 2 * MinusPAdj,
                    x + wave / 4, y + 4 * MinusPAdj, x, y + MinusPAdj);

                path.AddBezier(ox, y + height - MinusPAdj, ox + wave / 4, y + height + 2 * MinusPAdj,
                    ox + wave / 4, y + height - 4 * MinusPAdj, ox + wave / 2, y + height - MinusPAdj);

                path.AddBezier(ox + wave / 2, y + height - MinusPAdj, ox + 3 * wave / 4, y + height + 2 * MinusPAdj,
                    ox + 3 * wave / 4, y + height - 4 * MinusPAdj, x + width, y + height - MinusPAdj);
            }
        }

        // Adds the straight closing side from the bottom edge's end back to the top edge's start.
        path.CloseFigure();
        return path;
    }
}
