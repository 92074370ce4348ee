/*
 * Builds the outline of a block arrow for a rectangle: a triangular head and a rectangular shaft
 * centred under or over it, with every point shifted by the base fields guo and gup. Shaft width
 * and shaft length come from the first two values in AppState.appw.lsm, read as 100000ths, with
 * defaults when the object is null or the list is empty or short. AppState.appj picks whether the
 * head sits at the top or the bottom. Two zero-width cases return either an open T of lines or a
 * plain triangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
class FoldedPageShape : ShapeBase {
    internal FoldedPageShape(RenderContext3 A_0, float A_1, float A_2, ShapeStyle A_3)
        : base(A_0, A_1, A_2, A_3) {
    }

    /// <summary>
    /// Returns a new path on every call. Only Width and Height of A_0 are read; its X and Y are
    /// ignored, and guo and gup place the shape.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        float height = A_0.Height;
        float single = A_0.Width;
        // single1 is the shaft width, half the box width unless lsm overrides it below.
        float single1 = A_0.Width * 0.5f;
        // ratio stretches the head for tall boxes. For 100 wide and 200 high, ratio is 2 and
        // height1 = 200 * (1 - 50000 / 200000) = 150, which leaves a 50-high head. For 200 wide
        // and 100 high, ratio stays 1 and height1 is 50.
        float ratio = 1f;
        if (A_0.Height > A_0.Width)
        {
            ratio = A_0.Height / A_0.Width;
        }
        // height1 is the shaft length measured along the full height; the head takes the remaining
        // A_0.Height - height1.
        float height1 = A_0.Height * (1f - 50000f / (100000f * ratio));
        // lsm[0] scales the shaft width by the full width. lsm[1], or 50000 when only one value is
        // present, goes through the same ratio formula. So lsm[1] = 0 makes height1 equal the
        // whole height, and a value at or above 100000 * ratio makes height1 zero or negative.
        if (AppState.appw != null && AppState.appw.lsm.Count > 0)
        {
            single1 = A_0.Width * Convert.ToSingle(AppState.appw.lsm[0]) / 100000f;
            height1 = A_0.Height * (1f - (AppState.appw.lsm.Count > 1 ? Convert.ToSingle(AppState.appw.lsm[1]) : 50000f) / (100000f * ratio));
        }
        // With no shaft width and no head, the result is unclosed lines along the top edge and
        // down the vertical centre line. GDI+ joins a new line to the previous end point while a
        // figure is open, so the third call also adds a segment from the top-right corner back to
        // the top centre.
        if (single1 <= 0f && height1 == height)
        {
            PointF[] linePoints = new PointF[]
            {
                new PointF(guo, gup),
                new PointF(guo + single / 2f, gup),
                new PointF(guo + single, gup),
                new PointF(guo + single / 2f, height + gup)
            };
            GraphicsPath linePath = new GraphicsPath();
            linePath.AddLine(linePoints[0], linePoints[1]);
            linePath.AddLine(linePoints[1], linePoints[2]);
            linePath.AddLine(linePoints[1], linePoints[3]);
            return linePath;
        }
        // With no shaft width and a shaft length of zero or less, the result is a closed triangle
        // with its apex at the top centre and its base on the bottom edge, whatever AppState.appj
        // holds.
        if (single1 <= 0f && height1 <= 0f)
        {
            PointF[] trianglePoints = new PointF[]
            {
                new PointF(guo + single / 2f, gup),
                new PointF(guo + single, height + gup),
                new PointF(guo, height + gup)
            };
            GraphicsPath trianglePath = new GraphicsPath();
            trianglePath.AddLine(trianglePoints[0], trianglePoints[1]);
            trianglePath.AddLine(trianglePoints[1], trianglePoints[2]);
            trianglePath.AddLine(trianglePoints[2], trianglePoints[0]);
            return trianglePath;
        }
        // Cases 1 and 4 build the same outline, and cases 2 and 3 build the same outline.
        int num = AppState.appj;
        switch (num)
        {
            // Head up: the apex is at the top centre and the head base is at y = A_0.Height -
            // height1. The shaft runs from there to the bottom edge, between x = (Width - single1)
            // / 2 and that value plus single1. In the 100 by 200 example, the head base is at y =
            // 50 and the shaft spans x = 25 to 75.
            case 1:
                {
                    PointF[] pointFArray = new PointF[]
                    {
                        new PointF(guo, A_0.Height - height1 + gup),
                        new PointF(A_0.Width / 2f + guo, gup),
                        new PointF(A_0.Width + guo, A_0.Height - height1 + gup),
                        new PointF((A_0.Width - single1) / 2f + single1 + guo, A_0.Height - height1 + gup),
                        new PointF((A_0.Width - single1) / 2f + single1 + guo, A_0.Height + gup),
                        new PointF((A_0.Width - single1) / 2f + guo, A_0.Height + gup),
                        new PointF((A_0.Width - single1) / 2f + guo, A_0.Height - height1 + gup)
                    };
                    GraphicsPath graphicsPath = new GraphicsPath();
                    graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                    graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                    graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
                    graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                    graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
                    graphicsPath.AddLine(pointFArray[5], pointFArray[6]);
                    graphicsPath.AddLine(pointFArray[6], pointFArray[0]);
                    // The seven lines already end at the first point; closing the figure marks it
                    // as closed for filling and stroking.
                    graphicsPath.CloseFigure();
                    graphicsPath.CloseFigure();
                    return graphicsPath;
                }
            // Head down: the shaft runs from the top edge to y = height1, and the head spans the
            // full width from there to an apex at the bottom centre.
            case 2:
                {
                    PointF[] pointFArray1 = new PointF[]
                    {
                        new PointF(guo + (A_0.Width - single1) / 2f, gup),
                        new PointF(guo + (A_0.Width - single1) / 2f + single1, gup),
                        new PointF(guo + (A_0.Width - single1) / 2f + single1, height1 + gup),
                        new PointF(guo + A_0.Width, height1 + gup),
                        new PointF(guo + A_0.Width / 2f, A_0.Height + gup),
                        new PointF(guo, height1 + gup),
                        new PointF(guo + (A_0.Width - single1) / 2f, height1 + gup)
                    };
                    GraphicsPath graphicsPath1 = new GraphicsPath();
                    graphicsPath1.AddLine(pointFArray1[0], pointFArray1[1]);
                    graphicsPath1.AddLine(pointFArray1[1], pointFArray1[2]);
                    graphicsPath1.AddLine(pointFArray1[2], pointFArray1[3]);
                    graphicsPath1.AddLine(pointFArray1[3], pointFArray1[4]);
                    graphicsPath1.AddLine(pointFArray1[4], pointFArray1[5]);
                    graphicsPath1.AddLine(pointFArray1[5], pointFArray1[6]);
                    graphicsPath1.AddLine(pointFArray1[6], pointFArray1[0]);
                    graphicsPath1.CloseFigure();
                    graphicsPath1.CloseFigure();
                    return graphicsPath1;
                }
            // Same points and order as case 2.
            case 3:
                {
                    PointF[] pointFArray2 = new PointF[]
                    {
                        new PointF(guo + (A_0.Width - single1) / 2f, gup),
                        new PointF(guo + (A_0.Width - single1) / 2f + single1, gup),
                        new PointF(guo + (A_0.Width - single1) / 2f + single1, height1 + gup),
                        new PointF(guo + A_0.Width, height1 + gup),
                        new PointF(guo + A_0.Width / 2f, A_0.Height + gup),
                        new PointF(guo, height1 + gup),
                        new PointF(guo + (A_0.Width - single1) / 2f, height1 + gup)
                    };
                    GraphicsPath graphicsPath2 = new GraphicsPath();
                    graphicsPath2.AddLine(pointFArray2[0], pointFArray2[1]);
                    graphicsPath2.AddLine(pointFArray2[1], pointFArray2[2]);
                    graphicsPath2.AddLine(pointFArray2[2], pointFArray2[3]);
                    graphicsPath2.AddLine(pointFArray2[3], pointFArray2[4]);
                    graphicsPath2.AddLine(pointFArray2[4], pointFArray2[5]);
                    graphicsPath2.AddLine(pointFArray2[5], pointFArray2[6]);
                    graphicsPath2.AddLine(pointFArray2[6], pointFArray2[0]);
                    graphicsPath2.CloseFigure();
                    graphicsPath2.CloseFigure();
                    return graphicsPath2;
                }
            // Same points and order as case 1.
            case 4:
                {
                    PointF[] pointFArray3 = new PointF[]
                    {
                        new PointF(guo, A_0.Height - height1 + gup),
                        new PointF(guo + A_0.Width / 2f, gup),
                        new PointF(guo + A_0.Width, A_0.Height - height1 + gup),
                        new PointF(guo + (A_0.Width - single1) / 2f + single1, A_0.Height - height1 + gup),
                        new PointF(guo + (A_0.Width - single1) / 2f + single1, A_0.Height + gup),
                        new PointF(guo + (A_0.Width - single1) / 2f, A_0.Height + gup),
                        new PointF(guo + (A_0.Width - single1) / 2f, A_0.Height - height1 + gup)
                    };
                    GraphicsPath graphicsPath3 = new GraphicsPath();
                    graphicsPath3.AddLine(pointFArray3[0], pointFArray3[1]);
                    graphicsPath3.AddLine(pointFArray3[1], pointFArray3[2]);
                    graphicsPath3.AddLine(pointFArray3[2], pointFArray3[3]);
                    graphicsPath3.AddLine(pointFArray3[3], pointFArray3[4]);
                    graphicsPath3.AddLine(pointFArray3[4], pointFArray3[5]);
                    graphicsPath3.AddLine(pointFArray3[5], pointFArray3[6]);
                    graphicsPath3.AddLine(pointFArray3[6], pointFArray3[0]);
                    graphicsPath3.CloseFigure();
                    graphicsPath3.CloseFigure();
                    return graphicsPath3;
                }
            default:
                {
                    // For any other AppState.appj value, every point keeps the default (0, 0), so
                    // the path is a single point at the origin with no guo or gup offset.
                    PointF[] pointFArray4 = new PointF[7];
                    GraphicsPath graphicsPath4 = new GraphicsPath();
                    graphicsPath4.AddLine(pointFArray4[0], pointFArray4[1]);
                    graphicsPath4.AddLine(pointFArray4[1], pointFArray4[2]);
                    graphicsPath4.AddLine(pointFArray4[2], pointFArray4[3]);
                    graphicsPath4.AddLine(pointFArray4[3], pointFArray4[4]);
                    graphicsPath4.AddLine(pointFArray4[4], pointFArray4[5]);
                    graphicsPath4.AddLine(pointFArray4[5], pointFArray4[6]);
                    graphicsPath4.AddLine(pointFArray4[6], pointFArray4[0]);
                    graphicsPath4.CloseFigure();
                    graphicsPath4.CloseFigure();
                    return graphicsPath4;
                }
        }
    }
}
