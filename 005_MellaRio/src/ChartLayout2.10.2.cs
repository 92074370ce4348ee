internal partial struct ChartLayout2
    {
        /// <summary>
        /// Fills and outlines three quadrilaterals taken from an eight-point corners array (indices
        /// 0 to 3, 4 to 7, and 1, 2, 6, 5), so the array must hold at least eight points. Each face
        /// gets its own brush sized to that face's bounds, and all of them share one pen.
        /// </summary>
        private static void DrawShadedFaces(RenderContext context, ChartModel2 model, DataPoint3 point, System.Drawing.PointF[] corners)
        {
            ColorSource colorSource = point.__nd4735e3a265e16eee03f5971();
            using (System.Drawing.Pen pen = PenFactory.ycc(point.ydu()))
            {
                // True when the Y values of corners 0 to 3 add up to more than those of corners 4
                // to 7. For example, four Y values of 10 give 40 against four of 5 giving 20, so
                // the result is true.
                bool frontHigher = corners[0].Y + corners[1].Y + corners[2].Y + corners[3].Y > corners[4].Y + corners[5].Y + corners[6].Y + corners[7].Y;
                // When the model value is zero or negative the comparison is used as is; otherwise
                // it is inverted. This choice decides which face is painted first, so the other
                // one covers it wherever they overlap.
                bool backFirst = model.__n59e19706d51d39f66711c265() <= 0 ? frontHigher : !frontHigher;
                // True draws corners 4 to 7 first and then 0 to 3. False draws 0 to 3 first and
                // then 4 to 7. Both branches use the same brush factor, so only the order changes.
                if (backFirst)
                {
                    using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        path.AddPolygon(new System.Drawing.PointF[]
                        {
                            corners[4],
                            corners[5],
                            corners[6],
                            corners[7]
                        });
                        // The fill comes before the outline, so the pen stroke stays visible on
                        // top. The brush is disposed as soon as the fill is done, while the path
                        // is kept for the outline.
                        using (System.Drawing.Brush brush = BrushPainter.CreateBrush(colorSource, PathBounds.adsg(path), 0.6666667f))
                        {
                            context.__n5feceb66ffc86f38d952786c(brush, path);
                        }
                        context.__n5feceb66ffc86f38d952786c(pen, path);
                    }
                    using (System.Drawing.Drawing2D.GraphicsPath path2 = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        path2.AddPolygon(new System.Drawing.PointF[]
                        {
                            corners[0],
                            corners[1],
                            corners[2],
                            corners[3]
                        });
                        using (System.Drawing.Brush brush2 = BrushPainter.CreateBrush(colorSource, PathBounds.adsg(path2), 0.6666667f))
                        {
                            context.__n5feceb66ffc86f38d952786c(brush2, path2);
                        }
                        context.__n5feceb66ffc86f38d952786c(pen, path2);
                    }
                }
                else
                {
                    using (System.Drawing.Drawing2D.GraphicsPath path3 = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        path3.AddPolygon(new System.Drawing.PointF[]
                        {
                            corners[0],
                            corners[1],
                            corners[2],
                            corners[3]
                        });
                        using (System.Drawing.Brush brush3 = BrushPainter.CreateBrush(colorSource, PathBounds.adsg(path3), 0.6666667f))
                        {
                            context.__n5feceb66ffc86f38d952786c(brush3, path3);
                        }
                        context.__n5feceb66ffc86f38d952786c(pen, path3);
                    }
                    using (System.Drawing.Drawing2D.GraphicsPath path4 = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        path4.AddPolygon(new System.Drawing.PointF[]
                        {
                            corners[4],
                            corners[5],
                            corners[6],
                            corners[7]
                        });
                        using (System.Drawing.Brush brush4 = BrushPainter.CreateBrush(colorSource, PathBounds.adsg(path4), 0.6666667f))
                        {
                            context.__n5feceb66ffc86f38d952786c(brush4, path4);
                        }
                        context.__n5feceb66ffc86f38d952786c(pen, path4);
                    }
                }
                var rotation = model.__nd029fa3a95e174a19934857f();
                // The side face joining corners 1, 2, 6 and 5 is drawn last, on top of both quads,
                // and only when the value is at most 360. Its brush takes 0.5f instead of
                // 0.6666667f.
                if (rotation <= 360)
                {
                    using (System.Drawing.Drawing2D.GraphicsPath path5 = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        path5.AddPolygon(new System.Drawing.PointF[]
                        {
                            corners[1],
                            corners[2],
                            corners[6],
                            corners[5]
                        });
                        using (System.Drawing.Brush brush5 = BrushPainter.CreateBrush(colorSource, PathBounds.adsg(path5), 0.5f))
                        {
                            context.__n5feceb66ffc86f38d952786c(brush5, path5);
                        }
                        context.__n5feceb66ffc86f38d952786c(pen, path5);
                    }
                }
            }
        }
        /// <summary>
        /// Draws one band with the pen from the point. At most one band is drawn: the first
        /// upper/lower pair or the second, chosen by the model value.
        /// </summary>
        private static void DrawMirroredFaces(RenderContext context, ChartModel2 model, DataPoint3 point, System.Drawing.PointF[] firstUpper, System.Drawing.PointF[] secondUpper, System.Drawing.PointF[] firstLower, System.Drawing.PointF[] secondLower)
        {
            ColorSource colorSource = point.__nd4735e3a265e16eee03f5971();
            using (System.Drawing.Pen pen = PenFactory.ycc(point.ydu()))
            {
                // The first pair is used for values up to 90 (negatives included), for values
                // above 270 and below 360, and for exactly 360. Values above 90 up to 270 use the
                // second pair. Anything above 360 draws nothing.
                if (model.__nd029fa3a95e174a19934857f() <= 90 || model.__nd029fa3a95e174a19934857f() == 360 || (model.__nd029fa3a95e174a19934857f() > 270 && model.__nd029fa3a95e174a19934857f() < 360))
                {
                    // Builds a closed outline from the upper points in order, followed by the
                    // lower points in reverse. With three points each, slots 0 to 2 hold
                    // upper[0..2] and slots 5, 4, 3 hold lower[0], lower[1], lower[2]. The lower
                    // array must be at least as long as the upper one.
                    System.Drawing.PointF[] allPoint = new System.Drawing.PointF[firstUpper.Length * 2];
                    for (int i = 0; i < firstUpper.Length; i++)
                    {
                        allPoint[i] = firstUpper[i];
                        allPoint[allPoint.Length - 1 - i] = firstLower[i];
                    }
                    using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        path.AddPolygon(allPoint);
                        using (System.Drawing.Brush brush = BrushPainter.CreateBrush(colorSource, PathBounds.adsg(path)))
                        {
                            context.__n5feceb66ffc86f38d952786c(brush, path);
                        }
                        context.__n5feceb66ffc86f38d952786c(pen, path);
                    }
                }
                else if (model.__nd029fa3a95e174a19934857f() > 90 && model.__nd029fa3a95e174a19934857f() <= 270)
                {
                    // This is the same reversal as the first branch, applied to the second pair.
                    // The polygon therefore runs along the upper edge and comes back along the
                    // lower edge without crossing itself.
                    System.Drawing.PointF[] array = new System.Drawing.PointF[secondUpper.Length * 2];
                    for (int j = 0; j < secondUpper.Length; j++)
                    {
                        array[j] = secondUpper[j];
                        array[array.Length - 1 - j] = secondLower[j];
                    }
                    using (System.Drawing.Drawing2D.GraphicsPath path2 = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        path2.AddPolygon(array);
                        using (System.Drawing.Brush brush2 = BrushPainter.CreateBrush(colorSource, PathBounds.adsg(path2)))
                        {
                            context.__n5feceb66ffc86f38d952786c(brush2, path2);
                        }
                        context.__n5feceb66ffc86f38d952786c(pen, path2);
                    }
                }
            }
        }
        /// <summary>
        /// Returns two label corners whose size argument is twice the distance between position and
        /// the reference value from the model. Positions at or below the reference pick corners 0
        /// and 3; positions above it pick corners 1 and 2.
        /// </summary>
        private static System.Drawing.PointF[] ComputeCurvePoints(ChartModel2 model, float position, float radius, float angle, RenderContext context)
        {
            System.Drawing.PointF[] array = new System.Drawing.PointF[2];
            float num = model.ahcd().hlz();
            float num2;
            // With a reference of 5, a position of 3 gives a size of 4 and corners 0 and 3. A
            // position of 7 also gives 4 but picks corners 1 and 2. A position equal to the
            // reference gives a size of 0 and takes this branch.
            if (position <= num)
            {
                num2 = 2f * (num - position);
                array[0] = ChartRenderer2.GetLabelCorner(model, angle, num2, radius, 0);
                array[1] = ChartRenderer2.GetLabelCorner(model, angle, num2, radius, 3);
            }
            else
            {
                num2 = 2f * (position - num);
                array[0] = ChartRenderer2.GetLabelCorner(model, angle, num2, radius, 1);
                array[1] = ChartRenderer2.GetLabelCorner(model, angle, num2, radius, 2);
            }
            return array;
        }
    }
