/*
 * Reads style data from XML through an XmlReader: format entries are passed to asmy.InnerFormats,
 * color elements become OColor values, and fill lists are built from child fill elements. The
 * reading methods expect the reader on a start element and walk its children until an end tag,
 * throwing XmlException or ArgumentException on an unexpected node. ApplyTint and its static HSL
 * helpers change a color's lightness in an HSL space whose hue, lightness and saturation each run
 * from 0 to 255.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
    /// <summary>
    /// Returns 0 when the attribute is absent; byte.Parse throws on text that is not a number from
    /// 0 to 255.
    /// </summary>
    private byte ReadFirstByteAttribute (XmlReader reader)
    {
        byte value = 0;
        if ( reader.MoveToAttribute (RecordTableEnumerator.b ("" , 12)) )
            value = byte.Parse (reader.Value);
        return value;
    }

    /// <summary>
    /// Same as the method above, but an absent attribute yields 1 instead of 0.
    /// </summary>
    private byte ReadSecondByteAttribute (XmlReader reader)
    {
        byte value = 1;
        if ( reader.MoveToAttribute (RecordTableEnumerator.b ("" , 5)) )
            value = byte.Parse (reader.Value);
        return value;
    }

    private void ReadFormatElement (XmlReader reader)
    {
        if ( reader == null ) throw new ArgumentNullException (RecordTableEnumerator.b ("" , 0));
        if ( reader.NodeType != XmlNodeType.Element )
            throw new XmlException (RecordTableEnumerator.b ("" , 0) + reader.LocalName);
        if ( reader.LocalName != RecordTableEnumerator.b ("" , 0) )
            throw new XmlException (RecordTableEnumerator.b ("" , 0) + reader.LocalName);
        // An empty element has no children and no end tag, so returning here keeps the loop below
        // from reading past it.
        if ( reader.IsEmptyElement ) return;

        reader.Read ();
        // The loop stops on the closing tag without consuming it, so the caller sees the reader
        // still on this element's end. Each child element is registered through avsq with its id
        // and name, and Skip moves past the child and anything inside it.
        while ( reader.NodeType != XmlNodeType.EndElement )
        {
            if ( reader.NodeType == XmlNodeType.Element )
            {
                int id = -1;
                string name = null;
                ReadIdAndNameAttributes (reader , out id , out name);
                asmy.InnerFormats.avsq (id , name , true);
            }
            reader.Skip ();
        }
    }

    /// <summary>
    /// Both attributes are required, so a missing one throws XmlException rather than producing a
    /// default. Convert.ToInt32 throws FormatException when the id text is not an integer.
    /// </summary>
    private void ReadIdAndNameAttributes (XmlReader reader , out int id , out string name)
    {
        if ( reader == null ) throw new ArgumentNullException (RecordTableEnumerator.b ("" , 16));
        if ( reader.NodeType != XmlNodeType.Element )
            throw new XmlException (string.Concat (RecordTableEnumerator.b ("" , 16) , reader.LocalName));
        if ( reader.LocalName != RecordTableEnumerator.b ("" , 16) )
            throw new XmlException (string.Concat (RecordTableEnumerator.b ("" , 16) , reader.LocalName));

        if ( !reader.MoveToAttribute (RecordTableEnumerator.b ("" , 16)) )
            throw new XmlException (RecordTableEnumerator.b ("" , 16));
        id = Convert.ToInt32 (reader.Value);

        if ( !reader.MoveToAttribute (RecordTableEnumerator.b ("" , 16)) )
            throw new XmlException (RecordTableEnumerator.b ("" , 16));
        name = reader.Value;
    }

    private OColor ReadColorElement (XmlReader reader)
    {
        if ( reader == null ) throw new ArgumentNullException (RecordTableEnumerator.b ("" , 5));
        // Starts from BlackCustom so an element that sets none of the attributes still returns a
        // usable color.
        OColor color = new OColor (ExcelColors.BlackCustom);
        ReadColorAttributes (reader , color);
        return color;
    }

    private void ReadColorAttributes (XmlReader reader , OColor color)
    {
        if ( reader == null ) throw new ArgumentNullException (RecordTableEnumerator.b ("" , 4));

        // The attributes are checked in a fixed order and the first one found wins: an index
        // returns at once, then RGB, then theme, then the auto flag. Tint is read before RGB and
        // theme because both of them use it.
        if ( reader.MoveToAttribute (RecordTableEnumerator.b ("" , 4)) )
        {
            ExcelColors index = (ExcelColors)Convert.ToInt32 (reader.Value);
            color.aka (index , true , asmy);
            return;
        }

        Color rgb = ColorConstants.fak;
        double tint = 0d;
        if ( reader.MoveToAttribute (RecordTableEnumerator.b ("" , 4)) )
            tint = XmlConvert.ToDouble (reader.Value);

        if ( reader.MoveToAttribute (RecordTableEnumerator.b ("" , 4)) )
        {
            // Values longer than 8 characters or empty fall back to a fixed constant; other values
            // are parsed as hexadecimal, so any non-hex text throws FormatException.
            if ( reader.Value.Length > 8 || string.IsNullOrEmpty (reader.Value) )
                rgb = ColorConstants.fai;
            else
                rgb = ColorConstants.fav (int.Parse (reader.Value , NumberStyles.HexNumber));
            color.SetRGB (rgb , asmy , tint);
            return;
        }

        if ( reader.MoveToAttribute (RecordTableEnumerator.b ("" , 4)) )
        {
            int theme = Convert.ToInt32 (reader.Value);
            color.SetTheme (theme , (IWorkbook)asmy , tint);
            return;
        }

        if ( reader.MoveToAttribute (RecordTableEnumerator.b ("" , 4)) )
        {
            int auto = Convert.ToInt32 (reader.Value);
            color.IsAuto = auto == 1;
        }
    }

    /// <summary>
    /// Negative tint darkens by scaling lightness, and positive tint blends it toward 255. For
    /// lightness 100, tint -0.25 gives 75, and tint 0.5 gives 100*0.5 + 127.5 = 177.5. Zero tint
    /// leaves lightness unchanged, but the color still goes through the HSL round trip.
    /// </summary>
    internal static Color ApplyTint (Color color , double tint)
    {
        double hue , lum , sat;
        ConvertToHsl (color , out hue , out lum , out sat);
        if ( tint < 0d )
        {
            lum *= 1d + tint;
        }
        else if ( tint > 0d )
        {
            lum = lum * tint + 255d * (1d - tint);
        }
        return ConvertFromHsl (hue , lum , sat);
    }

    internal static void ConvertToHsl (Color color , out double hue , out double lum , out double sat)
    {
        hue = 0d;
        lum = 0d;
        sat = 0d;
        byte r = color.R , g = color.G , b = color.B;
        byte minVal = Math.Min (r , Math.Min (g , b));
        byte maxVal = Math.Max (r , Math.Max (g , b));
        double mDiff = maxVal - minVal;
        double mSum = maxVal + minVal;
        // This is (max+min)/2 on the 0-255 scale plus 0.5 for rounding; gray 100,100,100 gives
        // 100.5.
        lum = (mSum * 255d + 255d) / 510d;
        // A gray color has no hue, so saturation is 0 and hue is fixed at 170.
        if ( maxVal == minVal )
        {
            sat = 0d;
            hue = 170d;
        }
        else
        {
            // The saturation denominator is the channel sum on the dark half and its complement to
            // 510 on the light half, matching the usual HSL formula scaled to 255.
            if ( lum <= 127d )
            {
                sat = (mDiff * 255d + mSum / 2d) / mSum;
            }
            else
            {
                sat = (mDiff * 255d + (510d - mSum) / 2d) / (510d - mSum);
            }
            // Each distance measures how far a channel sits below the maximum, scaled so that one
            // sixth of the hue circle is 42. Red as the maximum centres hue on 0, green on 85 and
            // blue on 170. Pure red 255,0,0 gives lightness 128, saturation 255.5 clamped to 255,
            // and hue 42.5 - 42.5 = 0.
            double rDist = ((maxVal - r) * 42 + mDiff / 2d) / mDiff;
            double gDist = ((maxVal - g) * 42 + mDiff / 2d) / mDiff;
            double bDist = ((maxVal - b) * 42 + mDiff / 2d) / mDiff;
            if ( r == maxVal )
                hue = bDist - gDist;
            else if ( g == maxVal )
                hue = 85d + rDist - bDist;
            else
                hue = 170d + gDist - rDist;
            // Wraps hue back into 0 to 255 after the sector offset.
            if ( hue < 0d ) hue = hue + 255d;
            if ( hue > 255d ) hue = hue - 255d;
        }
        if ( sat < 0d ) sat = 0d;
        if ( sat > 255d ) sat = 255d;
        if ( lum < 0d ) lum = 0d;
        if ( lum > 255d ) lum = 255d;
    }

    internal static Color ConvertFromHsl (double hue , double lum , double sat)
    {
        int r = 0 , g = 0 , b = 0;
        if ( sat != 0d )
        {
            // q and p are the upper and lower channel levels of standard HSL, computed here with
            // 255 in place of 1 and 127 added for rounding.
            double q;
            if ( lum <= 127d )
            {
                q = (lum * (255d + sat) + 127d) / 255d;
            }
            else
            {
                q = lum + sat - (lum * sat + 127d) / 255d;
            }
            double p = 2d * lum - q;
            // Each channel samples the hue curve at a different offset; hue 0, lightness 128 and
            // saturation 255 come back as about 254,2,1.
            r = (int)((ComputeHueChannel (p , q , hue + 85d) * 255d + 127d) / 255d);
            g = (int)((ComputeHueChannel (p , q , hue) * 255d + 127d) / 255d);
            b = (int)((ComputeHueChannel (p , q , hue - 85d) * 255d + 127d) / 255d);
        }
        else
        {
            // With zero saturation all three channels equal the lightness.
            b = (int)(lum * 255d / 255d);
            r = b;
            g = b;
        }
        if ( r < 0 ) r = 0;
        if ( g < 0 ) g = 0;
        if ( b < 0 ) b = 0;
        if ( r > 255 ) r = 255;
        if ( g > 255 ) g = 255;
        if ( b > 255 ) b = 255;
        // The returned color has alpha 0.
        return Color.FromArgb (0 , (byte)r , (byte)g , (byte)b);
    }

    /// <summary>
    /// A piecewise-linear curve over 0 to 255: it rises from 'from' to 'to' over 0 to 42, stays at
    /// 'to' up to 127, falls back over 127 to 170, and stays at 'from' after that. With from 50, to
    /// 150 and hue 21 it returns 50 + (2100+21)/42 = 100.5.
    /// </summary>
    internal static double ComputeHueChannel (double from , double to , double hue)
    {
        if ( hue < 0d ) hue += 255d;
        if ( hue > 255d ) hue -= 255d;
        if ( hue < 42d )
            return from + ((to - from) * hue + 21d) / 42d;
        if ( hue < 127d )
            return to;
        if ( hue < 170d )
            return from + ((to - from) * (170d - hue) + 21d) / 42d;
        return from;
    }

    private bool ReadBoolAttribute (XmlReader reader , string name , bool defaultVal)
    {
        // XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws on any other text.
        if ( reader.MoveToAttribute (name) )
            return XmlConvert.ToBoolean (reader.Value);
        return defaultVal;
    }

    private string ReadStringAttribute (XmlReader reader , string name)
    {
        if ( reader.MoveToAttribute (name) )
            return reader.Value;
        return null;
    }

    private List<XlsFill> ReadFillList (XmlReader reader)
    {
        if ( reader == null ) throw new ArgumentNullException (RecordTableEnumerator.b ("" , 11));
        List<XlsFill> fills = new List<XlsFill> ();
        // Unlike the other readers, this one returns an empty list instead of throwing when the
        // reader is not on the expected element.
        if ( reader.NodeType != XmlNodeType.Element )
            return fills;
        if ( reader.LocalName != RecordTableEnumerator.b ("" , 11) )
            return fills;

        reader.Read ();
        while ( reader.NodeType != XmlNodeType.EndElement )
        {
            if ( reader.NodeType == XmlNodeType.Element )
            {
                XlsFill fill = ReadFill (reader , true);
                fills.Add (fill);
            }
            // Checks for the closing tag after a fill is read so the list can return before Skip
            // moves past it.
            if ( reader.LocalName == RecordTableEnumerator.b ("" , 11) && reader.NodeType == XmlNodeType.EndElement )
                return fills;
            reader.Skip ();
        }
        return fills;
    }

    private XlsFill ReadFill (XmlReader reader , bool inStyles)
    {
        if ( reader == null ) throw new ArgumentNullException (RecordTableEnumerator.b ("" , 3));
        if ( reader.LocalName != RecordTableEnumerator.b ("" , 3) )
            throw new XmlException (RecordTableEnumerator.b ("" , 3) + reader.LocalName);
        // An empty fill element gives a default XlsFill, but an element whose children are not
        // elements gives null.
        if ( reader.IsEmptyElement )
            return new XlsFill ();

        reader.Read ();
        XlsFill fill = null;
        while ( reader.NodeType != XmlNodeType.EndElement )
        {
            if ( reader.NodeType == XmlNodeType.Element )
            {
                string name = reader.LocalName;
                // Only known child element names are accepted. If several are present, the last
                // one parsed wins, and any other name throws ArgumentException.
                if ( name == RecordTableEnumerator.b ("" , 3) )
                    fill = ParsePatternFill (reader , inStyles);
                else if ( name == RecordTableEnumerator.b ("" , 3) )
                    fill = ParseFill (reader);
                else
                    throw new ArgumentException (RecordTableEnumerator.b ("" , 3) + reader.LocalName);
            }
            else
            {
                reader.Skip ();
            }
        }
        return fill;
    }
}
