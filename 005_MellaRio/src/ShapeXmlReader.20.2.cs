/*
 * Converts between RGB colors and a hue/luminance/saturation triple scaled to 0–255, and reads
 * shape fill definitions from XML with a forward-only XmlReader. ReadFills walks a fills element
 * and passes each child to ReadFill, which sends pattern fills to ReadFill2 and gradient fills to
 * ReadFillElement. ReadFillElement picks the bounds-based or angle-based gradient reader from the
 * type attribute. Both gradient readers step into the element's children and collect colors with
 * ReadGradientColors, so each reader expects the XmlReader on its own element and leaves it
 * further along for the caller's loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class ShapeXmlReader
{
    #region Colors

    /// <summary>
    /// All three outputs use a 0–255 scale, not degrees or fractions. Example, pure red (255,0,0):
    /// sum 255 gives luminance (255*255+255)/510 = 128, so the upper saturation branch gives 255.5,
    /// clamped to 255. The red-max branch gives hue 42.5 - 42.5 = 0.
    /// </summary>
    internal static void ColorToHsl(Color color, out double hue, out double luminance, out double saturation)
    {
        hue = 0d;
        luminance = 0d;
        saturation = 0d;

        byte red = color.R;
        byte green = color.G;
        byte blue = color.B;
        byte min = Math.Min(red, Math.Min(green, blue));
        byte max = Math.Max(red, Math.Max(green, blue));
        double delta = max - min;
        double sum = max + min;

        // Scales the midpoint (max+min)/2 to 0–255 and adds a half step for rounding. White gives
        // 255.5, which the clamp at the end reduces to 255.
        luminance = (sum * 255d + 255d) / 510d;

        // Gray colors have no spread between channels, so saturation is zero and hue is fixed at
        // 170.
        if (max == min)
        {
            saturation = 0d;
            hue = 170d;
        }
        else
        {
            // Below mid-luminance, saturation is spread over the sum; above it, over the distance
            // from white (510 - sum), so both halves reach 255.
            if (luminance <= 127d)
                saturation = (delta * 255d + sum / 2d) / sum;
            else
                saturation = (delta * 255d + (510d - sum) / 2d) / (510d - sum);

            // 42 is one sixth of the 255 hue circle. Each delta measures how far a channel sits
            // below the maximum, in sixths, with a half-step rounding term.
            double redDelta = ((max - red) * 42 + delta / 2d) / delta;
            double greenDelta = ((max - green) * 42 + delta / 2d) / delta;
            double blueDelta = ((max - blue) * 42 + delta / 2d) / delta;

            // The channel holding the maximum picks the third of the circle: red near 0, green
            // near 85, blue near 170.
            if (red == max)
                hue = blueDelta - greenDelta;
            else if (green == max)
                hue = 85d + redDelta - blueDelta;
            else
                hue = 170d + greenDelta - redDelta;

            // Wraps the hue once back into 0–255. The deltas keep the raw value within one turn,
            // so a single correction is enough.
            if (hue < 0d)
                hue += 255d;
            if (hue > 255d)
                hue -= 255d;
        }

        if (saturation < 0d)
            saturation = 0d;
        if (saturation > 255d)
            saturation = 255d;
        if (luminance < 0d)
            luminance = 0d;
        if (luminance > 255d)
            luminance = 255d;
    }

    /// <summary>
    /// Inverse of ColorToHsl on the same 0–255 scale. The returned color carries an alpha of zero.
    /// </summary>
    internal static Color HslToColor(double hue, double luminance, double saturation)
    {
        int red = 0;
        int green = 0;
        int blue = 0;

        // With no saturation, every channel equals the luminance.
        if (saturation == 0d)
        {
            blue = (int)(luminance * 255d / 255d);
            red = blue;
            green = blue;
        }
        else
        {
            double magic2;

            // magic2 is the upper channel level and magic1 the lower one. They are mirrored around
            // the luminance so that their average equals it.
            if (luminance <= 127d)
                magic2 = (luminance * (255d + saturation) + 127d) / 255d;
            else
                magic2 = luminance + saturation - (luminance * saturation + 127d) / 255d;

            double magic1 = 2d * luminance - magic2;

            // Red and blue read the hue curve one third of the circle (85) ahead of and behind
            // green. Adding 127 before dividing by 255 rounds the channel value.
            red = (int)((HueToChannel(magic1, magic2, hue + 85d) * 255d + 127d) / 255d);
            green = (int)((HueToChannel(magic1, magic2, hue) * 255d + 127d) / 255d);
            blue = (int)((HueToChannel(magic1, magic2, hue - 85d) * 255d + 127d) / 255d);
        }

        // Negative results from the truncated sums are raised to zero before the byte casts.
        if (red < 0)
            red = 0;
        if (green < 0)
            green = 0;
        if (blue < 0)
            blue = 0;
        if (green > 255)
            red = 255;
        if (green > 255)
            green = 255;
        if (blue > 255)
            blue = 255;

        return Color.FromArgb(0, (byte)red, (byte)green, (byte)blue);
    }

    /// <summary>
    /// Piecewise curve over a 0–255 hue circle: it rises from magic1 to magic2 over the first sixth
    /// (0–42), holds magic2 to the half (127), falls back by 170, and stays at magic1 for the rest.
    /// Callers pass hue ±85, so one wrap in each direction covers the whole input range.
    /// </summary>
    internal static double HueToChannel(double magic1, double magic2, double hue)
    {
        if (hue < 0d)
            hue += 255d;
        if (hue > 255d)
            hue -= 255d;

        if (hue < 42d)
            return magic1 + ((magic2 - magic1) * hue + 21d) / 42d;

        if (hue < 127d)
            return magic2;

        if (hue < 170d)
            return magic1 + ((magic2 - magic1) * (170d - hue) + 21d) / 42d;

        return magic1;
    }

    #endregion

    #region Attributes

    /// <summary>
    /// Returns the default when the attribute is absent. A present value goes through
    /// XmlConvert.ToBoolean, which accepts only true, false, 1 or 0 and throws FormatException on
    /// anything else. On success the reader is left on the attribute.
    /// </summary>
    private bool ReadBoolAttribute(System.Xml.XmlReader reader, string attributeName, bool defaultValue)
    {
        bool result = defaultValue;

        if (reader.MoveToAttribute(attributeName))
            result = System.Xml.XmlConvert.ToBoolean(reader.Value);

        return result;
    }

    /// <summary>
    /// Returns null when the attribute is absent.
    /// </summary>
    private string ReadStringAttribute(System.Xml.XmlReader reader, string attributeName)
    {
        string result = null;

        if (reader.MoveToAttribute(attributeName))
            result = reader.Value;

        return result;
    }

    #endregion

    #region Deserialization 

    /// <summary>
    /// Returns an empty list when the reader is not on a fills element. Otherwise it reads each
    /// child element as one fill.
    /// </summary>
    private List<XlsFill> ReadFills(System.Xml.XmlReader reader)
    {
        List<XlsFill> fills;

        if (reader == null)
            throw new ArgumentNullException(Workbook.SReaderName);

        fills = new List<XlsFill>();

        // The tag check runs before any Read, so a reader on another element is not moved.
        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != XlsFill.XmlFillsTag)
            return fills;

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // ReadFill stops on an end tag, and the Skip below then moves past it before the
                // next child.
                XlsFill fill = ReadFill(reader, true);
                fills.Add(fill);
            }

            // Stops early when the reader already sits on the closing fills tag.
            if (reader.LocalName == XlsFill.XmlFillsTag && reader.NodeType == System.Xml.XmlNodeType.EndElement)
                return fills;

            reader.Skip();
        }

        return fills;
    }

    /// <summary>
    /// When several known children appear, the last one read wins. The result is null when no
    /// pattern or gradient child appears. The write flag is only passed on to ReadFill2.
    /// </summary>
    private XlsFill ReadFill(System.Xml.XmlReader reader, bool write)
    {
        XlsFill fill = null;

        if (reader == null)
            throw new ArgumentNullException(Workbook.SReaderName);

        if (reader.LocalName != XlsFill.XmlFillTag)
            throw new System.Xml.XmlException(UnexpectedTagMessage + reader.LocalName);

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;

            // This loop depends on each branch advancing the reader; the gradient branch always
            // ends with a Skip.
            if (localName == PatternFillTag)
                fill = ReadFill2(reader, write);
            else if (localName == GradientFillTag)
                fill = ReadFillElement(reader);
            else
                throw new ArgumentException(Workbook.SReaderName + reader.LocalName);
        }

        return fill;
    }

    private XlsFill ReadFillElement(System.Xml.XmlReader reader)
    {
        XlsFill fill = null;

        if (reader == null)
            throw new ArgumentNullException(Workbook.SReaderName);

        if (reader.LocalName != GradientFillTag)
            throw new System.Xml.XmlException(UnexpectedTagMessage + reader.LocalName);

        // Only a type attribute equal to Rectangular selects the bounds-based reader; a missing or
        // different type uses the angle reader.
        if (reader.MoveToAttribute(TypeTag) && reader.Value == Rectangular)
            fill = ReadGradientFill(reader);
        else
            fill = ReadGradientAngleFill(reader);

        // The color loop stops on an end tag, and this Skip moves past it.
        reader.Skip();

        return fill;
    }

    /// <summary>
    /// Adds one color for each solid-color child and stops at the first end tag it meets. Each pass
    /// ends with a Skip, so other children are passed over.
    /// </summary>
    private List<OColor> ReadGradientColors(System.Xml.XmlReader reader)
    {
        List<OColor> colors = new List<OColor>();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == XlsFill.XmlSolidColor)
            {
                reader.Read();
                colors.Add(ReadColor(reader));
                reader.Skip();
            }

            reader.Skip();
        }

        return colors;
    }

    private XlsFill ReadGradientAngleFill(System.Xml.XmlReader reader)
    {
        XlsFill fill = null;

        if (reader == null)
            throw new ArgumentNullException(Workbook.SReaderName);

        fill = new XlsFill();
        fill.FillType = ShapeFillType.Gradient;

        // When the angle comes back as NaN, it is treated below as 0 degrees.
        double angle = ReadDoubleAttribute(reader, XmlLinearAngle);

        reader.Read();
        List<OColor> colors = ReadGradientColors(reader);
        // Needs at least two colors; with fewer, the list indexer throws
        // ArgumentOutOfRangeException. The first color goes to the pattern color and the second to
        // the fill color.
        fill.PatternColorObject.SetColor(colors[0], true);
        fill.OColor.SetColor(colors[1], true);

        // Two-stop and other non-three-stop gradients take their style from ApplyGradient.
        if (colors.Count != 3)
        {
            ApplyGradient(fill, angle);
            return fill;
        }

        fill.GradientVariant = GradientVariantsType.ShadingVariants3;

        // The cast truncates, so 90.7 becomes 90 and maps to Horizontal. Only 0, 45, 90 and 135
        // are accepted: 30, for example, throws.
        int degree = double.IsNaN(angle) ? 0 : (int)angle;

        if (degree > 45)
        {
            if (degree == 90)
                fill.GradientStyle = GradientStyleType.Horizontal;
            else if (degree == 135)
                fill.GradientStyle = GradientStyleType.Diagonl_Down;
            else
                throw new ArgumentException(InvalidGradientAngle);
        }
        else
        {
            if (degree == 0)
                fill.GradientStyle = GradientStyleType.Vertical;
            else if (degree == 45)
                fill.GradientStyle = GradientStyleType.Diagonl_Up;
            else
                throw new ArgumentException(InvalidGradientAngle);
        }

        return fill;
    }

    /// <summary>
    /// Maps the four bound attributes to a style and variant. Example: left and right equal to 1
    /// with top and bottom 0 gives From_Corner with ShadingVariants3.
    /// </summary>
    private XlsFill ReadGradientFill(System.Xml.XmlReader reader)
    {
        XlsFill fill = null;

        if (reader == null)
            throw new ArgumentNullException(Workbook.SReaderName);

        fill = new XlsFill();
        fill.FillType = ShapeFillType.Gradient;

        double l = ReadDoubleAttribute(reader, XmlRadialLeft);
        double r = ReadDoubleAttribute(reader, XmlRadialRight);
        double t = ReadDoubleAttribute(reader, XmlRadialTop);
        double b = ReadDoubleAttribute(reader, XmlRadialBotom);

        List<OColor> colors;

        if (l == 0.5 && r == 0.5 && t == 0.5 && b == 0.5)
        {
            fill.GradientStyle = GradientStyleType.From_Center;
            fill.GradientVariant = GradientVariantsType.ShadingVariants1;
        }
        else if (l == 1 && r == 1 && t == 1 && b == 1)
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants4;
        }
        else if (l == 1 && r == 1)
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants3;
        }
        else if (t == 1 && b == 1)
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants2;
        }
        else if (double.IsNaN(l) && double.IsNaN(r) && double.IsNaN(t) && double.IsNaN(b))
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants1;
        }

        reader.Read();
        colors = ReadGradientColors(reader);
        fill.PatternColorObject.SetColor(colors[0], true);
        fill.OColor.SetColor(colors[1], true);

        return fill;
    }

    #endregion 
}
