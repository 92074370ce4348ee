/*
 * Lays out one series of a 100%-stacked horizontal bar chart. It computes each point's rectangle
 * and paints its border, error bars and series-line connectors. The value axis supplies the pixel
 * position of zero, and the category axis is split into equal bands, one bar slot per series
 * inside each band. Each segment's length is its share of the category's absolute total, and its
 * offset is the sum of earlier same-sign series in the stack. The result is an ArrayList of
 * object[4] entries {series index, point index, clipped rectangle, right-of-zero flag} for visible
 * points.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout2
{
    /// <summary>
    /// Returns an empty list when the series is not among the 100%-stacked series of its axis
    /// group. When the category axis sits at the bottom, it hands off to the overload that takes
    /// the zero position.
    /// </summary>
    internal static ArrayList LayoutStackedBars(RenderContext2 context_, ChartModel2 source_, ChartSeries2 series_, Rectangle rectangle_, int categoryCount)
    {
        ChartGrouping group_ = series_.AxisGroup();
        ChartType_Chart charttype_ = ChartType_Chart.Bar100PercentStacked;
        ChartSeriesCollection collection_ = source_.SeriesCollection();

        // The axes and the series count come from the group the series is plotted on, so primary
        // and secondary stacks are laid out independently.
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int seriesCount;
        if (group_ == ChartGrouping.Primary)
        {
            categoryAxis = source_.PrimaryCategoryAxis();
            valueAxis = source_.PrimaryValueAxis();
            seriesCount = collection_.CountByAxisAndType(ChartGrouping.Primary, charttype_);
        }
        else
        {
            categoryAxis = source_.SecondaryCategoryAxis();
            valueAxis = source_.SecondaryValueAxis();
            seriesCount = collection_.CountByAxisAndType(ChartGrouping.Secondary, charttype_);
        }

        // Pixel X of value zero on the value axis. For example, with min -50, max 50, rectangle X
        // 10 and width 200, it is not reversed, so 210 - 50/100*200 = 110; with min 0 and max 100
        // it lands on the left edge at 10.
        float zeroPos_;
        if (valueAxis.IsReversed())
        {
            zeroPos_ = rectangle_.X + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * rectangle_.Width;
        }
        else
        {
            zeroPos_ = rectangle_.Right - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * rectangle_.Width;
        }

        // Only a left or right category axis is handled below; a bottom axis uses the other
        // overload.
        if (categoryAxis.Position() == AxisPosition.Bottom)
        {
            return LayoutStackedBars(context_, source_, series_, rectangle_, zeroPos_);
        }

        double min_ = valueAxis.Minimum();
        double max_ = valueAxis.Maximum();
        float overlap_ = series_.Overlap() / 100f;
        float gap_ = series_.GapWidth() / 100f;
        ArrayList arrayList = new ArrayList();

        // Bars sit between tick marks when the axis is hidden or cross-between is set, giving one
        // band per category. Otherwise bars are centred on the ticks, which leaves one band fewer.
        // It is clamped to 1 so a single category does not divide by zero. Example: 5 categories
        // over height 300 give bands of 60, or 75 when centred.
        int bandCount;
        if (categoryAxis.IsHidden() || source_.IsCrossBetween())
        {
            bandCount = categoryCount;
        }
        else
        {
            bandCount = categoryCount - 1;
            if (bandCount == 0)
            {
                bandCount = 1;
            }
        }

        double bandHeight = (double)rectangle_.Height / (double)bandCount;
        // The stacked series in axis order; pos_Ser is this series' position in that list and
        // decides which earlier series stack beneath it.
        IList stacked_ = collection_.GetSeriesByAxisAndTypes(group_, new ChartType_Chart[] { charttype_ });
        int pos_Ser = collection_.IndexOfSeries(series_, group_, new ChartType_Chart[] { charttype_ });
        if (pos_Ser == -1)
        {
            return arrayList;
        }

        int index_ = series_.Index();
        ArrayList connectors_ = new ArrayList();
        DataPointList points_ = series_.Points();
        // Mean of the visible point values, divided by the full point count, and used only by
        // standard-deviation error bars.
        double average_ = 0d;
        for (int k = 0; k < points_.Count; k++)
        {
            DataPoint2 point = series_.Points().PointAt(k);
            if (point != null && !point.IsHidden())
            {
                average_ += point.Value();
            }
        }
        average_ /= points_.Count;

        for (int ic = 0; ic < points_.Count; ic++)
        {
            DataPoint2 point_ = points_.PointAt(ic);
            // Bar thickness fits seriesCount slots with the given overlap plus one gap into the
            // band. Example: band 60, 3 series, overlap 100 and gap 150 give 60/(3-2+1.5)=24, so
            // cw=24, ctw=36 and offset 0, and every series shares y = 60*ic + 18.
            float height__ = (float)bandHeight / (seriesCount - overlap_ * (seriesCount - 1) + gap_);
            float cw = height__ * overlap_;
            float ctw = height__ * gap_;
            float offset_ = pos_Ser * (height__ - cw);
            float y_ = (float)bandHeight * ic + ctw / 2f + offset_;
            // Centred-on-tick layout shifts the bar up half a band so the band's middle meets the
            // tick.
            if (!categoryAxis.IsHidden() && !source_.IsCrossBetween())
            {
                y_ -= (float)(bandHeight / 2d);
            }
            // A reversed category axis counts down from the top; otherwise y is mirrored so the
            // first category sits at the bottom.
            if (categoryAxis.IsReversed())
            {
                y_ = rectangle_.Y + y_;
            }
            else
            {
                y_ = rectangle_.Y + rectangle_.Height - y_ - height__;
            }

            ArrayList lineRects_ = new ArrayList();
            if (point_ != null)
            {
                double num = point_.Value();
                // Positive values stack on the earlier positive values and negatives on the
                // earlier non-positive ones, so cumulative_ is the far end of this segment
                // measured from zero.
                double cumulative_ = num;
                double total_ = 0d;
                if (num >= 0d)
                {
                    for (int row = 0; row < pos_Ser; row++)
                    {
                        DataPoint2 other = ((ChartSeries2)stacked_[row]).Points().PointAt(ic);
                        if (other != null)
                        {
                            double otherValue = other.Value();
                            if (otherValue > 0d)
                            {
                                cumulative_ += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int row = 0; row < pos_Ser; row++)
                    {
                        DataPoint2 other = ((ChartSeries2)stacked_[row]).Points().PointAt(ic);
                        if (other != null)
                        {
                            double otherValue = other.Value();
                            if (otherValue <= 0d)
                            {
                                cumulative_ += otherValue;
                            }
                        }
                    }
                }

                // The category total uses absolute values of all stacked series, so mixed signs
                // still add up to 100 percent of the axis span.
                for (int s = 0; s < stacked_.Count; s++)
                {
                    DataPoint2 other = ((ChartSeries2)stacked_[s]).Points().PointAt(ic);
                    if (other != null)
                    {
                        double otherValue = other.Value();
                        total_ += Math.Abs(otherValue);
                    }
                }

                float width__ = 0f;
                float x_ = 0f;
                // Converts percent of total into pixels through the axis range. Example: num 30,
                // earlier 20, total 120, axis 0..100, width 200 give width 30*100/120/100*200=50
                // and x_ 50*100/120/100*200≈83.3. A zero total leaves both at 0.
                if (total_ != 0d)
                {
                    width__ = (float)Math.Abs(num) * 100f / (float)total_ / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * rectangle_.Width;
                    x_ = (float)Math.Abs(cumulative_) * 100f / (float)total_ / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * rectangle_.Width;
                }

                // A zero-width bar still gets a list entry below, but no border is painted.
                bool emptyBar = false;
                if (width__ == 0f)
                {
                    emptyBar = true;
                }

                DataLabel3 errorBars = series_.ErrorBars();
                // The error bar anchor starts at zero on the bar's vertical centre. x_ is still a
                // distance here, before it becomes an absolute coordinate further down.
                PointF errorPoint = new PointF(zeroPos_, y_ + height__ / 2f);
                float plus_ = 0f;
                float minus_ = 0f;
                if (errorBars != null)
                {
                    double size_;
                    // The spacing between value-axis labels, measured over the rectangle's height;
                    // standard error sizes its bars from it.
                    double tickInterval = valueAxis.Labels.Count > 1 ? (double)rectangle_.Height / (valueAxis.Labels.Count - 1) : 0d;
                    switch (errorBars.ValueType())
                    {
                        // Custom sizes come per point from the plus and minus lists; an index past
                        // the end gives 0, and a failed conversion is logged instead of thrown.
                        case LabelPosition2.Custom:
                            double custom_ = 0d;
                            try
                            {
                                custom_ = errorBars.PlusValues().Count <= ic ? 0d : Convert.ToDouble(errorBars.PlusValues()[ic]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // Value units become pixels through width/(max-min), the same scale
                            // used for the bars.
                            size_ = rectangle_.Width / (max_ - min_) * custom_;
                            // TryParse leaves plus_ at 0 when the text cannot be parsed.
                            float.TryParse(size_.ToString(), out plus_);
                            try
                            {
                                custom_ = errorBars.MinusValues().Count <= ic ? 0d : Convert.ToDouble(errorBars.MinusValues()[ic]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            size_ = rectangle_.Width / (max_ - min_) * custom_;
                            float.TryParse(size_.ToString(), out minus_);
                            break;
                        case LabelPosition2.FixedValue:
                            // A fixed value gives the same size on both sides for every point.
                            size_ = rectangle_.Width / (max_ - min_) * errorBars.Value();
                            float.TryParse(size_.ToString(), out plus_);
                            minus_ = plus_;
                            break;
                        case LabelPosition2.Percentage:
                            // A percentage is taken of this point's own value, so its sign follows
                            // the value.
                            size_ = rectangle_.Width / (max_ - min_) * (point_.Value() * (errorBars.Value() / 100d));
                            float.TryParse(size_.ToString(), out plus_);
                            minus_ = plus_;
                            break;
                        // Standard deviation computes its own anchor and draws immediately, which
                        // is why the shared draw below skips this case.
                        case LabelPosition2.StandardDeviation:
                            size_ = rectangle_.Width / (max_ - min_) * (average_ * errorBars.Value());
                            float.TryParse(size_.ToString(), out plus_);
                            minus_ = plus_;
                            float deviationY = (float)(average_ / (max_ - min_) * rectangle_.Height) - rectangle_.Y / points_.Count;
                            if (valueAxis.IsReversed())
                            {
                                if (num < 0d)
                                {
                                    errorPoint.X += x_;
                                }
                                else
                                {
                                    errorPoint.X -= x_;
                                }
                            }
                            else
                            {
                                if (num < 0d)
                                {
                                    errorPoint.X -= x_;
                                }
                                else
                                {
                                    errorPoint.X += x_;
                                }
                            }
                            errorBars.Draw(new PointF(errorPoint.X, deviationY), plus_, minus_);
                            break;
                        case LabelPosition2.StandardError:
                            // Standard error ignores the data and uses 1.2 label spacings when the
                            // plot is wide and 0.8 when it is tall.
                            if (rectangle_.Height <= rectangle_.Width)
                            {
                                plus_ = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                plus_ = (float)(tickInterval * 0.8);
                            }
                            minus_ = plus_;
                            break;
                    }

                    // The anchor moves to the stack end on the value's side, with the direction
                    // flipped for a reversed value axis.
                    if (errorBars.ValueType() != LabelPosition2.StandardDeviation)
                    {
                        if (valueAxis.IsReversed())
                        {
                            if (num < 0d)
                            {
                                errorPoint.X += x_;
                            }
                            else
                            {
                                errorPoint.X -= x_;
                            }
                        }
                        else
                        {
                            if (num < 0d)
                            {
                                errorPoint.X -= x_;
                            }
                            else
                            {
                                errorPoint.X += x_;
                            }
                        }
                        errorBars.Draw(errorPoint, plus_, minus_);
                    }
                }

                // Turns the distance x_ into the bar's left edge. For the example above, not
                // reversed and positive, zero 10 gives x = 10 + 83.3 - 50 = 43.3.
                if (valueAxis.IsReversed())
                {
                    if (num >= 0d)
                    {
                        x_ = zeroPos_ - x_;
                    }
                    else
                    {
                        x_ = zeroPos_ + x_ - width__;
                    }
                }
                else
                {
                    if (num >= 0d)
                    {
                        x_ = zeroPos_ + x_ - width__;
                    }
                    else
                    {
                        x_ = zeroPos_ - x_;
                    }
                }

                RectangleF rectangleF_ = new RectangleF(x_, y_, width__, height__);
                // The bar is clipped horizontally to the plot. The right edge has 1 pixel of
                // tolerance before trimming.
                if (rectangleF_.X < rectangle_.X)
                {
                    rectangleF_.Width -= rectangle_.X - rectangleF_.X;
                    rectangleF_.X = (float)rectangle_.X;
                }
                if (rectangleF_.Right > rectangle_.Right + 1)
                {
                    rectangleF_.Width -= rectangleF_.Right - rectangle_.Right;
                }

                // Bars lying wholly above or below the plot are dropped; partly outside ones are
                // trimmed vertically.
                if (rectangleF_.Bottom >= rectangle_.Y && rectangleF_.Y <= rectangle_.Bottom)
                {
                    if (rectangleF_.Y < rectangle_.Y)
                    {
                        rectangleF_.Height -= rectangle_.Y - rectangleF_.Y;
                        rectangleF_.Y = (float)rectangle_.Y;
                    }
                    else if (rectangleF_.Bottom > rectangle_.Bottom)
                    {
                        rectangleF_.Height -= rectangleF_.Bottom - rectangle_.Bottom;
                    }

                    // A trimmed bar is kept only if about a third of its thickness remains. For
                    // thickness 24 that means height + 1 >= 23/3.
                    if (rectangleF_.Height + 1f >= (height__ - 1f) / 3f)
                    {
                        if (!emptyBar)
                        {
                            PaintBarBorder(context_, point_, rectangleF_, source_.GetPalette(series_.ColorScheme()).ColorAt(index_), zeroPos_, valueAxis);
                        }

                        object[] mediate_ = new object[4];
                        // The flag records which side of zero the bar is on. A zero value sits at
                        // zero, so it falls back to the axis direction: right unless reversed.
                        bool rightOfZero;
                        if (rectangleF_.X + rectangleF_.Width / 2f < zeroPos_)
                        {
                            rightOfZero = false;
                        }
                        else if (num != 0d)
                        {
                            rightOfZero = true;
                        }
                        else if (!valueAxis.IsReversed())
                        {
                            rightOfZero = true;
                        }
                        else
                        {
                            rightOfZero = false;
                        }

                        // Entry layout is {series index, point index, rectangle, side}; hidden
                        // points are painted but left out of the result.
                        mediate_[0] = index_;
                        mediate_[1] = ic;
                        mediate_[2] = rectangleF_;
                        mediate_[3] = rightOfZero;
                        if (!point_.IsHidden())
                        {
                            arrayList.Add(mediate_);
                        }
                        // Series lines take the rectangle and side as a pair for DrawConnector.
                        if (series_.HasSeriesLines())
                        {
                            lineRects_.Add(rectangleF_);
                            lineRects_.Add(rightOfZero);
                        }
                    }
                }
            }

            // connectors_ is created once before the loop and passed by ref each category, so
            // DrawConnector can carry state from one category to the next.
            DrawConnector(context_, series_, ref connectors_, lineRects_);
        }
        return arrayList;
    }
}
