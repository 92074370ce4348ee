/*
 * Paints a crossed circle. It draws an ellipse filling the host's bounds from (_startX, _startY),
 * fills it when the host has a fill, and outlines it with an X of two diameters when the host has
 * a line. It then calls the base RenderContent. The canvas is switched to anti-aliasing for the
 * whole sequence and restored afterwards.
 */
using System;

#region usings

using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

/// <summary>
/// 这个类表示一个自定义的图形形状。
/// </summary>
internal class CrossedCirclePainter : ShapeBase2
{
    /// <summary>
    /// 自定义图形形状的构造函数
    /// </summary>
    /// <param name="shape">自定义形状</param>
    /// <param name="scaleX">定义自动图形路径的比例宽度</param>
    /// <param name="scaleY">定义自动图形路径的比例高度</param>
    /// <param name="adjust">定义渲染自定义图形形状的调整值</param>
    internal CrossedCirclePainter(RenderContext shape, float scaleX, float scaleY, ShapeStyle2 adjust)
        : base(shape, scaleX, scaleY, adjust)
    {
    }

    /// <summary>
    /// 初始化图形路径
    /// </summary>
    internal override void InitializePath()
    {
        // Saved so the caller's smoothing mode can be put back at the end, after the anti-aliased
        // drawing and base rendering.
        SmoothingMode smode = this.Canvas2.GetSmoothingMode();

        this.Canvas2.SetSmoothingMode(SmoothingMode.AntiAlias);
        float x = this._startX, y = this._startY, w, h;
        w = this.ShapeHost.GetBounds().Width;
        h = this.ShapeHost.GetBounds().Height;
        RectangleF rec = new RectangleF(x, y, w, h);
        Pen pen;

        pen = PaintFactory.GetPen(this.ShapeHost.GetLine());
        GraphicsPath gp = new GraphicsPath();
        gp.AddEllipse(rec);

        // The brush is built against the ellipse path, so a fill that depends on the path's shape
        // fits this ellipse.
        Brush brush = PaintFactory.GetBrush(this.ShapeHost.GetFill(), gp);
        if (!this.ShapeHost.GetFill().IsNoFill())
        {
            this.Canvas2.DrawEllipse(brush, rec);
        }

        if (!this.ShapeHost.GetLine().IsNoLine())
        {
            this.Canvas2.DrawEllipse(pen, x, y, w, h);

            // Each endpoint lies on the ellipse at angle t: (cx + w/2·cos t, cy − h/2·sin t). Y is
            // subtracted because screen y grows downward. For x=y=0 and w=h=100, 45° gives (85.36,
            // 14.64) and 225° gives (14.64, 85.36), a diagonal through the centre.
            this.Canvas2.DrawLine(pen, x + (w / 2) + (float)((w / 2) * Math.Cos(AngleMath.Degree2Radian(45))),
                (y + h / 2) - (float)((h / 2) * Math.Sin(AngleMath.Degree2Radian(45))),
                x + (w / 2) + (float)((w / 2) * Math.Cos(AngleMath.Degree2Radian(225))),
                (y + h / 2) - (float)((h / 2) * Math.Sin(AngleMath.Degree2Radian(225))));

            this.Canvas2.DrawLine(pen, x + (w / 2) + (float)((w / 2) * Math.Cos(AngleMath.Degree2Radian(135))),
                (y + h / 2) - (float)((h / 2) * Math.Sin(AngleMath.Degree2Radian(135))),
                x + (w / 2) + (float)((w / 2) * Math.Cos(AngleMath.Degree2Radian(315))),
                (y + h / 2) - (float)((h / 2) * Math.Sin(AngleMath.Degree2Radian(315))));
        }

        // Runs before the smoothing mode is restored, so the base content is also drawn
        // anti-aliased.
        base.RenderContent();
        this.Canvas2.SetSmoothingMode(smode);
    }
}
