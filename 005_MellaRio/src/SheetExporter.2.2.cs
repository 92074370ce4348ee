/*
 * Turns source workbook items into output collections and drawing nodes. ExportChartSheets gives
 * each chart sheet its own exporter, hides the render target it builds, and copies over the title
 * and position. WriteDrawingObjects writes groups first, then gathers the anchored records owned
 * by each drawing object, sorts them and emits one node for each, dropping nodes that stay empty.
 */
using System;
using System.Collections;

internal partial class SheetExporter : IDisposable
{
    private void ExportChartSheets()
    {
        foreach (BinaryDocument document in aaqr.CellFormat)
        {
            if (document.GetKind() != ItemKind3.ChartSheet)
            {
                continue;
            }
            PageSetupSettings settings = (PageSetupSettings)document;
            SheetRenderer renderer = settings.GetRenderer();
            // A new exporter is built for each chart sheet from the same aaqv.
            SheetExporter exporter = new SheetExporter(aaqv);
            ItemCollection2 collection = exporter.BuildRenderTarget(renderer);
            collection.SetVisible(false);
            collection.SetTitle(document.GetTitle());
            collection.SetPosition(document.GetPosition());
            aaqs.GetCollections().Add(collection);
        }
    }

    private void WriteDrawingObjects()
    {
        WriteAllGroups();
        int order = 0;
        ArrayList items = new ArrayList();
        foreach (CellRecord4 drawing in aaqr.DrawingObjects)
        {
            foreach (RecordSource source in aaqr.CellCollection)
            {
                if (source.IsAnchored() && ReferenceEquals(source.GetOwner(), drawing))
                {
                    ZOrderItem newItem = new ZOrderItem(source);
                    // The counter spans all drawings, so two records under the first drawing get 0
                    // and 1 and the next drawing's first record gets 2.
                    newItem.SetZIndex(order);
                    order++;
                    items.Add(newItem);
                }
            }
        }
        items.Sort();
        for (int index = 0; index < items.Count; index++)
        {
            ZOrderItem item = (ZOrderItem)items[index];
            CellKind4 kind = ValueConverter2.ToCellKind(item.GetElement().GetKind());
            FormulaNode node = aaqs.GetNodes().Add(kind);
            node.SetOrder(item.GetZIndex());
            WriteNode(item.GetElement(), node);
            if (node.GetItems().Count == 0)
            {
                // The node just added is the last entry, so this removes only that node when
                // WriteNode gave it no items.
                aaqs.GetNodes().RemoveAt(aaqs.GetNodes().Count - 1);
            }
            else if (item.GetElement().GetChildren() != null && item.GetElement().GetChildren().Count > 0)
            {
                // Children are written only for nodes that were kept.
                WriteRecords(node, item.GetElement());
            }
        }
    }
}
