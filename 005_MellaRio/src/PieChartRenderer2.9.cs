internal partial struct PieChartRenderer2
{
    /// <summary>
    /// Sets the struct's two static fields once, before any static member of the struct is first
    /// used.
    /// </summary>
    static PieChartRenderer2()
    {
        PieChartRenderer2.BorderRatio = 0.05f;
        PieChartRenderer2.ayiz = 0.6f;
    }

    /// <summary>
    /// Returns the box that the drawn pie outline covers, not only the wedge's geometric shape. It
    /// builds a pie path from the ellipse bounds and angles, widens it with a 1-unit pen, and
    /// measures the result with PathBounds.adsg. The pen and path are disposed on return.
    /// </summary>
    internal static System.Drawing.RectangleF PieOutlineBounds(System.Drawing.RectangleF bounds, double startAngle, double sweepAngle)
    {
        System.Drawing.RectangleF rectangleF;
        using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f))
        {
            using (System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // AddPie takes float arguments, so the double angles are narrowed here; GDI+
                // measures these angles in degrees, clockwise from the positive x axis.
                graphicsPath.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
                // Widen turns the path into the outline of its stroke. The bounds therefore
                // include the half pen width that stroking adds outside the geometry.
                graphicsPath.Widen(pen);
                rectangleF = PathBounds.adsg(graphicsPath);
            }
        }
        return rectangleF;
    }

    /// <summary>
    /// Builds the same label text that DrawCellText composes and returns its measured size plus
    /// padding, so the two methods must change together. A pointIndex of -1 formats the passed
    /// value and not a point's own value. An empty text gives a zero size.
    /// </summary>
    internal static System.Drawing.SizeF MeasureCellText(RenderContext context, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, double percent, float maxWidth, float maxHeight, double value)
    {
        DataSeries series = seriesCollection.arxq(seriesIndex);
        ChartModel2 chart = series.muv();
        // When owq finds nothing for this index, label settings come from series.muu().
        DataPoint3 point = series.mvd().owq(pointIndex);
        if (point == null)
        {
            point = series.muu();
        }

        ValueRange categories;
        System.Collections.ArrayList items;
        // Series on the secondary axis take their categories and item list from the second set;
        // all other series use the first set.
        if (series.mvm() != AxisKind.Secondary)
        {
            categories = chart.ahbt();
            items = chart.ahbx().arxr();
        }
        else
        {
            categories = chart.__n4a44dc15364204a80fe80e90();
            items = chart.ahbx().arxp();
        }

        SliceLabel label = point.ydv();
        bool linked = label.__n8527a891e224136950ff32ca();
        bool useItemFormat = label.__n3fdba35f04dc8c462986c992();

        string valueFormat;
        // When this flag is set, the value format is left empty; otherwise it is the label's
        // format string.
        if (label.__n4e07408562bedb8b60ce05c1())
        {
            valueFormat = "";
        }
        else
        {
            valueFormat = label.__n5f9c4ab08cac7457e9111a30();
        }

        string percentFormat;
        // The percentage reuses the label's format string unless that string is empty, in which
        // case it uses the string from RecordTableEnumerator.b.
        if (label.__n5f9c4ab08cac7457e9111a30() == "")
        {
            percentFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else
        {
            percentFormat = label.__n5f9c4ab08cac7457e9111a30();
        }

        string seriesName = series.__n19581e27de7ced00ff1ce50b();
        string categoryText = "";
        // An index at or past the category count leaves the category text empty instead of
        // throwing.
        if (pointIndex == -1)
        {
            categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (pointIndex < categories.oym.Count)
        {
            categoryText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), categories.oym[pointIndex], valueFormat, linked);
        }

        // The category text is formatted again with the per-item format and flag. An index outside
        // the item list keeps an empty format and false, so formatting still runs.
        if (useItemFormat)
        {
            string categoryFormat = "";
            bool categoryLinked = false;
            if (pointIndex >= 0 && pointIndex < items.Count)
            {
                categoryFormat = ((SeriesItem)items[pointIndex]).__nd4735e3a265e16eee03f5971();
                categoryLinked = ((SeriesItem)items[pointIndex]).__n6b86b273ff34fce19d6b804e();
            }

            if (pointIndex == -1)
            {
                categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            }
            else if (pointIndex < categories.oym.Count)
            {
                categoryText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), categories.oym[pointIndex], categoryFormat, categoryLinked);
            }
        }

        string valueText;
        if (pointIndex == -1)
        {
            valueText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)value, valueFormat, linked);
        }
        else
        {
            valueText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), valueFormat, linked);
        }

        // Real points switch to their own format and flag. The -1 case keeps the label's format.
        if (useItemFormat)
        {
            if (pointIndex == -1)
            {
                valueText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)value, valueFormat, linked);
            }
            else
            {
                valueText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
            }
        }

        // The percentage always uses the label's linked flag, even when per-item formatting is on.
        string percentText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)percent, percentFormat, linked);
        string separator = TextFormatter.bbif(label);
        System.Drawing.Font font = label.abmg().__nb17ef6d19c7a5b1ee83b907c();
        int textFlags = label.__n19581e27de7ced00ff1ce50b();
        TextAlignment horizontalAlignment = label.__n4a44dc15364204a80fe80e90();
        TextAlignment verticalAlignment = label.__n4fc82b26aecb47d2868c4efb();
        System.Drawing.SizeF legendKeySize = new System.Drawing.SizeF((float)label.abml(), (float)label.abmm());

        // A non-null custom text replaces the composed text entirely. Otherwise the parts are
        // appended in order, and a separator goes in only when text already exists. For example,
        // category "Q1" and value "40" with separator ", " give "Q1, 40".
        string text = "";
        if (label.__ne629fa6598d732768f7c726b() != null)
        {
            text = label.__ne629fa6598d732768f7c726b();
        }
        else
        {
            if (label.__n4e07408562bedb8b60ce05c1())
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
            if (label.__n4e07408562bedb8b60ce05c1())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
        }

        System.Drawing.SizeF maxSize = new System.Drawing.SizeF(maxWidth, maxHeight);
        // The empty check comes after measuring, so a missing label returns 0×0 and gets no
        // padding.
        System.Drawing.Size textSize = TextMeasurer.msb(context, text, textFlags, font, maxSize, horizontalAlignment, verticalAlignment);
        if (text == "")
        {
            return new System.Drawing.SizeF(0f, 0f);
        }

        System.Drawing.SizeF result;
        // Padding of bbie per side is always added to the height, and to the width only together
        // with the key. For example, if bbie were 2, a 50×12 text with an 8-wide key gives 62×16;
        // without the key it gives 50×16.
        if (label.__nd4735e3a265e16eee03f5971())
        {
            result = new System.Drawing.SizeF(textSize.Width + legendKeySize.Width, (float)textSize.Height);
        }
        else
        {
            result = new System.Drawing.SizeF((float)textSize.Width, (float)textSize.Height);
        }
        if (label.__nd4735e3a265e16eee03f5971())
        {
            result.Width += 2 * TextFormatter.bbie;
        }
        result.Height += 2 * TextFormatter.bbie;
        return result;
    }

    /// <summary>
    /// Draws one slice label into bounds. It draws the border first, then the optional key, then
    /// the text, so later items sit on top. The text is composed exactly as in MeasureCellText. The
    /// insets below mirror the padding that method adds, so bounds sized from its result fit the
    /// text.
    /// </summary>
    internal static void DrawCellText(RenderContext context, ChartModel2 chart, int seriesIndex, int pointIndex, double percent, System.Drawing.RectangleF bounds, double value)
    {
        DataSeries series = chart.ahbx().arxq(seriesIndex);
        DataPoint3 point = series.mvd().owq(pointIndex);
        if (point == null)
        {
            point = series.muu();
        }

        ValueRange categories;
        System.Collections.ArrayList items;
        if (series.mvm() != AxisKind.Secondary)
        {
            categories = chart.ahbt();
            items = chart.ahbx().arxr();
        }
        else
        {
            categories = chart.__n4a44dc15364204a80fe80e90();
            items = chart.ahbx().arxp();
        }

        SliceLabel label = point.ydv();
        bool linked = label.__n8527a891e224136950ff32ca();
        bool useItemFormat = label.__n3fdba35f04dc8c462986c992();

        string valueFormat;
        if (label.__n4e07408562bedb8b60ce05c1())
        {
            valueFormat = "";
        }
        else
        {
            valueFormat = label.__n5f9c4ab08cac7457e9111a30();
        }

        string percentFormat;
        if (label.__n5f9c4ab08cac7457e9111a30() == "")
        {
            percentFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        }
        else
        {
            percentFormat = label.__n5f9c4ab08cac7457e9111a30();
        }

        string seriesName = series.__n19581e27de7ced00ff1ce50b();
        string categoryText = "";
        if (pointIndex == -1)
        {
            categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        }
        else if (pointIndex < categories.oym.Count)
        {
            categoryText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), categories.oym[pointIndex], valueFormat, linked);
        }

        // Set only when per-item formatting is on and the category index is valid. A true result
        // later forces the text color to red.
        bool categoryInRed = false;
        if (useItemFormat)
        {
            string categoryFormat = "";
            bool categoryLinked = false;
            if (pointIndex >= 0 && pointIndex < items.Count)
            {
                categoryFormat = ((SeriesItem)items[pointIndex]).__nd4735e3a265e16eee03f5971();
                categoryLinked = ((SeriesItem)items[pointIndex]).__n6b86b273ff34fce19d6b804e();
            }

            if (pointIndex == -1)
            {
                categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            }
            else if (pointIndex < categories.oym.Count)
            {
                categoryText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), categories.oym[pointIndex], categoryFormat, categoryLinked);
            }

            if (pointIndex >= 0 && pointIndex < categories.oym.Count)
            {
                categoryInRed = TextFormatter.bbif(categories.oym[pointIndex], categoryFormat);
            }
        }

        string valueText;
        if (pointIndex == -1)
        {
            valueText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)value, valueFormat, linked);
        }
        else
        {
            valueText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), valueFormat, linked);
        }

        bool valueInRed = false;
        if (useItemFormat)
        {
            if (pointIndex == -1)
            {
                valueText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)value, valueFormat, linked);
            }
            else
            {
                valueText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
            }

            // For the -1 case there is no point format to test, so valueInRed stays false.
            if (pointIndex != -1)
            {
                valueInRed = TextFormatter.bbif((object)point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835());
            }
        }

        string percentText = TextFormatter.bbif(chart.__n3d914f9348c9cc0ff8a79716(), (object)percent, percentFormat, linked);
        string separator = TextFormatter.bbif(label);
        System.Drawing.Font font = label.abmg().__nb17ef6d19c7a5b1ee83b907c();
        System.Drawing.Color color = label.abmg().__n4e07408562bedb8b60ce05c1();
        int textFlags = label.__n19581e27de7ced00ff1ce50b();
        TextAlignment horizontalAlignment = label.__n4a44dc15364204a80fe80e90();
        TextAlignment verticalAlignment = label.__n4fc82b26aecb47d2868c4efb();
        System.Drawing.SizeF legendKeySize = new System.Drawing.SizeF((float)label.abml(), (float)label.abmm());
        // Both label rectangles are set to the bounds truncated to integers before
        // BorderDrawer.alfd draws from the label.
        label.abmg().agyr = new System.Drawing.Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        label.abmg().agyq = label.abmg().agyr;
        BorderDrawer.alfd(context, label.abmg());

        // Left and width are inset only when the key is shown, while top and height are always
        // inset. For example, if bbie were 2, bounds (100, 50, 62, 16) with the key give left 102,
        // top 52, width 58 and height 12.
        int left;
        if (label.__nd4735e3a265e16eee03f5971())
        {
            left = (int)(bounds.X + TextFormatter.bbie);
        }
        else
        {
            left = (int)bounds.X;
        }
        int top = (int)bounds.Y + TextFormatter.bbie;
        int width;
        if (label.__nd4735e3a265e16eee03f5971())
        {
            width = (int)(bounds.Width - 2 * TextFormatter.bbie);
        }
        else
        {
            width = (int)bounds.Width;
        }
        int height = (int)bounds.Height - 2 * TextFormatter.bbie;

        if (label.__nd4735e3a265e16eee03f5971())
        {
            // The key sits at the top-left corner inside the padding at its full size. The text
            // area then moves right by the key width; in the example above, an 8-wide key leaves
            // left 110 and width 50, matching the measured 50-wide text.
            System.Drawing.RectangleF keyBounds = new System.Drawing.RectangleF(bounds.X + TextFormatter.bbie, bounds.Y + TextFormatter.bbie, legendKeySize.Width, legendKeySize.Height);
            CellDrawer.msp(context, keyBounds, series, pointIndex);
            left += (int)legendKeySize.Width;
            width -= (int)legendKeySize.Width;
        }

        string text = "";
        if (label.__ne629fa6598d732768f7c726b() != null)
        {
            text = label.__ne629fa6598d732768f7c726b();
        }
        else
        {
            if (label.__n4e07408562bedb8b60ce05c1())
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
            if (label.__n4e07408562bedb8b60ce05c1())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
        }

        // When the text is empty, nothing more is drawn, but the border and key have already been
        // painted.
        if (text != "")
        {
            System.Drawing.Rectangle textBounds = new System.Drawing.Rectangle(left, top, width, height);
            // Red replaces the label's own color when either the category or the value test
            // returned true.
            if (categoryInRed || valueInRed)
            {
                color = System.Drawing.Color.Red;
            }
            TextFormatter.bbif(context, label, textBounds, text, textFlags, font, color, horizontalAlignment, verticalAlignment);
        }
    }
}
