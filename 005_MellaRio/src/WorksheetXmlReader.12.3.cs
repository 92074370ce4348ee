/*
 * Reads axis-like entries from worksheet XML, pairs each entry with its cross partner, and adjusts
 * their targets. LinkedNode entries in the shared entries list are matched by Name against
 * CrossName. ApplyPercentScaling registers the targets of up to the first four entries with the
 * workbook and marks each pair primary or secondary. It then walks entryTexts to set each
 * context's axis use and multiplies steps, intervals and fixed bounds by 100 for stacked-100
 * record kinds. CreateCellFormat builds a new ActorTarget from a kind string, and ReadElementTree
 * fills a StyleInfo from child elements, recursing into nested ones.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Linear search that returns the first entry whose Name equals name, or null when none
    /// matches; with duplicate names the earliest entry wins.
    /// </summary>
    private LinkedNode FindEntryByName(string name)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            LinkedNode node = (LinkedNode)entries[i];
            if (node.Name == name)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the first entry whose Name equals node.CrossName and links the two both ways, so each
    /// side's CrossTarget becomes the other's Target; returns that candidate, or null with nothing
    /// changed.
    /// </summary>
    private LinkedNode LinkMatchingEntry(LinkedNode node)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            LinkedNode candidate = (LinkedNode)entries[i];
            if (candidate.Name == node.CrossName)
            {
                candidate.CrossTarget = node.Target;
                node.CrossTarget = candidate.Target;
                return candidate;
            }
        }
        return null;
    }

    private ActorTarget CreateCellFormat(string kind)
    {
        // Mode stays Value when kind matches none of the compared strings; the first equal
        // comparison wins.
        AlignmentMode mode = AlignmentMode.Value;
        if (kind == RecordTableEnumerator.b("", 10))
        {
            mode = AlignmentMode.Value;
        }
        else if (kind == RecordTableEnumerator.b("", 10))
        {
            mode = AlignmentMode.Category;
        }
        else if (kind == RecordTableEnumerator.b("", 10))
        {
            mode = AlignmentMode.Value;
        }
        else if (kind == RecordTableEnumerator.b("", 10))
        {
            mode = AlignmentMode.Series;
        }

        ActorTarget target = new ActorTarget(mode, true, workbook);
        // Border style is set for only two kinds and otherwise keeps whatever the constructor
        // gave, while both patterns below are set for every kind.
        if (kind == RecordTableEnumerator.b("", 10))
        {
            target.SetBorderStyle(BorderStyle3.Medium);
        }
        else if (kind == RecordTableEnumerator.b("", 10))
        {
            target.SetBorderStyle(BorderStyle3.Thin);
        }
        target.SetMajorPattern(FillPattern2.Gradient);
        target.SetMinorPattern(FillPattern2.Solid);
        return target;
    }

    private void ReadElementTree(XmlTextReader reader, StyleInfo style)
    {
        // Expects the reader on a start element with content; it reads past it, handles each
        // child, and consumes the matching end element. Deleted is reset first, so it stays false
        // unless a child sets it.
        style.SetDeleted(false);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Any non-element content left after MoveToContent is skipped; the loop ends at the
            // parent's end element.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                string value = ReadStringValue(reader);
                // A missing value leaves the flag unchanged; any other value sets it true unless
                // it equals the compared string.
                if (value != null)
                {
                    style.SetReversed(value != RecordTableEnumerator.b("", 5));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    style.SetAutomatic(value != RecordTableEnumerator.b("", 5));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    style.SetVisible(value != RecordTableEnumerator.b("", 5));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                string value = ReadStringValue(reader);
                if (value != null)
                {
                    style.SetDeleted(value != RecordTableEnumerator.b("", 5));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                RichText format = ReadLineFormat(reader);
                // The number format is set only when the read format has a current format, and
                // ApplyStyle runs before the value is formatted.
                if (format.CurrentFormat != null)
                {
                    format.ApplyStyle(workbook, false);
                    style.SetNumberFormat(ValueFormatter.FormatValue(format.CurrentFormat, Options));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                // Empty children are skipped because the recursive call needs an element with
                // content and an end tag; non-empty ones fill the child style.
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                }
                else
                {
                    ReadElementTree(reader, style.GetChildStyle());
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ApplyPercentScaling()
    {
        bool secondary = false;
        // Only the first four entries take part in pairing and axis registration.
        int count = Math.Min(entries.Count, 4);
        for (int i = 0; i < count; i++)
        {
            LinkedNode node = (LinkedNode)entries[i];
            // An entry already linked as the partner of an earlier entry is skipped, so each pair
            // is handled once.
            if (node.CrossTarget != null)
            {
                continue;
            }

            LinkedNode partner = LinkMatchingEntry(node);
            if (partner == null)
            {
                // An unmatched CrossName throws InvalidReference with that name in the message.
                throw new SpreadsheetException2(ErrorCode2.InvalidReference, RecordTableEnumerator.b("", 9) + node.CrossName + RecordTableEnumerator.b("", 9));
            }

            CopyStyleProperties(node, partner);
            CopyStyleProperties(partner, node);
            // A Series-mode entry is registered alone with false, its IsPrimary is not set, and it
            // does not use up the primary slot.
            if (node.Target.GetMode() == AlignmentMode.Series)
            {
                workbook.RegisterAxis(false, node.Target);
                continue;
            }

            // The first non-series pair is registered with false and marked primary; every later
            // pair is secondary. For example, with A paired to B and C to D, A and B are primary
            // while C and D are secondary.
            workbook.RegisterAxis(secondary, node.Target);
            workbook.RegisterAxis(secondary, partner.Target);
            node.IsPrimary = !secondary;
            partner.IsPrimary = !secondary;
            secondary = true;
        }

        IDictionaryEnumerator enumerator = entryTexts.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ReadContext context = (ReadContext)enumerator.Key;
            string text = (string)enumerator.Value;
            if (text == null || text == "")
            {
                continue;
            }

            // The text must hold at least two space-separated entry names; the first decides the
            // context's axis.
            string[] names = text.Split(new char[] { ' ' });
            LinkedNode first = FindEntryByName(names[0]);
            LinkedNode second = FindEntryByName(names[1]);
            if (first == null)
            {
                throw new SpreadsheetException2(ErrorCode2.InvalidReference, RecordTableEnumerator.b("", 9) + names[0] + RecordTableEnumerator.b("", 9));
            }
            if (second == null)
            {
                throw new SpreadsheetException2(ErrorCode2.InvalidReference, RecordTableEnumerator.b("", 9) + names[1] + RecordTableEnumerator.b("", 9));
            }

            context.SetUsesSecondaryAxis(!first.IsPrimary);
            if (first.Target.GetMode() == AlignmentMode.Series || !IsSpecialRecordKey(context))
            {
                continue;
            }

            // The scaled entry is the second when the first is in Value mode, otherwise the first;
            // if that one is not Category mode, the first entry's partner is used instead.
            LinkedNode scaled = first.Target.GetMode() == AlignmentMode.Value ? second : first;
            if (scaled.Target.GetMode() != AlignmentMode.Category)
            {
                scaled = LinkMatchingEntry(first);
            }
            // IsScaled keeps a target shared by several contexts from being multiplied more than
            // once.
            if (scaled.IsScaled)
            {
                continue;
            }

            ActorTarget target = scaled.Target;
            // For example, a major step of 0.2 becomes 20; zero or negative steps, non-fixed
            // intervals and automatic bounds are left as they are.
            if (target.GetMajorStep() > 0d)
            {
                target.SetMajorStep(100d * target.GetMajorStep());
            }
            if (target.GetMinorStep() > 0d)
            {
                target.SetMinorStep(100d * target.GetMinorStep());
            }
            if (target.GetScaleKind() == AlignmentKind.Fixed && target.GetInterval() != 0d)
            {
                target.SetInterval(100d * target.GetInterval());
            }
            if (!target.IsMaximumAuto())
            {
                target.SetMaximum(100d * (double)target.GetMaximum());
            }
            if (!target.IsMinimumAuto())
            {
                target.SetMinimum(100d * (double)target.GetMinimum());
            }
            scaled.IsScaled = true;
        }
    }

    /// <summary>
    /// Returns true only for the fourteen stacked-100 record kinds listed, which trigger percent
    /// scaling.
    /// </summary>
    private bool IsSpecialRecordKey(ReadContext context)
    {
        switch (context.GetRecordKind())
        {
            case RecordKind2.ColumnStacked100:
            case RecordKind2.Column3DStacked100:
            case RecordKind2.BarStacked100:
            case RecordKind2.Bar3DStacked100:
            case RecordKind2.LineStacked100:
            case RecordKind2.LineMarkersStacked100:
            case RecordKind2.AreaStacked100:
            case RecordKind2.Area3DStacked100:
            case RecordKind2.CylinderStacked100:
            case RecordKind2.CylinderBarStacked100:
            case RecordKind2.ConeStacked100:
            case RecordKind2.ConeBarStacked100:
            case RecordKind2.PyramidStacked100:
            case RecordKind2.PyramidBarStacked100:
                return true;
            default:
                return false;
        }
    }
}
