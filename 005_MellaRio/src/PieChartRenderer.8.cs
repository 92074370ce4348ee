internal partial struct PieChartRenderer
{
    /// <summary>
    /// Returns the bounds of a pie slice after its outline is widened by a 1-pixel black pen, so
    /// the result covers the stroke as well as the filled area. The angles are narrowed to float
    /// because GraphicsPath.AddPie takes float degrees, and the pen is disposed when the using
    /// block ends.
    /// </summary>
    internal static System.Drawing.RectangleF GetPieOutlineBounds(
      System.Drawing.RectangleF bounds,
      double startAngle,
      double sweepAngle)
    {
      System.Drawing.RectangleF rectangleF;
      using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f))
      {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float) startAngle, (float) sweepAngle);
        // Widen replaces the path with the outline the pen would trace, so the bounds read next
        // extend past the slice edge by the stroke centred on it.
        graphicsPath.Widen(pen);
        // The widened path goes to PathConverter.adtb, and that result is returned unchanged.
        rectangleF = PathConverter.adtb(graphicsPath);
      }
      return rectangleF;
    }

    /// <summary>
    /// Builds a pie label's text from the same pieces, flags and order as DrawCellContent, measures
    /// it within maxWidth by maxHeight, then adds padding and room for the key. Keeping both
    /// methods in step keeps the measured size in line with what is drawn.
    /// </summary>
    internal static System.Drawing.SizeF MeasureCellContent(
      RenderContext2 context,
      SeriesCollection seriesCollection,
      int seriesIndex,
      int pointIndex,
      double percentage,
      float maxWidth,
      float maxHeight,
      double value)
    {
      // When the point at pointIndex yields no data point (oxl returns null), the series-level
      // point from mvp supplies the label settings instead.
      ChartModel3 chartSeries = seriesCollection.aryl(seriesIndex);
      ChartModel4 chart = chartSeries.mvq();
      DataPoint3 dataPoint = chartSeries.mvy().oxl(pointIndex);
      if (dataPoint == null)
        dataPoint = chartSeries.mvp();
      LegendPosition position = chartSeries.mwh();
      ChartSeries2 categories;
      System.Collections.ArrayList cells;
      // The legend position chooses which category series and which cell list supply category text
      // and per-cell formats; DrawCellContent makes the same choice.
      if (position == LegendPosition.Right)
      {
        categories = chart.__n4a44dc15364204a80fe80e90();
        cells = chart.ahcs().aryk();
      }
      else
      {
        categories = chart.ahco();
        cells = chart.ahcs().arym();
      }
      LabelInfo label = dataPoint.yeq();
      bool formatFlag = label.__n8527a891e224136950ff32ca();
      bool useCellFormat = label.__n3fdba35f04dc8c462986c992();
      // Setting __n4e07408562bedb8b60ce05c1 blanks the value format, which is also the format used
      // for category text below.
      string valueFormat = label.__n4e07408562bedb8b60ce05c1() ? "" : label.__n5f9c4ab08cac7457e9111a30();
      // An empty percent format falls back to a string from RecordTableEnumerator.b; otherwise it
      // is the same format string the value uses.
      string percentFormat = label.__n5f9c4ab08cac7457e9111a30() == "" ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) : label.__n5f9c4ab08cac7457e9111a30();
      string seriesText = chartSeries.__n19581e27de7ced00ff1ce50b();
      string categoryText = "";
      // An index of -1 gets fixed category text and, further down, the caller's value argument; an
      // index at or past the category count leaves the category empty.
      if (pointIndex == -1)
        categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
      else if (pointIndex < categories.ozh.Count)
        categoryText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), categories.ozh[pointIndex], valueFormat, formatFlag);
      // With per-cell formatting on, the category is formatted again with the format and flag of
      // the matching cell; an index outside the cell list gets an empty format and a false flag.
      if (useCellFormat)
      {
        string cellFormat = pointIndex >= 0 && pointIndex < cells.Count ? ((CellValue3) cells[pointIndex]).__nd4735e3a265e16eee03f5971() : "";
        bool cellFlag = pointIndex >= 0 && pointIndex < cells.Count && ((CellValue3) cells[pointIndex]).__n6b86b273ff34fce19d6b804e();
        if (pointIndex == -1)
          categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        else if (pointIndex < categories.ozh.Count)
          categoryText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), categories.ozh[pointIndex], cellFormat, cellFlag);
      }
      // Only the -1 case formats the value parameter; a real point always formats the data point's
      // own value and ignores that parameter.
      string valueText = pointIndex == -1
        ? TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) value, valueFormat, formatFlag)
        : TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) dataPoint.__n8527a891e224136950ff32ca(), valueFormat, formatFlag);
      if (useCellFormat)
      {
        // With per-cell formatting, a real point takes its format string and flag from the data
        // point itself rather than from the label.
        if (pointIndex == -1)
          valueText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) value, valueFormat, formatFlag);
        else
          valueText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) dataPoint.__n8527a891e224136950ff32ca(), dataPoint.__n4523540f1504cd17100c4835(), dataPoint.__n4ec9599fc203d176a301536c());
      }
      string percentText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) percentage, percentFormat, formatFlag);
      string separator = TextFormatter.bbja(label);
      System.Drawing.Font font = label.abnb().__nb17ef6d19c7a5b1ee83b907c();
      int num = label.__n19581e27de7ced00ff1ce50b();
      TextAlignment horizontalAlignment = label.__n4a44dc15364204a80fe80e90();
      TextAlignment verticalAlignment = label.__n4fc82b26aecb47d2868c4efb();
      System.Drawing.SizeF keySize = new System.Drawing.SizeF((float) label.abng(), (float) label.abnh());
      // Text set on the label replaces all built text. Otherwise parts join in the order series,
      // category, value, percent, and the separator goes before a part whenever text is already
      // non-empty. With category "East", value "12" and separator "; ", the result is "East; 12".
      // The series name and the percentage share one flag.
      string text = "";
      if (label.__ne629fa6598d732768f7c726b() != null)
      {
        text = label.__ne629fa6598d732768f7c726b();
      }
      else
      {
        if (label.__n4e07408562bedb8b60ce05c1())
          text += seriesText;
        if (label.__n6b86b273ff34fce19d6b804e())
        {
          if (text != "")
            text += separator;
          text += categoryText;
        }
        if (label.__n4b227777d4dd1fc61c6f884f())
        {
          if (text != "")
            text += separator;
          text += valueText;
        }
        if (label.__n4e07408562bedb8b60ce05c1())
        {
          if (text != "")
            text += separator;
          text += percentText;
        }
      }
      System.Drawing.SizeF maxSize = new System.Drawing.SizeF(maxWidth, maxHeight);
      // Measuring runs before the empty check, but empty text still returns a zero size.
      System.Drawing.Size measured = TextMeasurer.msy(context, text, num, font, maxSize, horizontalAlignment, verticalAlignment);
      if (text == "")
        return new System.Drawing.SizeF(0f, 0f);
      // Only when __nd4735e3a265e16eee03f5971 is set are the key width and left and right padding
      // added. Vertical padding is always added, and the key height is not used. For example, text
      // measuring 40 by 12, an 8-wide key and bbiz 2 give 52 by 16.
      System.Drawing.SizeF sizeF = label.__nd4735e3a265e16eee03f5971()
        ? new System.Drawing.SizeF(measured.Width + keySize.Width, (float) measured.Height)
        : new System.Drawing.SizeF((float) measured.Width, (float) measured.Height);
      if (label.__nd4735e3a265e16eee03f5971())
        sizeF.Width += 2 * TextFormatter.bbiz;
      sizeF.Height += 2 * TextFormatter.bbiz;
      return sizeF;
    }

    /// <summary>
    /// Draws a pie label in bounds. It rebuilds the text as MeasureCellContent does, paints the
    /// label box through BorderPainter, and draws an optional key and then the text. The text turns
    /// red when TextFormatter.bbja reports it for the category or the value under their cell
    /// formats.
    /// </summary>
    internal static void DrawCellContent(
      RenderContext2 context,
      ChartModel4 chart,
      int seriesIndex,
      int pointIndex,
      double percentage,
      System.Drawing.RectangleF bounds,
      double value)
    {
      ChartModel3 chartSeries = chart.ahcs().aryl(seriesIndex);
      DataPoint3 dataPoint = chartSeries.mvy().oxl(pointIndex);
      if (dataPoint == null)
        dataPoint = chartSeries.mvp();
      LegendPosition position = chartSeries.mwh();
      ChartSeries2 categories;
      System.Collections.ArrayList cells;
      if (position == LegendPosition.Right)
      {
        categories = chart.__n4a44dc15364204a80fe80e90();
        cells = chart.ahcs().aryk();
      }
      else
      {
        categories = chart.ahco();
        cells = chart.ahcs().arym();
      }
      LabelInfo label = dataPoint.yeq();
      bool formatFlag = label.__n8527a891e224136950ff32ca();
      bool useCellFormat = label.__n3fdba35f04dc8c462986c992();
      string valueFormat = label.__n4e07408562bedb8b60ce05c1() ? "" : label.__n5f9c4ab08cac7457e9111a30();
      string percentFormat = label.__n5f9c4ab08cac7457e9111a30() == "" ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) : label.__n5f9c4ab08cac7457e9111a30();
      string seriesText = chartSeries.__n19581e27de7ced00ff1ce50b();
      string categoryText = "";
      if (pointIndex == -1)
        categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
      else if (pointIndex < categories.ozh.Count)
        categoryText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), categories.ozh[pointIndex], valueFormat, formatFlag);
      // The red flags can only become true when per-cell formatting is on. The category is checked
      // only for an index inside the category list, and the value only for a real point.
      bool categoryRed = false;
      if (useCellFormat)
      {
        string cellFormat = pointIndex >= 0 && pointIndex < cells.Count ? ((CellValue3) cells[pointIndex]).__nd4735e3a265e16eee03f5971() : "";
        bool cellFlag = pointIndex >= 0 && pointIndex < cells.Count && ((CellValue3) cells[pointIndex]).__n6b86b273ff34fce19d6b804e();
        if (pointIndex == -1)
          categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        else if (pointIndex < categories.ozh.Count)
          categoryText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), categories.ozh[pointIndex], cellFormat, cellFlag);
        if (pointIndex >= 0 && pointIndex < categories.ozh.Count)
          categoryRed = TextFormatter.bbja(categories.ozh[pointIndex], cellFormat);
      }
      string valueText = pointIndex == -1
        ? TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) value, valueFormat, formatFlag)
        : TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) dataPoint.__n8527a891e224136950ff32ca(), valueFormat, formatFlag);
      bool valueRed = false;
      if (useCellFormat)
      {
        if (pointIndex == -1)
          valueText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) value, valueFormat, formatFlag);
        else
          valueText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) dataPoint.__n8527a891e224136950ff32ca(), dataPoint.__n4523540f1504cd17100c4835(), dataPoint.__n4ec9599fc203d176a301536c());
        if (pointIndex != -1)
          valueRed = TextFormatter.bbja((object) dataPoint.__n8527a891e224136950ff32ca(), dataPoint.__n4523540f1504cd17100c4835());
      }
      string percentText = TextFormatter.bbja(chart.__n3d914f9348c9cc0ff8a79716(), (object) percentage, percentFormat, formatFlag);
      string separator = TextFormatter.bbja(label);
      System.Drawing.Font font = label.abnb().__nb17ef6d19c7a5b1ee83b907c();
      System.Drawing.Color color = label.abnb().__n4e07408562bedb8b60ce05c1();
      int num = label.__n19581e27de7ced00ff1ce50b();
      TextAlignment horizontalAlignment = label.__n4a44dc15364204a80fe80e90();
      TextAlignment verticalAlignment = label.__n4fc82b26aecb47d2868c4efb();
      System.Drawing.SizeF keySize = new System.Drawing.SizeF((float) label.abng(), (float) label.abnh());
      // Both rectangle fields of the label's abnb object are set to the truncated integer bounds
      // before that object goes to BorderPainter.alfy. These fields are changed on the label
      // itself, so they keep the last drawn position.
      label.abnb().agzm = new System.Drawing.Rectangle((int) bounds.X, (int) bounds.Y, (int) bounds.Width, (int) bounds.Height);
      label.abnb().agzl = label.abnb().agzm;
      BorderPainter.alfy(context, label.abnb());
      // The text area is inset by bbiz at top and bottom, and at left and right only with a key,
      // matching the padding MeasureCellContent adds. For example, bounds x 10 and width 52 with
      // bbiz 2 give x 12 and width 48, and an 8-wide key then moves them to x 20 and width 40.
      int x = label.__nd4735e3a265e16eee03f5971() ? (int) (bounds.X + TextFormatter.bbiz) : (int) bounds.X;
      int y = (int) bounds.Y + TextFormatter.bbiz;
      int width = label.__nd4735e3a265e16eee03f5971() ? (int) (bounds.Width - 2 * TextFormatter.bbiz) : (int) bounds.Width;
      int height = (int) bounds.Height - 2 * TextFormatter.bbiz;
      if (label.__nd4735e3a265e16eee03f5971())
      {
        // The key sits in the top-left corner of the padded area at its own size, and the text
        // area starts to its right.
        System.Drawing.RectangleF keyBounds = new System.Drawing.RectangleF(bounds.X + TextFormatter.bbiz, bounds.Y + TextFormatter.bbiz, keySize.Width, keySize.Height);
        CellPainter.mtk(context, keyBounds, chartSeries, pointIndex);
        x += (int) keySize.Width;
        width -= (int) keySize.Width;
      }
      string text = "";
      if (label.__ne629fa6598d732768f7c726b() != null)
      {
        text = label.__ne629fa6598d732768f7c726b();
      }
      else
      {
        if (label.__n4e07408562bedb8b60ce05c1())
          text += seriesText;
        if (label.__n6b86b273ff34fce19d6b804e())
        {
          if (text != "")
            text += separator;
          text += categoryText;
        }
        if (label.__n4b227777d4dd1fc61c6f884f())
        {
          if (text != "")
            text += separator;
          text += valueText;
        }
        if (label.__n4e07408562bedb8b60ce05c1())
        {
          if (text != "")
            text += separator;
          text += percentText;
        }
      }
      // Empty text returns only after the box and key have been drawn, so those still appear.
      if (!(text != ""))
        return;
      System.Drawing.Rectangle textBounds = new System.Drawing.Rectangle(x, y, width, height);
      // Red replaces the label's own font colour for the whole text, not just the flagged part.
      if (categoryRed || valueRed)
        color = System.Drawing.Color.Red;
      TextFormatter.bbja(context, label, textBounds, text, num, font, color, horizontalAlignment, verticalAlignment);
    }
}
