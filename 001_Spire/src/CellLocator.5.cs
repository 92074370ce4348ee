/*
 * Copies bullet pictures and one binary record from this locator into a target locator.
 * MergeSlideContents gathers the picture indices used by bullet formats and item entries, plus
 * cell templates when the source has no reachable parent. It copies each of those pictures into
 * the target registry, then rewrites the indices in the destination to the new ones.
 * AppendBinaryRecord copies a record into the target document only when the target slide list
 * range is empty.
 */
using Spire.Presentation.Collections;
using System;
using System.Collections;

internal sealed partial class CellLocator
{
	/// <summary>
	/// Pictures are read from this locator's registry and added to target's registry, so the
	/// destination's indices end up pointing into target.
	/// </summary>
	private void MergeSlideContents(CellLocator target, GridNode destination, GridNode source)
	{
		ArrayList paths = source.GetPathList();
		// Keys are old picture indices. The value 1 only marks a key as seen and is replaced by
		// the new index later, so an index used several times is copied only once.
		SortedList pictureMap = new SortedList();
		GridNode root = source;
		// Climbs parent ids through each node's owner until it reaches an id of 0 or a parent that
		// cannot be found. Source stays the root when it has no reachable parent.
		while (root.GetParentId() != 0u)
		{
			GridNode parent = root.GetOwner().FindNode(root.GetParentId());
			if (parent == null)
			{
				break;
			}
			root = parent;
		}
		if (!ReferenceEquals(source, root))
		{
			foreach (PathExtruder path in paths)
			{
				if (path.GetTextBody() != null)
				{
					foreach (BulletFormat4 format in path.GetTextBody().GetBulletFormats())
					{
						if (format.ImageIndex >= 0)
						{
							pictureMap[format.ImageIndex] = 1;
						}
					}
				}
			}
			foreach (DictionaryEntry entry in source.GetEntries())
			{
				ItemEntry item = entry.Value as ItemEntry;
				if (item != null)
				{
					foreach (BulletFormat4 format in item.GetFormats())
					{
						if (format.ImageIndex >= 0)
						{
							pictureMap[format.ImageIndex] = 1;
						}
					}
				}
			}
		}
		else
		{
			foreach (PathExtruder path in paths)
			{
				if (path.GetTextBody() != null)
				{
					foreach (BulletFormat4 format in path.GetTextBody().GetBulletFormats())
					{
						if (format.GetImageIndex() >= 0)
						{
							pictureMap[format.GetImageIndex()] = 1;
						}
					}
				}
			}
			foreach (DictionaryEntry entry in source.GetEntries())
			{
				ItemEntry item = entry.Value as ItemEntry;
				if (item != null)
				{
					foreach (BulletFormat4 format in item.GetFormats())
					{
						if (format.GetImageIndex() >= 0)
						{
							pictureMap[format.GetImageIndex()] = 1;
						}
					}
				}
			}
			// Cell templates are scanned only in this branch, which runs when source is its own
			// root.
			Document document = destination as Document;
			if (document != null)
			{
				TextBody2 body = document.Content.GetTextBody();
				if (body != null)
				{
					ElementNode element = body.FindElement(TextLineFormatCollection.b("", 16));
					if (element != null && element.GetContainer() != null)
					{
						foreach (BlockItem block in element.GetContainer().Items)
						{
							CellTemplate template = block as CellTemplate;
							if (template != null)
							{
								foreach (CellSpec cell in template.Cells)
								{
									if (cell.GetImageIndex() >= 0)
									{
										pictureMap[cell.GetImageIndex()] = 1;
									}
								}
							}
						}
					}
				}
			}
		}
		// Walks the keys in ascending order. Overwriting the values of existing keys keeps count
		// and order unchanged, so keys 3 and 7 end up mapped to whatever AddPicture returns for
		// each copy.
		for (int index = 0; index < pictureMap.Count; index++)
		{
			short oldIndex = (short)pictureMap.GetKey(index);
			BulletImagePart picture = Registry().GetPicture(oldIndex);
			pictureMap[oldIndex] = target.Registry().AddPicture(new BulletImagePart(target, (Descriptor)picture));
		}
		// From here on, indices in destination are replaced with the target indices stored for
		// them.
		paths = destination.GetPathList();
		foreach (PathExtruder path in paths)
		{
			if (path.GetTextBody() != null)
			{
				foreach (BulletFormat4 format in path.GetTextBody().GetBulletFormats())
				{
					if (format.ImageIndex >= 0)
					{
						format.ImageIndex = (short)pictureMap[format.ImageIndex];
					}
				}
			}
		}
		foreach (DictionaryEntry entry in destination.GetEntries())
		{
			ItemEntry item = entry.Value as ItemEntry;
			if (item != null)
			{
				foreach (BulletFormat4 format in item.GetFormats())
				{
					if (format.ImageIndex >= 0)
					{
						format.ImageIndex = (short)pictureMap[format.ImageIndex];
					}
				}
			}
		}
		// Cells are remapped only under the same root condition that governed collecting their
		// indices.
		if (!ReferenceEquals(source, root))
		{
			return;
		}
		Document targetDocument = destination as Document;
		if (targetDocument == null)
		{
			return;
		}
		TextBody2 targetBody = targetDocument.Content.GetTextBody();
		if (targetBody == null)
		{
			return;
		}
		ElementNode targetElement = targetBody.FindElement(TextLineFormatCollection.b("", 16));
		if (targetElement == null || targetElement.GetContainer() == null)
		{
			return;
		}
		foreach (BlockItem block in targetElement.GetContainer().Items)
		{
			CellTemplate template = block as CellTemplate;
			if (template != null)
			{
				foreach (CellSpec cell in template.Cells)
				{
					// The Contains check leaves any cell whose index was not collected unchanged.
					if (cell.GetImageIndex() >= 0 && pictureMap.Contains(cell.GetImageIndex()))
					{
						cell.SetImageIndex((short)pictureMap[cell.GetImageIndex()]);
					}
				}
			}
		}
	}

	private void AppendBinaryRecord(CellLocator target)
	{
		SelectionRange sourceRange = Document().GetPresentation().GetSettings().GetSlideList().GetRange();
		SelectionRange targetRange = target.Document().GetPresentation().GetSettings().GetSlideList().GetRange();
		int sourceCount = sourceRange.GetCount();
		int targetCount = targetRange.GetCount();
		// The copy is made only when the source range has entries and the target range has none.
		if (sourceCount <= 0 || targetCount != 0)
		{
			return;
		}
		// The record is looked up using the source range count as the key.
		BinaryRecord2 record = Document().GetRecord(sourceCount) as BinaryRecord2;
		if (record == null)
		{
			return;
		}
		// The record's bytes are copied into a new buffer that becomes the new record's data.
		byte[] data = new byte[record.GetLength()];
		((BlockItem)record).CopyTo(0, data);
		BinaryRecord2 copy = new BinaryRecord2(target, 4113, 0, data.Length, data);
		copy.SetInstance(record.GetInstance());
		// The new id is one more than the target document's largest id, and it is then added to
		// the target range.
		copy.SetId(target.Document().GetMaxId() + 1);
		// The copy is inserted two positions before the end of the target document's items.
		target.Document().Items.Insert(target.Document().Items.Count - 2, copy);
		targetRange.Add(copy.GetId());
	}
}
