/*
 * Stateless helpers for the worksheet XML reader. They map a comparison-operator name to an
 * operator value, read an element's text while moving the reader past it, scale the colour
 * channels, turn five XML entity references back into characters, step to the next non-whitespace
 * node and copy a fill into a format target. Each helper works only on its arguments, apart from
 * ParseComparisonOperator, which also reads LookupTables.bbof.
 */
using System;
using System.Drawing;
using System.Linq;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// The name is turned into an index through LookupTables.bbof. Indices 0 to 8 give one operator
    /// each. Indices 9 to 12 give Between with isComparison false. A null name, an unknown name or
    /// any other index throws ArgumentOutOfRangeException.
    /// </summary>
    private MellaRio.ComparisonOperatorType ParseComparisonOperator(string value, out bool isComparison)
    {
        isComparison = true;
        string key = value;
        if (key != null)
        {
            int index;
            if (LookupTables.bbof.TryGetValue(key, out index))
            {
                switch (index)
                {
                    case 0:
                        return MellaRio.ComparisonOperatorType.Between;
                    case 1:
                        return MellaRio.ComparisonOperatorType.Equal;
                    case 2:
                        return MellaRio.ComparisonOperatorType.Greater;
                    case 3:
                        return MellaRio.ComparisonOperatorType.GreaterOrEqual;
                    case 4:
                        return MellaRio.ComparisonOperatorType.Less;
                    case 5:
                        return MellaRio.ComparisonOperatorType.LessOrEqual;
                    case 6:
                        return MellaRio.ComparisonOperatorType.None;
                    case 7:
                        return MellaRio.ComparisonOperatorType.NotBetween;
                    case 8:
                        return MellaRio.ComparisonOperatorType.NotEqual;
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                        // Index 0 also returns Between, so callers must check isComparison to tell
                        // a real Between from these non-comparison names.
                        isComparison = false;
                        return MellaRio.ComparisonOperatorType.Between;
                }
            }
        }
        throw new ArgumentOutOfRangeException("OperatorValue");
    }

    /// <summary>
    /// The reader must start on an element. An empty element is passed with one Read and gives an
    /// empty string. Otherwise Read moves to the first child: an end tag there gives an empty
    /// string, and any other node gives its Value. Skip then passes that node, and the last Skip
    /// passes the element's end tag. For example, &lt;a&gt;x&lt;/a&gt; returns "x" and leaves the
    /// reader after &lt;/a&gt;.
    /// </summary>
    private string ReadElementText(System.Xml.XmlReader reader)
    {
        string text;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return string.Empty;
        }
        reader.Read();
        if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
        {
            text = string.Empty;
        }
        else
        {
            text = reader.Value;
            reader.Skip();
        }
        reader.Skip();
        return text;
    }

    internal System.Drawing.Color ScaleColor(System.Drawing.Color color, double factor)
    {
        // Every channel, alpha included, is multiplied and then truncated by the byte cast. For
        // example, R = 200 with factor 0.5 gives 100. A factor from 0 to 1 keeps each result
        // within 0 to 255.
        byte a = (byte)(color.A * factor);
        byte r = (byte)(color.R * factor);
        byte g = (byte)(color.G * factor);
        byte b = (byte)(color.B * factor);
        return System.Drawing.Color.FromArgb((int)a, (int)r, (int)g, (int)b);
    }

    private string SanitizeText(string text)
    {
        // "&amp;" is replaced first, so text such as "&amp;lt;" becomes "&lt;" and then "<".
        text = text.Replace("&amp;", "&");
        text = text.Replace("&lt;", "<");
        text = text.Replace("&gt;", ">");
        text = text.Replace("&quot;", "\"");
        text = text.Replace("&apos;", "'");
        return text;
    }

    /// <summary>
    /// From an attribute, the reader first returns to its owning element, so Read moves on from the
    /// element itself. The loop skips only Whitespace nodes, not comments or significant
    /// whitespace.
    /// </summary>
    public static void SkipToElement(System.Xml.XmlReader reader)
    {
        if (reader.NodeType == System.Xml.XmlNodeType.Attribute)
        {
            reader.MoveToElement();
        }
        reader.Read();
        while (reader.NodeType == System.Xml.XmlNodeType.Whitespace)
        {
            reader.Read();
        }
    }

    /// <summary>
    /// For a gradient, a new gradient fill is set on the format and the style, variant and both
    /// colours are copied, followed by kqz().aekp(4000) and an early return. For any other fill
    /// type, the format gets the solid colour, the pattern colour and the pattern.
    /// </summary>
    public static void CopyFill(MellaRio.Core.Spreadsheet.XlsFill fill, BorderWriter format)
    {
        if (fill.FillType == MellaRio.ShapeFillType.Gradient)
        {
            format.__n5feceb66ffc86f38d952786c(new MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill((AppContext)format.AppImplementation, format, MellaRio.ShapeFillType.Gradient));
            MellaRio.Core.IGradient iGradient = format.kqx();
            iGradient.GradientStyle = fill.GradientStyle;
            iGradient.GradientVariant = fill.GradientVariant;
            // The gradient's back colour comes from the fill's pattern colour and its fore colour
            // comes from OColor.
            iGradient.BackColorObject.apg(fill.PatternColorObject, true);
            iGradient.ForeColorObject.apg(fill.OColor, true);
            format.kqz().aekp(4000);
            return;
        }
        format.__n3fdba35f04dc8c462986c992(true);
        format.kqv().apg(fill.OColor, true);
        format.kqu().apg(fill.PatternColorObject, true);
        format.__n5feceb66ffc86f38d952786c(fill.Pattern);
    }

    private delegate MellaRio.SheetProtectionType ProtectionReader(System.Xml.XmlReader reader, string attributeName, MellaRio.SheetProtectionType protectionType, bool defaultValue, MellaRio.SheetProtectionType protection);
}
