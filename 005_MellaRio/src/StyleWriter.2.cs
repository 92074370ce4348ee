/*
 * Turns workbook cell data into output entries. ExportAll gives each text cell its own disabled
 * style source, placed at that cell's row and column. SyncPages applies all styles first. It then
 * gathers the enabled formula data record by record, sorts them, and writes each one into a new
 * output buffer.
 */
using System;
using System.Collections;

internal partial class StyleWriter : IDisposable
{
    private void ExportAll()
    {
        foreach (CellEntry entry in aare.GetCellEntries())
        {
            if (entry.GetDataKind() != CellDataKind.Text)
            {
                continue;
            }

            // The cast holds because only Text entries get past the check above.
            TextNode node = (TextNode)entry;
            WorkbookContext context = node.GetContext();
            StyleWriter writer = new StyleWriter(aari);
            CellStyleSource source = writer.InitializeCanvas(context);
            source.SetEnabled(false);
            source.SetRow(entry.GetRow());
            source.SetColumn(entry.GetColumn());
            outputFactory.GetSources().Add(source);
        }
    }

    private void SyncPages()
    {
        ApplyAllStyles();
        // The index runs across all records, so it keeps the order of collection; the second match
        // in the first record gets 1.
        int index = 0;
        ArrayList pages = new ArrayList();

        foreach (Record record in aare.GetRecords())
        {
            foreach (CellFormulaData data in aare.GetFormulaData())
            {
                if (!data.IsEnabled())
                {
                    continue;
                }
                if (!ReferenceEquals(data.GetRecord(), record))
                {
                    continue;
                }

                PageEntry page = new PageEntry(data);
                page.SetIndex(index);
                index++;
                pages.Add(page);
            }
        }

        // Each entry keeps the index it got before the sort, and that index is copied to its
        // buffer.
        pages.Sort();

        for (int i = 0; i < pages.Count; i++)
        {
            PageEntry page = (PageEntry)pages[i];
            ComparisonOperator comparison = ValueConverter.ToComparisonOperator(page.GetData().GetOperatorCode());
            OutputBuffer buffer = outputFactory.GetBuffers().Add(comparison);
            buffer.SetIndex(page.GetIndex());
            WriteNode(page.GetData(), buffer);

            if (buffer.GetItems().Count == 0)
            {
                // The buffer just added is the last one, so this removes the Add when WriteNode
                // wrote no items.
                outputFactory.GetBuffers().RemoveAt(outputFactory.GetBuffers().Count - 1);
                continue;
            }

            // WriteRecords runs only when the conditions list is both non-null and non-empty.
            if (page.GetData().GetConditions() == null)
            {
                continue;
            }
            if (page.GetData().GetConditions().Count <= 0)
            {
                continue;
            }

            WriteRecords(buffer, page.GetData());
        }
    }
}
