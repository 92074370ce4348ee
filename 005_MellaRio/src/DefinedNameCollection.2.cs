/*
 * Keeps a list of PathValue entries, each with a kind, a value, segments and a list of DefinedName
 * entries, and links them to reference records created through context.tcx(). The methods shown
 * only append, so a returned index is the entry's position in the list. ResolveReference reuses or
 * creates the AddIn entry. ImportName copies an entry from another context and records old-to-new
 * reference indices in indexMap. ParseReference turns "[n]!sheet" or "app|topic!sheet" text into
 * an entry and a one-based sheet position, creating a Dde entry and sheet entries when none match.
 */
using System;
using System.Collections;

/// <summary>
/// Holds the workbook's external and add-in link entries.
/// </summary>
internal partial class DefinedNameCollection : CollectionBase
{
	public DefinedNameCollection()
	{
	}

	/// <summary>
	/// Read-only. The cast throws InvalidCastException if an inner item is not a PathValue.
	/// </summary>
	public PathValue this[int index]
	{
		get { return (PathValue)InnerList[index]; }
	}

	/// <summary>
	/// Finds or creates the add-in entry and registers a reference to it.
	/// </summary>
	public int[] ResolveReference(SheetContext3 context)
	{
		// The first AddIn entry found is reused. A new one is appended only when none exists.
		int index = -1;
		for (int i = 0; i < Count; i++)
		{
			PathValue item = this[i];
			if (item.Kind() == ReferenceKind3.AddIn)
			{
				index = i;
				break;
			}
		}

		if (index == -1)
		{
			PathValue addIn = new PathValue(ReferenceKind3.AddIn);
			InnerList.Add(addIn);
			index = InnerList.Count - 1;
		}

		// The result is { reference index, entry index, 65534, 65534 }, with the last two values
		// passed through exactly as they were given to meg.
		int refIndex = context.tcx().meg((ushort)index, (ushort)65534, (ushort)65534);
		return new int[] { refIndex, index, 65534, 65534 };
	}

	public int AddName(PathValue value)
	{
		InnerList.Add(value);
		return Count - 1;
	}

	internal int IndexOfName(string name)
	{
		for (int i = 0; i < Count; i++)
		{
			PathValue item = this[i];
			// Uses an exact, case-sensitive comparison on Primary() and returns the first match.
			if (item.Primary() == name)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// A match needs the same Kind. Values are compared case-insensitively, so "Book.xls" matches
	/// "BOOK.XLS". Two null values match each other, and null never matches a non-null value.
	/// </summary>
	internal int FindIndex(PathValue value)
	{
		for (int i = 0; i < Count; i++)
		{
			PathValue item = this[i];
			if (item.Kind() != value.Kind())
				continue;

			if (item.Value() != null)
			{
				if (value.Value() != null && item.Value().ToLower() == value.Value().ToLower())
					return i;
			}
			else if (value.Value() == null)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Copies an entry of the source workbook into this collection and maps its references.
	/// </summary>
	internal int ImportName(SheetContext3 target, SheetContext3 source, int index, Hashtable indexMap)
	{
		PathValue sourceName = source.tdq()[index];
		string[] segments = null;
		int newIndex = -1;

		if (sourceName.IsRelative())
		{
			PathValue name = new PathValue();
			// The entry is added before it is filled, so newIndex is its final position.
			newIndex = InnerList.Count;
			InnerList.Add(name);

			string fileName = source.tcn().afoi();
			if (fileName == null || fileName == "")
			{
				string prefix = "";
				string suffix;
				if (source.tcn().afow())
					suffix = "";
				else
					suffix = "";
				fileName = prefix + suffix;
			}

			// Takes one segment for each item in source, in order, from source.tco(i).lns().
			segments = new string[source.Count];
			for (int i = 0; i < source.Count; i++)
				segments[i] = source.tco(i).lns();

			name.SetValueAndSegments(fileName, segments, EntryFlags.None);
		}
		else
		{
			PathValue name = new PathValue();
			name.Value(sourceName.Value());
			name.Kind(sourceName.Kind());
			newIndex = InnerList.Count;
			InnerList.Add(name);

			if (sourceName.Segments() != null)
			{
				// Copies into a new array so the two entries do not share one segments array.
				segments = new string[sourceName.Segments().Length];
				Array.Copy(sourceName.Segments(), segments, segments.Length);
				name.Segments(segments);
			}

			name.Entries(sourceName.Entries());
		}

		// Re-creates every source reference whose kcr equals index in the target, pointing at
		// newIndex and keeping kcs and kct. indexMap maps the source reference position to the new
		// reference index. The null check keeps the first mapping and stops Hashtable.Add from
		// throwing on a duplicate key.
		for (int i = 0; i < source.tcx().Count; i++)
		{
			CellAddress address = source.tcx().meg(i);
			if (address.kcr != index)
				continue;

			int refIndex = target.tcx().meg((ushort)newIndex, address.kcs, address.kct);
			if (indexMap[i] == null)
				indexMap.Add(i, refIndex);
		}

		return newIndex;
	}

	/// <summary>
	/// Parses a "[index]!sheet" or "application|topic!item" reference.
	/// </summary>
	internal static int[] ParseReference(SheetContext3 context, string reference)
	{
		// The text must contain '!', otherwise parts[1] throws. A quoted name loses its first and
		// last characters, so "'My Sheet'" becomes "My Sheet".
		string[] parts = reference.Split('!');
		reference = parts[0];
		string sheetName = parts[1];
		if (sheetName[0] == '\'')
			sheetName = sheetName.Substring(1, sheetName.Length - 2);

		int index = -1;
		DefinedNameCollection names = context.tdq();
		int refIndex = -1;
		PathValue path = null;

		// Bracket form: "[2]!Sheet1" becomes index 2 and path names[2], provided the inner text
		// passes NameValidator2.bbjk.
		if (reference != null && reference.Length > 2 && reference[0] == '['
			&& reference[reference.Length - 1] == ']'
			&& NameValidator2.bbjk(reference.Substring(1, reference.Length - 2)))
		{
			reference = reference.Substring(1, reference.Length - 2);
			index = int.Parse(reference);
			path = names[index];
			refIndex = context.tcx().mee(index, 65534, 65534);
		}
		else
		{
			// The text needs a '|', otherwise linkParts[1] throws. It is matched only against Dde
			// and Ole entries.
			string[] linkParts = reference.Split('|');
			for (int i = 0; i < names.Count; i++)
			{
				PathValue item = names[i];
				if (item.Kind() != ReferenceKind3.Dde && item.Kind() != ReferenceKind3.Ole)
					continue;

				string application;
				string topic;
				item.SplitValue(out application, out topic);
				if (application == linkParts[0] && topic == linkParts[1])
				{
					index = i;
					break;
				}
			}

			// A new entry is registered through mef; an existing entry goes through mee.
			if (index == -1)
			{
				path = new PathValue(ReferenceKind3.Dde);
				path.JoinValue(linkParts[0], linkParts[1]);
				names.AddName(path);
				index = names.Count - 1;
				refIndex = context.tcx().mef((ushort)index, (ushort)65534, (ushort)65534);
			}
			else
			{
				path = names[index];
				refIndex = context.tcx().mee(index, 65534, 65534);
			}
		}

		ArrayList entries = path.Entries();
		int position = -1;
		for (int i = 0; i < entries.Count; i++)
		{
			DefinedName entry = (DefinedName)entries[i];
			if (entry.axuc() == sheetName)
			{
				position = i;
				break;
			}
		}

		if (position == -1)
		{
			// An empty list gets the sheet entry plus a trailing "" entry. Later names are
			// inserted before a trailing "", so ["A",""] plus "B" becomes ["A","B",""] with
			// position 1.
			if (entries.Count == 0)
			{
				position = 0;
				DefinedName entry = new DefinedName(path);
				entry.axty(sheetName);
				entries.Add(entry);
				entry = new DefinedName(path);
				entry.axty("");
				entries.Add(entry);
			}
			else
			{
				DefinedName entry = new DefinedName(path);
				entry.axty(sheetName);
				if (((DefinedName)entries[entries.Count - 1]).axuc() == "")
				{
					position = entries.Count - 1;
					entries.Insert(position, entry);
				}
				else
				{
					entries.Add(entry);
					position = entries.Count - 1;
				}
			}
		}

		// The position is returned one-based, so the first entry gives 1.
		return new int[] { refIndex, position + 1 };
	}
}
