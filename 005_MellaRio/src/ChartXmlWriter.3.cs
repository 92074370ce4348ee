/*
 * Writes a chart element's fill, line, effect and 3D settings as a DrawingML c:spPr element
 * through an XmlWriter. The WriteChartFill overloads default the three border flags to false and
 * resolve the chart's context and relations before handing off to WriteChartFillData, which emits
 * fill, border, effects and 3D format in that order inside one spPr element. WriteShadow chooses
 * exactly one effect writer by priority, and the preset-based inner shadow path reads attribute
 * strings from the shared PresetValues table.
 */
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Drawing;
using System.Xml;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Preset shadow attribute table indexed by zero-based preset index, where column 0 feeds algn,
    /// column 1 dist and column 2 dir; an empty string in column 1 or 2 makes the writer omit that
    /// attribute.
    /// </summary>
    internal static string[][] PresetValues;

    public static void WriteChartFill(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool borderArg1)
    {
        WriteChartFill(writer, fillBorder, chart, borderArg1, false);
    }

    public static void WriteChartFill(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool borderArg1, bool borderArg2)
    {
        WriteChartFill(writer, fillBorder, chart, borderArg1, borderArg2, false);
    }

    /// <summary>
    /// A null fillBorder writes nothing, not even an empty spPr, while a null writer or chart
    /// throws before any output.
    /// </summary>
    public static void WriteChartFill(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool borderArg1, bool borderArg2, bool borderArg3)
    {
        WorksheetDataHolder dataHolder;
        ChartContext context;
        RelationsCollection relationsCollection;

        if (writer == null)
        {
            throw new ArgumentNullException("worksheet");
        }
        if (chart == null)
        {
            throw new ArgumentNullException("chart");
        }
        if (fillBorder == null)
        {
            return;
        }
        dataHolder = chart.DataHolder;
        context = dataHolder.uxu();
        relationsCollection = chart.Relations;
        WriteChartFillData(writer, fillBorder, context, relationsCollection, borderArg1, borderArg2, borderArg3);
    }

    public static void WriteChartFillData(XmlWriter writer, IChartFillBorder fillBorder, ChartContext context, RelationsCollection relations, bool borderArg1, bool borderArg2)
    {
        WriteChartFillData(writer, fillBorder, context, relations, borderArg1, borderArg2, false);
    }

    /// <summary>
    /// The spPr element is closed on every path that opens it, because failures inside the fill and
    /// border steps are caught and ignored rather than propagated.
    /// </summary>
    public static void WriteChartFillData(XmlWriter writer, IChartFillBorder fillBorder, ChartContext context, RelationsCollection relations, bool borderArg1, bool borderArg2, bool borderArg3)
    {
        IGradientFill gradientFill;
        XlsChartBorder xlsChartBorder;
        IShadow shadow;
        IShadow shadow2;
        IFormat3D format3D;

        if (writer == null)
        {
            throw new ArgumentNullException("worksheet");
        }
        if (fillBorder == null)
        {
            return;
        }
        writer.WriteStartElement("c", "spPr");
        if (fillBorder.HasInterior)
        {
            // && binds tighter than ||, so this reads as UseDefaultFormat, or a None pattern with
            // a Pattern or SolidColor fill type; inside it, noFill is written only for a None
            // pattern, so a default format with any other pattern writes no fill element at all.
            if (fillBorder.Interior.UseDefaultFormat || fillBorder.Interior.Pattern == MellaRio.ExcelPatternType.None && (fillBorder.Fill.FillType == MellaRio.ShapeFillType.Pattern || fillBorder.Fill.FillType == MellaRio.ShapeFillType.SolidColor))
            {
                if (fillBorder.Interior.Pattern == MellaRio.ExcelPatternType.None)
                {
                    writer.WriteElementString("c", "noFill", string.Empty);
                }
            }
            else
            {
                try
                {
                    // Only gradient fills are serialized here; a Fill of any other type that
                    // reaches this branch produces no fill element.
                    gradientFill = (fillBorder.Fill as IGradientFill);
                    if (gradientFill != null)
                    {
                        WriteShapeFill(writer, gradientFill, context, relations);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        if (fillBorder.HasLineProperties)
        {
            try
            {
                xlsChartBorder = fillBorder.LineProperties;
                // Border output is skipped when the line properties are null or marked to use the
                // default format, leaving the line to the consumer's default.
                if (xlsChartBorder != null && !xlsChartBorder.UseDefaultFormat)
                {
                    WriteBorder(writer, xlsChartBorder, borderArg1, (IWorkbook)context.alna(), borderArg2, borderArg3);
                }
            }
            catch (Exception)
            {
            }
        }
        if (!fillBorder.HasShadow || fillBorder.Shadow.HasCustomStyle)
        {
            shadow = fillBorder.Shadow;
            WriteShadow(writer, shadow, fillBorder.Shadow.HasCustomStyle);
        }
        else
        {
            shadow2 = fillBorder.Shadow;
            WriteShadow(writer, shadow2, fillBorder.Shadow.HasCustomStyle);
        }
        // The 3D format is written last, after the effect list, keeping the child order fill,
        // line, effects, 3D.
        if (fillBorder.HasFormat3D)
        {
            format3D = fillBorder.Format3D;
            Write3DFormat(writer, format3D);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Effects are checked in the fixed order inner, outer, perspective, soft edge, and only the
    /// first non-zero one is written. Inner and outer types are shifted down by one to a zero-based
    /// preset index, so an inner type of 3 selects PresetValues[2]; the perspective type is passed
    /// unshifted. With every field zero, an empty a:effectLst is written.
    /// </summary>
    internal static void WriteShadow(XmlWriter writer, IShadow shadow, bool isCustom)
    {
        int shadowInnerType;
        int shadowOuterType;
        int shadowPerspectiveType;
        int softEdge;

        if (shadow.ShadowInnerType != 0)
        {
            shadowInnerType = (int)shadow.ShadowInnerType - 1;
            WriteInnerShadow(writer, shadowInnerType, isCustom, shadow);
            return;
        }
        if (shadow.ShadowOuterType != 0)
        {
            shadowOuterType = (int)shadow.ShadowOuterType - 1;
            WriteShadowEffect(writer, shadowOuterType, isCustom, shadow);
            return;
        }
        if (shadow.ShadowPrespectiveType != 0)
        {
            shadowPerspectiveType = (int)shadow.ShadowPrespectiveType;
            WriteGlowEffect(writer, shadowPerspectiveType, isCustom, shadow);
            return;
        }
        if (shadow.SoftEdge != 0)
        {
            softEdge = shadow.SoftEdge;
            WriteSoftEdge(writer, softEdge, shadow);
            return;
        }
        writer.WriteElementString("a", "effectLst", string.Empty);
    }

    /// <summary>
    /// Two nested elements are opened and closed in matching order; the attribute is added only
    /// when softEdge is non-zero, and its value is read again from shadow.SoftEdge rather than from
    /// the parameter.
    /// </summary>
    internal static void WriteSoftEdge(XmlWriter writer, int softEdge, IShadow shadow)
    {
        int radius;

        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");
        if (softEdge != 0)
        {
            radius = shadow.SoftEdge;
            writer.WriteAttributeString("", radius.ToString());
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Custom shadows take blurRad, dist and dir from the shadow itself, while preset shadows take
    /// algn, dist and dir from the PresetValues row at presetIndex, so presetIndex must be a valid
    /// row of that table.
    /// </summary>
    internal static void WriteInnerShadow(XmlWriter writer, int presetIndex, bool isCustom, IShadow shadow)
    {
        int blur;
        int distance;
        int angle;
        Color color;
        int argb;
        int transparency;

        writer.WriteStartElement("a", "effectLst");
        writer.WriteStartElement("a", "outerShdw");
        if (isCustom)
        {
            blur = shadow.Blur;
            writer.WriteAttributeString("blurRad", blur.ToString());
        }
        else
        {
            writer.WriteAttributeString("algn", PresetValues[presetIndex][0].ToString());
        }
        if (isCustom)
        {
            distance = shadow.Distance;
            writer.WriteAttributeString("dist", distance.ToString());
        }
        else if (!PresetValues[presetIndex][1].Equals(""))
        {
            writer.WriteAttributeString("dist", PresetValues[presetIndex][1].ToString());
        }
        if (isCustom)
        {
            angle = shadow.Angle;
            writer.WriteAttributeString("dir", angle.ToString());
        }
        else if (!PresetValues[presetIndex][2].Equals(""))
        {
            writer.WriteAttributeString("dir", PresetValues[presetIndex][2].ToString());
        }
        writer.WriteStartElement("a", "srgbClr");
        color = shadow.Color;
        // Masking with 0xFFFFFF drops the alpha byte before writing hex, so Color.Red (ARGB
        // 0xFFFF0000) is written as FF0000.
        argb = (color.ToArgb() & 0xFFFFFF);
        writer.WriteAttributeString("val", argb.ToString("X"));
        // Custom shadows write an alpha child only for non-zero transparency; preset shadows add
        // their extra child for every index except 6.
        if (isCustom)
        {
            if (shadow.Transparency != 0)
            {
                writer.WriteStartElement("a", "alpha");
                transparency = shadow.Transparency;
                writer.WriteAttributeString("val", transparency.ToString());
                writer.WriteEndElement();
            }
        }
        else if (presetIndex != 6)
        {
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", "");
            writer.WriteEndElement();
        }
        // Closes srgbClr, outerShdw and effectLst in that order, balancing the three elements
        // opened above.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
