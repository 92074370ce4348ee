/*
 * Writes a sheet's chart-related objects (formula cells, shape records, hyperlinks, the canvas
 * view, axes, axis ids and legend entries) as XML through an XmlTextWriter. Each method opens an
 * element, adds attributes through WriteSimpleAttribute or WriteWrappedAttribute and any nested
 * content, then closes the same element, so the methods can nest inside one another.
 * Cross-reference ids come from XmlHelper.FormatId applied to an object's GetHashCode. They only
 * match between elements when the same object instances are used throughout one write. Several
 * records compare their fill with the workbook's default shape fill and write a fill format only
 * when the two differ.
 */
using System.Xml;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Emits a formula cell together with the cell holding its value, writing hash-based ids for
    /// both, then the value, a link attribute, the range item and any explicit bounds.
    /// </summary>
    private void WriteFormulaCell(XmlTextWriter writer, Cell cell, Cell valueCell, bool scalePercent, bool isSecondary, bool skipLink)
    {
        writer.WriteStartElement("", null);
        WriteSimpleAttribute(writer, "", XmlHelper.FormatId(cell.GetHashCode()));
        this.WriteNode(writer, cell, scalePercent);
        string text = this.ResolveItemKey(cell, valueCell, true, isSecondary);
        WriteSimpleAttribute(writer, "", text);
        this.WriteDetails(writer, cell);
        WriteSimpleAttribute(writer, "", XmlHelper.FormatId(valueCell.GetHashCode()));
        // A non-numeric value cell has its kind written in place of a number.
        if (valueCell.GetKind() == ValueKind4.Numeric)
        {
            WriteSimpleAttribute(writer, "", XmlHelper.FormatValue(valueCell.GetValue()));
        }
        else
        {
            string value = XmlHelper.FormatValue(valueCell.GetKind());
            WriteSimpleAttribute(writer, "", value);
        }
        text = "";
        // skipLink lets the caller suppress link text even for a linked value cell. The attribute
        // is written either way, so the attribute order stays fixed.
        if (!skipLink && valueCell.IsLinked())
        {
            text = "";
        }
        WriteSimpleAttribute(writer, "", text);
        this.WriteRangeItem(writer, cell);
        // Automatic bounds are left out rather than written. With scalePercent an explicit bound
        // is divided by 100 before formatting, so a minimum of 25 is written as 0.25.
        if (!cell.IsAutoMin())
        {
            double num = cell.GetMin();
            if (scalePercent)
            {
                num *= 0.01;
            }
            WriteSimpleAttribute(writer, "", XmlHelper.FormatValue(num));
        }
        if (!cell.IsAutoMax())
        {
            double num2 = cell.GetMax();
            if (scalePercent)
            {
                num2 *= 0.01;
            }
            WriteSimpleAttribute(writer, "", XmlHelper.FormatValue(num2));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The mode is written only when it is nonzero. Rich text is nested only when the cell has both
    /// a source and text; otherwise the element closes with no content.
    /// </summary>
    private void WriteRangeItem(XmlTextWriter writer, Cell cell)
    {
        writer.WriteStartElement("", null);
        if (cell.GetMode() != 0)
        {
            WriteSimpleAttribute(writer, "", XmlHelper.FormatValue(cell.GetMode()));
        }
        if (cell.GetSource() != null)
        {
            if (cell.HasText())
            {
                this.WriteRichText(writer, cell.GetText());
            }
        }
        writer.WriteEndElement();
    }

    private void WriteSheetRecord(XmlTextWriter writer, FieldEntry entry)
    {
        writer.WriteStartElement("", null);
        // The second flag is true only when the entry has both a line and a fill. Both flags go to
        // WriteShapeAnchor together with the entry's geometry.
        bool flag = entry.HasFill();
        bool flag2 = entry.HasLine() && entry.HasFill();
        this.WriteShapeAnchor(writer, entry, "", flag, flag2, entry.GetGeometry());
        // WriteHyperlinkRecord checks for the hyperlink again and also requires an address, so
        // this guard alone does not ensure output.
        if (entry.GetHyperlink() != null)
        {
            this.WriteHyperlinkRecord(writer, entry);
        }
        this.WriteCellElement(writer, entry.GetProperties());
        // The rotation is passed so the fill format is written against the entry's orientation.
        if (!IsSameFill(this.workbook.GetDefaultShape().GetFill(), entry.GetFill()))
        {
            this.WriteCellValue(writer, entry.GetFillFormat(), false, entry.GetRotation(), null);
        }
        writer.WriteEndElement();
    }

    private void WriteHyperlinkRecord(XmlTextWriter writer, FieldEntry entry)
    {
        // Returns before opening any element when either the hyperlink or the address is missing,
        // so no empty record is left behind.
        if (entry.GetHyperlink() == null || entry.GetAddress() == null)
        {
            return;
        }
        writer.WriteStartElement("", null);
        if (entry.GetAddress() != null)
        {
            string target = entry.GetTarget();
            // A target, if present, is passed as a one-element array, and as null when there is
            // none.
            this.WriteStringList(writer, entry.GetAddress(), target != null ? new string[]
            {
                target
            } : null);
        }
        else
        {
            writer.WriteStartElement("", null);
            this.WriteShapeTransform(writer, entry.GetTransform(), false, entry.GetRotation());
            writer.WriteElementString("", null);
            RecordFactory2 richText = RecordFactory2.Create(entry, this.styles);
            this.WriteRichText(writer, richText);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteSheetViewRecord(XmlTextWriter writer)
    {
        // No element is written when the workbook has no canvas.
        if (!this.workbook.HasCanvas())
        {
            return;
        }
        Canvas canvas = this.workbook.GetCanvas();
        writer.WriteStartElement("", null);
        string text = XmlHelper.FormatValue(canvas.GetAlignment());
        // For a custom alignment with more than 16 bytes of data, the byte at index 16 is shifted
        // right by one, dropping its lowest bit; for example a byte of 5 gives 2. Results 0 to 4
        // pick fixed strings and any other result gives "Default". In every other case the
        // formatted alignment stays.
        if (canvas.GetAlignment() == AlignmentKind2.Custom && canvas.Data.Length > 16)
        {
            int num = canvas.Data[16] >> 1;
            switch (num)
            {
                case 0:
                    text = "";
                    break;
                case 1:
                    text = "";
                    break;
                case 2:
                    text = "";
                    break;
                case 3:
                    text = "";
                    break;
                case 4:
                    text = "";
                    break;
                default:
                    text = "Default";
                    break;
            }
        }
        WriteSimpleAttribute(writer, "", text);
        this.WriteRow(writer, canvas);
        bool flag = canvas.HasFill();
        bool flag2 = canvas.HasLine() && canvas.HasFill();
        this.WriteShapeAnchor(writer, canvas, "Fil", flag, flag2, canvas.GetGeometry());
        // The border attribute appears only for a bordered canvas, and its value depends on
        // whether the corners are rounded.
        if (canvas.HasBorder)
        {
            if (canvas.IsRounded())
            {
                WriteSimpleAttribute(writer, "", "");
            }
            else
            {
                WriteSimpleAttribute(writer, "", "");
            }
        }
        this.WriteCellElement(writer, canvas.GetProperties());
        if (!IsSameFill(this.workbook.GetDefaultShape().GetFill(), canvas.GetFill()))
        {
            // The canvas fill format is written with a rotation of 0, unlike the entry records,
            // which pass their own rotation.
            this.WriteCellValue(writer, canvas.GetFillFormat(), false, 0, null);
        }
        writer.WriteEndElement();
    }

    private void WriteChartAxes(XmlTextWriter writer)
    {
        ChartAxis2 axis = this.workbook.GetAxis();
        // Nothing is written when the workbook has no axis. Each grid, reversal and hidden flag
        // adds its attribute only when set.
        if (axis != null)
        {
            writer.WriteStartElement("", null);
            if (axis.HasMajorGrid())
            {
                WriteSimpleAttribute(writer, "", "");
            }
            if (axis.HasMinorGrid())
            {
                WriteSimpleAttribute(writer, "", "");
            }
            if (axis.IsReversed())
            {
                WriteSimpleAttribute(writer, "", "");
            }
            if (axis.IsHidden())
            {
                WriteSimpleAttribute(writer, "", "");
            }
            // Title properties are written only when a title exists.
            if (axis.GetTitle() != null)
            {
                this.WriteCellElement(writer, axis.GetTitleProperties());
            }
            if (!IsSameFill(this.workbook.GetDefaultShape().GetFill(), axis.GetFill()))
            {
                this.WriteCellValue(writer, axis.GetFillFormat(), false, 0, null);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes into the element the caller already has open. A visible format points at the
    /// secondary category and value axes, otherwise at the primary ones. A third id, for the series
    /// axis, is added only when ChartTypeRules says the format's object type has one.
    /// </summary>
    private void WriteConnectionIds(XmlTextWriter writer, DataLabelFormat format)
    {
        string value;
        string value2;
        if (format.IsVisible())
        {
            value = XmlHelper.FormatId(this.workbook.GetSecondaryCategoryAxis().GetHashCode());
            value2 = XmlHelper.FormatId(this.workbook.GetSecondaryValueAxis().GetHashCode());
        }
        else
        {
            value = XmlHelper.FormatId(this.workbook.GetPrimaryCategoryAxis().GetHashCode());
            value2 = XmlHelper.FormatId(this.workbook.GetPrimaryValueAxis().GetHashCode());
        }
        WriteSimpleAttribute(writer, "", value);
        WriteSimpleAttribute(writer, "", value2);
        if (ChartTypeRules.HasSeriesAxis(format.ObjectType()))
        {
            string value3 = XmlHelper.FormatId(this.workbook.GetSeriesAxis().GetHashCode());
            WriteSimpleAttribute(writer, "", value3);
        }
    }

    private void WriteLegendEntries(XmlTextWriter writer, LegendEntry entry)
    {
        writer.WriteStartElement("", null);
        string value;
        if (entry.IsDefaultPosition())
        {
            value = "Default";
        }
        else
        {
            value = "Left";
        }
        // Position, size and border style are always written, in that order, before any color or
        // width content.
        WriteWrappedAttribute(writer, "", "", value);
        value = XmlHelper.FormatValue(entry.GetSize());
        WriteWrappedAttribute(writer, "", "", value);
        value = XmlHelper.FormatValue(entry.GetBorderStyle());
        WriteWrappedAttribute(writer, "", "", value);
        // Border style 0 nests each present fore and back color in its own element. Any other
        // style except None writes a width instead.
        if (entry.GetBorderStyle() == 0)
        {
            if (entry.GetForeColor() != null)
            {
                writer.WriteStartElement("", null);
                this.WriteElement(writer, entry.GetForeColor(), false, false);
                writer.WriteEndElement();
            }
            if (entry.GetBackColor() != null)
            {
                writer.WriteStartElement("", null);
                this.WriteElement(writer, entry.GetBackColor(), false, false);
                writer.WriteEndElement();
            }
        }
        else if (entry.GetBorderStyle() != BorderStyle2.None)
        {
            WriteWrappedAttribute(writer, "", "", XmlHelper.FormatValue(entry.GetWidth()));
        }
        // An extra attribute is written only when the entry's color is not automatic.
        if (!entry.IsAutoColor())
        {
            WriteWrappedAttribute(writer, "", "", "Left");
        }
        this.WriteCellElement(writer, entry.GetProperties());
        writer.WriteEndElement();
    }
}
