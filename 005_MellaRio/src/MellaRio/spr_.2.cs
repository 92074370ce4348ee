/*
 * Converts a chart series into pixel points inside a plot rectangle, for category axes laid out
 * either by evenly spaced index or by date. The public ᜀ picks the category and value axes from
 * the series direction and hands date-type category axes to the private overload. Both overloads
 * place each point horizontally by slot and vertically relative to the origin pixel, record empty
 * points at the origin, and size error bars with the same value-to-pixel scale. Each one finishes
 * by passing the points, the empty indexes and the series settings to another ᜀ overload, which
 * receives the returned ArrayList to fill.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace MellaRio
{
    internal partial struct sprᬾ
    {

        /// <summary>
        /// Returns an empty list when fewer than two points are given, so a lone point produces
        /// nothing. Otherwise result is filled only by the overload called at the end.
        /// </summary>
        internal static System.Collections.ArrayList ᜀ(hk context, ayr chartGroup, aul series, Rectangle plotArea, float originPosition, double originValue, int pointCount)
        {
            ArrayList result = new ArrayList();
            if (pointCount < 2)
            {
                return result;
            }

            // The series direction decides which pair of chart group axes serves as category and
            // value axis. The date overload makes the same choice, so both paths agree.
            blb direction = series.ᝁ();
            sprᤲ categoryAxis;
            sprᤲ valueAxis;
            if (direction == blb.ᜀ)
            {
                categoryAxis = chartGroup.rde();
                valueAxis = chartGroup.rdh();
            }
            else
            {
                categoryAxis = chartGroup.rdf();
                valueAxis = chartGroup.ᜦ();
            }

            // Category axes of kind sprᡐ.ᜂ are positioned by date, so the work goes to the private
            // overload. That overload takes its point count from its date list and ignores
            // pointCount, and originValue is narrowed to float on the way.
            if (categoryAxis.ᜉ() == sprᡐ.ᜂ)
            {
                return ᜀ(context, chartGroup, series, plotArea, originPosition, (float)originValue);
            }

            spr⃭ categories = chartGroup.ᜪ();
            _ = categories.Count;
            // When valueAxis.ᜍ() holds, the axis bounds, the origin value and every point value
            // pass through valueAxis.ᜅ. All of them are then compared in the same transformed
            // scale.
            double valueMax = valueAxis.ᜍ() ? valueAxis.ᜅ(valueAxis.__n353581f5e56762bc03effb33()) : valueAxis.__n353581f5e56762bc03effb33();
            double valueMin = valueAxis.ᜍ() ? valueAxis.ᜅ(valueAxis.__n9ba8e90e2376b82eff7294a5()) : valueAxis.__n9ba8e90e2376b82eff7294a5();
            if (valueAxis.ᜍ())
            {
                originValue = valueAxis.ᜅ(originValue);
            }

            bool seriesFlag = series.__ndaa8f60f065c43639695d66b();
            aum seriesKind = series.ᜍ();
            int slotCount = 0;
            int categoryCount = pointCount;
            // When tth is set, the number of categories comes from the axis maximum rather than
            // the point count, so the spacing follows the axis.
            if (categoryAxis.tth)
            {
                categoryCount = (int)categoryAxis.__n353581f5e56762bc03effb33();
            }

            // Centered layout gives each category its own slot and puts each point in the middle
            // of its slot. Otherwise points sit on slot boundaries, so n categories need n - 1
            // gaps. A plot 400 wide with 5 categories gets 4 slots of 100 on boundaries, or 5
            // slots of 80 when centered. One category would give zero gaps, so one slot is forced
            // to keep the division valid.
            if (categoryAxis.ᜎ() || chartGroup.ᜠ())
            {
                slotCount = categoryCount;
            }
            else
            {
                slotCount = categoryCount - 1;
                if (slotCount == 0)
                {
                    slotCount = 1;
                }
            }

            double slotWidth = (double)plotArea.Width / (double)slotCount;
            series.pae();
            ArrayList pointList = new ArrayList();
            ArrayList emptyIndexes = new ArrayList();
            sprἢ dataPoints = series.ᜏ();
            for (int index = 0; index < pointCount; index++)
            {
                bks dataPoint = dataPoints.ᜁ(index);
                // The x offset is index times slot width plus one pixel. With the example above,
                // index 2 gives 201 on boundaries, or 160 + 1 + 40 = 201 when centered.
                double positionX = (float)slotWidth * index + 1f;
                if (categoryAxis.ᜎ() || chartGroup.ᜠ())
                {
                    positionX += (float)(slotWidth / 2d);
                }

                // A reversed category axis measures the offset from the right edge of the plot
                // area instead of the left.
                if (categoryAxis.ᜐ())
                {
                    positionX = plotArea.X + plotArea.Width - positionX;
                }
                else
                {
                    positionX = plotArea.X + positionX;
                }

                // Missing or empty points still get an entry at the origin height, so the list
                // keeps one entry per index. Their indexes are collected so the final overload
                // receives which entries are empty.
                if (dataPoint == null || dataPoint.__n844e20388dd97f9e974f1348())
                {
                    pointList.Add(new PointF((float)positionX, originPosition));
                    emptyIndexes.Add(index);
                    continue;
                }

                double positionY = originPosition;
                double value = valueAxis.ᜍ() ? valueAxis.ᜅ(dataPoint.__nf49f21b85715087a7275ff65()) : dataPoint.__nf49f21b85715087a7275ff65();
                // The vertical offset is the distance from the origin value as a fraction of the
                // value range, scaled to the plot height. For origin pixel 300, value 50, origin
                // value 0, range 0 to 100 and height 200, the offset is 100, giving y 200, or 400
                // on a reversed value axis.
                double offset = (value - originValue) / (valueMax - valueMin) * plotArea.Height;
                if (valueAxis.ᜐ())
                {
                    positionY += offset;
                }
                else
                {
                    positionY -= offset;
                }

                PointF point = new PointF((float)positionX, (float)positionY);
                pointList.Add(point);
                agy errorBars = series.ozt();
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                // Mode ᜀ reads per-point plus and minus amounts by index and uses 0 when a list is
                // shorter than that index. Mode ᜁ uses one fixed amount for both sides. Mode ᜂ
                // takes that amount as a percent of the absolute value, so 10 with value -40 gives
                // 4. Any other mode leaves both amounts at 0.
                if (errorBars != null)
                {
                    switch (errorBars.ᜇ())
                    {
                        case spr᪹.ᜀ:
                            plusValue = errorBars.ᜅ().Count > index ? errorBars.ᜀ(errorBars.ᜅ()[index]) : 0d;
                            minusValue = errorBars.ᜊ().Count > index ? errorBars.ᜀ(errorBars.ᜊ()[index]) : 0d;
                            break;
                        case spr᪹.ᜁ:
                            plusValue = errorBars.ᜁ();
                            minusValue = plusValue;
                            break;
                        case spr᪹.ᜂ:
                            plusValue = errorBars.ᜁ() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    // The amounts become pixel lengths through the same range-to-height scale as
                    // the point itself, and are attached at the point's pixel position.
                    plusLength = (float)plusValue / (float)(valueMax - valueMin) * plotArea.Height;
                    minusLength = (float)minusValue / (float)(valueMax - valueMin) * plotArea.Height;
                    errorBars.ᜀ(point, plusLength, minusLength);
                }
            }

            ᜀ(context, series, (IList)pointList, emptyIndexes, originPosition, seriesFlag, seriesKind, result, categoryAxis, plotArea);
            return result;
        }

        /// <summary>
        /// Places points by date rather than by index: each category date maps to a slot counted
        /// from the axis minimum, so gaps in the dates leave gaps on the axis. Unlike the public
        /// overload, the value bounds, the origin and the point values are used as they are,
        /// without the ᜍ transform.
        /// </summary>
        private static ArrayList ᜀ(hk context, ayr chartGroup, aul series, Rectangle plotArea, float originPosition, float originValue)
        {
            ArrayList result = new ArrayList();
            blb direction = series.ᝁ();
            spr⃭ categories = chartGroup.ᜪ();
            _ = categories.Count;
            sprᤲ categoryAxis;
            sprᤲ valueAxis;
            ArrayList dates;
            if (direction == blb.ᜀ)
            {
                categoryAxis = chartGroup.rde();
                valueAxis = chartGroup.rdh();
                // The date list is built from the chart group's categories, taking ᜅ or ᜊ by
                // direction. Its length sets how many points are processed.
                dates = sprᵡ.ᜀ(chartGroup.ᜪ().ᜅ(), chartGroup.__n7d47d6f177ecfcc035affa0d());
            }
            else
            {
                categoryAxis = chartGroup.rdf();
                valueAxis = chartGroup.ᜦ();
                dates = sprᵡ.ᜀ(chartGroup.ᜪ().ᜊ(), chartGroup.__n7d47d6f177ecfcc035affa0d());
            }

            double valueMin = valueAxis.__n9ba8e90e2376b82eff7294a5();
            double valueMax = valueAxis.__n353581f5e56762bc03effb33();
            bool seriesFlag = series.__ndaa8f60f065c43639695d66b();
            aum seriesKind = series.ᜍ();
            int pointCount = dates.Count;
            sprᬰ dateRange = categoryAxis.ᜢ();
            int axisMinimum = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
            int axisMaximum = (int)categoryAxis.__n353581f5e56762bc03effb33();
            int slotCount = 0;
            // The slot count is the span from axisMinimum to axisMaximum as reported by acm.ᜁ.
            // Centered layout adds one slot so the last date also gets a full slot, and a zero
            // span is raised to one slot.
            if (categoryAxis.ᜎ() || chartGroup.ᜠ())
            {
                slotCount = acm.ᜁ(dateRange, axisMaximum, axisMinimum, chartGroup.__n7d47d6f177ecfcc035affa0d()) + 1;
            }
            else
            {
                slotCount = acm.ᜁ(dateRange, axisMaximum, axisMinimum, chartGroup.__n7d47d6f177ecfcc035affa0d());
                if (slotCount == 0)
                {
                    slotCount = 1;
                }
            }

            double slotWidth = (double)plotArea.Width / (double)slotCount;
            series.pae();
            ArrayList pointList = new ArrayList();
            ArrayList emptyIndexes = new ArrayList();
            for (int index = 0; index < pointCount; index++)
            {
                bks dataPoint = series.ᜏ().ᜁ(index);
                // Each date is read back through its string form with int.Parse, so every entry
                // must be integer text or a FormatException ends the layout. The value is then
                // adjusted by acm.ᜀ and turned into a slot index counted from axisMinimum, and x
                // is that index times the slot width.
                int dateValue = int.Parse(dates[index].ToString());
                dateValue = acm.ᜀ(dateRange, dateValue, chartGroup.__n7d47d6f177ecfcc035affa0d());
                int slotIndex = acm.ᜁ(dateRange, dateValue, axisMinimum, chartGroup.__n7d47d6f177ecfcc035affa0d());
                float offsetX = (float)(slotWidth * slotIndex);
                acm.ᜁ(dateRange, acm.ᜀ(categoryAxis.ᜢ(), categoryAxis.ᜡ(), (int)categoryAxis.ᜈ(), dateValue, chartGroup.__n7d47d6f177ecfcc035affa0d()), dateValue, chartGroup.__n7d47d6f177ecfcc035affa0d());
                if (categoryAxis.ᜎ() || chartGroup.ᜠ())
                {
                    offsetX += (float)(slotWidth / 2d);
                }

                float positionX;
                if (categoryAxis.ᜐ())
                {
                    positionX = plotArea.X + plotArea.Width - offsetX;
                }
                else
                {
                    positionX = plotArea.X + offsetX;
                }

                // Empty points are appended at the origin height in loop order, not placed by x.
                if (dataPoint == null || dataPoint.__n844e20388dd97f9e974f1348())
                {
                    pointList.Add(new PointF(positionX, originPosition));
                    emptyIndexes.Add(index);
                    continue;
                }

                float positionY = originPosition;
                float value = (float)dataPoint.__nf49f21b85715087a7275ff65();
                float offset = (value - originValue) / (float)(valueMax - valueMin) * plotArea.Height;
                if (valueAxis.ᜐ())
                {
                    positionY += offset;
                }
                else
                {
                    positionY -= offset;
                }

                PointF point = new PointF(positionX, positionY);
                // Valid points are kept in ascending x order. A new point goes in before the first
                // entry with a larger x, or at the end when none is larger, so a point whose x
                // equals an existing one lands after it. Dates that arrive out of order still
                // yield a list sorted by pixel position.
                if (pointList.Count == 0)
                {
                    pointList.Add(point);
                }
                else
                {
                    int insertIndex = 0;
                    while (insertIndex < pointList.Count)
                    {
                        if (pointList[insertIndex] != null)
                        {
                            PointF existing = (PointF)pointList[insertIndex];
                            if (point.X < existing.X)
                            {
                                pointList.Insert(insertIndex, point);
                                break;
                            }
                        }

                        insertIndex++;
                    }

                    if (insertIndex == pointList.Count)
                    {
                        pointList.Add(point);
                    }
                }

                agy errorBars = series.ozt();
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.ᜇ())
                    {
                        case spr᪹.ᜀ:
                            plusValue = errorBars.ᜅ().Count > index ? errorBars.ᜀ(errorBars.ᜅ()[index]) : 0d;
                            minusValue = errorBars.ᜊ().Count > index ? errorBars.ᜀ(errorBars.ᜊ()[index]) : 0d;
                            break;
                        case spr᪹.ᜁ:
                            plusValue = errorBars.ᜁ();
                            minusValue = plusValue;
                            break;
                        case spr᪹.ᜂ:
                            plusValue = errorBars.ᜁ() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    // Error bar lengths here divide by the value axis range read again from the
                    // axis. This equals valueMax minus valueMin above, since this path applies no
                    // transform to them.
                    plusLength = (float)plusValue / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
                    minusLength = (float)minusValue / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * plotArea.Height;
                    errorBars.ᜀ(point, plusLength, minusLength);
                }
            }

            // As in the public overload, the points, empty indexes and settings go to the ᜀ
            // overload that fills result.
            ᜀ(context, series, (IList)pointList, emptyIndexes, originPosition, seriesFlag, seriesKind, result, categoryAxis, plotArea);
            return result;
        }

    }
}
