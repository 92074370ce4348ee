/*
 * Reads chart shadow, 3D perspective and gradient-stop settings from chart XML and turns them into
 * ChartShadow values and enum types. The outer and inner shadow readers first match attribute
 * strings against row tables shared with ChartXmlWriter to pick a preset type. They then scale the
 * numeric attributes into ChartShadow fields and walk the child color elements, passing scheme and
 * preset colors to ReadShadowChildren for their alpha. Readers that parse children move the shared
 * XmlReader past the element they handle, so callers must place it on that element's start tag and
 * must not assume it stays there. The small helpers read a val attribute and fall back to a
 * default when it is missing.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Xml;

internal partial class ChartBorderReader
{
    /// <summary>
    /// Marker returned by ClassifyGradientStops when the stop pattern fits neither the one-color
    /// case nor the two-color case; it is the cast of -1.
    /// </summary>
    private const GradientColorType UnknownGradientColorType = (GradientColorType)(-1);

    /// <summary>
    /// Picks the outer shadow type from rotateWithShape alone, copies the scaled numbers into
    /// shadow, then reads the color children of the element the reader is on. The other strings
    /// only supply values. An empty blur, dist or dir gives 0, and an empty size gives 100.
    /// </summary>
    internal static XLSXChartShadowOuterType ReadOuterShadow(string blur, string size, string dist, string dir, string rotateWithShape, string alignment, ChartShadow shadow, XmlReader reader, WorksheetReader2 styleColorHelper)
    {
        XLSXChartShadowOuterType type = XLSXChartShadowOuterType.None;
        // Searches column 5 of each table row. Row i maps to enum value i + 1, so a value that
        // matches no row leaves the result at None.
        for (int i = 0; i < ChartXmlWriter.ShadowAttributeTable.GetLength(0); i++)
        {
            if (rotateWithShape.Equals(ChartXmlWriter.ShadowAttributeTable[i][5]))
            {
                int typeValue = i + 1;
                type = (XLSXChartShadowOuterType)typeValue;
                break;
            }
        }
        shadow.HasCustomStyle = true;
        // Integer division drops the remainder. For example, blur "38100" becomes 3 and "12000"
        // becomes 0. Convert.ToInt32 throws FormatException on text that is not numeric.
        shadow.Blur = blur != FormatDefine.EmptyFormatString ? Convert.ToInt32(blur) / 12700 : 0;
        shadow.Size = size != FormatDefine.EmptyFormatString ? Convert.ToInt32(size) / 1000 : 100;
        shadow.Distance = dist != FormatDefine.EmptyFormatString ? Convert.ToInt32(dist) / 12700 : 0;
        // For example, dir "2700000" gives Angle 45.
        shadow.Angle = dir != FormatDefine.EmptyFormatString ? Convert.ToInt32(dir) / 60000 : 0;
        // Moves off the shadow's start tag onto its first child. The loop below stops at the first
        // EndElement at that level, which is the shadow's own closing tag.
        reader.Read();
        while (true)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case FormatDefine.XlsChartSchemeClr:
                        if (reader.MoveToAttribute(FormatDefine.XlsValAttribute))
                        {
                            string val = reader.Value;
                            shadow.Color = styleColorHelper.GetNamedColor(val);
                        }
                        reader.MoveToElement();
                        // Reads the alpha child of the color element and moves the reader past it,
                        // so the loop resumes at the next sibling.
                        ReadShadowChildren(reader, shadow);
                        break;
                    case FormatDefine.XlsChartPrstClr:
                        if (reader.MoveToAttribute(FormatDefine.XlsValAttribute))
                        {
                            string val = reader.Value;
                            shadow.Color = styleColorHelper.GetNamedColor(val);
                        }
                        reader.MoveToElement();
                        ReadShadowChildren(reader, shadow);
                        break;
                    case FormatDefine.XlsChartSrgbClr:
                        if (reader.MoveToAttribute(FormatDefine.XlsValAttribute))
                        {
                            string val = reader.Value;
                            // The val text is read as hex. For example, "FF0000" becomes 16711680.
                            // Text that is not hex throws FormatException.
                            int value = Int32.Parse(val, System.Globalization.NumberStyles.HexNumber);
                            shadow.Color = ColorConstants.FromRgb(value);
                        }
                        reader.MoveToElement();
                        if (!reader.IsEmptyElement)
                        {
                            reader.Read();
                            while (reader.NodeType != XmlNodeType.EndElement)
                            {
                                if (reader.NodeType != XmlNodeType.Element)
                                {
                                    reader.Skip();
                                    continue;
                                }
                                if (reader.LocalName == FormatDefine.XlsAlphaTag)
                                {
                                    if (reader.MoveToAttribute(FormatDefine.XlsValAttribute))
                                    {
                                        // Division runs before subtraction. For example, val
                                        // "40000" gives 100 - 40 = 60, and "100000" gives 0.
                                        shadow.Transparency = 100 - (Convert.ToInt32(reader.Value)) / 1000;
                                    }
                                    else
                                    {
                                        // With no val the field is set to 100000, which lies
                                        // outside the 0 to 100 range the branch above produces.
                                        shadow.Transparency = 100000;
                                    }
                                }
                                else
                                {
                                    reader.Skip();
                                }
                            }
                        }
                        // Moves past the srgb element's closing tag, or past the element itself
                        // when it is empty.
                        reader.Read();
                        break;
                    default:
                        // Skip drops an unknown element together with its whole subtree.
                        reader.Skip();
                        break;
                }
            }
            else if (reader.NodeType == XmlNodeType.EndElement) break;
            else
            {
                reader.Skip();
                continue;
            }
        }
        // Consumes the shadow's closing tag so the caller continues at the following node.
        if (reader.NodeType == XmlNodeType.EndElement)
            reader.Read();
        return type;

    }

    /// <summary>
    /// Reads the children of a scheme or preset color element and sets Transparency from any alpha
    /// child, using the same formula as the srgb branches. It ends with the reader moved past the
    /// color element.
    /// </summary>
    internal static void ReadShadowChildren(XmlReader reader, ChartShadow Shadow)
    {
        if (reader == null)
            throw new ArgumentNullException(FormatDefine.ExceptionParamDataReader);
        // The reader must still sit on the color element itself, which is why callers run
        // MoveToElement first.
        if (reader.LocalName != FormatDefine.XlsSchemeClr && reader.LocalName != FormatDefine.XlsPrstClr)
            throw new XmlException(FormatDefine.XlsValAttribute);

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FormatDefine.XlsAlphaTag)
                {
                    if (reader.MoveToAttribute(FormatDefine.XlsValAttribute))
                        Shadow.Transparency = 100 - XmlConvert.ToInt32(reader.Value) / 1000;
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // For an empty element this single Read moves past it. Otherwise it moves past the closing
        // tag the loop stopped on.
        reader.Read();
    }

    /// <summary>
    /// Returns the val attribute's text, or null when the attribute is missing. When the attribute
    /// is found, the reader is left positioned on it.
    /// </summary>
    internal static string ReadStringAttribute(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(FormatDefine.ExceptionParamRealEstate);

        if (reader.MoveToAttribute(FormatDefine.OfficeValAttribute))
            return reader.Value;
        return null;

    }

    /// <summary>
    /// Returns true when val is missing. XmlConvert.ToBoolean accepts "true", "false", "1" and "0"
    /// and throws FormatException on any other text.
    /// </summary>
    internal static bool ReadBooleanAttribute(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentException(FormatDefine.ExceptionParamSkydrive);

        if (reader.MoveToAttribute(FormatDefine.OfficeValAttribute))
            return XmlConvert.ToBoolean(reader.Value);
        return true;
    }

    /// <summary>
    /// Returns the perspective type whose table row matches all eight strings, or None if no row
    /// does. Every argument must be non-null, since Equals is called on each one.
    /// </summary>
    internal static XLSXChartPrespectiveType ParsePerspectiveType(string anchor, string anchorCtr, string hPercent, string vPercent, string rAngAx, string perspective, string rH, string rHPercent)
    {
        XLSXChartPrespectiveType type = XLSXChartPrespectiveType.None;
        for (int i = 0; i < ChartXmlWriter.GlowAttributeTable.GetLength(0); i++)
        {
            // The arguments map to columns out of order: anchor to 0, perspective to 1, rAngAx to
            // 2, hPercent to 3, anchorCtr to 4, vPercent to 5, rH to 6 and rHPercent to 7.
            if ((anchor.Equals(ChartXmlWriter.GlowAttributeTable[i][0])) && (anchorCtr.Equals(ChartXmlWriter.GlowAttributeTable[i][4]))
                && (hPercent.Equals(ChartXmlWriter.GlowAttributeTable[i][3])) && (rAngAx.Equals(ChartXmlWriter.GlowAttributeTable[i][2]))
                && (perspective.Equals(ChartXmlWriter.GlowAttributeTable[i][1])) && (vPercent.Equals(ChartXmlWriter.GlowAttributeTable[i][5]))
                && (rH.Equals(ChartXmlWriter.GlowAttributeTable[i][6])) && (rHPercent.Equals(ChartXmlWriter.GlowAttributeTable[i][7])))
            {
                // The row index itself is the enum value here, with no + 1 offset like the shadow
                // lookups use.
                type = (XLSXChartPrespectiveType)i;
                break;
            }
        }
        return type;
    }

    /// <summary>
    /// Maps blur, dist and dir to an inner shadow preset. The reader and Shadow change only when
    /// ReadInnerShadowStyled runs.
    /// </summary>
    internal static XLSXChartShadowInnerType ReadInnerShadow(string blur, string dist, string dir, XmlReader reader, ChartShadow Shadow, WorksheetReader2 styleColorHelper)
    {
        XLSXChartShadowInnerType innerTypeValue = XLSXChartShadowInnerType.None;
        // The "none" combination returns before any table lookup and leaves the reader where it
        // is.
        if (blur.Equals(FormatDefine.InnerShadowNoneBlur) && dist.Equals(FormatDefine.InnerShadowNoneDistance) && dir.Equals(FormatDefine.InnerShadowNoneDirection))
            return innerTypeValue;

        // Counts the rows visited, including a matching one.
        int checkedCount = 0;
        for (int i = 0; i < ChartXmlWriter.PresetValues.GetLength(0); i++)
        {
            checkedCount++;
            if ((blur.Equals(ChartXmlWriter.PresetValues[i][0])) && (dist.Equals(ChartXmlWriter.PresetValues[i][1])) && (dir.Equals(ChartXmlWriter.PresetValues[i][2])))
            {
                int typeValue = i;
                typeValue = typeValue + 1;
                innerTypeValue = (XLSXChartShadowInnerType)typeValue;
                break;
            }
        }
        // The count equals the table length both when no row matches and when only the last row
        // matches. In either case the styled reader overwrites the type with its own result and
        // consumes the element's children.
        if (checkedCount == ChartXmlWriter.PresetValues.GetLength(0))
            innerTypeValue = ReadInnerShadowStyled(blur, dist, dir, Shadow, reader, true, styleColorHelper);

        return innerTypeValue;
    }

    /// <summary>
    /// Copies the scaled numbers into Shadow, reads the color children, and always returns
    /// InsideBottom. Unlike ReadOuterShadow, it has no empty-string defaults.
    /// </summary>
    internal static XLSXChartShadowInnerType ReadInnerShadowStyled(string blur, string dist, string dir, ChartShadow Shadow, XmlReader reader, bool readTransparency, WorksheetReader2 styleColorHelper)
    {
        XLSXChartShadowInnerType shadowType = XLSXChartShadowInnerType.InsideBottom;
        // HasCustomStyle takes the caller's flag. ReadInnerShadow always passes true.
        Shadow.HasCustomStyle = readTransparency;
        // For example, blur "63500" becomes 5. An empty string throws FormatException here.
        Shadow.Blur = Convert.ToInt32(blur) / 12700;
        Shadow.Distance = Convert.ToInt32(dist) / 12700;
        Shadow.Angle = Convert.ToInt32(dir) / 60000;
        // Moves onto the first child. The loop below mirrors ReadOuterShadow but matches the
        // non-chart color names, which are the same names ReadShadowChildren accepts.
        reader.Read();
        while (true)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case FormatDefine.XlsSchemeClr:
                        if (reader.MoveToAttribute(FormatDefine.XlsValAttribute))
                        {
                            string val = reader.Value;
                            Shadow.Color = styleColorHelper.GetNamedColor(val);
                        }
                        reader.MoveToElement();
                        ReadShadowChildren(reader, Shadow);
                        break;
                    case FormatDefine.XlsPrstClr:
                        if (reader.MoveToAttribute(FormatDefine.XlsValAttribute))
                        {
                            string val = reader.Value;
                            Shadow.Color = styleColorHelper.GetNamedColor(val);
                        }
                        reader.MoveToElement();
                        ReadShadowChildren(reader, Shadow);
                        break;
                    case FormatDefine.XlsSrgbClr:
                        if (reader.MoveToAttribute(FormatDefine.XlsValAttribute))
                        {
                            string val = reader.Value;
                            int value = Int32.Parse(val, System.Globalization.NumberStyles.HexNumber);
                            Shadow.Color = ColorConstants.FromRgb(value);
                        }
                        reader.MoveToElement();
                        if (!reader.IsEmptyElement)
                        {
                            reader.Read();
                            while (reader.NodeType != XmlNodeType.EndElement)
                            {
                                if (reader.NodeType != XmlNodeType.Element)
                                {
                                    reader.Skip();
                                    continue;
                                }
                                if (reader.LocalName == FormatDefine.XlsAlphaTag)
                                {
                                    if (reader.MoveToAttribute(FormatDefine.XlsValAttribute))
                                    {
                                        string val = reader.Value;
                                        // For example, val "25000" gives 100 - 25 = 75.
                                        Shadow.Transparency = 100 - (Convert.ToInt32(val)) / 1000;
                                    }
                                    else
                                    {
                                        Shadow.Transparency = 100000;
                                    }
                                }
                                else
                                {
                                    reader.Skip();
                                }
                            }
                        }
                        reader.Read();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            else if (reader.NodeType == XmlNodeType.EndElement) break;
            else
            {
                reader.Skip();
                continue;
            }
        }
        if (reader.NodeType == XmlNodeType.EndElement)
            reader.Read();
        return shadowType;
    }

    /// <summary>
    /// Sorts a gradient into one-color or two-color by comparing stop colors. Any count other than
    /// 2 or 3 returns the unknown marker.
    /// </summary>
    private static GradientColorType ClassifyGradientStops(GradientStops stops)
    {
        if (stops == null)
            throw new ArgumentNullException(FormatDefine.ExceptionParamSkyscraper);
        GradientColorType gradientType = UnknownGradientColorType;
        int count = stops.Count;
        // With two stops, equal colors give OneColor and different colors give TwoColor.
        if (count == 2)
        {
            XlsGradientStop firstStop = stops[0];
            XlsGradientStop secondStop = stops[1];
            if (firstStop.OColor == secondStop.OColor)
                gradientType = GradientColorType.OneColor;
            else
                gradientType = GradientColorType.TwoColor;

        }
        else if (count == 3)
        {
            XlsGradientStop firstStop = stops[0];
            XlsGradientStop secondStop = stops[1];
            XlsGradientStop thirdStop = stops[2];
            // With three stops the outer two must match. For example, A, B, A gives TwoColor and
            // A, A, A gives OneColor, while A, B, C stays unknown.
            if (firstStop.OColor == thirdStop.OColor)
            {
                if (firstStop.OColor == secondStop.OColor)
                    gradientType = GradientColorType.OneColor;
                else
                    gradientType = GradientColorType.TwoColor;
            }
        }
        return gradientType;
    }


}
