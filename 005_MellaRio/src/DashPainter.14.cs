/*
 * Draws an axis's item labels along one edge of the projected plot area, together with the edge
 * line and dashed strokes. Edges of orientation 2 are handed to DrawLabels; other edges take their
 * end points from PageLayout2.GetRotatedCorners and may shift them by an offset derived from the
 * cross axis value. The edge is split into equal steps, and each label's rectangle is placed
 * according to whether the edge is horizontal, near-horizontal or steep, and to which side of the
 * edge it belongs. Last come DrawDashedStroke and, for horizontal edges with label rows,
 * LayoutColumns.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DashPainter
{
    internal static void DrawLabelsAlongPath(RenderContext context, ValueAxis axis, int count, Rectangle bounds, bool flag)
    {
        // Nothing is drawn when MathUtil.awzw reports on the bounds.
        if (MathUtil.awzw(bounds))
        {
            return;
        }
        if (axis.__n4e07408562bedb8b60ce05c1() == (Orientation3)2)
        {
            DrawLabels(context, axis);
            return;
        }

        ChartModel model = axis.opx();
        model.agbh();
        PointF[] corners = PageLayout2.GetRotatedCorners(model);
        ValueAxis crossAxis = model.agbd();
        double maximum = crossAxis.oqd();
        double minimum = crossAxis.oqe();
        // crossValue is turned into a distance from the start of the cross axis range: from the
        // maximum when the cross axis is reversed, otherwise from the minimum.
        double crossValue = crossAxis.__nd4735e3a265e16eee03f5971();
        bool rangeCollapsed = false;
        if (crossAxis.__nf5ca38f748a1d6eaf726b8a4() == crossAxis.__n5f9c4ab08cac7457e9111a30())
        {
            rangeCollapsed = true;
        }
        if (crossAxis.__n2c624232cdd221771294dfbb())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }

        // Scales that distance to pixels; an empty range yields 0 instead of dividing by zero.
        // With maximum 100, minimum 0, crossValue 25 and hjx() returning 200, the offset is 25 /
        // 100 * 200 = 50.
        int offset = (maximum == minimum) ? 0 : (int)(crossValue / (maximum - minimum) * model.agbh().hjx());
        if (offset != 0)
        {
            // A nonzero offset draws a second edge line lifted by that many pixels.
            StrokeDrawer.DrawLineSegment(context, corners[0].X, corners[0].Y - offset, corners[1].X, corners[1].Y - offset, axis.oqa());
        }
        if (model.__n59e19706d51d39f66711c265() >= 0)
        {
            StrokeDrawer.DrawLineSegment(context, corners[0].X, corners[0].Y, corners[1].X, corners[1].Y, axis.oqa());
        }
        if (axis.__n6f4b6612125fb3a0daecd279() == (ItemKind)2)
        {
            // For kind 2 the corners move up by the offset, so every later label position follows
            // the shifted line and not the base edge.
            corners[0].Y -= offset;
            corners[1].Y -= offset;
        }

        model.agbb();
        CellStyle5 style = axis.__ne7f6c011776e8db7cd330b54();
        ArrayList labels = model.agbb().aqqi();
        ArrayList[] labelRows = model.agbb().aqqm();
        float spacing = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        // Labels sit between ticks when either the axis flag or the model flag is set.
        bool between = axis.__n5feceb66ffc86f38d952786c() ? true : model.__ne29c9c180c6279b0b02abd6a();

        int divisions;
        // Between ticks, count labels need count cells; on ticks they need count - 1 gaps. A
        // single label on ticks would give 0 and divide by zero in the step sizes, so it is raised
        // to 1.
        if (between)
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double angle;
        // A vertical edge is given 90 degrees directly, since the slope would divide by zero.
        if (corners[1].X == corners[0].X)
        {
            angle = 1.5707963267948966;
        }
        else
        {
            // Only the magnitude of the slope is used, so the angle lies between 0 and 90 degrees.
            // Corners (0,100) and (100,0) give atan(1), which is 45 degrees.
            angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int degrees = MathUtil.awzu(angle * 180d / 3.141592653589793);
        bool nearHorizontal = false;
        // An edge whose degree value is at or below MathUtil.awzq is handled like a horizontal
        // one, with centred labels instead of side-aligned ones.
        if (degrees <= MathUtil.awzq)
        {
            nearHorizontal = true;
        }

        // Per-label step along the edge. With X from 0 to 400 and 4 divisions, stepX is 100.
        float stepX = (float)(corners[1].X - corners[0].X) / divisions;
        float stepY = (float)(corners[1].Y - corners[0].Y) / divisions;

        for (int index = 0; index < count; index++)
        {
            int itemIndex = index;
            if (axis.__n2c624232cdd221771294dfbb())
            {
                // A reversed axis takes its text from the end of the list, while placement still
                // follows index, so the texts run in the opposite direction along the edge.
                itemIndex = count - 1 - index;
            }

            string text = "";
            Color color = style.__n6b86b273ff34fce19d6b804e();
            // Items past the end of opc keep empty text and the style's default colour.
            if (itemIndex < axis.opc.Count)
            {
                text = FormatCellValue(axis, axis.opc[itemIndex]);
                color = TextFormatter.azyd(axis.opc[itemIndex], style.__nd4735e3a265e16eee03f5971(), color);
                // When the style enables it and labels exist, the text and colour are rebuilt from
                // the matching LabelItem2. Items without a matching label get an empty label text
                // and a false flag.
                if (style.__n4e07408562bedb8b60ce05c1() && labels.Count > 0)
                {
                    string labelText = itemIndex < labels.Count ? ((LabelItem2)labels[itemIndex]).__nd4735e3a265e16eee03f5971() : "";
                    bool labelFlag = itemIndex < labels.Count ? ((LabelItem2)labels[itemIndex]).__n6b86b273ff34fce19d6b804e() : false;
                    text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), axis.opc[itemIndex], labelText, labelFlag);
                    color = TextFormatter.azyd(axis.opc[itemIndex], labelText, color);
                }
            }

            // Kind 3 draws no labels, and only items whose index is a multiple of the interval
            // value are drawn.
            if (axis.__n6f4b6612125fb3a0daecd279() == (ItemKind)3 || itemIndex % axis.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF labelBounds = RectangleF.Empty;
            TextAlignment horizontalAlignment = (TextAlignment)1;
            TextAlignment verticalAlignment = (TextAlignment)1;

            // For a negative model value, labels go on the upper side of the edge, and only for
            // kind 2 with a cross range that has not collapsed. In every other case labelBounds
            // stays empty and the check before drawing skips the item.
            if (model.__n59e19706d51d39f66711c265() < 0)
            {
                if (!rangeCollapsed && axis.__n6f4b6612125fb3a0daecd279() == (ItemKind)2)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        // Centres the label in its step cell. With stepX 100 and index 1 the
                        // centre is at 150. On-tick mode then moves it back half a step, to 100.
                        labelBounds.X = corners[0].X + index * stepX + stepX / 2f - axis.ooz / 2f;
                        labelBounds.Y = corners[0].Y - axis.ooy - spacing;
                        if (!between)
                        {
                            labelBounds.X -= stepX / 2f;
                        }
                        labelBounds.Width = axis.ooz;
                        labelBounds.Height = axis.ooy;
                    }
                    else
                    {
                        if (nearHorizontal)
                        {
                            labelBounds.X = corners[0].X + index * stepX + stepX / 2f - axis.ooz / 2f;
                            labelBounds.Y = corners[0].Y + index * stepY + stepY / 2f;
                            labelBounds.Y -= spacing;
                            labelBounds.Y -= axis.ooy;
                            verticalAlignment = (TextAlignment)0;
                            labelBounds.Width = axis.ooz;
                            labelBounds.Height = axis.ooy;
                        }
                        else
                        {
                            // Horizontal shift that keeps a label of height ooy clear of the
                            // slanted edge by spacing. At 90 degrees the tangent term is close to
                            // 0 and sin is 1, so the shift is about spacing.
                            float shift = (float)(axis.ooy / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                            // The signs of the step give the edge's direction, which decides on
                            // which side of the edge the label sits. Labels to the left end shift
                            // pixels before the edge and use alignment 8; labels to the right
                            // start shift pixels after it and use alignment 7.
                            if (stepX > 0f && stepY < 0f)
                            {
                                labelBounds.X = corners[0].X + index * stepX + stepX / 2f - shift - axis.ooz;
                                horizontalAlignment = (TextAlignment)8;
                            }
                            else if (stepX < 0f && stepY < 0f)
                            {
                                labelBounds.X = corners[0].X + index * stepX + stepX / 2f + shift;
                                horizontalAlignment = (TextAlignment)7;
                            }
                            else if (stepX < 0f && stepY > 0f)
                            {
                                labelBounds.X = corners[0].X + index * stepX + stepX / 2f - shift - axis.ooz;
                                horizontalAlignment = (TextAlignment)8;
                            }
                            else
                            {
                                labelBounds.X = corners[0].X + index * stepX + stepX / 2f + shift;
                                horizontalAlignment = (TextAlignment)7;
                            }
                            labelBounds.Y = corners[0].Y + index * stepY + stepY / 2f - axis.ooy / 2f;
                            labelBounds.Width = axis.ooz;
                            labelBounds.Height = axis.ooy;
                        }
                        // On-tick mode moves the slanted-edge label back half a step in both X and
                        // Y.
                        if (!between)
                        {
                            labelBounds.X -= stepX / 2f;
                            labelBounds.Y -= stepY / 2f;
                        }
                    }
                }
            }
            else if (corners[0].Y == corners[1].Y)
            {
                labelBounds.X = corners[0].X + index * stepX + stepX / 2f - axis.ooz / 2f;
                labelBounds.Y = corners[0].Y + spacing;
                verticalAlignment = (TextAlignment)9;
                if (!between)
                {
                    labelBounds.X -= stepX / 2f;
                }
                labelBounds.Width = axis.ooz;
                labelBounds.Height = axis.ooy;
            }
            else
            {
                if (nearHorizontal)
                {
                    labelBounds.X = corners[0].X + index * stepX + stepX / 2f - axis.ooz / 2f;
                    labelBounds.Y = corners[0].Y + index * stepY + stepY / 2f;
                    labelBounds.Y += spacing;
                    verticalAlignment = (TextAlignment)9;
                    labelBounds.Width = axis.ooz;
                    labelBounds.Height = axis.ooy;
                }
                else
                {
                    // Same clearance as on the upper side, but the sign cases are mirrored, so
                    // labels fall on the opposite side of the edge.
                    float shift = (float)(axis.ooy / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                    if (stepX > 0f && stepY > 0f)
                    {
                        labelBounds.X = corners[0].X + index * stepX + stepX / 2f - shift - axis.ooz;
                        horizontalAlignment = (TextAlignment)8;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        labelBounds.X = corners[0].X + index * stepX + stepX / 2f + shift;
                        horizontalAlignment = (TextAlignment)7;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        labelBounds.X = corners[0].X + index * stepX + stepX / 2f - shift - axis.ooz;
                        horizontalAlignment = (TextAlignment)8;
                    }
                    else
                    {
                        labelBounds.X = corners[0].X + index * stepX + stepX / 2f + shift;
                        horizontalAlignment = (TextAlignment)7;
                    }
                    labelBounds.Y = corners[0].Y + index * stepY + stepY / 2f - axis.ooy / 2f;
                    labelBounds.Width = axis.ooz;
                    labelBounds.Height = axis.ooy;
                }
                if (!between)
                {
                    labelBounds.X -= stepX / 2f;
                    labelBounds.Y -= stepY / 2f;
                }
            }

            // Only rectangles with a positive size are drawn. Empty bounds left by the skipped
            // upper-side cases end here.
            if (!labelBounds.IsEmpty && labelBounds.Width > 0f && labelBounds.Height > 0f)
            {
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, horizontalAlignment, verticalAlignment);
            }
        }

        // The dashed stroke is drawn after all labels, using the same offset and item count.
        DrawDashedStroke(context, axis, offset, count);
        model.agbd().__n2c624232cdd221771294dfbb();
        float baseY = corners[0].Y;
        TextAlignment rowAlignment = (TextAlignment)9;
        // The label-row layout needs at least one row and one label, and it is skipped for kind 3
        // just like the single labels.
        if (labelRows == null || labelRows.Length <= 0 || labels.Count <= 0 || axis.__n6f4b6612125fb3a0daecd279() == (ItemKind)3)
        {
            return;
        }

        IList firstRow = labelRows[0];
        // Reads the first entry of row 0, so row 0 must not be empty once labels exist.
        LabelItem2 firstLabel = (LabelItem2)firstRow[0];
        string firstText = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), firstLabel.__n5feceb66ffc86f38d952786c(), firstLabel.__nd4735e3a265e16eee03f5971(), firstLabel.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.mkb(axis.opx().__n5feceb66ffc86f38d952786c(), firstText, 0, style.__n19581e27de7ced00ff1ce50b(), new SizeF((float)bounds.Width, (float)bounds.Height), (TextAlignment)1, (TextAlignment)1);

        float columnX;
        // Rows start at the end corner of a reversed axis and at the start corner otherwise.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            columnX = corners[1].X;
        }
        else
        {
            columnX = corners[0].X;
        }
        // Places the rows below the edge. With baseY 300, spacing 4, 2 rows and oox 20, columnY is
        // 300 + 12 + 20 = 332.
        float columnY = baseY + spacing * (labelRows.Length + 1) + axis.oox;
        float rowY = baseY;
        bool wrap = false;
        // Row layout runs only for a horizontal edge. Slanted edges get no label rows.
        if (corners[0].Y == corners[1].Y)
        {
            LayoutColumns(context, labelRows, columnX, columnY, spacing, wrap, axis, (double)stepX, style, rowAlignment, rowY, bounds, flag);
        }
    }
}
