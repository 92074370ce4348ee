/*
 * Computes and draws the text of chart data labels. MeasureText and RenderCell assemble the same
 * label text from one series point: they pick category text from the point itself, the axis
 * categories or the chart's category items, scale the value by its owner axis, format category,
 * value and percentage through FormatValue, and join the shown parts with a separator. MeasureText
 * returns the rotated text size plus any legend key. RenderCell sizes the label frame, draws the
 * legend key, merges per-point extra labels, turns the text red for negative values under a
 * matching format, and passes the result to DrawText, which rotates the context around the text
 * box.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Stateless holder of static label helpers; the only shared state is the Gap padding below.
/// </summary>
internal struct CellRenderer3
{
    // Fields
    internal static int Gap = 2;

    /// <summary>
    /// Returns the size a data label needs, capped at maxWidth wide and half the chart height tall,
    /// or zero when the label is hidden or its text comes out empty. It repeats RenderCell's text
    /// assembly without drawing, so the two must change together or the measured size will not
    /// match what is drawn.
    /// </summary>
    internal static SizeF MeasureText(
      RenderContext2 context,
      AxisScale scale,
      SeriesCollection2 seriesList,
      int seriesIndex,
      int pointIndex,
      int maxWidth)
    {
        DataSeries series = seriesList.GetSeries(seriesIndex);
        ChartModel chart = series.GetChart();
        DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
        SliceLabel label = point.GetLabel();
        if (!label.IsVisible())
            return new SizeF(0f, 0f);

        bool useCategoryItems = false;
        ArrayList items;
        ArrayList formatItems;
        // A non-zero axis group reads the secondary category items, and only that path swaps in
        // the separately formatted item list for display, unless the chart options say to ignore
        // item formats.
        if (scale.GetAxisGroup() != 0)
        {
            useCategoryItems = chart.GetCategoryData().HasSecondaryItems;
            items = chart.GetCategoryData().GetSecondaryItems();
            formatItems = items;
            if (!chart.GetOptions().IgnoreItemFormats() && useCategoryItems)
                formatItems = chart.GetCategoryData().GetFormattedItems();
        }
        else
        {
            useCategoryItems = chart.GetCategoryData().HasPrimaryItems;
            items = chart.GetCategoryData().GetPrimaryItems();
            formatItems = items;
        }

        string numberFormat = label.GetNumberFormat();
        bool formatLinked = label.IsNumberFormatLinked();
        bool useSourceFormat = label.UseSourceFormat();
        string seriesName = series.GetName();
        string categoryText = "";
        // Line and scatter series take the category from the point's own value; other series use
        // the axis categories when there are no category items, or the item list otherwise.
        if (IsSkippableCode(series.GetSeriesType()))
        {
            object categoryValue = point.GetCategoryValue();
            categoryText = FormatValue(chart.GetFormatter(), categoryValue, numberFormat, formatLinked);
            if (useSourceFormat)
                categoryText = FormatValue(chart.GetFormatter(), categoryValue, point.GetCategoryFormat(), point.IsCategoryFormatLinked());
        }
        else if (!useCategoryItems)
        {
            // A point index past the end of the category list gives empty category text rather
            // than an out-of-range error.
            if (pointIndex >= scale.Categories.Count)
                categoryText = "";
            else
                categoryText = FormatValue(chart.GetFormatter(), scale.Categories[pointIndex], numberFormat, formatLinked);
        }
        else
        {
            // With source formatting on, the item's own format and link flag replace the label's
            // format, so the value and percentage below are also formatted with it.
            string itemFormat = pointIndex < items.Count ? ((LabelItem)formatItems[pointIndex]).GetNumberFormat() : "";
            bool itemLinked = pointIndex < items.Count ? ((LabelItem)formatItems[pointIndex]).IsFormatLinked() : false;
            if (useSourceFormat)
            {
                numberFormat = itemFormat;
                formatLinked = itemLinked;
            }
            if (pointIndex >= items.Count)
            {
                categoryText = "";
            }
            else
            {
                object itemValue = ((LabelItem)items[pointIndex]).GetValue();
                // Conversion is tried on the raw item while the formatted item supplies the
                // displayed text; a result of -1 leaves the category blank.
                int itemNumber = AxisLabelLayout.ConvertToInt(itemValue, chart.UsesDate1904());
                object displayValue = ((LabelItem)formatItems[pointIndex]).GetValue();
                if (itemNumber != -1)
                    categoryText = FormatValue(chart.GetFormatter(), displayValue, numberFormat, formatLinked);
                else
                    categoryText = "";
            }
        }

        // The value is scaled by the axis that owns this scale. On a logarithmic axis it goes
        // through ConvertValue; otherwise it is multiplied by ten to the display unit, so a unit
        // that casts to 3 turns 2.5 into 2500.
        AxisScale ownerScale = LabelLayout2.ResolveOwnerCell(scale);
        double value = point.GetValue();
        if (ownerScale.IsLogarithmic())
            value = ownerScale.ConvertValue(value);
        if (!ownerScale.IsLogarithmic())
            value = value * Math.Pow(10d, (int)ownerScale.GetDisplayUnits().GetUnit());
        string valueText = FormatValue(chart.GetFormatter(), value, numberFormat, formatLinked);
        if (useSourceFormat)
            valueText = FormatValue(chart.GetFormatter(), value, point.GetValueFormat(), point.IsValueFormatLinked());

        // Percentage follows the same rule as value: label format first, then replaced by the
        // point's own percentage format when source formatting is on.
        string percentText = FormatValue(chart.GetFormatter(), point.GetPercentage(), numberFormat, formatLinked);
        if (useSourceFormat)
            percentText = FormatValue(chart.GetFormatter(), point.GetPercentage(), point.GetPercentageFormat(), point.IsPercentageFormatLinked());

        string separator = FormatEnumValue(label.GetSeparator());
        Font font = label.GetFrame().GetFont();
        int rotation = label.GetRotation();
        TextAlignment horizontal = label.GetHorizontalAlignment();
        TextAlignment vertical = label.GetVerticalAlignment();
        SizeF legendKeySize = new SizeF(0f, 0f);
        // The legend key adds width only when shown; its height is not added to the returned size.
        if (label.ShowLegendKey())
            legendKeySize = new SizeF((float)label.GetLegendKeyWidth(), (float)label.GetLegendKeyHeight());

        string text = "";
        // Custom text, when not null, replaces all generated parts; otherwise parts are appended
        // in the fixed order series name, category, value, percentage, with a separator only
        // between non-empty predecessors.
        if (label.GetCustomText() != null)
        {
            text = label.GetCustomText();
        }
        else
        {
            if (label.ShowSeriesName())
                text += seriesName;
            if (label.ShowCategoryName())
            {
                if (text != "")
                    text += separator;
                text += categoryText;
            }
            if (label.ShowValue())
            {
                if (text != "")
                    text += separator;
                text += valueText;
            }
            if (label.ShowPercentage())
            {
                if (text != "")
                    text += separator;
                text += percentText;
            }
        }

        float width = maxWidth;
        Rectangle chartBounds = chart.GetChartBounds();
        SizeF maxSize = new SizeF(width, chartBounds.Height * 0.5f);
        // Measurement runs before the empty-text check, but its result is discarded in that case.
        Size textSize = TextMeasurer3.MeasureRotatedText(context, text, rotation, font, maxSize, horizontal, vertical);
        if (text == "")
            return new SizeF(0f, 0f);
        // Width adds the legend key width to the measured text; height stays the text height.
        if (label.ShowLegendKey())
            return new SizeF(textSize.Width + legendKeySize.Width, (float)textSize.Height);
        return new SizeF((float)textSize.Width, (float)textSize.Height);
    }

    /// <summary>
    /// Integer-rectangle overload that widens the bounds to floats and forwards to RenderCell.
    /// </summary>
    internal static void RenderCellBounds(
      RenderContext2 context,
      AxisScale scale,
      SeriesCollection2 seriesList,
      int seriesIndex,
      int pointIndex,
      Rectangle bounds)
    {
        RectangleF area = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        RenderCell(context, scale, seriesList, seriesIndex, pointIndex, area);
    }

    /// <summary>
    /// Draws one point's data label inside bounds. It returns early only when the label is hidden
    /// and the series has no extra labels, so extra labels still draw for a hidden label. Text
    /// assembly mirrors MeasureText; in addition it tracks whether category or value should be
    /// drawn red.
    /// </summary>
    internal static void RenderCell(
      RenderContext2 context,
      AxisScale scale,
      SeriesCollection2 seriesList,
      int seriesIndex,
      int pointIndex,
      RectangleF bounds)
    {
        DataSeries series = seriesList.GetSeries(seriesIndex);
        ChartModel chart = series.GetChart();
        DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
        SliceLabel label = point.GetLabel();
        if (!label.IsVisible() && series.GetExtraLabels() == null)
            return;

        // The chart may shift or resize bounds here before any frame or text position is taken
        // from it.
        chart.AdjustBounds(ref bounds);
        bool useCategoryItems = false;
        ArrayList items;
        ArrayList formatItems;
        if (scale.GetAxisGroup() != 0)
        {
            useCategoryItems = chart.GetCategoryData().HasSecondaryItems;
            items = chart.GetCategoryData().GetSecondaryItems();
            formatItems = items;
            if (!chart.GetOptions().IgnoreItemFormats() && useCategoryItems)
                formatItems = chart.GetCategoryData().GetFormattedItems();
        }
        else
        {
            useCategoryItems = chart.GetCategoryData().HasPrimaryItems;
            items = chart.GetCategoryData().GetPrimaryItems();
            formatItems = items;
        }

        string numberFormat = label.GetNumberFormat();
        bool formatLinked = label.IsNumberFormatLinked();
        bool useSourceFormat = label.UseSourceFormat();
        string seriesName = series.GetName();
        string categoryText = "";
        // Set only when source formatting is on and the formatted value is negative under a
        // qualifying format; it forces the text colour to red.
        bool categoryIsRed = false;
        if (IsSkippableCode(series.GetSeriesType()))
        {
            object categoryValue = point.GetCategoryValue();
            categoryText = FormatValue(chart.GetFormatter(), categoryValue, numberFormat, formatLinked);
            if (useSourceFormat)
            {
                categoryText = FormatValue(chart.GetFormatter(), categoryValue, point.GetCategoryFormat(), point.IsCategoryFormatLinked());
                categoryIsRed = IsNumericValue(categoryValue, point.GetCategoryFormat());
            }
        }
        else if (!useCategoryItems)
        {
            if (pointIndex >= scale.Categories.Count)
                categoryText = "";
            else
                categoryText = FormatValue(chart.GetFormatter(), scale.Categories[pointIndex], numberFormat, formatLinked);
            // The red check reuses the label format here, not a per-category format.
            if (pointIndex < scale.Categories.Count && useSourceFormat)
                categoryIsRed = IsNumericValue(scale.Categories[pointIndex], numberFormat);
        }
        else
        {
            string itemFormat = pointIndex < items.Count ? ((LabelItem)formatItems[pointIndex]).GetNumberFormat() : "";
            bool itemLinked = pointIndex < items.Count ? ((LabelItem)formatItems[pointIndex]).IsFormatLinked() : false;
            if (useSourceFormat)
            {
                numberFormat = itemFormat;
                formatLinked = itemLinked;
            }
            if (pointIndex >= items.Count)
            {
                categoryText = "";
            }
            else
            {
                object itemValue = ((LabelItem)items[pointIndex]).GetValue();
                int itemNumber = AxisLabelLayout.ConvertToInt(itemValue, chart.UsesDate1904());
                object displayValue = ((LabelItem)formatItems[pointIndex]).GetValue();
                if (itemNumber != -1)
                    categoryText = FormatValue(chart.GetFormatter(), displayValue, numberFormat, formatLinked);
                else
                    categoryText = "";
                if (useSourceFormat)
                    categoryIsRed = IsNumericValue(itemValue, numberFormat);
            }
        }

        AxisScale ownerScale = LabelLayout2.ResolveOwnerCell(scale);
        double value = point.GetValue();
        if (ownerScale.IsLogarithmic())
            value = ownerScale.ConvertValue(value);
        if (!ownerScale.IsLogarithmic())
            value = value * Math.Pow(10d, (int)ownerScale.GetDisplayUnits().GetUnit());
        string valueText = FormatValue(chart.GetFormatter(), value, numberFormat, formatLinked);
        bool valueIsRed = false;
        if (useSourceFormat)
        {
            valueText = FormatValue(chart.GetFormatter(), value, point.GetValueFormat(), point.IsValueFormatLinked());
            // Only the value's own format can mark the value red; the percentage never changes the
            // colour.
            valueIsRed = IsNumericValue(value, point.GetValueFormat());
        }

        string percentText = FormatValue(chart.GetFormatter(), point.GetPercentage(), numberFormat, formatLinked);
        if (useSourceFormat)
            percentText = FormatValue(chart.GetFormatter(), point.GetPercentage(), point.GetPercentageFormat(), point.IsPercentageFormatLinked());

        string separator = FormatEnumValue(label.GetSeparator());
        Font font = label.GetFrame().GetFont();
        Color color = label.GetFrame().GetFontColor();
        int rotation = label.GetRotation();
        TextAlignment horizontal = label.GetHorizontalAlignment();
        TextAlignment vertical = label.GetVerticalAlignment();
        // Unlike MeasureText, the key size is read unconditionally but used only when the legend
        // key is shown.
        SizeF legendKeySize = new SizeF((float)label.GetLegendKeyWidth(), (float)label.GetLegendKeyHeight());
        int x = (int)bounds.X;
        int y = (int)bounds.Y;
        int width = (int)bounds.Width;
        int height = (int)bounds.Height;

        // The frame grows by Gap on top and bottom always, and on left and right only with a
        // legend key. Bounds (10,20,50,12) with no key gives frame (10,18,50,16); with a key,
        // (8,18,54,16).
        int frameX = label.ShowLegendKey() ? x - Gap : x;
        int frameY = y - Gap;
        int frameWidth = label.ShowLegendKey() ? width + 2 * Gap : width;
        int frameHeight = height + 2 * Gap;
        label.GetFrame().Bounds = new Rectangle(frameX, frameY, frameWidth, frameHeight);
        // Fill and border are given the frame rectangle only when it has positive size, so an
        // empty label leaves their previous bounds unchanged.
        if (label.GetFrame().Bounds.Width > 0 && label.GetFrame().Bounds.Height > 0)
        {
            label.GetFrame().GetFill().SetBounds(label.GetFrame().Bounds);
            label.GetFrame().GetBorder().SetBounds(label.GetFrame().Bounds);
        }
        // Any difference between the stored frame Bounds and the requested position is carried
        // over to the text origin, keeping text and frame aligned.
        int offsetX = label.GetFrame().Bounds.X - frameX;
        int offsetY = label.GetFrame().Bounds.Y - frameY;
        x += offsetX;
        y += offsetY;
        // The key is drawn at the original top-left corner, and the text box then starts after it
        // and is narrowed by the key width.
        if (label.ShowLegendKey())
        {
            RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y, legendKeySize.Width, legendKeySize.Height);
            BorderDrawer.DrawLegendKey(context, keyBounds, series);
            x += (int)legendKeySize.Width;
            width -= (int)legendKeySize.Width;
        }

        string text = "";
        if (label.GetCustomText() != null)
        {
            text = label.GetCustomText();
        }
        else
        {
            if (label.ShowSeriesName())
                text += seriesName;
            if (label.ShowCategoryName())
            {
                if (text != "")
                    text += separator;
                text += categoryText;
            }
            if (label.ShowValue())
            {
                if (text != "")
                    text += separator;
                text += valueText;
            }
            if (label.ShowPercentage())
            {
                if (text != "")
                    text += separator;
                text += percentText;
            }
        }

        // A per-point extra label exists only when the list is long enough to index pointIndex.
        if (series.GetExtraLabels() != null && series.GetExtraLabels().Count > pointIndex)
        {
            // The extra label replaces the text when the text is blank, custom text is null or
            // empty, or the whole text is wrapped in square brackets; otherwise it is prefixed
            // with a separator.
            if (text.Trim() == ""
                || string.IsNullOrEmpty(label.GetCustomText())
                || (text.IndexOf('[') == 0 && text.IndexOf(']') == text.Length - 1))
                text = series.GetExtraLabels()[pointIndex];
            else
                text = string.Concat(series.GetExtraLabels()[pointIndex], separator, text);

            SizeF textSize = context.MeasureString(text, font);
            int oldWidth = width;
            int oldHeight = height;
            // The box is re-sized to the measured extra text plus one pixel and kept centred on
            // the old box: growing from width 40 to 60 moves x left by 10. Pie series keep x so
            // only the vertical centre is kept.
            width = (int)textSize.Width + 1;
            height = (int)textSize.Height + 1;
            if (series.GetChartType() != TokenKind.Pie)
                x -= (width - oldWidth) / 2;
            y -= (height - oldHeight) / 2;
        }

        Rectangle textBounds = new Rectangle(x, y, width, height);
        // A red flag from either category or value overrides the frame's font colour.
        if (categoryIsRed || valueIsRed)
            color = Color.Red;

        TextRenderingHint oldHint = chart.GetRenderContext().GetTextRenderingHint();
        // Anti-aliasing is turned on only when both the chart area fill and the label fill are
        // empty, and the same condition restores the saved hint after drawing.
        if (chart.GetChartAreaFrame().GetFill().IsEmpty() && label.GetFrame().GetFill().IsEmpty())
            chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);

        DrawText(context, label, textBounds, text, rotation, font, color, horizontal, vertical);

        // Leader lines are drawn only for pie, bar-of-pie and pie-of-pie charts, and only when
        // NeedsConnector agrees.
        if (series.HasLeaderLines())
        {
            if ((chart.GetChartType() == TokenKind.Pie
                 || chart.GetChartType() == TokenKind.BarOfPie
                 || chart.GetChartType() == TokenKind.PieOfPie)
                && NeedsConnector(textBounds, series, point))
                ChartLayout4.DrawConnector(point, textBounds, context);
        }

        if (chart.GetChartAreaFrame().GetFill().IsEmpty() && label.GetFrame().GetFill().IsEmpty())
            chart.GetRenderContext().SetTextRenderingHint(oldHint);
    }

    /// <summary>
    /// Decides whether a leader line joins the label to its point. Non-pie charts, or pie labels
    /// not at best fit, always get one; a best-fit pie label gets one only when its frame has moved
    /// more than 5 pixels right and more than 5 pixels down from OriginalBounds.
    /// </summary>
    private static bool NeedsConnector(Rectangle bounds, DataSeries series, DataPoint2 point)
    {
        if (series.GetChart().GetChartType() != TokenKind.Pie)
            return true;
        if (point.GetDataLabel().GetPosition() != LabelPosition.BestFit)
            return true;
        SliceLabel label = (SliceLabel)point.GetDataLabel();
        // Both offsets are signed, so moving left or up never counts; X moved by 8 and Y by 3
        // returns false.
        if (label.GetFrame().Bounds.X - label.GetFrame().OriginalBounds.X > 5)
        {
            if (label.GetFrame().Bounds.Y - label.GetFrame().OriginalBounds.Y > 5)
                return true;
            return false;
        }
        return false;
    }

    /// <summary>
    /// Maps a separator kind to the string placed between label parts; Auto shares the Comma
    /// branch, and unlisted kinds give the initial empty result.
    /// </summary>
    internal static string FormatEnumValue(SpanResult separator)
    {
        string result = "";
        switch (separator)
        {
            case SpanResult.Auto:
            case SpanResult.Comma:
                result = "";
                break;
            case SpanResult.Space:
                result = "";
                break;
            case SpanResult.Semicolon:
                result = "";
                break;
            case SpanResult.Period:
                result = "";
                break;
            case SpanResult.NewLine:
                result = "";
                break;
        }
        return result;
    }

    /// <summary>
    /// Picks a separator string for the label's own separator kind, in the manner of
    /// FormatEnumValue but with Auto and Comma handled apart.
    /// </summary>
    internal static string FormatCellValue(SliceLabel label)
    {
        SpanResult separator = label.GetSeparator();
        string result = "";
        switch (separator)
        {
            case SpanResult.Auto:
                // Under Auto, a label showing only category name and bubble size takes a different
                // branch from all other combinations.
                if (label.ShowCategoryName() && label.ShowBubbleSize() && !label.ShowSeriesName() && !label.ShowValue())
                    result = "";
                else
                    result = "";
                break;
            case SpanResult.Space:
                result = "";
                break;
            case SpanResult.Comma:
                result = "";
                break;
            case SpanResult.Semicolon:
                result = "";
                break;
            case SpanResult.Period:
                result = "";
                break;
            case SpanResult.NewLine:
                result = "";
                break;
        }
        return result;
    }

    /// <summary>
    /// Formats one label part. Null values give empty text and a null format falls back to
    /// ToString. An int or double with a format that IsDateFormat accepts is first read as a serial
    /// day number and converted to a DateTime; everything else goes to the evaluator as is.
    /// </summary>
    internal static string FormatValue(LocaleFormatter formatter, object value, string format, bool linked)
    {
        if (value == null)
            return "";
        if (format == null)
            return value.ToString();

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (IsDateFormat(format) && (typeCode == TypeCode.Double || typeCode == TypeCode.Int32))
        {
            double serial;
            if (typeCode == TypeCode.Int32)
                serial = (int)value;
            else
                serial = (double)value;
            DateTime date = SerialToDateTime(serial);
            return NumberFormatter.FormatWithEvaluator(formatter, date, format);
        }
        return NumberFormatter.FormatWithEvaluator(formatter, value, format);
    }

    /// <summary>
    /// Returns red when value is an int or double below zero and the lower-cased format contains
    /// "red" after its first character; otherwise returns the given colour. "[Red]0.00" with -5
    /// gives red, while a format starting with "red" keeps the colour.
    /// </summary>
    internal static Color ResolveColor(object value, string format, Color color)
    {
        if (format == null || format == "")
            return color;
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
            return color;
        // An index of 0 counts as not found, so "red" must sit after the first character.
        if (format.ToLower().IndexOf("red") <= 0)
            return color;
        if (Convert.ToDouble(value) < 0d)
            return Color.Red;
        return color;
    }

    /// <summary>
    /// Same checks as ResolveColor but returns a flag: true only for a negative int or double whose
    /// format passes the substring test; empty or null formats give false.
    /// </summary>
    internal static bool IsNumericValue(object value, string format)
    {
        if (format == null || format == "")
            return false;
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
            return false;
        if (format.ToLower().IndexOf("") <= 0)
            return false;
        return Convert.ToDouble(value) < 0d;
    }

    /// <summary>
    /// Returns true when the format, or its upper-cased copy, contains any token in the list. The
    /// upper-case pass lets lower-case letters in the format match upper-case tokens.
    /// </summary>
    private static bool IsDateFormat(string format)
    {
        string[] tokens = new string[]
        {
            "G",
            "S",
            "-",
            "/",
            "e",
            "+",
            "?",
            "#",
            "0",
            ":",
            "d",
            "y",
            "m",
            "h",
            "s",
            "A",
            "P",
            "a",
            "p",
            "红",
            "黑",
            "蓝",
            "色",
            ")",
            "(",
            "]",
            "[",
            "$",
            "\\",
            "*",
            ","
        };
        // Stops at the first token found; an empty format matches nothing and returns false.
        for (int i = 0; i < tokens.Length; i++)
        {
            if (format.IndexOf(tokens[i]) != -1)
                return true;
            if (format.ToUpper().IndexOf(tokens[i]) != -1)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Turns a serial day count into a DateTime counted from a base date one second past midnight.
    /// Negative serials return the base date and values past 2958465.99 are clamped to the largest
    /// supported second.
    /// </summary>
    private static DateTime SerialToDateTime(double serial)
    {
        DateTime baseDate = new DateTime(1899, 12, 30, 0, 0, 1);
        if (serial < 0d)
            return baseDate;
        if (serial > 2958465.99)
            return new DateTime(9999, 12, 31, 23, 59, 59);
        // Serials below 60 gain one day, so serial 1 lands two days after the base while serial 61
        // lands 61 days after it; serials 59 and 60 therefore give the same date.
        if (serial < 60d)
            serial++;
        return baseDate + TimeSpan.FromDays(serial);
    }

    /// <summary>
    /// True only for the Line and Scatter kinds; these take category text straight from the point.
    /// </summary>
    internal static bool IsSkippableCode(TokenKind kind)
    {
        if (kind == TokenKind.Line)
            return true;
        return kind == TokenKind.Scatter;
    }

    /// <summary>
    /// Default label position per chart kind: scatter, bubble, radar and 2D line kinds go to the
    /// right, pie, doughnut and 3D kinds use best fit, and every other kind goes outside the end.
    /// </summary>
    internal static LabelPosition GetCodeCategory(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Scatter:
            case TokenKind.ScatterLines:
            case TokenKind.ScatterSmooth:
            case TokenKind.ScatterSmoothNoMarkers:
            case TokenKind.ScatterLinesNoMarkers:
            case TokenKind.Bubble:
            case TokenKind.Bubble3D:
            case TokenKind.Radar:
            case TokenKind.RadarMarkers:
            case TokenKind.Line:
            case TokenKind.LineMarkers:
            case TokenKind.LineStacked:
            case TokenKind.LineStackedMarkers:
            case TokenKind.Line100PercentStacked:
                return LabelPosition.Right;

            case TokenKind.Pie:
            case TokenKind.PieExploded:
            case TokenKind.Doughnut:
            case TokenKind.DoughnutExploded:
            case TokenKind.Pie3D:
            case TokenKind.Pie3DExploded:
            case TokenKind.Cylinder:
            case TokenKind.Cone:
            case TokenKind.Pyramid:
            case TokenKind.CylinderBar:
            case TokenKind.ConeBar:
            case TokenKind.Column3D:
            case TokenKind.Bar3D:
            case TokenKind.Area3D:
            case TokenKind.Line3D:
            case TokenKind.Surface3D:
            case TokenKind.SurfaceWireframe3D:
            case TokenKind.PyramidBar:
            case TokenKind.Column3DClustered:
            case TokenKind.Bar3DClustered:
                return LabelPosition.BestFit;

            default:
                return LabelPosition.OutsideEnd;
        }
    }

    /// <summary>
    /// Draws text in bounds with the given alignments, rotating about the box centre when rotation
    /// is non-zero. The sign of rotation sets the turn direction, while its absolute value chooses
    /// among three cases.
    /// </summary>
    public static void DrawText(
      RenderContext2 context,
      SliceLabel label,
      Rectangle bounds,
      string text,
      int rotation,
      Font font,
      Color color,
      TextAlignment horizontal,
      TextAlignment vertical)
    {
        bool antiAliased = false;
        TextRenderingHint oldHint = context.GetTextRenderingHint();
        // Anti-aliasing is enabled only when neither the chart area nor the label frame has a
        // fill, and restored at the end only in that case.
        if (label.GetFrame().GetChart().GetChartAreaFrame().GetFill().IsEmpty()
            && label.GetFrame().GetFill().IsEmpty())
        {
            antiAliased = true;
            context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        StringFormat format = new StringFormat();
        format.Alignment = TextMeasurer3.ToStringAlignment(horizontal);
        format.LineAlignment = TextMeasurer3.ToStringAlignment(vertical);
        int angle = Math.Abs(rotation);
        if (angle == 0)
        {
            context.DrawString(text, font, new SolidBrush(color), bounds, format);
        }
        else if (angle == 90)
        {
            // For a right angle the context is moved to the box centre and rotated, then the box
            // is redrawn with width and height swapped around the origin: a 100x20 box at (0,0)
            // translates to (50,10) and draws into (-10,-50,20,100).
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-rotation));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.DrawString(text, font, new SolidBrush(color), bounds, format);
            // Resetting after drawing leaves later drawing on this context unrotated.
            context.ResetTransform();
        }
        else
        {
            // Other angles measure the text on one line, limited to the box diagonal (50 for a
            // 30x40 box), and centre that measured size on the rotated origin instead of using the
            // box.
            double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2d) + Math.Pow(bounds.Height, 2d));
            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF size = context.MeasureString(text, font, (int)diagonal, format);
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-rotation));
            RectangleF area = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
            context.DrawString(text, font, new SolidBrush(color), area, format);
            context.ResetTransform();
        }

        // Restores the hint saved at entry only if this method changed it.
        if (antiAliased)
            context.SetTextRenderingHint(oldHint);
    }
}
