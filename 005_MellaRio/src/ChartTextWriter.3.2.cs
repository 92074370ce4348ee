/*
 * Writes shadow and 3D-format settings to an XmlWriter as nested elements, with names and many
 * fixed values taken from RecordTableEnumerator.b called with a per-method key. Each shadow writer
 * takes one row of a static preset table by index. In custom mode it writes the IShadow values
 * instead; otherwise it writes the row's strings, leaving out any preset equal to a sentinel
 * string. WriteFormat3D writes two sibling elements and hands the lighting, material and bevel
 * parts to helpers. Each method balances its own start and end calls and puts attributes on an
 * element before opening its children, as XmlWriter requires.
 */
using System.Xml;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartTextWriter
{
    /// <summary>
    /// Preset rows for WriteOuterShadow, indexed by its index argument; each row needs at least
    /// seven entries, because entries 0 to 6 are read. Like the other tables it starts as null, so
    /// it must be filled before any writer runs.
    /// </summary>
    internal static string[][] ShadowAttributeNames;
    /// <summary>
    /// Preset rows for WriteInnerShadow; each row needs at least eight entries, because entries 0
    /// to 7 are read.
    /// </summary>
    internal static string[][] InnerShadowAttributeNames;
    /// <summary>
    /// Indexed by MaterialType minus one, so the first row belongs to the first value after zero;
    /// only column 0 is used.
    /// </summary>
    internal static string[][] MaterialValueNames;
    /// <summary>
    /// Indexed directly by the LightingType value, so row 0 serves the zero case too; only column 0
    /// is used.
    /// </summary>
    internal static string[][] LightingValueNames;

    internal static void WriteOuterShadow(XmlWriter writer, int index, bool hasCustomValues, IShadow shadow)
    {
        int key = 6;
        string[] presets = ShadowAttributeNames[index];

        // Three elements are opened in total: this one, the one holding the attributes, and the
        // colour child. The three end calls at the bottom close them in reverse order.
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

        if (hasCustomValues)
        {
            // Custom mode always writes all three values. Size supplies both of the last two
            // attributes.
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Blur.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Size.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Size.ToString());
        }
        else
        {
            // Entry 0 is the only preset in this group that is always written. Entries 1 and 2 are
            // dropped when they match the sentinel.
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[0].ToString());
            if (!presets[1].Equals(RecordTableEnumerator.b("", key)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[1].ToString());
            }
            if (!presets[2].Equals(RecordTableEnumerator.b("", key)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[2].ToString());
            }
        }

        if (hasCustomValues)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Distance.ToString());
        }
        else if (!presets[3].Equals(RecordTableEnumerator.b("", key)))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[3].ToString());
        }

        if (hasCustomValues)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Angle.ToString());
        }
        else if (!presets[4].Equals(RecordTableEnumerator.b("", key)))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[4].ToString());
        }

        // Entry 5 is optional in both modes. Entry 6 is always written, so every row must fill it.
        if (!presets[5].Equals(RecordTableEnumerator.b("", key)))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[5].ToString());
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[6].ToString());

        // All shadow attributes must be written before this child is opened, because XmlWriter
        // cannot add attributes to a parent once a child has started.
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // Masking with 0xFFFFFF drops the alpha byte and keeps only red, green and blue. For
        // example, 0x80FF0000 becomes 0xFF0000, which is then formatted with the format string
        // returned by b.
        int rgb = shadow.Color.ToArgb() & 0xFFFFFF;
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), rgb.ToString(RecordTableEnumerator.b("", key)));

        if (hasCustomValues)
        {
            // In custom mode, a Transparency of zero writes no child at all. In preset mode the
            // child is always written with a fixed value.
            if (shadow.Transparency != 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Transparency.ToString());
                writer.WriteEndElement();
            }
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    internal static void WriteInnerShadow(XmlWriter writer, int index, bool hasCustomValues, IShadow shadow)
    {
        int key = 19;
        string[] presets = InnerShadowAttributeNames[index];

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

        // Unlike the outer shadow, custom mode here writes Blur and Angle first, and Size comes
        // later.
        if (hasCustomValues)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Blur.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Angle.ToString());
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[0].ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[1].ToString());
        }

        if (hasCustomValues)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Distance.ToString());
        }
        else if (!presets[2].Equals(RecordTableEnumerator.b("", key)))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[2].ToString());
        }

        if (hasCustomValues)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Size.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Size.ToString());
        }
        else
        {
            if (!presets[3].Equals(RecordTableEnumerator.b("", key)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[3].ToString());
            }
            if (!presets[4].Equals(RecordTableEnumerator.b("", key)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[4].ToString());
            }
        }

        if (!presets[5].Equals(RecordTableEnumerator.b("", key)))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[5].ToString());
        }
        if (!presets[6].Equals(RecordTableEnumerator.b("", key)))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[6].ToString());
        }
        // Entry 7 is always written; entries 5 and 6 are left out when they equal the sentinel.
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), presets[7].ToString());

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        int rgb = shadow.Color.ToArgb() & 0xFFFFFF;
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), rgb.ToString(RecordTableEnumerator.b("", key)));

        if (hasCustomValues)
        {
            if (shadow.Transparency != 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), shadow.Transparency.ToString());
                writer.WriteEndElement();
            }
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            // Only preset row 4 takes the first fixed attribute; every other row takes the second.
            if (index == 4)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    internal static void WriteFormat3D(XmlWriter writer, IFormat3D format)
    {
        int key = 18;
        // The early return looks only at the two bevel types and the material. A format that sets
        // lighting alone therefore writes nothing.
        bool noBottomBevel = format.BevelBottomType == MellaRio.XLSXChartBevelType.None;
        bool noTopBevel = format.BevelTopType == MellaRio.XLSXChartBevelType.None;
        bool noMaterial = format.MaterialType == MellaRio.XLSXChartMaterialType.None;
        if (noBottomBevel && noTopBevel && noMaterial)
        {
            return;
        }

        // The first element holds one child with a fixed attribute, closed straight away, and then
        // a second child for lighting. Both end calls at 203 and 204 must run before the sibling
        // element at 206 is opened.
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

        // A zero LightingType writes row 0 under this method's own key. Any other value goes to
        // WriteLightingType, which uses key 9 for the attribute name.
        if (format.LightingType == 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), LightingValueNames[0][0].ToString());
        }
        else
        {
            WriteLightingType(writer, (int)format.LightingType);
        }

        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // Material is written first because it is an attribute on the element just opened.
        // MaterialType 3, for example, reads MaterialValueNames[2].
        if (format.MaterialType != 0)
        {
            WriteMaterialType(writer, (int)format.MaterialType - 1);
        }

        if (format.BevelTopType != 0)
        {
            // Both bevel helpers receive the raw enum value, unadjusted, unlike material.
            WriteRecordElement(writer, (int)format.BevelTopType);
        }
        if (format.BevelBottomType != 0)
        {
            WriteRecordElementAlt(writer, (int)format.BevelBottomType);
        }

        writer.WriteEndElement();
    }

    internal static void WriteLightingType(XmlWriter writer, int index)
    {
        int key = 9;
        // Adds an attribute to whichever element is currently open, so callers must call it before
        // writing any child content.
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), LightingValueNames[index][0].ToString());
    }

    internal static void WriteMaterialType(XmlWriter writer, int index)
    {
        int key = 13;
        // Adds one attribute to the open element; the caller supplies an index that has already
        // been shifted down by one.
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), MaterialValueNames[index][0].ToString());
    }
}
