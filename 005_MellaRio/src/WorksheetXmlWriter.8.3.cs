/*
 * Serializes a sheet's rows into XML with an XmlTextWriter. WriteSheet opens two nested chart
 * elements, records a cell count in pendingCellCount and hands each row that has cells to
 * WriteCellGroup. WriteElement writes one cell node: attributes first, then child content picked
 * by the node's value type, delegating lists to WriteChildren and segments to WriteItem. ReadText
 * and BuildCellReference compute single attribute values from a node or a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

internal partial class WorksheetXmlWriter
{
    internal void WriteSheet(XmlTextWriter writer)
    {
        int i = 0;
        Row2 r;

        // A sheet with no rows writes nothing at all, not even the chart wrapper.
        if (sheet.Rows().Count == 0)
            return;

        writer.WriteStartElement("chart");
        writer.WriteAttributeString("xmlns", "http://schemas.openxmlformats.org/drawingml/2006/chart");
        writer.WriteAttributeString("xmlns:a", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteStartElement("chart");
        // pendingCellCount is set before any row is written, so it holds the total for the whole
        // sheet while the rows are being written.
        pendingCellCount = CountCells();

        for (i = 0; i < sheet.Rows().Count; i++)
        {
            r = sheet.Rows().ItemAt(i);

            if (r.HasCells(true))
                WriteCellGroup(writer, r, true);
        }

        // The two end calls close the inner and then the outer chart element.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the name of the node's Kind for text cells whose Kind is not Custom, an empty string
    /// for the four formula subkinds, and null otherwise; WriteElement skips the attribute on null.
    /// </summary>
    string ReadText(CellNode node)
    {
        if (node.SubKind() == CellKind3.Text && node.Kind != CellKind.Custom)
            return ValueConverter2.ToName(node.Kind);

        switch (node.SubKind())
        {
            case CellKind3.Formula:
                return "";
            case CellKind3.ArrayFormula:
                return "";
            case CellKind3.SharedFormula:
                return "";
            case CellKind3.TableFormula:
                return "";
        }

        return null;
    }

    /// <summary>
    /// Takes the smallest row and the smallest column over both the first and last bounds of every
    /// range. With ranges rows 2–5/columns 3–4 and rows 1–7/columns 6–8, minRow is 1 and minColumn
    /// is 3, and the row part is written as 2. With no ranges the starting values are used.
    /// </summary>
    string BuildCellReference(Row2 row)
    {
        int minColumn = 16383;
        int minRow = 1048575;
        CellRange range;

        for (int index = 0; index < row.Ranges.Count; index++)
        {
            range = (CellRange)row.Ranges[index];

            if (range.FirstRow < minRow)
                minRow = range.FirstRow;

            if (range.LastRow < minRow)
                minRow = range.LastRow;

            if (range.FirstColumn < minColumn)
                minColumn = range.FirstColumn;

            if (range.LastColumn < minColumn)
                minColumn = range.LastColumn;
        }

        return DateConverter.ToColumnName(minColumn) + ValueConverter2.ToText(minRow + 1);
    }

    /// <summary>
    /// Every attribute is written before any child element, because XmlTextWriter rejects
    /// attributes once element content has started.
    /// </summary>
    void WriteElement(XmlTextWriter writer, CellNode node, string name, int defaultValue, bool asElement)
    {
        CellKind3 valueType;
        string valueText;
        string text;
        string formula;
        RenderState2 state;
        ValueFlags flags;

        valueType = node.ValueType;

        if (asElement)
            writer.WriteStartElement("");
        else
            writer.WriteStartElement("");

        writer.WriteAttributeString("c:val", ValueConverter2.ToName(valueType));
        valueText = node.GetValueText();

        // The value attribute falls back in order: the text value in element mode, then a non-zero
        // int value, then defaultValue; an int value of 0 with defaultValue 1 gives "1".
        if (node.IsTextValue() && asElement)
            writer.WriteAttributeString("c:val", valueText);
        else if (node.GetIntValue() != 0)
            writer.WriteAttributeString("c:val", ValueConverter2.ToText(node.GetIntValue()));
        else
            writer.WriteAttributeString("c:val", ValueConverter2.ToText(defaultValue));

        // A style index of -1 means no style, so no style attribute is written.
        if (node.GetStyleIndex() != -1 && !asElement)
            writer.WriteAttributeString("", ValueConverter2.ToText(node.GetStyleIndex()));

        text = ReadText(node);

        if (text != null)
            writer.WriteAttributeString("", text);

        if (node.IsDeleted())
            writer.WriteAttributeString("", "");

        switch (valueType)
        {
            case CellKind3.State:
                state = node.GetRenderState();

                if (state.Threshold() != 0)
                    writer.WriteAttributeString("", ValueConverter2.ToText(state.Threshold()));

                if (state.Visible())
                    writer.WriteAttributeString("", "");

                if (state.Active())
                    writer.WriteAttributeString("", "");
                break;
            case CellKind3.Formula:
            case CellKind3.ArrayFormula:
            case CellKind3.SharedFormula:
            case CellKind3.TableFormula:
                formula = node.GetFormula();

                // The attribute is skipped only when the formula starts with '=' and has more than
                // one character: "=A1" is skipped, "A1" is written.
                if (formula == null || formula.Length <= 1 || formula[0] != '=')
                    writer.WriteAttributeString("", formula);
                break;
            case CellKind3.Named:
                writer.WriteAttributeString("", ValueConverter2.ToName(node.GetNamedValue()));
                break;
            case CellKind3.Flags:
                flags = node.GetFlags();

                if (!flags.IsDefault())
                    writer.WriteAttributeString("", "");

                if (flags.IsEnabled())
                    writer.WriteAttributeString("", "");

                if (flags.Value() != 0)
                    writer.WriteAttributeString("c:val", ValueConverter2.ToText(node.GetFlags().Value()));
                break;
        }

        switch (valueType)
        {
            case CellKind3.Text:
            case CellKind3.RichText:
                WriteTextElement(writer, node.GetTextValue(), asElement);

                // Default and Extended kinds get a second text element after the main text.
                if (node.Kind == CellKind.Default || node.Kind == CellKind.Extended)
                    WriteTextElement(writer, node.GetSecondaryText(), asElement);
                break;
            case CellKind3.Sheet:
                WriteSheetNode(writer, node);
                break;
            case CellKind3.Cell:
                WriteCellNode(writer, node, asElement);

                // The nested value is written only in attribute mode and reuses valueText read
                // before the attributes.
                if (!asElement)
                    WriteNestedValue(writer, node, valueText);
                break;
            case CellKind3.List:
                WriteChildren(writer, node, asElement);
                break;
            default:
                WriteTextElement(writer, node.GetTextValue(), asElement);

                // In element mode formula cells add the formula text after the plain text value.
                if (asElement)
                {
                    switch (valueType)
                    {
                        case CellKind3.Formula:
                        case CellKind3.ArrayFormula:
                        case CellKind3.SharedFormula:
                        case CellKind3.TableFormula:
                            WriteTextElement(writer, node.GetFormula(), asElement);
                            break;
                    }
                }
                break;
        }

        if (asElement)
        {
            // Without a style index an empty element is written; otherwise StyleWriter writes the
            // node's style.
            if (node.GetStyleIndex() == -1)
                writer.WriteElementString("", "");
            else
                StyleWriter.Write(writer, node.GetStyle(), "");
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a list node: one attribute holding either the segments marker or the step mode index,
    /// then optional visibility and reversal attributes, then each entry through WriteNodeContent,
    /// then the segments.
    /// </summary>
    void WriteChildren(XmlTextWriter writer, CellNode node, bool asElement)
    {
        StepSettings steps;

        steps = node.GetSteps();

        if (asElement)
            writer.WriteStartElement("");
        else
            writer.WriteStartElement("");

        if (node.GetSteps().HasSegments())
            writer.WriteAttributeString("", "");
        else
            writer.WriteAttributeString("c:val", ValueConverter2.ToIndexText(steps.Mode()));

        if (!steps.IsVisible())
            writer.WriteAttributeString("", "");

        if (steps.IsReversed())
            writer.WriteAttributeString("", "");

        for (int entryIndex = 0; entryIndex < steps.Entries().Count; entryIndex++)
        {
            CellItem entry = steps.Entries().ItemAt(entryIndex);
            WriteNodeContent(writer, entry, asElement, false);
        }

        // Segments are written only in element mode, after all entries.
        if (steps.HasSegments() && asElement)
        {
            for (int segmentIndex = 0; segmentIndex < steps.segments.Count; segmentIndex++)
            {
                ConditionIcon segment = steps.segments.ItemAt(segmentIndex);
                WriteItem(writer, segment);
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one c:pt element carrying the segment's index and value.
    /// </summary>
    void WriteItem(XmlTextWriter writer, ConditionIcon item)
    {
        writer.WriteStartElement("c:pt");
        writer.WriteAttributeString("c:idx", ValueConverter2.ToIndexText(item.Index()));
        writer.WriteAttributeString("c:val", ValueConverter2.ToText(item.Value()));
        writer.WriteEndElement();
    }
}
