/*
 * Static helpers in this part of the struct compute and draw the faces of a three-dimensional
 * segmented chart. DrawSegment builds a four-sided polygon from two point pairs and fills it,
 * picking a shaded brush variant from the layout angle and the point geometry, then strokes its
 * edges. ComputeOffsetPoint and BuildBrushPolygon turn positions along the layout into vertices
 * through GetQuadVertex. They choose one of four corner codes by which side of the host's rcc()
 * value a position falls on. ComputeRatio, AccumulateCurveOffsets and LocateCurvePoint scan
 * segment Offset values for deviation from a baseline or for per-index positive and negative sums.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct RadialLayout
{
    private static void DrawSegment(RenderContext context, PrintLayout layout, AnimationSequence2 sequence, PointF[] front, PointF[] back)
    {
        // Nothing is drawn when either array or the sequence is null. Both arrays must hold at
        // least two points.
        if (front == null || back == null || sequence == null)
        {
            return;
        }
        BrushFactory2 factory = sequence.Timeline();
        GraphicsPath path = new GraphicsPath();
        // The order front[0], back[0], back[1], front[1] walks the quad's perimeter, so its edges
        // never cross.
        path.AddPolygon(new PointF[]
        {
            front[0],
            back[0],
            back[1],
            front[1]
        });
        path.CloseAllFigures();
        // This default brush is kept when none of the angle rules below decides the shading.
        Brush brush = factory.__n6b86b273ff34fce19d6b804e(path);
        int angle = layout.SpacingValue();
        bool? shaded = null;
        if (angle == 0 || angle == 360 || angle == 180)
        {
            // At 0 or 360 the face is shaded when back[1] lies lower on screen than back[0], and
            // at 180 the test is inverted. For example, at angle 0 with back[0].Y=10 and
            // back[1].Y=20, true == true gives shaded.
            shaded = (back[1].Y > back[0].Y) == (angle != 180);
        }
        else if (angle == 90 || angle == 270)
        {
            // At 90 or 270 the face is shaded unless back[0] lies below front[0] on screen.
            shaded = !(back[0].Y > front[0].Y);
        }
        else if (front[1].X != back[1].X && front[1].Y != back[1].Y)
        {
            float origin = 0f;
            // This is the line through front[1] and back[1] with Y negated (origin is 0). The
            // guard above rules out division by zero on a vertical line. If the two points share
            // an X or a Y, shaded stays null.
            float slope = (origin - front[1].Y - (origin - back[1].Y)) / (front[1].X - back[1].X);
            float intercept = origin - back[1].Y - slope * back[1].X;
            float pointY = origin - back[0].Y;
            float lineY = slope * back[0].X + intercept;
            // The test compares back[0]'s negated Y with the line's value at back[0].X. Which side
            // counts as shaded flips between the ranges 0–90 or 270–360 and the range 90–270.
            if ((angle > 0 && angle < 90) || (angle > 270 && angle < 360))
            {
                shaded = pointY > lineY;
            }
            else if (angle > 90 && angle < 270)
            {
                shaded = pointY < lineY;
            }
        }
        if (shaded.HasValue)
        {
            // Shaded faces use the factory overload with the extra 0.6666667f argument, and the
            // others get the plain overload.
            brush = shaded.Value
                ? factory.__n6b86b273ff34fce19d6b804e(path, 0.6666667f)
                : factory.__n6b86b273ff34fce19d6b804e(path);
        }
        context.__n5feceb66ffc86f38d952786c(brush, path);
        // The outline is drawn after the fill so the edges sit on top of it.
        Pen pen = sequence.Effects().__n6b86b273ff34fce19d6b804e(path);
        context.__n5feceb66ffc86f38d952786c(pen, front[0], back[0]);
        context.__n5feceb66ffc86f38d952786c(pen, back[0], back[1]);
        context.__n5feceb66ffc86f38d952786c(pen, back[1], front[1]);
        context.__n5feceb66ffc86f38d952786c(pen, front[1], front[0]);
    }

    private static PointF ComputeOffsetPoint(PrintLayout layout, float start, float sweep, float position, float width, float height, int index, int count, bool subtract)
    {
        float shiftX = 0f;
        float shiftY = 0f;
        // SpacingValue/45 buckets the angle into octants. For example, 100/45 = 2 gives shiftX =
        // width and shiftY = height/2. Any quotient outside 0–8 leaves both shifts at zero.
        switch (layout.SpacingValue() / 45)
        {
            case 0:
            case 7:
            case 8:
                shiftX = width / 2f;
                break;
            case 1:
            case 2:
                shiftX = width;
                shiftY = height / 2f;
                break;
            case 3:
            case 4:
                shiftX = width / 2f;
                shiftY = height;
                break;
            case 5:
            case 6:
                shiftX = 0f;
                shiftY = height / 2f;
                break;
        }
        float center = layout.GetPageOneHost().rcc();
        position += shiftX;
        float correction = MathConstants.lji;
        // The sweep is moved by MathConstants.lji, down when subtract is true and up otherwise.
        if (subtract)
        {
            sweep -= correction;
        }
        else
        {
            sweep += correction;
        }
        AnimationEffect6 view = layout.GetPageFiveView();
        // gap treats MaximumWidth as a percentage of height, and step splits the host's rcb()
        // value across count items.
        float gap = height * layout.MaximumWidth() / 100f;
        float step = layout.GetPageOneHost().rcb() / count;
        float middle = count / 2f;
        if (view.IsLooping())
        {
            // When looping, the index is mirrored: with count 4, index 1 becomes 4.
            index = count + 1 - index;
        }
        float offsetY;
        float distance;
        PointF point;
        // Indices above count/2, or every index when looping, use corner codes 2 or 3. The rest
        // use 1 or 0. Example: with count 4 and index 3, middle is 2, so offsetY = (step - gap/2 -
        // height + shiftY)*2.
        if (!(index <= middle) || view.IsLooping())
        {
            offsetY = ((index - middle) * step - gap / 2f - height + shiftY) * 2f;
            // distance is twice the absolute gap between position and center, and the side chooses
            // the corner code.
            if (!(position <= center))
            {
                distance = 2f * (position - center);
                point = GetQuadVertex(layout, start + sweep, distance, offsetY, 2);
            }
            else
            {
                distance = 2f * (center - position);
                point = GetQuadVertex(layout, start + sweep, distance, offsetY, 3);
            }
        }
        else
        {
            offsetY = ((middle - index) * step + gap / 2f + height - shiftY) * 2f;
            if (!(position <= center))
            {
                distance = 2f * (position - center);
                point = GetQuadVertex(layout, start + sweep, distance, offsetY, 1);
            }
            else
            {
                distance = 2f * (center - position);
                point = GetQuadVertex(layout, start + sweep, distance, offsetY, 0);
            }
        }
        return point;
    }

    internal static double ComputeRatio(AnimationSequence2 sequence)
    {
        // above and below hold the largest amount by which any entry's Offset exceeds or falls
        // short of the view's ScaledDuration baseline.
        double above = 0d;
        double below = 0d;
        AnimationEffect6 view = sequence.Presentation().GetPageThreeView();
        double baseline = view.ScaledDuration();
        EntryCollection2 segments = sequence.Presentation().GetPageList();
        segments.MaxChildCount();
        for (int item = 0; item < sequence.Container().Count; item++)
        {
            for (int segment = 0; segment < segments.Count; segment++)
            {
                AnimationSequence2 entry = segments.GetSegment(segment).oeq().fie(item);
                // Null entries are skipped, so segments shorter than the container do not stop the
                // scan.
                if (entry == null)
                {
                    continue;
                }
                double value = entry.Offset();
                if (value > baseline && above < value - baseline)
                {
                    above = value - baseline;
                }
                if (value < baseline && below < baseline - value)
                {
                    below = baseline - value;
                }
            }
        }
        // The result is the share of the largest same-side deviation not reached by target.
        // Example: baseline 0, above 10 and target 4 give (10-4)/10 = 0.6. It is 1 when no entry
        // lies on that side.
        double target = view.__n4e07408562bedb8b60ce05c1(sequence.Offset());
        if (sequence.Offset() >= baseline)
        {
            if (above == 0d)
            {
                return 1d;
            }
            return (above - (target - baseline)) / above;
        }
        if (below == 0d)
        {
            return 1d;
        }
        return (below - (baseline - target)) / below;
    }

    /// <summary>
    /// Each segment's element at index adds its Offset to one total by sign, and zero values join
    /// neither. For example, values 3, -2 and 5 give 8 and -2.
    /// </summary>
    internal static void AccumulateCurveOffsets(EntryCollection2 segments, int index, out double positiveSum, out double negativeSum)
    {
        positiveSum = 0d;
        negativeSum = 0d;
        for (int segment = 0; segment < segments.Count; segment++)
        {
            ChartSeries2 series = segments.GetSegment(segment);
            double value = series.oeq().__n5feceb66ffc86f38d952786c(index).Offset();
            if (value > 0d)
            {
                positiveSum = positiveSum + value;
            }
            if (value < 0d)
            {
                negativeSum = negativeSum + value;
            }
        }
    }

    internal static void LocateCurvePoint(EntryCollection2 segments, int index, out double maximum, out double minimum)
    {
        // Both results start at 0, so maximum is never negative and minimum never positive. With
        // no items both stay 0.
        maximum = 0d;
        minimum = 0d;
        int count = segments.MaxChildCount();
        for (int item = 0; item < count; item++)
        {
            double positiveSum;
            double negativeSum;
            AccumulateCurveOffsets(segments, item, out positiveSum, out negativeSum);
            if (positiveSum > maximum)
            {
                maximum = positiveSum;
            }
            if (negativeSum < minimum)
            {
                minimum = negativeSum;
            }
        }
    }

    private static void BuildBrushPolygon(RenderContext context, AnimationSequence2 sequence, PrintLayout layout, float start, float length, float radius, float angle, float depth, float bottomScale, float topScale)
    {
        // Slots 0–3 hold the top face at radius*topScale, and slots 4–7 the bottom face at
        // radius*bottomScale, moved down by depth.
        PointF[] corners = new PointF[8];
        float center = layout.GetPageOneHost().rcc();
        sequence.Container().fie();
        int span = 3;
        PointF edge = PointF.Empty;
        // These offsets center each scaled face within length. With start 0, length 100 and scale
        // 0.5, the face starts at 25 and spans 50.
        float bottomOffset = start + length * (1f - bottomScale) / 2f;
        float topOffset = start + length * (1f - topScale) / 2f;
        // The first pass (span 3) fills slots 0, 3, 4 and 7 at the near end. The second (span 1)
        // fills 1, 2, 5 and 6 after both offsets advance by their scaled length.
        for (int side = 0; side < 2; side++)
        {
            float distance;
            if (!(topOffset <= center))
            {
                distance = 2f * (topOffset - center);
                corners[side] = GetQuadVertex(layout, angle, distance, radius * topScale, 1);
                corners[side + span] = GetQuadVertex(layout, angle, distance, radius * topScale, 2);
            }
            else
            {
                distance = 2f * (center - topOffset);
                corners[side] = GetQuadVertex(layout, angle, distance, radius * topScale, 0);
                corners[side + span] = GetQuadVertex(layout, angle, distance, radius * topScale, 3);
            }
            if (!(bottomOffset <= center))
            {
                distance = 2f * (bottomOffset - center);
                edge = GetQuadVertex(layout, angle, distance, radius * bottomScale, 1);
                corners[side + 4].X = edge.X;
                corners[side + 4].Y = edge.Y + depth;
                edge = GetQuadVertex(layout, angle, distance, radius * bottomScale, 2);
                corners[side + span + 4].X = edge.X;
                corners[side + span + 4].Y = edge.Y + depth;
            }
            else
            {
                distance = 2f * (center - bottomOffset);
                edge = GetQuadVertex(layout, angle, distance, radius * bottomScale, 0);
                corners[side + 4].X = edge.X;
                corners[side + 4].Y = edge.Y + depth;
                edge = GetQuadVertex(layout, angle, distance, radius * bottomScale, 3);
                corners[side + span + 4].X = edge.X;
                corners[side + span + 4].Y = edge.Y + depth;
            }
            span = 1;
            topOffset += length * topScale;
            bottomOffset += length * bottomScale;
        }
        DrawCube(context, layout, sequence, corners, depth);
    }
}
