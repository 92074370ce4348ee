/*
 * Writes one worksheet cell as an XML element: WriteNode reads the kind of the cell's owner once,
 * turns it into a set of flags through CellFilter and ValueFormatter, and uses those flags to
 * choose which child elements to emit inside the cell element. Rich-text points are written as
 * nested child elements with their own subset of fields. WriteFormatting emits a gradient rule
 * element only after a chain of guards passes. WriteItems and WriteItem write formula references
 * through the four-argument WriteItem overload. NormalizeFormula rewrites formula text by adding
 * prefixes and wrappers from RecordTableEnumerator.b.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    private void WriteNode(XmlTextWriter writer, WorksheetCell cell, int order)
    {
        // The owner's kind is read once, and every flag below comes from it, so the same cell can
        // serialize very differently depending on its owner.
        TokenKind2 kind = cell.Owner().Kind();
        // Each flag is true if the kind either belongs to the category or reports the capability;
        // either test alone is enough.
        bool writesFlag = CellFilter.IsFlagKind(kind) || CellFilter.HasFlag(kind);
        bool writesStyle = CellFilter.IsStyleKind(kind) || CellFilter.HasStyle(kind);
        bool writesOffset = CellFilter.IsOffsetKind(kind) || CellFilter.HasOffset(kind);
        bool writesFormatting = CellFilter.HasFormatting(kind);
        bool writesBorders = CellFilter.HasBorders(kind);
        bool isSpecial = ValueFormatter.IsSpecial(kind);
        bool writesValues = CellFilter.HasValues(kind);
        bool writesNumberFormat = CellFilter.HasNumberFormat(kind);
        // Validation runs after the flags are computed but before the first element is started, so
        // nothing is written before the kind has been checked.
        CellFilter.Validate(kind);

        // This element stays open until the final WriteEndElement, and every nested element below
        // is opened and closed inside it.
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), ValueFormatter.FormatNumber(cell.Index()));
        WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), ValueFormatter.FormatNumber(order));
        WriteCellValue(writer, cell);

        // For the two extended kinds the cell's own shape format is reset in place, so it changes
        // the cell as well as the output.
        if (kind == TokenKind2.Extended || kind == TokenKind2.ExtendedAlt)
        {
            cell.ShapeFormat().Reset();
        }
        WriteShapeOptions(writer, cell.ShapeFormat());

        if (writesOffset)
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), ValueFormatter.FormatNumber(cell.DecimalPlaces()));
        }

        // The raw XML is appended only when the fill is enabled and raw metadata exists; WriteRaw
        // writes it unescaped, so it must already be well-formed.
        if (writesFlag || writesValues)
        {
            if (cell.FillFormat().IsEnabled())
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            }
            else
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            }

            if (cell.FillFormat().IsEnabled() && cell.metadata.RawXml != null)
            {
                writer.WriteRaw(cell.metadata.RawXml);
            }
        }

        if (writesFlag || writesFormatting)
        {
            WriteFormatting(writer, cell);
        }

        if ((writesStyle || writesBorders || isSpecial) && cell.FormatStyle() != null)
        {
            WriteStyledElement(writer, cell.DisplayStyle(), cell.HasFormat(), cell);
        }

        // RichText() is called only after PeekRichText() returns non-null.
        if (cell.PeekRichText() != null)
        {
            CellRange3 points = cell.RichText();
            for (int index = 0; index < points.Count(); index++)
            {
                Cell3 point = points.Item(index);
                // Empty points are skipped and produce no child element at all.
                if (point.IsEmpty())
                {
                    continue;
                }

                writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), ValueFormatter.FormatNumber(point.Index));

                // A point writes its decimal places only when they differ from the cell's, so
                // points with the same value carry no element of their own.
                if (writesOffset && point.DecimalPlaces() != cell.DecimalPlaces())
                {
                    WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), ValueFormatter.FormatNumber(point.DecimalPlaces()));
                }

                // Unlike the cell-level block, points test only writesFlag, and no raw XML is
                // written for them.
                if (writesFlag)
                {
                    if (point.FillFormat().IsEnabled())
                    {
                        WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
                    }
                    else
                    {
                        WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
                    }
                }

                WriteShapeOptions(writer, point.ShapeFormat());

                if ((writesStyle || writesBorders || isSpecial) && point.FormatStyle() != null)
                {
                    WriteStyledElement(writer, point.DisplayStyle(), point.HasFormat(), point);
                }

                writer.WriteEndElement();
            }
        }

        WriteWorksheet(writer, cell);

        // Records and alternate borders are skipped for offset and special kinds, and records are
        // written only when the collection exists and is non-empty.
        if (!writesOffset && !isSpecial && cell.PeekItems() != null && cell.Items().Count > 0)
        {
            WriteRecords(writer, cell.Items());
        }

        if (!writesOffset && !isSpecial && cell.PeekAltBorders() != null && cell.AltBorders().LinkKind() != LinkType.None)
        {
            WriteValueElement(writer, cell.AltBorders());
        }

        // Borders are written only when their link kind is something other than None.
        if (writesBorders && cell.PeekBorders() != null && cell.Borders().LinkKind() != LinkType.None)
        {
            WriteValueElement(writer, cell.Borders());
        }

        // When neither borders nor values apply, the formula item and range record are written
        // through the cell-level helpers instead of the wrapped references.
        if (writesBorders || writesValues)
        {
            if (cell.ArrayFormulaRef() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
                // The array formula reference passes true as the third argument, and the secondary
                // reference passes false.
                WriteItem(writer, cell.ArrayFormulaRef(), true, false);
                writer.WriteEndElement();
            }

            if (cell.SecondaryRef() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
                WriteItem(writer, cell.SecondaryRef(), false, false);
                writer.WriteEndElement();
            }
        }
        else
        {
            WriteItem(writer, cell);
            WriteRangeRecord(writer, cell);
        }

        if (writesValues)
        {
            if (cell.ValueRef() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
                WriteItem(writer, cell.ValueRef(), false, false);
                writer.WriteEndElement();
            }

            if (cell.IsFlagged())
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            }
        }

        // With style or borders enabled, exactly one of the two alternate-state elements is
        // written.
        if (writesStyle || writesBorders)
        {
            if (cell.IsAlternate())
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            }
            else
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            }
        }

        if (writesFlag && writesNumberFormat)
        {
            string numberFormat = ValueFormatter.FormatName(cell.NumberFormat());
            // The number format element is omitted when FormatName returns null.
            if (numberFormat != null)
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", 16), numberFormat);
            }
        }

        writer.WriteEndElement();
    }

    private void WriteFormatting(XmlTextWriter writer, WorksheetCell cell)
    {
        // Each guard returns before anything is written, so the rule element appears only for a
        // custom gradient fill with font info and a non-default format.
        if (cell.PeekFontInfo() == null)
        {
            return;
        }

        if (cell.FillFormat().AutoState() != BooleanKind.Custom)
        {
            return;
        }

        if (cell.FillFormat().ColorSource().Kind() != ColorSourceKind.Gradient)
        {
            return;
        }

        FormatInfo info = cell.FillFormat().ColorSource().Format();
        if (info.IsDefault())
        {
            return;
        }

        RuleInfo rule = info.Rule();
        writer.WriteStartElement(RecordTableEnumerator.b("", 8), null);

        // Each missing part of the rule gets its own attribute element with fixed values.
        if (!rule.HasFirst())
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        }

        if (!rule.HasSecond())
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        }

        if (!rule.HasAlign())
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        }

        string align = ValueFormatter.FormatName(rule.Align());
        WriteAttributeElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), align);

        // The detail attribute is added only for linear alignment.
        if (rule.Align() == AlignMode.Linear)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), ValueFormatter.FormatName(rule.Detail()));
        }

        writer.WriteEndElement();
    }

    private void WriteItems(XmlTextWriter writer)
    {
        CellFormula formula = null;
        // Cells are scanned in workbook order and formula cells are skipped. The loop stops at the
        // first other cell even if its ArrayFormulaRef is null, and in that case nothing is
        // written.
        foreach (WorksheetCell cell in workbook.Cells())
        {
            if (cell.IsFormulaCell())
            {
                continue;
            }

            formula = cell.ArrayFormulaRef();
            break;
        }

        if (formula == null)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 8), null);
        WriteItem(writer, formula, true, false);
        writer.WriteEndElement();
    }

    private void WriteItem(XmlTextWriter writer, WorksheetCell cell)
    {
        CellFormula formula = cell.ArrayFormulaRef();
        if (formula == null)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);
        // The match result against the workbook records becomes the fourth argument, and it is the
        // only WriteItem call here that can pass true for it.
        bool matched = CsvParser.MatchRecords(formula, workbook.Records());
        WriteItem(writer, formula, true, matched);
        writer.WriteEndElement();
    }

    private string NormalizeFormula(CellFormula formula)
    {
        string text = formula.Text();
        // Null text is returned as null before any other check.
        if (text == null)
        {
            return null;
        }

        // Only reference formulas with no '!' get the prefix. For "=A1" the '=' is dropped and the
        // prefix is added before "A1"; plain "A1" gets the same prefix.
        if (formula.Kind() == NodeKind.Reference && text.IndexOf('!') == -1)
        {
            // Indexing text[0] throws IndexOutOfRangeException if the text is empty.
            if (text[0] != '=')
            {
                text = RecordTableEnumerator.b("", 4) + text;
            }
            else
            {
                text = RecordTableEnumerator.b("", 4) + text.Substring(1);
            }
        }

        text = ValueFormatter.NormalizeText(text);

        // Kinds other than Formula and List return the normalized text without wrapping.
        if (formula.Kind() != NodeKind.Formula && formula.Kind() != NodeKind.List)
        {
            return text;
        }

        // Text that starts with '(' or '{', or has no comma, is returned as is. For example
        // "(1,2)" and "A1" are unchanged, while "1,2" is wrapped on both sides.
        if (text[0] == '(' || text.IndexOf(',') == -1 || text[0] == '{')
        {
            return text;
        }

        text = RecordTableEnumerator.b("", 4) + text + RecordTableEnumerator.b("", 4);
        return text;
    }
}
