/*
 * Computes the horizontal bar rectangles for one bar series of a chart area, clipped to a plot
 * rectangle. It chooses the primary or secondary axes from the series format and moves the
 * value-axis extents and the origin into log space when needed. It then divides the plot height
 * into category slots taken from the category axis date range, and places each point's bar in its
 * slot using series index, overlap and gap width. Error bars are positioned before clipping, and a
 * label is drawn for each non-zero bar that survives clipping.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
  /// <summary>
  /// Each result entry is an object array of format index, point index, RectangleF and a
  /// grows-right flag. An empty list is returned if the format is not found among the bar series of
  /// its axis group. Blank or clipped-away points get no entry.
  /// </summary>
  private static ArrayList LayoutSegments(RenderContext context, ChartArea area,
    CellFormat3 format, Rectangle bounds, float originX,
    double originValue)
  {
    Orientation2 axisGroup = format.GetAxisGroup();
    CellKind4 chartKind = CellKind4.Bar;
    Calendar calendar = area.GetCalendar();
    CellContext2 categoryAxis;
    CellContext2 valueAxis;
    int seriesCount;
    ArrayList categories;
    if (axisGroup == Orientation2.Primary)
    {
      categoryAxis = area.GetPrimaryCategoryAxis();
      valueAxis = area.GetPrimaryValueAxis();
      seriesCount = calendar.CountSeries(Orientation2.Primary, CellKind4.Bar);
      categories = SeriesFactory.GetCategoryValues(area.GetCalendar().GetPrimaryCategories(),
        area.IsDate1904());
    }
    else
    {
      categoryAxis = area.GetSecondaryCategoryAxis();
      valueAxis = area.GetSecondaryValueAxis();
      seriesCount = calendar.CountSeries(Orientation2.Secondary, CellKind4.Bar);
      categories = SeriesFactory.GetCategoryValues(area.GetCalendar().GetSecondaryCategories(),
        area.IsDate1904());
    }

    // Maximum, minimum and origin must all be in the same space, linear or log, for the width
    // ratio below to hold.
    double maximum;
    if (valueAxis.IsLogScale())
    {
      maximum = valueAxis.ToLogScale(valueAxis.GetMaximum());
    }
    else
    {
      maximum = valueAxis.GetMaximum();
    }
    double minimum;
    if (valueAxis.IsLogScale())
    {
      minimum = valueAxis.ToLogScale(valueAxis.GetMinimum());
    }
    else
    {
      minimum = valueAxis.GetMinimum();
    }
    if (valueAxis.IsLogScale())
    {
      originValue = valueAxis.ToLogScale(originValue);
    }

    float overlap = format.GetOverlap() / 100f;
    float gapWidth = format.GetGapWidth() / 100f;
    ArrayList results = new ArrayList();
    int categoryCount = categories.Count;
    DateUnit baseUnit = categoryAxis.GetBaseUnit();
    int axisMinimum = (int)categoryAxis.GetMinimum();
    int axisMaximum = (int)categoryAxis.GetMaximum();
    int slotCount = 0;
    // Between-category crossing adds one slot so the last category has room. Otherwise bars centre
    // on tick marks, and a zero difference is raised to 1 so slotHeight never divides by zero.
    if (categoryAxis.IsCrossBetween() || area.IsBetweenCategories())
    {
      slotCount = CellTextRenderer.GetDateDifference(baseUnit, axisMaximum, axisMinimum,
        area.IsDate1904()) + 1;
    }
    else
    {
      slotCount = CellTextRenderer.GetDateDifference(baseUnit, axisMaximum, axisMinimum,
        area.IsDate1904());
      if (slotCount == 0)
      {
        slotCount = 1;
      }
    }

    double slotHeight = (double)bounds.Height / (double)slotCount;
    for (int index = 0; index < categoryCount; index++)
    {
      DataPoint point = format.GetDataPoints().GetPoint(index);
      // The slot holds seriesCount bars minus the overlapped parts, plus the gap. Example:
      // slotHeight 60, two series, overlap 0, gap 1.5 gives 60 / 3.5 ≈ 17.14.
      float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
      float overlapOffset = barHeight * overlap;
      float gapOffset = barHeight * gapWidth;
      // Category values are parsed as integers and snapped to the start of their base-unit period
      // before being measured from the axis minimum.
      int category = int.Parse(categories[index].ToString());
      category = CellTextRenderer.GetPeriodStart(baseUnit, category, area.IsDate1904());
      int offset = CellTextRenderer.GetDateDifference(baseUnit, category, axisMinimum,
        area.IsDate1904());
      float position = (float)(slotHeight * offset);
      if (!categoryAxis.IsCrossBetween() && !area.IsBetweenCategories())
      {
        // When bars centre on tick marks, half a slot is taken off so the slot straddles the tick.
        position -= (float)(slotHeight / 2d);
      }

      float top;
      if (categoryAxis.IsReversed())
      {
        top = (float)(bounds.Y + position + gapOffset / 2f);
      }
      else
      {
        // On a non-reversed axis, categories run upward from the bottom edge.
        top = bounds.Y + bounds.Height - barHeight - position - gapOffset / 2f;
      }

      int seriesIndex = calendar.IndexOfSeries(format, axisGroup, new CellKind4[] { chartKind });
      if (seriesIndex == -1)
      {
        return new ArrayList();
      }
      int formatIndex = format.GetIndex();
      // Each later series in the slot is shifted by one bar height less the overlapped part.
      if (categoryAxis.IsReversed())
      {
        top += seriesIndex * (barHeight - overlapOffset);
      }
      else
      {
        top -= seriesIndex * (barHeight - overlapOffset);
      }

      if (point == null || point.IsBlank())
      {
        continue;
      }

      double pointValue = point.GetValue();
      // The width is signed. Example: origin 0, value 25, range 100, plot width 200 gives -50,
      // meaning the value lies past the origin.
      float barWidth = (float)(originValue - pointValue) / (float)(maximum - minimum) * bounds.Width;
      bool isZero = false;
      if (barWidth == 0f)
      {
        isZero = true;
      }

      float left = originX;
      DataSeries2 errorBars = format.GetErrorBars();
      PointF anchor = new PointF(originX, top + barHeight / 2f);
      double plusAmount = 0d;
      double minusAmount = 0d;
      float plusLength = 0f;
      float minusLength = 0f;
      if (errorBars != null)
      {
        switch (errorBars.GetBarType())
        {
          case LabelAlignment.Custom:
            if (errorBars.GetPlusValues().Count > index)
            {
              plusAmount = errorBars.ToDouble(errorBars.GetPlusValues()[index]);
            }
            else
            {
              plusAmount = 0d;
            }
            if (errorBars.GetMinusValues().Count > index)
            {
              minusAmount = errorBars.ToDouble(errorBars.GetMinusValues()[index]);
            }
            else
            {
              minusAmount = 0d;
            }
            break;
          case LabelAlignment.FixedValue:
            plusAmount = errorBars.GetAmount();
            minusAmount = plusAmount;
            break;
          case LabelAlignment.Percentage:
            plusAmount = errorBars.GetAmount() * Math.Abs(pointValue) / 100d;
            minusAmount = plusAmount;
            break;
        }
        // Error amounts use the same pixels-per-unit scale as the bar.
        plusLength = (float)plusAmount / (float)(maximum - minimum) * bounds.Width;
        minusLength = (float)minusAmount / (float)(maximum - minimum) * bounds.Width;
        // The anchor moves from the origin to the bar's far end. In the example above, a
        // non-reversed axis puts it at originX + 50.
        if (valueAxis.IsReversed())
        {
          anchor.X += barWidth;
        }
        else
        {
          anchor.X -= barWidth;
        }
        errorBars.SetPosition(anchor, plusLength, minusLength);
      }

      // The sign of the width decides whether the bar extends left or right of originX.
      if (valueAxis.IsReversed())
      {
        if (barWidth < 0f)
        {
          barWidth = -barWidth;
          left -= barWidth;
        }
      }
      else
      {
        if (barWidth < 0f)
        {
          barWidth = -barWidth;
        }
        else
        {
          left -= barWidth;
        }
      }

      // One extra pixel of width is added to the bar.
      RectangleF bar = new RectangleF(left, top, barWidth + 1f, barHeight);
      if (bar.Y < bounds.Y)
      {
        bar.Height -= bounds.Y - bar.Y;
        bar.Y = (float)bounds.Y;
      }
      // The bottom is trimmed only when it overshoots by more than one pixel.
      if (bar.Bottom > bounds.Bottom + 1)
      {
        bar.Height -= bar.Bottom - bounds.Bottom;
      }
      // Bars lying wholly left or right of the plot are dropped.
      if (!(bar.Right >= bounds.X))
      {
        continue;
      }
      if (!(bar.Left <= bounds.Right))
      {
        continue;
      }
      if (bar.X < bounds.X)
      {
        bar.Width -= bounds.X - bar.X;
        bar.X = (float)bounds.X;
      }
      else if (bar.Right > bounds.Right)
      {
        bar.Width -= bar.Right - bounds.Right;
      }
      // Bars clipped to less than about a third of their height are dropped.
      if (!(bar.Height + 1f >= (barHeight - 1f) / 3f))
      {
        continue;
      }

      if (!isZero)
      {
        DrawBarLabel(context, point, bar, originX, valueAxis);
      }

      object[] entry = new object[4];
      bool growsRight;
      // Zero-value bars take their direction from whether the value axis is reversed.
      if (bar.X < originX)
      {
        growsRight = false;
      }
      else if (pointValue != 0d)
      {
        growsRight = true;
      }
      else if (!valueAxis.IsReversed())
      {
        growsRight = true;
      }
      else
      {
        growsRight = false;
      }
      entry[0] = formatIndex;
      entry[1] = index;
      entry[2] = bar;
      entry[3] = growsRight;
      results.Add(entry);
    }
    return results;
  }
}
