/*
 * Draws shaded 3D slice shapes from vertices that RadialLayout.GetQuadVertex places using the page
 * host's rotation angle. Brushes come from sequence.Timeline() and outlines from
 * sequence.Effects(), and the second FillPath argument sets a shade level. DrawSolidSlice builds
 * eight corner points and fills up to three flat faces. DrawRibbonSegments samples a start profile
 * and an end profile once per degree into two Hashtables keyed 0..360. It calls FindExtremePoints
 * to get their top and bottom points, fills strips between the two profiles, then fills one
 * profile and outlines the shape.
 */
using System;

 
   internal partial class LabelLayout2
    {
        /// <summary>
        /// Pass 0 uses startAngle and startScale, and pass 1 uses startAngle + sweep and endScale.
        /// The sign of sweep decides which end face is drawn.
        /// </summary>
        private static void DrawSolidSlice(RenderContext context, AnimationSequence2 sequence, PrintLayout layout, float centerY, float height, float width, float startAngle, float sweep, float endScale, float startScale)
        {
            BrushFactory2 brushFactory = sequence.Timeline();
            LineFormat lineFormat = sequence.Effects();
            // Slots 0..3 hold base vertices and slots 4..7 hold the same vertices raised by depth.
            // Pass 0 fills slots 0, 3, 4 and 7, and pass 1 fills slots 1, 2, 5 and 6, so 0-1-2-3
            // runs around the base.
            System.Drawing.PointF[] array = new System.Drawing.PointF[8];
            float rotation = layout.GetPageOneHost().RotationAngle();
            float angle = startAngle;
            // The partner vertex sits at index + 3 on pass 0 (slot 3) and at index + 1 on pass 1
            // (slot 2).
            int offset = 3;
            float radius = width * startScale;
            float depth = height * startScale;
            // Centres the scaled shape vertically. For example, centerY 100, height 40 and scale
            // 0.5 give top = 100 - 40*0.5/2 = 90 and depth = 20.
            float top = centerY - height * (1f - startScale) / 2f;
            int index = 0;
            while (index < 2)
            {
                float tilt;
                // Tilt is always twice the non-negative gap to the rotation. Which side of the
                // rotation the angle lies on picks quadrant pair 0/3 or 1/2.
                if (angle <= rotation)
                {
                    tilt = 2f * (rotation - angle);
                    array[index] = RadialLayout.GetQuadVertex(layout, top, tilt, radius, 0);
                    array[index + 4].X = array[index].X;
                    array[index + 4].Y = array[index].Y - depth;
                    array[index + offset] = RadialLayout.GetQuadVertex(layout, top, tilt, radius, 3);
                    array[index + offset + 4].X = array[index + offset].X;
                    array[index + offset + 4].Y = array[index + offset].Y - depth;
                }
                else
                {
                    tilt = 2f * (angle - rotation);
                    array[index] = RadialLayout.GetQuadVertex(layout, top, tilt, radius, 1);
                    array[index + 4].X = array[index].X;
                    array[index + 4].Y = array[index].Y - depth;
                    array[index + offset] = RadialLayout.GetQuadVertex(layout, top, tilt, radius, 2);
                    array[index + offset + 4].X = array[index + offset].X;
                    array[index + offset + 4].Y = array[index + offset].Y - depth;
                }
                // These values prepare the second pass, which uses the end angle and endScale.
                offset = 1;
                angle += sweep;
                top = centerY - height * (1f - endScale) / 2f;
                radius = width * endScale;
                depth = height * endScale;
                index++;
            }
            // The side face (0,1,5,4) and the raised face (4,5,6,7) exist only when the two passes
            // sit at different angles.
            if (sweep != 0f)
            {
                System.Drawing.Drawing2D.GraphicsPath sidePath = new System.Drawing.Drawing2D.GraphicsPath();
                sidePath.AddPolygon(new System.Drawing.PointF[]
				{
					array[0],
					array[1],
					array[5],
					array[4]
				});
                brushFactory.FillPath(sidePath);
                System.Drawing.Drawing2D.GraphicsPath topPath = new System.Drawing.Drawing2D.GraphicsPath();
                topPath.AddPolygon(new System.Drawing.PointF[]
				{
					array[4],
					array[5],
					array[6],
					array[7]
				});
                brushFactory.FillPath(topPath, 0.6666667f);
                lineFormat.DrawPath(sidePath);
                lineFormat.DrawPath(topPath);
            }
            // A positive sweep shows the end face (1,2,6,5) at shade 0.5, and the early return
            // skips the remaining faces.
            if (sweep > 0f)
            {
                System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
                graphicsPath.AddPolygon(new System.Drawing.PointF[]
				{
					array[1],
					array[2],
					array[6],
					array[5]
				});
                brushFactory.FillPath(graphicsPath, 0.5f);
                lineFormat.DrawPath(graphicsPath);
                return;
            }
            // A negative sweep shows the start face (0,3,7,4) at shade 0 instead.
            if (sweep < 0f)
            {
                System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
                graphicsPath2.AddPolygon(new System.Drawing.PointF[]
				{
					array[0],
					array[3],
					array[7],
					array[4]
				});
                brushFactory.FillPath(graphicsPath2, 0f);
                lineFormat.DrawPath(graphicsPath2);
                return;
            }
            // With a zero sweep only the start face is drawn, at shade 0.5.
            System.Drawing.Drawing2D.GraphicsPath graphicsPath3 = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath3.AddPolygon(new System.Drawing.PointF[]
			{
				array[0],
				array[3],
				array[7],
				array[4]
			});
            brushFactory.FillPath(graphicsPath3, 0.5f);
            lineFormat.DrawPath(graphicsPath3);
        }
        /// <summary>
        /// Unlike DrawSolidSlice, this builds each end as a curved profile of 361 points, so the
        /// body is drawn as strips of quads rather than one flat side.
        /// </summary>
        private static void DrawRibbonSegments(RenderContext context, AnimationSequence2 sequence, PrintLayout layout, float centerY, float height, float width, float startAngle, float sweep, float endScale, float startScale)
        {
            BrushFactory2 brushFactory = sequence.Timeline();
            float angle = startAngle;
            float rotation = layout.GetPageOneHost().RotationAngle();
            // Keys are whole degrees around the profile. The start table uses startAngle and
            // startScale, and the end table uses startAngle + sweep and endScale.
            System.Collections.Hashtable startPoints = new System.Collections.Hashtable();
            System.Collections.Hashtable endPoints = new System.Collections.Hashtable();
            float middle = centerY - height / 2f;
            // Each degree d in 0..90 mirrors into keys 180-d, 180+d, d and 360-d. Together these
            // cover every key 0..360, so each table ends with 361 entries.
            for (int degree = 0; degree <= 90; degree++)
            {
                double radians = degree * Math.PI / 180d;
                float radius = (float)(width * startScale * Math.Cos(radians));
                float upper = (float)(middle - height * startScale / 2f * Math.Sin(radians));
                float lower = (float)(middle + height * startScale / 2f * Math.Sin(radians));
                float tilt;
                if (angle <= rotation)
                {
                    tilt = 2f * (rotation - angle);
                    // The checks drop repeat keys. At d = 0, key 180 comes up twice; at d = 90,
                    // keys 90 and 270 come up twice.
                    if (!startPoints.ContainsKey(180 - degree))
                        startPoints.Add(180 - degree, RadialLayout.GetQuadVertex(layout, upper, tilt, radius, 0));
                    if (!startPoints.ContainsKey(180 + degree))
                        startPoints.Add(180 + degree, RadialLayout.GetQuadVertex(layout, lower, tilt, radius, 0));
                    if (!startPoints.ContainsKey(degree))
                        startPoints.Add(degree, RadialLayout.GetQuadVertex(layout, upper, tilt, radius, 3));
                    if (!startPoints.ContainsKey(360 - degree))
                        startPoints.Add(360 - degree, RadialLayout.GetQuadVertex(layout, lower, tilt, radius, 3));
                }
                else
                {
                    tilt = 2f * (angle - rotation);
                    if (!startPoints.ContainsKey(180 - degree))
                        startPoints.Add(180 - degree, RadialLayout.GetQuadVertex(layout, upper, tilt, radius, 1));
                    if (!startPoints.ContainsKey(180 + degree))
                        startPoints.Add(180 + degree, RadialLayout.GetQuadVertex(layout, lower, tilt, radius, 1));
                    if (!startPoints.ContainsKey(degree))
                        startPoints.Add(degree, RadialLayout.GetQuadVertex(layout, upper, tilt, radius, 2));
                    if (!startPoints.ContainsKey(360 - degree))
                        startPoints.Add(360 - degree, RadialLayout.GetQuadVertex(layout, lower, tilt, radius, 2));
                }
                // The end profile repeats the same sampling with the swept angle and endScale, so
                // both tables share the same keys.
                float endAngle = angle + sweep;
                float endRadius = (float)(width * endScale * Math.Cos(radians));
                upper = (float)(middle - height * endScale / 2f * Math.Sin(radians));
                lower = (float)(middle + height * endScale / 2f * Math.Sin(radians));
                if (endAngle <= rotation)
                {
                    tilt = 2f * (rotation - endAngle);
                    if (!endPoints.ContainsKey(180 - degree))
                        endPoints.Add(180 - degree, RadialLayout.GetQuadVertex(layout, upper, tilt, endRadius, 0));
                    if (!endPoints.ContainsKey(180 + degree))
                        endPoints.Add(180 + degree, RadialLayout.GetQuadVertex(layout, lower, tilt, endRadius, 0));
                    if (!endPoints.ContainsKey(degree))
                        endPoints.Add(degree, RadialLayout.GetQuadVertex(layout, upper, tilt, endRadius, 3));
                    if (!endPoints.ContainsKey(360 - degree))
                        endPoints.Add(360 - degree, RadialLayout.GetQuadVertex(layout, lower, tilt, endRadius, 3));
                }
                else
                {
                    tilt = 2f * (endAngle - rotation);
                    if (!endPoints.ContainsKey(180 - degree))
                        endPoints.Add(180 - degree, RadialLayout.GetQuadVertex(layout, upper, tilt, endRadius, 1));
                    if (!endPoints.ContainsKey(180 + degree))
                        endPoints.Add(180 + degree, RadialLayout.GetQuadVertex(layout, lower, tilt, endRadius, 1));
                    if (!endPoints.ContainsKey(degree))
                        endPoints.Add(degree, RadialLayout.GetQuadVertex(layout, upper, tilt, endRadius, 2));
                    if (!endPoints.ContainsKey(360 - degree))
                        endPoints.Add(360 - degree, RadialLayout.GetQuadVertex(layout, lower, tilt, endRadius, 2));
                }
            }
            System.Drawing.PointF startBottom = System.Drawing.PointF.Empty;
            System.Drawing.PointF startTop = System.Drawing.PointF.Empty;
            System.Drawing.PointF endBottom = System.Drawing.PointF.Empty;
            System.Drawing.PointF endTop = System.Drawing.PointF.Empty;
            int bottomKey;
            int topKey;
            int endBottomKey;
            int endTopKey;
            // Top means the smallest Y and bottom the largest. The keys are kept for the fills
            // that follow.
            FindExtremePoints(startPoints, out startBottom, out startTop, out bottomKey, out topKey);
            FindExtremePoints(endPoints, out endBottom, out endTop, out endBottomKey, out endTopKey);
            if (sweep != 0f)
            {
                int first = 90;
                int last = 270;
                float shade = 0.5f;
                int margin = layout.MarginValue();
                float segment = 7.5f;
                // Walks from key 90 to 270, shifted back by the margin, in 7.5-degree steps; keys
                // are wrapped into 0..359, so a margin above 90 still finds stored keys.
                float current = first - margin;
                // The walk goes from 90 - margin to 270 - margin. Each pass fills one quad strip
                // between the two profiles.
                while (current <= last - margin)
                {
                    // Wraps negative offsets into 0..359. For example, a margin of 105 starts
                    // current at -15, which gives key 345.
                    int startKey = ((int)(current % 360f) + 360) % 360;
                    System.Drawing.PointF outerStart = (System.Drawing.PointF)startPoints[startKey];
                    System.Drawing.PointF innerStart = (System.Drawing.PointF)endPoints[startKey];
                    // The first strip starts at the exact top points rather than the sampled keys.
                    if (current == first - margin)
                    {
                        outerStart = startTop;
                        innerStart = endTop;
                    }
                    float step = segment;
                    // At these offsets from first, the step doubles to 15 degrees.
                    if ((current - first == 30f && margin <= 30) || current - first == 75f || (current - first == 120f && margin > 30))
                    {
                        step = 2f * segment;
                    }
                    // A margin that is not a multiple of 7.5 gets a short first step so later keys
                    // line up with 7.5 steps. For example, margin 20 starts at 70, steps 5 to 75,
                    // then 82.5. The 82.5 key truncates to 82.
                    if (current == first - margin && margin % segment != 0f)
                    {
                        step = margin % segment;
                    }
                    int endKey;
                    // Clamps the last strip so it never passes 270 - margin.
                    if (current + step > last - margin)
                    {
                        endKey = ((last - margin) % 360 + 360) % 360;
                    }
                    else
                    {
                        endKey = ((int)((current + step) % 360f) + 360) % 360;
                    }
                    System.Drawing.PointF outerEnd = (System.Drawing.PointF)startPoints[endKey];
                    System.Drawing.PointF innerEnd = (System.Drawing.PointF)endPoints[endKey];
                    // The final strip ends at the exact bottom points.
                    if (current + step >= last - margin)
                    {
                        outerEnd = startBottom;
                        innerEnd = endBottom;
                    }
                    // Each quad runs along the start profile, across to the end profile, back
                    // along it, and closes.
                    System.Drawing.Drawing2D.GraphicsPath segmentPath = new System.Drawing.Drawing2D.GraphicsPath();
                    segmentPath.AddLine(outerStart, outerEnd);
                    segmentPath.AddLine(outerEnd, innerEnd);
                    segmentPath.AddLine(innerEnd, innerStart);
                    segmentPath.AddLine(innerStart, outerStart);
                    // Shade rises linearly with the offset from 90 and peaks at 1. For a margin
                    // outside 0..30 the peak is at offset 120 (2/3 + 1/3). Otherwise it is at
                    // offset 30 (0.9166667 + 0.0833333).
                    if (margin < 0 || margin > 30)
                    {
                        if (current - first <= 120f)
                        {
                            shade = 0.6666667f + 0.5f * ((current - first) / 180f);
                        }
                        else
                        {
                            shade = 1.3333334f - 0.5f * ((current - first) / 180f);
                        }
                    }
                    else if (current - first <= 30f)
                    {
                        shade = 0.9166667f + 0.5f * ((current - first) / 180f);
                    }
                    else
                    {
                        shade = 1.0833334f - 0.5f * ((current - first) / 180f);
                    }
                    // Lowers a shade of exactly 1 by 1/90, so FillPath never receives 1 from this
                    // loop.
                    if (shade == 1f)
                    {
                        shade -= 0.011111111f;
                    }
                    brushFactory.FillPath(segmentPath, shade);
                    // The two additions together advance current by step.
                    current += step - segment;
                    current += segment;
                }
            }
            LineFormat lineFormat = sequence.Effects();
            // The arrays are sized by Count, which is 361, to match the key loop 0..360. Keys 0
            // and 360 are the same point, which closes each curve.
            System.Drawing.PointF[] startCurve = new System.Drawing.PointF[startPoints.Count];
            System.Drawing.PointF[] endCurve = new System.Drawing.PointF[endPoints.Count];
            for (int key = 0; key <= 360; key++)
            {
                startCurve[key] = (System.Drawing.PointF)startPoints[key];
                endCurve[key] = (System.Drawing.PointF)endPoints[key];
            }
            System.Drawing.Drawing2D.GraphicsPath startPath = new System.Drawing.Drawing2D.GraphicsPath();
            startPath.AddCurve(startCurve);
            System.Drawing.Drawing2D.GraphicsPath endPath = new System.Drawing.Drawing2D.GraphicsPath();
            endPath.AddCurve(endCurve);
            // With zero spacing, no profile is filled; only a top-to-bottom line is drawn at each
            // end.
            if (layout.SpacingValue() == 0)
            {
                lineFormat.DrawLine(startTop.X, startTop.Y, startBottom.X, startBottom.Y);
                lineFormat.DrawLine(endTop.X, endTop.Y, endBottom.X, endBottom.Y);
            }
            else if (sweep > 0f)
            {
                // A positive sweep fills the end profile at 0.7 and passes the start table's
                // bottom and top keys to AddAngleRange.
                brushFactory.FillPath(endPath, 0.7f);
                lineFormat.DrawPath(endPath);
                RadialLayout.AddAngleRange(context, sequence, bottomKey, topKey, startPoints);
            }
            else if (sweep < 0f)
            {
                // A negative sweep fills the start profile at shade 0 and passes the end table's
                // bottom and top keys instead.
                brushFactory.FillPath(startPath, 0f);
                lineFormat.DrawPath(startPath);
                RadialLayout.AddAngleRange(context, sequence, endBottomKey, endTopKey, endPoints);
            }
            else
            {
                // A zero sweep fills only the start profile.
                brushFactory.FillPath(startPath, 0.7f);
                lineFormat.DrawPath(startPath);
            }
            // These lines join the top points and the bottom points of the two profiles.
            if (sweep != 0f)
            {
                lineFormat.DrawLine(startTop.X, startTop.Y, endTop.X, endTop.Y);
                lineFormat.DrawLine(startBottom.X, startBottom.Y, endBottom.X, endBottom.Y);
            }
        }
        /// <summary>
        /// Scans every entry once. It returns the point with the largest Y as lowest and the point
        /// with the smallest Y as highest, with their keys. For an empty table both stay Empty and
        /// both keys stay 0.
        /// </summary>
        private static void FindExtremePoints(System.Collections.Hashtable points, out System.Drawing.PointF lowest, out System.Drawing.PointF highest, out int lowestKey, out int highestKey)
        {
            lowest = System.Drawing.PointF.Empty;
            highest = System.Drawing.PointF.Empty;
            lowestKey = 0;
            highestKey = 0;
            foreach (System.Collections.DictionaryEntry dictionaryEntry in points)
            {
                System.Drawing.PointF pointF = (System.Drawing.PointF)dictionaryEntry.Value;
                // PointF.Empty marks a result that is still unset. On equal Y the earlier entry is
                // kept, and Hashtable enumeration order is not specified.
                if (highest == System.Drawing.PointF.Empty || pointF.Y < highest.Y)
                {
                    highest = pointF;
                    highestKey = (int)dictionaryEntry.Key;
                }
                if (lowest == System.Drawing.PointF.Empty || pointF.Y > lowest.Y)
                {
                    lowest = pointF;
                    lowestKey = (int)dictionaryEntry.Key;
                }
            }
        }
    }
