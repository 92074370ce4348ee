/*
 * The code builds and links pairs of records that carry ShapeProperties, and reads one XML
 * element's children into a ColorReference. ProcessAll drives the linking over the shared items
 * list. SwapEntries pairs each record with the one whose Id equals its CrossId, and
 * CopyValueRecord runs in both directions. ProcessAll then walks nameLookup, whose values hold two
 * record names. For matching bar kinds it resolves the names with FindByName and multiplies the
 * value fields of one record by 100, at most once per record. ReadElement consumes an element's
 * children and sets flags, text format and frame format on its target.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Linear scan over items; the first record whose Id equals name wins when Ids repeat, and null
    /// is returned when none matches.
    /// </summary>
    private Record2 FindByName(string name)
    {
        for (int i = 0; i < items.Count; i++)
        {
            Record2 entry = (Record2)items[i];
            if (entry.Id == name)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first record whose Id equals entry.CrossId and cross-links the two Properties
    /// objects both ways. When no partner exists, it returns null and changes nothing.
    /// </summary>
    private Record2 SwapEntries(Record2 entry)
    {
        for (int i = 0; i < items.Count; i++)
        {
            Record2 other = (Record2)items[i];
            if (other.Id == entry.CrossId)
            {
                other.CrossProperties = entry.Properties;
                entry.CrossProperties = other.Properties;
                return other;
            }
        }
        return null;
    }

    /// <summary>
    /// Each branch compares name with a string resolved through b. Kind stays Category when no
    /// branch matches, and Fill is set only for the two later matches. The alignments are set to
    /// Far and Center for every name.
    /// </summary>
    private ShapeProperties CreateEntry(string name)
    {
        ShapeKind kind = ShapeKind.Category;
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            kind = ShapeKind.Category;
        }
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            kind = ShapeKind.Value;
        }
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            kind = ShapeKind.Category;
        }
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            kind = ShapeKind.Series;
        }

        ShapeProperties properties = new ShapeProperties(kind, true, workbook);
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            properties.Fill = BorderStyle4.Medium;
        }
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            properties.Fill = BorderStyle4.Thin;
        }
        properties.HorizontalAlign = Alignment4.Far;
        properties.VerticalAlign = Alignment4.Center;
        return properties;
    }

    /// <summary>
    /// The reader should sit on the start tag of an element that has content. The method reads its
    /// children and consumes the closing tag.
    /// </summary>
    private void ReadElement(XmlTextReader reader, ColorReference target)
    {
        string horizontalValue = null;
        string verticalValue = null;
        string outlineValue = null;
        string keysValue = null;
        RunWriter textRun = default(RunWriter);

        // Cleared first, so legend keys stay off unless a matching child supplies a value.
        target.SetShowLegendKeys(false);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent steps over whitespace and comments. Any other non-element node is
            // skipped, so the loop stops only at the parent's end tag.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                horizontalValue = ReadStringValue(reader);
                if (horizontalValue != null)
                {
                    // The flag becomes true for any value that differs from the compared string. A
                    // null value leaves the target untouched.
                    target.SetHasHorizontalBorder(horizontalValue != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                verticalValue = ReadStringValue(reader);
                if (verticalValue != null)
                {
                    target.SetHasVerticalBorder(verticalValue != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                outlineValue = ReadStringValue(reader);
                if (outlineValue != null)
                {
                    target.SetHasBorder(outlineValue != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                keysValue = ReadStringValue(reader);
                if (keysValue != null)
                {
                    target.SetShowLegendKeys(keysValue != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                // The run is applied to the workbook before its text is collected into the
                // target's text format, and only when text exists.
                textRun = ReadFillElement(reader);
                if (textRun.CurrentText != null)
                {
                    textRun.Apply(workbook, false);
                    target.SetTextFormat(CodeMapper.CollectItems(textRun.CurrentText, styleContext));
                }
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                // Empty elements are skipped, so ReadChartPart only receives elements with
                // children.
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                }
                else
                {
                    ReadChartPart(reader, target.GetFrameFormat());
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ProcessAll()
    {
        bool linked = false;
        // Only the first four items are paired here, although FindByName below searches the whole
        // list.
        int count = Math.Min(items.Count, 4);
        for (int i = 0; i < count; i++)
        {
            Record2 entry = (Record2)items[i];
            // A partner already linked by an earlier SwapEntries call is skipped, so each pair is
            // handled once. For example, with A (Id a, CrossId b) and B (Id b, CrossId a), step 0
            // links both and step 1 skips B.
            if (entry.CrossProperties != null)
            {
                continue;
            }

            Record2 cross = SwapEntries(entry);
            if (cross == null)
            {
                throw new FormulaException(ErrorCode3.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + entry.CrossId + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            }

            // Values are copied both ways, so each side receives the other's value record.
            CopyValueRecord(entry, cross);
            CopyValueRecord(cross, entry);
            // A Series-kind entry gets a border with false and leaves linked and IsPrimary
            // unchanged.
            if (entry.Properties.Kind == ShapeKind.Series)
            {
                workbook.SetBorder(false, entry.Properties);
                continue;
            }

            // The first non-series pair is set up with linked false and marked primary. Every
            // later pair gets linked true and is marked non-primary.
            workbook.SetBorder(linked, entry.Properties);
            workbook.SetBorder(linked, cross.Properties);
            entry.IsPrimary = !linked;
            cross.IsPrimary = !linked;
            linked = true;
        }

        IDictionaryEnumerator enumerator = nameLookup.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CellKey key = (CellKey)enumerator.Key;
            string text = (string)enumerator.Value;
            if (text == null || text == "")
            {
                continue;
            }

            // The text is split on single spaces, and only the first two pieces are used as names.
            char[] separator = new char[1] { ' ' };
            string[] array = text.Split(separator);
            Record2 first = FindByName(array[0]);
            Record2 second = FindByName(array[1]);
            if (first == null)
            {
                throw new FormulaException(ErrorCode3.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + array[0] + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            }
            if (second == null)
            {
                throw new FormulaException(ErrorCode3.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + array[1] + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            }

            // The secondary flag is set from the first record before the filter below, so keys
            // that are skipped still receive it.
            key.SetIsSecondary(!first.IsPrimary);
            if (first.Properties.Kind == ShapeKind.Series || !IsMatchingKey(key))
            {
                continue;
            }

            // If first is Category, second is used. If the chosen record is not Value kind,
            // first's cross partner is used instead, and SwapEntries re-links their properties
            // again.
            Record2 target = first;
            if (first.Properties.Kind == ShapeKind.Category)
            {
                target = second;
            }
            if (target.Properties.Kind != ShapeKind.Value)
            {
                target = SwapEntries(first);
            }
            // IsScaled keeps a record from being multiplied again when several keys name it.
            if (target.IsScaled)
            {
                continue;
            }

            ShapeProperties properties = target.Properties;
            // Each field is scaled only under its own condition: Scale and Factor when positive,
            // Amount when the unit kind is Custom and Amount is nonzero, AltValue when no text is
            // present, and NumericValue when no numeric value is set. For example, a Scale of 0.25
            // becomes 25.
            if (properties.Scale > 0d)
            {
                properties.Scale = 100d * properties.Scale;
            }
            if (properties.Factor > 0d)
            {
                properties.Factor = 100d * properties.Factor;
            }
            if (properties.UnitKind == Alignment2.Custom && properties.Amount != 0d)
            {
                properties.Amount = 100d * properties.Amount;
            }
            if (!properties.IsTextPresent)
            {
                properties.AltValue = 100d * (double)properties.AltValue;
            }
            if (!properties.IsNumericSet)
            {
                properties.NumericValue = 100d * (double)properties.NumericValue;
            }
            target.IsScaled = true;
        }
    }

    /// <summary>
    /// True only for the fourteen bar kinds listed below. Every other kind, including all non-bar
    /// kinds, returns false and is skipped by ProcessAll.
    /// </summary>
    private bool IsMatchingKey(CellKey key)
    {
        switch (key.GetKind())
        {
            case RecordKind2.BarClustered:
            case RecordKind2.BarStacked:
            case RecordKind2.BarPercentStacked:
            case RecordKind2.Bar3DClustered:
            case RecordKind2.Bar3DStacked:
            case RecordKind2.Bar3DPercentStacked:
            case RecordKind2.CylinderBarClustered:
            case RecordKind2.CylinderBarStacked:
            case RecordKind2.CylinderBarPercentStacked:
            case RecordKind2.ConeBarClustered:
            case RecordKind2.ConeBarStacked:
            case RecordKind2.ConeBarPercentStacked:
            case RecordKind2.PyramidBarClustered:
            case RecordKind2.PyramidBarStacked:
                return true;
            default:
                return false;
        }
    }
}
