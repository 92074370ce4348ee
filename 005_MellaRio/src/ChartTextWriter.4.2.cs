using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

using Spire.License;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;


internal partial class ChartTextWriter
{
    internal static string[][] RecordAttributes;
    
    /// <summary>
    /// Writes an element with the attributes of a record.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="index">Index of the record.</param>
    internal static void WriteRecordElement(XmlWriter writer, int index)
    {
        writer.WriteStartElement("", "r");
        if (RecordAttributes[index][0] != "")
            writer.WriteAttributeString("", RecordAttributes[index][0].ToString());
        if (RecordAttributes[index][1] != "")
            writer.WriteAttributeString("", RecordAttributes[index][1].ToString());
        if (RecordAttributes[index][2] != "")
            writer.WriteAttributeString("", RecordAttributes[index][2].ToString());
        writer.WriteEndElement();
    }

    internal static void WriteRecordElementAlt(XmlWriter writer, int index)
    {
        writer.WriteStartElement("", "");
        if (RecordAttributes[index][0] != "")
            writer.WriteAttributeString("", RecordAttributes[index][0].ToString());
        if (RecordAttributes[index][1] != "")
            writer.WriteAttributeString("", RecordAttributes[index][1].ToString());
        if (RecordAttributes[index][2] != "")
            writer.WriteAttributeString("", RecordAttributes[index][2].ToString());
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes autofill properties.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="fill">Autofill properties of an AutoShape.</param>
    /// <param name="serializer">Serializer of the workbook that contains an AutoShape.</param>
    /// <param name="relations">Collection of Relations.</param>
    internal static void WriteShapeFill(XmlWriter writer, ShapeFill fill, WorkbookSerializer serializer, RelationsCollection relations)
    {
        if (writer == null)
            throw new System.ArgumentNullException("writer");

        if (fill == null)
            return;

        ShapeFillType type = fill.FillType;

        switch (type)
        {
            case ShapeFillType.SolidColor:
                WriteColorOrTheme(writer, fill.GetForeColorObject(), false, serializer.GetWorkbook(), 1 - fill.Transparency);
                break;
            case ShapeFillType.Gradient:
                WriteGradientFill(writer, fill, serializer.GetWorkbook());
                break;
            case ShapeFillType.Picture:
                WriteBlipFill(writer, fill.Picture, serializer, relations, fill);
                break;
            case ShapeFillType.Texture:
                WriteBlipFill(writer, fill, serializer, relations);
                break;
            case ShapeFillType.Pattern:
                WriteGradientPattern(writer, fill.GetForeColorObject(), false, fill.GetBackColorObject(), false, fill.Pattern, serializer.GetWorkbook());
                break;
        }
    }


    /// <summary>
    /// Writes text area to file.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="textArea">Text area.</param>
    /// <param name="book">Excel file.</param>
    /// <param name="relations">Collection of Relations.</param>
    /// <param name="rotationAngle">Angle in degrees to which the positive X axis is to be rotated around the z-axis.</param>
    public static void WriteChartTextArea(XmlWriter writer, IChartTextArea textArea, XlsWorkbook book, RelationsCollection relations, double rotationAngle)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (textArea == null)
            throw new ArgumentNullException("textArea");

        XlsChartTextArea area = textArea as XlsChartTextArea;
        WorkbookSerializer dataHolder = book.DataHolder;

        writer.WriteStartElement("", "txPr");

        if (area.HasText)
            WriteChartTextArea(writer, textArea, book, rotationAngle);

        WriteChartLayout(writer, textArea);
        WriteTextAreaProperties(writer, textArea);
        WriteFillBorder(writer, textArea.FrameFormat, dataHolder, relations, false, false);

        if (area.ParagraphType == ChartParagraphType.Default)
            WriteTextBody(writer, textArea, book, rotationAngle);

        writer.WriteEndElement();
    }

    public static void WriteStringElement(XmlWriter writer, string prefix, string uri)
    {
        WriteElementWithAttribute(writer, prefix, "", uri);
    }

    public static void WriteElementWithAttribute(XmlWriter writer, string prefix, string nodeName, string uri)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (prefix == null)
            throw new ArgumentNullException("prefix");
        if (uri == null)
            throw new ArgumentNullException("uri");

        writer.WriteStartElement(prefix, nodeName);
        writer.WriteAttributeString("", uri);
        writer.WriteEndElement();
    }


    /// <summary>
    /// Writes XML node.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="name">Name of XML node.</param>
    /// <param name="value">Value of XML node.</param>
    public static void WriteBoolElement(XmlWriter writer, string name, bool value)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (name == null)
            throw new ArgumentNullException("name");

        string val;
        if (value)
            val = "1";
        else val = "0";

        writer.WriteStartElement(name, "");
        writer.WriteAttributeString("", val);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes border of an AutoShape.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="border">Border of an AutoShape.</param>
    /// <param name="book">Excel file.</param>
    public static void WriteChartBorder(XmlWriter writer, IChartBorder border, IWorkbook book)
    {
        WriteChartBorder(writer, border as XlsChartBorder, false, book, false);
    }
    
    /// <summary>
    /// Writes border properties.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="color">Border color.</param>
    /// <param name="isAuto">Show color automatically.</param>
    /// <param name="prefix">Value written after the color.</param>
    /// <param name="node">Body of XML node.</param>
    /// <param name="book">Excel file.</param>
    /// <param name="transparency">Border transparency.</param>
    public static void WriteColorElement(XmlWriter writer, Color color, bool isAuto,
                      string prefix, string node, IWorkbook book, double transparency)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (node == null || node.Length == 0)
        {
            WriteColorOrTheme(writer, (OColor)color, isAuto, book, transparency);
        }
        else
        {
            OColor gridColors = new OColor(ColorConstants.DefaultColor);

            WriteFillColor(writer, (OColor)color, isAuto, gridColors, isAuto, node, book, transparency);
        }

        WriteElementWithAttribute(writer, "", "", prefix);
    }

    /// <summary>
    /// Writes border properties.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="gridColor">Color of grid border.</param>
    /// <param name="isAuto">Show grid color automatically.</param>
    /// <param name="gridSeconColor">Second color of grid border.</param>
    /// <param name="isSecondAuto">Show second color automatically.</param>
    /// <param name="nodeName">Value of the fill attribute.</param>
    /// <param name="book">Excel file.</param>
    /// <param name="transparency">Transparency.</param>
    public static void WriteFillColor(XmlWriter writer, OColor gridColor, bool isAuto,
                      OColor gridSeconColor, bool isSecondAuto, string nodeName,
                      IWorkbook book, double transparency)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (nodeName == null)
            throw new ArgumentOutOfRangeException("nodeName");
        if (nodeName.Length == 0)
            throw new ArgumentOutOfRangeException("nodeName");

        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", nodeName);

        if (!isAuto)
        {
            writer.WriteStartElement("", "");
            WriteColorTransparency(writer, gridColor.GetRgb(book), transparency);
            writer.WriteEndElement();
        }
        if (!isSecondAuto)
        {
            writer.WriteStartElement("", "");
            WriteColorTransparency(writer, gridSeconColor.GetRgb(book), transparency);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }


    //Writes pattern fill with its colors.
    public static void WriteGradientPattern(XmlWriter writer, OColor color, bool isAuto, OColor secondColor, bool isSecondAuto, GradientPatternType pattern, IWorkbook book)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement("", "pattern");
        XLSXGradientPattern gradientPattern = (XLSXGradientPattern)pattern;
        writer.WriteAttributeString("pattern", gradientPattern.ToString());

        if (!isAuto)
        {
            writer.WriteStartElement("", "color");
            WriteColor(writer, color.GetRgb(book));
            writer.WriteEndElement();
        }
        if (!isSecondAuto)
        {
            writer.WriteStartElement("", "color");
            WriteColor(writer, secondColor.GetRgb(book));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    #region Color Writer
    /// <summary>
    /// Writes color properties.
    /// </summary>
    /// <param name="writer">XML writer.</param>
    /// <param name="color">Ccolor of an AutoShape.</param>
    /// <param name="isAuto">Show color automatically.</param>
    /// <param name="book">Excel file.</param>
    /// <param name="transparency">Transparency.</param>
    public static void WriteColorOrTheme(XmlWriter writer, OColor color, bool isAuto,
                      IWorkbook book, double transparency)
    {
        WriteColorValue(writer, color, isAuto, book, transparency, false);
    }

    public static void WriteColorValue(XmlWriter writer, OColor color, bool isAuto,
        IWorkbook book, double transparency, bool isChart)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (color == (OColor)ColorConstants.EmptyColor)
            return;

        if (color.ColorType == ColorType.Indexed && color.Value == 65)
            return;

        if (isAuto)
            return;

        writer.WriteStartElement("", "a");

        WriteColorTransparency(writer, color.GetRgb(book), transparency);

        writer.WriteEndElement();
    }
    #endregion

    #region Core Color Writers

    public static void WriteColor(XmlWriter writer, Color color)
    {
        WriteColorTransparency(writer, color, -1);
    }

    public static void WritePaletteColor(XmlWriter writer, ExcelColors color, IWorkbook book)
    {
        WriteColorTransparency(writer, book.GetPaletteColor(color), -1);
    }

    public static void WriteColorTransparency(XmlWriter writer, Color color, double transparency)
    {
        int alpha = System.Convert.ToInt32(transparency * 100000);
        WriteColorAndSizes(writer, color, alpha, -1, -1);

    }
    #endregion
}
