/*
 * Part of a writer that exports a workbook's drawing records and pages into the factory's shape
 * and page collections. ExportShapes gives each non-picture record a renderer from a nested
 * writer, placed at that record's location and size. LayoutPages first writes the sheet contents.
 * It then collects indexed entries for the visible cells, sorts them, and writes each one as a
 * page, dropping any page that ends up empty.
 */
using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Exporting.EMF;
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class CellStyleWriter : IDisposable
{
	private void ExportShapes()
	{
		IEnumerator enumerator = workbook.RowRangeValue().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				RecordBase current = (RecordBase)enumerator.Current;
				if (current.GetKind() != RecordKind3.Picture)
				{
					OwnerNode ownerNode = (OwnerNode)current;
					SheetRenderer2 innerRenderer = ownerNode.InnerOwner();
					// Each record gets a fresh writer built with the same settings.
					CellStyleWriter writer = new CellStyleWriter(settings);
					ILabelRenderer renderer = writer.Render(innerRenderer);
					renderer.SetEnabled(false);
					renderer.SetLocation(current.GetLocation());
					renderer.SetSize(current.GetSize());
					factory.GetShapes().Add(renderer);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	private void LayoutPages()
	{
		this.WriteSheetContents();
		int value = 0;
		ArrayList arrayList = new ArrayList();
		IEnumerator enumerator = workbook.RenderStateValue().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellKey arg = (CellKey)enumerator.Current;
				IEnumerator enumerator2 = workbook.Cells().GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						CellValue2 current = (CellValue2)enumerator2.Current;
						// The object casts make this a reference comparison, so only the same key
						// instance matches, not an equal key.
						if (current.IsVisible() && (object)current.GetKey() == (object)arg)
						{
							PageEntry2 entry = new PageEntry2(current);
							// Indexes follow discovery order, with the first match getting 0 and
							// the next 1, and they are kept through the sort below.
							entry.SetIndex(value);
							value++;
							arrayList.Add(entry);
						}
					}
				}
				finally
				{
					IDisposable disposable2 = enumerator2 as IDisposable;
					if (disposable2 != null)
					{
						disposable2.Dispose();
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// ArrayList.Sort uses the default comparer, so the entries must be comparable.
		arrayList.Sort();
		for (int i = 0; i < arrayList.Count; i++)
		{
			PageEntry2 entry = (PageEntry2)arrayList[i];
			ElementKind2 kind = ItemKeyFactory.ToElementKind(entry.GetCell().GetItemKey());
			IPlotHost host = factory.GetPages().Add(kind);
			host.SetIndex(entry.GetIndex());
			this.WriteNode(entry.GetCell(), host);
			if (host.GetItems().Count == 0)
			{
				// The page just added is the last one, so Count - 1 removes it.
				factory.GetPages().RemoveAt(factory.GetPages().Count - 1);
			}
			else if (entry.GetCell().GetChildren() != null && entry.GetCell().GetChildren().Count > 0)
			{
				this.WriteChildNodes(host, entry.GetCell());
			}
		}
	}
}
