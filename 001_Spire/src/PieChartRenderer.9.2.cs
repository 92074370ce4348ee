/*
 * Builds, measures and draws the text labels of pie chart slices, and computes the bounding box of
 * a single slice. MeasureTextBlock and DrawTextBlock assemble the label text in the same steps.
 * Each resolves the series and point, picks the primary or secondary category range and entry list
 * by series mode, and formats the category, value and percentage with either the label's formats
 * or the source-linked ones. Each then joins the enabled parts with the label's separator.
 * MeasureTextBlock returns the text size plus legend-key width and padding, and DrawTextBlock lays
 * out the same boxes inside the given bounds. The static constructor sets the struct's two static
 * layout fields.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Angles are in degrees, as GraphicsPath.AddPie expects, and are narrowed to float; the result
    /// comes from GeometryConverter.GetPathBounds on the widened path.
    /// </summary>
    internal static RectangleF GetPieBounds(RectangleF bounds, double startAngle, double sweepAngle)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
        // Widening with a 1-unit pen makes the box include the outline stroke, half a unit on each
        // side, not just the geometric slice.
        path.Widen(new Pen(Color.Black, 1f));
        return GeometryConverter.GetPathBounds(path);
    }

    /// <summary>
    /// A pointIndex of -1 means no category and the passed value is used instead of a point's
    /// value; maxWidth and maxHeight bound the text layout area.
    /// </summary>
    internal static SizeF MeasureTextBlock(RenderContext context, NodeList nodes, int seriesIndex, int pointIndex, double percentage, float maxWidth, float maxHeight, double value)
    {
        ChartSeries2 series = nodes.GetSeries(seriesIndex);
        ChartModel2 data = series.Presentation();
        DataPoint point = series.Values2().GetPoint(pointIndex);
        // GetPoint can return null, so the DataPoint from series.Sequence() is used instead and
        // later label reads always have a point.
        if (point == null)
        {
            point = series.Sequence();
        }

        AxisRange range;
        ArrayList entries;
        // The range supplies category values and the entry list supplies per-category format
        // codes, both indexed by pointIndex.
        if (series.Mode() == ArrowType2.Primary)
        {
            range = data.GetPrimaryRange();
            entries = data.GetNodeList().GetNodes();
        }
        else
        {
            range = data.GetSecondaryRange();
            entries = data.GetNodeList().GetLinks();
        }

        SliceLabel label = point.Label();
        bool formatFlag = label.FormatFlag();
        bool linked = label.LinkedToSource();
        // While percentages are shown, the label's number format is kept for the percentage, so
        // category and value are formatted with an empty format.
        string valueFormat = label.ShowPercentage() ? "" : label.NumberFormat();
        string percentFormat = label.NumberFormat() == ""
            ? Spire.Presentation.Collections.AnimationEffectCollection.b("", 12)
            : label.NumberFormat();
        string seriesName = series.Title();

        // This indexes Categories with no bounds check, unlike the linked branch below.
        string categoryText = pointIndex == -1
            ? Spire.Presentation.Collections.AnimationEffectCollection.b("", 12)
            : TextLayoutHelper.FormatValue(range.Categories[pointIndex], valueFormat, formatFlag);
        // When linked to source, the category is reformatted with its entry's own format code and
        // flag. An index outside the entry list leaves an empty format and a false flag, and an
        // index outside the categories gives the same text as pointIndex -1.
        if (linked)
        {
            string entryFormat = "";
            if (pointIndex >= 0 && pointIndex < entries.Count)
            {
                entryFormat = ((LabelEntry)entries[pointIndex]).FormatCode();
            }
            bool entryFlag = false;
            if (pointIndex >= 0 && pointIndex < entries.Count)
            {
                entryFlag = ((LabelEntry)entries[pointIndex]).FormatFlag();
            }
            if (pointIndex >= 0 && pointIndex < range.Categories.Count)
            {
                categoryText = TextLayoutHelper.FormatValue(range.Categories[pointIndex], entryFormat, entryFlag);
            }
            else
            {
                categoryText = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);
            }
        }

        string valueText = pointIndex == -1
            ? TextLayoutHelper.FormatValue(value, valueFormat, formatFlag)
            : TextLayoutHelper.FormatValue(point.Value(), valueFormat, formatFlag);
        // When linked, a real point uses its own number format and flag, while pointIndex -1 keeps
        // the label format for the passed value.
        if (linked)
        {
            valueText = pointIndex == -1
                ? TextLayoutHelper.FormatValue(value, valueFormat, formatFlag)
                : TextLayoutHelper.FormatValue(point.Value(), point.NumberFormat(), point.FormatFlag());
        }

        // The percentage always uses the label's flag, even when linked to source.
        string percentText = TextLayoutHelper.FormatValue(percentage, percentFormat, formatFlag);
        string separator = TextLayoutHelper.GetRunText(label);
        Font font = label.TextFrame().Font();
        int rotation = label.Rotation();
        TextAlignment horizontal = label.HorizontalAlignment();
        TextAlignment vertical = label.VerticalAlignment();
        // The bullet size is measured whether or not a legend key is shown; it is only added below
        // when ShowLegendKey is true.
        SizeF bulletSize = ParagraphLayout.MeasureBulletSize(context, data.GetLayout(), series);

        // Custom text replaces every generated part. Otherwise the parts are appended as series
        // name, category, value, percentage, with the separator only after non-empty text. For
        // example, "Sales", "Q1" and "25%" with ", " give "Sales, Q1, 25%", and an empty series
        // name adds no leading separator.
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

        SizeF layoutSize = new SizeF(maxWidth, maxHeight);
        Size textSize = TextMeasurer.MeasureRotatedText(context, text, rotation, font, layoutSize, horizontal, vertical);
        // Empty text reserves no space at all, even when a legend key is enabled.
        if (text == "")
        {
            return new SizeF(0f, 0f);
        }

        SizeF result;
        // The legend key widens the block by the bullet width but does not change its height.
        if (label.ShowLegendKey())
        {
            result = new SizeF(textSize.Width + bulletSize.Width, textSize.Height);
        }
        else
        {
            result = new SizeF(textSize.Width, textSize.Height);
        }
        // Horizontal padding is added only with a legend key, while vertical padding is always
        // added. If Padding were 2, text 40x10 and bullet width 8 give 52x14 with the key and
        // 40x14 without it.
        if (label.ShowLegendKey())
        {
            result.Width += 2 * TextLayoutHelper.Padding;
        }
        result.Height += 2 * TextLayoutHelper.Padding;
        return result;
    }

    /// <summary>
    /// The series and entry lists come from data.GetNodeList(), and the category, value and text
    /// steps repeat MeasureTextBlock's so the drawn text matches the measured size.
    /// </summary>
    internal static void DrawTextBlock(RenderContext context, ChartModel2 data, int seriesIndex, int pointIndex, double percentage, RectangleF bounds, double value)
    {
        ChartSeries2 series = data.GetNodeList().GetSeries(seriesIndex);
        DataPoint point = series.Values2().GetPoint(pointIndex);
        if (point == null)
        {
            point = series.Sequence();
        }

        AxisRange range;
        ArrayList entries;
        if (series.Mode() == ArrowType2.Primary)
        {
            range = data.GetPrimaryRange();
            entries = data.GetNodeList().GetNodes();
        }
        else
        {
            range = data.GetSecondaryRange();
            entries = data.GetNodeList().GetLinks();
        }

        SliceLabel label = point.Label();
        bool formatFlag = label.FormatFlag();
        bool linked = label.LinkedToSource();
        string valueFormat = label.ShowPercentage() ? "" : label.NumberFormat();
        string percentFormat = label.NumberFormat() == ""
            ? Spire.Presentation.Collections.AnimationEffectCollection.b("", 12)
            : label.NumberFormat();
        string seriesName = series.Title();

        string categoryText = pointIndex == -1
            ? Spire.Presentation.Collections.AnimationEffectCollection.b("", 12)
            : TextLayoutHelper.FormatValue(range.Categories[pointIndex], valueFormat, formatFlag);
        // Both highlight flags can only become true on the linked-to-source paths.
        bool highlightCategory = false;
        if (linked)
        {
            string entryFormat = "";
            if (pointIndex >= 0 && pointIndex < entries.Count)
            {
                entryFormat = ((LabelEntry)entries[pointIndex]).FormatCode();
            }
            bool entryFlag = false;
            if (pointIndex >= 0 && pointIndex < entries.Count)
            {
                entryFlag = ((LabelEntry)entries[pointIndex]).FormatFlag();
            }
            if (pointIndex >= 0 && pointIndex < range.Categories.Count)
            {
                categoryText = TextLayoutHelper.FormatValue(range.Categories[pointIndex], entryFormat, entryFlag);
            }
            else
            {
                categoryText = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);
            }
            if (pointIndex >= 0 && pointIndex < range.Categories.Count)
            {
                highlightCategory = TextLayoutHelper.IsNumericText(range.Categories[pointIndex], entryFormat);
            }
        }

        string valueText = pointIndex == -1
            ? TextLayoutHelper.FormatValue(value, valueFormat, formatFlag)
            : TextLayoutHelper.FormatValue(point.Value(), valueFormat, formatFlag);
        bool highlightValue = false;
        if (linked)
        {
            valueText = pointIndex == -1
                ? TextLayoutHelper.FormatValue(value, valueFormat, formatFlag)
                : TextLayoutHelper.FormatValue(point.Value(), point.NumberFormat(), point.FormatFlag());
            if (pointIndex != -1)
            {
                highlightValue = TextLayoutHelper.IsNumericText(point.Value(), point.NumberFormat());
            }
        }

        string percentText = TextLayoutHelper.FormatValue(percentage, percentFormat, formatFlag);
        string separator = TextLayoutHelper.GetRunText(label);
        Font font = label.TextFrame().Font();
        Color color = label.TextFrame().FontColor();
        int rotation = label.Rotation();
        TextAlignment horizontal = label.HorizontalAlignment();
        TextAlignment vertical = label.VerticalAlignment();
        SizeF bulletSize = ParagraphLayout.MeasureBulletSize(context, data.GetLayout(), series);
        // The frame takes the bounds truncated to integers and is clipped to them. It is drawn
        // first so the key and text paint over it.
        label.TextFrame().Bounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        label.TextFrame().ClipBounds = label.TextFrame().Bounds;
        GraphicsStateHelper.DrawFrame(context, label.TextFrame());

        // This mirrors the padding in MeasureTextBlock. For bounds X=10, width 60, Padding 2 and
        // bullet width 8 with a key, left goes from 12 to 20 and width from 56 to 48.
        int left = label.ShowLegendKey() ? (int)(bounds.X + TextLayoutHelper.Padding) : (int)bounds.X;
        int top = (int)bounds.Y + TextLayoutHelper.Padding;
        int width = label.ShowLegendKey() ? (int)(bounds.Width - 2 * TextLayoutHelper.Padding) : (int)bounds.Width;
        int height = (int)bounds.Height - 2 * TextLayoutHelper.Padding;
        if (label.ShowLegendKey())
        {
            // The key sits at the bounds' left edge without horizontal padding, below the top
            // padding, and the text box then starts after it.
            RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y + TextLayoutHelper.Padding, bulletSize.Width, bulletSize.Height);
            ParagraphLayout.DrawListItem(context, keyBounds, series, pointIndex);
            left += (int)bulletSize.Width;
            width -= (int)bulletSize.Width;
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

        // With empty text only the frame and any legend key are drawn.
        if (text != "")
        {
            Rectangle textBounds = new Rectangle(left, top, width, height);
            if (highlightCategory || highlightValue)
            {
                color = Color.Red;
            }
            TextLayoutHelper.RenderRotatedText(context, label, textBounds, text, rotation, font, color, horizontal, vertical);
        }
    }

    /// <summary>
    /// The static constructor assigns url and LayoutGap before any static member of the struct is
    /// first used.
    /// </summary>
    static PieChartRenderer()
    {
        url = 0.05f;
        LayoutGap = 0.6f;
    }
}
