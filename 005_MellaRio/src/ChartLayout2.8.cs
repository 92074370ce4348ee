internal partial struct ChartLayout2 {
    /// <summary>
    /// Draws one data point as a quadrilateral prism from eight projected corners, where 0–3 form
    /// one face and 4–7 the opposite face. It first outlines every edge, then fills whichever front
    /// and side faces the X rotation selects, then fills one cap according to the elevation sign.
    /// If depth is zero, it only fills and outlines the single face 0–3. When depth is nonzero, the
    /// corners array must hold at least eight points; when depth is zero, it needs four.
    /// </summary>
    private static void DrawPieSlice(IGraphicsCanvas canvas, ChartModel chart, DataPoint2 dataPoint, System.Drawing.PointF[] corners, float depth) {
        LegendLineSource fillSource = dataPoint.GetFillSource();
        bool shaded = dataPoint.IsShaded();
        // One border pen is shared by every outline below and is disposed when the method returns,
        // including on the early returns in the cap branches.
        using (System.Drawing.Pen pen = LineRenderer.CreatePen(dataPoint.GetBorder())) {
            // The outline of face 0–3 is drawn before any fill, so later fills may cover parts of
            // it; the selected faces are outlined again afterwards when the pen is visible.
            canvas.DrawLineF(pen, corners[0], corners[1], -1, -1);
            canvas.DrawLineF(pen, corners[1], corners[2], -1, -1);
            canvas.DrawLineF(pen, corners[2], corners[3], -1, -1);
            canvas.DrawLineF(pen, corners[0], corners[3], -1, -1);
            // Only a prism with real depth has a second face and the four connecting edges (0–4,
            // 1–5, 2–6, 3–7).
            if (depth != 0f) {
                canvas.DrawLineF(pen, corners[4], corners[5], -1, -1);
                canvas.DrawLineF(pen, corners[5], corners[6], -1, -1);
                canvas.DrawLineF(pen, corners[6], corners[7], -1, -1);
                canvas.DrawLineF(pen, corners[4], corners[7], -1, -1);
                canvas.DrawLineF(pen, corners[0], corners[4], -1, -1);
                canvas.DrawLineF(pen, corners[1], corners[5], -1, -1);
                canvas.DrawLineF(pen, corners[2], corners[6], -1, -1);
                canvas.DrawLineF(pen, corners[3], corners[7], -1, -1);
            }
            // The X rotation is split into 45-degree sectors, and each sector fixes which two of
            // the four side faces are treated as front and side. Values up to 45 (including
            // negatives) and exactly 360 share the first branch. Values above 360 match no sector,
            // so only the cap step below runs.
            if (depth != 0f) {
                // For rotations up to 45 (or exactly 360), face 0-1-5-4 is the front and 1-2-6-5
                // is the side.
                if (chart.GetRotationX() <= 45 || chart.GetRotationX() == 360) {
                    // The polygon is built before the brush because the brush is sized from this
                    // path's bounds.
                    System.Drawing.Drawing2D.GraphicsPath frontPath = new System.Drawing.Drawing2D.GraphicsPath();
                    frontPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[0],
                        corners[1],
                        corners[5],
                        corners[4]
                    });
                    // The front face uses the face brush, which takes no shade factor; side faces
                    // below all pass 0.5, so the front and side read as differently lit.
                    using (System.Drawing.Brush frontBrush = BrushFactory2.CreateFaceBrush(fillSource, FontFamilyResolver.GetBounds(frontPath), shaded)) {
                        // With a fully transparent border, the edge shared by the front and side
                        // faces is painted in the front face's own brush, so the two fills meet
                        // along a coloured line instead of a gap.
                        if (pen.Color.A == 0) {
                            using (System.Drawing.Pen edgePen = new System.Drawing.Pen(frontBrush)) {
                                canvas.DrawLineFloats(edgePen, corners[1].X, corners[1].Y, corners[5].X, corners[5].Y, -1, -1);
                            }
                        }
                        // The front fill is drawn after that seam line, so the line only shows
                        // where the fill does not reach.
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    // The side face shares the edge 1–5 with the front face in this sector.
                    System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                    sidePath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[1],
                        corners[2],
                        corners[6],
                        corners[5]
                    });
                    // A shade of 0.5 is used for every side face in all eight sectors.
                    using (System.Drawing.Brush sideBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(sidePath), 0.5f, shaded)) {
                        canvas.FillPath(sideBrush, sidePath);
                    }
                    // Outlines are only redrawn over the fills when the border pen has any
                    // opacity, which matches the seam-line case above in reverse.
                    if (pen.Color.A != 0) {
                        canvas.DrawPathSimple(pen, frontPath);
                        canvas.DrawPathSimple(pen, sidePath);
                    }
                }
                else if (chart.GetRotationX() > 45 && chart.GetRotationX() <= 90) {
                    // From 45 to 90 the faces swap: 1-2-6-5 becomes the front and 0-1-5-4 the
                    // side, and the seam stays on edge 1–5.
                    System.Drawing.Drawing2D.GraphicsPath frontPath = new System.Drawing.Drawing2D.GraphicsPath();
                    frontPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[1],
                        corners[2],
                        corners[6],
                        corners[5]
                    });
                    using (System.Drawing.Brush frontBrush = BrushFactory2.CreateFaceBrush(fillSource, FontFamilyResolver.GetBounds(frontPath), shaded)) {
                        if (pen.Color.A == 0) {
                            using (System.Drawing.Pen edgePen = new System.Drawing.Pen(frontBrush)) {
                                canvas.DrawLineFloats(edgePen, corners[1].X, corners[1].Y, corners[5].X, corners[5].Y, -1, -1);
                            }
                        }
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                    sidePath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[0],
                        corners[1],
                        corners[5],
                        corners[4]
                    });
                    using (System.Drawing.Brush sideBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(sidePath), 0.5f, shaded)) {
                        canvas.FillPath(sideBrush, sidePath);
                    }
                    if (pen.Color.A != 0) {
                        canvas.DrawPathSimple(pen, frontPath);
                        canvas.DrawPathSimple(pen, sidePath);
                    }
                }
                else if (chart.GetRotationX() > 90 && chart.GetRotationX() <= 135) {
                    // From 90 to 135 the front stays 1-2-6-5, but the side moves to 2-3-7-6, so
                    // the seam moves to edge 2–6.
                    System.Drawing.Drawing2D.GraphicsPath frontPath = new System.Drawing.Drawing2D.GraphicsPath();
                    frontPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[1],
                        corners[2],
                        corners[6],
                        corners[5]
                    });
                    using (System.Drawing.Brush frontBrush = BrushFactory2.CreateFaceBrush(fillSource, FontFamilyResolver.GetBounds(frontPath), shaded)) {
                        if (pen.Color.A == 0) {
                            using (System.Drawing.Pen edgePen = new System.Drawing.Pen(frontBrush)) {
                                canvas.DrawLineFloats(edgePen, corners[2].X, corners[2].Y, corners[6].X, corners[6].Y, -1, -1);
                            }
                        }
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                    sidePath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[2],
                        corners[3],
                        corners[7],
                        corners[6]
                    });
                    using (System.Drawing.Brush sideBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(sidePath), 0.5f, shaded)) {
                        canvas.FillPath(sideBrush, sidePath);
                    }
                    if (pen.Color.A != 0) {
                        canvas.DrawPathSimple(pen, frontPath);
                        canvas.DrawPathSimple(pen, sidePath);
                    }
                }
                else if (chart.GetRotationX() > 135 && chart.GetRotationX() <= 180) {
                    // From 135 to 180 the front is 2-3-7-6 and the side is 1-2-6-5, with the seam
                    // still on edge 2–6.
                    System.Drawing.Drawing2D.GraphicsPath frontPath = new System.Drawing.Drawing2D.GraphicsPath();
                    frontPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[2],
                        corners[3],
                        corners[7],
                        corners[6]
                    });
                    using (System.Drawing.Brush frontBrush = BrushFactory2.CreateFaceBrush(fillSource, FontFamilyResolver.GetBounds(frontPath), shaded)) {
                        if (pen.Color.A == 0) {
                            using (System.Drawing.Pen edgePen = new System.Drawing.Pen(frontBrush)) {
                                canvas.DrawLineFloats(edgePen, corners[2].X, corners[2].Y, corners[6].X, corners[6].Y, -1, -1);
                            }
                        }
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                    sidePath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[1],
                        corners[2],
                        corners[6],
                        corners[5]
                    });
                    using (System.Drawing.Brush sideBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(sidePath), 0.5f, shaded)) {
                        canvas.FillPath(sideBrush, sidePath);
                    }
                    if (pen.Color.A != 0) {
                        canvas.DrawPathSimple(pen, frontPath);
                        canvas.DrawPathSimple(pen, sidePath);
                    }
                }
                else if (chart.GetRotationX() > 180 && chart.GetRotationX() <= 225) {
                    // From 180 to 225 the front is 2-3-7-6 and the side is 3-0-4-7, so the seam
                    // moves to edge 3–7.
                    System.Drawing.Drawing2D.GraphicsPath frontPath = new System.Drawing.Drawing2D.GraphicsPath();
                    frontPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[2],
                        corners[3],
                        corners[7],
                        corners[6]
                    });
                    using (System.Drawing.Brush frontBrush = BrushFactory2.CreateFaceBrush(fillSource, FontFamilyResolver.GetBounds(frontPath), shaded)) {
                        if (pen.Color.A == 0) {
                            using (System.Drawing.Pen edgePen = new System.Drawing.Pen(frontBrush)) {
                                canvas.DrawLineFloats(edgePen, corners[3].X, corners[3].Y, corners[7].X, corners[7].Y, -1, -1);
                            }
                        }
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                    sidePath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[3],
                        corners[0],
                        corners[4],
                        corners[7]
                    });
                    using (System.Drawing.Brush sideBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(sidePath), 0.5f, shaded)) {
                        canvas.FillPath(sideBrush, sidePath);
                    }
                    if (pen.Color.A != 0) {
                        canvas.DrawPathSimple(pen, frontPath);
                        canvas.DrawPathSimple(pen, sidePath);
                    }
                }
                else if (chart.GetRotationX() > 225 && chart.GetRotationX() <= 270) {
                    // From 225 to 270 the front is 3-0-4-7 and the side is 2-3-7-6, with the seam
                    // on edge 3–7.
                    System.Drawing.Drawing2D.GraphicsPath frontPath = new System.Drawing.Drawing2D.GraphicsPath();
                    frontPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[3],
                        corners[0],
                        corners[4],
                        corners[7]
                    });
                    using (System.Drawing.Brush frontBrush = BrushFactory2.CreateFaceBrush(fillSource, FontFamilyResolver.GetBounds(frontPath), shaded)) {
                        if (pen.Color.A == 0) {
                            using (System.Drawing.Pen edgePen = new System.Drawing.Pen(frontBrush)) {
                                canvas.DrawLineFloats(edgePen, corners[3].X, corners[3].Y, corners[7].X, corners[7].Y, -1, -1);
                            }
                        }
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                    sidePath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[2],
                        corners[3],
                        corners[7],
                        corners[6]
                    });
                    using (System.Drawing.Brush sideBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(sidePath), 0.5f, shaded)) {
                        canvas.FillPath(sideBrush, sidePath);
                    }
                    if (pen.Color.A != 0) {
                        canvas.DrawPathSimple(pen, frontPath);
                        canvas.DrawPathSimple(pen, sidePath);
                    }
                }
                else if (chart.GetRotationX() > 270 && chart.GetRotationX() <= 315) {
                    // From 270 to 315 the front is 3-0-4-7 and the side is 0-1-5-4, so the seam
                    // moves to edge 0–4.
                    System.Drawing.Drawing2D.GraphicsPath frontPath = new System.Drawing.Drawing2D.GraphicsPath();
                    frontPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[3],
                        corners[0],
                        corners[4],
                        corners[7]
                    });
                    using (System.Drawing.Brush frontBrush = BrushFactory2.CreateFaceBrush(fillSource, FontFamilyResolver.GetBounds(frontPath), shaded)) {
                        if (pen.Color.A == 0) {
                            using (System.Drawing.Pen edgePen = new System.Drawing.Pen(frontBrush)) {
                                canvas.DrawLineFloats(edgePen, corners[0].X, corners[0].Y, corners[4].X, corners[4].Y, -1, -1);
                            }
                        }
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                    sidePath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[0],
                        corners[1],
                        corners[5],
                        corners[4]
                    });
                    using (System.Drawing.Brush sideBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(sidePath), 0.5f, shaded)) {
                        canvas.FillPath(sideBrush, sidePath);
                    }
                    if (pen.Color.A != 0) {
                        canvas.DrawPathSimple(pen, frontPath);
                        canvas.DrawPathSimple(pen, sidePath);
                    }
                }
                else if (chart.GetRotationX() > 315 && chart.GetRotationX() < 360) {
                    // From 315 up to but not including 360 the front is 0-1-5-4 and the side is
                    // 3-0-4-7, with the seam on edge 0–4.
                    System.Drawing.Drawing2D.GraphicsPath frontPath = new System.Drawing.Drawing2D.GraphicsPath();
                    frontPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[0],
                        corners[1],
                        corners[5],
                        corners[4]
                    });
                    using (System.Drawing.Brush frontBrush = BrushFactory2.CreateFaceBrush(fillSource, FontFamilyResolver.GetBounds(frontPath), shaded)) {
                        if (pen.Color.A == 0) {
                            using (System.Drawing.Pen edgePen = new System.Drawing.Pen(frontBrush)) {
                                canvas.DrawLineFloats(edgePen, corners[0].X, corners[0].Y, corners[4].X, corners[4].Y, -1, -1);
                            }
                        }
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                    sidePath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[3],
                        corners[0],
                        corners[4],
                        corners[7]
                    });
                    using (System.Drawing.Brush sideBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(sidePath), 0.5f, shaded)) {
                        canvas.FillPath(sideBrush, sidePath);
                    }
                    if (pen.Color.A != 0) {
                        canvas.DrawPathSimple(pen, frontPath);
                        canvas.DrawPathSimple(pen, sidePath);
                    }
                }
                // After the sides, one cap is added: a positive elevation shows a cap, a negative
                // elevation shows the other, and zero elevation adds nothing and falls out of the
                // method.
                if (chart.GetElevation() > 0) {
                    // Depth is nonzero inside this block, so this branch handles a negative depth.
                    // For a positive elevation it caps with face 4–7 at shade 0.6666667, while a
                    // positive depth caps with face 0–3 at full shade 1.
                    if (depth <= 0f) {
                        System.Drawing.Drawing2D.GraphicsPath capPath = new System.Drawing.Drawing2D.GraphicsPath();
                        capPath.AddPolygon(new System.Drawing.PointF[]
                        {
                            corners[4],
                            corners[5],
                            corners[6],
                            corners[7]
                        });
                        // Shade 0.6666667 matches the value the flat case uses for a positive
                        // elevation, so capped and flat slices share a tone.
                        using (System.Drawing.Brush capBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(capPath), 0.6666667f, shaded)) {
                            canvas.FillPath(capBrush, capPath);
                        }
                        canvas.DrawPathSimple(pen, capPath);
                        return;
                    }
                    // A positive depth with a positive elevation caps with face 0–3 at shade 1,
                    // the brightest value used in this method.
                    System.Drawing.Drawing2D.GraphicsPath topPath = new System.Drawing.Drawing2D.GraphicsPath();
                    topPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[0],
                        corners[1],
                        corners[2],
                        corners[3]
                    });
                    using (System.Drawing.Brush topBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(topPath), 1f, shaded)) {
                        canvas.FillPath(topBrush, topPath);
                    }
                    canvas.DrawPathSimple(pen, topPath);
                    return;
                }
                else if (chart.GetElevation() < 0) {
                    // For a negative elevation the roles flip: a negative depth caps with face 0–3
                    // at shade 0, and a positive depth caps with face 4–7 at 0.6666667.
                    if (depth <= 0f) {
                        System.Drawing.Drawing2D.GraphicsPath capPath = new System.Drawing.Drawing2D.GraphicsPath();
                        capPath.AddPolygon(new System.Drawing.PointF[]
                        {
                            corners[0],
                            corners[1],
                            corners[2],
                            corners[3]
                        });
                        // Shade 0 is the darkest value passed anywhere in this method; the flat
                        // case also uses it when the elevation is zero or negative.
                        using (System.Drawing.Brush capBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(capPath), 0f, shaded)) {
                            canvas.FillPath(capBrush, capPath);
                        }
                        canvas.DrawPathSimple(pen, capPath);
                        return;
                    }
                    // A positive depth with a negative elevation shows face 4–7.
                    System.Drawing.Drawing2D.GraphicsPath bottomPath = new System.Drawing.Drawing2D.GraphicsPath();
                    bottomPath.AddPolygon(new System.Drawing.PointF[]
                    {
                        corners[4],
                        corners[5],
                        corners[6],
                        corners[7]
                    });
                    using (System.Drawing.Brush bottomBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(bottomPath), 0.6666667f, shaded)) {
                        canvas.FillPath(bottomBrush, bottomPath);
                    }
                    canvas.DrawPathSimple(pen, bottomPath);
                    return;
                }
            }
            else {
                // With zero depth there is only face 0–3, so it is filled and outlined without any
                // choice by rotation.
                System.Drawing.Drawing2D.GraphicsPath facePath = new System.Drawing.Drawing2D.GraphicsPath();
                facePath.AddPolygon(new System.Drawing.PointF[]
                {
                    corners[0],
                    corners[1],
                    corners[2],
                    corners[3]
                });
                // The brush is declared outside the branches so a single FillPath and Dispose
                // serve both elevation cases.
                System.Drawing.Brush faceBrush;
                // Only a positive elevation gets the lighter 0.6666667 shade; zero and negative
                // elevations both use 0.
                if (chart.GetElevation() > 0) {
                    faceBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(facePath), 0.6666667f, shaded);
                } else {
                    faceBrush = BrushFactory2.CreateSideBrush(fillSource, FontFamilyResolver.GetBounds(facePath), 0f, shaded);
                }
                canvas.FillPath(faceBrush, facePath);
                // Disposal is manual here instead of a using block because the brush is assigned
                // in two branches.
                faceBrush?.Dispose();
                canvas.DrawPathSimple(pen, facePath);
            }
        }
    }

    /// <summary>
    /// Samples the top and bottom outlines of an elliptical prism as two tables keyed by whole
    /// degrees 0–360, then hands them to DrawSurface together with depthOffset. The top table is
    /// scaled by topScale, and the bottom table by bottomScale and shifted down by depthOffset.
    /// </summary>
    private static void BuildSurfacePoints(IGraphicsCanvas canvas, DataPoint2 dataPoint, ChartModel chart, float left, float width, float radius, float offset, float depthOffset, float bottomScale, float topScale) {
        // Each sampled X is measured against the plot area's horizontal centre, not the shape's
        // own centre.
        float centerLine = chart.GetPlotArea().GetCenterX();
        dataPoint.GetSeries().GetIndex();
        // The keys are boxed ints 0–360, and DrawSurface and DrawArcCurve look them up by integer
        // degree, so the key type must stay int.
        System.Collections.Hashtable topPoints = new System.Collections.Hashtable();
        System.Collections.Hashtable bottomPoints = new System.Collections.Hashtable();
        // Centre of the shape's horizontal extent, for example left 100 and width 80 gives 140.
        float center = left + width / 2f;
        // Only half the turn is computed: each step i fills key i and its mirror 360 - i, which
        // share the same cosine and sine magnitude. Together they cover all 361 keys 0–360. At i =
        // 180 both keys are 180, and the ContainsKey checks stop the second Add from throwing.
        for (int i = 0; i <= 180; i++) {
            // Converts degrees to radians, for example i = 90 gives about 1.5708.
            double angle = (double)i * 3.141592653589793 / 180.0;
            // The vertical extent follows sine: 0 at 0 and 180 degrees, and the full radius at 90.
            float value = (float)((double)radius * System.Math.Sin(angle));
            // X runs along the horizontal axis by cosine. With centre 140, width 80 and topScale
            // 1, i = 0 gives 180, i = 90 gives 140 and i = 180 gives 100.
            float x = (float)((double)center + (double)(width * topScale) / 2.0 * System.Math.Cos(angle));
            // Points left of or on the plot centre use corner slots 0 and 3, and points right of
            // it use 1 and 2. The span is twice the distance to that centre, so with centre 140, i
            // = 0 at X 180 gives span 80.
            if ((double)x <= (double)centerLine) {
                float span = 2f * (centerLine - x);
                // Key 360 - i covers 180–360 and uses slot 0 (or 1 on the right); key i covers
                // 0–180 and uses slot 3 (or 2). GetEdgePoint applies the same slot rule, so its
                // points line up with these tables.
                if (!topPoints.ContainsKey(360 - i)) {
                    topPoints.Add(360 - i, GetRotatedCorner(chart, offset, span, value * topScale, 0));
                }
                if (!topPoints.ContainsKey(i)) {
                    topPoints.Add(i, GetRotatedCorner(chart, offset, span, value * topScale, 3));
                }
            }
            else {
                float span = 2f * (x - centerLine);
                if (!topPoints.ContainsKey(360 - i)) {
                    topPoints.Add(360 - i, GetRotatedCorner(chart, offset, span, value * topScale, 1));
                }
                if (!topPoints.ContainsKey(i)) {
                    topPoints.Add(i, GetRotatedCorner(chart, offset, span, value * topScale, 2));
                }
            }
            // The bottom outline repeats the same sampling with bottomScale, so a narrower or
            // wider base gives a tapered side.
            x = (float)((double)center + (double)(width * bottomScale) / 2.0 * System.Math.Cos(angle));
            if ((double)x <= (double)centerLine) {
                float span = 2f * (centerLine - x);
                if (!bottomPoints.ContainsKey(360 - i)) {
                    // PointF is a struct, so the returned value is a local copy that can be
                    // shifted before it is stored.
                    System.Drawing.PointF point = GetRotatedCorner(chart, offset, span, value * bottomScale, 0);
                    // Only Y moves: the bottom outline sits depthOffset below the top, and a
                    // negative offset places it above.
                    point.Y += depthOffset;
                    bottomPoints.Add(360 - i, point);
                }
                if (!bottomPoints.ContainsKey(i)) {
                    System.Drawing.PointF point = GetRotatedCorner(chart, offset, span, value * bottomScale, 3);
                    point.Y += depthOffset;
                    bottomPoints.Add(i, point);
                }
            }
            else {
                float span = 2f * (x - centerLine);
                if (!bottomPoints.ContainsKey(360 - i)) {
                    System.Drawing.PointF point = GetRotatedCorner(chart, offset, span, value * bottomScale, 1);
                    point.Y += depthOffset;
                    bottomPoints.Add(360 - i, point);
                }
                if (!bottomPoints.ContainsKey(i)) {
                    System.Drawing.PointF point = GetRotatedCorner(chart, offset, span, value * bottomScale, 2);
                    point.Y += depthOffset;
                    bottomPoints.Add(i, point);
                }
            }
        }
        // Drawing is deferred until both tables hold all 361 keys, because DrawSurface reads every
        // key from 0 to 360.
        DrawSurface(canvas, dataPoint, topPoints, bottomPoints, depthOffset);
    }

    /// <summary>
    /// Returns the single top-outline point at the given angle in degrees, using the same
    /// corner-slot rule as BuildSurfacePoints. The vertical extent here is recomputed as half the
    /// width times sine, and X uses the unscaled width, so only the vertical term is multiplied by
    /// topScale.
    /// </summary>
    private static System.Drawing.PointF GetEdgePoint(IGraphicsCanvas canvas, DataPoint2 dataPoint, ChartModel chart, float left, float width, float radius, float offset, float depthOffset, float bottomScale, float topScale, double degrees) {
        float centerLine = chart.GetPlotArea().GetCenterX();
        float center = left + width / 2f;
        double angle = degrees * 3.141592653589793 / 180.0;
        // The incoming radius is replaced, so the vertical extent always follows the width. For
        // example, width 80 at 90 degrees gives 40, and at 30 degrees gives 20.
        radius = (float)((double)(width / 2f) * System.Math.Sin(angle));
        // With centre 140 and width 80, 60 degrees gives X = 140 + 40 × 0.5 = 160.
        float x = (float)((double)center + (double)width / 2.0 * System.Math.Cos(angle));
        if ((double)x <= (double)centerLine) {
            float span = 2f * (centerLine - x);
            // Angles from 180 to 360 inclusive map to slots 0/1, like the 360 - i keys in
            // BuildSurfacePoints, and all other angles map to slots 3/2. An angle of exactly 180
            // therefore takes the first branch.
            if (degrees >= 180.0 && degrees <= 360.0) {
                return GetRotatedCorner(chart, offset, span, radius * topScale, 0);
            }
            return GetRotatedCorner(chart, offset, span, radius * topScale, 3);
        }
        else {
            float span = 2f * (x - centerLine);
            if (degrees >= 180.0 && degrees <= 360.0) {
                return GetRotatedCorner(chart, offset, span, radius * topScale, 1);
            }
            return GetRotatedCorner(chart, offset, span, radius * topScale, 2);
        }
    }

    /// <summary>
    /// Paints an elliptical prism from the two 361-key outline tables. It first fills the visible
    /// half of the curved side as narrow shaded bands, then fills and outlines the cap chosen by
    /// elevation and depth sign, and finally draws the two vertical silhouette lines. The tables
    /// must contain every key from 0 to 360, or the unboxing casts below throw.
    /// </summary>
    private static void DrawSurface(IGraphicsCanvas canvas, DataPoint2 dataPoint, System.Collections.Hashtable topPoints, System.Collections.Hashtable bottomPoints, float depth) {
        dataPoint.GetSeries().GetIndex();
        ChartModel chart = dataPoint.GetChart();
        LegendLineSource fillSource = dataPoint.GetFillSource();
        int rotation = chart.GetRotationX();
        System.Drawing.PointF topRight;
        System.Drawing.PointF topLeft;
        int topRightIndex;
        int topLeftIndex;
        // The leftmost and rightmost points by X mark where the side silhouette meets each
        // outline. Their keys also bound the arc that DrawArcCurve traces.
        FindExtremePoints(topPoints, out topRight, out topLeft, out topRightIndex, out topLeftIndex);
        System.Drawing.PointF bottomRight;
        System.Drawing.PointF bottomLeft;
        int bottomRightIndex;
        int bottomLeftIndex;
        FindExtremePoints(bottomPoints, out bottomRight, out bottomLeft, out bottomRightIndex, out bottomLeftIndex);
        // The curved side exists only with nonzero depth. It is swept across 180 degrees starting
        // at 180 plus the rotation, so the visible half turns with the chart.
        if (depth != 0f) {
            int startAngle = 180;
            int endAngle = 360;
            float shade = 0.5f;
            // Bands are nominally 7.5 degrees wide, giving 24 bands over the half turn before the
            // widening rules below.
            float step = 7.5f;
            // A float is used because band edges can fall on half degrees, for example 187.5.
            float angle = (float)(180 + rotation);
            while (angle <= (float)(endAngle + rotation)) {
                // Fractional angles are truncated to integer keys, for example 187.5 reads key
                // 187, and the modulo wraps angles past 360 back into 0–359.
                int index = (int)(angle % 360f);
                System.Drawing.PointF topStart = (System.Drawing.PointF)topPoints[index];
                System.Drawing.PointF bottomStart = (System.Drawing.PointF)bottomPoints[index];
                // The first band starts exactly at the left silhouette instead of at the sampled
                // key, so the side fill meets the vertical edge line drawn at the end.
                if (angle == (float)(startAngle + rotation)) {
                    topStart = topLeft;
                    bottomStart = bottomLeft;
                }
                float sweep = step;
                // At set offsets from 180 the band is doubled to 15 degrees. Some offsets double
                // only in certain rotation ranges, while 90, 180, 270, 360 and 450 always double.
                // For example, with rotation 0 the band starting at 225 (offset 45) reaches 240.
                if (angle - (float)startAngle == 45f && rotation <= 30 || angle - (float)startAngle == 135f && rotation > 30 || angle - (float)startAngle == 90f || angle - (float)startAngle == 180f || (angle - (float)startAngle == 225f && rotation > 120) || angle - (float)startAngle == 270f || (angle - (float)startAngle == 315f && rotation > 210) || angle - (float)startAngle == 360f || (angle - (float)startAngle == 405f && rotation > 300) || angle - (float)startAngle == 450f) {
                    sweep = 2f * step;
                }
                // The first band is shortened so later band edges land on multiples of 7.5. For
                // example, rotation 20 starts at 200 with sweep 7.5 - 5 = 2.5, so the next band
                // starts at 202.5 = 27 × 7.5. This overrides any doubling chosen above.
                if (angle == (float)(startAngle + rotation)) {
                    sweep = step - rotation % step;
                }
                // The end key is clamped to the sweep limit so the last band does not run past 180
                // plus the half turn.
                int endIndex = (angle + sweep > (float)(endAngle + rotation)) ? ((endAngle + rotation) % 360) : ((int)((angle + sweep) % 360f));
                System.Drawing.PointF topEnd = (System.Drawing.PointF)topPoints[endIndex];
                System.Drawing.PointF bottomEnd = (System.Drawing.PointF)bottomPoints[endIndex];
                // The last band ends on the right silhouette, just as the first band starts on the
                // left one.
                if (angle + sweep >= (float)(endAngle + rotation)) {
                    topEnd = topRight;
                    bottomEnd = bottomRight;
                }
                // Each band is a quadrilateral from the top arc segment down to the matching
                // bottom segment.
                System.Drawing.Drawing2D.GraphicsPath bandPath = new System.Drawing.Drawing2D.GraphicsPath();
                bandPath.AddLine(topStart, topEnd);
                bandPath.AddLine(topEnd, bottomEnd);
                bandPath.AddLine(bottomEnd, bottomStart);
                bandPath.AddLine(bottomStart, topStart);
                // The shade rises linearly with the angle offset from 180 up to a peak and then
                // falls. Both the peak offset and the formula depend on the rotation bucket. A
                // rotation outside 0–360 matches no bucket and keeps the previous value, which
                // starts at 0.5.
                if (rotation >= 0 && rotation <= 30) {
                    if (angle - (float)startAngle < 45f) {
                        // For rotation 0–30: offset 0 gives 0.75 and offset 30 gives about 0.917.
                        // Offset 45 takes the falling branch, 1.125 - 0.125 = 1.0, and offset 180
                        // gives 0.625.
                        shade = 0.75f + 0.5f * ((angle - (float)startAngle) / 90f);
                    }
                    else {
                        shade = 1.125f - 0.5f * ((angle - (float)startAngle) / 180f);
                    }
                }
                else if (rotation > 30 && rotation <= 120) {
                    // For rotation 31–120 the peak is at offset 135. For example, rotation 60
                    // starts at offset 60 with shade about 0.792, and offset 135 gives 1.375 -
                    // 0.375 = 1.0.
                    if (angle - (float)startAngle < 135f) {
                        shade = 0.625f + 0.5f * ((angle - (float)startAngle) / 180f);
                    }
                    else {
                        shade = 1.375f - 0.5f * ((angle - (float)startAngle) / 180f);
                    }
                }
                else if (rotation > 120 && rotation <= 210) {
                    if (angle - (float)startAngle < 225f) {
                        shade = 0.625f + 0.5f * ((angle - (float)startAngle - 90f) / 180f);
                    }
                    else {
                        shade = 1.375f - 0.5f * ((angle - (float)startAngle - 90f) / 180f);
                    }
                }
                else if (rotation > 210 && rotation <= 300) {
                    if (angle - (float)startAngle < 315f) {
                        shade = 0.625f + 0.5f * ((angle - (float)startAngle - 180f) / 180f);
                    }
                    else {
                        shade = 1.375f - 0.5f * ((angle - (float)startAngle - 180f) / 180f);
                    }
                }
                else if (rotation > 300 && rotation <= 360) {
                    if (angle - (float)startAngle < 405f) {
                        shade = 0.625f + 0.5f * ((angle - (float)startAngle - 270f) / 180f);
                    }
                    else {
                        shade = 1.375f - 0.5f * ((angle - (float)startAngle - 270f) / 180f);
                    }
                }
                // An exact 1 is nudged down to about 0.9889, so a peak band never receives shade
                // 1. For example, offset 45 at rotation 0 lands here.
                if (shade == 1f) {
                    shade -= 1f / 90f;
                }
                // Each band gets its own brush sized to that band's bounds and is disposed before
                // the next band.
                using (System.Drawing.Brush brush = BrushFactory2.CreateShadedBrush(fillSource, FontFamilyResolver.GetBounds(bandPath), shade)) {
                    canvas.FillPath(brush, bandPath);
                }
                // The two additions together advance the angle by the band's sweep.
                angle += sweep - step;
                angle += step;
            }
        }
        // The border pen serves both the cap outlines and the silhouette lines, and is disposed at
        // the end.
        using (System.Drawing.Pen pen = LineRenderer.CreatePen(dataPoint.GetBorder())) {
            System.Drawing.Drawing2D.GraphicsPath topPath = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Drawing2D.GraphicsPath bottomPath = new System.Drawing.Drawing2D.GraphicsPath();
            // Both arrays are sized from the top table's count; the loop then writes indices
            // 0–360, which needs 361 entries, as BuildSurfacePoints supplies.
            System.Drawing.PointF[] topArray = new System.Drawing.PointF[topPoints.Count];
            System.Drawing.PointF[] bottomArray = new System.Drawing.PointF[topPoints.Count];
            // Keys are read in numeric order so that the curve follows the outline around;
            // enumerating the Hashtable directly would give an unordered sequence.
            for (int j = 0; j <= 360; j++) {
                topArray[j] = (System.Drawing.PointF)topPoints[j];
                bottomArray[j] = (System.Drawing.PointF)bottomPoints[j];
            }
            // AddCurve fits a smooth spline through the 361 sampled points instead of joining them
            // with straight segments.
            topPath.AddCurve(topArray);
            bottomPath.AddCurve(bottomArray);
            // Elevation picks which outline acts as the visible cap, and the depth sign flips it.
            // An elevation of zero draws no cap, only two straight lines.
            if (chart.GetElevation() > 0) {
                // Positive elevation with negative depth fills the bottom outline at shade 0.7.
                // The top outline's visible arc is then traced from its left extreme to its right
                // extreme so that arc stays visible over the side.
                if (depth < 0f) {
                    using (System.Drawing.Brush brush = BrushFactory2.CreateShadedBrush(fillSource, FontFamilyResolver.GetBounds(bottomPath), 0.7f)) {
                        canvas.FillPath(brush, bottomPath);
                    }
                    canvas.DrawPathSimple(pen, bottomPath);
                    DrawArcCurve(canvas, topRightIndex, topLeftIndex, topPoints, pen);
                }
                else if (depth > 0f) {
                    // Positive elevation with positive depth fills the top outline at shade 0,
                    // using a brush sized from the bottom path's bounds, and traces the arc of the
                    // bottom outline.
                    using (System.Drawing.Brush brush = BrushFactory2.CreateShadedBrush(fillSource, FontFamilyResolver.GetBounds(bottomPath), 0f)) {
                        canvas.FillPath(brush, topPath);
                    }
                    canvas.DrawPathSimple(pen, topPath);
                    DrawArcCurve(canvas, topRightIndex, topLeftIndex, bottomPoints, pen);
                }
                else {
                    // With zero depth both outlines coincide, so only the top outline is filled at
                    // 0.7 and no arc is traced.
                    using (System.Drawing.Brush brush = BrushFactory2.CreateShadedBrush(fillSource, FontFamilyResolver.GetBounds(bottomPath), 0.7f)) {
                        canvas.FillPath(brush, topPath);
                    }
                    canvas.DrawPathSimple(pen, topPath);
                }
            }
            else if (chart.GetElevation() < 0) {
                // Negative elevation mirrors the positive case: a negative depth now fills the top
                // outline at shade 0 and traces the bottom arc.
                if (depth < 0f) {
                    using (System.Drawing.Brush brush = BrushFactory2.CreateShadedBrush(fillSource, FontFamilyResolver.GetBounds(bottomPath), 0f)) {
                        canvas.FillPath(brush, topPath);
                    }
                    canvas.DrawPathSimple(pen, topPath);
                    DrawArcCurve(canvas, topRightIndex, topLeftIndex, bottomPoints, pen);
                }
                else if (depth > 0f) {
                    // Negative elevation with positive depth fills the bottom outline at 0.7 and
                    // traces the top arc.
                    using (System.Drawing.Brush brush = BrushFactory2.CreateShadedBrush(fillSource, FontFamilyResolver.GetBounds(bottomPath), 0.7f)) {
                        canvas.FillPath(brush, bottomPath);
                    }
                    canvas.DrawPathSimple(pen, bottomPath);
                    DrawArcCurve(canvas, topRightIndex, topLeftIndex, topPoints, pen);
                }
                else {
                    // With zero depth the top outline is filled at shade 0, the darker tone used
                    // for negative elevations.
                    using (System.Drawing.Brush brush = BrushFactory2.CreateShadedBrush(fillSource, FontFamilyResolver.GetBounds(bottomPath), 0f)) {
                        canvas.FillPath(brush, topPath);
                    }
                    canvas.DrawPathSimple(pen, topPath);
                }
            }
            else {
                // With zero elevation each outline collapses toward a line, so it is drawn as a
                // straight segment between its extreme points.
                canvas.DrawLineFloats(pen, topLeft.X, topLeft.Y, topRight.X, topRight.Y, -1, -1);
                canvas.DrawLineFloats(pen, bottomLeft.X, bottomLeft.Y, bottomRight.X, bottomRight.Y, -1, -1);
            }
            // The vertical silhouette lines join the left extremes and the right extremes, closing
            // the side that the bands filled.
            if (depth != 0f) {
                canvas.DrawLineFloats(pen, topLeft.X, topLeft.Y, bottomLeft.X, bottomLeft.Y, -1, -1);
                canvas.DrawLineFloats(pen, topRight.X, topRight.Y, bottomRight.X, bottomRight.Y, -1, -1);
            }
        }
    }

    /// <summary>
    /// Scans every entry and keeps the points with the greatest and smallest X, along with their
    /// keys. An empty table leaves both points as PointF.Empty and both keys as 0.
    /// </summary>
    private static void FindExtremePoints(System.Collections.Hashtable points, out System.Drawing.PointF rightmost, out System.Drawing.PointF leftmost, out int rightmostKey, out int leftmostKey) {
        // PointF.Empty, which is (0,0), doubles as the "nothing found yet" marker, so a real point
        // at exactly (0,0) is treated as unset and replaced by the next point.
        rightmost = System.Drawing.PointF.Empty;
        leftmost = System.Drawing.PointF.Empty;
        rightmostKey = 0;
        leftmostKey = 0;
        // Hashtable enumeration order is not key order, so when two points share the extreme X,
        // the strict comparisons keep whichever one is enumerated first.
        System.Collections.IDictionaryEnumerator enumerator = points.GetEnumerator();
        while (enumerator.MoveNext()) {
            System.Drawing.PointF point = (System.Drawing.PointF)enumerator.Value;
            // The cast assumes every value is a PointF; any other type throws
            // InvalidCastException.
            if (rightmost == System.Drawing.PointF.Empty || point.X > rightmost.X) {
                rightmost = point;
                rightmostKey = (int)enumerator.Key;
            }
            if (leftmost == System.Drawing.PointF.Empty || point.X < leftmost.X) {
                leftmost = point;
                leftmostKey = (int)enumerator.Key;
            }
        }
    }

    /// <summary>
    /// Copies an ArrayList of PointF values into a new array, either in order or reversed. An empty
    /// list gives an empty array, and a non-PointF element throws on the cast.
    /// </summary>
    internal static System.Drawing.PointF[] ToPointArray(System.Collections.ArrayList points, bool reverse) {
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Count];
        for (int i = 0; i < points.Count; i++) {
            if (reverse) {
                // Reversing writes element i to the mirrored slot, for example [a, b, c] becomes
                // [c, b, a].
                result[points.Count - 1 - i] = (System.Drawing.PointF)points[i];
            }
            else {
                result[i] = (System.Drawing.PointF)points[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Traces a spline through the table's points from startKey to endKey, wrapping through 360
    /// when needed. Callers pass the right extreme as endKey and the left extreme as startKey, so
    /// the arc runs from left to right.
    /// </summary>
    internal static void DrawArcCurve(IGraphicsCanvas canvas, int endKey, int startKey, System.Collections.Hashtable points, System.Drawing.Pen pen) {
        // Wrapping makes the loop run forward. For example, start 180 and end 0 becomes 180 to
        // 360, which is 181 points, and key 360 is read as 0 through the modulo.
        if (startKey > endKey) {
            endKey += 360;
        }
        // The point count is end minus start plus one, for example 170 to 350 gives 181 points.
        System.Drawing.PointF[] array = new System.Drawing.PointF[System.Math.Abs(endKey - startKey + 1)];
        int count = 0;
        for (int i = startKey; i <= endKey; i++) {
            // The modulo maps keys past 359 back to 0–359, so the table's key 360 itself is never
            // read here.
            array[count] = (System.Drawing.PointF)points[i % 360];
            count++;
        }
        System.Drawing.Drawing2D.GraphicsPath curvePath = new System.Drawing.Drawing2D.GraphicsPath();
        // AddCurve requires at least two points, so start and end must differ.
        curvePath.AddCurve(array);
        canvas.DrawPathSimple(pen, curvePath);
    }
}
