/*
 * Draws one chart axis. Axes hidden by the zoom-control check draw nothing, and series-kind axes
 * go to PaintLabels. Every other axis draws its line, shifted by an offset computed from the
 * crossing axis's scaled values, then one text label per category, then the axis marks, and last
 * the grouped item rows. Label positions come from the two endpoints from
 * LayoutHelper.GetAxisEndPoints, split into equal steps. Each label rectangle depends on whether
 * labels sit between ticks or on ticks, on the sign of MarginValue and FillMode, and on whether
 * the axis is level, shallow (up to 45°) or steep.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Linq;

internal partial struct AutoFitLayout
{
	/// <summary>
	/// count is the number of category slots, and it drives both the step size and the label loop.
	/// bounds and finalPass are used only for text measurement and for the LayoutItems call at the
	/// end.
	/// </summary>
	internal static void PaintElement(RenderContext context, AnimationEffect6 axis, int count, Rectangle bounds, bool finalPass)
    {
        // A hidden zoom control suppresses the whole axis, including labels, marks and grouped
        // rows.
        if (axis.Slide().GetZoomControl().IsHidden())
            return;

        // Series axes are drawn entirely by PaintLabels, so none of the geometry below applies to
        // them.
        if (axis.GetAxisKind() == AxisKind.Series)
        {
            PaintLabels(context, axis);
            return;
        }

        PrintLayout layout = axis.Slide();
        layout.GetPageOneHost();
        // axisPoints[0] is the start of the axis and axisPoints[1] is its end. The array is
        // changed below for Low fill mode, and every later position reads the changed values.
        PointF[] axisPoints = LayoutHelper.GetAxisEndPoints(layout);
        AnimationEffect6 crossAxis = layout.GetPageThreeView();
        double maxValue = crossAxis.ScaledStartOffset();
        double minValue = crossAxis.ScaledMoveDistance();
        double crossValue = crossAxis.ScaledDuration();
        bool crossesAtMax = false;

        // crossesAtMax later turns off the Low-side label branches, so those labels are not placed
        // when MoveDistance equals Duration.
        if (crossAxis.MoveDistance() == crossAxis.Duration())
            crossesAtMax = true;

        // A looping axis measures the crossing value back from the maximum, while other axes
        // measure it up from the minimum. Example: max 100, min 0, crossing 25 gives 75 when
        // looping and 25 otherwise.
        if (crossAxis.IsLooping())
            crossValue = maxValue - crossValue;
        else
            crossValue -= minValue;

        // Converts the crossing value into pixels of plot height. Example: max 100, min 0, cross
        // 25, height 400 gives offset 100. If max equals min the line is left unshifted.
        int offset = maxValue == minValue ? 0 : (int)(crossValue / (maxValue - minValue) * layout.GetPageOneHost().GetHeight());

        // The shifted line is drawn offset pixels toward smaller Y, and only when the offset is
        // nonzero. The unshifted line below can be drawn as well.
        if (offset != 0)
            axis.Timeline().DrawLine(axisPoints[0].X, axisPoints[0].Y - offset, axisPoints[1].X, axisPoints[1].Y - offset);

        if (layout.MarginValue() >= 0)
            axis.Timeline().DrawLine(axisPoints[0].X, axisPoints[0].Y, axisPoints[1].X, axisPoints[1].Y);

        // In Low mode the endpoints are moved onto the shifted line, so labels, marks and baseY
        // all follow the crossing position.
        if (axis.FillMode() == QuadKind.Low)
        {
            axisPoints[0].Y -= offset;
            axisPoints[1].Y -= offset;
        }

        layout.GetPageList();
        ShapeTextFormat textFormat = axis.KeyFrames();
        ArrayList items = layout.GetPageList().GetItems();
        // labelGap starts at GetAlphaLevel and grows by two font-size-based amounts only when
        // labels are shown.
        float labelGap = axis.KeyFrames().GetAlphaLevel();

        if (axis.FillMode() != QuadKind.None)
        {
            float fontSize = axis.KeyFrames().GetDefaultSpacing().Size;
            labelGap += ScaleByZeroPointFour(fontSize) + ScaleByZeroPointTwoEight(fontSize);
        }

        bool betweenTicks = axis.IsBetweenCategories() || layout.IsModified();

        // Between ticks there is one slot per category. On ticks there are count-1 intervals, held
        // at a minimum of 1 so that a single category does not divide by zero. Example: count 5
        // gives 5 or 4 divisions.
        int divisions;
        if (betweenTicks)
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
                divisions = 1;
        }

        // slope is the axis angle from horizontal, from 0 to π/2. A vertical axis is set to π/2
        // directly. Example: endpoints (0,100) and (100,0) give atan(1), which is π/4, and this
        // still counts as shallow.
        double slope = axisPoints[1].X == axisPoints[0].X
                           ? Math.PI / 2
                           : Math.Atan(Math.Abs((axisPoints[0].Y - axisPoints[1].Y) / (axisPoints[1].X - axisPoints[0].X)));

        // stepX and stepY are signed, so they point from the start toward the end. Example: x from
        // 100 to 500 with 4 divisions gives stepX 100.
        float stepX = (axisPoints[1].X - axisPoints[0].X) / divisions;
        float stepY = (axisPoints[1].Y - axisPoints[0].Y) / divisions;
        // anchor is set only in the level, between-ticks, MarginValue ≥ 0 case. Only that case
        // allows angled drawing.
        PointF anchor = PointF.Empty;

        for (int index = 0; index < count; index++)
        {
            int dataIndex = index;
            // A looping axis reads data from the end, while the position still uses index, so the
            // order of the labels is reversed.
            if (axis.IsLooping())
                dataIndex = count - 1 - index;

            // Slots with no matching path point keep empty text and the format's fore color.
            string text = "";
            Color color = textFormat.ForeColor();

            if (dataIndex < axis.pathPoints.Count)
            {
                text = FormatCellValue(axis, axis.pathPoints[dataIndex]);
                color = TextBlockRenderer.ParseColorOrDefault(axis.pathPoints[dataIndex], textFormat.Caption(), color);

                // Per-item number formats, when used, replace both the text and the color. A
                // missing item gives an empty format that is not source-linked.
                if (textFormat.UsesItemFormats() && items.Count > 0)
                {
                    string formatCode = dataIndex < items.Count ? ((LabelItem2)items[dataIndex]).NumberFormat() : "";
                    bool sourceLinked = dataIndex < items.Count ? ((LabelItem2)items[dataIndex]).IsSourceLinked() : false;
                    text = TextBlockRenderer.FormatCellValue(axis.pathPoints[dataIndex], formatCode, sourceLinked);
                    color = TextBlockRenderer.ParseColorOrDefault(axis.pathPoints[dataIndex], formatCode, color);
                }
            }

            // The text is worked out before this check, but only every FrameCount-th data index is
            // drawn. Example: FrameCount 2 draws indices 0, 2 and 4. No label is drawn when
            // FillMode is None.
            if (axis.FillMode() == QuadKind.None || dataIndex % axis.FrameCount() != 0)
                continue;

            // If no branch below matches, such as a negative MarginValue outside Low mode, the
            // text is drawn into this zero-size rectangle.
            RectangleF labelRect = new RectangleF(0, 0, 0, 0);
            bool useAnchor = false;

            // Between ticks, each label fills the whole slot from index to index+1. The sign of
            // the step picks which end of the slot is the smaller X or Y.
            if (betweenTicks)
            {
                if (layout.MarginValue() >= 0)
                {
                    if (axisPoints[0].Y == axisPoints[1].Y)
                    {
                        // Example: the axis runs from 500 to 100 with 4 slots, so stepX is -100.
                        // Index 1 then gives X 300, and the label covers 300 to 400.
                        labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX;
                        labelRect.Y = axisPoints[0].Y + labelGap;
                        labelRect.Width = Math.Abs(stepX);
                        labelRect.Height = axis.rotation;
                        useAnchor = true;

                        // The anchor is the slot centre. With stepX 100 and X 200 the anchor X is
                        // 250.
                        anchor.X = stepX < 0 ? labelRect.X - stepX / 2 : labelRect.X + stepX / 2;
                        anchor.Y = labelRect.Y;
                    }
                    else if (slope <= Math.PI / 4)
                    {
                        labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX;
                        labelRect.Y = stepY > 0 ? axisPoints[0].Y + (index + 1) * stepY : axisPoints[0].Y + index * stepY;
                        labelRect.Width = Math.Abs(stepX);
                        labelRect.Height = axis.rotation;
                    }
                    else
                    {
                        // Steep axes place the label beside the line. The sign of stepX*stepY
                        // picks the side, and the horizontal distance is labelGap·sin(slope).
                        // skewX is the label width.
                        labelRect.X = stepY > 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX;
                        labelRect.X = stepX * stepY <= 0
                                          ? labelRect.X + labelGap * (float)Math.Sin(slope)
                                          : labelRect.X - labelGap * (float)Math.Sin(slope) - axis.skewX;
                        labelRect.Y = stepY > 0 ? axisPoints[0].Y + index * stepY : axisPoints[0].Y + (index + 1) * stepY;
                        // Shifts the label down toward the middle of its vertical slot, scaled by
                        // sin(slope).
                        labelRect.Y += (Math.Abs(stepY) - axis.rotation) * (float)Math.Sin(slope) / 2;
                        labelRect.Width = axis.skewX;
                        labelRect.Height = axis.rotation;
                    }
                }
                else if (!crossesAtMax && axis.FillMode() == QuadKind.Low)
                {
                    // These Low-side cases mirror the branch above but put the label above the
                    // line: Y is moved up by the label height and the gap.
                    if (axisPoints[0].Y == axisPoints[1].Y)
                    {
                        labelRect.X = stepX > 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX;
                        labelRect.Y = axisPoints[0].Y - axis.rotation - labelGap;
                        labelRect.Width = Math.Abs(stepX);
                        labelRect.Height = axis.rotation;
                    }
                    else if (slope <= Math.PI / 4)
                    {
                        labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX;
                        labelRect.Y = stepY < 0 ? axisPoints[0].Y + (index + 1) * stepY : axisPoints[0].Y + index * stepY;
                        labelRect.Y -= axis.rotation;
                        labelRect.Width = Math.Abs(stepX);
                        labelRect.Height = axis.rotation;
                    }
                    else
                    {
                        labelRect.X = stepY < 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX;
                        labelRect.X = stepX * stepY >= 0
                                          ? labelRect.X + labelGap * (float)Math.Sin(slope)
                                          : labelRect.X - labelGap * (float)Math.Sin(slope) - axis.skewX;
                        labelRect.Y = stepY < 0 ? axisPoints[0].Y + index * stepY : axisPoints[0].Y + (index + 1) * stepY;
                        labelRect.Y -= (Math.Abs(stepY) - axis.rotation) * (float)Math.Sin(slope) / 2;
                        labelRect.Y -= axis.rotation;
                        labelRect.Width = axis.skewX;
                        labelRect.Height = axis.rotation;
                    }
                }
            }
            else
            {
                if (layout.MarginValue() >= 0)
                {
                    if (axisPoints[0].Y == axisPoints[1].Y)
                    {
                        // On ticks, each label is centred on its tick. Example: the axis runs from
                        // 100 to 400 with count 4, so there are 3 divisions and stepX is 100.
                        // Index 0 gives X 50 and width 100, centred on 100.
                        labelRect.X = stepX < 0
                                          ? axisPoints[0].X + index * stepX + stepX / 2
                                          : axisPoints[0].X + index * stepX - stepX / 2;
                        labelRect.Y = axisPoints[0].Y + labelGap;
                        labelRect.Width = Math.Abs(stepX);
                        labelRect.Height = axis.rotation;
                    }
                    else if (slope <= Math.PI / 4)
                    {
                        labelRect.X = axisPoints[0].X + index * stepX - Math.Abs(stepX) / 2;
                        labelRect.Y = axisPoints[0].Y + index * stepY + labelGap;
                        labelRect.Width = Math.Abs(stepX);
                        labelRect.Height = axis.rotation;
                    }
                    else
                    {
                        labelRect.X = axisPoints[0].X + index * stepX;
                        labelRect.X = stepX * stepY <= 0
                                          ? labelRect.X + labelGap * (float)Math.Sin(slope)
                                          : labelRect.X - labelGap * (float)Math.Sin(slope) - axis.skewX;
                        // On a steep axis the label is centred vertically on its tick.
                        labelRect.Y = axisPoints[0].Y + index * stepY - axis.rotation / 2;
                        labelRect.Width = axis.skewX;
                        labelRect.Height = axis.rotation;
                    }
                }
                else if (!crossesAtMax && axis.FillMode() == QuadKind.Low)
                {
                    if (axisPoints[0].Y == axisPoints[1].Y)
                    {
                        labelRect.X = stepX > 0
                                          ? axisPoints[0].X + index * stepX - stepX / 2
                                          : axisPoints[0].X + index * stepX + stepX / 2;
                        labelRect.Y = axisPoints[0].Y - axis.rotation - labelGap;
                        labelRect.Width = Math.Abs(stepX);
                        labelRect.Height = axis.rotation;
                    }
                    else if (slope <= Math.PI / 4)
                    {
                        labelRect.X = axisPoints[0].X + index * stepX - Math.Abs(stepX) / 2;
                        labelRect.Y = axisPoints[0].Y + index * stepY;
                        labelRect.Y -= axis.rotation + labelGap;
                        labelRect.Width = Math.Abs(stepX);
                        labelRect.Height = axis.rotation;
                    }
                    else
                    {
                        labelRect.X = stepY < 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + index * stepX;
                        labelRect.X = stepX * stepY >= 0
                                          ? labelRect.X + labelGap * (float)Math.Sin(slope)
                                          : labelRect.X - labelGap * (float)Math.Sin(slope) - axis.skewX;
                        labelRect.Y = axisPoints[0].Y + index * stepY - axis.rotation / 2;
                        labelRect.Width = axis.skewX;
                        labelRect.Height = axis.rotation;
                    }
                }
            }

            // Angled text is used only when there is an anchor and the angle is not 0, 90 or -90.
            // Every other label is drawn rotated and centred inside labelRect.
            if (textFormat.RotationAngle() != 0 && textFormat.RotationAngle() != 90 && textFormat.RotationAngle() != -90 && useAnchor)
                DrawAngledText(context, text, anchor, new SizeF(axis.skewX, axis.rotation), textFormat.RotationAngle(), textFormat.GetDefaultSpacing(), color, axis.Group());
            else
                DrawRotatedText(context, Rectangle.Round(labelRect), text, textFormat.RotationAngle(), textFormat.GetDefaultSpacing(), color, TextAlignment.Center, TextAlignment.Center);
        }

        // Axis marks are drawn after the labels, using the same offset.
        DrawAxisMarks(context, axis, offset, count);
        ArrayList[] rows = layout.GetPageList().GetItemRows();
        layout.GetPageThreeView().IsLooping();
        float baseY = axisPoints[0].Y;
        TextAlignment alignment = TextAlignment.Justify;

        // Grouped item rows are drawn only when rows exist, items exist and labels are shown.
        if (rows == null || rows.Length <= 0 || items.Count <= 0 || axis.FillMode() == QuadKind.None)
            return;

        IList firstRow = rows[0];
        LabelItem2 firstItem = (LabelItem2)firstRow[0];
        string sampleText = TextBlockRenderer.FormatCellValue(firstItem.Value(), firstItem.NumberFormat(), firstItem.IsSourceLinked());
        TextMeasurer3.Measure(axis.Slide().GetRenderer(), sampleText, 0, textFormat.GetDefaultSpacing(), new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);

        // A looping axis starts the rows at its end point, so they follow the reversed label
        // order.
        float startX = axis.IsLooping() ? axisPoints[1].X : axisPoints[0].X;
        // Rows start below the axis by one gap per row plus one, plus scaleY. Example: baseY 300,
        // gap 5, 2 rows and scaleY 10 give 325.
        float startY = baseY + labelGap * (rows.Length + 1) + axis.scaleY;
        float lineY = baseY;
        bool nested = false;

        // Grouped rows are laid out only for level axes, where both endpoints share the same Y.
        if (axisPoints[0].Y == axisPoints[1].Y)
            LayoutItems(context, rows, startX, startY, labelGap, nested, axis, (double)stepX, textFormat, alignment, lineY, bounds, finalPass);
    }
}
