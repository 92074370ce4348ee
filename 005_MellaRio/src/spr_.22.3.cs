/*
 * Serializes chart shadow and 3D-format settings as nested XML through a caller-supplied
 * XmlWriter, taking every element name, attribute name and fixed value from
 * RecordTableEnumerator.b. Both shadow writers follow one shape: they copy values from an IShadow
 * or from a static table row chosen by presetIndex, then write a color child with its alpha byte
 * stripped. WriteFormat3D writes nothing when both bevels and the material are None. Otherwise it
 * writes two grouped elements and hands the lighting, material and bevel parts to helpers, using
 * indices derived from the enum values. The static tables must be filled before any writer runs.
 */
using System.Xml;
using MellaRio;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᾤ
{
    /// <summary>
    /// Rows indexed by presetIndex in WriteOuterShadow; each row needs at least seven entries,
    /// since indices 0 to 6 are read, and 5 and 6 are read even on the custom path.
    /// </summary>
    internal static string[][] OuterShadowValues;
    /// <summary>
    /// Rows indexed by presetIndex in WriteInnerShadow; each row needs at least eight entries, with
    /// indices 5 to 7 read on both paths.
    /// </summary>
    internal static string[][] InnerShadowValues;
    /// <summary>
    /// Only entry [0][0] is read, as the lighting fallback in WriteFormat3D when LightingType
    /// converts to zero.
    /// </summary>
    internal static string[][] DefaultPatternRows;

    /// <summary>
    /// Opens three nested elements and closes them all before returning, so the writer ends at the
    /// depth it started at. presetIndex must name a valid row even when isCustom is true, and
    /// shadow is read on both paths for its color.
    /// </summary>
    internal static void WriteOuterShadow(XmlWriter writer, int presetIndex, bool isCustom, IShadow shadow)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
        // The custom path takes values straight from shadow; Size is written under two attribute
        // names, so both get the same value.
        if (isCustom)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), shadow.Blur.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), shadow.Size.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), shadow.Size.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), shadow.Distance.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), shadow.Angle.ToString());
        }
        else
        {
            // Entry 0 is always written; entries 1 to 4 are skipped when they equal the comparison
            // string, so a row can leave those attributes out.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), OuterShadowValues[presetIndex][0].ToString());
            if (!OuterShadowValues[presetIndex][1].Equals(RecordTableEnumerator.b("", 3)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), OuterShadowValues[presetIndex][1].ToString());
            }
            if (!OuterShadowValues[presetIndex][2].Equals(RecordTableEnumerator.b("", 3)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), OuterShadowValues[presetIndex][2].ToString());
            }
            if (!OuterShadowValues[presetIndex][3].Equals(RecordTableEnumerator.b("", 3)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), OuterShadowValues[presetIndex][3].ToString());
            }
            if (!OuterShadowValues[presetIndex][4].Equals(RecordTableEnumerator.b("", 3)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), OuterShadowValues[presetIndex][4].ToString());
            }
        }
        // Entries 5 and 6 come from the table whatever isCustom is.
        if (!OuterShadowValues[presetIndex][5].Equals(RecordTableEnumerator.b("", 3)))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), OuterShadowValues[presetIndex][5].ToString());
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 3), OuterShadowValues[presetIndex][6].ToString());
        writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
        // Masking with 0xffffff keeps only the low 24 bits and drops alpha: an ARGB of 0x80FF8000
        // becomes 0xFF8000 before formatting.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 3), (shadow.Color.ToArgb() & 0xffffff).ToString(RecordTableEnumerator.b("", 3)));
        if (isCustom)
        {
            // A zero Transparency writes no child element at all, while the preset path always
            // writes one with a fixed value.
            if (shadow.Transparency != 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), shadow.Transparency.ToString());
                writer.WriteEndElement();
            }
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
            writer.WriteEndElement();
        }
        // Closes the color element, then the inner element, then the outer one.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same structure as WriteOuterShadow, but the table rows are one entry longer and the custom
    /// attribute order differs: blur, angle, distance, then size twice.
    /// </summary>
    internal static void WriteInnerShadow(XmlWriter writer, int presetIndex, bool isCustom, IShadow shadow)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        if (isCustom)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), shadow.Blur.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), shadow.Angle.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), shadow.Distance.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), shadow.Size.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), shadow.Size.ToString());
        }
        else
        {
            // Entries 0 and 1 are unconditional; entries 2 to 4 are skipped when they equal the
            // comparison string.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), InnerShadowValues[presetIndex][0].ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), InnerShadowValues[presetIndex][1].ToString());
            if (!InnerShadowValues[presetIndex][2].Equals(RecordTableEnumerator.b("", 18)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), InnerShadowValues[presetIndex][2].ToString());
            }
            if (!InnerShadowValues[presetIndex][3].Equals(RecordTableEnumerator.b("", 18)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), InnerShadowValues[presetIndex][3].ToString());
            }
            if (!InnerShadowValues[presetIndex][4].Equals(RecordTableEnumerator.b("", 18)))
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), InnerShadowValues[presetIndex][4].ToString());
            }
        }
        // On both paths, entries 5 and 6 may be omitted and entry 7 is always written.
        if (!InnerShadowValues[presetIndex][5].Equals(RecordTableEnumerator.b("", 18)))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), InnerShadowValues[presetIndex][5].ToString());
        }
        if (!InnerShadowValues[presetIndex][6].Equals(RecordTableEnumerator.b("", 18)))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), InnerShadowValues[presetIndex][6].ToString());
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), InnerShadowValues[presetIndex][7].ToString());
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), (shadow.Color.ToArgb() & 0xffffff).ToString(RecordTableEnumerator.b("", 18)));
        if (isCustom)
        {
            if (shadow.Transparency != 0)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), shadow.Transparency.ToString());
                writer.WriteEndElement();
            }
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
            // Preset row 4 gets a different fixed attribute value on this child element than every
            // other preset.
            if (presetIndex == 4)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// The early return leaves the writer untouched when there is neither bevel nor material, even
    /// if LightingType is set.
    /// </summary>
    internal static void WriteFormat3D(XmlWriter writer, IFormat3D format)
    {
        bool bottomBevelNone = format.BevelBottomType == XLSXChartBevelType.None;
        bool topBevelNone = format.BevelTopType == XLSXChartBevelType.None;
        bool materialNone = format.MaterialType == XLSXChartMaterialType.None;
        if (bottomBevelNone && topBevelNone && materialNone)
        {
            return;
        }

        // This group opens two children in sequence, the second holding lighting, and the group is
        // closed before the material element is opened.
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        // A lighting value that converts to 0 falls back to DefaultPatternRows[0][0]; any other
        // value goes as its raw integer to WriteSingleValueAttribute.
        if ((int)format.LightingType != 0)
        {
            int lightingIndex = (int)format.LightingType;
            WriteSingleValueAttribute(writer, lightingIndex);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), DefaultPatternRows[0][0].ToString());
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        writer.WriteEndElement();
        writer.WriteEndElement();

        // Each branch opens one element; only the non-None branch adds attributes, through
        // WriteAttributeRow.
        if (format.MaterialType == XLSXChartMaterialType.None)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
            // The material row is one less than the enum's integer value, so a value of 3 selects
            // row 2, while the bevel helpers below receive the enum integer unshifted.
            int materialIndex = (int)format.MaterialType - 1;
            WriteAttributeRow(writer, materialIndex);
        }

        if (format.BevelTopType != XLSXChartBevelType.None)
        {
            WriteIndexedElementA(writer, (int)format.BevelTopType);
        }

        if (format.BevelBottomType != XLSXChartBevelType.None)
        {
            int bottomBevelIndex = (int)format.BevelBottomType;
            WriteIndexedElementB(writer, bottomBevelIndex);
        }

        // This single close matches the element opened on either material branch, so any bevel
        // output from the helpers is written before it.
        writer.WriteEndElement();
    }
}
