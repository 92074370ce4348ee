/*
 * Reads chart shape formatting from an XmlReader into a chart shape's border, interior, fill,
 * shadow and 3D format, plus camera settings into a Camera3D. ReadShapeFill is the entry point for
 * shape properties: it walks the child elements of the current element and hands each recognised
 * one to a reader for that part. It hands off to ReadLightingType and to ParseLightingType. Child
 * names are matched through name-to-index dictionaries kept in AttributeTables, built on first use
 * and reused by later calls. Each reader expects to start on its own element, checked by local
 * name, and moves past that element's end before returning.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class ChartBorderReader {
    /// <summary>
    /// Throws XmlException unless the reader sits on the expected element. On return the reader is
    /// past this element's end tag. When skipFills is true, the solid, pattern, gradient and
    /// fill-overload children (cases 1 to 4) are skipped, but border, no-fill, shadow, lighting and
    /// material children are still read.
    /// </summary>
    internal static void ReadShapeFill(XmlReader reader, ChartShape shape, ChartReadContext readContext, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, bool skipFills) {
        // Every RecordTableEnumerator.b call in this method takes this same key.
        int key = 3;
        if (reader == null) {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (shape == null) {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // The interior is reset to no pattern and default format before the empty-element check,
        // so even an empty element leaves the interior in this reset state.
        MellaRio.Core.Spreadsheet.Charts.XlsChartInterior interior = shape.__nd4735e3a265e16eee03f5971();
        if (interior != null) {
            interior.Pattern = MellaRio.ExcelPatternType.None;
            interior.UseDefaultFormat = true;
        }
        // readContext is used here without a null check, so callers must pass a non-null one.
        ChartParseContext parseContext = readContext.aklg();
        // An empty element has no children: one Read steps past it and the shape keeps only the
        // reset above.
        if (reader.IsEmptyElement) {
            reader.Read();
            return;
        }
        reader.Read();
        // When the shape's __n5feceb66ffc86f38d952786c check is true, the object that case 0
        // passes to ReadChartBorder is marked UseDefaultFormat before any child is read.
        if (shape.__n5feceb66ffc86f38d952786c()) {
            shape.__n6b86b273ff34fce19d6b804e().UseDefaultFormat = true;
        }
        // Loops until this element's end tag. Every branch must move the reader past the current
        // child, or the loop would never reach the end tag. Text, whitespace and comment nodes are
        // skipped.
        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            string elementName = reader.LocalName;
            if (elementName == null) {
                reader.Skip();
                continue;
            }
            // The nine-entry name map is built once and stored in AttributeTables.banv for every
            // later call. Dictionary.Add would throw if two of the names were equal.
            if (AttributeTables.banv == null) {
                Dictionary<string, int> elementIndices = new Dictionary<string, int>(9);
                elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
                elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
                elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
                elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
                elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
                elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
                elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
                elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
                elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
                AttributeTables.banv = elementIndices;
            }
            int elementIndex;
            // Names not in the map are skipped together with their whole subtree.
            if (!AttributeTables.banv.TryGetValue(elementName, out elementIndex)) {
                reader.Skip();
                continue;
            }
            switch (elementIndex) {
            case 0:
                ReadChartBorder(reader, shape.__n6b86b273ff34fce19d6b804e(), parseContext);
                break;
            case 1:
                if (skipFills) {
                    reader.Skip();
                    break;
                }
                // ApplyColorModifiers reports alpha in thousandths of a percent, so Transparency =
                // 1 - alpha / 100000. For example, alpha 100000 gives 0 and alpha 25000 gives
                // 0.75. The float divisor keeps the fraction; integer division would give only 0
                // or 1.
                int alpha;
                ApplyColorModifiers(reader, shape.__nd4735e3a265e16eee03f5971(), parseContext, out alpha);
                shape.__n4e07408562bedb8b60ce05c1().Transparency = 1f - alpha / 100000f;
                if (shape.__n4e07408562bedb8b60ce05c1() != null) {
                    shape.__n4e07408562bedb8b60ce05c1().FillType = MellaRio.ShapeFillType.SolidColor;
                }
                break;
            case 2:
                if (skipFills) {
                    reader.Skip();
                    break;
                }
                ReadPatternFill(reader, (MellaRio.Core.IShapeFill)shape.__n4e07408562bedb8b60ce05c1(), parseContext);
                break;
            case 3:
                if (skipFills) {
                    reader.Skip();
                    break;
                }
                // The stops are applied to the fill and also kept as PreservedGradient. The
                // interior is then taken off default format so that the gradient counts as an
                // explicit setting.
                MellaRio.Core.Spreadsheet.Shapes.GradientStops gradientStops = ReadGradientStops(reader, parseContext);
                ApplyGradientFill(gradientStops, shape.__n4e07408562bedb8b60ce05c1());
                shape.__n4e07408562bedb8b60ce05c1().PreservedGradient = gradientStops;
                shape.__nd4735e3a265e16eee03f5971().UseDefaultFormat = false;
                break;
            case 4:
                if (skipFills) {
                    reader.Skip();
                    break;
                }
                // Calls the ReadShapeFill overload that takes the fill, relations and readContext,
                // passing relations through unchanged.
                ReadShapeFill(reader, (MellaRio.Core.IShapeFill)shape.__n4e07408562bedb8b60ce05c1(), relations, readContext);
                break;
            // Sets the fill to Pattern with the default GradientPatternType and clears the
            // interior pattern. The element's content is not read; Skip passes over it.
            case 5:
                if (shape.__n4e07408562bedb8b60ce05c1() != null) {
                    shape.__n4e07408562bedb8b60ce05c1().FillType = MellaRio.ShapeFillType.Pattern;
                    shape.__n4e07408562bedb8b60ce05c1().Pattern = default(MellaRio.GradientPatternType);
                    shape.__nd4735e3a265e16eee03f5971().Pattern = MellaRio.ExcelPatternType.None;
                }
                reader.Skip();
                break;
            case 6:
                // The shadow reader gets both relations and both contexts.
                ParseChartShadow(reader, shape.__n4b227777d4dd1fc61c6f884f(), relations, readContext, parseContext);
                break;
            case 7:
                // ReadLightingType checks the element name itself and moves past the element when
                // done.
                ReadLightingType(reader, shape.__nef2d127de37b942baad06145(), relations, readContext);
                break;
            case 8:
                // If the attribute is present, its value is parsed into MaterialType; if it is
                // absent, MaterialType is None.
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                    string material = reader.Value;
                    shape.__nef2d127de37b942baad06145().MaterialType = ParseMaterialType(material, reader);
                } else {
                    shape.__nef2d127de37b942baad06145().MaterialType = MellaRio.XLSXChartMaterialType.None;
                }
                // MoveToElement returns the reader from the attribute to the element, so
                // IsEmptyElement and Read act on the element and not on the attribute.
                reader.MoveToElement();
                if (reader.IsEmptyElement) {
                    reader.Read();
                    break;
                }
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement) {
                    if (reader.NodeType != XmlNodeType.Element) {
                        reader.Skip();
                        continue;
                    }
                    // The three bevel values are reset to their default strings for each child.
                    // Only the attributes actually present overwrite them, so ParseBevelType
                    // receives the defaults for any that are missing.
                    string width = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                    string height = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                    string preset = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                    string bevelName = reader.LocalName;
                    // The first bevel name sets BevelTopType and the second sets BevelBottomType.
                    // Both read the same three attributes in the same order.
                    if (bevelName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                            width = reader.Value;
                        }
                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                            height = reader.Value;
                        }
                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                            preset = reader.Value;
                        }
                        shape.__nef2d127de37b942baad06145().BevelTopType = ParseBevelType(width, height, preset, reader);
                    } else if (bevelName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                            width = reader.Value;
                        }
                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                            height = reader.Value;
                        }
                        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
                            preset = reader.Value;
                        }
                        shape.__nef2d127de37b942baad06145().BevelBottomType = ParseBevelType(width, height, preset, reader);
                    } else {
                        reader.Skip();
                    }
                }
                // Consumes the end tag of the element handled in case 8.
                reader.Read();
                break;
            default:
                reader.Skip();
                break;
            }
        }
        // Consumes this element's end tag, so the caller resumes at the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Sets the LightingType of format from the attribute of a recognised child element. An empty
    /// element only has the final Read applied. For a non-empty one, the final Read consumes the
    /// end tag after the children loop.
    /// </summary>
    private static void ReadLightingType(XmlReader reader, MellaRio.Format3D format, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, ChartReadContext readContext) {
        int key = 11;
        if (reader == null) {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (!reader.IsEmptyElement) {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement) {
                if (reader.NodeType != XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                // Only a child with the expected name is read. Its attribute value goes to
                // ParseLightingType, which falls back to ThreePoint when nothing matches.
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                    reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    string lightingName = reader.Value;
                    format.LightingType = ParseLightingType(lightingName);
                } else {
                    reader.Skip();
                }
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Reads two nested levels. The reader must be on the outer element, and after
    /// ChartParseContext.arht it must be on an element with a second expected name; otherwise the
    /// method returns without reading anything.
    /// </summary>
    internal static void ReadCamera3D(XmlReader reader, Camera3D camera, ChartReadContext readContext) {
        int key = 19;
        if (reader == null) {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // An empty outer element has nothing to read, so only arht is called.
        if (reader.IsEmptyElement) {
            ChartParseContext.arht(reader);
            return;
        }
        ChartParseContext.arht(reader);
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
            return;
        }
        // An empty inner element is passed with two Reads: one for the inner element and one meant
        // to reach past the outer end tag.
        if (reader.IsEmptyElement) {
            reader.Read();
            reader.Read();
            return;
        }
        reader.Read();
        // Each recognised child copies one attribute value, as a raw unparsed string, into the
        // matching camera field. The dispatch map is built once in AttributeTables.banw, the same
        // way as in ReadShapeFill.
        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.NodeType == XmlNodeType.Element) {
                string elementName = reader.LocalName;
                if (elementName != null) {
                    if (AttributeTables.banw == null) {
                        Dictionary<string, int> elementIndices = new Dictionary<string, int>(9);
                        elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
                        elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
                        elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
                        elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
                        elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
                        elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
                        elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
                        elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
                        elementIndices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
                        AttributeTables.banw = elementIndices;
                    }
                    int elementIndex;
                    if (AttributeTables.banw.TryGetValue(elementName, out elementIndex)) {
                        switch (elementIndex) {
                        case 0:
                            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            camera.avjc = reader.Value;
                            break;
                        case 1:
                            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            camera.avjh = reader.Value;
                            break;
                        case 2:
                            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            camera.avji = reader.Value;
                            break;
                        case 3:
                            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            camera.avjj = reader.Value;
                            break;
                        case 4:
                            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            camera.avjk = reader.Value;
                            break;
                        case 5:
                            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            camera.avjf = reader.Value;
                            break;
                        case 6:
                            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            camera.avjg = reader.Value;
                            break;
                        case 7:
                            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            camera.avjd = reader.Value;
                            break;
                        case 8:
                            reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            camera.avje = reader.Value;
                            break;
                        }
                    }
                }
            }
            // Skip runs after every node in the loop, whether or not a value was copied.
            reader.Skip();
        }
        ChartParseContext.arht(reader);
        ChartParseContext.arht(reader);
    }

    /// <summary>
    /// Performs a linear search over the rows of ChartEnumTables.ayit, comparing lightingName with
    /// the first entry of each row using ordinal, case-sensitive Equals. The index of the first
    /// matching row is cast to the enum, so row order must match the enum's numeric values; for
    /// example, a match in row 2 returns (XLSXChartLightingType)2. If no row matches, the result is
    /// ThreePoint. A null lightingName throws NullReferenceException when Equals is called on it.
    /// </summary>
    internal static MellaRio.XLSXChartLightingType ParseLightingType(string lightingName) {
        MellaRio.XLSXChartLightingType lightingType = MellaRio.XLSXChartLightingType.ThreePoint;
        for (int index = 0; index < ChartEnumTables.ayit.GetLength(0); index++) {
            if (lightingName.Equals(ChartEnumTables.ayit[index][0])) {
                lightingType = (MellaRio.XLSXChartLightingType)index;
                break;
            }
        }
        return lightingType;
    }
}
