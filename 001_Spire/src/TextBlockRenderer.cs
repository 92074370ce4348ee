/// <summary>
/// Builds, measures and draws the text of a chart data label for one point of one series. Measuring
/// and drawing follow the same path: find the series and point, stop when the label is hidden,
/// choose where category text comes from, scale the point value, format the category, value and
/// percentage parts, then join the enabled parts with a separator unless custom text replaces them.
/// The measuring method returns the text size plus the legend-key width. The drawing method also
/// stores a padded frame on the label's text properties, draws the key, turns negative numbers red
/// and draws text that may be rotated. Static helpers handle number and date formatting, separators
/// and a default placement for each chart type.
/// </summary>
internal struct TextBlockRenderer
{
    /// <summary>
    /// Extra pixels added around the text when its frame rectangle is stored. The static
    /// constructor sets it to 3, and every call shares it.
    /// </summary>
    internal static int PaddingPixels;

    /// <summary>
    /// Returns the size that the label of point pointIndex in series seriesIndex would take, or a
    /// zero size when the label is hidden or its text is empty. The text is built with the same
    /// steps as in RenderTextBlockInRectangleF, so the two methods must change together or measured
    /// and drawn sizes will differ. maxWidth is the width limit passed to the text measurer.
    /// </summary>
    internal static System.Drawing.SizeF MeasureTextBlock(RenderContext context, AnimationEffect6 owner, EntryCollection2 entries, int seriesIndex, int pointIndex, int maxWidth)
    {
        ChartSeries2 series = entries.GetSegment(seriesIndex);
        PrintLayout chart = series.Chart();
        AnimationSequence2 point = series.Points().GetAt(pointIndex);
        SliceLabel2 label = point.Trigger();
        if (!label.IsShown())
        {
            return new System.Drawing.SizeF(0.0f, 0.0f);
        }

        bool useItemList;
        System.Collections.ArrayList categories;
        System.Collections.ArrayList formats;
        // Standard charts read the primary item list and its isDirty flag; other kinds read the
        // secondary list and its isFrozen flag. categories and formats start out as the same list.
        if (owner.Kind() == ChartKind.Standard)
        {
            useItemList = chart.GetPageList().isDirty;
            categories = chart.GetPageList().PrimaryItems();
            formats = categories;
        }
        else
        {
            useItemList = chart.GetPageList().isFrozen;
            categories = chart.GetPageList().SecondaryItems();
            formats = categories;
            // When the page-two view is off and the flag is set, formats come from the Pending
            // list while category values still come from the secondary list, and both lists are
            // read at the same index.
            if (!chart.GetPageTwoView().IsEnabled() && useItemList)
            {
                formats = chart.GetPageList().Pending();
            }
        }

        // These label-wide settings are the defaults; when usePointFormat is set, per-point or
        // per-item formats replace them further down.
        string numberFormat = label.NumberFormat();
        bool sourceLinked = label.IsSourceLinked();
        bool usePointFormat = label.UsePointFormat();
        string seriesName = series.Name();
        string categoryText = "";
        // For Scatter and ScatterMarkers series the category text is the point's own X value, not
        // an entry from a list.
        if (IsLineBreakCode(series.ChartType()))
        {
            object xValue = point.Value();
            categoryText = FormatCellValue(xValue, numberFormat, sourceLinked);
            if (usePointFormat)
            {
                categoryText = FormatCellValue(xValue, point.Label(), point.IsLabelLinked());
            }
        }
        else if (!useItemList)
        {
            // Without an item list the category comes from owner.pathPoints; an index past its end
            // gives empty category text.
            if (pointIndex < owner.pathPoints.Count)
            {
                categoryText = FormatCellValue(owner.pathPoints[pointIndex], numberFormat, sourceLinked);
            }
            else
            {
                categoryText = "";
            }
        }
        else
        {
            // The item's format and link flag are read only when the index is below
            // categories.Count; otherwise they stay empty and false.
            string itemFormat = "";
            if (pointIndex < categories.Count)
            {
                itemFormat = ((LabelItem2)formats[pointIndex]).NumberFormat();
            }

            bool itemLinked = false;
            if (pointIndex < categories.Count)
            {
                itemLinked = ((LabelItem2)formats[pointIndex]).IsSourceLinked();
            }

            // numberFormat and sourceLinked are reused for the value and percentage text, so this
            // swap also changes how those two parts are formatted.
            if (usePointFormat)
            {
                numberFormat = itemFormat;
                sourceLinked = itemLinked;
            }

            if (pointIndex >= categories.Count)
            {
                categoryText = "";
            }
            else
            {
                object categoryValue = ((LabelItem2)categories[pointIndex]).Value();
                // When LabelFormatter.GetValueType returns -1 the category text stays empty;
                // otherwise the text formats the value taken from formats, which can be a
                // different list from categories.
                int valueType = LabelFormatter.GetValueType(categoryValue, chart.IsModifiedFlag());
                object formatValue = ((LabelItem2)formats[pointIndex]).Value();
                if (valueType != -1)
                {
                    categoryText = FormatCellValue(formatValue, numberFormat, sourceLinked);
                }
                else
                {
                    categoryText = "";
                }
            }
        }

        // The value is scaled through the ancestor frame. While the frame runs, ComputePow does
        // the scaling. Otherwise the offset is multiplied by ten to the power of the exponent
        // truncated to an int, so an offset of 2.5 with an exponent of 3.7 gives 2.5 × 10^3 =
        // 2500.
        AnimationEffect6 frame = AutoFitLayout.FindAncestorFrame(owner);
        double value = point.Offset();
        if (frame.IsRunning())
        {
            value = frame.ComputePow(value);
        }
        else
        {
            value = value * System.Math.Pow(10.0, (int)frame.MotionPath().Exponent());
        }

        string valueText = FormatCellValue(value, numberFormat, sourceLinked);
        if (usePointFormat)
        {
            valueText = FormatCellValue(value, point.Title(), point.IsVisible());
        }

        // The percentage normally formats point.Speed(); with per-point formats it formats the
        // scaled value with the point's Tag format instead.
        string percentText = FormatCellValue(point.Speed(), numberFormat, sourceLinked);
        if (usePointFormat)
        {
            percentText = FormatCellValue(value, point.Tag(), point.IsLocked());
        }

        string separator = EffectKindToText(label.SeparatorKind());
        System.Drawing.Font font = label.TextProperties().Font();
        int rotation = label.Rotation();
        TextAlignment horizontal = label.HorizontalAlignment();
        TextAlignment vertical = label.VerticalAlignment();
        System.Drawing.SizeF keySize = new System.Drawing.SizeF(0.0f, 0.0f);
        // The legend key is measured only when it is shown, so keySize stays zero otherwise.
        if (label.ShowLegendKey())
        {
            keySize = GraphicsHelper.MeasureLegendKey(context, chart.LegendKeyFormat());
        }

        string text = "";
        // Custom text that is not null replaces every generated part. A later part gets the
        // separator in front of it only when text already holds something, so the text never
        // starts with a separator.
        if (label.CustomText() != null)
        {
            text = label.CustomText();
        }
        else
        {
            if (label.ShowSeriesName())
            {
                text += seriesName;
            }

            if (label.ShowCategoryName())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += categoryText;
            }

            if (label.ShowValue())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += valueText;
            }

            if (label.ShowPercentage())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += percentText;
            }
        }

        float availableWidth = maxWidth;
        System.Drawing.Rectangle plotBounds = chart.PlotBounds();
        // The height is capped at half the plot height, so a plot 300 pixels high allows 150.
        System.Drawing.SizeF available = new System.Drawing.SizeF(availableWidth, plotBounds.Height * 0.5f);
        System.Drawing.Size textSize = TextMeasurer3.MeasureText(context, text, rotation, font, available, horizontal, vertical);
        // Empty text returns a zero size, whatever the measurer reported.
        if (text == "")
        {
            return new System.Drawing.SizeF(0.0f, 0.0f);
        }

        if (!label.ShowLegendKey())
        {
            return new System.Drawing.SizeF(textSize.Width, textSize.Height);
        }

        // The key sits to the left of the text, so its width is added while the height stays that
        // of the text.
        return new System.Drawing.SizeF(textSize.Width + keySize.Width, textSize.Height);
    }

    /// <summary>
    /// Converts the integer rectangle to floats and forwards the call to
    /// RenderTextBlockInRectangleF.
    /// </summary>
    internal static void RenderTextBlockInRectangle(RenderContext context, AnimationEffect6 owner, EntryCollection2 entries, int seriesIndex, int pointIndex, System.Drawing.Rectangle bounds)
    {
        System.Drawing.RectangleF boundsF = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        RenderTextBlockInRectangleF(context, owner, entries, seriesIndex, pointIndex, boundsF);
    }

    /// <summary>
    /// Draws the label for one point inside bounds. Nothing is drawn when the label is hidden or,
    /// with clipping on, when bounds leave the page. Otherwise bounds go through ClampBounds, the
    /// padded frame is written to the label's text properties, the legend key is drawn at the
    /// top-left and the text is drawn to its right.
    /// </summary>
    internal static void RenderTextBlockInRectangleF(RenderContext context, AnimationEffect6 owner, EntryCollection2 entries, int seriesIndex, int pointIndex, System.Drawing.RectangleF bounds)
    {
        ChartSeries2 series = entries.GetSegment(seriesIndex);
        PrintLayout chart = series.Chart();
        AnimationSequence2 point = series.Points().GetAt(pointIndex);
        SliceLabel2 label = point.Trigger();
        if (!label.IsShown())
        {
            return;
        }

        // With horizontal clipping on, a label that crosses zero on the left or the page width on
        // the right is skipped entirely; it is never shortened.
        if (label.TextProperties().ClipHorizontally())
        {
            if (bounds.X < 0.0f)
            {
                return;
            }

            if (bounds.Right > chart.GetPageWidthValue())
            {
                return;
            }
        }

        // Vertical clipping works the same way against zero and the page height.
        if (label.TextProperties().ClipVertically())
        {
            if (bounds.Y < 0.0f)
            {
                return;
            }

            if (bounds.Bottom > chart.GetPageHeightValue())
            {
                return;
            }
        }

        // bounds is passed by reference, so every position computed after this point uses whatever
        // ClampBounds leaves in it.
        chart.ClampBounds(ref bounds);

        bool useItemList;
        System.Collections.ArrayList categories;
        System.Collections.ArrayList formats;
        if (owner.Kind() == ChartKind.Standard)
        {
            useItemList = chart.GetPageList().isDirty;
            categories = chart.GetPageList().PrimaryItems();
            formats = categories;
        }
        else
        {
            useItemList = chart.GetPageList().isFrozen;
            categories = chart.GetPageList().SecondaryItems();
            formats = categories;
            if (!chart.GetPageTwoView().IsEnabled() && useItemList)
            {
                formats = chart.GetPageList().Pending();
            }
        }

        string numberFormat = label.NumberFormat();
        bool sourceLinked = label.IsSourceLinked();
        bool usePointFormat = label.UsePointFormat();
        string seriesName = series.Name();
        string categoryText = "";
        // This flag is set only when per-point formats are used; if IsNegativeNumber matches, the
        // label is drawn in red.
        bool categoryNegative = false;
        if (IsLineBreakCode(series.ChartType()))
        {
            object xValue = point.Value();
            categoryText = FormatCellValue(xValue, numberFormat, sourceLinked);
            if (usePointFormat)
            {
                categoryText = FormatCellValue(xValue, point.Label(), point.IsLabelLinked());
                categoryNegative = IsNegativeNumber(xValue, point.Label());
            }
        }
        else if (!useItemList)
        {
            if (pointIndex < owner.pathPoints.Count)
            {
                categoryText = FormatCellValue(owner.pathPoints[pointIndex], numberFormat, sourceLinked);
                if (usePointFormat)
                {
                    categoryNegative = IsNegativeNumber(owner.pathPoints[pointIndex], numberFormat);
                }
            }
            else
            {
                categoryText = "";
            }
        }
        else
        {
            string itemFormat = "";
            if (pointIndex < categories.Count)
            {
                itemFormat = ((LabelItem2)formats[pointIndex]).NumberFormat();
            }

            bool itemLinked = false;
            if (pointIndex < categories.Count)
            {
                itemLinked = ((LabelItem2)formats[pointIndex]).IsSourceLinked();
            }

            if (usePointFormat)
            {
                numberFormat = itemFormat;
                sourceLinked = itemLinked;
            }

            if (pointIndex >= categories.Count)
            {
                categoryText = "";
            }
            else
            {
                object categoryValue = ((LabelItem2)categories[pointIndex]).Value();
                int valueType = LabelFormatter.GetValueType(categoryValue, chart.IsModifiedFlag());
                object formatValue = ((LabelItem2)formats[pointIndex]).Value();
                if (valueType != -1)
                {
                    categoryText = FormatCellValue(formatValue, numberFormat, sourceLinked);
                }
                else
                {
                    categoryText = "";
                }

                if (usePointFormat)
                {
                    // The negative test uses the value from categories, while the displayed text
                    // formats the value from formats.
                    categoryNegative = IsNegativeNumber(categoryValue, numberFormat);
                }
            }
        }

        AnimationEffect6 frame = AutoFitLayout.FindAncestorFrame(owner);
        double value = point.Offset();
        if (frame.IsRunning())
        {
            value = frame.ComputePow(value);
        }
        else
        {
            value = value * System.Math.Pow(10.0, (int)frame.MotionPath().Exponent());
        }

        string valueText = FormatCellValue(value, numberFormat, sourceLinked);
        // Like categoryNegative, this is set only when per-point formats are used.
        bool valueNegative = false;
        if (usePointFormat)
        {
            valueText = FormatCellValue(value, point.Title(), point.IsVisible());
            valueNegative = IsNegativeNumber(value, point.Title());
        }

        string percentText = FormatCellValue(point.Speed(), numberFormat, sourceLinked);
        if (usePointFormat)
        {
            percentText = FormatCellValue(value, point.Tag(), point.IsLocked());
        }

        string separator = EffectKindToText(label.SeparatorKind());
        System.Drawing.Font font = label.TextProperties().Font();
        System.Drawing.Color color = label.TextProperties().FontColor();
        int rotation = label.Rotation();
        TextAlignment horizontal = label.HorizontalAlignment();
        TextAlignment vertical = label.VerticalAlignment();
        // The key is measured here in every case, but its size is used only when the key is shown.
        System.Drawing.SizeF keySize = GraphicsHelper.MeasureLegendKey(context, chart.LegendKeyFormat());
        // The bounds are truncated to ints, so an X of 12.8 becomes 12.
        int left = (int)bounds.X;
        int top = (int)bounds.Y;
        int width = (int)bounds.Width;
        int height = (int)bounds.Height;

        // With padding 3 and bounds (50, 20, 80, 16), the frame is (47, 17, 86, 22) when the key
        // is shown and (50, 17, 80, 22) when it is not. The left and right sides are padded only
        // when there is a key; the top and bottom are always padded.
        int frameLeft;
        if (label.ShowLegendKey())
        {
            frameLeft = left - PaddingPixels;
        }
        else
        {
            frameLeft = left;
        }

        int frameTop = top - PaddingPixels;
        int frameWidth;
        if (label.ShowLegendKey())
        {
            frameWidth = width + 2 * PaddingPixels;
        }
        else
        {
            frameWidth = width;
        }

        int frameHeight = height + 2 * PaddingPixels;
        // The frame is stored on the label's text properties before anything is drawn, and
        // RefreshBounds is called straight after the assignment.
        label.TextProperties().Bounds = new System.Drawing.Rectangle(frameLeft, frameTop, frameWidth, frameHeight);
        label.TextProperties().RefreshBounds();
        // The key is drawn at the unpadded top-left of bounds, and then the text area loses the
        // key's width on the left. A 10-pixel key moves left from 50 to 60 and cuts width from 80
        // to 70.
        if (label.ShowLegendKey())
        {
            System.Drawing.RectangleF keyBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, keySize.Width, keySize.Height);
            GraphicsHelper.DrawLegendKey(context, keyBounds, series);
            left += (int)keySize.Width;
            width -= (int)keySize.Width;
        }

        string text = "";
        if (label.CustomText() != null)
        {
            text = label.CustomText();
        }
        else
        {
            if (label.ShowSeriesName())
            {
                text += seriesName;
            }

            if (label.ShowCategoryName())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += categoryText;
            }

            if (label.ShowValue())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += valueText;
            }

            if (label.ShowPercentage())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += percentText;
            }
        }

        System.Drawing.Rectangle textBounds = new System.Drawing.Rectangle(left, top, width, height);
        // Red replaces the font colour when either the category or the value tested negative.
        if (categoryNegative)
        {
            color = System.Drawing.Color.Red;
        }
        else if (valueNegative)
        {
            color = System.Drawing.Color.Red;
        }

        // The hint changes to AntiAlias only when both the chart and the label ask for it, and the
        // same test decides whether the saved hint is put back after drawing.
        System.Drawing.Text.TextRenderingHint previousHint = chart.GetRenderer().GetTextRenderingHint();
        if (chart.GetPageWidthHeight().Rendering().IsAntiAliased() && label.TextProperties().Rendering().IsAntiAliased())
        {
            chart.GetRenderer().SetTextRenderingHint(System.Drawing.Text.TextRenderingHint.AntiAlias);
        }

        DrawRotatableText(context, label, textBounds, text, rotation, font, color, horizontal, vertical);
        if (chart.GetPageWidthHeight().Rendering().IsAntiAliased() && label.TextProperties().Rendering().IsAntiAliased())
        {
            chart.GetRenderer().SetTextRenderingHint(previousHint);
        }
    }

    /// <summary>
    /// Maps a separator kind to the string placed between label parts. Default and Comma share one
    /// case, and any kind not listed returns an empty string.
    /// </summary>
    internal static string EffectKindToText(TextCase kind)
    {
        string text = "";
        switch (kind)
        {
            case TextCase.Default:
            case TextCase.Comma:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 18);
                break;
            case TextCase.Space:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 18);
                break;
            case TextCase.Semicolon:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 18);
                break;
            case TextCase.Period:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 18);
                break;
            case TextCase.NewLine:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 18);
                break;
        }

        return text;
    }

    /// <summary>
    /// Returns a string for the label's separator kind. For Default it picks one of two strings
    /// depending on whether only the category name and bubble size are shown, with series name and
    /// value both hidden. Kinds not listed return an empty string.
    /// </summary>
    internal static string GetRunText(SliceLabel2 label)
    {
        TextCase kind = label.SeparatorKind();
        string text = "";
        switch (kind)
        {
            case TextCase.Default:
                if (label.ShowCategoryName() && label.ShowBubbleSize() && !label.ShowSeriesName() && !label.ShowValue())
                {
                    text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 16);
                }
                else
                {
                    text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 16);
                }

                break;
            case TextCase.Space:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 16);
                break;
            case TextCase.Comma:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 16);
                break;
            case TextCase.Semicolon:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 16);
                break;
            case TextCase.Period:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 16);
                break;
            case TextCase.NewLine:
                text = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 16);
                break;
        }

        return text;
    }

    /// <summary>
    /// Formats value with format for label text. A null value returns empty text, and a null format
    /// returns value.ToString(). If the format has a date token, Int32 and Double values are first
    /// turned into dates and isLinked is passed on; every other case is formatted with the link
    /// flag set to false. Any exception is logged, and the text falls back to value.ToString().
    /// </summary>
    internal static string FormatCellValue(object value, string format, bool isLinked)
    {
        if (value == null)
        {
            return "";
        }

        if (format == null)
        {
            return value.ToString();
        }

        string result = "";
        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        try
        {
            if (ContainsDateToken(format))
            {
                if (typeCode == System.TypeCode.Int32)
                {
                    // An Int32 serial of 61 becomes 1 March 1900 through FromSerialDate before it
                    // is formatted.
                    double serial = (int)value;
                    System.DateTime date = FromSerialDate(serial);
                    return NumberDateFormatter.FormatValue(date, format, isLinked);
                }

                if (typeCode == System.TypeCode.Double)
                {
                    double serial = (double)value;
                    System.DateTime date = FromSerialDate(serial);
                    return NumberDateFormatter.FormatValue(date, format, isLinked);
                }
            }

            // Reached for formats without a date token, and for date formats whose value is
            // neither Int32 nor Double.
            result = NumberDateFormatter.FormatValue(value, format, false);
        }
        catch (System.Exception ex)
        {
            GraphicsUtils.LogException(ex);
            result = value.ToString();
        }

        return result;
    }

    /// <summary>
    /// Returns Red for a negative Int32 or Double value when the lower-cased format contains a
    /// certain token after its first character. Null or empty formats, other value types and values
    /// that are not negative return defaultColor.
    /// </summary>
    internal static System.Drawing.Color ParseColorOrDefault(object value, string format, System.Drawing.Color defaultColor)
    {
        if (format == null)
        {
            return defaultColor;
        }

        if (format == "")
        {
            return defaultColor;
        }

        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        if (typeCode != System.TypeCode.Double && typeCode != System.TypeCode.Int32)
        {
            return defaultColor;
        }

        // IndexOf returning 0 counts as no match, just like -1, so a token at the very start of
        // the format is ignored.
        if (format.ToLower().IndexOf(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("tCgnd&xBmn^-11", 2)) <= 0)
        {
            return defaultColor;
        }

        if (System.Convert.ToDouble(value) < 0.0)
        {
            return System.Drawing.Color.Red;
        }

        return defaultColor;
    }

    /// <summary>
    /// Follows the same steps as ParseColorOrDefault with its own token, but returns true instead
    /// of Red. RenderTextBlockInRectangleF uses the result to turn negative category or value text
    /// red.
    /// </summary>
    internal static bool IsNegativeNumber(object value, string format)
    {
        if (format == null)
        {
            return false;
        }

        if (format == "")
        {
            return false;
        }

        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        if (typeCode != System.TypeCode.Double && typeCode != System.TypeCode.Int32)
        {
            return false;
        }

        // A match at index 0 is treated the same as no match.
        if (format.ToLower().IndexOf(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("mCgnd&xBmn^-15", 15)) <= 0)
        {
            return false;
        }

        if (System.Convert.ToDouble(value) < 0.0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the format, or its upper-cased copy, contains any of the listed tokens;
    /// the first match ends the search.
    /// </summary>
    private static bool ContainsDateToken(string format)
    {
        string[] tokens = new string[]
        {
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("wCgnd&xBmn^-1", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("uCgnd&xBmn^-3", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("qCgnd&xBmn^-2", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("qCgnd&xBmn^-7", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("uCgnd&xBmn^-8", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("sCgnd&xBmn^-7", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("sCgnd&xBmn^-18", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("sCgnd&xBmn^-7", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("oCgnd&xBmn^-8", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("oCgnd&xBmn^-3", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("uCgnd&xBmn^-30", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("uCgnd&xBmn^-31", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("yCgnd&xBmn^-24", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("uCgnd&xBmn^-30", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("uCgnd&xBmn^-27", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("}Cgnd&xBmn^-26", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("{Cgnd&xBmn^-27", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("Cgnd&xBmn^-6", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("sCgnd&xBmn^-10", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("qCgnd&xBmn^-10", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("tCgnd&xBmn^-2", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("vCgnd&xBmn^-2", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("~Cgnd&xBmn^-5", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("tCgnd&xBmn^-1", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("{Cgnd&xBmn^-27", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("vCgnd&xBmn^-10", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("oCgnd&xBmn^-4", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("tCgnd&xBmn^-2", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("}Cgnd&xBmn^-3", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("{Cgnd&xBmn^-5", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("oCgnd&xBmn^-3", 4),
            Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("qCgnd&xBmn^-18", 4)
        };

        for (int index = 0; index < tokens.Length; index++)
        {
            if (format.IndexOf(tokens[index]) != -1)
            {
                return true;
            }

            // The second search runs on the upper-cased format, so a token also matches when the
            // format writes its letters in a case that upper-casing turns into the token.
            if (format.ToUpper().IndexOf(tokens[index]) != -1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Turns a spreadsheet-style serial day number into a DateTime counted from 30 December 1899
    /// plus one second. Negative serials return that base date, and serials above 2958465.99 return
    /// 31 December 9999 23:59:59.
    /// </summary>
    private static System.DateTime FromSerialDate(double serial)
    {
        System.DateTime baseDate = new System.DateTime(1899, 12, 30, 0, 0, 1);
        if (serial < 0.0)
        {
            return baseDate;
        }

        if (serial > 2958465.99)
        {
            return new System.DateTime(9999, 12, 31, 23, 59, 59);
        }

        // Serials below 60 move one day later, so 1 gives 1 January 1900, 59 gives 28 February
        // 1900 and 61 gives 1 March 1900. This follows the spreadsheet numbering that counts a 29
        // February 1900 as serial 60; 60 itself is not shifted and also lands on 28 February.
        if (serial < 60.0)
        {
            serial += 1.0;
        }

        // The fractional part becomes the time of day, so 1.5 shifts to 2.5 days and gives 1
        // January 1900 12:00:01.
        System.DateTime dateTime = baseDate + System.TimeSpan.FromDays(serial);
        return dateTime;
    }

    /// <summary>
    /// True only for Scatter and ScatterMarkers; for these the label's category text comes from the
    /// point's own X value.
    /// </summary>
    internal static bool IsLineBreakCode(SymbolSet symbol)
    {
        if (symbol == SymbolSet.ScatterMarkers)
        {
            return true;
        }

        if (symbol == SymbolSet.Scatter)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks a default label placement for each chart type. Line, scatter and bubble types get
    /// Right; the listed 3D, percent-stacked and pie types and all area types get Center; every
    /// other type gets OutsideEnd.
    /// </summary>
    internal static LabelPlacement MapCharToCategory(SymbolSet symbol)
    {
        switch (symbol)
        {
            case SymbolSet.Scatter:
            case SymbolSet.ScatterSmooth:
            case SymbolSet.Line:
            case SymbolSet.LineStacked:
            case SymbolSet.LinePercentStacked:
            case SymbolSet.LineMarkers:
            case SymbolSet.LineMarkersStacked:
            case SymbolSet.LineMarkersPercentStacked:
            case SymbolSet.Line3D:
            case SymbolSet.ScatterMarkers:
            case SymbolSet.ScatterLines:
            case SymbolSet.ScatterSmoothNoMarkers:
            case SymbolSet.ScatterLinesNoMarkers:
            case SymbolSet.Bubble:
                return LabelPlacement.Right;
            case SymbolSet.Column3D:
            case SymbolSet.BarPercentStacked:
            case SymbolSet.Bar3DPercentStacked:
            case SymbolSet.CylinderPercentStacked:
            case SymbolSet.Cylinder3D:
            case SymbolSet.ConePercentStacked:
            case SymbolSet.BarCylinderPercentStacked:
            case SymbolSet.PyramidPercentStacked:
            case SymbolSet.Cone3D:
            case SymbolSet.BarConePercentStacked:
            case SymbolSet.BarPyramidPercentStacked:
            case SymbolSet.Pie:
            case SymbolSet.Pie3D:
            case SymbolSet.PieExploded:
                return LabelPlacement.Center;
            case SymbolSet.Area:
            case SymbolSet.AreaStacked:
            case SymbolSet.AreaPercentStacked:
            case SymbolSet.Area3D:
            case SymbolSet.Area3DStacked:
            case SymbolSet.Area3DPercentStacked:
                return LabelPlacement.Center;
            default:
                return LabelPlacement.OutsideEnd;
        }
    }

    /// <summary>
    /// Draws text in bounds, rotated by angle degrees about the centre of bounds. Anti-aliasing is
    /// used when both the chart and the label ask for it, and the previous hint is put back
    /// afterwards.
    /// </summary>
    public static void DrawRotatableText(RenderContext context, SliceLabel2 label, System.Drawing.Rectangle bounds, string text, int angle, System.Drawing.Font font, System.Drawing.Color color, TextAlignment horizontal, TextAlignment vertical)
    {
        bool hintChanged = false;
        System.Drawing.Text.TextRenderingHint previousHint = context.GetTextRenderingHint();
        if (label.TextProperties().Chart().GetPageWidthHeight().Rendering().IsAntiAliased() && label.TextProperties().Rendering().IsAntiAliased())
        {
            hintChanged = true;
            context.SetTextRenderingHint(System.Drawing.Text.TextRenderingHint.AntiAlias);
        }

        System.Drawing.StringFormat format = new System.Drawing.StringFormat();
        format.Alignment = TextMeasurer3.ToStringAlignment(horizontal);
        format.LineAlignment = TextMeasurer3.ToStringAlignment(vertical);
        int absoluteAngle = System.Math.Abs(angle);
        // With no rotation, the text wraps and aligns directly inside bounds.
        if (absoluteAngle == 0)
        {
            context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
        }
        else if (absoluteAngle == 90)
        {
            // For ±90 the origin moves to the centre of bounds and the box is rebuilt around it
            // with width and height swapped. Bounds (10, 20, 100, 40) move the origin to (60, 40)
            // and draw into (-20, -50, 40, 100). Rotating by -angle turns the text
            // counter-clockwise on screen when the angle is positive.
            context.PushTranslation(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.RotateTransform(-angle);
            bounds = new System.Drawing.Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
            context.PopTransform();
        }
        else
        {
            // Other angles measure the text without wrapping, using the bounds diagonal as the
            // width limit (30 by 40 bounds give 50). A box of the measured size is then centred on
            // the rotated origin, so the text can reach past bounds.
            double diagonal = System.Math.Sqrt(System.Math.Pow(bounds.Width, 2.0) + System.Math.Pow(bounds.Height, 2.0));
            format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
            System.Drawing.SizeF textSize = context.MeasureString(text, font, (int)diagonal, format);
            context.PushTranslation(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            context.RotateTransform(-angle);
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(-textSize.Width / 2.0f, -textSize.Height / 2.0f, textSize.Width, textSize.Height);
            context.DrawString(text, font, new System.Drawing.SolidBrush(color), textBounds, format);
            context.PopTransform();
        }

        if (hintChanged)
        {
            context.SetTextRenderingHint(previousHint);
        }
    }

    /// <summary>
    /// Sets PaddingPixels to 3 before the type is first used.
    /// </summary>
    static TextBlockRenderer()
    {
        PaddingPixels = 3;
    }
}
