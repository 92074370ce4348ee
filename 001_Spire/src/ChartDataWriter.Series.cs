/*
 * Copies the formatting held in a ChartSeriesDataFormat onto a ChartSeries2 target, one group at a
 * time: name, data labels, trend lines, line and area fill, dash style, markers, single data
 * points, stock and up/down bar settings, and the first slice angle. WriteSeries reads from format
 * and writes to series. It uses layout only to resolve scheme colours when the colorsApplied field
 * is set. Several groups are first written at series level and then copied into each point of the
 * collection returned by series.__n4fc82b26aecb47d2868c4efb(). Per-label and per-point entries
 * from format then overwrite single points, so their order after the copy loops matters.
 */
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System;
using System.Drawing;

internal partial class ChartDataWriter : ShapeBase, IChart
{
  /// <summary>
  /// Writes every supported setting from format into series. It returns nothing and changes only
  /// the series object and the objects reached through it. layout is read only for scheme colour
  /// lookups in the fill and data point branches.
  /// </summary>
  private void WriteSeries(
    ChartSeriesDataFormat format,
    ChartSeries2 series,
    PrintLayout layout)
  {
    // format.vr is written first. If HasUpDownBars is set near the end, oer is called again with
    // true and replaces this value.
    series.oer(format.vr);
    // A non-empty vq is used as the series name as is. The empty string is the only value that
    // falls through to the cell-based name.
    if (format.vq != "")
    {
      series.oeh(format.vq);
    }
    else
    {
      // The fallback name is read through mti() from the first cell of vx, so this branch needs vx
      // to hold at least one entry.
      string name = format.vx[0].InternalCell.mti();
      series.oeh(name);
    }
    // Label work is skipped entirely when there are no label settings or they are marked deleted.
    // The per-label loop below sits inside this check too.
    if (format.DataLabels != null && !format.DataLabels.IsDelete)
    {
      // The first pass applies the shared label defaults to each point. The per-label loop after
      // it can then replace them for single points.
      for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
      {
        // When both Values and YValues are empty, every point is skipped and no label defaults are
        // written at all.
        if (format.Values.Count == 0 && format.YValues.Count == 0)
          continue;
        // A point is skipped only when a Values cell exists at its index and msz() reports
        // AttributeKind.Empty. Example: with 5 points and 3 values, points 3 and 4 fail the count
        // test and still get labels.
        if (format.Values.Count > index && format.Values[index].InternalCell.msz() == AttributeKind.Empty)
          continue;
        // The font comes from BuildFont on the shared TextProperties with both flags false. It is
        // set on the label's font object for this point.
        series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.BuildFont(format.DataLabels.TextProperties, false, false));
        // The text colour is set only when the first paragraph's default run has a solid fill.
        // With TextProperties present, this needs at least one paragraph.
        if (format.DataLabels.TextProperties != null && format.DataLabels.TextProperties.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.Fill.FillType == FillFormatType.Solid)
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(format.DataLabels.TextProperties.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.Fill.SolidColor.Color);
        // An empty number format writes nothing, so the label keeps its existing format. A
        // non-empty one passes false to __ne7f6c011776e8db7cd330b54 before the format string
        // itself.
        if (format.DataLabels.NumberFormat != "")
        {
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__ne7f6c011776e8db7cd330b54(false);
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(format.DataLabels.NumberFormat);
        }
        // Each visibility flag can only switch its label part on. A false flag writes nothing, so
        // it never turns off a part that is already on.
        if (format.DataLabels.LegendKeyVisible)
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e(true);
        if (format.DataLabels.CategoryNameVisible)
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(true);
        if (format.DataLabels.PercentValueVisible)
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971(true);
        if (format.DataLabels.LabelValueVisible)
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n4e07408562bedb8b60ce05c1(true);
        if (format.DataLabels.BubbleSizeVisible)
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__nef2d127de37b942baad06145(true);
        if (format.DataLabels.SeriesNameVisible)
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n4b227777d4dd1fc61c6f884f(true);
        if (format.DataLabels.NumberFormat != "")
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(format.DataLabels.NumberFormat);
        // The label object for this point is kept in labelSettings so the chosen placement is
        // written once, after the branch below picks it.
        IEffectSettings labelSettings = series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb();
        LabelPlacement placement;
        // Enum.IsDefined tests the raw Position value. A value that is not a
        // ChartDataLabelPosition member falls back to a placement mapped from
        // series.__n8527a891e224136950ff32ca() by TextBlockRenderer.MapCharToCategory, so each
        // processed point gets a placement.
        if (Enum.IsDefined(typeof (ChartDataLabelPosition), (object) format.DataLabels.Position))
          placement = pwv(format.DataLabels.Position);
        else
          placement = TextBlockRenderer.MapCharToCategory(series.__n8527a891e224136950ff32ca());
        labelSettings.__n5feceb66ffc86f38d952786c(placement);
      }
      // Single labels are applied after the defaults so they win for their point. Unlike the first
      // pass, this loop does not skip points with empty values.
      foreach (ChartDataLabel chartDataLabel in format.DataLabels)
      {
        for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
        {
          // A label matches the point whose index equals its ID. An ID that is negative or not
          // below the point count matches nothing and is ignored.
          if (chartDataLabel.ID != index)
            continue;
          if (chartDataLabel.NumberFormat != "")
          {
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__ne7f6c011776e8db7cd330b54(false);
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(chartDataLabel.NumberFormat);
          }
          if (Enum.IsDefined(typeof (ChartDataLabelPosition), (object) chartDataLabel.Position))
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(pwv(chartDataLabel.Position));
          // NaN marks a coordinate that is not set. For each set one, false is passed first and
          // then the value scaled by 4000 and cut to int. For example, X = 0.25 gives 1000 and X =
          // -0.1234 gives -493, because the cast truncates toward zero.
          if (!float.IsNaN(chartDataLabel.X))
          {
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(false);
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971((int) (chartDataLabel.X * 4000f));
          }
          if (!float.IsNaN(chartDataLabel.Y))
          {
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(false);
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1((int) (chartDataLabel.Y * 4000f));
          }
          // Custom label text is written only when a text frame exists and its text is not empty.
          // Otherwise the point keeps its generated label content.
          if (chartDataLabel.TextFrame != null && (chartDataLabel.TextFrame as TextFrame2).GetText() != "")
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e((chartDataLabel.TextFrame as TextFrame2).GetText());
          // Each label can match at most one index, so the search stops at the first match.
          break;
        }
      }
    }
    // Trend lines are read only when the collection is non-null and has entries.
    if (format.TrendLines != null && format.TrendLines.Count > 0)
    {
      foreach (ChildElementReader trendLine in format.TrendLines)
      {
        // Each trend line's jkb kind is mapped to the Alignment4 value of the same name and passed
        // to series.__n3fdba35f04dc8c462986c992(). A kind outside these six writes nothing.
        switch (trendLine.ExtensionHandler.jkb)
        {
          case ChartType2.Exponential:
            series.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(Alignment4.Exponential);
            break;
          case ChartType2.Linear:
            series.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(Alignment4.Linear);
            break;
          case ChartType2.Logarithmic:
            series.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(Alignment4.Logarithmic);
            break;
          case ChartType2.MovingAverage:
            series.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(Alignment4.MovingAverage);
            break;
          case ChartType2.Polynomial:
            series.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(Alignment4.Polynomial);
            break;
          case ChartType2.Power:
            series.__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(Alignment4.Power);
            break;
        }
      }
    }
    // Only a solid series line is written: FrameKind.Custom, false, and then the colour. Other
    // fill types leave these line settings untouched here.
    if (format.vf.Line.FillFormat.abpx == FillFormatType.Solid)
    {
      series.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(FrameKind.Custom);
      series.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(false);
      // When a scheme colour is set and the colour's Name equals the string returned by
      // AnimationEffectCollection.b, the colour is resolved through Parent.dze from the scheme
      // slot. Otherwise the stored colour is used as is.
      if (format.vf.Line.FillFormat.SolidFillColor.SchemeColor != SchemeColor.None && format.vf.Line.FillFormat.SolidFillColor.Color.Name == AnimationEffectCollection.b("", 9))
        series.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(this.Parent.dze(format.vf.Line.FillFormat.SolidFillColor.SchemeColor).Color);
      else
        series.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(format.vf.Line.FillFormat.SolidFillColor.Color);
      // This loop sits inside the solid branch, so points copy the three series line values only
      // when the series line is solid.
      for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
      {
        series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(series.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f());
        series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(series.__ne7f6c011776e8db7cd330b54().__nd4735e3a265e16eee03f5971());
        series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(series.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c());
      }
    }
    // A solid area fill sets a colour and then FrameKind.Custom on
    // series.__n7902699be42c8a8e46fbbb45().
    if (format.vf.Fill.abrp == FillFormatType.Solid)
    {
      // Scheme colours are taken from the table returned by
      // layout.GetPageSettingsObject().hro().liq(), indexed by abns, but only when colorsApplied
      // is set. Otherwise abrq.Color is used directly.
      if (format.vf.Fill.abrq.ColorTypePptx == ColorType.Scheme && colorsApplied)
        series.__n7902699be42c8a8e46fbbb45().__n6b86b273ff34fce19d6b804e(layout.GetPageSettingsObject().hro().liq()[format.vf.Fill.abrq.abns]);
      else
        series.__n7902699be42c8a8e46fbbb45().__n6b86b273ff34fce19d6b804e(format.vf.Fill.abrq.Color);
      series.__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c(FrameKind.Custom);
    }
    // Fill types other than Solid and None leave the series fill kind unchanged.
    if (format.vf.Fill.abrp == FillFormatType.None)
      series.__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c(FrameKind.None);
    // This loop runs for every fill type. Each point receives two values read from the series
    // fill, before any per-point fill overrides further down.
    for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
    {
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(series.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f());
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e(series.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1());
    }
    // This reads ChartEffectFormat rather than vf, and a None line fill sets the series line kind
    // to FrameKind.None.
    if (format.ChartEffectFormat.Line.FillFormat.FillType == FillFormatType.None)
      series.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(FrameKind.None);
    // Dash styles map to ColorSlot values. Any style not listed here, such as a solid line, writes
    // no pattern.
    switch (format.ChartEffectFormat.Line.DashStyle)
    {
      case LineDashStyleType.Dot:
        for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
          series.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorSlot.RoundDot);
        break;
      case LineDashStyleType.Dash:
        for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
          series.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorSlot.Dash);
        break;
      case LineDashStyleType.LargeDash:
        for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorSlot.LongDash);
        break;
      case LineDashStyleType.DashDot:
        for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
          series.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorSlot.DashDot);
        break;
      case LineDashStyleType.LargeDashDot:
        for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
          series.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorSlot.LongDashDot);
        break;
    }
    // After the dash style is set, each point receives the series line's
    // __nd4735e3a265e16eee03f5971() value, whatever the line fill type.
    for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(series.__ne7f6c011776e8db7cd330b54().__nd4735e3a265e16eee03f5971());
    // The marker size is written as given. Each listed style maps to the ActionKind of the same
    // name, with UnDefined mapping to Automatic, and unlisted styles write nothing.
    series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(format.MarkerSize);
    switch (format.MarkerStyle)
    {
      case ChartMarkerType.UnDefined:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.Automatic);
        break;
      case ChartMarkerType.Circle:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.Circle);
        break;
      case ChartMarkerType.Dash:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.Dash);
        break;
      case ChartMarkerType.Diamond:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.Diamond);
        break;
      case ChartMarkerType.Dot:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.Dot);
        break;
      case ChartMarkerType.None:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.None);
        break;
      case ChartMarkerType.Square:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.Square);
        break;
      case ChartMarkerType.Star:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.Star);
        break;
      case ChartMarkerType.Triangle:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.Triangle);
        break;
      case ChartMarkerType.X:
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c(ActionKind.X);
        break;
    }
    // Marker fill is written only when MarkerFill exists and its type is not UnDefined.
    if (format.MarkerFill != null && format.MarkerFill.Fill.FillType != FillFormatType.UnDefined)
    {
      // The solid colour is written to both marker sub-objects for any fill type, including None.
      // Only the first sub-object's kind follows the fill type, while the second is always set to
      // Custom and false.
      series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(format.MarkerFill.Fill.SolidColor.Color);
      if (format.MarkerFill.Fill.FillType == FillFormatType.Solid)
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(FrameKind.Custom);
      if (format.MarkerFill.Fill.FillType == FillFormatType.None)
        series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(FrameKind.None);
      series.__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(format.MarkerFill.Fill.SolidColor.Color);
      series.__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(FrameKind.Custom);
      series.__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(false);
    }
    // Marker settings are copied into each point after the marker fill block, so points pick up
    // the colours and kinds written just above.
    for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
    {
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c(series.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971());
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c(series.__n2c624232cdd221771294dfbb().__n4e07408562bedb8b60ce05c1());
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1());
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f());
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(series.__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1());
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(series.__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971());
      series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(series.__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e().__n4b227777d4dd1fc61c6f884f());
    }
    // PlotOnSecondAxis is passed to the series unchanged.
    series.__n5feceb66ffc86f38d952786c(format.PlotOnSecondAxis);
    // Per-point overrides run after all series-to-point copy loops, so those loops cannot
    // overwrite them. Points are matched by Index, and entries with no matching index are ignored.
    foreach (ChartDataPoint dataPoint in format.DataPoints)
    {
      for (int index = 0; index < series.__n4fc82b26aecb47d2868c4efb().Count; ++index)
      {
        if (dataPoint.Index != index)
          continue;
        // Only a solid point fill is written, and it resolves scheme colours the same way as the
        // series fill, using layout and colorsApplied.
        if (dataPoint.ChartEffectFormat.Fill.FillType == FillFormatType.Solid)
        {
          if (dataPoint.ChartEffectFormat.Fill.abrq.ColorTypePptx == ColorType.Scheme && colorsApplied)
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e(layout.GetPageSettingsObject().hro().liq()[dataPoint.ChartEffectFormat.Fill.abrq.abns]);
          else
            series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e(dataPoint.ChartEffectFormat.Fill.SolidColor.Color);
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(FrameKind.Custom);
        }
        // A None line fill on a point clears that point's line kind even when the series line is
        // solid.
        if (dataPoint.ChartEffectFormat.Line.FillFormat.FillType == FillFormatType.None)
          series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(FrameKind.None);
        // Distance is passed for each matched point, whether or not a fill or line override
        // applied.
        series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n5feceb66ffc86f38d952786c(dataPoint.Distance);
        break;
      }
    }
    // Only the StockHighLowClose chart type sets this flag, and other types leave it as it is.
    if (format.Type == ChartType.StockHighLowClose)
      series.__n4b227777d4dd1fc61c6f884f(true);
    // Enabling up/down bars forces oer to true, replacing the value written from format.vr at the
    // start.
    if (format.HasUpDownBars)
    {
      series.oer(true);
      // For up bars, the oqu() fill sets a custom kind and colour only when it is solid. The oqv()
      // line sets ColorSlot.Solid and its colour only when its fill is solid.
      if (format.UpBars.oqu() != null && format.UpBars.oqu().FillType == FillFormatType.Solid)
      {
        series.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(FrameKind.Custom);
        series.__n5f9c4ab08cac7457e9111a30().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(format.UpBars.oqu().SolidColor.Color);
      }
      if (format.UpBars.oqv() != null && format.UpBars.oqv().FillFormat.FillType == FillFormatType.Solid)
      {
        series.__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorSlot.Solid);
        series.__n5f9c4ab08cac7457e9111a30().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(format.UpBars.oqv().FillFormat.SolidFillColor.Color);
      }
      // Down bars follow the same rules as up bars but write to
      // series.__n670671cd97404156226e5079().
      if (format.DownBars.oqu() != null && format.DownBars.oqu().FillType == FillFormatType.Solid)
      {
        series.__n670671cd97404156226e5079().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(FrameKind.Custom);
        series.__n670671cd97404156226e5079().__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(format.DownBars.oqu().SolidColor.Color);
      }
      if (format.DownBars.oqv() != null && format.DownBars.oqv().FillFormat.FillType == FillFormatType.Solid)
      {
        series.__n670671cd97404156226e5079().__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ColorSlot.Solid);
        series.__n670671cd97404156226e5079().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(format.DownBars.oqv().FillFormat.SolidFillColor.Color);
      }
    }
    // The int cast truncates a fractional angle toward zero, so 45.9 becomes 45.
    series.__n4e07408562bedb8b60ce05c1((int) format.FirstSliceAngleInPieChart);
  }
}
