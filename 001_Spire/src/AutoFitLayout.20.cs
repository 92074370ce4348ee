/*
 * Draws the value labels along a chart axis whose endpoints come from LayoutHelper.GetAxisPoints,
 * skipping everything when the zoom control is hidden. It first works out an offset from the
 * page-three view's scaled start, move distance and duration, and draws the axis line and a copy
 * shifted up by that offset. The axis is then cut into one equal slot per path point. Every
 * FrameCount-th label is placed beside the axis through DrawRotatedText, and DrawAxisTicks runs
 * last with the same offset and count.
 */
using System;
using System.Drawing;

internal partial struct AutoFitLayout
{
    internal static void PlaceLabels(RenderContext A_0, AnimationEffect6 A_1)
    {
        if (A_1.Slide().GetZoomControl().IsHidden())
        {
            return;
        }
        PrintLayout printLayout = A_1.Slide();
        printLayout.GetPageOneHost();
        PointF[] array = LayoutHelper.GetAxisPoints(printLayout);
        AnimationEffect6 animationEffect = printLayout.GetPageThreeView();
        double num = animationEffect.ScaledStartOffset();
        double num2 = animationEffect.ScaledMoveDistance();
        double num3 = animationEffect.ScaledDuration();
        bool flag = false;
        // Set when the raw move distance equals the duration; it keeps the below-axis (Low) branch
        // from placing labels.
        if (animationEffect.MoveDistance() == animationEffect.Duration())
        {
            flag = true;
        }
        // Looping measures the position back from the start offset, otherwise forward from the
        // move distance.
        if (animationEffect.IsLooping())
        {
            num3 = num - num3;
        }
        else
        {
            num3 -= num2;
        }
        // Fraction of the scaled range times the host extent, truncated. Example: num=10, num2=0,
        // num3=4 and extent 200 give 80 without looping, or 120 with looping (10-4=6).
        int num4 = (int)(num3 / (num - num2) * (double)(printLayout.GetPageOneHost().GetExtent()));
        if (num4 != 0)
        {
            A_1.Timeline().DrawLine(array[0].X, array[0].Y - num4, array[1].X, array[1].Y - num4);
        }
        if (printLayout.MarginValue() >= 0)
        {
            A_1.Timeline().DrawLine(array[0].X, array[0].Y, array[1].X, array[1].Y);
        }
        // Low fill moves the label baseline onto the offset line drawn above, so the labels follow
        // it.
        if (A_1.FillMode() == QuadKind.Low)
        {
            array[0].Y -= num4;
            array[1].Y -= num4;
        }
        printLayout.GetPageList();
        ShapeTextFormat shapeTextFormat = A_1.KeyFrames();
        printLayout.GetPageList().Prepare();
        float num5 = A_1.KeyFrames().GetAlphaLevel();
        double rad;
        // Angle of the axis from horizontal, in the range 0 to π/2; a vertical axis is set
        // directly to avoid dividing by zero.
        if (array[1].X != array[0].X)
        {
            rad = Math.Atan((double)Math.Abs((array[0].Y - array[1].Y) / (array[1].X - array[0].X)));
        }
        else
        {
            rad = Math.PI / 2.0;
        }
        double num6 = rad;
        // Per-slot step along X and Y, so slot i runs from array[0] + i·step to array[0] +
        // (i+1)·step.
        float num8 = (float)(array[1].X - array[0].X) / (float)A_1.pathPoints.Count;
        float num9 = (float)(array[1].Y - array[0].Y) / (float)A_1.pathPoints.Count;
        for (int i = 0; i < A_1.pathPoints.Count; i++)
        {
            int num10;
            // Looping reverses which point labels which slot.
            if (A_1.IsLooping())
            {
                num10 = A_1.pathPoints.Count - 1 - i;
            }
            else
            {
                num10 = i;
            }
            string text = "";
            text = AutoFitLayout.FormatCellValue(A_1, A_1.pathPoints[num10]);
            // Only indexes that are multiples of FrameCount get a label, for example 0, 3, 6 when
            // FrameCount is 3.
            if (A_1.FillMode() != QuadKind.None && num10 % A_1.FrameCount() == 0)
            {
                RectangleF rect = new RectangleF(0f, 0f, 0f, 0f);
                if (printLayout.MarginValue() >= 0)
                {
                    if (array[0].Y == array[1].Y)
                    {
                        // With a negative step, slot i+1 gives the left edge of the slot.
                        rect.X = ((num8 < 0f) ? (array[0].X + (float)(i + 1) * num8) : (array[0].X + (float)i * num8));
                        rect.Y = array[0].Y + num5;
                        rect.Width = Math.Abs(num8);
                        rect.Height = A_1.scaleY;
                    }
                    else if (num6 <= Math.PI / 4.0)
                    {
                        rect.X = ((num8 < 0f) ? (array[0].X + (float)(i + 1) * num8) : (array[0].X + (float)i * num8));
                        rect.Y = ((num9 > 0f) ? (array[0].Y + (float)(i + 1) * num9) : (array[0].Y + (float)i * num9));
                        rect.Width = Math.Abs(num8);
                        rect.Height = A_1.scaleY;
                    }
                    else
                    {
                        rect.X = ((num9 > 0f) ? (array[0].X + (float)i * num8) : (array[0].X + (float)(i + 1) * num8));
                        rect.X = ((num8 * num9 <= 0f) ? (rect.X + num5 * (float)Math.Sin(num6)) : (rect.X - num5 * (float)Math.Sin(num6) - A_1.scaleX));
                        rect.Y = ((num9 > 0f) ? (array[0].Y + (float)i * num9) : (array[0].Y + (float)(i + 1) * num9));
                        rect.Y += (Math.Abs(num9) - A_1.scaleY) * (float)Math.Sin(num6) / 2f;
                        rect.Width = A_1.scaleX;
                        rect.Height = A_1.scaleY;
                    }
                }
                else if (!flag && A_1.FillMode() == QuadKind.Low)
                {
                    if (array[0].Y == array[1].Y)
                    {
                        rect.X = ((num8 > 0f) ? (array[0].X + (float)i * num8) : (array[0].X + (float)(i + 1) * num8));
                        rect.Y = array[0].Y - A_1.scaleY - num5;
                        rect.Width = Math.Abs(num8);
                        rect.Height = A_1.scaleY;
                    }
                    else if (num6 <= Math.PI / 4.0)
                    {
                        rect.X = ((num8 < 0f) ? (array[0].X + (float)(i + 1) * num8) : (array[0].X + (float)i * num8));
                        rect.Y = ((num9 < 0f) ? (array[0].Y + (float)(i + 1) * num9) : (array[0].Y + (float)i * num9));
                        rect.Y -= A_1.scaleY;
                        rect.Width = Math.Abs(num8);
                        rect.Height = A_1.scaleY;
                    }
                    else
                    {
                        rect.X = ((num9 < 0f) ? (array[0].X + (float)i * num8) : (array[0].X + (float)(i + 1) * num8));
                        rect.X = ((num8 * num9 >= 0f) ? (rect.X + num5 * (float)Math.Sin(num6)) : (rect.X - num5 * (float)Math.Sin(num6) - A_1.scaleX));
                        rect.Y = ((num9 < 0f) ? (array[0].Y + (float)i * num9) : (array[0].Y + (float)(i + 1) * num9));
                        rect.Y -= (Math.Abs(num9) - A_1.scaleY) * (float)Math.Sin(num6) / 2f;
                        rect.Y -= A_1.scaleY;
                        rect.Width = A_1.scaleX;
                        rect.Height = A_1.scaleY;
                    }
                }
                // The size is always reset to scaleX by scaleY, so only the X and Y chosen above
                // carry into drawing. If neither branch ran, the rectangle stays at the origin.
                rect.Width = A_1.scaleX;
                rect.Height = A_1.scaleY;
                // The rectangle is rounded to whole pixels and the text is centred both ways,
                // using the rotation, spacing and colour from the key-frame format.
                AutoFitLayout.DrawRotatedText(A_0, Rectangle.Round(rect), text, shapeTextFormat.GetRotationAngle(), shapeTextFormat.GetDefaultSpacing(), shapeTextFormat.ForeColor(), TextAlignment.Center, TextAlignment.Center);
            }
        }
        AutoFitLayout.DrawAxisTicks(A_0, A_1, num4, A_1.pathPoints.Count);
    }
}
