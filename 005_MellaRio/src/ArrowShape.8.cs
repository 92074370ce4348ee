/*
 * Builds the outline path for a horizontal arrow with a head at each end, fitted to the width and
 * height of a rectangle. Shaft thickness and head placement come from the AppState.appw.lsm adjust
 * values on a 100000 scale, with 50000 as the default. Every point is shifted by the inherited guo
 * and gup offsets rather than by bounds.X and bounds.Y. Two degenerate cases return early: an open
 * set of lines or a triangle. Otherwise a ten-point closed outline is built, with its points
 * filled for AppState.appj values 1 to 4.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape : ShapeBase {
    internal ArrowShape(RenderContext3 context, float left, float top, ShapeStyle style)
      : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        var shaftHeight = 1f;
        var headLength = 1f;
        var pointArray = new PointF[10];
        var graphicsPath = new GraphicsPath();
        if (AppState.appw != null && AppState.appw.lsm.Count > 0)
        {
            // Adjust value 0 scales the height: with lsm[0] = 25000 and a height of 80, the shaft
            // is 80 * 25000 / 100000 = 20 units thick.
            shaftHeight = bounds.Height * Convert.ToSingle(AppState.appw.lsm[0]) / 100000f;
            // The ratio stays 1 unless the box is wider than tall, so the head width follows the
            // height: at 200 by 100 the ratio is 2.
            var ratio = 1f;
            if ((double) bounds.Width > (double) bounds.Height)
                ratio = bounds.Width / bounds.Height;
            // headLength is the x where the right head begins, and the left head ends at Width -
            // headLength. With width 200, ratio 2 and the default 50000, it is 200 * (1 - 50000 /
            // 200000) = 150, so each head is 50 wide. A single adjust value leaves the second one
            // at 50000.
            headLength = bounds.Width * (1f - (AppState.appw.lsm.Count > 1 ? Convert.ToSingle(AppState.appw.lsm[1]) : 50000f) / (100000f * ratio));
        }
        else
        {
            // Without adjust values the same defaults apply directly: a shaft of half the height
            // and a head term of 50000.
            shaftHeight = bounds.Height * 0.5f;
            var ratio = (double) bounds.Width > (double) bounds.Height ? bounds.Width / bounds.Height : 1f;
            headLength = bounds.Width * (1f - 50000f / (100000f * ratio));
        }

        // A shaft of zero thickness with no head width draws open lines only: a line across the
        // middle, plus a vertical bar at the right edge made of two segments meeting at its
        // midpoint. The figure is not closed.
        if (shaftHeight <= 0f && headLength == bounds.Width)
        {
            pointArray[0] = new PointF(guo, bounds.Height / 2f + gup);
            pointArray[1] = new PointF(bounds.Width + guo, gup);
            pointArray[2] = new PointF(bounds.Width + guo, bounds.Height / 2f + gup);
            pointArray[3] = new PointF(bounds.Width + guo, bounds.Height + gup);
            graphicsPath.AddLine(pointArray[0], pointArray[2]);
            graphicsPath.AddLine(pointArray[1], pointArray[2]);
            graphicsPath.AddLine(pointArray[2], pointArray[3]);
            return graphicsPath;
        }

        // When both values are zero or below, a closed triangle is returned instead, running from
        // the two left corners to the middle of the right edge.
        if (shaftHeight <= 0f && headLength <= 0f)
        {
            pointArray[0] = new PointF(guo, gup);
            pointArray[1] = new PointF(bounds.Width + guo, bounds.Height / 2f + gup);
            pointArray[2] = new PointF(guo, bounds.Height + gup);
            graphicsPath.AddLine(pointArray[0], pointArray[1]);
            graphicsPath.AddLine(pointArray[1], pointArray[2]);
            graphicsPath.AddLine(pointArray[2], pointArray[0]);
            return graphicsPath;
        }

        switch (AppState.appj)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                // Points run clockwise from the left tip: the left head, the upper shaft edge,
                // then the right head to its tip at [5], and back along the lower shaft edge and
                // the left head.
                pointArray[0] = new PointF(guo, bounds.Height / 2f + gup);
                pointArray[1] = new PointF(bounds.Width - headLength + guo, gup);
                pointArray[2] = new PointF(bounds.Width - headLength + guo, (bounds.Height - shaftHeight) / 2f + gup);
                pointArray[3] = new PointF(headLength + guo, (bounds.Height - shaftHeight) / 2f + gup);
                pointArray[4] = new PointF(headLength + guo, gup);
                pointArray[5] = new PointF(bounds.Width + guo, bounds.Height / 2f + gup);
                pointArray[6] = new PointF(headLength + guo, bounds.Height + gup);
                pointArray[7] = new PointF(headLength + guo, (bounds.Height - shaftHeight) / 2f + shaftHeight + gup);
                pointArray[8] = new PointF(bounds.Width - headLength + guo, (bounds.Height - shaftHeight) / 2f + shaftHeight + gup);
                pointArray[9] = new PointF(bounds.Width - headLength + guo, bounds.Height + gup);
                break;
        }

        // The ten lines chain the points in order and the last one returns to [0], so CloseFigure
        // seals a single closed outline.
        graphicsPath.AddLine(pointArray[0], pointArray[1]);
        graphicsPath.AddLine(pointArray[1], pointArray[2]);
        graphicsPath.AddLine(pointArray[2], pointArray[3]);
        graphicsPath.AddLine(pointArray[3], pointArray[4]);
        graphicsPath.AddLine(pointArray[4], pointArray[5]);
        graphicsPath.AddLine(pointArray[5], pointArray[6]);
        graphicsPath.AddLine(pointArray[6], pointArray[7]);
        graphicsPath.AddLine(pointArray[7], pointArray[8]);
        graphicsPath.AddLine(pointArray[8], pointArray[9]);
        graphicsPath.AddLine(pointArray[9], pointArray[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
