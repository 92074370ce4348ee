/*
 * Exports sheet content in two passes. For each chart shape it builds a nested exporter, sets up
 * an output sink from the shape's length and gap, and hands the sink to a logger collection. It
 * then gathers dirty cells by the drawing they belong to, sorts them, writes each as a record,
 * drops records that came out empty, and adds merged ranges where present.
 */
using System;
using System.Collections;

internal partial class DocumentExporter : IDisposable
{
    private void ExportEmbeddedCharts()
    {
        foreach (ChartShape shape in SheetHelpers.roz())
        {
            if (shape.Dock() != ElementKind4.Chart)
            {
                continue;
            }

            CellValue2 value = (CellValue2)(object)shape;
            WorkbookContext2 context = value.ammp();
            DocumentExporter exporter = new DocumentExporter(abmy);
            IOutputSink sink = exporter.abnn(context);
            sink.__ne7f6c011776e8db7cd330b54(false);
            sink.__nd4735e3a265e16eee03f5971(shape.Length());
            sink.__n4e07408562bedb8b60ce05c1(shape.Gap());
            ProgressLogger.__n76a50887d8f1c2e930175542().__n5feceb66ffc86f38d952786c(sink);
        }
    }

    private void ExportCellRecords()
    {
        WriteConditionalFormats();
        int order = 0;
        ArrayList entries = new ArrayList();

        foreach (DrawingObject drawing in SheetHelpers.rpd())
        {
            foreach (RangeCell cell in SheetHelpers.rpe())
            {
                if (!cell.IsDirtyCell())
                {
                    continue;
                }

                // The match is by reference, so a cell whose owner is not one of the listed
                // drawings is never exported.
                if (!object.ReferenceEquals(cell.auiq(), drawing))
                {
                    continue;
                }

                RowEntry entry = new RowEntry(cell);
                // The counter runs across all drawings: two cells under the first drawing get 0
                // and 1, and the next drawing's first cell gets 2.
                entry.abms(order);
                order++;
                entries.Add(entry);
            }
        }

        // ArrayList.Sort orders the entries by RowEntry's own comparison, not by the counter
        // alone.
        entries.Sort();

        for (int index = 0; index < entries.Count; index++)
        {
            RowEntry entry = (RowEntry)entries[index];
            TokenKind kind = NameResolver.kkf(entry.abmt().GetCellKind());
            RecordSink sink = ProgressLogger.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(kind);
            sink.__n2c624232cdd221771294dfbb(entry.abmr());
            WriteRecord(entry.abmt(), sink);

            // When WriteRecord added nothing, the logger collection's last entry is removed and
            // merged ranges are skipped.
            if (sink.__n4fc82b26aecb47d2868c4efb().Count == 0)
            {
                ProgressLogger.__n4523540f1504cd17100c4835().RemoveAt(ProgressLogger.__n4523540f1504cd17100c4835().Count - 1);
                continue;
            }

            // The null check comes first, so Count is never read on a missing list.
            if (entry.abmt().MergedRanges() != null && entry.abmt().MergedRanges().Count > 0)
            {
                WriteEntries(sink, entry.abmt());
            }
        }
    }
}
