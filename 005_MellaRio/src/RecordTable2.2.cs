/*
 * Keeps per-table state for an evaluation context. It holds a map from integer level to
 * PathResolver entries, plus lookup, alias, attribute and cache hashtables that are reachable
 * through properties. AddEntry checks the root path's depth with ValueFormatter.CountLevels and
 * then registers one resolver per level. GetEntry gives back that resolver's RootDirectory.
 * WriteRecords and WriteSummary pass whatever lookup table was last assigned to
 * PartParser.AddPart, together with the caller's list.
 */
using System;
using System.Collections;

internal partial class RecordTable2
{
	internal EvaluationContext Context;
	private Hashtable lookupTable = null;
	private Hashtable entries;
	private Hashtable aliasTable = null;
	internal Hashtable FirstMap = null;
	internal Hashtable SecondMap = null;
	internal Hashtable Attributes;
	internal string Prefix;
	internal ArrayList Items = new ArrayList();
	private Hashtable cache = new Hashtable();
	internal ArrayList Relations = new ArrayList();

	internal RecordTable2(EvaluationContext context) : base()
	{
		Context = context;
		entries = new Hashtable();
		Attributes = new Hashtable();
	}

	internal void AddEntry(WorkbookContext workbook, int level, string rootPath, string basePath)
	{
		int depth;
		PathResolver resolver;

		// The depth is computed before anything is created, so a rejected path leaves the entries
		// untouched.
		depth = ValueFormatter.CountLevels(rootPath);
		if (depth < 1)
		{
			// A path with fewer than one level is refused, and the exception message carries the
			// offending path.
			throw new ApplicationException("" + rootPath);
		}
		resolver = new PathResolver(this, workbook);
		resolver.Level = level;
		resolver.RootPath = rootPath;
		resolver.BasePath = basePath;
		// Hashtable.Add throws ArgumentException when the key already exists, so each level can be
		// registered only once.
		entries.Add(level, resolver);
	}

	internal WorkbookContext GetEntry(int level)
	{
		// An unknown level raises an exception rather than returning null.
		if (!entries.ContainsKey(level))
		{
			throw new ApplicationException("");
		}
		return ((PathResolver)entries[level]).RootDirectory;
	}

	internal void ReplaceLookupTable(Hashtable table)
	{
		lookupTable = table;
	}

	internal Hashtable GetLookupTable()
	{
		return lookupTable;
	}

	/// <summary>
	/// This property, ReplaceLookupTable and GetLookupTable all read and write the same field.
	/// </summary>
	internal Hashtable LookupTable
	{
		get
		{
			return lookupTable;
		}
		set
		{
			lookupTable = value;
		}
	}

	internal Hashtable AliasTable
	{
		get
		{
			return aliasTable;
		}
		set
		{
			aliasTable = value;
		}
	}

	internal Hashtable Entries
	{
		get
		{
			return entries;
		}
		set
		{
			entries = value;
		}
	}

	internal Hashtable Cache
	{
		get
		{
			return cache;
		}
		set
		{
			cache = value;
		}
	}

	internal Hashtable GetEntries()
	{
		return entries;
	}

	internal void WriteRecords(ArrayList list)
	{
		// The eight calls run in a fixed order against the same list, so the order of their
		// additions follows the order of these lines.
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
	}

	internal void WriteSummary(ArrayList list)
	{
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
		PartParser.AddPart(lookupTable, list, "");
	}
}
