/*
 * Builds, measures and draws the text of one chart data label, from the point's category, scaled
 * value and size, joined by a separator in the order the label state enables them.
 * CalculateTextBlockSize and DrawTextBlock repeat the same source selection, formatting and
 * joining steps, so a change to one must be matched in the other or measured and drawn labels will
 * differ. DrawTextBlock also clamps the bounds into the chart, stores a padded frame on the label
 * model, fills and outlines it, and can switch the text to red for negatives. FormatValue turns
 * numeric serials into dates for date-like format codes, and DrawTextStringsWithFormat handles the
 * straight, quarter-turn and free rotation cases.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

using Spire.Presentation.Collections;

#region Tool Methods
/// <summary>
/// Every member is static, so the struct carries no instance state and is only a container for
/// these helpers.
/// </summary>
internal struct DataLabelRenderer
{
    /// <summary>
    /// Extra space around the drawn label frame. The frame always grows by this amount on top and
    /// bottom, and on left and right only when the legend key is shown. For example, bounds 40x20
    /// with the key give a 46x26 frame starting 3 left and 3 up, and without it a 40x26 frame. It
    /// is a mutable static, so changing it affects every label.
    /// </summary>
    internal static int LabelPadding = 3;

    #region CalculateTextBlockSize method

    /// <summary>
    /// Help compute the dimensions of a text-block.
    /// </summary>
    /// <param name="graphicsContext">Context used to compute text-block</param>
    /// <param name="range">Range that holds the category values</param>
    /// <param name="scaler">Owner of the series</param>
    /// <param name="seriesIndex">Index of the series</param>
    /// <param name="pointIndex">Index of the data point in the series</param>
    /// <param name="maxWidth">Largest width of the text-block</param>
    /// <returns>Size of the text-block</returns>
    internal static SizeF CalculateTextBlockSize(RenderContext5 graphicsContext, AxisRange range, AxisScaler scaler, int seriesIndex, int pointIndex, int maxWidth)
    {
        DataSeries series = scaler.ᜁ(seriesIndex);
        ChartData chart = series.ᜫ();
        DataPoint2 point = series.ᜐ().ᜁ(pointIndex);
        ShapeState state = point.vrz();

        // A label whose state fails IsPathValid measures as zero, so callers reserve no space for
        // it.
        if (!state.IsPathValid())
            return new SizeF(0f, 0f);

        bool fromCells = false;
        ArrayList categories;
        ArrayList values;
        // A nonzero range kind reads the cell lists guarded by zqg, and the value list differs
        // from the category list only when chart.ᜣ().ᜡ() is false and the data comes from cells.
        // Otherwise the zqf flag and a single list are used.
        if ((int)range.ᜑ() != 0)
        {
            fromCells = chart.dto().zqg;
            categories = chart.dto().ᜊ();
            values = categories;
            if (!chart.ᜣ().ᜡ() && fromCells)
                values = chart.dto().ᜂ();
        }
        else
        {
            fromCells = chart.dto().zqf;
            categories = chart.dto().ᜅ();
            values = categories;
        }

        // These label-wide defaults format every part unless useSourceFormat is set, in which case
        // each part below switches to the point's or the cell item's own format code and linked
        // flag.
        string formatCode = state.Text();
        bool sourceLinked = state.IsVisible();
        bool useSourceFormat = state.IsEnabled();
        string seriesName = series.__n19d038114b8b41930381dd60();
        string categoryText = "";

        // The category text comes from one of three sources in priority order: the point itself
        // when IsPixelUnit accepts the series kind, the cell items when fromCells is set, or else
        // range.lah. An index past the end of the chosen list gives an empty category.
        if (IsPixelUnit(series.ᜮ()))
        {
            object category = point.ᜇ();
            categoryText = FormatValue(category, formatCode, sourceLinked);
            if (useSourceFormat)
                categoryText = FormatValue(category, point.__ndaa8f60f065c43639695d66b(), point.ᜉ());
        }
        else if (fromCells)
        {
            // Both reads are guarded by categories.Count. With useSourceFormat, the item's format
            // replaces the label format here, and that replacement then also drives the value and
            // size texts below.
            string itemFormat = pointIndex < categories.Count ? ((BulletItem)values[pointIndex]).ᜆ() : "";
            bool itemLinked = pointIndex < categories.Count ? ((BulletItem)values[pointIndex]).ᜅ() : false;
            if (useSourceFormat)
            {
                formatCode = itemFormat;
                sourceLinked = itemLinked;
            }

            if (pointIndex >= categories.Count)
            {
                categoryText = "";
            }
            else
            {
                object key = ((BulletItem)categories[pointIndex]).ᜁ();
                // When ListFilter.ᜀ returns -1 for this key and chart.ᜰ(), the category stays
                // empty. Otherwise the matching item in the value list is formatted, not the key.
                int found = ListFilter.ᜀ(key, chart.ᜰ());
                object categoryValue = ((BulletItem)values[pointIndex]).ᜁ();
                categoryText = found != -1 ? FormatValue(categoryValue, formatCode, sourceLinked) : "";
            }
        }
        else
        {
            categoryText = pointIndex < range.lah.Count ? FormatValue(range.lah[pointIndex], formatCode, sourceLinked) : "";
        }

        // With scale.ᜋ() set, the value goes through PowerOfTen. Otherwise it is multiplied by ten
        // to the truncated integer exponent. For example, 2.5 with exponent 3 becomes 2500, and
        // with exponent -2 becomes 0.025.
        AxisRange scale = LabelMetrics.ᜀ(range);
        double value = point.__ne22aa5195d3e052c35b9387e();
        if (scale.ᜋ())
            value = ShapeLayoutHelper.PowerOfTen(value);
        else
            value = value * Math.Pow(10d, (int)scale.ᜄ().ᜄ());

        string valueText = FormatValue(value, formatCode, sourceLinked);
        if (useSourceFormat)
            valueText = FormatValue(value, point.ᜅ(), point.ᜀ());

        string sizeText = FormatValue(point.ᜆ(), formatCode, sourceLinked);
        if (useSourceFormat)
            sizeText = FormatValue(point.ᜆ(), point.__n01485efd6a05ab365aec7ee8(), point.__ndaa8f60f065c43639695d66b());

        // This override runs after both formatting paths, so when point.ᜋ() holds, the value part
        // is always the plain ToString text of that other point property.
        if (point.ᜋ())
            valueText = point.__n8e460346e8391531988bbcb9().ToString();

        string separator = GetSeparator(state.Placement());
        Font font = state.Model().ᜆ();
        int rotation = state.__n6235e2d6b703075f237d6e78();
        TextAlignment2 horizontalAlignment = state.FillMode();
        TextAlignment2 verticalAlignment = state.StrokeMode();
        SizeF legendKeySize = new SizeF(0f, 0f);
        // The legend key is only measured when the key is shown, and its width is added at the
        // end.
        if (state.IsSelected())
            legendKeySize = ParagraphBulletLayout.MeasureNumberBox(graphicsContext, chart.dtn());

        string text = "";
        // Non-null custom text replaces the whole composed string. Otherwise the parts are
        // appended in the order series name, category, value, size. A separator goes before a part
        // whenever earlier text exists, even if that part is empty. For example, with name "S" and
        // an empty category, the result is "S", separator, empty, separator, "25".
        if (state.__ndaa8f60f065c43639695d66b() != null)
        {
            text = state.__ndaa8f60f065c43639695d66b();
        }
        else
        {
            if (state.IsLocked())
                text += seriesName;
            if (state.IsHidden())
            {
                if (text != "")
                    text += separator;
                text += categoryText;
            }
            if (state.IsRotated())
            {
                if (text != "")
                    text += separator;
                text += valueText;
            }
            if (state.IsGrouped())
            {
                if (text != "")
                    text += separator;
                text += sizeText;
            }
        }

        // Measurement is capped at maxWidth wide and half of chart.ᜤ() high. KeepInsideChart
        // compares the bottom edge against the same chart.ᜤ().
        SizeF limit = new SizeF(maxWidth, chart.ᜤ() * 0.5f);
        Size textSize = TextMeasurer2.ᜁ(graphicsContext, text, rotation, font, limit, horizontalAlignment, verticalAlignment);

        // The text is measured before this check, but empty text still returns zero size.
        if (text == "")
            return new SizeF(0f, 0f);

        // The key's width is added beside the text, while the height stays the text height even if
        // the key is taller.
        if (state.IsSelected())
            return new SizeF(textSize.Width + legendKeySize.Width, textSize.Height);

        return new SizeF(textSize.Width, textSize.Height);
    }
    #endregion

    #region DrawTextBlock methods

    /// <summary>
    /// Converts the integer rectangle to floats and delegates, so all drawing logic lives in the
    /// RectangleF overload.
    /// </summary>
    internal static void DrawTextBlock(RenderContext5 graphicsContext, AxisRange range, AxisScaler scaler, int seriesIndex, int pointIndex, Rectangle bounds)
    {
        RectangleF area = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        DrawTextBlock(graphicsContext, range, scaler, seriesIndex, pointIndex, area);
    }

    /// <summary>
    /// Draws the same composed text that CalculateTextBlockSize measures. The bounds are clamped
    /// into the chart before the validity check, and because they are a by-value struct, the
    /// clamping only affects this call.
    /// </summary>
    internal static void DrawTextBlock(RenderContext5 graphicsContext, AxisRange range, AxisScaler scaler, int seriesIndex, int pointIndex, RectangleF bounds)
    {
        DataSeries series = scaler.ᜁ(seriesIndex);
        ChartData chart = series.ᜫ();
        DataPoint2 point = series.ᜐ().ᜁ(pointIndex);
        ShapeState state = point.vrz();
        KeepInsideChart(ref bounds, chart);

        if (!state.IsPathValid())
            return;

        bool fromCells = false;
        ArrayList categories;
        ArrayList values;
        if ((int)range.ᜑ() != 0)
        {
            fromCells = chart.dto().zqg;
            categories = chart.dto().ᜊ();
            values = categories;
            if (!chart.ᜣ().ᜡ() && fromCells)
                values = chart.dto().ᜂ();
        }
        else
        {
            fromCells = chart.dto().zqf;
            categories = chart.dto().ᜅ();
            values = categories;
        }

        string formatCode = state.Text();
        bool sourceLinked = state.IsVisible();
        bool useSourceFormat = state.IsEnabled();
        string seriesName = series.__n19d038114b8b41930381dd60();
        string categoryText = "";
        // The negative flags are only set when useSourceFormat is on. Either one turns the whole
        // label red, and the size part is never tested.
        bool categoryNegative = false;

        if (IsPixelUnit(series.ᜮ()))
        {
            object category = point.ᜇ();
            categoryText = FormatValue(category, formatCode, sourceLinked);
            if (useSourceFormat)
            {
                categoryText = FormatValue(category, point.__ndaa8f60f065c43639695d66b(), point.ᜉ());
                // The red test uses the point's category format code, the same one used for the
                // text just above.
                categoryNegative = IsNegativeRed(category, point.__ndaa8f60f065c43639695d66b());
            }
        }
        else if (fromCells)
        {
            string itemFormat = pointIndex < categories.Count ? ((BulletItem)values[pointIndex]).ᜆ() : "";
            bool itemLinked = pointIndex < categories.Count ? ((BulletItem)values[pointIndex]).ᜅ() : false;
            if (useSourceFormat)
            {
                formatCode = itemFormat;
                sourceLinked = itemLinked;
            }

            if (pointIndex >= categories.Count)
            {
                categoryText = "";
            }
            else
            {
                object key = ((BulletItem)categories[pointIndex]).ᜁ();
                int found = ListFilter.ᜀ(key, chart.ᜰ());
                object categoryValue = ((BulletItem)values[pointIndex]).ᜁ();
                categoryText = found != -1 ? FormatValue(categoryValue, formatCode, sourceLinked) : "";
                if (useSourceFormat)
                    categoryNegative = IsNegativeRed(key, formatCode);
            }
        }
        else
        {
            categoryText = pointIndex < range.lah.Count ? FormatValue(range.lah[pointIndex], formatCode, sourceLinked) : "";
            if (pointIndex < range.lah.Count && useSourceFormat)
                categoryNegative = IsNegativeRed(range.lah[pointIndex], formatCode);
        }

        AxisRange scale = LabelMetrics.ᜀ(range);
        double value = point.__ne22aa5195d3e052c35b9387e();
        if (scale.ᜋ())
            value = ShapeLayoutHelper.PowerOfTen(value);
        else
            value = value * Math.Pow(10d, (int)scale.ᜄ().ᜄ());

        string valueText = FormatValue(value, formatCode, sourceLinked);
        bool valueNegative = false;
        if (useSourceFormat)
        {
            valueText = FormatValue(value, point.ᜅ(), point.ᜀ());
            valueNegative = IsNegativeRed(value, point.ᜅ());
        }

        if (point.ᜋ())
            valueText = point.__n8e460346e8391531988bbcb9().ToString();

        string sizeText = FormatValue(point.ᜆ(), formatCode, sourceLinked);
        if (useSourceFormat)
            sizeText = FormatValue(point.ᜆ(), point.__n01485efd6a05ab365aec7ee8(), point.__ndaa8f60f065c43639695d66b());

        string separator = GetSeparator(state.Placement());
        Font font = state.Model().ᜆ();
        Color fontColor = state.Model().ᜈ();
        int rotation = state.__n6235e2d6b703075f237d6e78();
        TextAlignment2 horizontalAlignment = state.FillMode();
        TextAlignment2 verticalAlignment = state.StrokeMode();
        SizeF legendKeySize = ParagraphBulletLayout.MeasureNumberBox(graphicsContext, chart.dtn());

        // Truncating to int can shift the frame and text by up to a pixel relative to the float
        // bounds.
        int left = (int)bounds.X;
        int top = (int)bounds.Y;
        int width = (int)bounds.Width;
        int height = (int)bounds.Height;

        // The frame is saved on the model, and the same rectangle then feeds the fill and the
        // outline calls. Both run before the text is drawn, so the text sits on top of them.
        int frameLeft = state.IsSelected() ? left - LabelPadding : left;
        int frameTop = top - LabelPadding;
        int frameWidth = state.IsSelected() ? width + 2 * LabelPadding : width;
        int frameHeight = height + 2 * LabelPadding;
        state.Model().yxu = new Rectangle(frameLeft, frameTop, frameWidth, frameHeight);
        BrushFactory.ᜀ(graphicsContext, sprỔ.ᜀ(state.Model().yxu), state.Model().yye());
        Painter.ᜀ(graphicsContext, sprỔ.ᜀ(state.Model().yxu), state.Model().ᜟ());

        if (state.IsSelected())
        {
            // The key is drawn at the unpadded top-left of the bounds, and the text area then
            // starts after it and narrows by its width. For example, x=100 and width 60 with a
            // 12-wide key give text from 112 with width 48.
            RectangleF legendKeyBounds = new RectangleF(bounds.X, bounds.Y, legendKeySize.Width, legendKeySize.Height);
            ParagraphBulletLayout.DrawBulletGlyph(graphicsContext, legendKeyBounds, series);
            left += (int)legendKeySize.Width;
            width -= (int)legendKeySize.Width;
        }

        string text = "";
        if (state.__ndaa8f60f065c43639695d66b() != null)
        {
            text = state.__ndaa8f60f065c43639695d66b();
        }
        else
        {
            if (state.IsLocked())
                text += seriesName;
            if (state.IsHidden())
            {
                if (text != "")
                    text += separator;
                text += categoryText;
            }
            if (state.IsRotated())
            {
                if (text != "")
                    text += separator;
                text += valueText;
            }
            if (state.IsGrouped())
            {
                if (text != "")
                    text += separator;
                text += sizeText;
            }
        }

        Rectangle textBounds = new Rectangle(left, top, width, height);
        // Red replaces the model's font color whenever IsNegativeRed flagged the category or the
        // value.
        if (categoryNegative || valueNegative)
            fontColor = Color.Red;

        DrawTextStringsWithFormat(graphicsContext, state, textBounds, text, rotation, font, fontColor, horizontalAlignment, verticalAlignment);
    }

    /// <summary>
    /// Shifts the box without resizing it. Left and top are first raised to the ListFilter.nlp
    /// margin, then the right and bottom edges are pulled back to nlp inside chart width and
    /// chart.ᜤ(). Because those checks run last, a box larger than the chart ends up with X or Y
    /// below the margin. For example, with margin 5 and chart width 400, X=380 and W=40 becomes
    /// X=355.
    /// </summary>
    public static void KeepInsideChart(ref RectangleF bounds, ChartData chart)
    {
        if (bounds.X < ListFilter.nlp)
            bounds.X = ListFilter.nlp;

        if (bounds.Y < ListFilter.nlp)
            bounds.Y = ListFilter.nlp;

        if (bounds.Right > chart.__n9d088a6996e792cf3545a42f() - ListFilter.nlp)
            bounds.X = chart.__n9d088a6996e792cf3545a42f() - ListFilter.nlp - bounds.Width;

        if (bounds.Bottom > chart.ᜤ() - ListFilter.nlp)
            bounds.Y = chart.ᜤ() - ListFilter.nlp - bounds.Height;
    }
    #endregion

    #region Separator and placement text

    /// <summary>
    /// Picks the join string for the label parts from the placement. A placement not listed leaves
    /// it empty, so the parts are then concatenated directly.
    /// </summary>
    internal static string GetSeparator(ShapePlacement placement)
    {
        string separator = "";
        switch (placement)
        {
            case ShapePlacement.ᜀ:
            case ShapePlacement.ᜂ:
                separator = TextLineFormatCollection.b("", 18);
                break;
            case ShapePlacement.ᜁ:
                separator = TextLineFormatCollection.b("", 18);
                break;
            case ShapePlacement.ᜃ:
                separator = TextLineFormatCollection.b("", 18);
                break;
            case ShapePlacement.ᜄ:
                separator = TextLineFormatCollection.b("", 18);
                break;
            case ShapePlacement.ᜅ:
                separator = TextLineFormatCollection.b("", 18);
                break;
        }
        return separator;
    }

    /// <summary>
    /// Returns a text chosen by the label placement, with a separate condition for the first
    /// placement based on the shown parts. Any placement not listed gives an empty string.
    /// </summary>
    internal static string GetPlacementText(ShapeState state)
    {
        string text = "";
        switch (state.Placement())
        {
            case ShapePlacement.ᜀ:
                if (state.IsHidden() && state.IsFlipped() && !state.IsLocked() && !state.IsRotated())
                    text = TextLineFormatCollection.b("", 5);
                else
                    text = TextLineFormatCollection.b("", 5);
                break;
            case ShapePlacement.ᜁ:
                text = TextLineFormatCollection.b("", 5);
                break;
            case ShapePlacement.ᜂ:
                text = TextLineFormatCollection.b("", 5);
                break;
            case ShapePlacement.ᜃ:
                text = TextLineFormatCollection.b("", 5);
                break;
            case ShapePlacement.ᜄ:
                text = TextLineFormatCollection.b("", 5);
                break;
            case ShapePlacement.ᜅ:
                text = TextLineFormatCollection.b("", 5);
                break;
        }
        return text;
    }
    #endregion

    #region Value formatting

    /// <summary>
    /// A null value gives empty text, and a null format code gives plain ToString. Boxed double or
    /// int values with a date-like code become dates and are formatted with sourceLinked, while
    /// every other case is formatted with the linked flag forced to false. Any exception is logged
    /// and falls back to ToString, so this method never throws from formatting.
    /// </summary>
    internal static string FormatValue(object value, string formatCode, bool sourceLinked)
    {
        if (value == null)
            return "";

        if (formatCode == null)
            return value.ToString();

        string result = "";
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        try
        {
            if (IsDateFormat(formatCode) && (typeCode == TypeCode.Double || typeCode == TypeCode.Int32))
            {
                // Unboxing requires the exact boxed type, hence the type-code branch. A boxed
                // float or long skips the date path and is formatted as a number.
                double serial = typeCode == TypeCode.Int32 ? (int)value : (double)value;
                DateTime date = FromSerialDate(serial);
                return NumberFormatter.ᜀ((object)date, formatCode, sourceLinked);
            }

            result = NumberFormatter.ᜀ(value, formatCode, false);
        }
        catch (Exception ex)
        {
            ErrorLogger.ᜀ(ex);
            result = value.ToString();
        }
        return result;
    }

    /// <summary>
    /// Returns red only when the format code is non-empty, the value is a boxed double or int, the
    /// lower-cased code contains the token at a position after the first character, and the value
    /// is below zero. A token at index 0 does not count, and GetType requires a non-null value.
    /// </summary>
    internal static Color GetNegativeColor(object value, string formatCode, Color defaultColor)
    {
        if (formatCode == null)
            return defaultColor;

        if (formatCode == "")
            return defaultColor;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
            return defaultColor;

        if (formatCode.ToLower().IndexOf(TextLineFormatCollection.b("", 1)) <= 0)
            return defaultColor;

        if (Convert.ToDouble(value) < 0d)
            return Color.Red;

        return defaultColor;
    }

    /// <summary>
    /// Applies the same four checks as GetNegativeColor but returns a flag. DrawTextBlock uses it
    /// to decide whether to force red text.
    /// </summary>
    internal static bool IsNegativeRed(object value, string formatCode)
    {
        if (formatCode == null)
            return false;

        if (formatCode == "")
            return false;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
            return false;

        if (formatCode.ToLower().IndexOf(TextLineFormatCollection.b("", 1)) <= 0)
            return false;

        return Convert.ToDouble(value) < 0d;
    }

    /// <summary>
    /// Reports whether any token occurs in the format code as written or in its upper-cased form.
    /// string.IndexOf(string) compares using the current culture.
    /// </summary>
    private static bool IsDateFormat(string formatCode)
    {
        string[] tokens = new string[]
        {
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10),
            TextLineFormatCollection.b("", 10)
        };

        // The first token found returns true, so token order does not matter. The tokens
        // themselves are not upper-cased, only the format code.
        for (int index = 0; index < tokens.Length; index++)
        {
            if (formatCode.IndexOf(tokens[index]) != -1)
                return true;

            if (formatCode.ToUpper().IndexOf(tokens[index]) != -1)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Converts a day count plus a fractional time of day into a DateTime from the base instant,
    /// which already carries one second. Negative input returns the base, and values above the cap
    /// return the largest timestamp. Counts under 60 gain one day, so 10 becomes 11 days past the
    /// base while 61.5 becomes 61 days and 12 hours.
    /// </summary>
    private static DateTime FromSerialDate(double serial)
    {
        DateTime baseDate = new DateTime(1899, 12, 30, 0, 0, 1);
        if (serial < 0d)
            return baseDate;

        if (serial > 2958465.99)
            return new DateTime(9999, 12, 31, 23, 59, 59);

        if (serial < 60d)
            serial++;

        return baseDate + TimeSpan.FromDays(serial);
    }
    #endregion

    #region IsPixelUnit() method

    /// <summary>
    /// True only for kind 60 and ᜌ. A true result makes both label methods take the category from
    /// the point itself instead of from the cell lists or range.lah.
    /// </summary>
    internal static bool IsPixelUnit(AxisKind mu)
    {
        bool bRetVal = false;
        switch (mu)
        {
            case (AxisKind)60:
            case AxisKind.ᜌ:
                bRetVal = true;
                break;
        }

        return bRetVal;
    }

    #endregion

    #region Evaluate UOMFromOLEConstant

    /// <summary>
    /// Maps axis kinds onto three anchors: the first listed group gives ᜄ, the second gives ᜈ, and
    /// every other kind gives ᜁ. The two kinds accepted by IsPixelUnit both fall in the ᜈ group.
    /// </summary>
    internal static LabelAnchor EvaluateUOMFromOLEConstant(AxisKind mu)
    {
        switch (mu)
        {
            case AxisKind.ᜆ:
            case AxisKind.ᜉ:
            case AxisKind.ᜎ:
            case AxisKind.ᜑ:
            case (AxisKind)18:
            case (AxisKind)21:
            case (AxisKind)24:
            case (AxisKind)27:
            case (AxisKind)28:
            case AxisKind.ᜟ:
            case AxisKind.ᜢ:
            case AxisKind.ᜬ:
            case AxisKind.ᜭ:
            case AxisKind.ᜮ:
            case AxisKind.ᜯ:
            case AxisKind.ᜰ:
            case AxisKind.ᜱ:
            case (AxisKind)50:
            case (AxisKind)53:
            case (AxisKind)56:
                {
                    return LabelAnchor.ᜄ;
                }
            case AxisKind.ᜌ:
            case AxisKind.ᜍ:
            case AxisKind.ᜥ:
            case AxisKind.ᜦ:
            case AxisKind.ᜧ:
            case AxisKind.ᜨ:
            case AxisKind.ᜩ:
            case AxisKind.ᜪ:
            case AxisKind.ᜫ:
            case (AxisKind)60:
            case (AxisKind)61:
            case (AxisKind)62:
            case (AxisKind)63:
            case AxisKind.ᝀ:
                {
                    return LabelAnchor.ᜈ;
                }
        }

        return LabelAnchor.ᜁ;
    }

    #endregion

    #region DrawTextStringsWithFormat() method
    /// <summary>
    /// Convenience method for rendering a string does all the default settings for an object of StringFormat.
    /// </summary>
    /// <param name="graphicsContext"></param>
    /// <param name="prs"></param>
    /// <param name="bounds"></param>
    /// <param name="valueSource"></param>
    /// <param name="rotationAngle"></param>
    /// <param name="font"></param>
    /// <param name="fontColor"></param>
    /// <param name="horizontalAlignment"></param>
    /// <param name="verticalAlignment"></param>
    public static void DrawTextStringsWithFormat(RenderContext5 graphicsContext, ShapeState prs, System.Drawing.Rectangle bounds, String valueSource, int rotationAngle,
        System.Drawing.Font font, Color fontColor, TextAlignment2 horizontalAlignment, TextAlignment2 verticalAlignment)
    {
        bool isSymbolFontNeeded = false;
        // The current rendering hint is saved here and restored at the end, but only when it was
        // switched to AntiAlias.
        TextRenderingHint tempTextRenderingHint = graphicsContext.__ndaa8f60f065c43639695d66b();
        int rotationAngleAbs;

        // AntiAlias is switched on only when both model conditions hold.
        if (prs.Model().ᜇ().ᜏ().yye().ᜁ() && prs.Model().yye().ᜁ())
        {
            isSymbolFontNeeded = true;
            graphicsContext.ᜀ(TextRenderingHint.AntiAlias);
        }

        System.Drawing.StringFormat format = new System.Drawing.StringFormat();
        format.Alignment = TextMeasurer2.ᜀ(horizontalAlignment);
        format.LineAlignment = TextMeasurer2.ᜀ(verticalAlignment);
        rotationAngleAbs = System.Math.Abs(rotationAngle);

        // There are three cases: no rotation draws straight into the bounds, a rotation of 90 in
        // either direction swaps the box, and any other angle measures the text and centres it.
        if (rotationAngleAbs == 0)
        {
            graphicsContext.ᜀ(valueSource, font, new SolidBrush(fontColor), bounds, format);
        }
        else if (rotationAngleAbs == 90)
        {
            // The origin moves to the box centre and rotates by the negated angle, and then a box
            // with width and height swapped is centred on the origin. For example, bounds
            // (10,10,20,80) give centre (20,50) and the rotated box (-40,-10,80,20).
            graphicsContext.ᜃ(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            graphicsContext.ᜀ(-rotationAngle);
            bounds = new System.Drawing.Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            graphicsContext.ᜀ(valueSource, font, new SolidBrush(fontColor), bounds, format);
            graphicsContext.ᜃ();
        }
        else
        {
            // For free angles, the text is measured without wrapping, limited to the bounds'
            // diagonal, and drawn centred on the rotated origin. For example, 30x40 bounds give a
            // 50-pixel limit.
            double diagonal = System.Math.Sqrt(System.Math.Pow(bounds.Width, 2d) + System.Math.Pow(bounds.Height, 2d));
            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF textSize = graphicsContext.ᜀ(valueSource, font, (int)diagonal, format);
            graphicsContext.ᜃ(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
            graphicsContext.ᜀ(-rotationAngle);
            RectangleF textBounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
            graphicsContext.ᜀ(valueSource, font, new SolidBrush(fontColor), textBounds, format);
            graphicsContext.ᜃ();
        }

        if (isSymbolFontNeeded)
            graphicsContext.ᜀ(tempTextRenderingHint);
    }
    #endregion
}
#endregion
