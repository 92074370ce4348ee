/*
 * Reads chart formatting pieces from an XML stream: the lighting of a 3D format, a block of chart
 * format attribute values copied into a record, and shadow elements. Preset name strings are
 * mapped to enum values by looking them up in the name tables of sprᾥ. Each Read method first
 * checks that the reader sits on the element it expects, then walks the child elements up to the
 * matching end tag and skips children it does not handle. The Parse methods turn attribute strings
 * into an enum value from the position of the matching table row, falling back to a default when
 * no row matches.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartReader2
{
    /// <summary>
    /// Scans the children of the lighting element and, for the one child name it recognises, passes
    /// an attribute value to ParseLightingType and stores the result in format.LightingType.
    /// </summary>
    private static void ReadLighting(XmlReader reader, Format3D format,
            RelationsCollection relations, ChartContext chartData)
    {
        // The null check comes before any use of reader, so a missing reader fails with
        // ArgumentNullException rather than a NullReferenceException further in.
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("ॺॻॺॹॻॵॽॷॲॻ", 7));
        // Positioned on the wrong element means the caller's walk is out of step, so this fails
        // loudly instead of reading unrelated attributes.
        if (reader.LocalName != RecordTableEnumerator.b("ॻॽॿॹॻॵॽॷॲ", 7))
            throw new XmlException(RecordTableEnumerator.b("ॻॽॿॹॻॵॽॹ", 7));
        // An empty element has no children and no separate end tag, so the loop is bypassed
        // entirely.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // The loop ends at the first EndElement at this depth, which is the closing tag of the
            // lighting element itself.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    if (localName != null && localName == RecordTableEnumerator.b("", 7))
                    {
                        // The result of MoveToAttribute is not checked here, unlike in ReadShadow,
                        // so the value read depends on the attribute being present.
                        reader.MoveToAttribute(RecordTableEnumerator.b("", 7));
                        string lightingName = reader.Value;
                        format.LightingType = ParseLightingType(lightingName);
                    }
                    else
                        reader.Skip();
                }
                else
                    reader.Skip();
            }
        }
        // For a non-empty element this moves past the closing tag; for an empty one it moves past
        // the element itself, so either way the caller resumes on the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Copies attribute values from known child elements into fields of record as raw strings, with
    /// no parsing. The outer element must match, then ReadContext.ᜀ is called and a second expected
    /// element name must be current before any children are read.
    /// </summary>
    internal static void ReadChartFormat(XmlReader reader, RecordData record, ChartContext chartData)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
            throw new XmlException(RecordTableEnumerator.b("", 8));
        if (reader.IsEmptyElement)
        {
            ReadContext.ᜀ(reader);
            return;
        }
        ReadContext.ᜀ(reader);
        // If the inner element is not the expected one, the method returns at once, leaving the
        // reader wherever ReadContext.ᜀ put it and record unchanged.
        if (reader.LocalName != RecordTableEnumerator.b("", 8))
            return;
        // For an empty inner element, the first Read steps past it and the second steps past the
        // node after it, with no fields assigned.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            reader.Read();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                // Branches are tested top to bottom and the first name that matches wins; an
                // element matching none of them is skipped.
                if (localName == RecordTableEnumerator.b("ॿࣖࣗ", 8))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 8));
                    // The raw attribute string is stored as is; turning it into a number or enum
                    // is left to whoever reads record.
                    record.vrk = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("ॿࣘࣙࣆ़ࣿॢऻ॥", 8))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 8));
                    record.ᜅ = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("ॿ࣏ࣚࣛࣜࢄࣅࣆ़ࣿॢऻ॥", 8))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 8));
                    record.ᜆ = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("ॿࣘࣙࣝࣘࢄࣅࣆ़ࣿॢऻ॥", 8))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 8));
                    record.ᜇ = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("ॿࣘࣙࣝࣘࣟ࣎ࣃࣄࣅࣆ़ࣿॢऻ॥", 8))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 8));
                    record.ᜈ = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("ॿࣞࣟࣖࣗ", 8))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 8));
                    record.ᜃ = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("ॿ࣠ࣙࣆ़ࣿॢऻ॥", 8))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 8));
                    record.ᜄ = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("ॿࣘࣙࣝࣘࣟࣖࣗ", 8))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 8));
                    record.ᜁ = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("ॿࣘࣙࣝࣘࢄࣅࣆ़ࣿॢऻ॥", 8))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 8));
                    record.ᜂ = reader.Value;
                }
            }
            // Skip runs after every child, handled or not; on a start element it consumes the
            // whole subtree, which moves the loop on to the next sibling.
            reader.Skip();
        }
        ReadContext.ᜀ(reader);
        ReadContext.ᜀ(reader);
    }

    /// <summary>
    /// Compares name with column 0 of each row of sprᾥ.LightingNames and casts the row index of the
    /// first match to the enum, so the row order has to follow the enum's numeric values. A name
    /// found in row 2 yields (XLSXChartLightingType)2, and no match yields ThreePoint. The
    /// comparison is ordinal and case-sensitive, and a null name throws as soon as the loop runs
    /// once.
    /// </summary>
    internal static XLSXChartLightingType ParseLightingType(string name)
    {
        XLSXChartLightingType lightingType = XLSXChartLightingType.ThreePoint;
        for (int index = 0; index < sprᾥ.LightingNames.GetLength(0); ++index)
        {
            if (name.Equals(sprᾥ.LightingNames[index][0]))
            {
                lightingType = (XLSXChartLightingType)index;
                break;
            }
        }
        return lightingType;
    }

    /// <summary>
    /// A preset, width and height that all equal the single string tested first give Circle at
    /// once, and this is the only path that also skips the reader's current node. Otherwise a
    /// BevelNames row matches only when all three of its columns are equal to the arguments, and
    /// its row index is cast to the enum. No match returns None.
    /// </summary>
    internal static XLSXChartBevelType ParseBevelType(string presetName, string width,
            string height, XmlReader reader)
    {
        XLSXChartBevelType xlsxChartBevelType = XLSXChartBevelType.None;
        if (presetName.Equals(RecordTableEnumerator.b("ॿࣄࣅࣆ़ࣿॢऻ॥", 18)) && width.Equals(RecordTableEnumerator.b("ॿࣄࣅࣆ़ࣿॢऻ॥", 18)) && height.Equals(RecordTableEnumerator.b("ॿࣄࣅࣆ़ࣿॢऻ॥", 18)))
        {
            xlsxChartBevelType = XLSXChartBevelType.Circle;
            reader.Skip();
            return xlsxChartBevelType;
        }
        for (int index = 0; index < sprᾥ.BevelNames.GetLength(0); ++index)
        {
            if (presetName.Equals(sprᾥ.BevelNames[index][0]) && width.Equals(sprᾥ.BevelNames[index][1]) && height.Equals(sprᾥ.BevelNames[index][2]))
            {
                xlsxChartBevelType = (XLSXChartBevelType)index;
                break;
            }
        }
        return xlsxChartBevelType;
    }

    /// <summary>
    /// The matched row index plus one is cast to the enum, so row 0 maps to value 1 and a name in
    /// row 3 gives (XLSXChartMaterialType)4. No match returns None.
    /// </summary>
    internal static XLSXChartMaterialType ParseMaterialType(string name, XmlReader reader)
    {
        XLSXChartMaterialType xlsxChartMaterialType = XLSXChartMaterialType.None;
        for (int index1 = 0; index1 < sprᾥ.MaterialNames.GetLength(0); ++index1)
        {
            if (name.Equals(sprᾥ.MaterialNames[index1][0]))
            {
                int index2 = index1 + 1;
                xlsxChartMaterialType = (XLSXChartMaterialType)index2;
                break;
            }
        }
        return xlsxChartMaterialType;
    }

    /// <summary>
    /// Walks the child elements of a shadow element. Depending on the element name and its
    /// attribute values, it fills the outer, perspective or inner shadow setting of shadow.
    /// </summary>
    private static void ReadShadow(XmlReader reader, MellaRio.ChartShadow shadow, RelationsCollection relations, ChartContext chartData, ReadContext context)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        if (reader.LocalName != RecordTableEnumerator.b("", 7))
            throw new XmlException(RecordTableEnumerator.b("", 7));
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                // These locals are reset for every child element, so values from one sibling never
                // carry over to the next, and any attribute that is absent keeps its default.
                string firstValue = RecordTableEnumerator.b("", 7);
                string secondValue = RecordTableEnumerator.b("", 7);
                string thirdValue = RecordTableEnumerator.b("", 7);
                string fourthValue = RecordTableEnumerator.b("", 7);
                string fifthValue = RecordTableEnumerator.b("", 7);
                string sixthValue = RecordTableEnumerator.b("", 7);
                string seventhValue = RecordTableEnumerator.b("", 7);
                string typeValue = RecordTableEnumerator.b("", 7);
                string localName = reader.LocalName;
                // Up to eight attributes are read, each one only if MoveToAttribute reports that
                // it exists.
                if (localName == RecordTableEnumerator.b("", 7))
                {
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        firstValue = reader.Value;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        secondValue = reader.Value;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        thirdValue = reader.Value;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        typeValue = reader.Value;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        fourthValue = reader.Value;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        fifthValue = reader.Value;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        sixthValue = reader.Value;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        seventhValue = reader.Value;

                    // The conditions are tested in order and exactly one branch assigns, choosing
                    // between the outer and the perspective shadow. ReadOuterShadow also receives
                    // shadow, reader and context, while ReadPrespectiveType is given only the
                    // strings.
                    if (typeValue == RecordTableEnumerator.b("", 7) && firstValue.Equals(RecordTableEnumerator.b("", 7)))
                        shadow.ShadowOuterType = ReadOuterShadow(firstValue, secondValue, thirdValue, fourthValue, fifthValue, sixthValue, seventhValue, shadow, reader, context);
                    else if (typeValue == RecordTableEnumerator.b("", 7) && firstValue.Equals(RecordTableEnumerator.b("", 7)) && !secondValue.Equals(RecordTableEnumerator.b("", 7)))
                        shadow.ShadowOuterType = ReadOuterShadow(firstValue, secondValue, thirdValue, fourthValue, fifthValue, sixthValue, seventhValue, shadow, reader, context);
                    else if (!typeValue.Equals(RecordTableEnumerator.b("", 7)))
                        shadow.ShadowPrespectiveType = ReadPrespectiveType(firstValue, secondValue, thirdValue, typeValue, fourthValue, fifthValue, sixthValue, seventhValue);
                    else if (!secondValue.Equals(RecordTableEnumerator.b("", 7)) || !typeValue.Equals(RecordTableEnumerator.b("", 7)))
                        shadow.ShadowOuterType = ReadOuterShadow(firstValue, secondValue, thirdValue, fourthValue, fifthValue, sixthValue, seventhValue, shadow, reader, context);
                    else
                        shadow.ShadowPrespectiveType = ReadPrespectiveType(firstValue, secondValue, thirdValue, typeValue, fourthValue, fifthValue, sixthValue, seventhValue);
                }
                else if (localName == RecordTableEnumerator.b("", 7))
                {
                    // This second element kind reads three attributes into the first, fourth and
                    // fifth slots and builds only the inner shadow from them.
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        firstValue = reader.Value;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        fourthValue = reader.Value;
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                        fifthValue = reader.Value;
                    shadow.ShadowInnerType = ReadInnerShadow(firstValue, fourthValue, fifthValue, reader, shadow, context);
                }
                else
                    reader.Skip();
            }
        }
        // Steps past the closing tag, or past an empty element, so the caller resumes on the next
        // sibling.
        reader.Read();
    }
}
