/*
 * Serializes chart shadow, glow and 3-D format settings through an XmlWriter, taking preset values
 * from static string tables indexed by preset number. The shadow and glow writers take values
 * either from an IShadow (custom) or from a table row (preset), then emit a color child holding
 * the RGB value. Write3DFormat emits a scene3d element with camera and light rig, then an sp3d
 * element whose material and bevels are resolved through helpers by enum-derived indices. The two
 * small helpers only add an attribute to the element already open.
 */
using MellaRio;
using MellaRio.Core.Interfaces;
using System.Xml;
using MellaRio.Base;
using MellaRio.Core;
using MellaRio.Core.XML.Reader;
using System.Drawing;

internal partial class ChartXmlWriter
{
    #region const
    /// <summary>
    /// Each row is one shadow preset; WriteShadowEffect reads entries 0 through 6, so every row
    /// needs at least seven, with an empty entry marking an optional attribute to skip.
    /// </summary>
    internal static string[][] ShadowAttributeTable;

    /// <summary>
    /// Each row is one glow preset; WriteGlowEffect reads entries 0 through 7, so rows need at
    /// least eight entries.
    /// </summary>
    internal static string[][] GlowAttributeTable;

    /// <summary>
    /// Indexed by material enum value minus one; only entry 0 of a row is read.
    /// </summary>
    internal static string[][] MaterialNames;

    /// <summary>
    /// Indexed directly by lighting enum value, with row 0 also serving the default lighting value;
    /// only entry 0 is read.
    /// </summary>
    internal static string[][] LightingNames;
    #endregion

    /// <summary>
    /// Opens two elements plus a color child and closes all three at the end. The preset row is
    /// read even when isCustom is true, because entries 5 and 6 are written in both modes.
    /// </summary>
    internal static void WriteShadowEffect(XmlWriter writer, int index, bool isCustom, IShadow shadow)
    {
        string[] attributes = ShadowAttributeTable[index];
        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");

        if (isCustom)
        {
            // Size feeds two attributes, so a custom shadow is scaled equally on both axes.
            writer.WriteAttributeString("", shadow.Blur.ToString());
            writer.WriteAttributeString("", shadow.Size.ToString());
            writer.WriteAttributeString("", shadow.Size.ToString());
            writer.WriteAttributeString("", shadow.Distance.ToString());
            writer.WriteAttributeString("", shadow.Angle.ToString());
        }
        else
        {
            // Entry 0 is written unconditionally; entries 1 to 4 are skipped when empty.
            writer.WriteAttributeString("", attributes[0]);
            if (!attributes[1].Equals(""))
                writer.WriteAttributeString("", attributes[1]);
            if (!attributes[2].Equals(""))
                writer.WriteAttributeString("", attributes[2]);
            if (!attributes[3].Equals(""))
                writer.WriteAttributeString("", attributes[3]);
            if (!attributes[4].Equals(""))
                writer.WriteAttributeString("", attributes[4]);
        }

        if (!attributes[5].Equals(""))
            writer.WriteAttributeString("", attributes[5]);
        writer.WriteAttributeString("", attributes[6]);

        //color
        writer.WriteStartElement("", "");
        // Masking drops the alpha byte and keeps only RGB; for example ARGB 0x80FF0000 becomes
        // 0xFF0000.
        int rgb = shadow.Color.ToArgb() & 0xFFFFFF;
        writer.WriteAttributeString("", rgb.ToString(""));

        if (isCustom)
        {
            // A zero transparency writes no child, leaving the color element empty.
            if (shadow.Transparency != 0)
            {
                writer.WriteStartElement("", "");
                writer.WriteAttributeString("", shadow.Transparency.ToString());
                writer.WriteEndElement();
            }
        }
        else
        {
            // Presets always get one child element, without reading shadow.Transparency.
            writer.WriteStartElement("", "");
            writer.WriteAttributeString("", "");
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Mirrors WriteShadowEffect, but preset rows are one entry longer: entries 0, 1 and 7 are
    /// always written, entries 2 to 6 only when non-empty.
    /// </summary>
    internal static void WriteGlowEffect(XmlWriter writer, int index, bool isCustom, IShadow shadow)
    {
        string[] attributes = GlowAttributeTable[index];
        writer.WriteStartElement("", "");
        writer.WriteStartElement("", "");

        if (isCustom)
        {
            // Custom attributes come in a different order from the shadow writer: angle and
            // distance precede the doubled size.
            writer.WriteAttributeString("", shadow.Blur.ToString());
            writer.WriteAttributeString("", shadow.Angle.ToString());
            writer.WriteAttributeString("", shadow.Distance.ToString());
            writer.WriteAttributeString("", shadow.Size.ToString());
            writer.WriteAttributeString("", shadow.Size.ToString());
        }
        else
        {
            writer.WriteAttributeString("", attributes[0]);
            writer.WriteAttributeString("", attributes[1]);
            if (!attributes[2].Equals(""))
                writer.WriteAttributeString("", attributes[2]);
            if (!attributes[3].Equals(""))
                writer.WriteAttributeString("", attributes[3]);
            if (!attributes[4].Equals(""))
                writer.WriteAttributeString("", attributes[4]);
        }

        if (!attributes[5].Equals(""))
            writer.WriteAttributeString("", attributes[5]);
        if (!attributes[6].Equals(""))
            writer.WriteAttributeString("", attributes[6]);
        writer.WriteAttributeString("", attributes[7]);

        //color
        writer.WriteStartElement("", "");
        int rgb = shadow.Color.ToArgb() & 0xFFFFFF;
        writer.WriteAttributeString("", rgb.ToString(""));

        if (isCustom)
        {
            if (shadow.Transparency != 0)
            {
                writer.WriteStartElement("", "");
                writer.WriteAttributeString("", shadow.Transparency.ToString());
                writer.WriteEndElement();
            }
        }
        else
        {
            writer.WriteStartElement("", "");
            // Preset index 4 takes its own branch for the child's attribute.
            if (index == 4)
                writer.WriteAttributeString("", "");
            else
                writer.WriteAttributeString("", "");
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    internal static void Write3DFormat(XmlWriter writer, IFormat3D format)
    {
        // With no bevel on either side and no material, nothing at all is written, even if a
        // lighting type is set.
        bool hasBevelB = format.BevelBottomType != XLSXChartBevelType.None;
        bool hasBevelT = format.BevelTopType != XLSXChartBevelType.None;
        bool hasMaterial = format.MaterialType != XLSXChartMaterialType.None;
        if (!hasBevelB && !hasBevelT && !hasMaterial)
            return;

        //scene3d
        writer.WriteStartElement("scene3d", ChartNameSpace);
        writer.WriteStartElement("camera", DrawingNameSpace);
        writer.WriteAttributeString("prst", "orthographicFront");
        writer.WriteEndElement();

        //lightRig
        writer.WriteStartElement("lightRig", DrawingNameSpace);
        if (format.LightingType == default(XLSXChartLightingType))
        {
            writer.WriteAttributeString("rig", LightingNames[0][0].ToString());
        }
        else
        {
            int indexLight = (int)format.LightingType;
            WriteLightingType(writer, indexLight);
        }
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        // Closes scene3d, so sp3d is written as its sibling.
        writer.WriteEndElement();

        //sp3d
        writer.WriteStartElement("sp3d", ChartNameSpace);

        //material
        if (hasMaterial)
        {
            // The enum value is reduced by one, so material value 1 reads row 0; lighting and
            // bevel indices are not shifted.
            int index = (int)format.MaterialType - 1;
            // The val attribute lands on sp3d itself; XmlWriter accepts attributes only while a
            // start tag is open, so this stays ahead of anything writing child content.
            WriteMaterialType(writer, index);
        }

        //bevelT
        if (hasBevelT)
        {
            int index = (int)format.BevelTopType;
            // Both bevels pass their unshifted enum values to their helpers.
            WriteTableRow(writer, index);
        }

        //bevelB
        if (hasBevelB)
        {
            int index = (int)format.BevelBottomType;
            WriteRowAttributes(writer, index);
        }

        writer.WriteEndElement();
    }

    internal static void WriteMaterialType(XmlWriter writer, int index)
    {
        // An index outside MaterialNames throws IndexOutOfRangeException.
        writer.WriteAttributeString("val", MaterialNames[index][0].ToString());
    }

    internal static void WriteLightingType(XmlWriter writer, int index)
    {
        // In Write3DFormat the open element here is lightRig.
        writer.WriteAttributeString("rig", LightingNames[index][0].ToString());
    }
}
