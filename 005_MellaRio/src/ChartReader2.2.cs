/*
 * Reads chart color and line-formatting elements with an XmlReader and turns them into Color
 * values and XlsChartBorder settings. Each color reader checks the current element's name and
 * takes a base color from an attribute, either a hex RGB value or a scheme name resolved through
 * ReadContext. It then walks the child elements, and any child it does not handle itself goes to
 * ApplyColorModifiers, which changes the color in HLS space or applies tint, shade or alpha.
 * ReadLineProperties fills a border from width, compound type, join, dash, gradient and end
 * settings, and delegates its color child to a ReadColorWithAlpha overload. The three color
 * readers and ReadLineProperties finish positioned after the element they were called on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;

using spr = MellaRio.Core.Spreadsheet;

/// <summary>
/// OpenXml parser
/// </summary>
internal partial class ChartReader2
{
    #region Extract Color

    public static Color ReadColorWithOffsets(XmlReader reader, out int alpha, out int firstOffset, out int secondOffset, ReadContext context)
    {
        Color color;

        if (reader == null)
            throw new ArgumentNullException(spr::Collections.RecordTableEnumerator.Decrypt("", 6));
        if (reader.LocalName != spr::Collections.RecordTableEnumerator.Decrypt("", 6))
            throw new XmlException(spr::Collections.RecordTableEnumerator.Decrypt("", 6));

        // Captured before moving to an attribute, because IsEmptyElement is false while the reader
        // sits on an attribute node.
        bool isEmpty = reader.IsEmptyElement;
        alpha = 1000 * 100;
        firstOffset = -1; // -1 is default value
        secondOffset = -1; // -1 is default value

        if (!reader.MoveToAttribute(spr::Collections.RecordTableEnumerator.Decrypt("", 6)))
            throw new XmlException();

        // The attribute is parsed as a hex integer, so "FF0000" becomes 16711680; one sentinel
        // value maps to AutoColor instead, and non-hex text makes int.Parse throw.
        string value = reader.Value;
        if (value == spr::Collections.RecordTableEnumerator.Decrypt("", 6))
            color = ChartColorHelper.AutoColor;
        else
            color = ChartColorHelper.FromRgb(int.Parse(value, NumberStyles.HexNumber, null));

        // Back on the element, the Read runs before the empty check: an empty element is consumed
        // here, while a non-empty one moves to its first child.
        reader.MoveToElement();
        reader.Read();

        if (!isEmpty)
        {
            // Non-element nodes such as whitespace or comments are skipped, and each handled
            // element must advance the reader or this loop would not end.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string name = reader.LocalName;
                // The first three names are matched as follows: one sets alpha directly, and two
                // are skipped. The next two fill firstOffset and secondOffset, and anything else
                // is treated as a color modifier.
                if (name == spr::Collections.RecordTableEnumerator.Decrypt("", 6))
                    alpha = ReadInt(reader);
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("", 6))
                    reader.Skip();
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("", 6))
                    reader.Skip();
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("tf{yU{]yj", 6))
                    firstOffset = ReadInt(reader);
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("}f", 6))
                    secondOffset = ReadInt(reader);
                else
                    color = ApplyColorModifiers(reader, color, context, out alpha);
            }

            // Consumes the end tag of the color element.
            reader.Read();
        }

        return color;
    }

    /// <summary>
    /// Gets a color.
    /// </summary>
    /// <param name="reader">XML reader pointing at a color element.</param>
    public static Color ReadColor(XmlReader reader, ReadContext context)
    {
        return ReadColorWithAlpha(reader, out _, context);
    }

    /// <summary>
    /// Gets a color.
    /// </summary>
    /// <param name="reader">XML reader pointing at a color element.</param>
    /// <param name="alpha">The alpha value, 100000 if none is specified.</param>
    /// <returns>The color.</returns>
    public static Color ReadColorWithAlpha(XmlReader reader, out int alpha, ReadContext context)
    {
        if (reader == null)
            throw new ArgumentNullException();
        if (reader.LocalName != spr::Collections.RecordTableEnumerator.Decrypt("", 19))
            throw new XmlException(spr::Collections.RecordTableEnumerator.Decrypt("", 19));

        bool isEmpty = reader.IsEmptyElement;
        alpha = 1000 * 100;
        string schemeName = null;

        if (reader.MoveToAttribute(spr::Collections.RecordTableEnumerator.Decrypt("", 19)))
            schemeName = reader.Value;

        // schemeName stays null when the attribute is absent and is passed to GetSchemeColor as
        // is.
        Color color = context.GetSchemeColor(schemeName);
        reader.MoveToElement();

        if (!isEmpty)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // alpha reflects only the last child that went through ApplyColorModifiers,
                // because that method resets alpha to 100000 for every child that is not the alpha
                // modifier.
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else
                    color = ApplyColorModifiers(reader, color, context, out alpha);
            }
        }

        // Outside the empty check, this Read covers both cases: it consumes an empty element, or
        // the end tag after the children.
        reader.Read();
        return color;
    }

    /// <summary>
    /// Gets a color from a color element.
    /// </summary>
    /// <param name="reader">XML reader pointing at a color element.</param>
    /// <param name="alpha">The alpha value, 100000 if none is specified.</param>
    /// <returns>A color.</returns>
    internal static Color ReadColorChoice(XmlReader reader, out int alpha, ReadContext context)
    {
        Color color;

        if (reader == null)
            throw new ArgumentNullException();
        if (reader.LocalName != spr::Collections.RecordTableEnumerator.Decrypt("", 12))
            throw new XmlException(spr::Collections.RecordTableEnumerator.Decrypt("", 12));

        alpha = 1000 * 100;

        if (reader.MoveToAttribute(spr::Collections.RecordTableEnumerator.Decrypt("", 12)))
        {
            string value = reader.Value;
            // One particular attribute value is replaced by another string before hex parsing.
            if (value == spr::Collections.RecordTableEnumerator.Decrypt("", 12))
                value = spr::Collections.RecordTableEnumerator.Decrypt("", 12);
            color = ChartColorHelper.FromRgb(int.Parse(value, NumberStyles.HexNumber, null));
        }
        else
            color = ChartColorHelper.Default;

        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else
                    color = ApplyColorModifiers(reader, color, context, out alpha);
            }
        }

        reader.Read();
        return color;
    }

    /// <summary>
    /// Handles exactly one child element. It returns the adjusted color and reports alpha, which
    /// keeps its default unless this child is the alpha modifier.
    /// </summary>
    private static Color ApplyColorModifiers(XmlReader reader, Color color, ReadContext context, out int alpha)
    {
        double hue, lightness, saturation;

        alpha = 1000 * 100; // 100.000% by default (is represented in 1000ths of a percent)
        string name = reader.LocalName;

        if (name == spr::Collections.RecordTableEnumerator.Decrypt("", 19))
        {
            int modulation = ReadInt(reader);
            ReadContext.ColorToHls(color, out hue, out lightness, out saturation);
            // Lightness is scaled by a fraction given in thousandths of a percent, so a modulation
            // of 75000 multiplies it by 0.75.
            lightness *= modulation / 100000d;
            color = ReadContext.HlsToColor(hue, lightness, saturation);
        }
        else if (name == spr::Collections.RecordTableEnumerator.Decrypt("O_a", 19))
        {
            int offset = ReadInt(reader);
            ReadContext.ColorToHls(color, out hue, out lightness, out saturation);
            // The offset is applied on a 0–255 lightness scale, so 10000 adds 255 × 0.1 = 25.5.
            lightness += 255 * offset / 100000d;
            color = ReadContext.HlsToColor(hue, lightness, saturation);
        }
        else if (name == spr::Collections.RecordTableEnumerator.Decrypt("", 19))
        {
            int modulation = ReadInt(reader);
            ReadContext.ColorToHls(color, out hue, out lightness, out saturation);
            // Saturation is scaled the same way as lightness modulation, so 50000 halves it.
            saturation *= modulation / 100000d;
            color = ReadContext.HlsToColor(hue, lightness, saturation);
        }
        else if (name == spr::Collections.RecordTableEnumerator.Decrypt("FHA", 19))
        {
            double tint = ReadDouble(reader);
            // Values of 1000 or more are read as thousandths of a percent (40000 becomes 0.4), and
            // smaller values are passed on unchanged.
            if (tint >= 1000d)
                tint /= 100000d;
            color = ReadContext.ApplyTint(color, tint);
        }
        else if (name == spr::Collections.RecordTableEnumerator.Decrypt("", 19))
        {
            int shade = ReadInt(reader);
            // Shade is converted to a fraction before being applied, so 50000 becomes 0.5.
            color = context.ApplyShade(color, shade / 100000d);
        }
        else if (name == spr::Collections.RecordTableEnumerator.Decrypt(">5", 19))
            alpha = ReadInt(reader);
        else
            reader.Skip();

        return color;
    }

    #endregion

    #region Read chart preserved border.

    private static void ReadLineProperties(XmlReader reader, XlsChartBorder border, bool option, ReadContext context)
    {
        bool useLineStyle;
        string dashType;
        ChartLinePatternType pattern;

        if (reader == null)
            throw new ArgumentNullException(spr::Collections.RecordTableEnumerator.Decrypt("", 13));
        if (border == null)
            throw new ArgumentNullException(spr::Collections.RecordTableEnumerator.Decrypt("", 13));
        if (reader.LocalName != spr::Collections.RecordTableEnumerator.Decrypt("", 13))
            throw new XmlException(spr::Collections.RecordTableEnumerator.Decrypt("", 13));

        bool isEmpty = reader.IsEmptyElement;

        // When the width attribute is missing, the border uses a hairline. Otherwise the width is
        // read in EMUs and converted to points at 12700 per point, rounded, so 25400 gives 2.
        if (!reader.MoveToAttribute(spr::Collections.RecordTableEnumerator.Decrypt("", 13)))
            border.Weight = ChartLineWeightType.Hairline;
        else
        {
            float weight = (float)Math.Round(int.Parse(reader.Value) / 12700d);
            border.CustomLineWeight = weight;
        }

        if (reader.MoveToAttribute(spr::Collections.RecordTableEnumerator.Decrypt("", 13)))
        {
            string compoundType = reader.Value;
            border.CompoundLineType = compoundType;
        }

        useLineStyle = false;
        dashType = null;

        // An empty line element means a solid line drawn in the default line color.
        if (isEmpty)
        {
            useLineStyle = true;
            border.UseDefaultLineColor = true;
        }
        else
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string name = reader.LocalName;

                if (name == spr::Collections.RecordTableEnumerator.Decrypt("", 13))
                {
                    border.Pattern = ChartLinePatternType.None;
                    // Only one node is advanced here, so this child is expected to be an empty
                    // element.
                    reader.Read();
                }
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("~{v{", 13))
                {
                    border.JoinType = XLSXBorderJoinType.Round;
                    reader.Read();
                }
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("qy]~ynn서س너", 13))
                {
                    border.JoinType = XLSXBorderJoinType.Mitter;
                    reader.Read();
                }
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("sz^\x007f{k", 13))
                {
                    border.JoinType = XLSXBorderJoinType.Bevel;
                    reader.Read();
                }
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("/08*", 13))
                {
                    int alpha;
                    // The handler is attached only while the color is parsed, so changes made
                    // during reading reach OnColorChanged, and it is detached straight afterwards.
                    border.OColor.AfterChange += border.OnColorChanged;
                    ReadColorWithAlpha(reader, context, border.OColor, out alpha);
                    // Alpha in thousandths of a percent becomes transparency, so alpha 100000
                    // gives 0 and alpha 25000 gives 0.75.
                    border.Transparency = 1f - alpha / 100000f;
                    border.OColor.AfterChange -= border.OnColorChanged;
                    border.UseDefaultFormat = false;
                    useLineStyle = true;
                }
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("ΓίΫ", 13))
                {
                    // The dash value is kept until after the loop, where it selects the line
                    // pattern.
                    dashType = ReadAttributeValue(reader);
                    useLineStyle = true;
                }
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("&3,", 13))
                    reader.Skip();
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("C7@C=QYOJS!I?=", 13))
                {
                    border.UseDefaultFormat = false;
                    // The gradient is both applied to the fill and kept as PreservedGradient. This
                    // branch does not set useLineStyle.
                    GradientStops gradient = ReadGradientStops2(reader, context);
                    ApplyGradientFill(gradient, border.Fill);
                    border.Fill.PreservedGradient = gradient;
                    border.HasLineProperties = true;
                }
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("", 13))
                {
                    // These two branches record the end attribute when it is present, then skip
                    // the element.
                    if (reader.MoveToAttribute(spr::Collections.RecordTableEnumerator.Decrypt("", 13)))
                        border.HeadEnd = reader.Value;
                    reader.Skip();
                }
                else if (name == spr::Collections.RecordTableEnumerator.Decrypt("", 13))
                {
                    if (reader.MoveToAttribute(spr::Collections.RecordTableEnumerator.Decrypt("", 13)))
                        border.TailEnd = reader.Value;
                    reader.Skip();
                }
                else
                    reader.Skip();
            }
        }

        // useLineStyle is set by an empty element, a color child or a dash child. In those cases
        // Solid overrides any None set earlier in the loop, even when the no-fill child came
        // before a color child.
        if (useLineStyle)
        {
            border.Pattern = ChartLinePatternType.Solid;

            if (dashType != null)
            {
                KeyValuePair<string, string> key = new KeyValuePair<string, string>(dashType, string.Empty);
                // The map is keyed by the dash value paired with an empty string, and an unmatched
                // dash value leaves the pattern Solid.
                if (LinePatternMap.TryGetValue(key, out pattern))
                    border.Pattern = pattern;
            }
        }

        // Consumes the empty line element or its end tag.
        reader.Read();
    }
    #endregion
}
