internal partial struct LayoutEngine
{
  internal static float InterpolateSpan(DataSeries series, int origin, int extent, bool vertical, ItemCollection4 items)
  {
    if (items.Count == 0)
    {
      return 0.0f;
    }
    bool reversed;
    if (vertical)
      reversed = !series.__n2c624232cdd221771294dfbb();
    else
      reversed = series.__n2c624232cdd221771294dfbb();
    LayoutContext context = series.aovx();
    if (series.__n4e07408562bedb8b60ce05c1() == (Alignment3) 2)
    {
      DateUnit unit = series.__nd4735e3a265e16eee03f5971();
      int upper = (int) series.__nb17ef6d19c7a5b1ee83b907c();
      int lower = (int) series.__nf5ca38f748a1d6eaf726b8a4();
      int span;
      if (series.__n5feceb66ffc86f38d952786c() || context.__n624b60c58c9d8bfb6ff1886c())
      {
        upper = ValueFormatter.sno(unit, unit, 1, upper, context.__n9f14025af0065b30e47e23eb());
        span = ValueFormatter.snq(unit, upper, lower, series.aovx().__n9f14025af0065b30e47e23eb());
      }
      else
      {
        span = ValueFormatter.snq(unit, upper, lower, series.aovx().__n9f14025af0065b30e47e23eb());
        if (span == 0)
          span = 1;
      }
      int current = ValueFormatter.sno(unit, (int) series.__n5f9c4ab08cac7457e9111a30(), context.__n9f14025af0065b30e47e23eb());
      if (series.__nef2d127de37b942baad06145() == (FlowState) 1)
        current = upper;
      if (current > upper)
        current = upper;
      else if (current < lower)
        current = lower;
      series.__n4b227777d4dd1fc61c6f884f((double) current);
      if (reversed)
        return origin + extent - (float) ValueFormatter.snq(unit, current, lower, series.aovx().__n9f14025af0065b30e47e23eb()) / (float) span * extent;
      return origin + (float) ValueFormatter.snq(unit, current, lower, series.aovx().__n9f14025af0065b30e47e23eb()) / (float) span * extent;
    }
    int count = MaxSpanCount(items.mzi());
    if (series.__n5feceb66ffc86f38d952786c() || context.__n624b60c58c9d8bfb6ff1886c())
      ++count;
    int first = 1;
    if (count <= first)
      count = 2;
    double value = series.__n5f9c4ab08cac7457e9111a30();
    if (series.__nef2d127de37b942baad06145() == (FlowState) 1)
      value = count;
    if (value > count)
      value = count;
    else if (value < first)
      value = first;
    if (!items.mzd(0).aegs())
    {
      series.__n4b227777d4dd1fc61c6f884f(value);
      if (reversed)
        return (float) (origin + (count - value) / (count - first) * extent);
      return (float) (origin + (value - first) / (count - first) * extent);
    }
    if (series.__n3fdba35f04dc8c462986c992())
      value = series.aowa(series.__n5f9c4ab08cac7457e9111a30());
    else
      value = series.__n5f9c4ab08cac7457e9111a30();
    double maximum;
    if (series.__n3fdba35f04dc8c462986c992())
      maximum = series.aowa(series.__nb17ef6d19c7a5b1ee83b907c());
    else
      maximum = series.__nb17ef6d19c7a5b1ee83b907c();
    double minimum;
    if (series.__n3fdba35f04dc8c462986c992())
      minimum = series.aowa(series.__nf5ca38f748a1d6eaf726b8a4());
    else
      minimum = series.__nf5ca38f748a1d6eaf726b8a4();
    if (series.__nef2d127de37b942baad06145() == (FlowState) 1)
      value = maximum;
    if (value > maximum)
      value = maximum;
    if (value < minimum)
      value = minimum;
    double stored;
    if (series.__n3fdba35f04dc8c462986c992())
      stored = series.aowb(value);
    else
      stored = value;
    series.__n4b227777d4dd1fc61c6f884f(stored);
    if (reversed)
      return (float) (origin + (maximum - value) / (maximum - minimum) * extent);
    return (float) (origin + (value - minimum) / (maximum - minimum) * extent);
  }

  /// <summary>
  /// Sets series.aovd to a value from 0 to 3, chosen from the series' AnchorMode and the axis'
  /// state; ArrangeWithMargins later reads aovd to decide where the title and label space is taken.
  /// In mode 2 this method may also rewrite the axis value through __n4b227777d4dd1fc61c6f884f.
  /// </summary>
  private static void ApplyLayoutState(DataSeries series, DataSeries axis, ItemCollection4 items, LayoutContext context)
  {
    ValueKind kind = items.mzd(0).aegf();
    switch (series.__n6f4b6612125fb3a0daecd279())
    {
      // Mode 0 gives 2 and mode 1 gives 1, and the axis flag __n2c624232cdd221771294dfbb swaps the
      // pair in both modes.
      case (AnchorMode) 0:
        series.aovd = 2;
        if (axis.__n2c624232cdd221771294dfbb())
          series.aovd = 1;
        break;
      case (AnchorMode) 1:
        series.aovd = 1;
        if (axis.__n2c624232cdd221771294dfbb())
          series.aovd = 2;
        break;
      case (AnchorMode) 2:
        // Mode 2 starts at 3. FlowState 1 picks side 1 or 2 from the axis flag. FlowState 0 resets
        // the axis value to 0 or to its lower bound, depending on aovy and on the first item's
        // ValueKind.
        series.aovd = 3;
        if (axis.__nef2d127de37b942baad06145() == (FlowState) 1)
        {
          if (axis.__n2c624232cdd221771294dfbb())
            series.aovd = 1;
          else
            series.aovd = 2;
        }
        else if (axis.__nef2d127de37b942baad06145() == (FlowState) 0)
        {
          if (axis.aovy() == (AlignmentMode) 1 || axis.aovy() == (AlignmentMode) 3)
          {
            axis.__n4b227777d4dd1fc61c6f884f(0.0);
          }
          else if (axis.aovy() == (AlignmentMode) 0 || axis.aovy() == (AlignmentMode) 2)
          {
            if (kind == (ValueKind) 60 || kind == (ValueKind) 12)
              axis.__n4b227777d4dd1fc61c6f884f(0.0);
            else
              axis.__n4b227777d4dd1fc61c6f884f(axis.__nf5ca38f748a1d6eaf726b8a4());
          }
        }
        // Only FlowState 2 goes on to check whether the axis value sits at its lowest position.
        if (axis.__nef2d127de37b942baad06145() != (FlowState) 2)
          break;
        // For these axes the raw value is compared with the lower bound directly. A value at or
        // below that bound anchors the series to one side.
        if (axis.__n4e07408562bedb8b60ce05c1() == (Alignment3) 2 || (axis.aovy() == (AlignmentMode) 0 || axis.aovy() == (AlignmentMode) 2) && (items.mzd(0).aegf() == (ValueKind) 12 || items.mzd(0).aegf() == (ValueKind) 60))
        {
          double lower = axis.__nf5ca38f748a1d6eaf726b8a4();
          if (axis.__n5f9c4ab08cac7457e9111a30() <= lower)
          {
            if (axis.__n2c624232cdd221771294dfbb())
              series.aovd = 2;
            else
              series.aovd = 1;
          }
          break;
        }
        // This repeats the item-count scale of InterpolateSpan: the count, the forced minimum of 2
        // and the clamp into 1..count. Change both places together, or the anchor and the drawn
        // position will disagree.
        int count = MaxSpanCount(items.mzi());
        if (axis.__n5feceb66ffc86f38d952786c() || context.__n624b60c58c9d8bfb6ff1886c())
          ++count;
        int first = 1;
        if (count <= first)
          count = 2;
        double value = axis.__n5f9c4ab08cac7457e9111a30();
        if (axis.__nef2d127de37b942baad06145() == (FlowState) 1)
          value = count;
        if (value > count)
          value = count;
        else if (value < first)
          value = first;
        // Only a value clamped to the first position (1) picks side 1 or 2. Any other value keeps
        // 3.
        if (value == first)
        {
          if (axis.__n2c624232cdd221771294dfbb())
            series.aovd = 2;
          else
            series.aovd = 1;
        }
        break;
      case (AnchorMode) 3:
        // ArrangeWithMargins has no case for 0, so this mode reserves no title or label space.
        series.aovd = 0;
        break;
    }
  }

  /// <summary>
  /// Reserves title and label space on the side named by series.aovd, using heights when vertical
  /// and widths otherwise. Under the repeated context condition the space is added to the context
  /// fields aikb to aike. Otherwise it is cut from bounds.
  /// </summary>
  private static void ArrangeWithMargins(LayoutContext context, RenderContext render, DataSeries series, System.Drawing.Size titleSize, System.Drawing.Size labelSize, ref System.Drawing.Rectangle bounds, bool vertical)
  {
    if (vertical)
    {
      switch (series.aovd)
      {
        case 1:
          if (!context.aikp().__n4fc82b26aecb47d2868c4efb() && (context.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || context.__n6f4b6612125fb3a0daecd279()))
          {
            context.aike += titleSize.Height;
            context.aike += labelSize.Height;
            // avgy.Y is shifted by the same total so that it stays in step with the grown aike.
            context.__n2c624232cdd221771294dfbb().avgy.Y += titleSize.Height + labelSize.Height;
          }
          else
          {
            // Only Height shrinks here, so the space is taken from the bottom of bounds. Case 2
            // also moves Y, so there it comes off the top.
            bounds.Height -= titleSize.Height;
            bounds.Height -= labelSize.Height;
          }
          break;
        case 2:
          if (!context.aikp().__n4fc82b26aecb47d2868c4efb() && (context.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || context.__n6f4b6612125fb3a0daecd279()))
          {
            // aikc drops by the same amount that aike grows, so aikc + aike stays fixed.
            // ClipToFrame uses that sum as the far edge, so only the top edge moves up.
            context.aikc -= titleSize.Height;
            context.aike += titleSize.Height;
            context.aikc -= labelSize.Height;
            context.aike += labelSize.Height;
          }
          else
          {
            bounds.Y += titleSize.Height;
            bounds.Height -= titleSize.Height;
            bounds.Y += labelSize.Height;
            bounds.Height -= labelSize.Height;
          }
          break;
        case 3:
          // Case 3 trims a fixed 5 pixels, and only when both flags hold.
          if (context.aikp().__n4fc82b26aecb47d2868c4efb() && context.__n624b60c58c9d8bfb6ff1886c())
            bounds.Height -= 5;
          break;
      }
    }
    else
    {
      switch (series.aovd)
      {
        case 1:
          if (!context.aikp().__n4fc82b26aecb47d2868c4efb() && (context.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || context.__n6f4b6612125fb3a0daecd279()))
          {
            if (context.__n624b60c58c9d8bfb6ff1886c())
            {
              // Only the part of title plus label width beyond the width from avhn() is reserved.
              // For example, title 30 and label 20 against a reserved 40 takes 10, and a reserved
              // width of 50 or more takes nothing.
              System.Drawing.Size reserved = context.__n2c624232cdd221771294dfbb().avhn();
              if (titleSize.Width + labelSize.Width > reserved.Width)
              {
                // aikb drops by the excess and aikd grows by it, so aikb + aikd, the right edge,
                // stays put.
                context.aikb -= titleSize.Width + labelSize.Width - reserved.Width;
                context.aikd += titleSize.Width + labelSize.Width - reserved.Width;
              }
            }
            else
            {
              context.aikb -= titleSize.Width;
              context.aikd += titleSize.Width;
              context.aikb -= labelSize.Width;
              context.aikd += labelSize.Width;
            }
          }
          else if (context.__n624b60c58c9d8bfb6ff1886c())
          {
            System.Drawing.Size reserved = context.__n2c624232cdd221771294dfbb().avhn();
            if (titleSize.Width + labelSize.Width > reserved.Width)
            {
              bounds.X += titleSize.Width + labelSize.Width - reserved.Width;
              bounds.Width -= titleSize.Width + labelSize.Width - reserved.Width;
            }
          }
          else
          {
            bounds.X += titleSize.Width;
            bounds.Width -= titleSize.Width;
            bounds.X += labelSize.Width;
            bounds.Width -= labelSize.Width;
          }
          break;
        case 2:
          if (!context.aikp().__n4fc82b26aecb47d2868c4efb() && (context.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || context.__n6f4b6612125fb3a0daecd279()))
          {
            // Case 2 widens only aikd, so the frame grows to the right.
            context.aikd += titleSize.Width;
            context.aikd += labelSize.Width;
          }
          else
          {
            bounds.Width -= titleSize.Width;
            bounds.Width -= labelSize.Width;
          }
          break;
      }
    }
  }

  /// <summary>
  /// Pulls the context frame back to a non-negative origin and caps its size at the limits
  /// __n5feceb66ffc86f38d952786c and __n02d20bbd7e394ad5999a4ceb. Bounds keeps its old offsets from
  /// the frame edges.
  /// </summary>
  private static void ClipToFrame(LayoutContext context, ref System.Drawing.Rectangle bounds)
  {
    // All four offsets are taken before any field changes, because the adjustments below depend on
    // the original frame.
    int left = bounds.X - context.aikb;
    int rightGap = context.aikb + context.aikd - bounds.Right;
    int top = bounds.Y - context.aikc;
    int bottomGap = context.aikc + context.aike - bounds.Bottom;
    // The frame's left is reset to 0, and bounds.X is set to its old offset while its right edge
    // stays. For example, aikb -10 with bounds X 5 and width 100 gives left 15, so X becomes 15
    // and width 90.
    if (context.aikb < 0)
    {
      context.aikb = 0;
      int right = bounds.Right;
      bounds.X = left;
      bounds.Width = right - bounds.X;
    }
    // Only aikd is capped, not aikb + aikd.
    if (context.aikd > context.__n5feceb66ffc86f38d952786c())
      context.aikd = context.__n5feceb66ffc86f38d952786c();
    // The right edge of bounds may reach at most the limit minus its original gap. For example,
    // limit 500 with rightGap 20 gives 480.
    int maxRight = context.__n5feceb66ffc86f38d952786c() - rightGap;
    if (bounds.Right > maxRight)
      bounds.Width = maxRight - bounds.X;
    // The vertical pass mirrors the horizontal one, using aikc, aike and the other limit.
    if (context.aikc < 0)
    {
      context.aikc = 0;
      int bottom = bounds.Bottom;
      bounds.Y = top;
      bounds.Height = bottom - bounds.Y;
    }
    if (context.aike > context.__n02d20bbd7e394ad5999a4ceb())
      context.aike = context.__n02d20bbd7e394ad5999a4ceb();
    int maxBottom = context.__n02d20bbd7e394ad5999a4ceb() - bottomGap;
    if (bounds.Bottom > maxBottom)
      bounds.Height = maxBottom - bounds.Y;
  }
}
