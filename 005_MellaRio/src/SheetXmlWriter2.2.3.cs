/*
 * Writes XML style entries for a sheet's parts: a caller-supplied source, the auto-filter block,
 * the page layout, each cell record and its style runs, the header/footer and the rich text. Every
 * entry gets a new id built from IdConstants.IdPrefix and the shared idCounter, and relationIds
 * then maps a part key to that id. Each method bumps the counter before writing and reads it again
 * after the fill and style helpers have run. So those helpers must leave idCounter untouched, or
 * the map would point at the wrong id.
 */
using System.Drawing;

internal partial class SheetXmlWriter2
{
    private void WriteRelationEntry(BoundsSource source, string key)
    {
        // A source without content writes nothing, uses no id number and adds no map entry for
        // key.
        if (!HasContent(source))
        {
            return;
        }

        Canvas canvas = source.CreateSurface();
        CellFormat5 format = source.GetPresenter();
        Color color = source.GetRenderer().GetColor();

        writer.WriteStartElement("");
        idCounter++;
        writer.WriteAttributeString("", "", null, IdConstants.IdPrefix + idCounter);
        writer.WriteAttributeString("", "", null, "");
        WriteFillElement(color, format, source.GetRenderer().GetFillMode());
        WriteStyleElement(canvas);
        writer.WriteEndElement();
        relationIds.Add(key, IdConstants.IdPrefix + idCounter);
    }

    private void WriteSheetSection()
    {
        // The check is on gridlines, yet the data written comes from chart.AutoFilter.
        if (!chart.IsGridlinesShown())
        {
            return;
        }

        AutoFilterInfo filter = chart.AutoFilter;
        Color color = filter.GetRenderer().GetColor();
        CellFormat5 format = filter.GetPresenter();
        Canvas canvas = filter.CreateSurface();

        writer.WriteStartElement("");
        idCounter++;
        writer.WriteAttributeString("", "", null, IdConstants.IdPrefix + idCounter);
        writer.WriteAttributeString("", "", null, "");

        // The auto-fit child is written before the fill, so in the output it comes ahead of the
        // fill and style children.
        if (chart.AutoFilter.GetAutoFit())
        {
            writer.WriteStartElement("");
            writer.WriteAttributeString("", "", null, "");
            writer.WriteEndElement();
        }

        WriteFillElement(color, format, filter.GetRenderer().GetFillMode());
        WriteStyleElement(canvas);
        writer.WriteEndElement();
        relationIds.Add(seriesId, IdConstants.IdPrefix + idCounter);
    }

    /// <summary>
    /// This section has no guard and always writes its entry under rootKey.
    /// </summary>
    private void WriteStyleSection()
    {
        ViewItem layout = chart.PageLayout;

        writer.WriteStartElement("");
        idCounter++;
        writer.WriteAttributeString("", "", null, IdConstants.IdPrefix + idCounter);
        writer.WriteAttributeString("", "", null, "");
        // Format options are written before the fill and inside the same element.
        WriteFormatOptions();
        WriteFillElement(chart.PageLayout.GetRenderer().GetColor(), chart.PageLayout.GetPresenter(), layout.GetRenderer().GetFillMode());
        writer.WriteEndElement();
        relationIds.Add(rootKey, IdConstants.IdPrefix + idCounter);
    }

    private void WriteCellElement()
    {
        if (items == null)
        {
            return;
        }

        // The loop count comes from items, but each record is read from chart.CellCollection by
        // the same index, so the two lists must line up.
        int count = items.GetItems().Count;
        for (int index = 0; index < count; index++)
        {
            RecordSource record = chart.CellCollection.GetRecord(index);

            writer.WriteStartElement("");
            idCounter++;
            writer.WriteAttributeString("", "", null, IdConstants.IdPrefix + idCounter);
            writer.WriteAttributeString("", "", null, "");
            // This inner element stays open until the fill is written and is closed just before
            // it, so the attributes below belong to it.
            writer.WriteStartElement("");

            // Level and span are written only when they are nonzero.
            if (record.GetLevel() != 0)
            {
                short level = record.GetLevel();
                writer.WriteAttributeString("", "", null, level.ToString());
            }

            if (record.GetSpan() != 0)
            {
                int span = record.GetSpan();
                writer.WriteAttributeString("", "", null, span.ToString());
            }

            // A null kind name means the value kind gets no attribute.
            string kindName = GetKindName(record.GetValueKind());
            if (kindName != null)
            {
                writer.WriteAttributeString("", "", null, kindName);
            }

            string typeName = CellTypeFormatter.FormatKind(record.GetCellInfo().GetKind(), record.GetTypeOptions());
            if (typeName != "")
            {
                writer.WriteAttributeString("", "", null, typeName);
            }

            CellKind kind = record.GetCellInfo().GetKind();
            // Size attributes appear only for explicit kinds. Auto and None leave the size to the
            // consumer.
            if (kind != CellKind.Auto && kind != CellKind.None)
            {
                writer.WriteAttributeString("", "", null, "");
                double width = CellTypeFormatter.ToPoints(record.GetCellInfo().GetSize());
                writer.WriteAttributeString("", "", null, width.ToString() + "");
                double height = CellTypeFormatter.ToPoints(record.GetCellInfo().GetSize());
                writer.WriteAttributeString("", "", null, height.ToString() + "");
            }

            var style = record.GetStyle();
            // The combined case is tested first, so the chain writes exactly one attribute when a
            // style is both bold and italic.
            if (style.IsBold() && style.IsItalic())
            {
                writer.WriteAttributeString("", "", null, "");
            }
            else if (style.IsBold())
            {
                writer.WriteAttributeString("", "", null, "");
            }
            else if (style.IsItalic())
            {
                writer.WriteAttributeString("", "", null, "");
            }

            // A number format is written only when the style is not general by either test and the
            // formatter gives back a non-null code.
            if (!style.IsGeneral && style.GetDataType() != DataType.General)
            {
                string numberFormat = NumberFormatter3.Format(style.GetDataType(), record.GetNumberFormat().GetCode());
                if (numberFormat != null)
                {
                    writer.WriteAttributeString("", "", null, numberFormat);
                }
            }

            if (style.HasValidation() && style.GetValidationType() != 0)
            {
                string text = NumberFormatter3.Format(style.GetValidationType());
                writer.WriteStartElement("");
                writer.WriteStartElement("");
                writer.WriteString(text);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            // A node is looked up only when the record reports one. Its fill colour then replaces
            // the record's colour, while the format and fill mode still come from the record.
            FormulaNode node = null;
            if (record.HasNode())
            {
                node = items.GetItems().GetNode(index);
            }

            if (node != null)
            {
                WriteFillElement(node.GetFill().GetColor(), record.GetFormat(), record.GetFill().GetFillMode());
            }
            else
            {
                WriteFillElement(record.GetFill().GetColor(), record.GetFormat(), record.GetFill().GetFillMode());
            }

            writer.WriteEndElement();
            // The key joins elementPrefix with the index, so record 3 is stored under
            // elementPrefix + "3".
            relationIds.Add(elementPrefix + index, IdConstants.IdPrefix + idCounter);
            // Runs are written after the cell's element is closed, so they come out as siblings
            // and not as children.
            WriteItems(record, index);
        }
    }

    private void WriteItems(RecordSource source, int sourceIndex)
    {
        ElementList elements = source.GetElements();
        // A null list or an empty list writes nothing.
        if (elements == null || elements.GetCount() < 1)
        {
            return;
        }

        CellElement previous = null;
        int count = elements.GetCount();
        for (int i = 0; i < count; i++)
        {
            CellElement element = elements.GetItem(i);
            // With previous still null on the first pass, IsStyleChanged decides whether the first
            // run gets an entry. Later runs get one only when their style differs from the run
            // just before.
            if (IsStyleChanged(previous, element))
            {
                writer.WriteStartElement("");
                idCounter++;
                writer.WriteAttributeString("", "", null, IdConstants.IdPrefix + idCounter);
                writer.WriteAttributeString("", "", null, "");

                if (element.GetFormatId() != 0)
                {
                    WriteValueElement(element);
                }

                WriteFillElement(element.GetFill().GetColor(), element.GetFormat(), element.GetFill().GetFillMode());
                writer.WriteEndElement();
                // Keys join the record index and the run index with nothing between them. For
                // record 1, run 4 this gives attributePrefix + "14", and runs that get no entry
                // leave gaps in the numbering.
                relationIds.Add(attributePrefix + sourceIndex + "" + i, IdConstants.IdPrefix + idCounter);
            }

            // Previous moves forward on every pass, so each run is compared with the one right
            // before it and not with the last run written.
            previous = element;
        }
    }

    /// <summary>
    /// Called only when the run's format id is nonzero, and it writes one child carrying the
    /// formatted id.
    /// </summary>
    private void WriteValueElement(CellElement element)
    {
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "", null, NumberFormatter3.FormatId(element.GetFormatId()));
        writer.WriteEndElement();
    }

    private string GetKindName(ValueKind kind)
    {
        // Date and Time share a name, and so do Number and Decimal. Any other kind gives null,
        // which the caller reads as "omit".
        switch (kind)
        {
            case ValueKind.Boolean:
                return "";
            case ValueKind.Date:
            case ValueKind.Time:
                return "";
            case ValueKind.Number:
            case ValueKind.Decimal:
                return "";
            default:
                return null;
        }
    }

    private void WriteFilterSection()
    {
        // With no header/footer there is no element and no nameKey entry.
        if (chart.HeaderFooter == null)
        {
            return;
        }

        writer.WriteStartElement("");
        idCounter++;
        writer.WriteAttributeString("", "", null, IdConstants.IdPrefix + idCounter);
        writer.WriteAttributeString("", "", null, "");
        WriteFillElement(chart.HeaderFooter.GetColor(), chart.HeaderFooter.GetFormat(), chart.HeaderFooter.GetFillMode());
        writer.WriteEndElement();
        relationIds.Add(nameKey, IdConstants.IdPrefix + idCounter);
    }

    private void WriteSortSection()
    {
        // With no rich text there is no element and no mergeKey entry.
        if (chart.RichText == null)
        {
            return;
        }

        writer.WriteStartElement("");
        idCounter++;
        writer.WriteAttributeString("", "", null, IdConstants.IdPrefix + idCounter);
        writer.WriteAttributeString("", "", null, "");
        WriteFillElement(chart.RichText.GetColor(), chart.RichText.GetFormat(), chart.RichText.GetFillMode());
        writer.WriteEndElement();
        relationIds.Add(mergeKey, IdConstants.IdPrefix + idCounter);
    }
}
