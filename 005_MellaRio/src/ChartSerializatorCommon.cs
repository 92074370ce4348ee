/*
 * Writes a chart element's shape properties as a DrawingML spPr element, in this order: fill,
 * border line, shadow effect, then 3D format. The public entry points go from a chart to its
 * package context and relations, and all of them end in SerializeChartBorderData. That method
 * hands the work to WriteFill, WriteBorder, SerializeShadow and WriteFormat3D. Shadows without a
 * custom style take their values from the two static preset tables, where each row is one preset
 * and each column position maps to one XML attribute. The two shadow writers close every element
 * they open, so the writer is left balanced.
 */
using System;
using System.Xml;
using System.Drawing;
using MellaRio.Core.Interfaces;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartSerializatorCommon
{
    /// <summary>
    /// Shadow presets.
    /// </summary>
    internal static string[][] OuterShadowAttributes = new string[][] {
    new string[] {"false", "0", "45", "20000", "35000", "64000","transparent"},
    new string[] {"false", "0", "135", "20000", "35000", "64000","transparent"},
    new string[] {"true", "0", "0", "25400", "19000", "100000","accent1"},
    new string[] {"true", "0", "0", "12700", "25000", "63000","accent1"},
    new string[] {"true", "0", "0", "63500", "19000", "56000","accent1"},
    new string[] {"true", "50800", "45", "88900", "0", "43000","accent1"},
    new string[] {"true", "0", "45", "88900", "-50000", "50000","accent1"},
    new string[] {"true", "50800", "135", "88900", "-50000", "50000","accent1"},
    new string[] {"true", "50800", "45", "88900", "-50000", "50000","accent1"},
    new string[] {"true", "38100", "0", "50800", "-1000000","2000000","accent1"},
    new string[] {"true", "12700", "0", "50800", "50000", "50000","accent1"},
    new string[] {"true", "0", "45", "6350", "40000", "60000","accent1"},
    new string[] {"true", "25400", "0", "50800", "10000", "50000","accent1"},
    new string[] {"true", "190500", "225", "254000", "-10000", "23000","accent1"},
    new string[] {"true", "38100", "45", "50800", "-50000", "60000","accent1"}
    };

    /// <summary>
    /// Shadow presets.
    /// </summary>
    internal static string[][] InnerShadowAttributes = new string[][] {
        new string[] {"false", "invTL", "6", "121000", "0", "27000","transparent"},
        new string[] {"false", "invBR", "6", "121000", "0", "27000","transparent"},
        new string[] {"false", "ctr", "0", "38000", "750000", "20000","accent1"},
        new string[] {"false", "ctr", "0", "83000", "1000000", "0","accent1"},
        new string[] {"false", "ctr", "0", "83000", "750000", "13000","accent1"},
        new string[] {"false", "ctr", "0", "95000", "500000", "12000","accent1"},
        new string[] {"false", "ctr", "8", "90000", "600000", "60000","accent1"},
        new string[] {"false", "ctr", "8", "77000", "350000", "0","accent1"},
        new string[] {"false", "ctr", "8", "83000", "600000", "0","accent1"},
        new string[] {"false", "l", "6", "100000", "600000", "0","accent1"},
        new string[] {"false", "r", "6", "100000", "800000", "0","accent1"},
        new string[] {"false", "b", "6", "75000", "1300000", "1000000","accent1"},
        new string[] {"false", "t", "6", "87000", "500000", "0","accent1"},
        new string[] {"false", "ctr", "1", "35000", "21000", "50000","accent1"},
        new string[] {"false", "l", "6", "100000", "600000", "0","accent1"},
    };

    /// <summary>
    /// Calls SerializeChartBorderFromChart with autoColor turned off.
    /// </summary>
    public static void SerializeChartBorder(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool outLineExist)
    {
        SerializeChartBorderFromChart( writer,  fillBorder,  chart, outLineExist, false);
    }

    /// <summary>
    /// Takes the package context from the chart's data holder and the relations from the chart,
    /// then writes through SerializeChartBorderData.
    /// </summary>
    public static void SerializeChartBorderFromChart(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool outLineExist, bool autoColor)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (chart == null)
            throw new ArgumentNullException("chart");

        // A null fillBorder writes nothing at all, not even an empty spPr. A null writer or chart
        // throws instead.
        if (fillBorder == null)
            return;

        FileDataHolder dataHolder = chart.DataHolder;
        ChartContext builder = dataHolder.Package;
        RelationsCollection relations = chart.Relations;
        SerializeChartBorderData(writer, fillBorder, builder, relations, outLineExist, autoColor);
    }

    /// <summary>
    /// Writes exactly one spPr element unless fill is null. Any exception while writing the fill or
    /// the border is caught and dropped, so the shadow and 3D parts are still written after it. The
    /// output then holds whatever the failing call wrote before it threw.
    /// </summary>
    public static void SerializeChartBorderData(XmlWriter writer, IChartFillBorder fill, ChartContext builder, RelationsCollection relations, bool outlineExist, bool autoColor)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (fill == null)
            return;

        writer.WriteStartElement("spPr", "");

        //write fill
        if (fill.HasInterior)
        {
            // This branch covers an interior left at its default format. It also covers an
            // interior with no pattern whose fill type is pattern or solid colour. Fills in this
            // branch are never passed to WriteFill.
            if (fill.Interior.UseDefaultFormat
                || (fill.Interior.Pattern == MellaRio.ExcelPatternType.None
                    && (fill.Fill.FillType == MellaRio.ShapeFillType.Pattern
                        || fill.Fill.FillType == MellaRio.ShapeFillType.SolidColor)))
            {
                // Only a None pattern writes an explicit noFill here. A default-format interior
                // with any other pattern writes no fill element at all.
                if (fill.Interior.Pattern == MellaRio.ExcelPatternType.None)
                    writer.WriteElementString("noFill", "a", string.Empty);
            }
            else
            {
                try
                {
                    // WriteFill runs only for ShapeFillImpl fills; any other implementation is
                    // skipped without output.
                    ShapeFillImpl filldata = fill.Fill as ShapeFillImpl;
                    if (filldata != null)
                        WriteFill(writer, filldata, builder, relations);
                }
                catch (Exception)
                {
                }
            }
        }

        //write border
        try
        {
            if (fill.HasLineProperties)
            {
                //check if border properties have default value
                MellaRio.Core.Spreadsheet.Charts.XlsChartBorder XlsBorder = fill.LineProperties;
                // A line left at its default format writes nothing for the border.
                if (XlsBorder.UseDefaultFormat == false)
                {
                    // The workbook from the package context is passed as IWorkbook. The as-cast
                    // gives null if the object is of another type.
                    WriteBorder(writer, XlsBorder, outlineExist, builder.GetWorkbook() as MellaRio.Core.IWorkbook, autoColor);
                }

            }
        }
        catch (Exception)
        {
        }

        //write shadow
        MellaRio.Core.Interfaces.IShadow shadow = fill.Shadow;
        // This runs for every non-null fill. With no shadow kind set, SerializeShadow still writes
        // an empty effectLst.
        SerializeShadow(writer, shadow, fill.Shadow.HasCustomStyle);

        // The 3D format is written only when the fill says it has one, and it comes after the
        // shadow inside spPr.
        if (fill.HasFormat3D)
        {
            //write 3d
            MellaRio.Core.Interfaces.IFormat3D format3D = fill.Format3D;
            WriteFormat3D(writer, format3D);
        }


        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes at most one shadow kind, tested in the order inner, outer, perspective. For example,
    /// a shadow with both an inner and an outer type set is written as inner only.
    /// </summary>
    internal static void SerializeShadow(XmlWriter writer, MellaRio.Core.Interfaces.IShadow shadow, bool customStyle)
    {
        if ( shadow.ShadowInnerType != MellaRio.XLSXChartShadowInnerType.NoShadow )
        {
            // The enum value minus one gives the preset row, so an inner type with value 1 reads
            // row 0 of InnerShadowAttributes.
            int iindex = (int)shadow.ShadowInnerType - 1;// Excludes shadow type 'None'
            WriteInnerShadow(writer, iindex, customStyle, shadow);
        }
        else if ( shadow.ShadowOuterType != MellaRio.XLSXChartShadowOuterType.NoShadow )
        {
            // Same offset for outer types; WriteOuterShadow reads its row from
            // OuterShadowAttributes.
            int oindex = (int)shadow.ShadowOuterType - 1;// Excludes shadow type 'None'
            WriteOuterShadow(writer, oindex, customStyle, shadow);
        }
        else if ( shadow.ShadowPrespectiveType != MellaRio.XLSXChartPrespectiveType.NoShadow )
        {
            // Unlike the other two kinds, the perspective value is passed on without subtracting
            // one.
            int pindex = (int)shadow.ShadowPrespectiveType;
            WriteShadow(writer, pindex, customStyle, shadow);
        }
        else
        { 
            writer.WriteElementString("effectLst", "a", string.Empty); 
        }
    }

    /// <summary>
    /// Writes one effectLst holding a single shadow element. With customStyle set, blur, distance
    /// and angle come from the shadow object. Otherwise columns 0, 1 and 2 of the
    /// InnerShadowAttributes row give blurRad, dist and dir.
    /// </summary>
    internal static void WriteInnerShadow(XmlWriter writer, int effId, bool customStyle, MellaRio.Core.Interfaces.IShadow shadow)
    {
        writer.WriteStartElement("effectLst", "a");
        writer.WriteStartElement("outerShdw", "a");

        if (customStyle)
        { writer.WriteAttributeString("blurRad", shadow.Blur.ToString()); }
        else
        { writer.WriteAttributeString("blurRad", InnerShadowAttributes[effId][0].ToString()); }

        // In preset mode, a cell holding the text "true" leaves out its attribute; blurRad is
        // written from column 0 without this check.
        if (customStyle)
        { writer.WriteAttributeString("dist", shadow.Distance.ToString()); }
        else if (!InnerShadowAttributes[effId][1].Equals("true"))
        { writer.WriteAttributeString("dist", InnerShadowAttributes[effId][1].ToString()); }

        if (customStyle)
        { writer.WriteAttributeString("dir", shadow.Angle.ToString()); }
        else if (!InnerShadowAttributes[effId][2].Equals("true"))
        { writer.WriteAttributeString("dir", InnerShadowAttributes[effId][2].ToString()); }

        writer.WriteStartElement("srgbClr", "a");
        // Masking with 0x00ffffff drops the alpha byte of the ARGB value. For example, opaque red
        // 0xFFFF0000 becomes ff0000, written as lowercase hex.
        writer.WriteAttributeString("val", (shadow.Color.ToArgb() & 0x00ffffff).ToString("x"));
        if (customStyle)
        {
            // A custom style writes alpha only when Transparency is nonzero, and it passes the raw
            // value unchanged.
            if (shadow.Transparency != 0)
            {
                writer.WriteStartElement("alpha", "a");
                writer.WriteAttributeString("val", (shadow.Transparency).ToString());
                writer.WriteEndElement();
            }
        }
        else if (effId != 6)
        {
            // Preset alpha is fixed at 40000 for every row except row 6, which gets no alpha
            // element.
            writer.WriteStartElement("alpha", "a");
            writer.WriteAttributeString("val", "40000");
            writer.WriteEndElement();
        }
        // Closes srgbClr; the next two lines close the shadow element and then effectLst.
        writer.WriteEndElement();

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Follows the same layout as WriteInnerShadow but reads OuterShadowAttributes. Columns 0 to 5
    /// give blurRad, sx, sy, dist, dir and algn, and a "true" cell skips that attribute except for
    /// blurRad. Column 6 gives rotWithShape.
    /// </summary>
    internal static void WriteOuterShadow(XmlWriter writer, int effId, bool customStyle, MellaRio.Core.Interfaces.IShadow shadow)
    {
        writer.WriteStartElement("effectLst", "a");
        writer.WriteStartElement("innerShdw", "a");

        if (customStyle)
        { writer.WriteAttributeString("blurRad", shadow.Blur.ToString()); }
        else
        { writer.WriteAttributeString("blurRad", OuterShadowAttributes[effId][0].ToString()); }

        if (customStyle)
        {
            // A custom style uses the one Size value for both sx and sy, so scaling is the same on
            // both axes.
            writer.WriteAttributeString("sx", shadow.Size.ToString());
            writer.WriteAttributeString("sy", shadow.Size.ToString());
        }
        else
        {
            if (!OuterShadowAttributes[effId][1].Equals("true"))
            { writer.WriteAttributeString("sx", OuterShadowAttributes[effId][1].ToString()); }
            if (!OuterShadowAttributes[effId][2].Equals("true"))
            { writer.WriteAttributeString("sy", OuterShadowAttributes[effId][2].ToString()); }
        }

        if (customStyle)
        { writer.WriteAttributeString("dist", shadow.Distance.ToString()); }
        else if (!OuterShadowAttributes[effId][3].Equals("true"))
        { writer.WriteAttributeString("dist", OuterShadowAttributes[effId][3].ToString()); }

        if (customStyle)
        { writer.WriteAttributeString("dir", shadow.Angle.ToString()); }
        else if (!OuterShadowAttributes[effId][4].Equals("true"))
        { writer.WriteAttributeString("dir", OuterShadowAttributes[effId][4].ToString()); }

        // algn is always taken from the preset row, even when customStyle is set, so effId must be
        // a valid row in both modes.
        if (!OuterShadowAttributes[effId][5].Equals("true"))
        { writer.WriteAttributeString("algn", OuterShadowAttributes[effId][5].ToString()); }

        // rotWithShape is always written from column 6 of the row, with no "true" check.
        writer.WriteAttributeString("rotWithShape", OuterShadowAttributes[effId][6].ToString());

        writer.WriteStartElement("srgbClr", "a");
        writer.WriteAttributeString("val", (shadow.Color.ToArgb() & 0x00ffffff).ToString("x"));

        if (customStyle)
        {
            if (shadow.Transparency != 0)
            {
                writer.WriteStartElement("alpha", "a");
                writer.WriteAttributeString("val", (shadow.Transparency).ToString());
                writer.WriteEndElement();
            }
        }
        else
        {
            // Preset outer shadows always get alpha 40000, and no row is exempt.
            writer.WriteStartElement("alpha", "a");
            writer.WriteAttributeString("val", "40000");
            writer.WriteEndElement();
        }
        writer.WriteEndElement();

        // Closes the shadow element and then effectLst, which matches the two opening calls at the
        // top.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
