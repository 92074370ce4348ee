/*
 * Exports the document's group shapes as hidden nested worksheet sources and its visible cell
 * records as sorted sections. Each nested source comes from a fresh NodeWriter with the same
 * settings and takes the shape's column and row spans. Sections are gathered per cell data owner,
 * sorted, then written one per entry, and empty sections are dropped.
 */
using System;
using System.Collections;

internal partial class NodeWriter : IDisposable
{
    private void ExportItems()
    {
        foreach (DrawingShape shape in document.GetShapes())
        {
            if (shape.GetAlignment() != NodeKind.Group)
            {
                continue;
            }

            // Casting through object lets this compile although DrawingShape and BaseRecord are
            // unrelated types; it throws at run time if the shape isn't a BaseRecord.
            BaseRecord record = (BaseRecord)(object)shape;
            WorkbookContext2 context = record.Target();
            NodeWriter nestedWriter = new NodeWriter(settings);
            IWorksheetSource source = nestedWriter.CreateSource(context);
            source.SetVisible(false);
            source.SetColumnSpan(shape.ComputeColumnSpan());
            source.SetRowSpan(shape.ComputeRowSpan());
            writer.GetItems().Add(source);
        }
    }

    private void ExportSections()
    {
        this.Initialize();
        int index = 0;
        ArrayList entries = new ArrayList();

        foreach (CellData cellData in document.GetCellData())
        {
            foreach (CellRecord3 record in document.GetRecords())
            {
                if (record.IsVisible() && ReferenceEquals(record.GetOwner(), cellData))
                {
                    SortableEntry entry = new SortableEntry(record);
                    // The index keeps the order in which records were found before sorting, so the
                    // third match gets 2.
                    entry.SetIndex(index);
                    index++;
                    entries.Add(entry);
                }
            }
        }

        entries.Sort();

        for (int i = 0; i < entries.Count; i++)
        {
            SortableEntry entry = (SortableEntry)entries[i];
            TokenKind kind = ColorConverter.MapCodeToKind(entry.GetRecord().GetKind());
            IDocumentReader reader = writer.GetSections().Add(kind);
            reader.SetName(entry.GetName());
            this.FormatCell(entry.GetRecord(), reader);

            if (reader.GetItems().Count == 0)
            {
                // This section was just added at the end, so removing the last one undoes it when
                // FormatCell added no items.
                writer.GetSections().RemoveAt(writer.GetSections().Count - 1);
                continue;
            }

            if (entry.GetRecord().GetChildren() != null && entry.GetRecord().GetChildren().Count > 0)
            {
                this.WriteChildren(reader, entry.GetRecord());
            }
        }
    }
}
