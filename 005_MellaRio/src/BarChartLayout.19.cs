/*
 * Draws one bar of a chart as a shaded box from eight corner points, where points 0 to 3 form one
 * face and point i+4 is the matching corner of the opposite face. The method first strokes every
 * edge with the data point's border pen. With zero depth it then fills only the front quad. With
 * nonzero depth it fills two visible faces chosen by the chart area's rotation and a cap face
 * chosen by its elevation. The same pen serves both the edge pass and the later face outlines, and
 * it is disposed at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

#region BarChartLayout

internal partial struct BarChartLayout
{

    #region methods

    /// <summary>
    /// Expects points to hold at least four entries, and eight whenever depth is nonzero, because
    /// the depth branches index points 4 to 7.
    /// </summary>
    private static void DrawShadedCube(RenderContext context, ChartArea chartArea, DataPoint2 dataPoint,
            PointF[] points, float depth)
    {
        CellBackground background = dataPoint.GetBackground();
        GraphicsPath outline = new GraphicsPath();
        outline.AddPolygon(points);

        // The pen is built from the polygon of the first four points and stays alive until the end
        // of the method.
        Pen pen = dataPoint.GetBorder().CreatePen(outline);
        context.DrawLine(pen, points[0], points[1]);
        context.DrawLine(pen, points[1], points[2]);
        context.DrawLine(pen, points[2], points[3]);
        context.DrawLine(pen, points[0], points[3]);

        // These eight lines draw the second face and the four edges joining corner i to corner
        // i+4.
        if (depth != 0f)
        {
            context.DrawLine(pen, points[4], points[5]);
            context.DrawLine(pen, points[5], points[6]);
            context.DrawLine(pen, points[6], points[7]);
            context.DrawLine(pen, points[4], points[7]);
            context.DrawLine(pen, points[0], points[4]);
            context.DrawLine(pen, points[1], points[5]);
            context.DrawLine(pen, points[2], points[6]);
            context.DrawLine(pen, points[3], points[7]);
        }

        // A flat bar has only one face, so it gets a single shade: 1/3 when elevation is zero or
        // negative and 2/3 when it is positive.
        if (depth == 0f)
        {
            GraphicsPath front = new GraphicsPath();
            front.AddPolygon(new PointF[]
            {
                points[0],
                points[1],
                points[2],
                points[3]
            });
            if (chartArea.GetElevation() <= 0)
            {
                background.ApplyShade(front, 1f / 3f);
            }
            else
            {
                background.ApplyShade(front, 2f / 3f);
            }
            dataPoint.GetBorder().Outline(front);
        }
        else
        {
            // Each 45-degree band of rotation names a main face, a side face and the edge they
            // share. For example, a rotation of 100 falls in the band up to 135, giving main face
            // 1-2-6-5, side face 2-3-7-6 and shared edge 2 to 6. A negative rotation takes the
            // first band. A value above 360 matches no band, so no faces are filled.
            int rotation = chartArea.GetRotation();
            PointF[] mainPoints = null;
            PointF[] sidePoints = null;
            PointF edgeFrom = PointF.Empty;
            PointF edgeTo = PointF.Empty;

            if (rotation <= 45 || rotation == 360)
            {
                mainPoints = new PointF[] { points[0], points[1], points[5], points[4] };
                sidePoints = new PointF[] { points[1], points[2], points[6], points[5] };
                edgeFrom = points[1];
                edgeTo = points[5];
            }
            else if (rotation <= 90)
            {
                mainPoints = new PointF[] { points[1], points[2], points[6], points[5] };
                sidePoints = new PointF[] { points[0], points[1], points[5], points[4] };
                edgeFrom = points[1];
                edgeTo = points[5];
            }
            else if (rotation <= 135)
            {
                mainPoints = new PointF[] { points[1], points[2], points[6], points[5] };
                sidePoints = new PointF[] { points[2], points[3], points[7], points[6] };
                edgeFrom = points[2];
                edgeTo = points[6];
            }
            else if (rotation <= 180)
            {
                mainPoints = new PointF[] { points[2], points[3], points[7], points[6] };
                sidePoints = new PointF[] { points[1], points[2], points[6], points[5] };
                edgeFrom = points[2];
                edgeTo = points[6];
            }
            else if (rotation <= 225)
            {
                mainPoints = new PointF[] { points[2], points[3], points[7], points[6] };
                sidePoints = new PointF[] { points[3], points[0], points[4], points[7] };
                edgeFrom = points[3];
                edgeTo = points[7];
            }
            else if (rotation <= 270)
            {
                mainPoints = new PointF[] { points[3], points[0], points[4], points[7] };
                sidePoints = new PointF[] { points[2], points[3], points[7], points[6] };
                edgeFrom = points[3];
                edgeTo = points[7];
            }
            else if (rotation <= 315)
            {
                mainPoints = new PointF[] { points[3], points[0], points[4], points[7] };
                sidePoints = new PointF[] { points[0], points[1], points[5], points[4] };
                edgeFrom = points[0];
                edgeTo = points[4];
            }
            else if (rotation < 360)
            {
                mainPoints = new PointF[] { points[0], points[1], points[5], points[4] };
                sidePoints = new PointF[] { points[3], points[0], points[4], points[7] };
                edgeFrom = points[0];
                edgeTo = points[4];
            }

            if (mainPoints != null)
            {
                GraphicsPath mainPath = new GraphicsPath();
                mainPath.AddPolygon(mainPoints);
                Brush mainBrush = background.CreatePathBrush(mainPath);
                // With a fully transparent border, the shared edge is drawn with the main face's
                // brush instead of the invisible pen.
                if (pen.Color.A == 0)
                {
                    using (Pen edgePen = new Pen(mainBrush))
                    {
                        context.DrawLine(edgePen, edgeFrom.X, edgeFrom.Y, edgeTo.X, edgeTo.Y);
                    }
                }
                context.FillPath(mainBrush, mainPath);
                mainBrush.Dispose();

                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(sidePoints);
                // The side face uses a brush scaled by 0.5 from the same background, so it is
                // filled differently from the main face.
                Brush sideBrush = background.CreateScaledBrush(sidePath, 0.5f);
                context.FillPath(sideBrush, sidePath);
                sideBrush.Dispose();

                // Face outlines are only stroked when the border is at least partly visible.
                if (pen.Color.A != 0)
                {
                    context.DrawPath(pen, mainPath);
                    context.DrawPath(pen, sidePath);
                }
            }

            int elevation = chartArea.GetElevation();
            if (elevation != 0)
            {
                // The elevation sign and the depth sign together pick which face serves as the
                // cap. With elevation 20 and depth 10, the front face 0 to 3 gets shade 2/3. With
                // elevation -20 and depth 10, the back face 4 to 7 gets shade 1/3. A zero
                // elevation skips the cap entirely.
                bool useFront = elevation > 0 ? depth > 0f : depth <= 0f;
                GraphicsPath cap = new GraphicsPath();
                if (useFront)
                {
                    cap.AddPolygon(new PointF[]
                    {
                        points[0],
                        points[1],
                        points[2],
                        points[3]
                    });
                }
                else
                {
                    cap.AddPolygon(new PointF[]
                    {
                        points[4],
                        points[5],
                        points[6],
                        points[7]
                    });
                }
                background.ApplyShade(cap, elevation > 0 ? 2f / 3f : 1f / 3f);
                dataPoint.GetBorder().Outline(cap);
            }
        }

        // Releases the border pen created at the start, after both the edge pass and the face
        // outlines have used it.
        if (pen != null)
        {
            pen.Dispose();
        }
    }

    #endregion
}

#endregion
