/*
 * Builds the outline of a shape made of two horizontal bands of equal thickness, separated by a
 * gap and crossed by a slanted stroke that runs from the top edge to the bottom edge of the
 * bounds. The constructor may hand GraphicsHelper a mirroring matrix chosen by ChartContext.aqeh.
 * __n5feceb66ffc86f38d952786c reads the band thickness, slant angle and gap from
 * ChartContext.aqeu, or falls back to built-in defaults, then derives twenty vertices and joins
 * them into one closed GraphicsPath. Every vertex is offset by hcj and hck.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PointerShape : ShapeBase
{
    internal PointerShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
        // Matrix(m11, m12, m21, m22, dx, dy) maps x to m11*x + dx, so a -1 scale plus a shift by
        // the width or height of aqgm() reflects across the centre of that area; with width 200, a
        // point at x=30 lands at 170. Case 4 mirrors left-right, case 2 mirrors top-bottom and
        // case 3 does both, while any other value applies no transform.
        switch (ChartContext.aqeh)
        {
            case 4:
                Matrix flipHorizontal = new Matrix(-1, 0, 0, 1, ChartContext.aqgm().Width, 0);
                GraphicsHelper.__n6b86b273ff34fce19d6b804e(flipHorizontal);
                return;
            case 2:
                Matrix flipVertical = new Matrix(1, 0, 0, -1, 0, ChartContext.aqgm().Height);
                GraphicsHelper.__n6b86b273ff34fce19d6b804e(flipVertical);
                return;
            case 3:
                Matrix flipBoth = new Matrix(-1, 0, 0, -1, ChartContext.aqgm().Width, ChartContext.aqgm().Height);
                GraphicsHelper.__n6b86b273ff34fce19d6b804e(flipBoth);
                return;
        }
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float gapHeight = 0f;
        float angleDegrees = 0f;
        float bandHeight = 0f;
        // At least three entries in mdt are needed. Entries 0 and 2 are multiplied by aqfk() and
        // divided by 100000 to give the band thickness and the gap, and entry 1 divided by 60000
        // gives degrees, so 6600000 yields 110.
        if (ChartContext.aqeu != null && ChartContext.aqeu.mdt.Count > 2)
        {
            bandHeight = (System.Convert.ToSingle(ChartContext.aqeu.mdt[0]) * ChartContext.aqfk()) / 100000;
            angleDegrees = System.Convert.ToSingle(ChartContext.aqeu.mdt[1]) / 60000;
            gapHeight = (System.Convert.ToSingle(ChartContext.aqeu.mdt[2]) * ChartContext.aqfk()) / 100000;
        }
        else
        {
            // With aqfk() returning 100, the defaults give bandHeight 23.52 and gapHeight 11.759,
            // and the 110-degree angle takes the obtuse branches below.
            bandHeight = (ChartContext.aqfk() * 23520f) / 100000f;
            angleDegrees = 110;
            gapHeight = (ChartContext.aqfk() * 11759f) / 100000f;
        }

        // The trigonometry always uses the acute angle, so 110 becomes 70, while angleDegrees
        // itself still decides which way the stroke leans.
        float angle;
        if (angleDegrees < 90)
        {
            angle = (float)AngleHelper.afrm(angleDegrees);
        }
        else
        {
            angle = (float)AngleHelper.afrm(180 - angleDegrees);
        }

        // The bands start 13.5% in from each side, so a width of 200 gives bands spanning x=27 to
        // x=173.
        float sideMargin = 0.135f * bounds.Width;
        float rightEdge = bounds.Width - sideMargin;
        // This centres both bands and the gap vertically: a height of 100 with the defaults gives
        // bandTop = (100 - 47.04 - 11.759) / 2 = 20.6 and bandBottom = 79.4.
        float bandTop = (bounds.Height - bandHeight * 2 - gapHeight) / 2;
        float bandBottom = bounds.Height - bandTop;
        // (tipDx, tipDy) is a segment of length bandHeight perpendicular to the slant, so the end
        // caps make the stroke exactly as thick as a band.
        float tipDy = (float)(bandHeight * Math.Cos(angle));
        float tipDx = (float)(bandHeight * Math.Sin(angle));
        // Dividing a height by tan(angle) turns it into the horizontal run along the slant, and
        // every rightX and leftX below is built this way.
        float riseHeight = bandTop - tipDy;
        float riseRun = (float)(riseHeight / Math.Tan(angle));
        float lowerHeight = bounds.Height - bandTop;
        float lowerRun = (float)(lowerHeight / Math.Tan(angle));
        // The stroke's horizontal span is lowerRun plus the cap width tipDx, so halving the
        // leftover width centres the stroke.
        float leftOffset = (bounds.Width - tipDx - lowerRun) / 2;

        // The vertices run from the left end of the upper band's top edge, up the stroke to the
        // cap at y=0, down the right ends of both bands, through the bottom cap, and back along
        // the left ends.
        int pointCount = 20;
        PointF[] points = new PointF[pointCount];

        // A zero or negative thickness, for example mdt[0] of 0, returns the empty path, and the
        // values computed above then go unused.
        if (bandHeight <= 0)
        {
            return path;
        }

        // For an acute angle the top cap sits near leftOffset and the bottom cap near the right,
        // so each crossing of a band edge with the slant is found by adding riseRun to a run
        // measured from the right.
        if (angleDegrees < 90)
        {
            float rightX1 = bounds.Width - leftOffset - ((bandHeight * 2) + gapHeight + riseHeight) / (float)Math.Tan(angle);
            float rightX2 = bounds.Width - leftOffset - (riseHeight + bandHeight + gapHeight) / (float)Math.Tan(angle);
            float rightX3 = bounds.Width - leftOffset - (riseHeight + bandHeight) / (float)Math.Tan(angle);
            float rightX4 = bounds.Width - leftOffset - (riseHeight) / (float)Math.Tan(angle);
            float rightX5 = bounds.Width - leftOffset;
            float leftX1 = (riseHeight + (2 * bandHeight) + gapHeight) / (float)Math.Tan(angle) + leftOffset;
            float leftX2 = (riseHeight + bandHeight + gapHeight) / (float)Math.Tan(angle) + leftOffset;
            float leftX3 = (riseHeight + bandHeight) / (float)Math.Tan(angle) + leftOffset;

            // Points 0 to 3 follow the upper band's top edge to the stroke, then the slanted edge
            // up to both corners of the top cap.
            points[0] = new PointF(hcj + sideMargin, hck + bandTop);
            points[1] = new PointF(hcj + leftOffset + riseRun, hck + bandTop);
            points[2] = new PointF(hcj + leftOffset, hck + tipDy);
            points[3] = new PointF(hcj + leftOffset + tipDx, hck + 0);
            points[4] = new PointF(
                hcj + rightX1 + riseRun, hck + bandTop);
            // Points 5 to 11 trace the right ends of both bands and the stroke edge that crosses
            // the gap between them.
            points[5] = new PointF(hcj + rightEdge, hck + bandTop);
            points[6] = new PointF(hcj + rightEdge, hck + bandTop + bandHeight);
            points[7] = new PointF(
                hcj + rightX2 + riseRun, hck + bandTop + bandHeight);
            points[8] = new PointF(
                hcj + rightX3 + riseRun, hck + bandTop + bandHeight + gapHeight);
            points[9] = new PointF(
                hcj + rightEdge, hck + bandTop + bandHeight + gapHeight);
            points[10] = new PointF(
                hcj + rightEdge, hck + bandTop + (2 * bandHeight) + gapHeight);
            points[11] = new PointF(
                hcj + rightX4 + riseRun, hck + bandTop + (2 * bandHeight) + gapHeight);
            // Points 12 and 13 form the bottom cap, whose lower corner touches the bottom of the
            // bounds.
            points[12] = new PointF(
                hcj + rightX5 + riseRun, hck + bounds.Height - tipDy);
            points[13] = new PointF(
                hcj + bounds.Width - leftOffset - tipDx + riseRun, hck + bounds.Height);
            // Points 14 to 19 return along the lower band's bottom edge, the left ends of both
            // bands and the stroke crossing in the gap.
            points[14] = new PointF(hcj + leftX1, hck + bandBottom);
            points[15] = new PointF(hcj + sideMargin, hck + bandBottom);
            points[16] = new PointF(hcj + sideMargin, hck + bandTop + bandHeight + gapHeight);
            points[17] = new PointF(
                hcj + leftX2, hck + bandTop + bandHeight + gapHeight);
            points[18] = new PointF(hcj + leftX3, hck + bandTop + bandHeight);
            points[19] = new PointF(hcj + sideMargin, hck + bandTop + bandHeight);
        }
        else
        {
            // For an obtuse angle the lean is mirrored: the top cap starts at leftOffset +
            // lowerRun and the bottom cap sits near leftOffset - riseRun, so the runs are
            // subtracted from the right side instead.
            float rightX1 = bounds.Width - leftOffset - riseRun;
            float rightX2 = bounds.Width - leftOffset - (riseHeight + bandHeight) / (float)Math.Tan(angle);
            float rightX3 = bounds.Width - leftOffset - (riseHeight + bandHeight + gapHeight) / (float)Math.Tan(angle);
            float rightX4 = bounds.Width - leftOffset - (riseHeight + bandHeight * 2 + gapHeight) / (float)Math.Tan(angle);
            float rightX5 = bounds.Width - leftOffset - (riseHeight + bandHeight * 2 + gapHeight + bandTop) / (float)Math.Tan(angle);
            float leftX1 = (riseHeight + bandHeight * 2 + gapHeight) / (float)Math.Tan(angle) + leftOffset;
            float leftX2 = (riseHeight + bandHeight) / (float)Math.Tan(angle) + leftOffset;
            float leftX3 = (riseHeight + bandHeight + gapHeight) / (float)Math.Tan(angle) + leftOffset;

            points[0] = new PointF(hcj + sideMargin, hck + bandTop);
            points[1] = new PointF(hcj + leftX1 - riseRun, hck + bandTop);
            points[2] = new PointF(hcj + leftOffset + lowerRun, hck + 0);
            points[3] = new PointF(hcj + leftOffset + lowerRun + tipDx, hck + tipDy);
            points[4] = new PointF(hcj + rightX1, hck + bandTop);
            points[5] = new PointF(hcj + rightEdge, hck + bandTop);
            points[6] = new PointF(hcj + rightEdge, hck + bandTop + bandHeight);
            points[7] = new PointF(hcj + rightX2, hck + bandTop + bandHeight);
            points[8] = new PointF(hcj + rightX3, hck + bandTop + bandHeight + gapHeight);
            points[9] = new PointF(
                hcj + rightEdge, hck + bandTop + bandHeight + gapHeight);
            points[10] = new PointF(
                hcj + rightEdge, hck + bandTop + bandHeight * 2 + gapHeight);
            points[11] = new PointF(
                hcj + rightX4, hck + bandTop + bandHeight * 2 + gapHeight);
            points[12] = new PointF(
                hcj + rightX5, hck + bounds.Height);
            points[13] = new PointF(hcj + leftOffset - riseRun, hck + bounds.Height - tipDy);
            points[14] = new PointF(hcj + leftOffset, hck + bandBottom);
            points[15] = new PointF(
                hcj + sideMargin, hck + bandBottom);
            points[16] = new PointF(hcj + sideMargin, hck + bandTop + bandHeight + gapHeight);
            points[17] = new PointF(hcj + leftX2 - riseRun, hck + bandTop + bandHeight + gapHeight);
            points[18] = new PointF(hcj + leftX3 - riseRun, hck + bandTop + bandHeight);
            points[19] = new PointF(hcj + sideMargin, hck + bandTop + bandHeight);
        }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1],  points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[10]);
        path.AddLine(points[10], points[11]);
        path.AddLine(points[11], points[12]);
        path.AddLine(points[12], points[13]);
        path.AddLine(points[13], points[14]);
        // Inside an open figure, GraphicsPath connects the previous end point, points[14], to
        // points[15], so the outline carries on along the lower band's bottom edge.
        path.AddLine(points[15], points[16]);
        path.AddLine(points[16], points[17]);
        path.AddLine(points[17], points[18]);
        path.AddLine(points[18], points[19]);

        // The last segment returns to points[0], and CloseFigure ends the figure so that a fill
        // covers the whole outline.
        path.AddLine(points[19], points[0]);
        path.CloseFigure();

        return path;
    }
}
