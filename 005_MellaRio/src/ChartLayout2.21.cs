/*
 * Draws one data point as a box from projected corners, where corners 0–3 form one quadrilateral,
 * 4–7 form the matching one offset by depth, and corner i is joined to corner i+4. All edges are
 * stroked first with a pen built from the point's line format. Fills are then painted over them:
 * only the first quadrilateral when depth is zero, otherwise two side faces chosen by the chart
 * rotation and a cap chosen by the chart elevation. The pen outlines are redrawn after the fills.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Corners needs at least four entries when depth is zero and eight otherwise, since only the
    /// zero-depth branch avoids reading indices 4–7.
    /// </summary>
    private static void DrawBox(RenderContext2 context, ChartModel4 chart, DataPoint3 point, PointF[] corners, float depth)
    {
        BrushModel brushModel = point.GetBrushModel();
        using (Pen pen = LineRenderer.CreatePen(point.GetLineFormat()))
        {
            context.Draw(pen, corners[0], corners[1]);
            context.Draw(pen, corners[1], corners[2]);
            context.Draw(pen, corners[2], corners[3]);
            context.Draw(pen, corners[0], corners[3]);

            // With zero depth the box collapses to one quadrilateral: it is filled with factor 0
            // when elevation is zero or below, 0.6666667 when above, and then outlined.
            if (depth == 0f)
            {
                GraphicsPath flatFace = new GraphicsPath();
                flatFace.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
                Brush flatBrush = chart.GetElevation() <= 0
                    ? BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(flatFace), 0f)
                    : BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(flatFace), 0.6666667f);
                context.Draw(flatBrush, flatFace);
                if (flatBrush != null)
                    flatBrush.Dispose();
                context.Draw(pen, flatFace);
                return;
            }

            // Back quadrilateral, then the four edges joining each front corner to its back
            // corner.
            context.Draw(pen, corners[4], corners[5]);
            context.Draw(pen, corners[5], corners[6]);
            context.Draw(pen, corners[6], corners[7]);
            context.Draw(pen, corners[4], corners[7]);
            context.Draw(pen, corners[0], corners[4]);
            context.Draw(pen, corners[1], corners[5]);
            context.Draw(pen, corners[2], corners[6]);
            context.Draw(pen, corners[3], corners[7]);

            int rotation = chart.GetRotation();
            int[] sideFace = null;
            int[] shadedFace = null;
            int edgeFrom = 0;
            int edgeTo = 0;

            // Rotation is split into 45-degree buckets, each choosing a side face, a second face
            // filled with factor 0.5, and the edge the two share. For example, 100 falls in the
            // third bucket: faces 1-2-6-5 and 2-3-7-6 sharing edge 2–6. Negative values land in
            // the first bucket, and values above 360 match none, so no faces are filled.
            if (rotation <= 45 || rotation == 360)
            {
                sideFace = new int[] { 0, 1, 5, 4 };
                shadedFace = new int[] { 1, 2, 6, 5 };
                edgeFrom = 1;
                edgeTo = 5;
            }
            else if (rotation <= 90)
            {
                sideFace = new int[] { 1, 2, 6, 5 };
                shadedFace = new int[] { 0, 1, 5, 4 };
                edgeFrom = 1;
                edgeTo = 5;
            }
            else if (rotation <= 135)
            {
                sideFace = new int[] { 1, 2, 6, 5 };
                shadedFace = new int[] { 2, 3, 7, 6 };
                edgeFrom = 2;
                edgeTo = 6;
            }
            else if (rotation <= 180)
            {
                sideFace = new int[] { 2, 3, 7, 6 };
                shadedFace = new int[] { 1, 2, 6, 5 };
                edgeFrom = 2;
                edgeTo = 6;
            }
            else if (rotation <= 225)
            {
                sideFace = new int[] { 2, 3, 7, 6 };
                shadedFace = new int[] { 3, 0, 4, 7 };
                edgeFrom = 3;
                edgeTo = 7;
            }
            else if (rotation <= 270)
            {
                sideFace = new int[] { 3, 0, 4, 7 };
                shadedFace = new int[] { 2, 3, 7, 6 };
                edgeFrom = 3;
                edgeTo = 7;
            }
            else if (rotation <= 315)
            {
                sideFace = new int[] { 3, 0, 4, 7 };
                shadedFace = new int[] { 0, 1, 5, 4 };
                edgeFrom = 0;
                edgeTo = 4;
            }
            else if (rotation < 360)
            {
                sideFace = new int[] { 0, 1, 5, 4 };
                shadedFace = new int[] { 3, 0, 4, 7 };
                edgeFrom = 0;
                edgeTo = 4;
            }

            if (sideFace != null)
            {
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[sideFace[0]], corners[sideFace[1]], corners[sideFace[2]], corners[sideFace[3]] });
                using (Brush sideBrush = BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(sidePath)))
                {
                    // With a fully transparent pen no outline follows the fills, so the shared
                    // edge is drawn with a pen made from the side face's brush.
                    if (pen.Color.A == 0)
                    {
                        using (Pen edgePen = new Pen(sideBrush))
                        {
                            context.DrawLine(edgePen, corners[edgeFrom].X, corners[edgeFrom].Y, corners[edgeTo].X, corners[edgeTo].Y);
                        }
                    }
                    context.Draw(sideBrush, sidePath);
                }

                GraphicsPath shadedPath = new GraphicsPath();
                shadedPath.AddPolygon(new PointF[] { corners[shadedFace[0]], corners[shadedFace[1]], corners[shadedFace[2]], corners[shadedFace[3]] });
                using (Brush shadedBrush = BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(shadedPath), 0.5f))
                {
                    context.Draw(shadedBrush, shadedPath);
                }

                // Outlines come after both fills so the fills do not cover them; a transparent pen
                // skips this.
                if (pen.Color.A != 0)
                {
                    context.Draw(pen, sidePath);
                    context.Draw(pen, shadedPath);
                }
            }

            // Zero elevation draws no cap.
            int elevation = chart.GetElevation();
            if (elevation == 0)
                return;

            // The first quadrilateral is the cap when elevation and depth have the same sign,
            // otherwise the second. Elevation 20 with depth 10 gives corners 0–3 with factor 0;
            // elevation 20 with depth −10 gives corners 4–7 with factor 0.6666667.
            bool frontCap = (elevation > 0) == !(depth <= 0f);
            GraphicsPath capPath = new GraphicsPath();
            if (frontCap)
            {
                capPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
            }
            else
            {
                capPath.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
            }

            using (Brush capBrush = BrushFactory.CreateBrush(brushModel, PathConverter.GetBounds(capPath), frontCap ? 0f : 0.6666667f))
            {
                context.Draw(capBrush, capPath);
            }
            // The cap outline is drawn even when the pen is transparent.
            context.Draw(pen, capPath);
        }
    }
}
