/*
 * Writes a spreadsheet cell's settings as XML through an XmlTextWriter, using names and fixed
 * values returned by RecordTableEnumerator.b. WriteSummary handles the workbook's row cell and
 * data cell, and WriteItemPair handles an item cell paired with another cell. Both write the
 * identifier, call WriteNode, write a key, and then call WriteDetails, which writes the cell's
 * parent node before its own filter, sort, number-format and value data. FormatValue turns start
 * and end values into numeric text, and ResolveItemKey picks a key text from a few flags.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes one self-contained element for the cell's range settings: its start and end are both
    /// inside this method, so the writer's nesting depth is unchanged afterwards. Only settings
    /// that are not automatic are emitted.
    /// </summary>
    private void WriteNode(System.Xml.XmlTextWriter writer, Cell cell, bool asPercent)
    {
        string a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        // The default text in a is replaced when the cell is a date group, so the attribute
        // written after the interval depends on grouping.
        if (cell.IsDateGroup())
        {
            a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), (string)null);
        if (cell.HasInterval())
        {
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), XmlHelper.FormatNumber(cell.GetInterval()));
        }
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), a);
        // Start and end are independent: an automatic start with a fixed end writes only the end
        // attribute.
        if (!cell.IsAutoStart())
        {
            string text = this.FormatValue(cell.GetStart(), asPercent);
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), text);
        }
        if (!cell.IsAutoEnd())
        {
            string a2 = this.FormatValue(cell.GetEnd(), asPercent);
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), a2);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Converts a range bound to invariant numeric text through XmlHelper.FormatNumber. Doubles may
    /// be scaled, DateTime values become OLE Automation dates, and anything else falls back to
    /// ToString().
    /// </summary>
    private string FormatValue(object value, bool asPercent)
    {
        string result;
        if (value is double)
        {
            double num = (double)value;
            // Percent scaling divides by 100, for example 25.0 becomes 0.25 before formatting. It
            // applies only to double values, not to DateTime values.
            if (asPercent)
            {
                num *= 0.01;
            }
            result = XmlHelper.FormatNumber(num);
        }
        else
        {
            if (value is DateTime)
            {
                DateTime dateTime = (DateTime)value;
                result = XmlHelper.FormatNumber(dateTime.ToOADate());
            }
            else
            {
                // A null value reaches ToString() here and throws NullReferenceException, so
                // callers must pass a non-null start or end.
                result = value.ToString();
            }
        }
        return result;
    }
    /// <summary>
    /// Writes the body shared by summary and item output, in a fixed order: parent node, filter,
    /// sort, number format, three values, item attributes, and then the cell value when its format
    /// is not the default.
    /// </summary>
    private void WriteDetails(System.Xml.XmlTextWriter writer, Cell cell)
    {
        CellFormat6 format;
        string value;
        string d;
        if (cell.GetParent() != null)
        {
            // The parent is written with asPercent false, so its double bounds are never scaled.
            this.WriteNode(writer, cell.GetParent(), false);
        }
        // The filter element is also written whenever the workbook's source name is empty, even if
        // the filter is absent or disabled.
        if ((cell.GetFilter() != null && cell.GetFilterOptions().IsEnabled()) || XmlHelper.IsEmpty(this.workbook.GetSourceName()))
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), (string)null);
            this.WriteCellElement(writer, cell.GetFilterAttributes());
            writer.WriteEndElement();
        }
        if (cell.GetSort() != null && cell.GetSortOptions().IsEnabled())
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), (string)null);
            this.WriteCellElement(writer, cell.GetSortAttributes());
            writer.WriteEndElement();
        }
        // Both branches call FormatValueText on the number format and write two attributes inside
        // one element, in the same order. Only the IsBuiltIn result decides which branch runs.
        if (cell.HasNumberFormat())
        {
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), (string)null);
            if (!cell.GetNumberFormat().IsBuiltIn())
            {
                string a = this.FormatValueText(cell.GetNumberFormat());
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), a);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
            else
            {
                string a2 = this.FormatValueText(cell.GetNumberFormat());
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), a2);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
            writer.WriteEndElement();
        }
        else
        {
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        value = XmlHelper.FormatNumber(cell.GetFirstValue());
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), value);
        value = XmlHelper.FormatNumber(cell.GetSecondValue());
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), value);
        d = XmlHelper.FormatNumber(cell.GetThirdValue());
        // All four conditions must hold before the third value's formatted number is replaced by a
        // fixed text: empty source name, source kind 0, at least one field, and a first field that
        // is not default. The Count check comes first so that GetItem(0) is never called on an
        // empty field collection.
        if (XmlHelper.IsEmpty(this.workbook.GetSourceName()) && (int)cell.GetSourceKind() == 0 && this.workbook.Fields.Count > 0 && !this.workbook.Fields.GetItem(0).IsDefault())
        {
            d = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        }
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), d);
        this.WriteCellElement(writer, cell.GetItemAttributes());
        // The cell value is written when the format differs from the style table's default or the
        // format index is non-zero. With a null format and index 3, for example, the base format
        // is used instead.
        if (!this.IsSameFormat(this.workbook.GetStyleTable().GetDefaultFormat(), cell.GetNumberFormat().GetFormat()) || cell.GetNumberFormat().GetIndex() != 0)
        {
            format = cell.GetNumberFormat().GetFormat();
            if (format == null && cell.GetNumberFormat().GetIndex() != 0)
            {
                format = cell.GetNumberFormat().GetBaseFormat();
            }
            this.WriteCellValue(writer, format, cell.GetNumberFormat().IsLocal(), cell.GetNumberFormat().GetIndex(), (AttributeSet)null);
        }
    }
    /// <summary>
    /// Writes the workbook's row cell together with its data cell. Cells are identified by
    /// GetHashCode formatted as an integer, so the same identifier must be written wherever a cell
    /// is referenced.
    /// </summary>
    private void WriteSummary(System.Xml.XmlTextWriter writer)
    {
        Cell cell = this.workbook.GetRowCell();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), (string)null);
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), XmlHelper.FormatInteger(cell.GetHashCode()));
        this.WriteNode(writer, cell, false);
        string b = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), b);
        this.WriteDetails(writer, cell);
        Cell dataCell = this.workbook.GetDataCell();
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), XmlHelper.FormatInteger(dataCell.GetHashCode()));
        // Unlike WriteItemPair, the custom value is written here without percent scaling.
        if (dataCell.GetFunction() != ValueKind4.Custom)
        {
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), XmlHelper.FormatNumber(dataCell.GetFunction()));
        }
        else
        {
            double num = dataCell.GetCustomValue();
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), XmlHelper.FormatNumber(num));
        }
        // Position and subtotal count are always written here, whereas WriteItemPair omits them
        // when the position is automatic or the count is 1.
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), XmlHelper.FormatInteger(cell.GetPosition()));
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), XmlHelper.FormatInteger(cell.GetSubtotalCount()));
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one element for item, with other supplying the function or custom value and the
    /// date-group test used by ResolveItemKey. The element name depends on whether item is of the
    /// Data kind.
    /// </summary>
    private void WriteItemPair(System.Xml.XmlTextWriter writer, Cell item, Cell other, bool asPercent, bool isCompact)
    {
        if (item.GetKind() == ItemKind.Data)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), (string)null);
        }
        else
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), (string)null);
        }
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatInteger(item.GetHashCode()));
        // WriteNode always gets false here, so asPercent affects only the custom value of other
        // below.
        this.WriteNode(writer, item, false);
        // ResolveItemKey is called with isGrouped false, so only isCompact and other's date
        // grouping choose the key.
        string a = this.ResolveItemKey(item, other, false, isCompact);
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), a);
        this.WriteDetails(writer, item);
        WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatInteger(other.GetHashCode()));
        if (other.GetFunction() == ValueKind4.Custom)
        {
            double num = other.GetCustomValue();
            if (asPercent)
            {
                num *= 0.01;
            }
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatNumber(num));
        }
        else
        {
            string value = XmlHelper.FormatNumber(other.GetFunction());
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), value);
        }
        // When ShowAll is set, exactly one attribute is written, and its value depends on whether
        // the item kind is Hidden.
        if (item.ShowAll)
        {
            if (item.GetKind() == ItemKind.Hidden)
            {
                WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            }
            else
            {
                WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            }
        }
        // Data items write base, range and scale only when they are not default. Range and scale
        // each write a start and an end together, never just one of the two.
        if (item.GetKind() == ItemKind.Data)
        {
            if (!item.IsDefaultBase())
            {
                WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatNumber(item.GetBaseValue()));
            }
            if (!item.IsDefaultRange())
            {
                WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatNumber(item.GetRangeStart()));
                WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatNumber(item.GetRangeEnd()));
            }
            if (!item.IsDefaultScale())
            {
                WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatNumber(item.GetScaleStart()));
                WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatNumber(item.GetScaleEnd()));
            }
        }
        else
        {
            // Non-data items always write the number format id. A subtotal count of 3 is written,
            // but a count of 1 is left out.
            WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatInteger(item.GetNumberFormat().GetId()));
            if (!item.IsPositionAuto())
            {
                WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatInteger(item.GetPosition()));
            }
            if (item.GetSubtotalCount() != 1)
            {
                WriteSimpleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.FormatInteger(item.GetSubtotalCount()));
            }
        }
        // The sorted attribute is always the last one, and its value is one of two texts chosen by
        // IsSorted.
        string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        string text = item.IsSorted()
            ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)
            : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        WriteSimpleAttribute(writer, name, text);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Returns one of ten key texts chosen by isGrouped, item's source kind, isCompact and whether
    /// other is a date group. Every path assigns result, so null is never returned. With isGrouped
    /// true and source kind 0, isCompact is ignored.
    /// </summary>
    private string ResolveItemKey(Cell item, Cell other, bool isGrouped, bool isCompact)
    {
        string result = null;
        if (isGrouped)
        {
            if ((int)item.GetSourceKind() == 0)
            {
                if (other.IsDateGroup())
                {
                    result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                }
                else
                {
                    result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                }
            }
            else if (isCompact)
            {
                if (other.IsDateGroup())
                {
                    result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                }
                else
                {
                    result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                }
            }
            else
            {
                if (other.IsDateGroup())
                {
                    result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                }
                else
                {
                    result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                }
            }
        }
        else if (isCompact)
        {
            if (other.IsDateGroup())
            {
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            }
            else
            {
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            }
        }
        else
        {
            if (other.IsDateGroup())
            {
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            }
            else
            {
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            }
        }
        return result;
    }
}
