/*
 * Draws one bar of a chart as a shaded box, or as a flat quad when the width is zero. The bar is
 * given as eight screen points: two four-corner outlines, where pts[i] and pts[i+4] are the ends
 * of one vertical edge. First the wireframe is drawn with the data point's border pen. Then the
 * chart's rotation chooses two side faces to fill, and its elevation chooses the top or bottom
 * cap. Fills come from the data point's gradient settings, with a shade value passed to
 * BrushFactory.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

    internal partial struct BarChartLayout {
        /// <summary>
        /// Needs pts[0..3] when width is zero and pts[0..7] otherwise.
        /// </summary>
        private static void RenderCube(RenderContext g, ChartModel chart, DataPoint3 point, PointF[] pts, float width) {
            GradientSettings fill = point.GetFill();
            using (Pen pen = GraphicsHelper.CreatePen(point.GetBorder()))
            {
                // The outline of pts[0..3] is drawn on every path, including the flat case.
                g.DrawLine(pen, pts[0], pts[1]);
                g.DrawLine(pen, pts[1], pts[2]);
                g.DrawLine(pen, pts[2], pts[3]);
                g.DrawLine(pen, pts[0], pts[3]);

                // With zero width, only the first quad is filled and outlined, and nothing else is
                // drawn.
                if (width == 0f)
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(new PointF[4] { pts[0], pts[1], pts[2], pts[3] });
                    // The flat fill uses shade 0.6666667 when elevation is above zero, and 0
                    // otherwise, including at elevation zero.
                    float flatShade = chart.GetElevation() > 0 ? 0.6666667f : 0f;
                    using (Brush brushFlat = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(path), flatShade))
                        g.FillPath(brushFlat, path);
                    g.DrawPath(pen, path);
                    return;
                }

                g.DrawLine(pen, pts[4], pts[5]);
                g.DrawLine(pen, pts[5], pts[6]);
                g.DrawLine(pen, pts[6], pts[7]);
                g.DrawLine(pen, pts[4], pts[7]);

                // These four lines join each corner pts[i] to its partner pts[i+4].
                g.DrawLine(pen, pts[0], pts[4]);
                g.DrawLine(pen, pts[1], pts[5]);
                g.DrawLine(pen, pts[2], pts[6]);
                g.DrawLine(pen, pts[3], pts[7]);

                // Each side face takes one edge from each quad, so neighbouring faces share a
                // vertical edge, for example left and front share pts[1]–pts[5].
                PointF[] faceLeft = new PointF[4] { pts[0], pts[1], pts[5], pts[4] };
                PointF[] faceFront = new PointF[4] { pts[1], pts[2], pts[6], pts[5] };
                PointF[] faceRight = new PointF[4] { pts[2], pts[3], pts[7], pts[6] };
                PointF[] faceBack = new PointF[4] { pts[3], pts[0], pts[4], pts[7] };

                PointF[] near = null;
                PointF[] far = null;
                int edgeStart = 0;
                int edgeEnd = 0;
                int rotation = chart.GetRotation();
                // Each 45-degree band picks a near face and a far face, plus the vertical edge
                // they share. For example, rotation 100 gives front near, right far and edge
                // pts[2]–pts[6]. A negative rotation falls into the first band. A rotation above
                // 360 matches no band, so no side faces are filled.
                if (rotation <= 45 || rotation == 360)
                {
                    near = faceLeft; far = faceFront; edgeStart = 1; edgeEnd = 5;
                }
                else if (rotation <= 90)
                {
                    near = faceFront; far = faceLeft; edgeStart = 1; edgeEnd = 5;
                }
                else if (rotation <= 135)
                {
                    near = faceFront; far = faceRight; edgeStart = 2; edgeEnd = 6;
                }
                else if (rotation <= 180)
                {
                    near = faceRight; far = faceFront; edgeStart = 2; edgeEnd = 6;
                }
                else if (rotation <= 225)
                {
                    near = faceRight; far = faceBack; edgeStart = 3; edgeEnd = 7;
                }
                else if (rotation <= 270)
                {
                    near = faceBack; far = faceRight; edgeStart = 3; edgeEnd = 7;
                }
                else if (rotation <= 315)
                {
                    near = faceBack; far = faceLeft; edgeStart = 0; edgeEnd = 4;
                }
                else if (rotation < 360)
                {
                    near = faceLeft; far = faceBack; edgeStart = 0; edgeEnd = 4;
                }

                if (near != null)
                {
                    GraphicsPath nearPath = new GraphicsPath();
                    nearPath.AddPolygon(near);
                    using (Brush brushNear = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(nearPath)))
                    {
                        // If the border pen is fully transparent, the shared edge is drawn with
                        // the near face's brush.
                        if (pen.Color.A == 0)
                        {
                            using (Pen edgePen = new Pen(brushNear))
                                g.DrawLine(edgePen, pts[edgeStart].X, pts[edgeStart].Y, pts[edgeEnd].X, pts[edgeEnd].Y);
                        }
                        g.FillPath(brushNear, nearPath);
                    }

                    GraphicsPath farPath = new GraphicsPath();
                    farPath.AddPolygon(far);
                    // The far face uses shade 0.5, while the near face is filled with no shade
                    // argument.
                    using (Brush brushFar = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(farPath), 0.5f))
                        g.FillPath(brushFar, farPath);

                    // Face outlines are drawn after the fills so the fills do not cover them, and
                    // only when the pen is visible.
                    if (pen.Color.A != 0)
                    {
                        g.DrawPath(pen, nearPath);
                        g.DrawPath(pen, farPath);
                    }
                }

                PointF[] cap = null;
                float shade = 0f;
                int elevation = chart.GetElevation();
                // Elevation zero leaves cap null, so no cap is drawn.
                if (elevation > 0)
                {
                    // Width is nonzero here because zero returned earlier. Positive width with
                    // positive elevation caps pts[0..3] at shade 0, and negative width caps
                    // pts[4..7] at shade 0.6666667. Negative elevation reverses this.
                    if (width > 0f)
                    {
                        cap = new PointF[4] { pts[0], pts[1], pts[2], pts[3] };
                        shade = 0f;
                    }
                    else
                    {
                        cap = new PointF[4] { pts[4], pts[5], pts[6], pts[7] };
                        shade = 0.6666667f;
                    }
                }
                else if (elevation < 0)
                {
                    if (width > 0f)
                    {
                        cap = new PointF[4] { pts[4], pts[5], pts[6], pts[7] };
                        shade = 0.6666667f;
                    }
                    else
                    {
                        cap = new PointF[4] { pts[0], pts[1], pts[2], pts[3] };
                        shade = 0f;
                    }
                }

                if (cap != null)
                {
                    GraphicsPath capPath = new GraphicsPath();
                    capPath.AddPolygon(cap);
                    using (Brush brushCap = BrushFactory.CreateBrush(fill, PathConverter.GetBounds(capPath), shade))
                        g.FillPath(brushCap, capPath);
                    // The cap is painted last, so it covers the side faces where they overlap.
                    g.DrawPath(pen, capPath);
                }
            }
        }
    }
