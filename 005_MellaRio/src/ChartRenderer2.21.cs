internal partial struct ChartRenderer2
{
    /// <summary>
    /// Draws one data point as a box from eight projected corners, where corners 0–3 and 4–7 are
    /// the two end quads and corner i joins corner i+4. It strokes the wire edges first, then fills
    /// the faces chosen by rotation over them, then fills one end quad if elevation is nonzero. The
    /// pen comes from the point's border and the brushes from its color source.
    /// </summary>
    private static void DrawCube(RenderContext context, ChartModel2 model, DataPoint3 point, System.Drawing.PointF[] corners, float depth)
    {
        ColorSource colorSource = point.GetColorSource();
        using (System.Drawing.Pen pen = PenFactory.CreatePen(point.GetBorder()))
        {
            // The outline of quad 0–3 is always stroked, even when depth is zero and the box is
            // flat.
            context.DrawLine(pen, corners[0], corners[1]);
            context.DrawLine(pen, corners[1], corners[2]);
            context.DrawLine(pen, corners[2], corners[3]);
            context.DrawLine(pen, corners[0], corners[3]);
            // With nonzero depth, the other quad and the four edges joining corner i to i+4
            // complete the twelve edges.
            if (depth != 0f)
            {
                context.DrawLine(pen, corners[4], corners[5]);
                context.DrawLine(pen, corners[5], corners[6]);
                context.DrawLine(pen, corners[6], corners[7]);
                context.DrawLine(pen, corners[4], corners[7]);
                context.DrawLine(pen, corners[0], corners[4]);
                context.DrawLine(pen, corners[1], corners[5]);
                context.DrawLine(pen, corners[2], corners[6]);
                context.DrawLine(pen, corners[3], corners[7]);
            }

            // A flat box has only quad 0–3. It is filled, with the third brush argument 0f when
            // elevation is zero or less and 0.6666667f otherwise, then outlined, and the
            // rotation-based faces are skipped.
            if (depth == 0f)
            {
                System.Drawing.Drawing2D.GraphicsPath flatPath = new System.Drawing.Drawing2D.GraphicsPath();
                flatPath.AddPolygon(new System.Drawing.PointF[] { corners[0], corners[1], corners[2], corners[3] });
                System.Drawing.Brush flatBrush;
                if (model.GetElevation() <= 0)
                {
                    flatBrush = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(flatPath), 0f);
                }
                else
                {
                    flatBrush = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(flatPath), 0.6666667f);
                }
                context.FillPath(flatBrush, flatPath);
                if (flatBrush != null)
                {
                    flatBrush.Dispose();
                }
                context.DrawPath(pen, flatPath);
                return;
            }

            // Rotation picks two adjacent side faces and the edge they share, in 45-degree bands.
            // For example, rotation 100 falls in the 90–135 band, giving main face 1,2,6,5, side
            // face 2,3,7,6 and shared edge 2–6.
            int rotation = model.GetRotation();
            int[] mainFace = null;
            int[] sideFace = null;
            int edgeFrom = 0;
            int edgeTo = 0;
            // Values of 45 or less, including negatives, take this branch, and exactly 360 joins
            // them. A value above 360 matches no branch, so mainFace stays null.
            if (rotation <= 45 || rotation == 360)
            {
                mainFace = new int[] { 0, 1, 5, 4 };
                sideFace = new int[] { 1, 2, 6, 5 };
                edgeFrom = 1;
                edgeTo = 5;
            }
            else if (rotation <= 90)
            {
                mainFace = new int[] { 1, 2, 6, 5 };
                sideFace = new int[] { 0, 1, 5, 4 };
                edgeFrom = 1;
                edgeTo = 5;
            }
            else if (rotation <= 135)
            {
                mainFace = new int[] { 1, 2, 6, 5 };
                sideFace = new int[] { 2, 3, 7, 6 };
                edgeFrom = 2;
                edgeTo = 6;
            }
            else if (rotation <= 180)
            {
                mainFace = new int[] { 2, 3, 7, 6 };
                sideFace = new int[] { 1, 2, 6, 5 };
                edgeFrom = 2;
                edgeTo = 6;
            }
            else if (rotation <= 225)
            {
                mainFace = new int[] { 2, 3, 7, 6 };
                sideFace = new int[] { 3, 0, 4, 7 };
                edgeFrom = 3;
                edgeTo = 7;
            }
            else if (rotation <= 270)
            {
                mainFace = new int[] { 3, 0, 4, 7 };
                sideFace = new int[] { 2, 3, 7, 6 };
                edgeFrom = 3;
                edgeTo = 7;
            }
            else if (rotation <= 315)
            {
                mainFace = new int[] { 3, 0, 4, 7 };
                sideFace = new int[] { 0, 1, 5, 4 };
                edgeFrom = 0;
                edgeTo = 4;
            }
            else if (rotation < 360)
            {
                mainFace = new int[] { 0, 1, 5, 4 };
                sideFace = new int[] { 3, 0, 4, 7 };
                edgeFrom = 0;
                edgeTo = 4;
            }

            // When no face was chosen, only the elevation cap further down can still be drawn.
            if (mainFace != null)
            {
                System.Drawing.Drawing2D.GraphicsPath mainPath = new System.Drawing.Drawing2D.GraphicsPath();
                mainPath.AddPolygon(new System.Drawing.PointF[] { corners[mainFace[0]], corners[mainFace[1]], corners[mainFace[2]], corners[mainFace[3]] });
                using (System.Drawing.Brush mainBrush = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(mainPath)))
                {
                    // A border with zero alpha strokes nothing, so the shared edge is drawn with a
                    // pen made from the main face's brush, just before that face is filled.
                    if (pen.Color.A == 0)
                    {
                        using (System.Drawing.Pen edgePen = new System.Drawing.Pen(mainBrush))
                        {
                            context.DrawSegment(edgePen, corners[edgeFrom].X, corners[edgeFrom].Y, corners[edgeTo].X, corners[edgeTo].Y);
                        }
                    }
                    context.FillPath(mainBrush, mainPath);
                }

                System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                sidePath.AddPolygon(new System.Drawing.PointF[] { corners[sideFace[0]], corners[sideFace[1]], corners[sideFace[2]], corners[sideFace[3]] });
                // The side face uses the brush factor 0.5f, while the main face uses the
                // two-argument CreateBrush.
                using (System.Drawing.Brush sideBrush = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(sidePath), 0.5f))
                {
                    context.FillPath(sideBrush, sidePath);
                }

                // Face outlines are drawn last, over both fills, and only when the border is
                // visible.
                if (pen.Color.A != 0)
                {
                    context.DrawPath(pen, mainPath);
                    context.DrawPath(pen, sidePath);
                }
            }

            // At zero elevation no end cap is drawn.
            int elevation = model.GetElevation();
            if (elevation == 0)
            {
                return;
            }

            // The cap is quad 0–3 when the sign of elevation matches the sign of depth, with depth
            // zero or less counting as negative. Elevation 10 with depth 5 gives quad 0–3, and
            // elevation 10 with depth −5 gives quad 4–7.
            bool useFrontFace = (elevation > 0) == !(depth <= 0f);
            System.Drawing.Drawing2D.GraphicsPath capPath = new System.Drawing.Drawing2D.GraphicsPath();
            if (useFrontFace)
            {
                capPath.AddPolygon(new System.Drawing.PointF[] { corners[0], corners[1], corners[2], corners[3] });
            }
            else
            {
                capPath.AddPolygon(new System.Drawing.PointF[] { corners[4], corners[5], corners[6], corners[7] });
            }
            // Quad 0–3 takes the brush factor 0f and quad 4–7 takes 0.6666667f.
            using (System.Drawing.Brush capBrush = BrushPainter.CreateBrush(colorSource, PathBounds.GetBounds(capPath), useFrontFace ? 0f : 0.6666667f))
            {
                context.FillPath(capBrush, capPath);
            }
            // The cap is outlined with the border pen whatever its alpha, unlike the faces above.
            context.DrawPath(pen, capPath);
        }
    }
}
