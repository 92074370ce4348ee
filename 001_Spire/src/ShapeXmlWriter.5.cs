/*
 * Writes stroke, fill and shadow markup for shapes through the XML writer held in agkr, and
 * formats the colors and numbers that go into it. WriteFill writes the stroke width, dash list,
 * line-end references, weight and stroke color, then always finishes with the fill color through
 * WriteFillColor. Line-end references come from ResolveCachedColor, which keeps one entry per
 * distinct key in agkw.agjj. FlushPendingElements writes the buffered agkp and agko builders as
 * outerShdw elements using agkq, then clears all three. WriteShapeFill flushes that buffered
 * output and closes any element marked open by agkf before calling the base writer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Xml;


using Spire.Presentation.Converter.Entity;
using Spire.Presentation.Drawing;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
    /// <summary>
    /// When options is null or options.asla() is false, no stroke attributes are written and only
    /// the border fill is emitted.
    /// </summary>
    private void WriteFill(BrushOptions options, bool skipArrows, Border border)
    {
        float width = default(float);
        float[] pattern = null;
        float arrowSize = default(float);
        string startArrow = null;
        string endArrow = null;
        System.Text.StringBuilder dashes = default(System.Text.StringBuilder);
        int index = default(int), sign = default(int);
        System.Text.StringBuilder customDashes = default(System.Text.StringBuilder);
        int customIndex = default(int);
        System.Collections.SortedList stops = default(System.Collections.SortedList);
        System.Drawing.Color endColor = default(System.Drawing.Color);
        float lastStop = default(float), stop = default(float);
        System.Collections.IEnumerator enumerator = null;
        System.IDisposable disposable = null;

        if (options != null && options.asla())
        {
            // The width is scaled by agkd, and every dash length below is multiplied by this
            // scaled width.
            width = (float)options.askv() * agkd;
            if (System.Math.Abs(width) <= float.Epsilon)
            {
                // A zero width falls back to 6 so that the scaled dash lengths and stroke weight
                // are not all zero.
                width = 6.0f;
            }

            // A missing or non-array entry in agky leaves pattern null, so no dash attribute is
            // written.
            pattern = agky[options.askx()] as float[];
            if (options.askz() != 0)
            {
                if (pattern != null && pattern.Length > 0)
                {
                    // Custom dashes scale each pattern entry by width and join them with commas,
                    // e.g. pattern {3,1} at width 2 gives "6,2".
                    customDashes = new System.Text.StringBuilder(System.Xml.XmlConvert.ToString(pattern[0] * width));
                    for (customIndex = 1; customIndex < pattern.Length; customIndex++)
                    {
                        customDashes.Append(',' + System.Xml.XmlConvert.ToString(pattern[customIndex] * width));
                    }
                    agkr.WriteAttributeString(ShapeXmlWriter.ColorEntry.agnf, customDashes.ToString());
                }
            }
            else
            {
                if (pattern != null && pattern.Length > 0)
                {
                    // The first entry is reduced by 1, then later entries get +1, -1, +1 in turn
                    // as sign flips each step; e.g. pattern {4,2,4,2} at width 1 gives "3,3,3,3".
                    dashes = new System.Text.StringBuilder(System.Xml.XmlConvert.ToString((pattern[0] - 1.0f) * width));
                    for (index = 1, sign = 1; index < pattern.Length; index++, sign = -sign)
                    {
                        dashes.Append(',' + System.Xml.XmlConvert.ToString((pattern[index] + sign) * width));
                    }
                    agkr.WriteAttributeString(ShapeXmlWriter.ColorEntry.agne, dashes.ToString());
                }
                // The stroke style attribute is written only on this branch, not for custom
                // dashes.
                agkr.WriteAttributeString(StrokeStyleAttribute, StrokeStyleValue);
            }

            if (!skipArrows && options.aslc() != LineEndKind.None)
            {
                // The start line-end is keyed with the plain line color aslb().
                startArrow = this.ResolveCachedColor(options.aslc(), options.asle(), options.aslg(), true, options.aslb(), out arrowSize);
                agkr.WriteAttributeString(StartArrowAttribute, WrapAsUrlReference(startArrow));
            }

            if (!skipArrows && options.asld() != LineEndKind.None)
            {
                // For a gradient brush the end line-end takes the color of the highest stop key,
                // so it matches the far end of the gradient.
                switch (options.askb.dxp())
                {
                    case FillType.Gradient:
                        stops = options.askb.dxs();
                        // Starting at 0 means only keys above 0 replace it; e.g. stops 0, 0.5 and
                        // 1 select key 1.
                        lastStop = 0f;
                        enumerator = stops.Keys.GetEnumerator();
                        // The try/finally does the same disposal that a foreach over the keys
                        // would do.
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                stop = (float)enumerator.Current;
                                if (stop > lastStop)
                                {
                                    lastStop = stop;
                                }
                            }
                        }
                        finally
                        {
                            disposable = enumerator as System.IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                        endColor = (System.Drawing.Color)stops[lastStop];
                        endArrow = this.ResolveCachedColor(options.asld(), options.aslf(), options.aslh(), false, endColor, out arrowSize);
                        break;
                    default:
                        endArrow = this.ResolveCachedColor(options.asld(), options.aslf(), options.aslh(), false, options.aslb(), out arrowSize);
                        break;
                }
                agkr.WriteAttributeString(ShapeXmlWriter.ColorEntry.agnd, WrapAsUrlReference(endArrow));
            }

            // The weight is the scaled width, or 6 after the zero fallback.
            agkr.WriteAttributeString(StrokeWeightAttribute, System.Xml.XmlConvert.ToString(width));

            // When askc is set, the stroke color goes through WriteFillColor, so gradients and
            // other fills become parenthesised references instead of an RGB value.
            if (options.askc)
            {
                this.WriteFillColor(options.askb, ShapeXmlWriter.ColorEntry.agng, ShapeXmlWriter.ColorEntry.agnh);
            }
            else
            {
                agkr.WriteAttributeString(StrokeColorAttribute, FormatRgbColor(options.aslb()));
            }
        }
        // This runs even when options is null, so the fill attribute is always written.
        this.WriteFillColor(border, ShapeXmlWriter.ColorEntry.agng, ShapeXmlWriter.ColorEntry.agnh);
    }

    /// <summary>
    /// A null border or a None fill writes "none". Gradient, texture, pattern and picture fills
    /// write a parenthesised reference and no opacity. Any other type writes the RGB of dxj().
    /// </summary>
    private void WriteFillColor(Border border, string colorAttribute, string opacityAttribute)
    {
        string reference = null;
        Spire.Presentation.Converter.Entity.FillType type = default(Spire.Presentation.Converter.Entity.FillType);
        System.Drawing.Color color = default(System.Drawing.Color);

        if (border == null || border.dxp() == FillType.None)
        {
            agkr.WriteAttributeString(colorAttribute, "none");
            return;
        }

        type = border.dxp();
        switch (type)
        {
            case FillType.Gradient:
                reference = aglb(border);
                agkr.WriteAttributeString(colorAttribute, WrapAsUrlReference(reference));
                return;
            case FillType.Texture:
                reference = this.agla(border);
                agkr.WriteAttributeString(colorAttribute, WrapAsUrlReference(reference));
                return;
            case FillType.Pattern:
                reference = aglc(border);
                agkr.WriteAttributeString(colorAttribute, WrapAsUrlReference(reference));
                return;
            case FillType.Picture:
                reference = this.agkz(border);
                agkr.WriteAttributeString(colorAttribute, WrapAsUrlReference(reference));
                return;
            default: break;
        }

        agkr.WriteAttributeString(colorAttribute, FormatRgbColor(border.dxj()));
        color = border.dxj();
        // Opacity is written only for translucent colors; e.g. alpha 128 gives "0.5".
        if (color.A < 255)
        {
            agkr.WriteAttributeString(opacityAttribute, FormatAlphaPercent(border.dxj()));
        }
    }

    /// <summary>
    /// agld() runs on every call, but the buffered shadow output is written only while agkg is set.
    /// Clearing agkg first means a second call writes nothing.
    /// </summary>
    internal void FlushPendingElements()
    {
        agld();
        if (!agkg)
        {
            return;
        }
        agkg = false;
        this.WritePathData(agkp);
        agkp = null;
        this.WritePathData(agko);
        agko = null;
        // agkq is cleared only after both writes because WritePathData reads it.
        agkq = null;
    }

    /// <summary>
    /// Expects non-null content and a non-null agkq. Empty content writes no element at all.
    /// </summary>
    private void WritePathData(System.Text.StringBuilder content)
    {
        System.Drawing.Color color = default(System.Drawing.Color);

        if (content.Length == 0)
        {
            return;
        }
        agkr.WriteStartElement("outerShdw");
        agkr.WriteAttributeString("algn", agkq.riv());
        if (agkq.ril())
        {
            agkr.WriteAttributeString(ShadowOptionAttribute, ShadowOptionValue);
        }
        if (agkq.rik())
        {
            agkr.WriteAttributeString("rotWithShape", "1");
        }
        if (agkq.rir())
        {
            agkr.WriteAttributeString(ShadowExtraAttribute, ShadowExtraValue);
        }
        // The blur radius is written in points by adding a "pt" suffix.
        agkr.WriteAttributeString("blurRad", System.Xml.XmlConvert.ToString(agkq.rih()) + "pt");
        agkr.WriteAttributeString("dist", FormatRgbColor(agkq.rij()));
        color = agkq.rij();
        if (color.A < 255)
        {
            agkr.WriteAttributeString("dir", FormatAlphaPercent(agkq.rij()));
        }
        // Indenting is turned off so no whitespace is added around the raw content.
        // WriteString(string.Empty) closes the start tag so the raw text lands inside the element,
        // and indenting is restored before the end tag.
        agkr.Formatting = System.Xml.Formatting.None;
        agkr.WriteString(string.Empty);
        agkr.WriteRaw(content.ToString());
        agkr.Formatting = System.Xml.Formatting.Indented;
        agkr.WriteEndElement();
    }

    /// <summary>
    /// Only R, G and B go into the agkv10xu format string; alpha is written separately by
    /// FormatAlphaPercent.
    /// </summary>
    private static string FormatRgbColor(System.Drawing.Color color)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(8);
        builder.AppendFormat(agkv10xu, color.R, color.G, color.B);
        return builder.ToString();
    }

    private static string FormatAlphaPercent(Color color)
    {
        // Alpha is turned into a 0–1 fraction rounded to two decimals; e.g. 128 gives 50.69, which
        // truncates to 50 and becomes 0.5, and 255 gives 1.
        return System.Xml.XmlConvert.ToString((int)(color.A / 255d * 100d + 0.5) / 100.0f);
    }

    private static string WrapAsUrlReference(string reference)
    {
        // The reference is wrapped in parentheses, e.g. "g1" becomes "(g1)".
        return string.Concat("(", reference, ")");
    }

    private static string FormatRoundedFloat(float value)
    {
        // Adding 0.5 before truncating rounds positive values half up (2.5 gives 3), but
        // truncation toward zero turns -2.5 into -2.
        return System.Xml.XmlConvert.ToString((int)(value + 0.5)); ;
    }

    protected override void WriteShapeFill()
    {
        // When the six values read from fzt equal agks.Elements[0] to [5] in order, the method
        // returns before flushing or closing anything.
        if (agks != null && fzt.__n35135aaa6cc23891b40cb3f3() == agks.Elements[0] &&
                            fzt.__n624b60c58c9d8bfb6ff1886c() == agks.Elements[1] &&
                            fzt.__n59e19706d51d39f66711c265() == agks.Elements[2] &&
                            fzt.__nf5ca38f748a1d6eaf726b8a4() == agks.Elements[3] &&
                            fzt.__nc2356069e9d1e79ca9243781() == agks.Elements[4] &&
                            fzt.__nb7a56873cd771f2c446d369b() == agks.Elements[5])
        {
            return;
        }
        FlushPendingElements();
        if (agkf)
        {
            // agkf marks an element left open by earlier output, and it is closed before the base
            // writer starts.
            agkr.WriteEndElement();
        }
        agkf = false;
        // When fzt's flag member is false and its six values are 1, 0, 0, 1, 0, 0, fzt is replaced
        // with a new DrawState before the base call.
        if (fzt.__n4523540f1504cd17100c4835() == false &&
            fzt.__n35135aaa6cc23891b40cb3f3() == 1 && fzt.__n624b60c58c9d8bfb6ff1886c() == 0 &&
            fzt.__n59e19706d51d39f66711c265() == 0 && fzt.__nf5ca38f748a1d6eaf726b8a4() == 1 &&
            fzt.__nc2356069e9d1e79ca9243781() == 0 && fzt.__nb7a56873cd771f2c446d369b() == 0)
        {
            fzt = new DrawState();
        }
        base.WriteShapeFill();
    }

    /// <summary>
    /// A None kind returns an empty key with size 0. Otherwise the key combines a start prefix, the
    /// kind, length, width and the ARGB in hex.
    /// </summary>
    private string ResolveCachedColor(LineEndKind kind, LineEndLengthKind length, LineEndWidthKind width, bool isStart, System.Drawing.Color color, out float size)
    {
        size = 0.0f;
        if (kind == LineEndKind.None)
        {
            return string.Empty;
        }

        string key = null;
        object[] parts = new object[11];
        parts[0] = isStart ? "custom_" : string.Empty;
        parts[1] = kind;
        parts[2] = '_';
        parts[3] = (int)length;
        parts[4] = 'x';
        parts[5] = (int)width;
        parts[6] = '_';
        parts[7] = color.A.ToString("x2");
        parts[8] = color.R.ToString("x2");
        parts[9] = color.G.ToString("x2");
        parts[10] = color.B.ToString("x2");
        // For example, a start end with length 1, width 2 and opaque red gives "custom_" + kind +
        // "_1x2_ffff0000", passed through agkw.agjt.
        key = agkw.agjt(string.Concat(parts), string.Empty);
        if (agkw.agjj[key] != null)
        {
            // A cached entry returns the size it was stored with, so the size is computed only
            // once per key.
            size = ((ColorEntry)agkw.agjj[key]).aglm;
            return key;
        }

        // When agke.agip() is true, size stays 0 and the new entry is stored with 0.
        if (!agke.agip())
        {
            BrushOptions.askt(kind, length, width, out size);
        }

        agkw.agjj[key] = new ColorEntry(kind, length, width, isStart, color, size);
        return key;
    }

    /// <summary>
    /// Points are read in x,y pairs, so the array needs an even length of at least 2. Both
    /// coordinates are scaled by 0.1 and their factor, and only x gets the offset.
    /// </summary>
    private static string BuildPointList(int scaleX, int scaleY, float offset, float[] points)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // For example, scaleX 1, scaleY -1, offset 5 and the pair {10,20} give x 6 and y -2.
        builder.AppendFormat(agki, System.Xml.XmlConvert.ToString(scaleX * points[0] * 0.1f + offset), System.Xml.XmlConvert.ToString(scaleY * points[1] * 0.1f));
        for (int index = 2; index < points.Length; index += 2)
        {
            builder.AppendFormat(agki, System.Xml.XmlConvert.ToString(scaleX * points[index] * 0.1f + offset), System.Xml.XmlConvert.ToString(scaleY * points[index + 1] * 0.1f));
        }
        return builder.ToString();
    }

    private string WritePictureElement(Descriptor picture, float width, float height)
    {
        // The name comes from agkw.agjt applied to adfe(), and it is also the return value.
        string name = agkw.agjt(picture.adfe(), string.Empty);

        // JPEG data comes from adfa.pup() and WMF data from adfa cast to WmfPicture. EMF and any
        // other format use adfg(), and formats other than JPEG, EMF and WMF are written as PNG.
        if (picture.adfi() == System.Drawing.Imaging.ImageFormat.Jpeg)
        {
            agkz(name, new ImageRelation(picture.adfa.pup(), name), width, height, System.Drawing.Imaging.ImageFormat.Jpeg);
        }
        else if (picture.adfi() == System.Drawing.Imaging.ImageFormat.Emf)
        {
            agkz(name, new ImageRelation(picture.adfg(), name), width, height, System.Drawing.Imaging.ImageFormat.Emf);
        }
        else if (picture.adfi() == System.Drawing.Imaging.ImageFormat.Wmf)
        {
            agkz(name, new ImageRelation(((WmfPicture)picture.adfa).aqgo(), name), width, height, System.Drawing.Imaging.ImageFormat.Wmf);
        }
        else
        {
            agkz(name, new ImageRelation(picture.adfg(), name), width, height, System.Drawing.Imaging.ImageFormat.Png);
        }
        return name;
    }

    private string WriteBlipElement(BitmapSource bitmap, float width, float height)
    {
        // Every branch passes aqlq() data with the name from aqlp(); only the image format given
        // to agkz differs.
        string name = agkw.agjt(bitmap.aqlp(), string.Empty);

        if (bitmap.__n4a44dc15364204a80fe80e90() == string.Empty)
        {
            agkz(name, new ImageRelation(bitmap.aqlq(), name), width, height, System.Drawing.Imaging.ImageFormat.Wmf);
        }
        else if (bitmap.__n4a44dc15364204a80fe80e90() == string.Empty)
        {
            agkz(name, new ImageRelation(bitmap.aqlq(), name), width, height, System.Drawing.Imaging.ImageFormat.Emf);
        }
        else if (bitmap.__n4a44dc15364204a80fe80e90() == string.Empty)
        {
            agkz(name, new ImageRelation(bitmap.aqlq(), name), width, height, System.Drawing.Imaging.ImageFormat.Jpeg);
        }
        else
        {
            agkz(name, new ImageRelation(bitmap.aqlq(), name), width, height, System.Drawing.Imaging.ImageFormat.Png);
        }

        return name;
    }
}
