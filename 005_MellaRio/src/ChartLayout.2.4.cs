/*
 * Lays out and paints the horizontal bars of one bar series, with categories stacked vertically
 * and values running horizontally from the x position range_right, and returns one record per
 * drawn point. It picks the primary or secondary axes from the series' axis kind and splits the
 * plot height into equal category slots. Within each slot it shifts the bar by the series' index
 * among bar series, applying overlap and gap width. Each bar's length comes from the distance
 * between numericPart and the point value, error bars are registered at the bar's far end, and the
 * rectangle is clipped to br. The result is an ArrayList of object[4] rows: series index, point
 * index, rectangle and an on-right flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    private static ArrayList CollectRows(RenderContext2 cellformat, SeriesSource cell, SeriesFormat format, System.Drawing.Rectangle br, float range_right, double numericPart)
    {
        #region 初始化变量
        AxisKind2 axisKind = format.GetAxisKind();
        TokenKind kind = TokenKind.Bar;
        SeriesCollection SS = cell.GetSeries();

        ChartAxis colm;
        ChartAxis valueAxis;
        int st;
        ArrayList ck;
        // None2 selects the primary axes and categories, and any other kind selects the secondary
        // ones. st is the number of bar series sharing that axis group, which is how many bars
        // share one slot.
        if (axisKind == AxisKind2.None2)
        {
            colm = cell.GetCategoryAxis();
            valueAxis = cell.GetValueAxis();
            st = SS.CountSeries(AxisKind2.None2, TokenKind.Bar);
            ck = AxisLayoutEngine.FlattenNodes(cell.GetSeries().GetPrimaryCategories(), cell.IsDateCategory());
        }
        else
        {
            colm = cell.GetSecondaryCategoryAxis();
            valueAxis = cell.GetSecondaryValueAxis();
            st = SS.CountSeries(AxisKind2.Secondary2, TokenKind.Bar);
            ck = AxisLayoutEngine.FlattenNodes(cell.GetSeries().GetSecondaryCategories(), cell.IsDateCategory());
        }

        // On a log value axis the bounds and numericPart are converted with Log10Value, so bar
        // lengths are measured in the same scale as the axis range.
        double max = valueAxis.GetIsLogScale() ? ChartRenderer.Log10Value(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double min = valueAxis.GetIsLogScale() ? ChartRenderer.Log10Value(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        numericPart = valueAxis.GetIsLogScale() ? ChartRenderer.Log10Value(numericPart) : numericPart;

        // Overlap and gap width are stored as percentages, so 50 becomes 0.5.
        float overlap = format.GetOverlap() / 100f;
        float gapWidth = format.GetGapWidth() / 100f;
        ArrayList fm = new ArrayList();
        int count = ck.Count;

        LegendPosition mat = colm.GetPosition();
        int xithc = (int)colm.GetMinimum();
        int xescale = (int)colm.GetMaximum();
        int str = 0;
        #endregion

        // Bars placed on tick marks or between crossings need one extra slot. Otherwise the count
        // is forced to at least 1, so that categoryHeight is never a division by zero.
        if (colm.GetOnTickMarks() || cell.GetCrossesBetween())
        {
            str = ValueFormatter.CountCategories(mat, xescale, xithc, cell.IsDateCategory()) + 1;
        }
        else
        {
            str = ValueFormatter.CountCategories(mat, xescale, xithc, cell.IsDateCategory());
            if (str == 0)
            {
                str = 1;
            }
        }

        // For example, a br.Height of 300 with str equal to 5 gives a slot height of 60.
        double categoryHeight = (double)br.Height / (double)str;

        #region 确定数据柱长短
        for (int i = 0; i < count; i++)
        {
            ChartElement2 crt = format.GetPoints().GetPoint(i);
            // Bar thickness fills the slot with st bars, less their overlaps, plus one gap. For
            // example, a slot of 90 with st 3, overlap 0 and gap 1.5 gives bp = 90 / 4.5 = 20 and
            // lk = 30.
            float bp = (float)(categoryHeight / (st - overlap * (st - 1) + gapWidth));
            float ml = bp * overlap;
            float lk = bp * gapWidth;

            // Category entries are parsed through ToString, so a non-integer entry makes int.Parse
            // throw.
            int pos = int.Parse(ck[i].ToString());
            pos = ValueFormatter.MapIndex(mat, pos, cell.IsDateCategory());
            int mks = ValueFormatter.CountCategories(mat, pos, xithc, cell.IsDateCategory());
            float offset = (float)(categoryHeight * mks);
            // Without tick-mark placement, the bar is centred in its slot by pulling it back half
            // a slot.
            if (!colm.GetOnTickMarks() && !cell.GetCrossesBetween())
            {
                offset -= (float)(categoryHeight / 2d);
            }

            float top = 0f;
            // A reversed category axis fills from br.Y downward. Otherwise bars fill from the
            // bottom up, and bp is subtracted so the bar sits above its offset line. Half the gap
            // pads each side.
            if (colm.GetReversed())
            {
                top = (float)(br.Y + offset + lk / 2f);
            }
            else
            {
                top = br.Y + br.Height - bp - offset - lk / 2f;
            }

            // Each earlier bar series in the group moves this bar by one thickness less its
            // overlap.
            int groupIndex = SS.IndexOf(format, axisKind, new TokenKind[] { kind });
            int seriesIndex = format.GetIndex();
            if (colm.GetReversed())
            {
                top += groupIndex * (bp - ml);
            }
            else
            {
                top -= groupIndex * (bp - ml);
            }

            // Empty or missing points produce no row.
            if (crt == null || crt.GetIsEmpty())
            {
                continue;
            }

            double pointValue = crt.GetValue();
            // For example, with max 100, min 0, a width of 400 and numericPart 0, a value of 25
            // gives -100. Negative means the bar extends right of range_right, and positive means
            // it extends left when the axis is not reversed.
            float width = (float)(numericPart - pointValue) / (float)(max - min) * br.Width;
            bool zeroWidth = false;
            if (width == 0f)
            {
                zeroWidth = true;
            }

            float left = range_right;
            ErrorBars errorBars = format.GetErrorBars();
            PointF barEnd = new PointF(range_right, top + bp / 2f);
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;

            // Plus and minus amounts are in value units. Custom reads the i-th entries and falls
            // back to 0 when a list is too short. Kinds not listed leave both amounts at 0.
            if (errorBars != null)
            {
                switch (errorBars.GetKind())
                {
                    case ErrorBarKind.Custom:
                        plus = errorBars.GetPlusValues().Count > i ? errorBars.ToDouble(errorBars.GetPlusValues()[i]) : 0d;
                        minus = errorBars.GetMinusValues().Count > i ? errorBars.ToDouble(errorBars.GetMinusValues()[i]) : 0d;
                        break;
                    case ErrorBarKind.FixedValue:
                        plus = errorBars.GetValue();
                        minus = plus;
                        break;
                    case ErrorBarKind.Percentage:
                        plus = errorBars.GetValue() * Math.Abs(pointValue) / 100d;
                        minus = plus;
                        break;
                }

                plusLength = (float)plus / (float)(max - min) * br.Width;
                minusLength = (float)minus / (float)(max - min) * br.Width;

                // barEnd moves to the bar's far end. With width -100 on a normal axis, it lands at
                // range_right + 100.
                if (valueAxis.GetReversed())
                {
                    barEnd.X += width;
                }
                else
                {
                    barEnd.X -= width;
                }

                errorBars.AddBar(barEnd, plusLength, minusLength);
            }

            // This normalises width to a positive number and sets left to the rectangle's left
            // edge.
            if (valueAxis.GetReversed())
            {
                if (width < 0f)
                {
                    width = -width;
                    left -= width;
                }
            }
            else
            {
                if (width < 0f)
                {
                    width = -width;
                }
                else
                {
                    left -= width;
                }
            }

            // One extra pixel of width is added. The bar is then clipped vertically to br, with 1
            // pixel of overshoot tolerated at the bottom.
            RectangleF rect = new RectangleF(left, top, width + 1f, bp);
            if (rect.Y < br.Y)
            {
                rect.Height -= br.Y - rect.Y;
                rect.Y = br.Y;
            }
            if (rect.Bottom > br.Bottom + 1)
            {
                rect.Height -= rect.Bottom - br.Bottom;
            }

            // Bars lying wholly outside br horizontally are dropped without a row.
            if (!(rect.Right >= br.X) || !(rect.Left <= br.Right))
            {
                continue;
            }

            if (rect.X < br.X)
            {
                rect.Width -= br.X - rect.X;
                rect.X = br.X;
            }
            else if (rect.Right > br.Right)
            {
                rect.Width -= rect.Right - br.Right;
            }

            // Bars whose clipped height falls below about a third of their thickness are skipped.
            if (!(rect.Height + 1f >= (bp - 1f) / 3f))
            {
                continue;
            }

            // Zero-length bars are not painted but still return a row.
            if (!zeroWidth)
            {
                PaintItem(cellformat, crt, rect, cell.GetColorScheme(format.GetOverlap()).GetColor(seriesIndex), range_right, valueAxis);
            }

            object[] row = new object[4];
            bool onRight;
            // A bar starting left of the baseline is not on the right. A non-zero value is on the
            // right. A zero value depends on the value axis direction.
            if (rect.X < range_right)
            {
                onRight = false;
            }
            else if (pointValue != 0d)
            {
                onRight = true;
            }
            else
            {
                onRight = !valueAxis.GetReversed();
            }

            row[0] = seriesIndex;
            row[1] = i;
            row[2] = rect;
            row[3] = onRight;
            fm.Add(row);
        }
        #endregion

        return fm;
    }
}
