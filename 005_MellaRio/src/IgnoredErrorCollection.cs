/*
 * Keeps a list of ignore-error entries alongside a map from each entry's IgnoreErrorType to that
 * entry, so the map holds at most one entry per type. Register first runs ApplyToAll with the
 * Rectangle array built from the incoming entry. It then hands the entry to an existing one of the
 * same type, or adds it to both the list and the map. FindOverlapping scans the list in order, and
 * Clone gives the copy its own map.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class IgnoredErrorCollection : CollectionExtended<IgnoreErrorEntry>, ICloneParent
{
	/// <summary>
	/// Keyed by each entry's type; Register adds to it only after a failed lookup, so
	/// Dictionary.Add never meets a duplicate key.
	/// </summary>
	private Dictionary<IgnoreErrorType, IgnoreErrorEntry> errorsByType;
	
	public IgnoredErrorCollection(AppContext application, object parent)
		: base(application, parent)
	{
		errorsByType = new Dictionary<IgnoreErrorType, IgnoreErrorEntry>();
	}
	
	public IgnoreErrorEntry Register(IgnoreErrorEntry entry)
	{
		if (entry == null)
			throw new ArgumentNullException("EmptyIgnoreError");
		IgnoreErrorType value = entry.__n6b86b273ff34fce19d6b804e();
		ApplyToAll(entry.__nd4735e3a265e16eee03f5971().ToArray());
		IgnoreErrorEntry err;
		if (errorsByType.TryGetValue(entry.__n6b86b273ff34fce19d6b804e(), out err))
		{
			err.__n5feceb66ffc86f38d952786c(entry);
		}
		else
		{
			Add(entry);
			errorsByType.Add(value, entry);
		}
		// err is non-null only when the lookup found an entry, so a duplicate type returns the
		// already registered entry rather than the argument.
		if (err != null)
			return err;
		return entry;
	}
	
	public IgnoreErrorEntry FindOverlapping(Rectangle[] ranges)
	{
		if (ranges == null || ranges.Length == 0)
			return null;
		// Walks the list rather than the map and returns the first entry, in insertion order,
		// whose two-argument check returns true.
		int count = Count;
		IgnoreErrorEntry err;
		for (int i = 0; i < count; ++i)
		{
			err = this[i];
			if (err.__n5feceb66ffc86f38d952786c(ranges, 0))
			{
				return err;
			}
		}
		return null;
	}
	
	public void ApplyToAll(Rectangle[] ranges)
	{
		foreach (IgnoreErrorEntry err in errorsByType.Values)
			err.__n5feceb66ffc86f38d952786c(ranges);
	}
	
	public override object Clone(object parent)
	{
		IgnoredErrorCollection error = (IgnoredErrorCollection)base.Clone(parent);
		// The copy maps to the same entry references as this map, but adding to it leaves this map
		// unchanged.
		Dictionary<IgnoreErrorType, IgnoreErrorEntry> copy = new Dictionary<IgnoreErrorType, IgnoreErrorEntry>();
		foreach (KeyValuePair<IgnoreErrorType, IgnoreErrorEntry> kvp in errorsByType)
			copy.Add(kvp.Key, kvp.Value);
		error.errorsByType = copy;
		return error;
	}
}
