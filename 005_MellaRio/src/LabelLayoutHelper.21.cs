/*
 * Draws one data point as a box from eight projected corners: an outline, two side faces chosen by
 * the chart's X rotation, and an end cap chosen by elevation. DrawShadedCube takes a brush palette
 * and a line format from the point. It strokes every outline with one pen and fills each face with
 * a brush built from that palette and the face's bounds, usually with an extra shading value. A
 * zero sideAccur reduces the box to its quad at corners 0–3. Otherwise all twelve edges are
 * stroked first and faces are painted over them in a fixed order, so later fills cover earlier
 * strokes where they overlap.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// Corners 0–3 form one quad and 4–7 the other, with corner i joined to corner i+4. cube must
    /// hold at least four points when sideAccur is zero and eight otherwise. sideAccur == 0 draws a
    /// flat quad. Its sign otherwise picks which quad becomes the cap.
    /// </summary>
    private static void DrawShadedCube(RenderContext graph, ChartModel chart, DataPoint3 point, PointF[] cube, float sideAccur)
    {
        BrushPalette palette = point.GetBrushPalette();
        // One pen serves every outline. Its alpha also decides whether side faces get outlines
        // (non-zero) or a shared-edge line drawn in the face's brush (zero).
        using (Pen darkPen = StrokeDrawer.CreatePen(point.GetLineFormat()))
        {
            // The 0–3 quad is stroked in both the flat and the box case.
            graph.DrawLine(darkPen, cube[0], cube[1]);
            graph.DrawLine(darkPen, cube[1], cube[2]);
            graph.DrawLine(darkPen, cube[2], cube[3]);
            graph.DrawLine(darkPen, cube[0], cube[3]);

            // The second quad and the four connecting edges complete the wireframe. They are drawn
            // before any fill, so the faces painted later hide whichever edges they cover.
            if (sideAccur != 0.0f)
            {
                graph.DrawLine(darkPen, cube[4], cube[5]);
                graph.DrawLine(darkPen, cube[5], cube[6]);
                graph.DrawLine(darkPen, cube[6], cube[7]);
                graph.DrawLine(darkPen, cube[4], cube[7]);
                graph.DrawLine(darkPen, cube[0], cube[4]);
                graph.DrawLine(darkPen, cube[1], cube[5]);
                graph.DrawLine(darkPen, cube[2], cube[6]);
                graph.DrawLine(darkPen, cube[3], cube[7]);
            }

            // Flat case: only the 0–3 quad is filled, and no rotation test is made.
            if (sideAccur == 0.0f)
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[] { cube[0], cube[1], cube[2], cube[3] });

                Brush frontBrush;
                // The shading value here matches the caps below: 0 for quad 0–3 and 0.6666667 for
                // quad 4–7. Zero or negative elevation uses 0, and positive elevation uses
                // 0.6666667.
                if (chart.GetElevation() <= 0)
                {
                    frontBrush = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(frontPath), 0f);
                }
                else
                {
                    frontBrush = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(frontPath), 0.6666667f);
                }

                graph.FillPath(frontBrush, frontPath);
                // Disposal happens only when CreateBrush returned a brush.
                if (frontBrush != null)
                {
                    frontBrush.Dispose();
                }
                // The outline is stroked after the fill so the fill does not paint over it.
                graph.DrawPath(darkPen, frontPath);
            }
            else
            {
                // With faces named A = 0,1,5,4, B = 1,2,6,5, C = 2,3,7,6 and D = 3,0,4,7, each 45°
                // band fills two neighbouring faces. The first is filled with the palette's
                // default brush and the second with shading 0.5. For example, rotation 100 falls
                // in the 90–135 band: B gets the default brush and C gets 0.5. Values below 0 also
                // land in the first branch, because only "<= 45" is tested there. Values above 360
                // match no branch, so no side faces are filled and only the cap is drawn.
                int rotation = chart.GetRotationX();

                // Rotation 360 joins the 0–45 band. Here A takes the default brush and B takes
                // 0.5.
                if (rotation <= 45 || rotation == 360)
                {
                    GraphicsPath mpath1 = new GraphicsPath();
                    mpath1.AddPolygon(new PointF[] { cube[0], cube[1], cube[5], cube[4] });
                    using (Brush sb1 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath1)))
                    {
                        // With a fully transparent pen no outline will show. Edge 1–5, shared by A
                        // and B, is instead drawn with a pen made from A's brush, before A is
                        // filled over it.
                        if (darkPen.Color.A == 0)
                        {
                            using (Pen p1 = new Pen(sb1))
                                graph.DrawLine(p1, cube[1].X, cube[1].Y, cube[5].X, cube[5].Y);
                        }
                        // A is filled before B, so B's fill covers A where the two projected faces
                        // overlap.
                        graph.FillPath(sb1, mpath1);
                    }

                    GraphicsPath mpath2 = new GraphicsPath();
                    mpath2.AddPolygon(new PointF[] { cube[1], cube[2], cube[6], cube[5] });
                    using (Brush sb2 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath2), 0.5f))
                    {
                        graph.FillPath(sb2, mpath2);
                    }

                    // Both faces are outlined only when the pen is visible, which is the inverse
                    // of the shared-edge line above.
                    if (darkPen.Color.A != 0)
                    {
                        graph.DrawPath(darkPen, mpath1);
                        graph.DrawPath(darkPen, mpath2);
                    }
                }
                else if (rotation > 45 && rotation <= 90)
                {
                    GraphicsPath mpath1 = new GraphicsPath();
                    mpath1.AddPolygon(new PointF[] { cube[1], cube[2], cube[6], cube[5] });
                    using (Brush sb1 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath1)))
                    {
                        if (darkPen.Color.A == 0)
                        {
                            using (Pen p1 = new Pen(sb1))
                                graph.DrawLine(p1, cube[1].X, cube[1].Y, cube[5].X, cube[5].Y);
                        }
                        graph.FillPath(sb1, mpath1);
                    }

                    GraphicsPath mpath2 = new GraphicsPath();
                    mpath2.AddPolygon(new PointF[] { cube[0], cube[1], cube[5], cube[4] });
                    using (Brush sb2 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath2), 0.5f))
                    {
                        graph.FillPath(sb2, mpath2);
                    }

                    if (darkPen.Color.A != 0)
                    {
                        graph.DrawPath(darkPen, mpath1);
                        graph.DrawPath(darkPen, mpath2);
                    }
                }
                else if (rotation > 90 && rotation <= 135)
                {
                    GraphicsPath mpath1 = new GraphicsPath();
                    mpath1.AddPolygon(new PointF[] { cube[1], cube[2], cube[6], cube[5] });
                    using (Brush sb1 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath1)))
                    {
                        if (darkPen.Color.A == 0)
                        {
                            using (Pen p1 = new Pen(sb1))
                                graph.DrawLine(p1, cube[2].X, cube[2].Y, cube[6].X, cube[6].Y);
                        }
                        graph.FillPath(sb1, mpath1);
                    }

                    GraphicsPath mpath2 = new GraphicsPath();
                    mpath2.AddPolygon(new PointF[] { cube[2], cube[3], cube[7], cube[6] });
                    using (Brush sb2 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath2), 0.5f))
                    {
                        graph.FillPath(sb2, mpath2);
                    }

                    if (darkPen.Color.A != 0)
                    {
                        graph.DrawPath(darkPen, mpath1);
                        graph.DrawPath(darkPen, mpath2);
                    }
                }
                else if (rotation > 135 && rotation <= 180)
                {
                    GraphicsPath mpath1 = new GraphicsPath();
                    mpath1.AddPolygon(new PointF[] { cube[2], cube[3], cube[7], cube[6] });
                    using (Brush sb1 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath1)))
                    {
                        if (darkPen.Color.A == 0)
                        {
                            using (Pen p1 = new Pen(sb1))
                                graph.DrawLine(p1, cube[2].X, cube[2].Y, cube[6].X, cube[6].Y);
                        }
                        graph.FillPath(sb1, mpath1);
                    }

                    GraphicsPath mpath2 = new GraphicsPath();
                    mpath2.AddPolygon(new PointF[] { cube[1], cube[2], cube[6], cube[5] });
                    using (Brush sb2 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath2), 0.5f))
                    {
                        graph.FillPath(sb2, mpath2);
                    }

                    if (darkPen.Color.A != 0)
                    {
                        graph.DrawPath(darkPen, mpath1);
                        graph.DrawPath(darkPen, mpath2);
                    }
                }
                else if (rotation > 180 && rotation <= 225)
                {
                    GraphicsPath mpath1 = new GraphicsPath();
                    mpath1.AddPolygon(new PointF[] { cube[2], cube[3], cube[7], cube[6] });
                    using (Brush sb1 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath1)))
                    {
                        if (darkPen.Color.A == 0)
                        {
                            using (Pen p1 = new Pen(sb1))
                                graph.DrawLine(p1, cube[3].X, cube[3].Y, cube[7].X, cube[7].Y);
                        }
                        graph.FillPath(sb1, mpath1);
                    }

                    GraphicsPath mpath2 = new GraphicsPath();
                    mpath2.AddPolygon(new PointF[] { cube[3], cube[0], cube[4], cube[7] });
                    using (Brush sb2 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath2), 0.5f))
                    {
                        graph.FillPath(sb2, mpath2);
                    }

                    if (darkPen.Color.A != 0)
                    {
                        graph.DrawPath(darkPen, mpath1);
                        graph.DrawPath(darkPen, mpath2);
                    }
                }
                else if (rotation > 225 && rotation <= 270)
                {
                    GraphicsPath mpath1 = new GraphicsPath();
                    mpath1.AddPolygon(new PointF[] { cube[3], cube[0], cube[4], cube[7] });
                    using (Brush sb1 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath1)))
                    {
                        if (darkPen.Color.A == 0)
                        {
                            using (Pen p1 = new Pen(sb1))
                                graph.DrawLine(p1, cube[3].X, cube[3].Y, cube[7].X, cube[7].Y);
                        }
                        graph.FillPath(sb1, mpath1);
                    }

                    GraphicsPath mpath2 = new GraphicsPath();
                    mpath2.AddPolygon(new PointF[] { cube[2], cube[3], cube[7], cube[6] });
                    using (Brush sb2 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath2), 0.5f))
                    {
                        graph.FillPath(sb2, mpath2);
                    }

                    if (darkPen.Color.A != 0)
                    {
                        graph.DrawPath(darkPen, mpath1);
                        graph.DrawPath(darkPen, mpath2);
                    }
                }
                else if (rotation > 270 && rotation <= 315)
                {
                    GraphicsPath mpath1 = new GraphicsPath();
                    mpath1.AddPolygon(new PointF[] { cube[3], cube[0], cube[4], cube[7] });
                    using (Brush sb1 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath1)))
                    {
                        if (darkPen.Color.A == 0)
                        {
                            using (Pen p1 = new Pen(sb1))
                                graph.DrawLine(p1, cube[0].X, cube[0].Y, cube[4].X, cube[4].Y);
                        }
                        graph.FillPath(sb1, mpath1);
                    }

                    GraphicsPath mpath2 = new GraphicsPath();
                    mpath2.AddPolygon(new PointF[] { cube[0], cube[1], cube[5], cube[4] });
                    using (Brush sb2 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath2), 0.5f))
                    {
                        graph.FillPath(sb2, mpath2);
                    }

                    if (darkPen.Color.A != 0)
                    {
                        graph.DrawPath(darkPen, mpath1);
                        graph.DrawPath(darkPen, mpath2);
                    }
                }
                else if (rotation > 315 && rotation < 360)
                {
                    GraphicsPath mpath1 = new GraphicsPath();
                    mpath1.AddPolygon(new PointF[] { cube[0], cube[1], cube[5], cube[4] });
                    using (Brush sb1 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath1)))
                    {
                        if (darkPen.Color.A == 0)
                        {
                            using (Pen p1 = new Pen(sb1))
                                graph.DrawLine(p1, cube[0].X, cube[0].Y, cube[4].X, cube[4].Y);
                        }
                        graph.FillPath(sb1, mpath1);
                    }

                    GraphicsPath mpath2 = new GraphicsPath();
                    mpath2.AddPolygon(new PointF[] { cube[3], cube[0], cube[4], cube[7] });
                    using (Brush sb2 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath2), 0.5f))
                    {
                        graph.FillPath(sb2, mpath2);
                    }

                    if (darkPen.Color.A != 0)
                    {
                        graph.DrawPath(darkPen, mpath1);
                        graph.DrawPath(darkPen, mpath2);
                    }
                }

                // The cap is painted last, after the side faces, so it covers them where they
                // overlap. Zero elevation matches neither branch and leaves the box without a cap.
                int elevation = chart.GetElevation();
                if (elevation > 0)
                {
                    // Positive elevation with positive sideAccur caps the 0–3 quad at shading 0.
                    // With negative sideAccur the 4–7 quad is capped at 0.6666667.
                    if (sideAccur > 0.0f)
                    {
                        GraphicsPath mpath3 = new GraphicsPath();
                        mpath3.AddPolygon(new PointF[] { cube[0], cube[1], cube[2], cube[3] });
                        using (Brush sb3 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath3), 0f))
                        {
                            graph.FillPath(sb3, mpath3);
                        }
                        // The cap is outlined regardless of the pen's alpha, unlike the side
                        // faces, which check it first.
                        graph.DrawPath(darkPen, mpath3);
                    }
                    else
                    {
                        GraphicsPath mpath3 = new GraphicsPath();
                        mpath3.AddPolygon(new PointF[] { cube[4], cube[5], cube[6], cube[7] });
                        using (Brush sb3 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath3), 0.6666667f))
                        {
                            graph.FillPath(sb3, mpath3);
                        }
                        graph.DrawPath(darkPen, mpath3);
                    }
                }
                else if (elevation < 0)
                {
                    if (sideAccur > 0.0f)
                    {
                        GraphicsPath mpath3 = new GraphicsPath();
                        mpath3.AddPolygon(new PointF[] { cube[4], cube[5], cube[6], cube[7] });
                        using (Brush sb3 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath3), 0.6666667f))
                        {
                            graph.FillPath(sb3, mpath3);
                        }
                        // Stroked after the fill, as with every face here, so the outline stays on
                        // top.
                        graph.DrawPath(darkPen, mpath3);
                    }
                    else
                    {
                        GraphicsPath mpath3 = new GraphicsPath();
                        mpath3.AddPolygon(new PointF[] { cube[0], cube[1], cube[2], cube[3] });
                        using (Brush sb3 = BrushFactory.CreateBrush(palette, PathConverter.GetBounds(mpath3), 0f))
                        {
                            graph.FillPath(sb3, mpath3);
                        }
                        graph.DrawPath(darkPen, mpath3);
                    }
                }
            }
        }
    }
}
