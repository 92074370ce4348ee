/*
 * Writes chart shadow, glow and 3D-format settings as XML elements, drawing attribute values
 * either from a shadow object or from preset rows in four shared static string tables. WriteShadow
 * and WriteGlow follow the same path: they open three nested elements, write attributes in a fixed
 * order, and close all three before returning. Write3DFormat emits lighting, material and bevel
 * data, and uses WriteLightingType and WriteMaterialType to look up names by table row. The tables
 * must be filled before any write method runs, or the lookups fail.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Interfaces;


internal partial class ChartTextWriter
{
    /// <summary>
    /// Preset rows for WriteShadow, indexed by preset index; columns 0 to 6 hold attribute values,
    /// and an empty string in columns 1 to 5 means that attribute is skipped.
    /// </summary>
    internal static string[][] ShadowValues;
    /// <summary>
    /// Preset rows for WriteGlow with columns 0 to 7; an empty string in columns 2 to 6 means that
    /// attribute is skipped.
    /// </summary>
    internal static string[][] GlowValues;
    /// <summary>
    /// Indexed by the material enum value minus one; only column 0 is read.
    /// </summary>
    internal static string[][] MaterialNames;
    /// <summary>
    /// Indexed by the lighting enum value; only column 0 is read.
    /// </summary>
    internal static string[][] LightingNames;

    /// <summary>
    /// Writes either preset row index (fromShadow false) or the shadow's own values (fromShadow
    /// true), but shadow.Color is read in both cases, so shadow must be non-null either way.
    /// </summary>
    internal static void WriteShadow(XmlWriter writer, int index, bool fromShadow, IShadow shadow)
    {
        int blur;
        int sizeX;
        int sizeY;
        int distance;
        int angle;
        int color;
        int transparency;
        writer.WriteStartElement("shd", "");
        writer.WriteStartElement("t", "");

        // Each attribute group picks its source from fromShadow, so the attribute order is the
        // same for preset and custom output.
        if (!fromShadow) {
            writer.WriteAttributeString(string.Empty, ShadowValues[index][0].ToString());
        }
        else {
            blur = shadow.Blur;
            writer.WriteAttributeString("blur", blur.ToString());
        }

        if (!fromShadow) {
            if (!ShadowValues[index][1].Equals(string.Empty)) {
                writer.WriteAttributeString(string.Empty, ShadowValues[index][1].ToString());
            }

            if (!ShadowValues[index][2].Equals(string.Empty)) {
                writer.WriteAttributeString(string.Empty, ShadowValues[index][2].ToString());
            }
        }
        else {
            // Both attributes in this pair take shadow.Size, so width and height are always equal
            // for a custom shadow.
            sizeX = shadow.Size;
            writer.WriteAttributeString("pos", sizeX.ToString());
            sizeY = shadow.Size;
            writer.WriteAttributeString(string.Empty, sizeY.ToString());
        }

        if (!fromShadow) {
            if (!ShadowValues[index][3].Equals(string.Empty)) {
                writer.WriteAttributeString(string.Empty, ShadowValues[index][3].ToString());
            }
        }
        else {
            distance = shadow.Distance;
            writer.WriteAttributeString("dist", distance.ToString());
        }

        if (!fromShadow) {
            if (!ShadowValues[index][4].Equals(string.Empty)) {
                writer.WriteAttributeString(string.Empty, ShadowValues[index][4].ToString());
            }
        }
        else {
            angle = shadow.Angle;
            writer.WriteAttributeString("dir", angle.ToString());
        }

        // Columns 5 and 6 come from the table even when fromShadow is true, so index must be a
        // valid row in that case too.
        if (!ShadowValues[index][5].Equals(string.Empty)) {
            writer.WriteAttributeString(string.Empty, ShadowValues[index][5].ToString());
        }

        writer.WriteAttributeString(string.Empty, ShadowValues[index][6].ToString());
        writer.WriteStartElement("scrgbClr", "");
        // Masking with 0xFFFFFF keeps only RGB and drops alpha; for example, ARGB 0xFF336699
        // becomes 0x336699 and is written as "336699". "X" does not pad, so 0x0000FF is written as
        // "FF".
        color = shadow.Color.ToArgb() & 16777215;
        writer.WriteAttributeString(string.Empty, color.ToString("X"));

        if (!fromShadow) {
            writer.WriteStartElement("alpha", "");
            writer.WriteAttributeString(string.Empty, string.Empty);
            writer.WriteEndElement();
        }
        else if (shadow.Transparency != 0) {
            writer.WriteStartElement("alpha", "");
            transparency = shadow.Transparency;
            writer.WriteAttributeString(string.Empty, transparency.ToString());
            writer.WriteEndElement();
        }

        // These three closes end scrgbClr, t and shd, in that order.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Mirrors WriteShadow with eight table columns. Blur and angle are grouped first, and the two
    /// size attributes both take shadow.Size.
    /// </summary>
    internal static void WriteGlow(XmlWriter writer, int index, bool fromShadow, IShadow shadow)
    {
        int blur;
        int angle;
        int distance;
        int sizeX;
        int sizeY;
        int color;
        int transparency;
        writer.WriteStartElement("shd", "");
        writer.WriteStartElement("t", "");

        if (!fromShadow) {
            writer.WriteAttributeString(string.Empty, GlowValues[index][0].ToString());
            writer.WriteAttributeString(string.Empty, GlowValues[index][1].ToString());
        }
        else {
            blur = shadow.Blur;
            writer.WriteAttributeString(string.Empty, blur.ToString());
            angle = shadow.Angle;
            writer.WriteAttributeString(string.Empty, angle.ToString());
        }

        if (!fromShadow) {
            if (!GlowValues[index][2].Equals(string.Empty)) {
                writer.WriteAttributeString(string.Empty, GlowValues[index][2].ToString());
            }
        }
        else {
            distance = shadow.Distance;
            writer.WriteAttributeString(string.Empty, distance.ToString());
        }

        if (!fromShadow) {
            if (!GlowValues[index][3].Equals(string.Empty)) {
                writer.WriteAttributeString(string.Empty, GlowValues[index][3].ToString());
            }

            if (!GlowValues[index][4].Equals(string.Empty)) {
                writer.WriteAttributeString(string.Empty, GlowValues[index][4].ToString());
            }
        }
        else {
            sizeX = shadow.Size;
            writer.WriteAttributeString("pos10", sizeX.ToString());
            sizeY = shadow.Size;
            writer.WriteAttributeString("pos20", sizeY.ToString());
        }

        // Columns 5 to 7 are always taken from GlowValues, whatever the value of fromShadow.
        if (!GlowValues[index][5].Equals(string.Empty)) {
            writer.WriteAttributeString(string.Empty, GlowValues[index][5].ToString());
        }

        if (!GlowValues[index][6].Equals(string.Empty)) {
            writer.WriteAttributeString(string.Empty, GlowValues[index][6].ToString());
        }

        writer.WriteAttributeString(string.Empty, GlowValues[index][7].ToString());
        writer.WriteStartElement("scrgbClr", "");
        color = shadow.Color.ToArgb() & 16777215;
        writer.WriteAttributeString(string.Empty, color.ToString("X"));

        if (!fromShadow) {
            writer.WriteStartElement("alpha", "");
            // Preset 4 writes its alpha attribute under a different name from every other preset.
            if (index == 4) {
                writer.WriteAttributeString(string.Empty, string.Empty);
            }
            else {
                writer.WriteAttributeString("r", string.Empty);
            }
            writer.WriteEndElement();
        }
        else if (shadow.Transparency != 0) {
            writer.WriteStartElement("alpha", "");
            transparency = shadow.Transparency;
            writer.WriteAttributeString(string.Empty, transparency.ToString());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    internal static void Write3DFormat(XmlWriter writer, IFormat3D format)
    {
        bool noBevelBottom;
        bool noBevelTop;
        bool noMaterial;
        int lightingType;
        int material;
        int bevelTop;
        int bevelBottom;
        // If bevel top, bevel bottom and material are all None, nothing is written.
        noBevelBottom = format.BevelBottomType == XLSXChartBevelType.None;
        noBevelTop = format.BevelTopType == XLSXChartBevelType.None;
        noMaterial = format.MaterialType == XLSXChartMaterialType.None;

        if (noBevelBottom && noBevelTop && noMaterial) {
            return;
        }

        // The first sp3d element holds two dLight elements: a fixed SolidColor one, then one
        // carrying the lighting name.
        writer.WriteStartElement("sp3d", "");
        writer.WriteStartElement("dLight", "");
        writer.WriteAttributeString("t", "SolidColor");
        writer.WriteEndElement();
        writer.WriteStartElement("dLight", "");

        lightingType = (int)format.LightingType;
        // Both branches read LightingNames[lightingType][0], so lighting value 0 produces the same
        // output as any other value.
        if (lightingType == 0) {
            writer.WriteAttributeString("t", LightingNames[0][0].ToString());
        }
        else {
            WriteLightingType(writer, lightingType);
        }

        writer.WriteAttributeString("t", "SolidColor");
        writer.WriteEndElement();
        writer.WriteEndElement();

        // A second sp3d element is opened either way; only the material attribute depends on
        // noMaterial.
        if (noMaterial) {
            writer.WriteStartElement("sp3d", "");
        }
        else {
            writer.WriteStartElement("sp3d", "");
            // The material table is offset by one from the enum value.
            material = (int)format.MaterialType - 1;
            WriteMaterialType(writer, material);
        }

        // Bevel top and bevel bottom are written into the second sp3d, which is closed at the end.
        if (!noBevelTop) {
            bevelTop = (int)format.BevelTopType;
            WriteRowElement(writer, bevelTop);
        }

        if (!noBevelBottom) {
            bevelBottom = (int)format.BevelBottomType;
            WriteRowValues(writer, bevelBottom);
        }

        writer.WriteEndElement();
    }

    internal static void WriteLightingType(XmlWriter writer, int index)
    {
        writer.WriteAttributeString("t", LightingNames[index][0].ToString());
    }

    internal static void WriteMaterialType(XmlWriter writer, int index)
    {
        writer.WriteAttributeString("t", MaterialNames[index][0].ToString());
    }
}
