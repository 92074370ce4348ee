internal partial struct TextLayoutHelper
{
    /// <summary>
    /// Shared by every call: the margin, in pixels, that DrawTextBlock adds around the text area
    /// when it builds the label's background box; the static constructor sets it to 3.
    /// </summary>
    internal static int Padding;

    /// <summary>
    /// Returns the size a point's label needs, building the same text that DrawTextBlock would draw
    /// but measuring it instead of painting it. Returns 0 x 0 when the label's first flag is off or
    /// when the built text is empty.
    /// </summary>
    internal static System.Drawing.SizeF MeasureText(RenderContext context, AxisRange axis,
        NodeList nodes, int seriesIndex, int pointIndex, int maxWidth)
    {
        ChartSeries2 series = nodes.rdu(seriesIndex);
        ChartModel2 data = series.Presentation();
        DataPoint point = series.Values2().hvu(pointIndex);
        SliceLabel label = point.clw();
        // Nothing is measured when this flag is false, so a hidden label takes no space.
        if (!label.ckf())
        {
            return new System.Drawing.SizeF(0, 0);
        }

        bool useEntries;
        System.Collections.ArrayList keys;
        System.Collections.ArrayList entries;
        // A nonzero result here takes the category list from GetLinks, and may take display
        // entries from GetPending; zero uses GetNodes for both. In all cases useEntries decides
        // whether the entry list is used at all.
        if (axis.txc() != 0)
        {
            useEntries = data.msc().isLocked;
            keys = data.msc().GetLinks();
            entries = keys;
            if (!data.mrx().__nc6f3ac57944a531490cd3990() && useEntries)
            {
                entries = data.msc().GetPending();
            }
        }
        else
        {
            useEntries = data.msc().isSorted;
            keys = data.msc().GetNodes();
            entries = keys;
        }

        // The label's own format and linked flag are the defaults; the per-point branches below
        // may replace them for the category, value and extra parts.
        string numberFormat = label.__n6b51d431df5d7f141cbececc();
        bool linkedFormat = label.__n8527a891e224136950ff32ca();
        bool usePointFormat = label.__n3fdba35f04dc8c462986c992();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();
        string categoryText = "";
        // For the two symbol kinds IsVerticalText accepts, the category comes from the point
        // itself rather than from the axis or the entry lists.
        if (IsVerticalText(series.TargetKind()))
        {
            object category = point.__n4a44dc15364204a80fe80e90();
            categoryText = FormatValue(category, numberFormat, linkedFormat);
            if (usePointFormat)
            {
                categoryText = FormatValue(category, point.__n4fc82b26aecb47d2868c4efb(),
                    point.__n6b51d431df5d7f141cbececc());
            }
        }
        else if (!useEntries)
        {
            // A point past the end of the axis category list gets an empty category instead of an
            // index error.
            if (pointIndex >= axis.twm.Count)
            {
                categoryText = "";
            }
            else
            {
                categoryText = FormatValue(axis.twm[pointIndex], numberFormat, linkedFormat);
            }
        }
        else
        {
            // Entry format defaults to an empty format and false, so a point past the list end
            // keeps those when usePointFormat replaces the label format.
            string entryFormat = "";
            bool entryLinked = false;
            if (pointIndex < keys.Count)
            {
                entryFormat = ((LabelEntry)entries[pointIndex]).__nd4735e3a265e16eee03f5971();
                entryLinked = ((LabelEntry)entries[pointIndex]).__n6b86b273ff34fce19d6b804e();
            }

            // Unlike the other branches, this one changes numberFormat and linkedFormat for the
            // rest of the method, so the value and extra parts are also formatted with the entry's
            // format when usePointFormat is set.
            if (usePointFormat)
            {
                numberFormat = entryFormat;
                linkedFormat = entryLinked;
            }

            if (pointIndex >= keys.Count)
            {
                categoryText = "";
            }
            else
            {
                // The key is looked up in a list on the model; only when it is found (index other
                // than -1) is the matching display entry formatted, otherwise the category is
                // empty.
                object key = ((LabelEntry)keys[pointIndex]).__n5feceb66ffc86f38d952786c();
                int found = ListHelper.usd(key, data.__n9f14025af0065b30e47e23eb());
                object entryValue = ((LabelEntry)entries[pointIndex]).__n5feceb66ffc86f38d952786c();
                if (found != -1)
                {
                    categoryText = FormatValue(entryValue, numberFormat, linkedFormat);
                }
                else
                {
                    categoryText = "";
                }
            }
        }

        // The style flag selects between PowerOfTen and a decimal shift. For the shift, the
        // exponent is truncated to int first: with an exponent of 3.0 a value of 2.5 becomes 2500,
        // and an exponent of 2.9 shifts by only 2.
        AxisRange style = LayoutEngine.ResolveStyle(axis);
        double value = point.__n3fdba35f04dc8c462986c992();
        if (style.__n4fc82b26aecb47d2868c4efb())
        {
            value = GeometryHelper.PowerOfTen(value);
        }

        if (!style.__n4fc82b26aecb47d2868c4efb())
        {
            value = value * System.Math.Pow(10,
                (int)style.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
        }

        // The value is first formatted with the label format, then replaced by the point's own
        // format and linked flag when usePointFormat is set.
        string valueText = FormatValue(value, numberFormat, linkedFormat);
        if (usePointFormat)
        {
            valueText = FormatValue(value, point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
        }

        string extraText = FormatValue(point.__n4523540f1504cd17100c4835(), numberFormat, linkedFormat);
        if (usePointFormat)
        {
            extraText = FormatValue(point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c(),
                point.__n9400f1b21cb527d7fa3d3eab());
        }

        // When this point flag is set, the numeric value text is discarded and replaced by the
        // ToString of another point member.
        if (point.cma())
        {
            valueText = point.__n8527a891e224136950ff32ca().ToString();
        }

        // The separator is chosen from the label's TextCase by ConvertCaseToText, so all parts of
        // one label share it.
        string separator = ConvertCaseToText(label.__n2c624232cdd221771294dfbb());
        System.Drawing.Font font = label.ckd().__ne7f6c011776e8db7cd330b54();
        int rotation = label.__n19581e27de7ced00ff1ce50b();
        TextAlignment horizontal = label.__n4a44dc15364204a80fe80e90();
        TextAlignment vertical = label.__n4fc82b26aecb47d2868c4efb();
        // The bullet area is measured only when the bullet flag is set; its width is added to the
        // text width at the end.
        System.Drawing.SizeF bulletSize = new System.Drawing.SizeF(0, 0);
        if (label.__nd4735e3a265e16eee03f5971())
        {
            bulletSize = ParagraphLayout.MeasureBulletArea(context, data.msb());
        }

        // A non-null custom text replaces all four generated parts. Otherwise the parts are
        // appended in a fixed order: series name, category, value, extra. A separator goes in only
        // when something is already in the text, so a label showing only the value has no leading
        // separator.
        string text = "";
        if (label.__ne629fa6598d732768f7c726b() != null)
        {
            text = label.__ne629fa6598d732768f7c726b();
        }
        else
        {
            if (label.__nef2d127de37b942baad06145())
            {
                text += seriesName;
            }

            if (label.__n6b86b273ff34fce19d6b804e())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += categoryText;
            }

            if (label.__n4b227777d4dd1fc61c6f884f())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += valueText;
            }

            if (label.__ne7f6c011776e8db7cd330b54())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += extraText;
            }
        }

        // Text may wrap within maxWidth; the height limit is half of a model dimension.
        System.Drawing.SizeF layoutSize = new System.Drawing.SizeF(maxWidth, data.__n6b86b273ff34fce19d6b804e() * 0.5f);
        System.Drawing.Size textSize = TextMeasurer.MeasureRotatedText(context, text, rotation, font, layoutSize,
            horizontal, vertical);
        // The text is measured before this check, but an empty string still reports 0 x 0 so it
        // reserves no room.
        if (text == "")
        {
            return new System.Drawing.SizeF(0, 0);
        }

        if (label.__nd4735e3a265e16eee03f5971())
        {
            return new System.Drawing.SizeF(textSize.Width + bulletSize.Width, textSize.Height);
        }

        return new System.Drawing.SizeF(textSize.Width, textSize.Height);
    }

    /// <summary>
    /// Converts integer bounds to float and delegates, so both entry points draw identically.
    /// </summary>
    internal static void DrawTextInRectangle(RenderContext context, AxisRange axis, NodeList nodes, int seriesIndex,
        int pointIndex, System.Drawing.Rectangle bounds)
    {
        System.Drawing.RectangleF a = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        DrawTextBlock(context, axis, nodes, seriesIndex, pointIndex, a);
    }

    /// <summary>
    /// Draws one point's label: clamps the bounds into the chart, paints the padded background box
    /// and border, the optional bullet, then the text. Category and value texts are built as in
    /// MeasureText, but here a negative category or value can turn the text red.
    /// </summary>
    internal static void DrawTextBlock(RenderContext context, AxisRange axis, NodeList nodes, int seriesIndex,
        int pointIndex, System.Drawing.RectangleF bounds)
    {
        ChartSeries2 series = nodes.rdu(seriesIndex);
        ChartModel2 data = series.Presentation();
        DataPoint point = series.Values2().hvu(pointIndex);
        SliceLabel label = point.clw();
        // Clamping happens before the visibility check and changes only this method's copy of the
        // bounds.
        ClampToBounds(ref bounds, data);
        if (!label.ckf())
        {
            return;
        }

        bool useEntries;
        System.Collections.ArrayList keys;
        System.Collections.ArrayList entries;
        if (axis.txc() != 0)
        {
            useEntries = data.msc().isLocked;
            keys = data.msc().GetLinks();
            entries = keys;
            if (!data.mrx().__nc6f3ac57944a531490cd3990() && useEntries)
            {
                entries = data.msc().GetPending();
            }
        }
        else
        {
            useEntries = data.msc().isSorted;
            keys = data.msc().GetNodes();
            entries = keys;
        }

        string numberFormat = label.__n6b51d431df5d7f141cbececc();
        bool linkedFormat = label.__n8527a891e224136950ff32ca();
        bool usePointFormat = label.__n3fdba35f04dc8c462986c992();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();
        string categoryText = "";
        // Set only where usePointFormat is on, through IsNumericText with the format used for that
        // part; either negative flag forces red text.
        bool categoryNegative = false;
        if (IsVerticalText(series.TargetKind()))
        {
            object category = point.__n4a44dc15364204a80fe80e90();
            categoryText = FormatValue(category, numberFormat, linkedFormat);
            if (usePointFormat)
            {
                categoryText = FormatValue(category, point.__n4fc82b26aecb47d2868c4efb(),
                    point.__n6b51d431df5d7f141cbececc());
                categoryNegative = IsNumericText(category, point.__n4fc82b26aecb47d2868c4efb());
            }
        }
        else if (!useEntries)
        {
            if (pointIndex >= axis.twm.Count)
            {
                categoryText = "";
            }
            else
            {
                categoryText = FormatValue(axis.twm[pointIndex], numberFormat, linkedFormat);
            }

            // The index check guards the axis list again, because the negative check reads the
            // category even when the text branch above did not.
            if (pointIndex < axis.twm.Count && usePointFormat)
            {
                categoryNegative = IsNumericText(axis.twm[pointIndex], numberFormat);
            }
        }
        else
        {
            string entryFormat = "";
            bool entryLinked = false;
            if (pointIndex < keys.Count)
            {
                entryFormat = ((LabelEntry)entries[pointIndex]).__nd4735e3a265e16eee03f5971();
                entryLinked = ((LabelEntry)entries[pointIndex]).__n6b86b273ff34fce19d6b804e();
            }

            if (usePointFormat)
            {
                numberFormat = entryFormat;
                linkedFormat = entryLinked;
            }

            if (pointIndex >= keys.Count)
            {
                categoryText = "";
            }
            else
            {
                object key = ((LabelEntry)keys[pointIndex]).__n5feceb66ffc86f38d952786c();
                int found = ListHelper.usd(key, data.__n9f14025af0065b30e47e23eb());
                object entryValue = ((LabelEntry)entries[pointIndex]).__n5feceb66ffc86f38d952786c();
                if (found != -1)
                {
                    categoryText = FormatValue(entryValue, numberFormat, linkedFormat);
                }
                else
                {
                    categoryText = "";
                }

                if (usePointFormat)
                {
                    categoryNegative = IsNumericText(key, numberFormat);
                }
            }
        }

        // Same value scaling as in MeasureText, so measured and drawn text agree.
        AxisRange style = LayoutEngine.ResolveStyle(axis);
        double value = point.__n3fdba35f04dc8c462986c992();
        if (style.__n4fc82b26aecb47d2868c4efb())
        {
            value = GeometryHelper.PowerOfTen(value);
        }

        if (!style.__n4fc82b26aecb47d2868c4efb())
        {
            value = value * System.Math.Pow(10,
                (int)style.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
        }

        string valueText = FormatValue(value, numberFormat, linkedFormat);
        bool valueNegative = false;
        if (usePointFormat)
        {
            valueText = FormatValue(value, point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
            valueNegative = IsNumericText(value, point.__ne629fa6598d732768f7c726b());
        }

        if (point.cma())
        {
            valueText = point.__n8527a891e224136950ff32ca().ToString();
        }

        string extraText = FormatValue(point.__n4523540f1504cd17100c4835(), numberFormat, linkedFormat);
        if (usePointFormat)
        {
            extraText = FormatValue(point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c(),
                point.__n9400f1b21cb527d7fa3d3eab());
        }

        string separator = ConvertCaseToText(label.__n2c624232cdd221771294dfbb());
        System.Drawing.Font font = label.ckd().__ne7f6c011776e8db7cd330b54();
        System.Drawing.Color color = label.ckd().__n4e07408562bedb8b60ce05c1();
        int rotation = label.__n19581e27de7ced00ff1ce50b();
        TextAlignment horizontal = label.__n4a44dc15364204a80fe80e90();
        TextAlignment vertical = label.__n4fc82b26aecb47d2868c4efb();
        // Unlike MeasureText, the bullet area is measured even when the bullet flag is off; it is
        // used only inside the bullet branch below.
        System.Drawing.SizeF bulletSize = ParagraphLayout.MeasureBulletArea(context, data.msb());
        int left = (int)bounds.X;
        int top = (int)bounds.Y;
        int width = (int)bounds.Width;
        int height = (int)bounds.Height;

        // The box grows by Padding on top and bottom always, and on left and right only with a
        // bullet. Example: bounds (10, 20, 50, 14) give a box of (7, 17, 56, 20) with a bullet and
        // (10, 17, 50, 20) without.
        int boxLeft = label.__nd4735e3a265e16eee03f5971() ? left - Padding : left;
        int boxTop = top - Padding;
        int boxWidth = label.__nd4735e3a265e16eee03f5971() ? width + 2 * Padding : width;
        int boxHeight = height + 2 * Padding;
        // The box is stored on the label's format object before it is filled and stroked, so the
        // fill and border read back this exact rectangle.
        label.ckd().gqd = new System.Drawing.Rectangle(boxLeft, boxTop, boxWidth, boxHeight);
        BrushFactory.ath(context, GeometryConverter.ToRectangleF(label.ckd().gqd), label.ckd().gqp());
        StrokeDrawing.DrawRectangle(context, GeometryConverter.ToRectangleF(label.ckd().gqd), label.ckd().gqq());

        // The bullet sits at the top-left of the bounds, and the text area is moved right and
        // narrowed by the bullet width so the two do not overlap.
        if (label.__nd4735e3a265e16eee03f5971())
        {
            System.Drawing.RectangleF bulletBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y,
                bulletSize.Width, bulletSize.Height);
            ParagraphLayout.DrawParagraph(context, bulletBounds, series);
            left += (int)bulletSize.Width;
            width -= (int)bulletSize.Width;
        }

        string text = "";
        if (label.__ne629fa6598d732768f7c726b() != null)
        {
            text = label.__ne629fa6598d732768f7c726b();
        }
        else
        {
            if (label.__nef2d127de37b942baad06145())
            {
                text += seriesName;
            }

            if (label.__n6b86b273ff34fce19d6b804e())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += categoryText;
            }

            if (label.__n4b227777d4dd1fc61c6f884f())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += valueText;
            }

            if (label.__ne7f6c011776e8db7cd330b54())
            {
                if (text != "")
                {
                    text += separator;
                }

                text += extraText;
            }
        }

        System.Drawing.Rectangle textBounds = new System.Drawing.Rectangle(left, top, width, height);
        // Red overrides the label's configured color for the whole text, not just the negative
        // part.
        if (categoryNegative || valueNegative)
        {
            color = System.Drawing.Color.Red;
        }

        // Text is drawn after the box and bullet so it is painted on top of them.
        RenderRotatedText(context, label, textBounds, text, rotation, font, color, horizontal, vertical);
    }

    /// <summary>
    /// Moves, without resizing, a rectangle so it stays inside the model area with ListHelper.urz
    /// as a margin on every side. Left and top are fixed first, then right and bottom, so a
    /// rectangle larger than the area ends up aligned to the right and bottom limits.
    /// </summary>
    public static void ClampToBounds(ref System.Drawing.RectangleF bounds, ChartModel2 data)
    {
        if (bounds.X < ListHelper.urz)
        {
            bounds.X = ListHelper.urz;
        }

        if (bounds.Y < ListHelper.urz)
        {
            bounds.Y = ListHelper.urz;
        }

        // Example with a margin of 5 and a right limit of 100: a box at X 90 with width 20 has
        // Right 110, beyond 95, so X becomes 100 - 5 - 20 = 75.
        if (bounds.Right > data.__n5feceb66ffc86f38d952786c() - ListHelper.urz)
        {
            bounds.X = data.__n5feceb66ffc86f38d952786c() - ListHelper.urz - bounds.Width;
        }

        if (bounds.Bottom > data.__n6b86b273ff34fce19d6b804e() - ListHelper.urz)
        {
            bounds.Y = data.__n6b86b273ff34fce19d6b804e() - ListHelper.urz - bounds.Height;
        }
    }

    /// <summary>
    /// Maps a TextCase to the separator placed between label parts; Kind0 and Kind2 share one
    /// branch, and any unlisted value gives an empty separator.
    /// </summary>
    internal static string ConvertCaseToText(TextCase textCase)
    {
        switch (textCase)
        {
            case TextCase.Kind0:
            case TextCase.Kind2:
                return "⾱";
            case TextCase.Kind1:
                return "⾱";
            case TextCase.Kind3:
                return "⾱";
            case TextCase.Kind4:
                return "⾱";
            case TextCase.Kind5:
                return "⾱";
        }

        return "";
    }

    /// <summary>
    /// Chooses a string by the label's TextCase. For Kind0 the result depends on four label flags,
    /// and any unlisted case returns an empty string.
    /// </summary>
    internal static string GetRunText(SliceLabel label)
    {
        switch (label.__n2c624232cdd221771294dfbb())
        {
            case TextCase.Kind0:
                // Kind0 takes the first string unless the two flags here are both set and the
                // other two are both clear.
                if (!label.__n6b86b273ff34fce19d6b804e() || !label.__n4e07408562bedb8b60ce05c1() ||
                    label.__nef2d127de37b942baad06145() || label.__n4b227777d4dd1fc61c6f884f())
                {
                    return "⾱";
                }

                return "⾱";
            case TextCase.Kind1:
                return "⾱";
            case TextCase.Kind2:
                return "⾱";
            case TextCase.Kind3:
                return "⾱";
            case TextCase.Kind4:
                return "⾱";
            case TextCase.Kind5:
                return "⾱";
        }

        return "";
    }

    /// <summary>
    /// Formats a value for a label. A null value gives an empty string and a null format gives
    /// plain ToString. Int32 and Double values whose format looks like a date are first turned into
    /// DateTime; every other value goes to the general formatter with linked forced to false.
    /// </summary>
    internal static string FormatValue(object value, string format, bool linked)
    {
        if (value == null)
        {
            return "";
        }

        if (format == null)
        {
            return value.ToString();
        }

        string @out = "";
        System.TypeCode a = System.Type.GetTypeCode(value.GetType());
        try
        {
            // Only Int32 and Double are turned into dates; other types, strings included, fall
            // through to the general formatter even with a date-like format.
            if (IsDateFormat(format))
            {
                if (a == System.TypeCode.Int32)
                {
                    System.DateTime y = ToDateTime(System.Convert.ToInt32(value));
                    return NumberDateFormatter.FormatValue(y, format, linked);
                }

                if (a == System.TypeCode.Double)
                {
                    System.DateTime i = ToDateTime(System.Convert.ToDouble(value));
                    return NumberDateFormatter.FormatValue(i, format, linked);
                }
            }

            @out = NumberDateFormatter.FormatValue(value, format, false);
        }
        catch (System.Exception x)
        {
            // Any formatter failure is logged and the raw ToString is used, so a bad format never
            // stops a label from drawing.
            GraphicsUtils.LogException(x);
            @out = value.ToString();
        }

        return @out;
    }

    /// <summary>
    /// Returns defaultColor for a null or empty format and for any value that is not Double or
    /// Int32. For those two types, Red is possible only when the format check below passes and the
    /// value is negative.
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

        // Unlike IsNumericText, the value is not checked for null before GetType is called.
        System.TypeCode a = System.Type.GetTypeCode(value.GetType());
        if (a == System.TypeCode.Double || a == System.TypeCode.Int32)
        {
            if (format.ToLower().IndexOf("") <= 0)
            {
                return defaultColor;
            }

            if (System.Convert.ToDouble(value) < 0)
            {
                return System.Drawing.Color.Red;
            }

            return defaultColor;
        }

        return defaultColor;
    }

    /// <summary>
    /// Answers whether a label part should be drawn as negative. A null or empty format gives
    /// false, and only Double and Int32 values reach the sign test.
    /// </summary>
    internal static bool IsNumericText(object value, string format)
    {
        if (format == null)
        {
            return false;
        }

        if (format == "")
        {
            return false;
        }

        System.TypeCode a = System.Type.GetTypeCode(value.GetType());
        if (a == System.TypeCode.Double || a == System.TypeCode.Int32)
        {
            if (format.ToLower().IndexOf("") <= 0)
            {
                return false;
            }

            return System.Convert.ToDouble(value) < 0;
        }

        return false;
    }

    /// <summary>
    /// Treats a format as date-like if it contains any of these characters, in the given text or
    /// its upper-cased form. Example: "0.00" contains none and gives false, while "$#,##0" gives
    /// true because of "$".
    /// </summary>
    private static bool IsDateFormat(string format)
    {
        string[] a =
        {
            "y", "Y", "m", "M", "d", "D", "h", "H", "s", "S", "f", "F", "g", "t", "T", "a", "A", "p",
            "P", "z", "Z", ":", "/", "K", "\"", "[", "]", "¥", "₩", "$", "¢", "£"
        };
        for (int i = 0; i < a.Length; i++)
        {
            if (format.IndexOf(a[i]) != -1)
            {
                return true;
            }

            if (format.ToUpper().IndexOf(a[i]) != -1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Turns a day count counted from a fixed base of 1899-12-30 00:00:01 into a DateTime. Negative
    /// counts give the base itself, and counts above the upper limit give 9999-12-31 23:59:59.
    /// </summary>
    private static System.DateTime ToDateTime(double serial)
    {
        System.DateTime a = new System.DateTime(1899, 12, 30, 0, 0, 1);
        if (serial < 0)
        {
            return a;
        }

        if (serial > 2958465.99)
        {
            return new System.DateTime(9999, 12, 31, 23, 59, 59);
        }

        // Counts below 60 are moved one day later. Example: 1.5 becomes 2.5, so the result is
        // 1900-01-01 12:00:01; a count of 61 is not shifted and gives 1900-03-01 00:00:01.
        if (serial < 60)
        {
            serial++;
        }

        // Fractional days become hours, minutes and seconds through TimeSpan.FromDays.
        System.DateTime b = a + System.TimeSpan.FromDays(serial);
        return b;
    }

    /// <summary>
    /// True only for Kind60 and Kind12; MeasureText and DrawTextBlock use it to take the category
    /// from the point itself.
    /// </summary>
    internal static bool IsVerticalText(SymbolSet kind)
    {
        switch (kind)
        {
            case SymbolSet.Kind60:
            case SymbolSet.Kind12:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Groups symbol kinds into a placement. Fourteen kinds give Kind8; two separate case lists
    /// both give Kind4; all others give Kind1.
    /// </summary>
    internal static LabelPlacement MapToValueKind(SymbolSet kind)
    {
        switch (kind)
        {
            case SymbolSet.Kind12:
            case SymbolSet.Kind13:
            case SymbolSet.Kind37:
            case SymbolSet.Kind38:
            case SymbolSet.Kind39:
            case SymbolSet.Kind40:
            case SymbolSet.Kind41:
            case SymbolSet.Kind42:
            case SymbolSet.Kind43:
            case SymbolSet.Kind60:
            case SymbolSet.Kind61:
            case SymbolSet.Kind62:
            case SymbolSet.Kind63:
            case SymbolSet.Kind64:
                return LabelPlacement.Kind8;
            case SymbolSet.Kind6:
            case SymbolSet.Kind9:
            case SymbolSet.Kind14:
            case SymbolSet.Kind17:
            case SymbolSet.Kind18:
            case SymbolSet.Kind21:
            case SymbolSet.Kind24:
            case SymbolSet.Kind27:
            case SymbolSet.Kind28:
            case SymbolSet.Kind31:
            case SymbolSet.Kind34:
            case SymbolSet.Kind50:
            case SymbolSet.Kind53:
            case SymbolSet.Kind56:
                return LabelPlacement.Kind4;
            case SymbolSet.Kind44:
            case SymbolSet.Kind45:
            case SymbolSet.Kind46:
            case SymbolSet.Kind47:
            case SymbolSet.Kind48:
            case SymbolSet.Kind49:
                return LabelPlacement.Kind4;
        }

        return LabelPlacement.Kind1;
    }

    /// <summary>
    /// Draws text in bounds at an angle. It turns on anti-aliasing for the call when two format
    /// flags are set and restores the saved hint at the end.
    /// </summary>
    public static void RenderRotatedText(RenderContext context, SliceLabel label, System.Drawing.Rectangle bounds,
        string text, int rotation, System.Drawing.Font font, System.Drawing.Color color, TextAlignment horizontal,
        TextAlignment vertical)
    {
        bool hintChanged = false;
        System.Drawing.Text.TextRenderingHint a = context.__n9400f1b21cb527d7fa3d3eab();
        // The current hint is saved before this check, so it can be restored only if it was
        // changed here.
        if (label.ckd().gqn().mry().gqp().__n6b86b273ff34fce19d6b804e() &&
            label.ckd().gqp().__n6b86b273ff34fce19d6b804e())
        {
            hintChanged = true;
            context.__n5feceb66ffc86f38d952786c(System.Drawing.Text.TextRenderingHint.AntiAlias);
        }

        // Horizontal and vertical label alignment map to the StringFormat's line and character
        // alignment, and apply in all three rotation cases.
        System.Drawing.StringFormat c = new System.Drawing.StringFormat();
        c.Alignment = TextMeasurer.ToStringAlignment(horizontal);
        c.LineAlignment = TextMeasurer.ToStringAlignment(vertical);
        // The absolute value picks the branch, so -90 and 90 share the swapped-box path, while the
        // sign is still applied through -rotation.
        int i = System.Math.Abs(rotation);
        if (i == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new System.Drawing.SolidBrush(color), bounds, c);
        }
        else if (i == 90)
        {
            // Rotation happens around the center of bounds; integer division drops half pixels, so
            // (10, 20, 41, 100) rotates about (30, 70).
            context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2),
                (float)(bounds.Top + bounds.Height / 2));
            context.__n5feceb66ffc86f38d952786c((float)(-rotation));
            // The box is swapped and centered on the origin so the text wraps along its rotated
            // length. Example: bounds 40 wide and 100 high become (-50, -20, 100, 40).
            bounds = new System.Drawing.Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new System.Drawing.SolidBrush(color), bounds, c);
            context.__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            // For other angles the text is measured without wrapping, in a width equal to the
            // diagonal of bounds (30 x 40 gives 50), and centered on the rotation point at its
            // measured size.
            double diagonal = System.Math.Sqrt(System.Math.Pow(bounds.Width, 2) + System.Math.Pow(bounds.Height, 2));
            c.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
            System.Drawing.SizeF x = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, c);
            context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2),
                (float)(bounds.Top + bounds.Height / 2));
            context.__n5feceb66ffc86f38d952786c((float)(-rotation));
            System.Drawing.RectangleF y = new System.Drawing.RectangleF(-x.Width / 2f, -x.Height / 2f, x.Width, x.Height);
            context.__n5feceb66ffc86f38d952786c(text, font, new System.Drawing.SolidBrush(color), y, c);
            context.__n4e07408562bedb8b60ce05c1();
        }

        // Restores the hint saved at the start only when this call changed it.
        if (hintChanged)
        {
            context.__n5feceb66ffc86f38d952786c(a);
        }
    }

    /// <summary>
    /// Gives Padding its starting value of 3 before any member of the struct is used.
    /// </summary>
    static TextLayoutHelper()
    {
        Padding = 3;
    }
}
