using System;
using System.Linq;
using System.Drawing;

/// <summary>
/// Copies the laid-out chart geometry and default formatting back into the stored chart model, so a
/// saved file keeps what the drawing pass worked out. The layout object is released in a finally
/// block on every path, including an early return on null.
/// </summary>
internal class ChartLayoutSync
{
  internal void ApplyLayoutDirect(ChartModel2 chart, bool force)
  {
    this.ApplyAreaLayout(chart, force);
  }

  /// <summary>
  /// Picks one of the two layout engines based on a workbook setting. ApplyLayoutDirect skips this
  /// check and always uses the area path.
  /// </summary>
  internal void ApplyLayoutChecked(ChartModel2 chart, bool force)
  {
    if (!chart.get_Workbook().method_34().method_79())
    {
      this.ApplyModelLayout(chart, force);
    }
    else
    {
      this.ApplyAreaLayout(chart, force);
    }
  }

  private void ApplyModelLayout(ChartModel2 chart, bool force)
  {
    // The layout object is built only for this pass. It is released in the finally block, so a
    // null result or an exception still frees it.
    using (GraphicsQuality quality = new GraphicsQuality(null))
    {
      ChartModel model = null;
      try
      {
        model = quality.method_13(chart);
        if (model == null)
        {
          return;
        }
        Rectangle outerBounds = model.method_31();
        Rectangle innerBounds = model.method_8().method_19();
        // The outer plot rectangle is stored unless method_15 holds. In that case the inner
        // rectangle is stored for both plot-area bounds.
        if (!model.method_15())
        {
          chart.get_PlotMargins().SetBounds(outerBounds.X, outerBounds.Y, outerBounds.Width, outerBounds.Height);
        }
        else
        {
          chart.get_PlotMargins().SetBounds(innerBounds.X, innerBounds.Y, innerBounds.Width, innerBounds.Height);
        }
        chart.get_PlotMargins().method_91(innerBounds.X, innerBounds.Y, innerBounds.Width, innerBounds.Height);
        Rectangle plotBounds = model.method_6().method_1().method_19();
        chart.get_DataPointSet().SetBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
        this.ApplyAxisTitles(chart, model);
        this.ApplyAxisText(chart.get_ValueAxis(), model.method_9());
        this.ApplyAxisScale(chart.get_CategoryAxis(), model.__nfd7ebe9a499c72266010c438(), model.__nc9921ec50396ad7d9aecf10f());
        this.ApplyAxisText(chart.get_SecondaryValueAxis(), model.method_10());
        this.ApplyAxisScale(chart.get_SecondaryCategoryAxis(), model.__neae439d74569a80bd025c1c1(), model.__nc9921ec50396ad7d9aecf10f());

        ChartTitle2 title = chart.GetChartTitleRaw();
        if (title != null)
        {
          // An overridden title takes the laid-out text only when that text is non-empty. An empty
          // layout result never wipes stored text.
          if (title.IsTextOverridden() && model.__n5cb1cf62c2be05668a3b2612().imethod_3() != "")
          {
            title.Text(model.__n5cb1cf62c2be05668a3b2612().imethod_3());
          }
          // A title with no text gets no bounds. Writing positions for an empty title would store
          // a box for nothing.
          if (title.Text() != null && title.Text() != "")
          {
            Rectangle contentBounds = model.method_12().method_0().method_20();
            title.SetContent(contentBounds.X, contentBounds.Y, contentBounds.Width, contentBounds.Height);

            Rectangle titleBounds = model.method_12().method_0().method_19();
            title.SetBounds(titleBounds.X, titleBounds.Y, titleBounds.Width, titleBounds.Height);

            title.Left(titleBounds.X);
            title.Top(titleBounds.Y);
          }
        }
        this.ApplyModelSeriesFormats(chart.get_SeriesCollection(), model.method_7());
      }
      finally
      {
        // Runs even when model is null or a step above throws. It is guarded so nothing is
        // released twice or on null.
        if (model != null && model.__n0961b355f556faa2ab4820cc() != null)
        {
          model.__n0961b355f556faa2ab4820cc().imethod_6();
        }
      }
    }
  }

  private void ApplyAxisTitles(ChartModel2 chart, ChartModel model)
  {
    this.ApplyAxisTitle(chart.get_CategoryAxis(), model.method_1());
    this.ApplyAxisTitle(chart.get_SecondaryCategoryAxis(), model.method_2());
    this.ApplyAxisTitle(chart.get_ValueAxis(), model.method_9());
    this.ApplyAxisTitle(chart.get_SecondaryValueAxis(), model.method_10());
  }

  /// <summary>
  /// Copies one axis title's text and box. The content box is rescaled to a 0–4000 range of the
  /// layout's width and height. The outer box is copied as it stands.
  /// </summary>
  private void ApplyAxisTitle(ChartAxis3 axis, Axis source)
  {
    axis.method_4(Converters.smethod_38(source.method_8()));
    ChartTitle2 title = axis.method_73();
    if (title != null)
    {
      if (title.IsTextOverridden() && source.__n73015459b5a44cef3b9eacb7().imethod_3() != "")
      {
        title.Text(source.__n73015459b5a44cef3b9eacb7().imethod_3());
      }
      if (title.Text() != null && title.Text() != "")
      {
        Rectangle contentBounds = source.method_14().method_0().rectangle_1;
        // Integer scaling to thousandths-of-4000. For example, X = 200 on a width of 800 gives 200
        // * 4000 / 800 = 1000. The multiplication comes first so small values are not truncated to
        // zero. A zero divisor would throw.
        contentBounds.X = contentBounds.X * 4000 / source.method_6().__n978b63399f0c1b0421ab4d4b();
        contentBounds.Y = contentBounds.Y * 4000 / source.method_6().__nde1d977e385a8f47558e30b5();
        contentBounds.Width = contentBounds.Width * 4000 / source.method_6().__n978b63399f0c1b0421ab4d4b();
        contentBounds.Height = contentBounds.Height * 4000 / source.method_6().__nde1d977e385a8f47558e30b5();
        title.SetContent(contentBounds.X, contentBounds.Y, contentBounds.Width, contentBounds.Height);

        Rectangle titleBounds = source.method_14().method_0().method_19();
        title.SetBounds(titleBounds.X, titleBounds.Y, titleBounds.Width, titleBounds.Height);

        title.Left(titleBounds.X);
        title.Top(titleBounds.Y);
      }
    }
  }

  /// <summary>
  /// Same flow as ApplyModelLayout, but run against the area layout. It also writes the inner plot
  /// margins and element formatting, and it does not set Left/Top on titles.
  /// </summary>
  private void ApplyAreaLayout(ChartModel2 chart, bool force)
  {
    using (GraphicsQuality quality = new GraphicsQuality(null))
    {
      ChartArea area = null;
      try
      {
        area = quality.method_14(chart);
        if (area == null)
        {
          return;
        }
        Rectangle outerBounds = area.method_32();
        Rectangle innerBounds = area.method_8().method_18();
        if (!area.method_17())
        {
          chart.get_PlotMargins().SetBounds(outerBounds.X, outerBounds.Y, outerBounds.Width, outerBounds.Height);
        }
        else
        {
          chart.get_PlotMargins().SetBounds(innerBounds.X, innerBounds.Y, innerBounds.Width, innerBounds.Height);
        }
        chart.get_PlotMargins().method_91(innerBounds.X, innerBounds.Y, innerBounds.Width, innerBounds.Height);
        Rectangle plotBounds = area.method_6().method_0().method_18();
        chart.get_DataPointSet().SetBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
        this.ApplyAxisText(chart.get_ValueAxis(), area.method_9());
        this.ApplyAxisScale(chart.get_CategoryAxis(), area.__nfd7ebe9a499c72266010c438(), area.__nc9921ec50396ad7d9aecf10f());
        this.ApplyAxisText(chart.get_SecondaryValueAxis(), area.method_10());
        this.ApplyAxisScale(chart.get_SecondaryCategoryAxis(), area.__neae439d74569a80bd025c1c1(), area.__nc9921ec50396ad7d9aecf10f());
        
        // The inner margins are written only when method_17 holds, which is the same condition
        // that stores the inner rectangle as the plot bounds above.
        this.ApplyPlotInnerMargins(chart, area);
        

        ChartTitle2 title = chart.GetChartTitleRaw();
        if (title != null)
        {
          if (title.IsTextOverridden() && area.__n5cb1cf62c2be05668a3b2612().imethod_3() != "")
          {
            title.Text(area.__n5cb1cf62c2be05668a3b2612().imethod_3());
          }
          if (title.Text() != null && title.Text() != "")
          {
            Rectangle contentBounds = area.method_12().method_0().method_19();
            title.SetContent(contentBounds.X, contentBounds.Y, contentBounds.Width, contentBounds.Height);

            Rectangle titleBounds = area.method_12().method_0().method_18();
            title.SetBounds(titleBounds.X, titleBounds.Y, titleBounds.Width, titleBounds.Height);
          }
        }
        this.ApplyAreaAxisTitle(chart.get_CategoryAxis(), area.method_1());
        this.ApplyAreaAxisTitle(chart.get_SecondaryCategoryAxis(), area.method_2());
        this.ApplyAreaAxisTitle(chart.get_ValueAxis(), area.method_9());
        this.ApplyAreaAxisTitle(chart.get_SecondaryValueAxis(), area.method_10());
        // Formatting is applied last, once every element's bounds are in place.
        this.ApplyElementFormats(chart, area);
      }
      finally
      {
        if (area != null && area.__n0961b355f556faa2ab4820cc() != null)
        {
          area.__n0961b355f556faa2ab4820cc().imethod_6();
        }
      }
    }
  }

  private void ApplyAreaAxisTitle(ChartAxis3 axis, ChartAxis source)
  {
    ChartTitle2 title = axis.method_73();
    if (title != null)
    {
      if (title.IsTextOverridden() && source.__n73015459b5a44cef3b9eacb7().imethod_3() != "")
      {
        title.Text(source.__n73015459b5a44cef3b9eacb7().imethod_3());
      }
      if (title.Text() != null && title.Text() != "")
      {
        // Same 0–4000 rescaling as ApplyAxisTitle. For example, Height 50 on a layout height of
        // 500 becomes 400.
        Rectangle contentBounds = source.method_16().method_0().rectangle_1;
        contentBounds.X = contentBounds.X * 4000 / source.method_8().__n978b63399f0c1b0421ab4d4b();
        contentBounds.Y = contentBounds.Y * 4000 / source.method_8().__nde1d977e385a8f47558e30b5();
        contentBounds.Width = contentBounds.Width * 4000 / source.method_8().__n978b63399f0c1b0421ab4d4b();
        contentBounds.Height = contentBounds.Height * 4000 / source.method_8().__nde1d977e385a8f47558e30b5();
        title.SetContent(contentBounds.X, contentBounds.Y, contentBounds.Width, contentBounds.Height);

        Rectangle titleBounds = source.method_16().method_0().method_18();
        title.SetBounds(titleBounds.X, titleBounds.Y, titleBounds.Width, titleBounds.Height);
      }
    }
  }

  /// <summary>
  /// Copies the computed scale settings onto a category axis. Anchor, alignment and mode are copied
  /// only when the position is not Value0. The index is copied only for a hidden axis or Value1
  /// position, and only when method_60 allows it.
  /// </summary>
  private void ApplyAxisScale(ChartAxis3 axis, IChartElement element, bool isReversed)
  {
    if (axis.method_75() == ElementVisibility.const_0 || element.get_Position() == SelectionMode2.Value1)
    {
      if (axis.method_60())
      {
        axis.method_59(element.get_Index());
      }
    }
    axis.method_24(element.get_Weight());
    if (element.get_Position() == SelectionMode2.Value0)
    {
      axis.method_13(element.get_Angle());
    }
    else
    {
      axis.method_13(element.get_Angle());
      axis.method_84(this.ToBaseUnit(element.get_Anchor()));
      axis.method_79(this.ToBaseUnit(element.get_Alignment()));
    }
    axis.method_30(element.get_Offset());
    if (element.get_Position() == SelectionMode2.Value0)
    {
      axis.method_12(element.get_Tension());
      return;
    }
    axis.method_12(element.get_Tension());
    axis.method_87(this.ToBaseUnit(element.get_Mode()));
  }

  /// <summary>
  /// Each value is copied only where the axis flag for it is set, so settings the axis already
  /// fixes are left alone. method_89 is always written.
  /// </summary>
  private void ApplyAxisText(ChartAxis3 axis, IChartElement element)
  {
    axis.method_89(element.get_IsItalic());
    if (axis.method_21())
    {
      axis.method_24(element.get_Weight());
    }
    if (axis.method_16())
    {
      axis.method_13(element.get_Angle());
    }
    if (axis.method_27())
    {
      axis.method_30(element.get_Offset());
    }
    if (axis.method_7())
    {
      axis.method_12(element.get_Tension());
    }
  }

  /// <summary>
  /// Fast path: a series is usually stored at the slot equal to its index. If not, a search runs on
  /// the method_30 keys. An empty collection returns null, because any non-negative index is at
  /// least Count.
  /// </summary>
  private ChartSeries FindSeries(SeriesCollection sources, int index)
  {
    if (index >= sources.Count)
    {
      return null;
    }
    ChartSeries series = sources.method_9(index);
    if (series.__n3ecb3ff6ad06a8f3a6bd9dc7() == index)
    {
      return series;
    }
    return this.SearchSeries(sources, index, 0, sources.Count - 1);
  }

  /// <summary>
  /// Recursive search over sources sorted ascending by method_30, with both ends of [low, high]
  /// inclusive. Unsorted input can miss a present series and return null. With duplicate keys,
  /// whichever match is probed first wins.
  /// </summary>
  private ChartSeries SearchSeries(SeriesCollection sources, int index, int low, int high)
  {
    switch (high - low)
    {
      default:
      {
        ChartSeries first = sources.method_9(low);
        ChartSeries last = sources.method_9(high);
        if (index <= last.method_30())
        {
          if (index == last.method_30())
          {
            return last;
          }
          // An index outside the open range (first, last) can only match first; anything else is
          // absent.
          if (index <= first.method_30() || index >= last.method_30())
          {
            if (index != first.method_30())
            {
              return null;
            }
            return first;
          }
          else
          {
            // Both ends were already tested, so each recursive call narrows past them. For
            // example, low = 0, high = 9, middle = 4 and a larger index next searches 5..8.
            int middle = (high + low) / 2;
            ChartSeries pivot = sources.method_9(middle);
            if (index > pivot.method_30())
            {
              // There is nothing strictly between middle and high left to search.
              if (high - middle == 1)
              {
                return null;
              }
              return this.SearchSeries(sources, index, middle + 1, high - 1);
            }
            else
            {
              if (index == pivot.method_30())
              {
                return pivot;
              }
              if (middle - low == 1)
              {
                return null;
              }
              return this.SearchSeries(sources, index, low + 1, middle - 1);
            }
          }
        }
        break;
      }
      case 1:
      {
        ChartSeries first = sources.method_9(low);
        ChartSeries second = sources.method_9(high);
        if (index == first.method_30())
        {
          return first;
        }
        if (index == second.method_30())
        {
          return second;
        }
        break;
      }
      case 0:
      {
        ChartSeries only = sources.method_9(low);
        if (index == only.method_30())
        {
          return only;
        }
        break;
      }
    }
    return null;
  }

  /// <summary>
  /// Converts layout pixels to the 0–4000 relative scale, rounding to nearest with +0.5. For
  /// example, X = 150 on a width of 400 gives 1500. The point loops below truncate instead.
  /// </summary>
  private Rectangle ToRelative(Rectangle bounds, IPageView view)
  {
    Rectangle result = Rectangle.Empty;
    result.X = (int)((float)bounds.X * 4000f / view.imethod_3() + 0.5);
    result.Y = (int)((float)bounds.Y * 4000f / view.imethod_5() + 0.5);
    result.Width = (int)((float)bounds.Width * 4000f / view.imethod_3() + 0.5);
    result.Height = (int)((float)bounds.Height * 4000f / view.imethod_5() + 0.5);
    return result;
  }
  
  /// <summary>
  /// Writes the plot's inner margins on the 0–4000 scale. Left, Right and Bottom are divided by the
  /// width value. Top and Gap are divided by the height value.
  /// </summary>
  private void ApplyPlotInnerMargins(ChartModel2 chart, ChartArea area)
  {
    if (area.method_17())
    {
      SeriesFillFormat format = chart.get_TextFormat();
      ChartAreaGeometry geometry = area.method_13();
      format.Left((int)((float)geometry.method_13() * 4000f / area.__n978b63399f0c1b0421ab4d4b() + 0.5));
      // Top is measured to the middle of the gap, so half the gap is subtracted first. For
      // example, 100 with a gap of 20 becomes 90 before scaling.
      format.Top((int)(((float)geometry.method_5() - (float)geometry.method_11() / 2f) * 4000f / area.__nde1d977e385a8f47558e30b5() + 0.5));
      format.Right((int)((float)geometry.method_7() * 4000f / area.__n978b63399f0c1b0421ab4d4b() + 0.5));
      format.Gap((int)((float)geometry.method_11() * 4000f / area.__nde1d977e385a8f47558e30b5() + 0.5));
      format.Bottom((int)((float)geometry.method_9() * 4000f / area.__n978b63399f0c1b0421ab4d4b() + 0.5));
    }
  }

  /// <summary>
  /// Value1 maps to const_1 and Value2 to const_2. Every other tier falls back to const_0.
  /// </summary>
  private InternalBaseUnit ToBaseUnit(RankTier tier)
  {
    if (tier != RankTier.Value1)
    {
      if (tier != RankTier.Value2)
      {
        return InternalBaseUnit.const_0;
      }
      return InternalBaseUnit.const_2;
    }
    else
    {
      return InternalBaseUnit.const_1;
    }
  }

  /// <summary>
  /// Only charts of style const_1 get computed formatting. ApplyDefaultFormat is empty, so every
  /// other style kind is left as it is.
  /// </summary>
  internal void ApplyFormatOnEntry(ChartModel2 chart)
  {
    if (chart.get_StyleKind() == ChartKind2.const_1)
    {
      this.ApplyAreaFormat(chart);
      return;
    }
    this.ApplyDefaultFormat(chart);
  }

  private void ApplyAreaFormat(ChartModel2 chart)
  {
    using (GraphicsQuality quality = new GraphicsQuality(null))
    {
      // This flag is set before the layout is built, so it applies to this formatting pass only.
      quality.bool_2 = true;
      ChartArea area = null;
      try
      {
        area = quality.method_14(chart);
        if (area == null)
        {
          return;
        }
        this.ApplyElementFormats(chart, area);
        // When this condition holds, the title is cleared and given an empty box, and the plot
        // bounds are rewritten from the layout.
        if (!area.method_8().__n5e790ab423e3620499f86daa() && area.__nfe0b6227775db3557e59a380())
        {
          chart.get_ChartTitle().Text("");
          chart.get_ChartTitle().SetBounds(0, 0, 0, 0);
          Rectangle bounds = area.method_32();
          chart.get_PlotMargins().SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
          bounds = area.method_8().method_18();
          chart.get_PlotMargins().method_91(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }
      }
      finally
      {
        if (area != null && area.__n0961b355f556faa2ab4820cc() != null)
        {
          area.__n0961b355f556faa2ab4820cc().imethod_6();
        }
      }
    }
  }

  /// <summary>
  /// Pushes default fills and lines into every chart element. A null area leaves the chart
  /// untouched.
  /// </summary>
  private void ApplyElementFormats(ChartModel2 chart, ChartArea area)
  {
    if (area == null)
    {
      return;
    }
    bool isSpecialType = ChartElementRules.smethod_1(chart.get_ChartType());
    this.ApplyNodeFormat(chart.get_SelectionState(), area.method_3(), chart);
    this.ApplyNodeFormat(chart.get_PlotMargins(), area.method_8(), chart);
    this.ApplyNodeFormat(chart.get_DataPointSet(), area.method_6().method_0(), chart);
    if (chart.GetChartTitleRaw() != null)
    {
      this.ApplyNodeFormat(chart.get_ChartTitle(), area.method_12().method_0(), chart);
    }
    this.ApplyAxisFormat(chart.get_CategoryAxis(), area.method_1());
    this.ApplyAxisFormat(chart.get_SecondaryCategoryAxis(), area.method_2());
    this.ApplyAxisFormat(chart.get_ValueAxis(), area.method_9());
    this.ApplyAxisFormat(chart.get_SecondaryValueAxis(), area.method_10());
    this.ApplySeriesFormats(chart.get_SeriesCollection(), area.method_7(), area);
    // For these chart types, the plot fill is first moved off the unset state const_0 to const_2.
    // The extra text-format and data-label formatting follows.
    if (isSpecialType)
    {
      if (chart.get_PlotMargins().GetOrCreateAnnotation().method_8() == ElementVisibility.const_0)
      {
        chart.get_PlotMargins().GetOrCreateAnnotation().method_9(ElementVisibility.const_2);
      }
      this.ApplyFill(chart.get_TextFormat(), area.method_14().method_2());
      this.ApplyLine(chart.get_TextFormat().method_19(), area.method_14().method_1(), chart);
      this.ApplyFill(chart.get_DataLabels(), area.method_5().method_1());
      this.ApplyLine(chart.get_DataLabels().method_19(), area.method_5().method_0(), chart);
    }
  }

  private void ApplyNodeFormat(LayoutNode node, BarShape shape, ChartModel2 chart)
  {
    this.ApplyFill(node.GetOrCreateAnnotation(), shape.method_2());
    this.ApplyLine(node.GetOrCreateBorder(), shape.method_3(), chart);
  }

  /// <summary>
  /// Works only on a fill still in the unset state const_0, so explicit user fills are kept. For
  /// the listed kinds, or an empty colour, the brush is marked Value0 and no colour is copied.
  /// </summary>
  private void ApplyFill(Annotation fill, BrushFactory brush)
  {
    if (fill.method_8() == ElementVisibility.const_0)
    {
      FillKind kind = brush.method_1();
      switch (kind)
      {
        case FillKind.const_8:
        case FillKind.const_9:
        case FillKind.const_10:
        case FillKind.const_12:
        case FillKind.const_13:
          brush.imethod_8(FontWeight2.Value0);
          return;
      }
      if (brush.__n2a764e046afddfa751c43058().IsEmpty)
      {
        brush.imethod_8(FontWeight2.Value0);
        return;
      }
      fill.method_7(brush.__n2a764e046afddfa751c43058());
    }
  }

  /// <summary>
  /// Fills a line only while its colour source is unset. An empty layout colour switches the source
  /// to const_2 instead of storing an empty colour.
  /// </summary>
  private void ApplyLine(FillFormat2 line, ChartGridLines source, ChartModel2 chart)
  {
    if (line.GetColorSource() == ColorSourceKind.const_0)
    {
      if (source.__n461421593bcd574b5c5f1cc4().IsEmpty)
      {
        line.SetColorSource(ColorSourceKind.const_2);
        return;
      }
      line.SetColor(source.__n461421593bcd574b5c5f1cc4());
      // The width is set only when none is stored and the layout width is non-zero. It is scaled
      // by 72 over the workbook's method_142 value; for example, 4 with 96 gives 3.
      if (!line.HasWidthOverride() && source.__n4ce403afbd5b097e9c40c948().imethod_0() != 0.0)
      {
        line.SetWidth(source.__n4ce403afbd5b097e9c40c948().imethod_0() * 72.0 / chart.get_Workbook().method_142());
      }
    }
  }

  private void ApplyMarker(MarkerSettings marker, AxisSource source)
  {
    // The symbol is taken from the layout only while it is still unset, const_0.
    if (marker.GetSymbol() == Enum631.const_0)
    {
      marker.SetSymbolRaw(Converters.smethod_3(source.__naa93eca2eaea7ddd6aebc7f4()));
    }
    this.ApplyFill(marker.GetBorder(), source.method_1());
    this.ApplyLine(marker.GetFill(), source.method_2(), marker.GetOwnerChart());
  }

  private void ApplyAxisFormat(ChartAxis3 axis, ChartAxis source)
  {
    // Nothing is written for an axis whose source flag is false. Title and label fills left at
    // const_0 afterwards are forced to const_2.
    if (source.__n2862fb3fb6b653ee25353f44())
    {
      if (axis.method_73() != null)
      {
        this.ApplyNodeFormat(axis.method_74(), source.method_16().method_0(), axis.method_0());
        if (axis.method_74().GetOrCreateAnnotation().method_8() == ElementVisibility.const_0)
        {
          axis.method_74().GetOrCreateAnnotation().method_9(ElementVisibility.const_2);
        }
      }
      if (axis.method_69() != null)
      {
        this.ApplyNodeFormat(axis.method_68(), source.method_17().method_2(), axis.method_0());
        if (axis.method_68().GetOrCreateAnnotation().method_8() == ElementVisibility.const_0)
        {
          axis.method_68().GetOrCreateAnnotation().method_9(ElementVisibility.const_2);
        }
      }
      this.ApplyLine(axis.method_31(), source.method_10(), axis.method_0());
      this.ApplyLine(axis.method_93(), source.method_13(), axis.method_0());
      // Both of these lines take the same source line.
      this.ApplyLine(axis.method_96(), source.method_13(), axis.method_0());
    }
  }

  /// <summary>
  /// Series are matched by their index, not by list position. A series with no layout counterpart
  /// is skipped entirely.
  /// </summary>
  private void ApplySeriesFormats(PointCollection2 seriesList, SeriesCollection sources, ChartArea area)
  {
    for (int i = 0; i < seriesList.Count; i++)
    {
      ChartSeries4 series = seriesList.method_2(i);
      ChartSeries source = this.FindSeries(sources, series.method_0());
      if (source != null)
      {
        series.method_25(source.__n0009b288f2f9d148c5230d5a());
        // For these series types, formatting is applied per point instead, by the final condition
        // in the point loop below.
        if (!ChartElementRules.smethod_4(series.method_60()))
        {
          this.ApplyFill(series.method_9(), source.method_8());
          this.ApplyLine(series.method_12(), source.method_7(), seriesList.method_25());
          this.ApplyMarker(series.method_69(), source.method_9());
        }
        if (series.method_7() != null)
        {
          // Points are matched by position j. A missing point on either side is skipped.
          for (int j = 0; j < source.__nfb4dfc57b530d9a4e9287bcc().Count; j++)
          {
            DataPoint point = source.method_11().method_1(j);
            Axis3 target = series.method_6().method_4(j);
            if (target != null && point != null)
            {
              target.method_34(point.__n0048ac113841b42a4ba246a4());
              target.method_32(point.__n57213902bd6923a27403a554());
              // Truncating casts, not rounding. For example, 0.9 of a unit becomes 0.
              float x = (float)point.method_10().X * 4000f / source.method_2().__n978b63399f0c1b0421ab4d4b();
              float y = (float)point.method_10().Y * 4000f / source.method_2().__nde1d977e385a8f47558e30b5();
              float width = (float)point.method_10().Width * 4000f / source.method_2().__n978b63399f0c1b0421ab4d4b();
              float height = (float)point.method_10().Height * 4000f / source.method_2().__nde1d977e385a8f47558e30b5();
              target.method_44((int)x, (int)y);
              target.method_45((int)width, (int)height);
              if (target.method_13() != null || target.method_11() != null || target.method_15() != null || ChartElementRules.smethod_4(series.method_60()))
              {
                this.ApplyFill(target.method_12(), point.method_4());
                this.ApplyLine(target.method_10(), point.method_5(), seriesList.method_25());
                this.ApplyMarker(target.method_14(), point.method_6());
              }
              if (point.method_7().method_1())
              {
                Rectangle labelBounds = point.method_7().method_0().rectangle_1;
                // The label box is widened by int_0 on each side. Vertically this always happens;
                // horizontally only when the flag holds. For example, with int_0 = 2 a height of
                // 10 becomes 14 and Y moves up by 2.
                if (point.method_7().__neafc291f07273204ef8ba54b())
                {
                  labelBounds.X -= LabelFormatter.int_0;
                  labelBounds.Width += 2 * LabelFormatter.int_0;
                }
                labelBounds.Y -= LabelFormatter.int_0;
                labelBounds.Height += 2 * LabelFormatter.int_0;
                Rectangle relativeLabel = this.ToRelative(labelBounds, area);
                target.method_29().SetContent(relativeLabel.X, relativeLabel.Y, relativeLabel.Width, relativeLabel.Height);
                Rectangle textBounds = point.method_7().method_0().rectangle_0;
                Rectangle relativeText = this.ToRelative(textBounds, area);
                target.method_29().SetBounds(relativeText.X, relativeText.Y, relativeText.Width, relativeText.Height);
              }
            }
          }
        }
        for (int k = 0; k < series.method_41().Count; k++)
        {
          Trendline2 trendline = series.method_41().method_3(k);
          // Trendlines pair with layout entries by position. A missing entry leaves the trendline
          // as it is.
          LabelSource label = source.method_12().method_2(k);
          if (label != null)
          {
            this.ApplyLine(trendline, label.method_1(), seriesList.method_25());
          }
        }
      }
    }
  }

  private void ApplyDefaultFormat(ChartModel2 chart)
  {
  }

  /// <summary>
  /// The same rules as ApplyFill, but without the excluded fill kinds.
  /// </summary>
  private void ApplyLegendFill(Annotation fill, LegendLineSource source)
  {
    if (fill.method_8() == ElementVisibility.const_0)
    {
      if (source.__n2a764e046afddfa751c43058().IsEmpty)
      {
        source.imethod_8(FontWeight2.Value0);
        return;
      }
      fill.method_7(source.__n2a764e046afddfa751c43058());
    }
  }

  private void ApplyLegendLine(FillFormat2 line, LegendFontSource source, ChartModel2 chart)
  {
    if (line.GetColorSource() == ColorSourceKind.const_0)
    {
      if (source.__n461421593bcd574b5c5f1cc4().IsEmpty)
      {
        line.SetColorSource(ColorSourceKind.const_2);
        return;
      }
      line.SetColor(source.__n461421593bcd574b5c5f1cc4());
      if (!line.HasWidthOverride() && source.__n4ce403afbd5b097e9c40c948().imethod_0() != 0.0)
      {
        line.SetWidth(source.__n4ce403afbd5b097e9c40c948().imethod_0() * 72.0 / chart.get_Workbook().method_142());
      }
    }
  }

  private void ApplyLegendMarker(MarkerSettings marker, LegendEntrySource source)
  {
    if (marker.GetSymbol() == Enum631.const_0)
    {
      marker.SetSymbolRaw(Converters.smethod_3(source.__naa93eca2eaea7ddd6aebc7f4()));
    }
    this.ApplyLegendFill(marker.GetBorder(), source.method_0());
    this.ApplyLegendLine(marker.GetFill(), source.method_1(), marker.GetOwnerChart());
  }

  private void ApplyModelSeriesFormats(PointCollection2 seriesList, SeriesCollection2 sources)
  {
    for (int i = 0; i < seriesList.Count; i++)
    {
      ChartSeries4 series = seriesList.method_2(i);
      ChartSeries2 source = this.FindModelSeries(sources, series.method_0());
      if (source != null)
      {
        series.method_25(source.__n0009b288f2f9d148c5230d5a());
        // This check is repeated inside ApplyLegendFill, so the fill is set only while it is
        // unset.
        if (series.method_9().method_8() == ElementVisibility.const_0)
        {
          this.ApplyLegendFill(series.method_9(), source.method_8());
        }
        this.ApplyLegendLine(series.method_12(), source.method_7(), seriesList.method_25());
        this.ApplyLegendMarker(series.method_69(), source.method_9());
        if (series.method_7() != null)
        {
          for (int j = 0; j < source.method_11().Count; j++)
          {
            DataPoint2 point = source.method_11().method_1(j);
            Axis3 target = series.method_6().method_4(j);
            if (target != null && point != null)
            {
              target.method_34(point.__n0048ac113841b42a4ba246a4());
              target.method_32(point.__n57213902bd6923a27403a554());
              float x = (float)point.method_14().X * 4000f / source.method_2().__n978b63399f0c1b0421ab4d4b();
              float y = (float)point.method_14().Y * 4000f / source.method_2().__nde1d977e385a8f47558e30b5();
              float width = (float)point.method_14().Width * 4000f / source.method_2().__n978b63399f0c1b0421ab4d4b();
              float height = (float)point.method_14().Height * 4000f / source.method_2().__nde1d977e385a8f47558e30b5();
              target.method_44((int)x, (int)y);
              target.method_45((int)width, (int)height);
              // Per-point formatting is applied only to points that already carry their own format
              // objects.
              if (target.method_13() != null || target.method_11() != null || target.method_15() != null)
              {
                this.ApplyLegendFill(target.method_12(), point.method_4());
                this.ApplyLegendLine(target.method_10(), point.method_5(), seriesList.method_25());
                this.ApplyLegendMarker(target.method_14(), point.method_6());
              }
            }
          }
        }
      }
    }
  }

  private ChartSeries2 FindModelSeries(SeriesCollection2 sources, int index)
  {
    if (index >= sources.Count)
    {
      return null;
    }
    ChartSeries2 series = sources.method_9(index);
    if (series.__n3ecb3ff6ad06a8f3a6bd9dc7() == index)
    {
      return series;
    }
    return this.SearchModelSeries(sources, index, 0, sources.Count - 1);
  }

  private ChartSeries2 SearchModelSeries(SeriesCollection2 sources, int index, int low, int high)
  {
    switch (high - low)
    {
      default:
      {
        ChartSeries2 first = sources.method_9(low);
        ChartSeries2 last = sources.method_9(high);
        if (index <= last.method_30())
        {
          if (index == last.method_30())
          {
            return last;
          }
          if (index <= first.method_30() || index >= last.method_30())
          {
            if (index != first.method_30())
            {
              return null;
            }
            return first;
          }
          else
          {
            int middle = (high + low) / 2;
            ChartSeries2 pivot = sources.method_9(middle);
            if (index > pivot.method_30())
            {
              if (high - middle == 1)
              {
                return null;
              }
              return this.SearchModelSeries(sources, index, middle + 1, high - 1);
            }
            else
            {
              if (index == pivot.method_30())
              {
                return pivot;
              }
              if (middle - low == 1)
              {
                return null;
              }
              return this.SearchModelSeries(sources, index, low + 1, middle - 1);
            }
          }
        }
        break;
      }
      case 1:
      {
        ChartSeries2 first = sources.method_9(low);
        ChartSeries2 second = sources.method_9(high);
        if (index == first.method_30())
        {
          return first;
        }
        if (index == second.method_30())
        {
          return second;
        }
        break;
      }
      case 0:
      {
        ChartSeries2 only = sources.method_9(low);
        if (index == only.method_30())
        {
          return only;
        }
        break;
      }
    }
    return null;
  }
}
