/*
 * Draws a box with apparent depth inside a rectangle sized from AppState.apqr() and placed at guo,
 * gup. The box is a front rectangle plus two slanted faces, in one of four orientations picked by
 * AppState.appj. The render method computes a depth, lays out seven corner points through
 * SetCorners, and fills each face as a quad with FillFace. It then strokes the same faces through
 * one path built by AddQuad. Fill and outline are each skipped on their own condition, a zero
 * depth falls back to a plain rectangle, and the shared points array is refilled before each pass.
 */
using System;
using LanvoDex;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

/// <summary>
/// Each face is a four-point quad indexed into a shared seven-point array, and the same index sets
/// are used for filling and for stroking, so the outline follows the filled faces.
/// </summary>
class LevelMeterRenderer : ShapeBase
    {
        internal LevelMeterRenderer(RenderContext3 A_0, float A_1, float A_2, ShapeStyle A_3)
            : base(A_0, A_1, A_2, A_3)
        {

        }

        /// <summary>
        /// The fill pass runs before the outline pass so the pen lines are drawn over the faces.
        /// </summary>
        internal override void __n5feceb66ffc86f38d952786c()
        {
            float width = AppState.apqr().Width;
            float height = AppState.apqr().Height;
            RectangleF bounds = new RectangleF(guo, gup, width, height);

            SmoothingMode oldMode = Painter.__n8527a891e224136950ff32ca();
            Painter.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
            Brush brush = DrawingHelper.CreateBrush(AppState.apqs(), bounds);
            System.Drawing.Pen pen = DrawingHelper.CreatePen(AppState.apqt());

            PointF[] points = new PointF[7];
            float depth;
            if (AppState.appw != null && AppState.appw.lsm.Count > 0)
            {
                // lsm[0] is read on a scale of 100000 per full height: a value of 25000 on a
                // height of 80 gives 80 * 25000 / 100000 = 20.
                depth = bounds.Height * Convert.ToSingle(AppState.appw.lsm[0]) / 100000.0f;
            }
            else
            {
                // Without appw or with an empty lsm, depth defaults to 24% of the height, for
                // example 24 for a height of 100.
                depth = bounds.Height * 0.24f;
            }

            // These rectangles only bound the shaded brushes; the face shapes come from the
            // points. Depth is taken from the height but is also used as a horizontal inset.
            RectangleF topFace = new RectangleF(guo, gup, width, depth);
            RectangleF lowerFace = new RectangleF(guo, gup + depth, width, height - depth);
            RectangleF sideFace = new RectangleF(guo + width - depth, gup, depth, height);

            // When apqs().acru() returns true the whole fill pass is skipped.
            if (!AppState.apqs().acru())
            {
                // With no depth the slanted faces would collapse, so the full bounds are filled
                // with the base brush instead.
                if (depth == 0f)
                {
                    Painter.__n6b86b273ff34fce19d6b804e(brush, bounds);
                }
                else
                {
                    int kind = AppState.appj;
                    // For a kind outside 1 to 4, SetCorners sets no points and no case matches, so
                    // nothing is filled.
                    SetCorners(points, kind, bounds, depth);
                    switch (kind)
                    {
                        // Kind 1 with origin 0,0, width 100, height 80 and depth 20: the front
                        // rectangle 0,3,5,6 spans (0,20) to (80,80) in the base brush, while the
                        // top face 0,1,2,3 and the right face 3,2,4,5 recede up and to the right.
                        case 1:
                            FillFace(DrawingHelper.CreateFillBrush(AppState.apqs(), topFace, 1f, 20f), points, 0, 1, 2, 3);
                            FillFace(brush, points, 0, 3, 5, 6);
                            FillFace(DrawingHelper.CreateFillBrush(AppState.apqs(), sideFace, 0.8f, 0f), points, 3, 2, 4, 5);
                            break;
                        // Kind 2: the front rectangle 0,1,2,3 sits at the upper left, and the
                        // right face 3,2,4,5 and bottom face 0,3,5,6 recede down and to the right.
                        case 2:
                            FillFace(brush, points, 0, 1, 2, 3);
                            FillFace(DrawingHelper.CreateFillBrush(AppState.apqs(), lowerFace, 0.8f, 0f), points, 3, 2, 4, 5);
                            FillFace(DrawingHelper.CreateFillBrush(AppState.apqs(), sideFace, 1f, 20f), points, 0, 3, 5, 6);
                            break;
                        // Kind 3: the front rectangle 1,2,3,4 sits at the upper right, and the
                        // left face 1,4,5,0 and bottom face 4,5,6,3 recede down and to the left.
                        case 3:
                            FillFace(brush, points, 1, 2, 3, 4);
                            FillFace(DrawingHelper.CreateFillBrush(AppState.apqs(), topFace, 0.8f, 0f), points, 1, 4, 5, 0);
                            FillFace(DrawingHelper.CreateFillBrush(AppState.apqs(), topFace, 1f, 20f), points, 4, 5, 6, 3);
                            break;
                        // Kind 4: the front rectangle 3,2,4,5 sits at the lower right, and the top
                        // face 0,1,2,3 and left face 3,0,6,5 recede up and to the left.
                        case 4:
                            FillFace(DrawingHelper.CreateFillBrush(AppState.apqs(), topFace, 1f, 20f), points, 0, 1, 2, 3);
                            FillFace(DrawingHelper.CreateFillBrush(AppState.apqs(), topFace, 0.8f, 0f), points, 3, 0, 6, 5);
                            FillFace(brush, points, 3, 2, 4, 5);
                            break;
                    }
                }
            }

            // When apqt().ajfp() returns true the outline pass is skipped.
            if (!AppState.apqt().ajfp())
            {
                if (depth == 0f)
                {
                    // Position and size are truncated to int for this plain-rectangle stroke.
                    Painter.__nd4735e3a265e16eee03f5971(pen, (int)guo, (int)gup, (int)width, (int)height);
                }
                else
                {
                    int kind = AppState.appj;
                    // Unlike the fill pass, the kind is range-checked here, so no path is built or
                    // stroked for other values.
                    if (kind >= 1 && kind <= 4)
                    {
                        SetCorners(points, kind, bounds, depth);
                        // All three faces go into one path so the pen is applied once.
                        GraphicsPath outline = new GraphicsPath();
                        switch (kind)
                        {
                            case 1:
                                AddQuad(outline, points, 0, 1, 2, 3);
                                AddQuad(outline, points, 0, 3, 5, 6);
                                AddQuad(outline, points, 3, 2, 4, 5);
                                break;
                            case 2:
                                AddQuad(outline, points, 0, 1, 2, 3);
                                AddQuad(outline, points, 3, 2, 4, 5);
                                AddQuad(outline, points, 0, 3, 5, 6);
                                break;
                            case 3:
                                AddQuad(outline, points, 1, 2, 3, 4);
                                AddQuad(outline, points, 1, 4, 5, 0);
                                AddQuad(outline, points, 4, 5, 6, 3);
                                break;
                            case 4:
                                AddQuad(outline, points, 0, 1, 2, 3);
                                AddQuad(outline, points, 3, 0, 6, 5);
                                AddQuad(outline, points, 3, 2, 4, 5);
                                break;
                        }
                        outline.CloseFigure();
                        Painter.__n5feceb66ffc86f38d952786c(pen, outline);
                    }
                }
            }

            base.__n6b86b273ff34fce19d6b804e();
            // Passes back the smoothing value saved before anti-aliasing was set.
            Painter.__n5feceb66ffc86f38d952786c(oldMode);
        }

        /// <summary>
        /// Writes the seven corners for the given kind. Both passes index into this layout, so
        /// moving a point to another index changes which faces it belongs to. Corners are built
        /// from guo and gup, which the caller also uses as the bounds origin.
        /// </summary>
        private void SetCorners(PointF[] points, int kind, RectangleF bounds, float depth)
        {
            float right = bounds.Width + guo;
            float bottom = bounds.Height + gup;
            // Inner edges sit depth in from each side: with width 100 and depth 20, innerRight is
            // 80 and innerLeft is 20, each plus guo.
            float innerRight = bounds.Width - depth + guo;
            float innerBottom = bounds.Height - depth + gup;
            float innerLeft = depth + guo;
            float innerTop = depth + gup;

            switch (kind)
            {
                case 1:
                    points[0] = new PointF(guo, innerTop);
                    points[1] = new PointF(innerLeft, gup);
                    points[2] = new PointF(right, gup);
                    points[3] = new PointF(innerRight, innerTop);
                    points[4] = new PointF(right, innerBottom);
                    points[5] = new PointF(innerRight, bottom);
                    points[6] = new PointF(guo, bottom);
                    break;
                case 2:
                    points[0] = new PointF(guo, innerBottom);
                    points[1] = new PointF(guo, gup);
                    points[2] = new PointF(innerRight, gup);
                    points[3] = new PointF(innerRight, innerBottom);
                    points[4] = new PointF(right, innerTop);
                    points[5] = new PointF(right, bottom);
                    points[6] = new PointF(innerLeft, bottom);
                    break;
                case 3:
                    points[0] = new PointF(guo, innerTop);
                    points[1] = new PointF(innerLeft, gup);
                    points[2] = new PointF(right, gup);
                    points[3] = new PointF(right, innerBottom);
                    points[4] = new PointF(innerLeft, innerBottom);
                    points[5] = new PointF(guo, bottom);
                    points[6] = new PointF(innerRight, bottom);
                    break;
                case 4:
                    points[0] = new PointF(guo, gup);
                    points[1] = new PointF(innerRight, gup);
                    points[2] = new PointF(right, innerTop);
                    points[3] = new PointF(innerLeft, innerTop);
                    points[4] = new PointF(right, bottom);
                    points[5] = new PointF(innerLeft, bottom);
                    points[6] = new PointF(guo, innerBottom);
                    break;
            }
        }

        /// <summary>
        /// Each face gets its own closed path, so faces are filled one at a time, and a later face
        /// paints over an earlier one where they meet.
        /// </summary>
        private void FillFace(Brush faceBrush, PointF[] points, int first, int second, int third, int fourth)
        {
            GraphicsPath path = new GraphicsPath();
            AddQuad(path, points, first, second, third, fourth);
            path.CloseFigure();
            Painter.__n5feceb66ffc86f38d952786c(faceBrush, path);
        }

        /// <summary>
        /// Adds the four edges in the order given, which fixes the quad's winding. All four indices
        /// must refer to points set by SetCorners.
        /// </summary>
        private static void AddQuad(GraphicsPath path, PointF[] points, int first, int second, int third, int fourth)
        {
            path.AddLine(points[first], points[second]);
            path.AddLine(points[second], points[third]);
            path.AddLine(points[third], points[fourth]);
            path.AddLine(points[fourth], points[first]);
        }
    }
