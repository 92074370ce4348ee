/// <summary>
/// Keeps the resource bookkeeping for one worksheet (items, file names, file paths, entries and
/// packages in untyped lists) and prunes what is no longer referenced. RemoveUnusedFiles walks
/// FilePaths and drops the package for any path whose bare file name appears neither in a package
/// entry nor in the worksheet's shape groups or their media. UpdateEntryPaths renames entries to
/// their matching packages' target file names, Serialize hands the work to a ResourceSerializer
/// bound to this manager, and RemoveMarkedItems drops items and entries whose names equal values
/// from RecordTableEnumerator.b, then clears NeedsCleanup. All name matches are exact,
/// case-sensitive string compares.
/// </summary>
internal class WorksheetResourceManager
{
	internal InternalWorksheet Worksheet;

	internal DocumentSettings Settings;

	internal bool IsLoaded;

	internal string CurrentPath;

	internal bool HasPictures;

	internal bool HasMedia;

	internal string BasePath;

	/// <summary>
	/// The casts below show Items holds SheetObjectInfo, FileNames and FilePaths hold strings,
	/// Entries holds ResourceEntry and Packages holds ResourcePackage.
	/// </summary>
	internal System.Collections.ArrayList Items = new System.Collections.ArrayList();

	internal System.Collections.ArrayList FileNames = new System.Collections.ArrayList();

	internal System.Collections.ArrayList FilePaths = new System.Collections.ArrayList();

	internal System.Collections.ArrayList Entries = new System.Collections.ArrayList();

	internal System.Collections.ArrayList Packages = new System.Collections.ArrayList();

	internal ResourceTable Table = new ResourceTable();

	internal ResourceSerializer Serializer;

	internal bool NeedsCleanup;

	internal WorksheetResourceManager(InternalWorksheet parentWorksheet)
	{
		Worksheet = parentWorksheet;
		// The serializer gets a back-reference to this manager, which Serialize relies on.
		Serializer = new ResourceSerializer(this);
	}

	internal void RemoveUnusedFiles()
	{
		// RemovePackage changes only Packages, so indexing FilePaths stays stable while packages
		// are dropped.
		for (int i = 0; i < FilePaths.Count; i++)
		{
			string filePath = (string)FilePaths[i];
			if (!IsUsedByPackage(filePath) && !IsUsedByShapes(filePath))
			{
				RemovePackage(filePath);
			}
		}
	}

	private bool IsUsedByPackage(string filePath)
	{
		// Only bare file names are compared, so "a/x.png" and "b/x.png" count as the same file.
		filePath = System.IO.Path.GetFileName(filePath);
		for (int i = 0; i < Packages.Count; i++)
		{
			ResourcePackage package = (ResourcePackage)Packages[i];
			for (int j = 0; j < package.Entries.Count; j++)
			{
				ResourceEntry entry = (ResourceEntry)package.Entries[j];
				string entryName = System.IO.Path.GetFileName(entry.FilePath);
				if (filePath == entryName)
				{
					return true;
				}
			}
		}
		return false;
	}

	private bool ContainsFile(ResourceContainer container, string fileName)
	{
		// A missing container or entry list counts as not containing the file.
		if (container == null)
		{
			return false;
		}
		System.Collections.ArrayList entries = container.GetEntries();
		if (entries == null)
		{
			return false;
		}
		for (int i = 0; i < entries.Count; i++)
		{
			ResourceEntry entry = (ResourceEntry)entries[i];
			string entryName = System.IO.Path.GetFileName(entry.FilePath);
			if (fileName == entryName)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsUsedByShapes(string fileName)
	{
		fileName = System.IO.Path.GetFileName(fileName);
		ShapeGroupCollection groups = Worksheet.GetShapeGroups();
		for (int i = 0; i < groups.Count; i++)
		{
			ShapeGroup group = groups.GetItem(i);
			if (ContainsFile(group.GetResourceContainer(), fileName))
			{
				return true;
			}
			if (group.GetChildShapes() != null)
			{
				for (int j = 0; j < group.GetChildShapes().Count; j++)
				{
					ChildShape shape = group.GetChildShapes().GetItem(0);
					if (ContainsFile(shape.GetResourceContainer(), fileName))
					{
						return true;
					}
				}
			}
			if (group.Media != null)
			{
				System.Collections.IEnumerator enumerator = group.Media.Items.GetEnumerator();
				while (enumerator.MoveNext())
				{
					ResourceEntry entry = (ResourceEntry)enumerator.Current;
					string entryName = System.IO.Path.GetFileName(entry.FilePath);
					if (fileName == entryName)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	internal void RemovePackage(string filePath)
	{
		ResourcePackage found = null;
		for (int i = 0; i < Packages.Count; i++)
		{
			ResourcePackage package = (ResourcePackage)Packages[i];
			// A package matches on its full path or on its bare file name; only the first match is
			// taken.
			if (package.Path == filePath || System.IO.Path.GetFileName(package.Path) == filePath)
			{
				found = package;
				break;
			}
		}
		if (found != null)
		{
			Packages.Remove(found);
		}
	}

	/// <summary>
	/// A null collection is ignored. For each entry, every package whose file name and stem both
	/// equal the entry's rewrites the entry's path with the package target's bare file name; the
	/// entry's name is not recomputed, so later packages are still compared with the original name.
	/// </summary>
	internal void UpdateEntryPaths(System.Collections.ICollection entries)
	{
		if (entries == null)
		{
			return;
		}
		System.Collections.IEnumerator enumerator = entries.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ResourceEntry entry = (ResourceEntry)enumerator.Current;
			string entryName = System.IO.Path.GetFileName(entry.FilePath);
			string entryStem = PathHelper.GetFileStem(entry.FilePath);
			System.Collections.ArrayList packages = Packages;
			for (int i = 0; i < packages.Count; i++)
			{
				ResourcePackage package = (ResourcePackage)packages[i];
				string packageName = System.IO.Path.GetFileName(package.Path);
				string packageStem = PathHelper.GetFileStem(package.Path);
				if (entryName == packageName && entryStem == packageStem)
				{
					string targetName = System.IO.Path.GetFileName(package.TargetPath);
					entry.FilePath = PathHelper.ReplaceFileName(entry.FilePath, targetName);
				}
			}
		}
	}

	internal void ClearCurrentPath()
	{
		CurrentPath = null;
	}

	/// <summary>
	/// Plain == on strings, so the match is ordinal and case-sensitive.
	/// </summary>
	internal bool ContainsFileName(string fileName)
	{
		int count = FileNames.Count;
		for (int i = 0; i < count; i++)
		{
			string text = (string)FileNames[i];
			if (text == fileName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first item with that name, or null if none has it.
	/// </summary>
	internal SheetObjectInfo FindItem(string name)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			SheetObjectInfo item = (SheetObjectInfo)Items[i];
			if (item.Name == name)
			{
				return item;
			}
		}
		return null;
	}

	internal void Serialize()
	{
		Serializer.Serialize();
	}

	internal void RemoveMarkedItems()
	{
		System.Collections.ArrayList marked = new System.Collections.ArrayList();
		for (int i = 0; i < Items.Count; i++)
		{
			SheetObjectInfo item = (SheetObjectInfo)Items[i];
			if (item.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) || item.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				marked.Add(item);
			}
		}
		// Removal happens after the scan so the indexed loop above is not shifted by deletions.
		foreach (object item in marked)
		{
			Items.Remove(item);
		}

		// The same list is reused to collect entries for the second pass.
		marked.Clear();
		for (int i = 0; i < Entries.Count; i++)
		{
			ResourceEntry entry = (ResourceEntry)Entries[i];
			if (entry.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				marked.Add(entry);
			}
		}
		foreach (object entry in marked)
		{
			Entries.Remove(entry);
		}

		// Resetting the flag marks cleanup as done.
		NeedsCleanup = false;
	}
}
