/*
 * Reads colour definitions from an XmlReader positioned on a color, rgb, theme or tint element and
 * turns them into Color values, plus an alpha out value that starts at 100000. ReadColorInto
 * dispatches on each child's name to ReadColorWithIndices, ReadColorAttributes or ReadColorContent
 * and stores the result through SetRgb. Those three readers take a base colour from the element's
 * "tint" attribute, then pass child elements through ApplyColorModifiers. That method adjusts
 * luminance, saturation, tint or shade, or sets alpha. ReadColorInto and the three readers each
 * start on their own element and leave the reader just past its end.
 */
#region Using Directives

using System;
using System.Xml;
using System.Drawing;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

#endregion

internal partial class ChartLineReader
{
    #region Methods

    public static void ReadColorInto(XmlReader reader, ColorParser parser, OColor color, out int alpha)
    {
        if(reader == null) throw new ArgumentNullException("reader");

        #region Check precondition.
        if (reader.LocalName != "color")
            throw (new XmlException(UxConstStr.XmlProblem));
        #endregion

        alpha = 100000;

        if (!reader.IsEmptyElement)
        {
            // Moves onto the first child; whitespace and other non-element nodes are stepped over
            // with Read before the switch.
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                switch (reader.LocalName)
                {
                    case "rgb":
                        int firstIndex, secondIndex;
                        // The index outputs are discarded here; only the colour and alpha are
                        // kept.
                        color.SetRgb(ReadColorWithIndices(reader, out alpha, out firstIndex, out secondIndex, parser));
                        break;
                    case "theme":
                        color.SetRgb(ReadColorAttributes(reader, out alpha, parser));
                        break;
                    case "tint":
                        color.SetRgb(ReadColorContent(reader, out alpha, parser));
                        break;
                    default:
                        // Unknown children are skipped whole so the loop moves past their subtree.
                        reader.Skip();
                        break;
                }
            }
        }

        // Consumes the end tag, or the empty element itself, so the caller continues after the
        // color element.
        reader.Read();
    }

    public static Color ReadColor(XmlReader reader, ColorParser parser)
    {
        int alpha, firstIndex, secondIndex;
        return ReadColorWithIndices(reader, out alpha, out firstIndex, out secondIndex, parser);
    }

    public static Color ReadColorWithIndices(XmlReader reader, out int alpha, out int firstIndex, out int secondIndex, ColorParser parser)
    {
        if (reader == null) throw new ArgumentNullException("reader");

        #region Check precondition.
        if (reader.LocalName != "rgb")
            throw (new XmlException(UxConstStr.XmlProblem));
        #endregion

        // Captured before moving to the attribute, because it must describe the element node; it
        // decides later whether any children are read.
        bool isEmpty = reader.IsEmptyElement;
        Color color = ColorConstants.DefaultColor;
        alpha = 100000;
        firstIndex = -1;
        secondIndex = -1;

        // Here the tint attribute is required; without it a bare XmlException is thrown.
        if (!reader.MoveToAttribute("tint")) throw new XmlException();

        string value = reader.Value;
        if (value == "special")
        {
            color = ColorConstants.AutoColor;
        }
        else
        {
            // Parsed as hex, so "FF336699" gives the int -13408615 (0xFF336699), which HexNumber
            // parsing accepts even though the sign bit is set.
            int argb = int.Parse(value, NumberStyles.HexNumber, null);
            color = ColorConstants.FromArgbValue(argb);
        }

        reader.MoveToElement();//Returns focus to the element
        // After MoveToElement, Read goes to the first child, or past an empty element, so the
        // early return below still leaves the reader after the element.
        reader.Read();

        if (isEmpty) return color;

        #region Parse xml...

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                // value1 sets alpha directly; value2 and value3 fill the index outputs, which
                // otherwise stay -1.
                case "value1":
                    alpha = ReadIntValue(reader);
                    break;
                case "skip1":
                case "skip2":
                    reader.Skip();
                    break;
                case "value2":
                    firstIndex = ReadIntValue(reader);
                    break;
                case "value3":
                    secondIndex = ReadIntValue(reader);
                    break;
                default:
                    // Any other element is treated as a modifier, and its alpha output replaces
                    // the current alpha.
                    color = ApplyColorModifiers(reader, color, parser, out alpha);
                    break;
            }
        }
        reader.Read();

        #endregion

        return color;
    }

    public static Color ReadColorElement(XmlReader reader, ColorParser parser)
    {
        int alpha;
        return ReadColorAttributes(reader, out alpha, parser);
    }

    public static Color ReadColorAttributes(XmlReader reader, out int alpha, ColorParser parser)
    {
        if (reader == null) throw new ArgumentNullException();

        #region Check precondition.
        if (reader.LocalName != "theme")
            throw (new XmlException(UxConstStr.XmlProblem));
        #endregion

        bool isEmpty = reader.IsEmptyElement;
        alpha = 100000;
        string value = null;

        // The attribute is optional here; when absent, null is passed to GetSchemeColor.
        if (reader.MoveToAttribute("tint"))
            value = reader.Value;

        Color color = parser.GetSchemeColor(value);
        // Focus must return to the element so the following Read moves from it into its children
        // or past it.
        reader.MoveToElement();//Returns focus to the element

        if (!isEmpty)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else
                    color = ApplyColorModifiers(reader, color, parser, out alpha);
            }
        }

        // One Read covers both cases: it passes an empty element or consumes the end tag.
        reader.Read();
        return color;
    }

    internal static Color ReadColorContent(XmlReader reader, out int alpha, ColorParser parser)
    {
        if (reader == null) throw new ArgumentNullException();

        #region Check precondition.
        if (reader.LocalName != "tint")
            throw (new XmlException(UxConstStr.XmlProblem));
        #endregion

        alpha = 100000;
        Color color;

        if (reader.MoveToAttribute("tint"))
        {
            string currentValue = reader.Value;
            // "system" is read as hex "000000", so the parsed value is 0.
            if (currentValue == "system")
                currentValue = "000000";
            int curVal = int.Parse(currentValue, NumberStyles.HexNumber, null);
            color = ColorConstants.FromArgbValue(curVal);
        }
        else
        {
            // Without a tint attribute the base colour falls back to DefaultColor before any
            // modifiers apply.
            color = ColorConstants.DefaultColor;
        }

        reader.MoveToElement();//Returns focus to the element

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else
                    color = ApplyColorModifiers(reader, color, parser, out alpha);
            }
        }

        reader.Read();
        return color;
    }

    /// <summary>
    /// Applies one modifier element to a colour and returns the result. Values are scaled by
    /// 100000, so 50000 means a factor of 0.5. The alpha output is reset to 100000 unless the
    /// element is mod5.
    /// </summary>
    private static Color ApplyColorModifiers(XmlReader reader, Color initial, ColorParser parser, out int alpha)
    {
        double hue, luminance, saturation;
        double tint;

        alpha = 100000;

        switch (reader.LocalName)
        {
            case "mod0":
                int lumFactor = ReadIntValue(reader);
                ColorParser.ColorToHls(initial, out hue, out luminance, out saturation);
                // Multiplies luminance, e.g. lumFactor 75000 scales it by 0.75.
                luminance *= lumFactor / 100000d;
                initial = ColorParser.HlsToColor(hue, luminance, saturation);
                break;

            case "mod1":
                int lumOffset = ReadIntValue(reader);
                ColorParser.ColorToHls(initial, out hue, out luminance, out saturation);
                // The offset is taken on a 0–255 luminance scale: 20000 gives 255 * 20000 / 100000
                // = 51 added.
                luminance += 255 * lumOffset / 100000d;
                initial = ColorParser.HlsToColor(hue, luminance, saturation);
                break;

            case "mod2":
                int satFactor = ReadIntValue(reader);
                ColorParser.ColorToHls(initial, out hue, out luminance, out saturation);
                saturation *= satFactor / 100000d;
                initial = ColorParser.HlsToColor(hue, luminance, saturation);
                break;

            case "lum":
                tint = ReadDoubleValue(reader);
                // Values of 1000 or more are treated as scaled by 100000, so 50000 becomes 0.5;
                // smaller values such as 0.5 pass unchanged.
                if (tint >= 1000)
                    tint /= 100000;
                initial = ColorParser.ApplyTint(initial, tint);
                break;

            case "grey":
                int grey = ReadIntValue(reader);
                // A grey value of 60000 passes a shade factor of 0.6.
                initial = parser.ApplyShade(initial, grey / 100000d);
                break;

            case "mod5":
                alpha = ReadIntValue(reader);
                break;

            default:
                // An unrecognised modifier is skipped whole so the calling loops still advance.
                reader.Skip();
                break;
        }

        return initial;
    }

    #endregion
}
