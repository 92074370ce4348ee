/*
 * Builds the outline of a horizontal double-headed arrow inside a box of the given size. It reads
 * optional adjustment values from ShapeConfig.aqfg.meg and the variant from ShapeConfig.aqet.
 * Shaft thickness and head length are worked out first. Two zero-shaft cases return simpler paths
 * early; otherwise ten vertices are placed and joined into one closed polygon. Every point is
 * offset by hcu and hcv rather than by bounds.X and bounds.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape : ShapeBase
{
    internal ArrowShape(ShapeContext context, float x, float y, DrawingElement element) : base(context, x, y, element)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float aspectRatio = 1f;
        int shapeKind;
        float shaftHeight = 1f;
        float headOffset = 1f;
        PointF[] pointFArray = new PointF[10];
        GraphicsPath graphicsPath = new GraphicsPath();
        // With no adjustment values, the shaft is half the height and the head value defaults to
        // 50000 of 100000. headOffset is measured from the left edge to the base of the right
        // head.
        if (ShapeConfig.aqfg == null)
        {
            shaftHeight = bounds.Height * 0.5f;
            float width = Math.Max(1f, bounds.Width / bounds.Height);
            headOffset = bounds.Width * (1f - 50000f / (100000f * width));
        }
        else if (ShapeConfig.aqfg.meg.Count <= 0)
        {
            shaftHeight = bounds.Height * 0.5f;
            float width1 = Math.Max(1f, bounds.Width / bounds.Height);
            headOffset = bounds.Width * (1f - 50000f / (100000f * width1));
        }
        else
        {
            // meg[0] is a share of the height in 100000ths, so 25000 gives a shaft a quarter as
            // tall as the box.
            shaftHeight = bounds.Height * Convert.ToSingle(ShapeConfig.aqfg.meg[0]) / 100000f;
            if (bounds.Width <= bounds.Height)
            {
                aspectRatio = 1f;
            }
            else
            {
                aspectRatio = bounds.Width / bounds.Height;
            }
            // Dividing by the aspect ratio makes each head's length, bounds.Width minus
            // headOffset, equal to the shorter side times meg[1]/100000. For a 200 by 100 box with
            // the default 50000, the aspect is 2, headOffset is 150 and each head is 50 wide.
            headOffset = bounds.Width * (1f - (ShapeConfig.aqfg.meg.Count > 1 ? Convert.ToSingle(ShapeConfig.aqfg.meg[1]) : 50000f) / (100000f * aspectRatio));
        }
        // With no shaft and a head length of exactly zero, three open lines are returned and no
        // figure is closed: a horizontal midline and the right edge split at mid-height.
        if (shaftHeight <= 0f && headOffset == bounds.Width)
        {
            pointFArray[0] = new PointF(this.hcu, bounds.Height / 2f + this.hcv);
            pointFArray[1] = new PointF(bounds.Width + this.hcu, this.hcv);
            pointFArray[2] = new PointF(bounds.Width + this.hcu, bounds.Height / 2f + this.hcv);
            pointFArray[3] = new PointF(bounds.Width + this.hcu, bounds.Height + this.hcv);
            graphicsPath.AddLine(pointFArray[0], pointFArray[2]);
            graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
            graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
            return graphicsPath;
        }
        // With no shaft and headOffset at or below zero, a right-pointing triangle spanning the
        // whole box is drawn instead; its third line returns to the first point.
        if (shaftHeight <= 0f && headOffset <= 0f)
        {
            pointFArray[0] = new PointF(this.hcu, this.hcv);
            pointFArray[1] = new PointF(bounds.Width + this.hcu, bounds.Height / 2f + this.hcv);
            pointFArray[2] = new PointF(this.hcu, bounds.Height + this.hcv);
            graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
            graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
            graphicsPath.AddLine(pointFArray[2], pointFArray[0]);
            return graphicsPath;
        }
        // Only aqet values 1 to 4 fill the array; for any other value every point stays at (0,0).
        shapeKind = ShapeConfig.aqet;
        switch (shapeKind)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                // Vertices run clockwise from the left tip: left head, top shaft edge, right head,
                // bottom shaft edge. In the 200 by 100 example with a 50-high shaft they are
                // (0,50), (50,0), (50,25), (150,25), (150,0), (200,50), (150,100), (150,75),
                // (50,75), (50,100).
                pointFArray[0] = new PointF(this.hcu, bounds.Height / 2f + this.hcv);
                pointFArray[1] = new PointF(bounds.Width - headOffset + this.hcu, this.hcv);
                pointFArray[2] = new PointF(bounds.Width - headOffset + this.hcu, (bounds.Height - shaftHeight) / 2f + this.hcv);
                pointFArray[3] = new PointF(headOffset + this.hcu, (bounds.Height - shaftHeight) / 2f + this.hcv);
                pointFArray[4] = new PointF(headOffset + this.hcu, this.hcv);
                pointFArray[5] = new PointF(bounds.Width + this.hcu, bounds.Height / 2f + this.hcv);
                pointFArray[6] = new PointF(headOffset + this.hcu, bounds.Height + this.hcv);
                pointFArray[7] = new PointF(headOffset + this.hcu, (bounds.Height - shaftHeight) / 2f + shaftHeight + this.hcv);
                pointFArray[8] = new PointF(bounds.Width - headOffset + this.hcu, (bounds.Height - shaftHeight) / 2f + shaftHeight + this.hcv);
                pointFArray[9] = new PointF(bounds.Width - headOffset + this.hcu, bounds.Height + this.hcv);
                break;
        }
        // Consecutive lines share endpoints, so they form one continuous outline that ends back at
        // the left tip.
        graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
        graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
        graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
        graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
        graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
        graphicsPath.AddLine(pointFArray[5], pointFArray[6]);
        graphicsPath.AddLine(pointFArray[6], pointFArray[7]);
        graphicsPath.AddLine(pointFArray[7], pointFArray[8]);
        graphicsPath.AddLine(pointFArray[8], pointFArray[9]);
        graphicsPath.AddLine(pointFArray[9], pointFArray[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
