/*
 * Measures and draws the text label attached to one data point of a chart series. MeasureCell and
 * RenderCell take the same path: they fetch the series, its chart, the point and the point's
 * label, pick a category source from the axis field type, format category, value and percentage
 * strings, and join the parts the label enables with a separator. MeasureCell returns the text
 * size, widened by a legend key when the label's __nd4735e3a265e16eee03f5971 flag is set.
 * RenderCell clamps the rectangle inside the chart, fills and outlines a padded box that it stores
 * back on the label, may draw the legend key, and passes the text to DrawRotatedText. The other
 * static helpers map separator and chart types to strings or label-position groups.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct TableCellPainter
{


    /// <summary>
    /// Returns a zero size when the label's __ne7f6c011776e8db7cd330b54 flag is false or the joined
    /// text is empty. Text is laid out in a box maxWidth wide and half the chart's
    /// __n6b86b273ff34fce19d6b804e value high; for example, with a value of 400 the text is
    /// measured in a box maxWidth by 200.
    /// </summary>
    internal static SizeF MeasureCell(RenderContext3 context, ValueAxis axis, ChartBuilder seriesCollection, int seriesIndex, int pointIndex, int maxWidth)
    {
        ChartSeries2 series = seriesCollection.atjd(seriesIndex);
        ChartModel2 chart = series.axun();
        DataPoint2 point = series.axuv().ahyk(pointIndex);
        BoundsHolder label = point.ajuf();
        if (!label.__ne7f6c011776e8db7cd330b54())
            return new SizeF(0f, 0f);

        bool useCategoryList = false;
        ArrayList categories;
        ArrayList categoryValues;
        // Number-type axes read categories from atjc under the atix flag. Other axes read atje
        // under atiy, and switch the displayed values to atjd when the cxg check fails and the
        // list is in use, so keys and displayed values can come from different lists at the same
        // index.
        if (axis.pcy() == OoXmlFieldType.Number)
        {
            useCategoryList = chart.cxl().atix;
            categories = chart.cxl().atjc();
            categoryValues = categories;
        }
        else
        {
            useCategoryList = chart.cxl().atiy;
            categories = chart.cxl().atje();
            categoryValues = categories;
            if (!chart.cxg().__n19581e27de7ced00ff1ce50b() && useCategoryList)
                categoryValues = chart.cxl().atjd();
        }

        string numberFormat = label.__n3fdba35f04dc8c462986c992();
        bool linkedToSource = label.__ne629fa6598d732768f7c726b();
        bool usePointFormat = label.__n8527a891e224136950ff32ca();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();
        string categoryText = "";
        // Scatter and bubble series show the point's own X value instead of an entry from a
        // category list.
        if (IsScatterChart(series.__n7902699be42c8a8e46fbbb45()))
        {
            object xValue = point.__n4a44dc15364204a80fe80e90();
            categoryText = FormatValue(xValue, numberFormat, linkedToSource);
            if (usePointFormat)
                categoryText = FormatValue(xValue, point.__n4fc82b26aecb47d2868c4efb(), point.__n6b51d431df5d7f141cbececc());
        }
        else if (useCategoryList)
        {
            // An index past the end of the list gives an empty format and a false link flag, so a
            // short category list yields blank text instead of an out-of-range exception.
            string categoryFormat = pointIndex < categories.Count
                ? ((ChartDataPoint2)categoryValues[pointIndex]).__nd4735e3a265e16eee03f5971()
                : "";
            bool categoryLinked = pointIndex < categories.Count
                ? ((ChartDataPoint2)categoryValues[pointIndex]).__n6b86b273ff34fce19d6b804e()
                : false;
            // The swapped format only reaches the category text, because the value and percent
            // strings are formatted again with the point's own formats under this same flag.
            if (usePointFormat)
            {
                numberFormat = categoryFormat;
                linkedToSource = categoryLinked;
            }
            if (pointIndex < categories.Count)
            {
                object categoryKey = ((ChartDataPoint2)categories[pointIndex]).__n5feceb66ffc86f38d952786c();
                // A key that ConvertToInt32 maps to -1 blanks the category text even though a
                // value exists at that index.
                int keyIndex = ChartLayoutHelper.ConvertToInt32(categoryKey, chart.__n9f14025af0065b30e47e23eb());
                object categoryValue = ((ChartDataPoint2)categoryValues[pointIndex]).__n5feceb66ffc86f38d952786c();
                categoryText = keyIndex != -1 ? FormatValue(categoryValue, numberFormat, linkedToSource) : "";
            }
        }
        else
        {
            // When no category list is in use, the axis's pci list is indexed directly, and an
            // out-of-range index gives an empty string.
            categoryText = pointIndex < axis.pci.Count
                ? FormatValue(axis.pci[pointIndex], numberFormat, linkedToSource)
                : "";
        }

        // If the resolved style's flag is set, the value passes through MathUtil.avmu. Otherwise
        // it is scaled by ten to the integer power read from pcs; for example, 2.5 with a power of
        // 3 becomes 2500, and with a power of -2 becomes 0.025.
        ValueAxis labelStyle = ChartLabelLayout3.ResolveLabelStyle(axis);
        double value = point.__n3fdba35f04dc8c462986c992();
        if (labelStyle.__ne7f6c011776e8db7cd330b54())
            value = MathUtil.avmu(value);
        else
            value = value * Math.Pow(10d, (int)labelStyle.pcs().__n6b86b273ff34fce19d6b804e());

        string valueText = FormatValue((object)value, numberFormat, linkedToSource);
        if (usePointFormat)
            valueText = FormatValue((object)value, point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
        string percentText = FormatValue((object)point.__n4523540f1504cd17100c4835(), numberFormat, linkedToSource);
        if (usePointFormat)
            percentText = FormatValue((object)point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c(), point.__n9400f1b21cb527d7fa3d3eab());
        // When ajui is true, the formatted value is discarded and replaced by the plain ToString
        // of __n8527a891e224136950ff32ca.
        if (point.ajui())
            valueText = point.__n8527a891e224136950ff32ca().ToString();

        string separator = EnumToText(label.__n19581e27de7ced00ff1ce50b());
        Font font = label.amli().__nc2356069e9d1e79ca9243781();
        int rotation = label.__n4a44dc15364204a80fe80e90();
        TextAlignment horizontalAlignment = label.__n4fc82b26aecb47d2868c4efb();
        TextAlignment verticalAlignment = label.__n6b51d431df5d7f141cbececc();
        SizeF legendKeySize = new SizeF(0f, 0f);
        // The legend key is measured only when the flag that also adds the series name is set, and
        // it is measured from the chart's cxk.
        if (label.__nd4735e3a265e16eee03f5971())
            legendKeySize = ShapeDrawer2.tfe(context, chart.cxk());

        string text = "";
        // A non-null custom text replaces all the assembled parts, so the series, category, value
        // and percent flags have no effect.
        if (label.__nb17ef6d19c7a5b1ee83b907c() != null)
        {
            text = label.__nb17ef6d19c7a5b1ee83b907c();
        }
        else
        {
            // Parts are appended in a fixed order: series name, category, value, percent. A
            // separator goes in only when text already exists, so a category "Q1" and value "12"
            // give "Q1", separator, "12". An empty part that follows existing text still adds its
            // separator.
            if (label.__nd4735e3a265e16eee03f5971())
                text += seriesName;
            if (label.__n6b86b273ff34fce19d6b804e())
            {
                if (text != "")
                    text += separator;
                text += categoryText;
            }
            if (label.__nef2d127de37b942baad06145())
            {
                if (text != "")
                    text += separator;
                text += valueText;
            }
            if (label.__n7902699be42c8a8e46fbbb45())
            {
                if (text != "")
                    text += separator;
                text += percentText;
            }
        }

        SizeF layoutSize = new SizeF((float)maxWidth, chart.__n6b86b273ff34fce19d6b804e() * 0.5f);
        Size textSize = TextMeasurer.vcw(context, text, rotation, font, layoutSize, horizontalAlignment, verticalAlignment);
        // The size is measured first, but empty text still returns zero whatever that measurement
        // gave.
        if (text == "")
            return new SizeF(0f, 0f);
        if (!label.__nd4735e3a265e16eee03f5971())
            return new SizeF((float)textSize.Width, (float)textSize.Height);
        // The legend key sits beside the text, so only its width is added and the height stays the
        // text's.
        return new SizeF(textSize.Width + legendKeySize.Width, (float)textSize.Height);
    }


    /// <summary>
    /// Converts the integer rectangle to floats and passes it to RenderCell unchanged.
    /// </summary>
    internal static void DrawCellInRectangle(RenderContext3 context, ValueAxis axis, ChartBuilder seriesCollection, int seriesIndex, int pointIndex, Rectangle bounds)
    {
        RectangleF boundsF = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        RenderCell(context, axis, seriesCollection, seriesIndex, pointIndex, boundsF);
    }


    /// <summary>
    /// Builds the same text as MeasureCell and also decides whether to draw it in red. The bounds
    /// argument is a by-value copy, so clamping here does not move the caller's rectangle.
    /// </summary>
    internal static void RenderCell(RenderContext3 context, ValueAxis axis, ChartBuilder seriesCollection, int seriesIndex, int pointIndex, RectangleF bounds)
    {
        ChartSeries2 series = seriesCollection.atjd(seriesIndex);
        ChartModel2 chart = series.axun();
        DataPoint2 point = series.axuv().ahyk(pointIndex);
        BoundsHolder label = point.ajuf();
        // Clamping runs before the visibility check and only moves the rectangle, never resizing
        // it.
        ClampToBounds(ref bounds, chart);
        if (!label.__ne7f6c011776e8db7cd330b54())
            return;

        bool useCategoryList = false;
        ArrayList categories;
        ArrayList categoryValues;
        if (axis.pcy() == OoXmlFieldType.Number)
        {
            useCategoryList = chart.cxl().atix;
            categories = chart.cxl().atjc();
            categoryValues = categories;
        }
        else
        {
            useCategoryList = chart.cxl().atiy;
            categories = chart.cxl().atje();
            categoryValues = categories;
            if (!chart.cxg().__n19581e27de7ced00ff1ce50b() && useCategoryList)
                categoryValues = chart.cxl().atjd();
        }

        string numberFormat = label.__n3fdba35f04dc8c462986c992();
        bool linkedToSource = label.__ne629fa6598d732768f7c726b();
        bool usePointFormat = label.__n8527a891e224136950ff32ca();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();
        string categoryText = "";
        // Set only under usePointFormat, from IsNumericText on the category source. Together with
        // valueInRed it forces Color.Red when the text is drawn.
        bool categoryInRed = false;
        if (IsScatterChart(series.__n7902699be42c8a8e46fbbb45()))
        {
            object xValue = point.__n4a44dc15364204a80fe80e90();
            categoryText = FormatValue(xValue, numberFormat, linkedToSource);
            if (usePointFormat)
            {
                categoryText = FormatValue(xValue, point.__n4fc82b26aecb47d2868c4efb(), point.__n6b51d431df5d7f141cbececc());
                categoryInRed = IsNumericText(xValue, point.__n4fc82b26aecb47d2868c4efb());
            }
        }
        else if (useCategoryList)
        {
            string categoryFormat = pointIndex < categories.Count
                ? ((ChartDataPoint2)categoryValues[pointIndex]).__nd4735e3a265e16eee03f5971()
                : "";
            bool categoryLinked = pointIndex < categories.Count
                ? ((ChartDataPoint2)categoryValues[pointIndex]).__n6b86b273ff34fce19d6b804e()
                : false;
            if (usePointFormat)
            {
                numberFormat = categoryFormat;
                linkedToSource = categoryLinked;
            }
            if (pointIndex < categories.Count)
            {
                object categoryKey = ((ChartDataPoint2)categories[pointIndex]).__n5feceb66ffc86f38d952786c();
                int keyIndex = ChartLayoutHelper.ConvertToInt32(categoryKey, chart.__n9f14025af0065b30e47e23eb());
                object categoryValue = ((ChartDataPoint2)categoryValues[pointIndex]).__n5feceb66ffc86f38d952786c();
                categoryText = keyIndex != -1 ? FormatValue(categoryValue, numberFormat, linkedToSource) : "";
                if (usePointFormat)
                    categoryInRed = IsNumericText(categoryKey, numberFormat);
            }
        }
        else if (pointIndex < axis.pci.Count)
        {
            categoryText = FormatValue(axis.pci[pointIndex], numberFormat, linkedToSource);
            if (usePointFormat)
                categoryInRed = IsNumericText(axis.pci[pointIndex], numberFormat);
        }

        ValueAxis labelStyle = ChartLabelLayout3.ResolveLabelStyle(axis);
        double value = point.__n3fdba35f04dc8c462986c992();
        if (labelStyle.__ne7f6c011776e8db7cd330b54())
            value = MathUtil.avmu(value);
        else
            value = value * Math.Pow(10d, (int)labelStyle.pcs().__n6b86b273ff34fce19d6b804e());

        string valueText = FormatValue((object)value, numberFormat, linkedToSource);
        bool valueInRed = false;
        if (usePointFormat)
        {
            valueText = FormatValue((object)value, point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
            valueInRed = IsNumericText((object)value, point.__ne629fa6598d732768f7c726b());
        }
        // The ajui override comes after valueInRed is computed, so the red decision can still
        // apply when the value text has been replaced.
        if (point.ajui())
            valueText = point.__n8527a891e224136950ff32ca().ToString();
        string percentText = FormatValue((object)point.__n4523540f1504cd17100c4835(), numberFormat, linkedToSource);
        if (usePointFormat)
            percentText = FormatValue((object)point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c(), point.__n9400f1b21cb527d7fa3d3eab());

        string separator = EnumToText(label.__n19581e27de7ced00ff1ce50b());
        Font font = label.amli().__nc2356069e9d1e79ca9243781();
        Color color = label.amli().__n4e07408562bedb8b60ce05c1();
        int rotation = label.__n4a44dc15364204a80fe80e90();
        TextAlignment horizontalAlignment = label.__n4fc82b26aecb47d2868c4efb();
        TextAlignment verticalAlignment = label.__n6b51d431df5d7f141cbececc();
        // Fetched without a flag check here, but used only when the legend-key flag is set.
        SizeF legendKeySize = ShapeDrawer2.tfe(context, chart.cxk());

        int left = (int)bounds.X;
        int top = (int)bounds.Y;
        int width = (int)bounds.Width;
        int height = (int)bounds.Height;

        // The box always grows by CellPadding on top and bottom, and on the left and right only
        // when the legend-key flag is set. If CellPadding were 2, bounds (10,20,50,30) with the
        // flag would give (8,18,54,34).
        int boxLeft = label.__nd4735e3a265e16eee03f5971() ? left - CellPadding : left;
        int boxTop = top - CellPadding;
        int boxWidth = label.__nd4735e3a265e16eee03f5971() ? width + 2 * CellPadding : width;
        int boxHeight = height + 2 * CellPadding;
        // The box is stored on the label's amli before filling and outlining, because both calls
        // read it back from arsm.
        label.amli().arsm = new Rectangle(boxLeft, boxTop, boxWidth, boxHeight);
        // Fill with arsy first, then outline with arsz, so the border is painted over the fill.
        BrushFactory.ahyg(context, PathConverter.amfa(label.amli().arsm), label.amli().arsy());
        PenFactory.amig(context, PathConverter.amfa(label.amli().arsm), label.amli().arsz());

        // The key is drawn at the top-left corner of the unpadded bounds. The text area then
        // shifts right by the key's width and narrows by the same amount.
        if (label.__nd4735e3a265e16eee03f5971())
        {
            RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y, legendKeySize.Width, legendKeySize.Height);
            ShapeDrawer2.tfd(context, keyBounds, series);
            left += (int)legendKeySize.Width;
            width -= (int)legendKeySize.Width;
        }

        string text = "";
        if (label.__nb17ef6d19c7a5b1ee83b907c() != null)
        {
            text = label.__nb17ef6d19c7a5b1ee83b907c();
        }
        else
        {
            if (label.__nd4735e3a265e16eee03f5971())
                text += seriesName;
            if (label.__n6b86b273ff34fce19d6b804e())
            {
                if (text != "")
                    text += separator;
                text += categoryText;
            }
            if (label.__nef2d127de37b942baad06145())
            {
                if (text != "")
                    text += separator;
                text += valueText;
            }
            if (label.__n7902699be42c8a8e46fbbb45())
            {
                if (text != "")
                    text += separator;
                text += percentText;
            }
        }

        // Text is drawn in the unpadded bounds, minus any legend key, not in the padded box.
        Rectangle textBounds = new Rectangle(left, top, width, height);
        if (categoryInRed || valueInRed)
            color = Color.Red;
        DrawRotatedText(context, label, textBounds, text, rotation, font, color, horizontalAlignment, verticalAlignment);
    }

    /// <summary>
    /// Moves the rectangle so it stays at least ThirdCounter from every chart edge, using the
    /// chart's __n5feceb66ffc86f38d952786c as width and __n6b86b273ff34fce19d6b804e as height. The
    /// right and bottom checks run last, so they win when both edges overflow. For example, width
    /// 500, margin 5, X 480 and width 40 give a Right of 520, above 495, so X becomes 455.
    /// </summary>
    public static void ClampToBounds(ref RectangleF bounds, ChartModel2 chart)
    {
        if (bounds.X < ChartLayoutHelper.ThirdCounter)
            bounds.X = (float)ChartLayoutHelper.ThirdCounter;
        if (bounds.Y < ChartLayoutHelper.ThirdCounter)
            bounds.Y = (float)ChartLayoutHelper.ThirdCounter;
        if (bounds.Right > chart.__n5feceb66ffc86f38d952786c() - ChartLayoutHelper.ThirdCounter)
            bounds.X = chart.__n5feceb66ffc86f38d952786c() - ChartLayoutHelper.ThirdCounter - bounds.Width;
        if (bounds.Bottom > chart.__n6b86b273ff34fce19d6b804e() - ChartLayoutHelper.ThirdCounter)
            bounds.Y = chart.__n6b86b273ff34fce19d6b804e() - ChartLayoutHelper.ThirdCounter - bounds.Height;
    }

    /// <summary>
    /// Maps a separator type to the string returned by TextLineFormatCollection.b. Auto shares the
    /// Comma case, and any unlisted value returns an empty string.
    /// </summary>
    internal static string EnumToText(PaperSize2 separatorType)
    {
        string text = "";
        switch (separatorType)
        {
            case PaperSize2.Auto:
            case PaperSize2.Comma:
                text = TextLineFormatCollection.b("", 15);
                break;
            case PaperSize2.Space:
                text = TextLineFormatCollection.b("", 15);
                break;
            case PaperSize2.Semicolon:
                text = TextLineFormatCollection.b("", 15);
                break;
            case PaperSize2.Period:
                text = TextLineFormatCollection.b("", 15);
                break;
            case PaperSize2.NewLine:
                text = TextLineFormatCollection.b("", 15);
                break;
        }
        return text;
    }

    /// <summary>
    /// Maps the label's own separator type with a different second argument to b. The Auto case
    /// tests four label flags, and unlisted types give an empty string.
    /// </summary>
    internal static string GetCellText(BoundsHolder label)
    {
        PaperSize2 separatorType = label.__n19581e27de7ced00ff1ce50b();
        string text = "";
        switch (separatorType)
        {
            case PaperSize2.Auto:
                if (label.__n6b86b273ff34fce19d6b804e()
                    && label.__n4b227777d4dd1fc61c6f884f()
                    && !label.__nd4735e3a265e16eee03f5971()
                    && !label.__nef2d127de37b942baad06145())
                    text = TextLineFormatCollection.b("", 4);
                else
                    text = TextLineFormatCollection.b("", 4);
                break;
            case PaperSize2.Space:
                text = TextLineFormatCollection.b("", 4);
                break;
            case PaperSize2.Comma:
                text = TextLineFormatCollection.b("", 4);
                break;
            case PaperSize2.Semicolon:
                text = TextLineFormatCollection.b("", 4);
                break;
            case PaperSize2.Period:
                text = TextLineFormatCollection.b("", 4);
                break;
            case PaperSize2.NewLine:
                text = TextLineFormatCollection.b("", 4);
                break;
        }
        return text;
    }

    /// <summary>
    /// Only plain Scatter and Bubble return true. Connected scatter variants and Bubble3D return
    /// false, so those series take their category text from the category lists instead.
    /// </summary>
    internal static bool IsScatterChart(ChartType_Chart chartType)
    {
        if (chartType == ChartType_Chart.Scatter)
            return true;
        if (chartType == ChartType_Chart.Bubble)
            return true;
        return false;
    }

    /// <summary>
    /// Groups chart types into label-position kinds. Line, scatter and bubble types give XY_Value.
    /// Unstacked column, bar, cone, pyramid and cylinder types, and pie types, give Vertical.
    /// Stacked types, area, doughnut, radar and any unlisted type give Horizontal.
    /// </summary>
    internal static LabelPosition2 GetChartCategory(ChartType_Chart chartType)
    {
        switch (chartType)
        {
            case ChartType_Chart.Scatter:
            case ChartType_Chart.ScatterConnectedByCurvesWithDataMarker:
            case ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker:
            case ChartType_Chart.ScatterConnectedByLinesWithDataMarker:
            case ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker:
            case ChartType_Chart.Bubble:
            case ChartType_Chart.Bubble3D:
            case ChartType_Chart.Line:
            case ChartType_Chart.LineStacked:
            case ChartType_Chart.Line100PercentStacked:
            case ChartType_Chart.LineWithDataMarkers:
            case ChartType_Chart.LineStackedWithDataMarkers:
            case ChartType_Chart.Line100PercentStackedWithDataMarkers:
            case ChartType_Chart.Line3D:
            {
                return LabelPosition2.XY_Value;
            }
            case ChartType_Chart.Column:
            case ChartType_Chart.Column3D:
            case ChartType_Chart.Column3DClustered:
            case ChartType_Chart.Bar:
            case ChartType_Chart.Bar3DClustered:
            case ChartType_Chart.Cone:
            case ChartType_Chart.ConicalBar:
            case ChartType_Chart.ConicalColumn3D:
            case ChartType_Chart.Pyramid:
            case ChartType_Chart.PyramidBar:
            case ChartType_Chart.PyramidColumn3D:
            case ChartType_Chart.Cylinder:
            case ChartType_Chart.CylindricalBar:
            case ChartType_Chart.CylindricalColumn3D:
            case ChartType_Chart.Pie:
            case ChartType_Chart.Pie3D:
            case ChartType_Chart.PiePie:
            case ChartType_Chart.PieExploded:
            case ChartType_Chart.Pie3DExploded:
            case ChartType_Chart.PieBar:
            {
                return LabelPosition2.Vertical;
            }
            case ChartType_Chart.Area:
            case ChartType_Chart.AreaStacked:
            case ChartType_Chart.Area100PercentStacked:
            case ChartType_Chart.Area3D:
            case ChartType_Chart.Area3DStacked:
            case ChartType_Chart.Area3D100PercentStacked:
            case ChartType_Chart.BarStacked:
            case ChartType_Chart.Bar100PercentStacked:
            case ChartType_Chart.Bar3DStacked:
            case ChartType_Chart.Bar3D100PercentStacked:
            case ChartType_Chart.ColumnStacked:
            case ChartType_Chart.Column100PercentStacked:
            case ChartType_Chart.Column3DStacked:
            case ChartType_Chart.Column3D100PercentStacked:
            case ChartType_Chart.ConeStacked:
            case ChartType_Chart.Cone100PercentStacked:
            case ChartType_Chart.ConicalBarStacked:
            case ChartType_Chart.ConicalBar100PercentStacked:
            case ChartType_Chart.CylinderStacked:
            case ChartType_Chart.Cylinder100PercentStacked:
            case ChartType_Chart.CylindricalBarStacked:
            case ChartType_Chart.CylindricalBar100PercentStacked:
            case ChartType_Chart.Doughnut:
            case ChartType_Chart.DoughnutExploded:
            case ChartType_Chart.PyramidStacked:
            case ChartType_Chart.Pyramid100PercentStacked:
            case ChartType_Chart.PyramidBarStacked:
            case ChartType_Chart.PyramidBar100PercentStacked:
            case ChartType_Chart.Radar:
            case ChartType_Chart.RadarWithDataMarkers:
            case ChartType_Chart.RadarFilled:
            {
                return LabelPosition2.Horizontal;
            }
            default:
            {
                return LabelPosition2.Horizontal;
            }
        }
    }

    /// <summary>
    /// Anti-aliased text is switched on only when both fill checks hold, and the earlier rendering
    /// hint is put back at the end. Only the absolute rotation chooses the path: 0 draws in place,
    /// 90 draws into a swapped box, and any other angle draws unwrapped text measured against the
    /// box's diagonal.
    /// </summary>
    public static void DrawRotatedText(RenderContext3 context, BoundsHolder label, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
    {
        bool hintChanged = false;
        TextRenderingHint previousHint = context.__ne629fa6598d732768f7c726b();
        if (label.amli().arsw().cxh().arsy().__nd4735e3a265e16eee03f5971()
            && label.amli().arsy().__nd4735e3a265e16eee03f5971())
        {
            hintChanged = true;
            context.__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }

        StringFormat format = new StringFormat();
        format.Alignment = TextMeasurer.vcx(horizontalAlignment);
        format.LineAlignment = TextMeasurer.vcx(verticalAlignment);
        int angle = Math.Abs(rotation);
        if (angle == 0)
        {
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
        }
        else if (angle == 90)
        {
            // The center is computed with integer division, so a width of 101 gives an offset of
            // 50. The rectangle is then rebuilt around the origin with width and height swapped.
            // For example, a 100 by 40 box at (0,0) passes center (50,20) and becomes
            // (-20,-50,40,100), so text wraps along the turned box.
            context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.__n5feceb66ffc86f38d952786c((float)(-rotation));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            // For other angles, wrapping is turned off and the text is measured with a width limit
            // equal to the box diagonal. For example, a 30 by 40 box gives 50. The text is then
            // drawn in a rectangle of its measured size centered on the origin.
            double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, format);
            context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.__n5feceb66ffc86f38d952786c((float)(-rotation));
            RectangleF textBounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
            context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        }

        if (hintChanged)
            context.__n5feceb66ffc86f38d952786c(previousHint);
    }
}
