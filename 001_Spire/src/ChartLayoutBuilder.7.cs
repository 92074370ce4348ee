    internal partial struct ChartLayoutBuilder
    {
        /// <summary>
        /// Treats outlines as alternating upper/lower entries, each array giving two points (A at
        /// index 0, B at index 1). It draws a shaded prism between every two consecutive pairs,
        /// then finishes with RenderBlendedPaths.
        /// </summary>
        private static void RenderSegments(RenderContext2 context, ChartModel2 model, DataPoint3 point, System.Collections.IList outlines)
        {
            // Fewer than four entries means fewer than two pairs, so there is no segment between
            // pairs to draw.
            if (outlines.Count < 4)
            {
                return;
            }
            // Both RenderPaths and RenderBlendedPaths read the fill and other members from point,
            // so nothing is drawn without it.
            if (point == null)
            {
                return;
            }
            // count is the number of upper/lower pairs; six entries give 3, which makes two
            // segments (pairs 0-1 and 1-2).
            int count = outlines.Count / 2;
            System.Drawing.PointF[] upperA = new System.Drawing.PointF[count];
            System.Drawing.PointF[] upperB = new System.Drawing.PointF[count];
            System.Drawing.PointF[] lowerA = new System.Drawing.PointF[count];
            System.Drawing.PointF[] lowerB = new System.Drawing.PointF[count];
            // Transposes the pairs into four edge arrays, so index k of upperA, upperB, lowerA and
            // lowerB all come from pair k.
            for (int i = 0; i < outlines.Count; i += 2)
            {
                System.Drawing.PointF[] upper = (System.Drawing.PointF[])outlines[i];
                System.Drawing.PointF[] lower = (System.Drawing.PointF[])outlines[i + 1];
                upperA[i / 2] = upper[0];
                upperB[i / 2] = upper[1];
                lowerA[i / 2] = lower[0];
                lowerB[i / 2] = lower[1];
            }
            for (int y = 1; y < count; y++)
            {
                System.Drawing.PointF[] corners = new System.Drawing.PointF[8];
                System.Drawing.PointF crossA;
                System.Drawing.PointF crossB;
                // When the A edges of the upper and lower outlines do not cross inside this
                // segment, the segment is one prism: corners 0-3 come from the upper outline and
                // 4-7 from the lower one.
                if (!TryGetIntersection(upperA[y - 1], upperA[y], lowerA[y - 1], lowerA[y], out crossA))
                {
                    corners[0] = upperA[y - 1];
                    corners[1] = upperA[y];
                    corners[2] = upperB[y];
                    corners[3] = upperB[y - 1];
                    corners[4] = lowerA[y - 1];
                    corners[5] = lowerA[y];
                    corners[6] = lowerB[y];
                    corners[7] = lowerB[y - 1];
                    RenderPaths(context, model, point, corners);
                }
                else if (TryGetIntersection(upperB[y - 1], upperB[y], lowerB[y - 1], lowerB[y], out crossB))
                {
                    corners[0] = upperA[y - 1];
                    corners[1] = crossA;
                    corners[2] = crossB;
                    corners[3] = upperB[y - 1];
                    corners[4] = lowerA[y - 1];
                    corners[5] = crossA;
                    corners[6] = crossB;
                    corners[7] = lowerB[y - 1];
                    RenderPaths(context, model, point, corners);
                    corners[0] = crossA;
                    corners[1] = upperA[y];
                    corners[2] = upperB[y];
                    corners[3] = crossB;
                    corners[4] = crossA;
                    corners[5] = lowerA[y];
                    corners[6] = lowerB[y];
                    corners[7] = crossB;
                    RenderPaths(context, model, point, corners);
                }
            }
            // Runs after all segments, so the band is painted over the prisms.
            RenderBlendedPaths(context, model, point, upperA, upperB, lowerA, lowerB);
        }

        /// <summary>
        /// Intersects the infinite lines through each pair of points in slope/intercept form. It
        /// then accepts the point only if it lies strictly between the X values of both segments.
        /// </summary>
        private static bool TryGetIntersection(System.Drawing.PointF start1, System.Drawing.PointF end1, System.Drawing.PointF start2, System.Drawing.PointF end2, out System.Drawing.PointF result)
        {
            result = new System.Drawing.PointF(0f, 0f);
            // A vertical segment has no finite slope, so it is reported as not crossing instead of
            // dividing by zero.
            if (start1.X == end1.X)
            {
                return false;
            }
            if (start2.X == end2.X)
            {
                return false;
            }
            float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
            float intercept1 = start1.Y - slope1 * start1.X;
            float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
            float intercept2 = start2.Y - slope2 * start2.X;
            // Parallel or identical lines have no single crossing point.
            if (slope1 == slope2)
            {
                return false;
            }
            // Example: (0,0)-(2,2) gives slope 1 and intercept 0, and (0,2)-(2,0) gives slope -1
            // and intercept 2. So X = (2-0)/(1+1) = 1 and Y = 1.
            result.X = (intercept2 - intercept1) / (slope1 - slope2);
            result.Y = slope1 * result.X + intercept1;
            // Both segments must run left-to-right, or both right-to-left. In the example, 0 < 1 <
            // 2 holds for both, so the result is true. A crossing exactly at an endpoint X, or
            // segments running in opposite directions, return false.
            if (start1.X < result.X && end1.X > result.X && start2.X < result.X && end2.X > result.X)
            {
                return true;
            }
            return start1.X > result.X && end1.X < result.X && start2.X > result.X && end2.X < result.X;
        }

        /// <summary>
        /// corners holds two quads in matching order: 0-3 on the upper outline and 4-7 on the
        /// lower. Corners 1,2 and 5,6 are the trailing ends of each.
        /// </summary>
        private static void RenderPaths(RenderContext2 context, ChartModel2 model, DataPoint3 point, System.Drawing.PointF[] corners)
        {
            Fill2 fill = point.amie();
            System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
            outline.AddPolygon(corners);
            point.amif().tdc(outline);
            // Screen Y grows downward, so a larger Y sum means the 0-3 quad sits lower on screen.
            bool firstFaceLower = corners[0].Y + corners[1].Y + corners[2].Y + corners[3].Y > corners[4].Y + corners[5].Y + corners[6].Y + corners[7].Y;
            System.Drawing.PointF[] topFace = new System.Drawing.PointF[] { corners[0], corners[1], corners[2], corners[3] };
            System.Drawing.PointF[] bottomFace = new System.Drawing.PointF[] { corners[4], corners[5], corners[6], corners[7] };
            // The sign of this model value flips which quad is painted first; the second one
            // paints over the first.
            bool bottomFirst = model.__n5f9c4ab08cac7457e9111a30() <= 0 ? firstFaceLower : !firstFaceLower;
            System.Drawing.PointF[][] faces = bottomFirst
                ? new System.Drawing.PointF[][] { bottomFace, topFace }
                : new System.Drawing.PointF[][] { topFace, bottomFace };
            foreach (System.Drawing.PointF[] face in faces)
            {
                System.Drawing.Drawing2D.GraphicsPath facePath = new System.Drawing.Drawing2D.GraphicsPath();
                facePath.AddPolygon(face);
                // Faces are passed 0.6666667f and the side quad 0.5f, so the two kinds of surface
                // get different values.
                fill.__n5feceb66ffc86f38d952786c(facePath, 0.6666667f);
                point.amif().__n5feceb66ffc86f38d952786c(facePath);
            }
            // The side quad joins the trailing ends of both faces (corners 1, 2, 6, 5). It is
            // drawn only while this model value is at most 360.
            if (model.__n785f3ec7eb32f30b90cd0fcf() <= 360)
            {
                System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                sidePath.AddPolygon(new System.Drawing.PointF[] { corners[1], corners[2], corners[6], corners[5] });
                fill.__n5feceb66ffc86f38d952786c(sidePath, 0.5f);
                point.amif().__n5feceb66ffc86f38d952786c(sidePath);
            }
        }

        /// <summary>
        /// Builds one closed polygon from either the A or the B arrays, chosen by the model value.
        /// Up to 90, or above 270 up to 360, uses A; above 90 up to 270 uses B; anything else draws
        /// nothing.
        /// </summary>
        private static void RenderBlendedPaths(RenderContext2 context, ChartModel2 model, DataPoint3 point, System.Drawing.PointF[] upperA, System.Drawing.PointF[] upperB, System.Drawing.PointF[] lowerA, System.Drawing.PointF[] lowerB)
        {
            Fill2 fill = point.amie();
            var rotation = model.__n785f3ec7eb32f30b90cd0fcf();
            if (rotation <= 90 || (rotation > 270 && rotation <= 360))
            {
                // Upper points go forward and lower points backward, so three pairs give uA0, uA1,
                // uA2, lA2, lA1, lA0. This closes the outline without crossing itself.
                System.Drawing.PointF[] band = new System.Drawing.PointF[upperA.Length * 2];
                for (int i = 0; i < upperA.Length; i++)
                {
                    band[i] = upperA[i];
                    band[band.Length - 1 - i] = lowerA[i];
                }
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(band);
                fill.__n5feceb66ffc86f38d952786c(path);
                point.amif().__n5feceb66ffc86f38d952786c(path);
            }
            else if (rotation <= 270)
            {
                System.Drawing.PointF[] band = new System.Drawing.PointF[upperB.Length * 2];
                for (int i = 0; i < upperB.Length; i++)
                {
                    band[i] = upperB[i];
                    band[band.Length - 1 - i] = lowerB[i];
                }
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(band);
                fill.__n5feceb66ffc86f38d952786c(path);
                point.amif().__n5feceb66ffc86f38d952786c(path);
            }
        }

        /// <summary>
        /// Returns two corner points whose span is set by how far position lies from the model's
        /// center value. A position at or below the center uses corner indices 0 and 3; one above
        /// it uses 1 and 2.
        /// </summary>
        private static System.Drawing.PointF[] ComputeEndpoints(ChartModel2 model, float position, float offset, float angle, RenderContext2 context)
        {
            System.Drawing.PointF[] endpoints = new System.Drawing.PointF[2];
            float center = model.aghk().ageq();
            float span;
            // With center 50, position 30 gives span 40 with corners 0 and 3, and position 70 also
            // gives span 40 but with corners 1 and 2. A position equal to the center takes this
            // branch with span 0.
            if (position <= center)
            {
                span = 2f * (center - position);
                endpoints[0] = ChartLabelLayout2.GetBranchCorners(model, angle, span, offset, 0);
                endpoints[1] = ChartLabelLayout2.GetBranchCorners(model, angle, span, offset, 3);
            }
            else
            {
                span = 2f * (position - center);
                endpoints[0] = ChartLabelLayout2.GetBranchCorners(model, angle, span, offset, 1);
                endpoints[1] = ChartLabelLayout2.GetBranchCorners(model, angle, span, offset, 2);
            }
            return endpoints;
        }
    }
