internal partial struct ColumnLayout
{
    /// <summary>
    /// Builds the same label text that DrawLabel draws and returns the size its box needs, so the
    /// layout can reserve space before drawing. The text is measured before the empty check, and an
    /// empty label returns 0 by 0. Only the text size decides the height; the legend key adds only
    /// width. With a 40 by 12 text, an 8-wide key and padding P, the result is 48+2P by 12+2P.
    /// Without the key it is 40 by 12+2P.
    /// </summary>
    internal static System.Drawing.SizeF MeasureLabel(
        RenderContext context,
        EntryCollection2 entries,
        int seriesIndex,
        int pointIndex,
        double percentage,
        float maxWidth,
        float maxHeight,
        double value)
    {
        int num = 16;
        ChartSeries2 series = entries.GetSegment(seriesIndex);
        PrintLayout layout = series.GetLayout();
        AnimationSequence2 point = series.GetPoints().GetPoint(pointIndex);
        // A point with no entry of its own falls back to the series' default point, so its label
        // settings still apply.
        if (point == null)
        {
            point = series.GetDefaultPoint();
        }

        AnimationEffect6 categories;
        System.Collections.ArrayList items;
        // A series on the primary axis group takes its categories and number-format items from the
        // primary lists. Any other group uses the secondary ones.
        if (series.GetAxisGroup() == ArrowType2.Primary)
        {
            categories = layout.GetPageOneView();
            items = layout.GetPageList().PrimaryItems();
        }
        else
        {
            categories = layout.GetPageTwoView();
            items = layout.GetPageList().SecondaryItems();
        }

        SliceLabel2 label = point.Trigger();
        string seriesName = series.GetName();

        // The items list and the category path points are checked separately, so a category can be
        // formatted even when it has no format item. In that case it gets an empty, unlinked
        // format.
        bool hasItem = pointIndex >= 0 && pointIndex < items.Count;
        string categoryFormat = hasItem ? ((LabelItem2)items[pointIndex]).NumberFormat() : "";
        bool categoryLinked = hasItem && ((LabelItem2)items[pointIndex]).IsFormatLinked();
        string categoryText;
        if (pointIndex >= 0 && pointIndex < categories.pathPoints.Count)
        {
            categoryText = TextBlockRenderer.FormatCellValue(categories.pathPoints[pointIndex], categoryFormat, categoryLinked);
        }
        else
        {
            // An index outside the categories gets a fixed string from AnimationEffectCollection.b
            // in place of a category name.
            categoryText = Spire.Presentation.Collections.AnimationEffectCollection.b("", num);
        }

        // Showing a percentage forces the value into the source-format path and clears the label's
        // own number format.
        bool useSourceFormat = label.IsSourceLinked() || label.ShowPercentage();
        string numberFormat = label.ShowPercentage() ? "" : label.NumberFormat();
        string valueText;
        // A point index of -1 formats the value passed by the caller rather than a stored point
        // offset.
        if (pointIndex == -1)
        {
            valueText = TextBlockRenderer.FormatCellValue((object)value, numberFormat, label.HasNumberFormat());
        }
        else if (useSourceFormat)
        {
            // In the source-format path, the point's Title() is passed as the format and
            // IsVisible() as the flag.
            valueText = TextBlockRenderer.FormatCellValue((object)point.Offset(), point.Title(), point.IsVisible());
        }
        else
        {
            valueText = TextBlockRenderer.FormatCellValue((object)point.Offset(), numberFormat, label.HasNumberFormat());
        }

        string percentText;
        // A source-linked label formats the percentage with the fixed string from
        // AnimationEffectCollection.b. Otherwise it uses the label's own format, falling back to
        // that fixed string when the format is empty.
        if (label.IsSourceLinked())
        {
            percentText = TextBlockRenderer.FormatCellValue((object)percentage, Spire.Presentation.Collections.AnimationEffectCollection.b("", num), false);
        }
        else
        {
            string percentFormat = label.NumberFormat() == ""
                ? Spire.Presentation.Collections.AnimationEffectCollection.b("", num)
                : label.NumberFormat();
            percentText = TextBlockRenderer.FormatCellValue((object)percentage, percentFormat, label.HasNumberFormat());
        }

        // The separator goes only between parts that are already present.
        string separator = TextBlockRenderer.GetRunText(label);
        System.Drawing.Font font = label.TextFrame().Font();
        int rotation = label.Rotation();
        TextAlignment horizontal = label.HorizontalAlignment();
        TextAlignment vertical = label.VerticalAlignment();
        System.Drawing.SizeF keySize = GraphicsHelper.MeasureLegendKey(context, layout.GetLegendKeyStyle(), series);

        string text = "";
        // Custom text replaces the generated parts entirely. Otherwise the parts are joined in a
        // fixed order: series name, category, value, then percentage. For example, series "S" and
        // value "5" with separator ", " give "S, 5". An empty series name adds no leading
        // separator, because text is still "" when the category is added.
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

        System.Drawing.SizeF maxSize = new System.Drawing.SizeF(maxWidth, maxHeight);
        System.Drawing.Size textSize = TextMeasurer3.MeasureText(context, text, rotation, font, maxSize, horizontal, vertical);
        if (text == "")
        {
            return new System.Drawing.SizeF(0f, 0f);
        }

        System.Drawing.SizeF size;
        if (label.ShowLegendKey())
        {
            size = new System.Drawing.SizeF(textSize.Width + keySize.Width, (float)textSize.Height);
        }
        else
        {
            size = new System.Drawing.SizeF((float)textSize.Width, (float)textSize.Height);
        }
        // Horizontal padding applies only when a legend key is shown, but vertical padding is
        // always added. DrawLabel removes the same amounts, so both methods must change together.
        if (label.ShowLegendKey())
        {
            size.Width += 2 * TextBlockRenderer.PaddingPixels;
        }
        size.Height += 2 * TextBlockRenderer.PaddingPixels;
        return size;
    }

    /// <summary>
    /// Draws one data label inside bounds, building its text the same way as MeasureLabel. As a
    /// side effect, it stores the bounds on the label's text frame and refreshes that frame's
    /// layout.
    /// </summary>
    internal static void DrawLabel(
        RenderContext context,
        PrintLayout layout,
        int seriesIndex,
        int pointIndex,
        double percentage,
        System.Drawing.RectangleF bounds,
        double value)
    {
        int num = 16;
        // Bounds are clamped first, so every later position and size comes from the adjusted
        // rectangle.
        layout.ClampBounds(ref bounds);
        // The series is looked up through the layout's page list rather than through a separate
        // entry collection.
        ChartSeries2 series = layout.GetPageList().GetSegment(seriesIndex);
        AnimationSequence2 point = series.GetPoints().GetPoint(pointIndex);
        if (point == null)
        {
            point = series.GetDefaultPoint();
        }

        AnimationEffect6 categories;
        System.Collections.ArrayList items;
        if (series.GetAxisGroup() == ArrowType2.Primary)
        {
            categories = layout.GetPageOneView();
            items = layout.GetPageList().PrimaryItems();
        }
        else
        {
            categories = layout.GetPageTwoView();
            items = layout.GetPageList().SecondaryItems();
        }

        SliceLabel2 label = point.Trigger();
        string seriesName = series.GetName();

        bool hasItem = pointIndex >= 0 && pointIndex < items.Count;
        string categoryFormat = hasItem ? ((LabelItem2)items[pointIndex]).NumberFormat() : "";
        bool categoryLinked = hasItem && ((LabelItem2)items[pointIndex]).IsFormatLinked();
        string categoryText;
        bool categoryRed = false;
        if (pointIndex >= 0 && pointIndex < categories.pathPoints.Count)
        {
            categoryText = TextBlockRenderer.FormatCellValue(categories.pathPoints[pointIndex], categoryFormat, categoryLinked);
            // The category is checked for a negative number under its format so that the text can
            // later be drawn in red.
            categoryRed = TextBlockRenderer.IsNegativeNumber(categories.pathPoints[pointIndex], categoryFormat);
        }
        else
        {
            categoryText = Spire.Presentation.Collections.AnimationEffectCollection.b("", num);
        }

        bool useSourceFormat = label.IsSourceLinked() || label.ShowPercentage();
        string numberFormat = label.ShowPercentage() ? "" : label.NumberFormat();
        bool valueRed = false;
        string valueText;
        if (pointIndex == -1)
        {
            valueText = TextBlockRenderer.FormatCellValue((object)value, numberFormat, label.HasNumberFormat());
        }
        else if (useSourceFormat)
        {
            valueText = TextBlockRenderer.FormatCellValue((object)point.Offset(), point.Title(), point.IsVisible());
            // The value is checked for a negative number only in the source-format path. In the
            // other paths valueRed stays false.
            valueRed = TextBlockRenderer.IsNegativeNumber((object)point.Offset(), point.Title());
        }
        else
        {
            valueText = TextBlockRenderer.FormatCellValue((object)point.Offset(), numberFormat, label.HasNumberFormat());
        }

        string percentText;
        if (label.IsSourceLinked())
        {
            percentText = TextBlockRenderer.FormatCellValue((object)percentage, Spire.Presentation.Collections.AnimationEffectCollection.b("", num), false);
        }
        else
        {
            string percentFormat = label.NumberFormat() == ""
                ? Spire.Presentation.Collections.AnimationEffectCollection.b("", num)
                : label.NumberFormat();
            percentText = TextBlockRenderer.FormatCellValue((object)percentage, percentFormat, label.HasNumberFormat());
        }

        string separator = TextBlockRenderer.GetRunText(label);
        System.Drawing.Font font = label.TextFrame().Font();
        System.Drawing.Color color = label.TextFrame().TextColor();
        int rotation = label.Rotation();
        TextAlignment horizontal = label.HorizontalAlignment();
        TextAlignment vertical = label.VerticalAlignment();
        System.Drawing.SizeF keySize = GraphicsHelper.MeasureLegendKey(context, layout.GetLegendKeyStyle(), series);
        // The float bounds are cut to integers, and the text frame's bounds and clip bounds are
        // overwritten before UpdateLayout runs.
        label.TextFrame().Bounds = new System.Drawing.Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        label.TextFrame().ClipBounds = label.TextFrame().Bounds;
        label.TextFrame().UpdateLayout();

        // This mirrors MeasureLabel's padding. The left inset and width reduction apply only with
        // a legend key, while top and height are always inset by the padding.
        int left = label.ShowLegendKey()
            ? (int)(bounds.X + TextBlockRenderer.PaddingPixels)
            : (int)bounds.X;
        int top = (int)bounds.Y + TextBlockRenderer.PaddingPixels;
        int width = label.ShowLegendKey()
            ? (int)(bounds.Width - 2 * TextBlockRenderer.PaddingPixels)
            : (int)bounds.Width;
        int height = (int)bounds.Height - 2 * TextBlockRenderer.PaddingPixels;

        if (label.ShowLegendKey())
        {
            // The key sits at the unpadded left edge and one padding below the top. The text area
            // then starts after the key's width. For example, with X = 10, padding P and key width
            // 8, the text starts at 10+P+8.
            System.Drawing.RectangleF keyBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y + TextBlockRenderer.PaddingPixels, keySize.Width, keySize.Height);
            GraphicsHelper.DrawLegendKey(context, keyBounds, series, pointIndex);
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

        // An empty label draws nothing, although the legend key may already have been drawn.
        if (text != "")
        {
            System.Drawing.Rectangle textBounds = new System.Drawing.Rectangle(left, top, width, height);
            // A negative category or value overrides the text frame's colour with red for the
            // whole label.
            if (categoryRed || valueRed)
            {
                color = System.Drawing.Color.Red;
            }
            DrawRotatedText(context, label, textBounds, text, rotation, font, color, horizontal, vertical);
        }
    }
}
