using System;

internal class SheetCellTable : RecordContainer
{
	/// <summary>
	/// Static list of ColumnEntry definitions, each pairing a property set, a numeric id, a name
	/// and a cell type. It is shared by all instances, appended to only by the static constructor,
	/// and scanned in insertion order by FindName and FindEntry, so where definitions repeat the
	/// earliest one wins.
	/// </summary>
	private static System.Collections.ArrayList propertyDefinitions;

	/// <summary>
	/// Case-insensitive map from an alternative property name to the name actually stored in the
	/// container; a name with no entry is used unchanged by the indexer.
	/// </summary>
	private static System.Collections.Hashtable propertyAliases;

	/// <summary>
	/// Instances start empty; all property metadata lives in the static tables, so construction
	/// does no setup of its own.
	/// </summary>
	internal SheetCellTable()
	{
	}

	/// <summary>
	/// Resolves a property by name. It returns the stored property when there is one, otherwise a
	/// freshly built property for a known definition, and null when the name is neither stored nor
	/// defined.
	/// </summary>
	public override PropertyValue this[string id]
	{
		[System.Runtime.CompilerServices.SpecialName]
		get
		{
			// Rejects a null or empty name before any lookup is attempted.
			UtilityHelpers.ThrowIfNullOrEmpty(id, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夭㈯", 10));
			// A Hashtable indexer yields null for a missing key, so the null-coalescing fallback
			// keeps the caller's name. For example, an unaliased name goes to the base lookup
			// exactly as given, while an aliased one is replaced by its target, matched without
			// regard to case.
			string key = ((string)propertyAliases[id]) ?? id;
			PropertyValue value = base[key];
			// The static catalogue is consulted only when the base container has nothing under the
			// resolved key.
			if (value == null)
			{
				// The definition search uses the caller's original name, not the alias target, and
				// compares it case-insensitively.
				ColumnEntry entry = FindEntry(id);
				if (entry != null)
				{
					// The new property takes its set, id, name and value type from the definition
					// rather than from the caller's string, so its name carries the catalogue's
					// spelling.
					value = CreateProperty(entry.PropertySet, entry.Id, entry.Name, entry.GetValueType(), false);
				}
			}
			// Null reaches the caller when neither the container nor the catalogue knows the name.
			return value;
		}
	}

	/// <summary>
	/// Each accessor below reads or writes one property through the indexer and converts it in a
	/// single call. Because the indexer's result is dereferenced directly, these accessors rely on
	/// the name being either stored or present in the catalogue; otherwise a NullReferenceException
	/// follows.
	/// </summary>
	public string Tag()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夭", 8)].ToString();
	}

	public void Remark(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夭", 13)].SetValue(value);
	}

	/// <summary>
	/// Integer accessors go through ToInt32 on the resolved property, and their setters pass an int
	/// to SetValue.
	/// </summary>
	public int Offset()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡㐣䌥䜧", 18)].ToInt32();
	}

	public void Quantity(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡㐣䌥䜧", 7)].SetValue(value);
	}

	public int Amount()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡恣㐥䐧䬩㐫", 13)].ToInt32();
	}

	public void Size(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡恣㐥䐧䬩㐫", 19)].SetValue(value);
	}

	public int Width()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡恣ㄥ儧焩戫", 16)].ToInt32();
	}

	public void Shift(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫天倣㈥儧䀩㰫", 3)].SetValue(value);
	}

	public string Alias()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡℣㜥伧", 11)].ToString();
	}

	public void Sequence(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡℣㜥伧", 15)].SetValue(value);
	}

	/// <summary>
	/// This pair uses a plain name, which still passes through the alias map before the base lookup
	/// and the catalogue search.
	/// </summary>
	public string Comment()
	{
		return this["PackageCoreProperties.Creator"].ToString();
	}

	public void Label(string value)
	{
		this["PackageCoreProperties.Creator"].SetValue(value);
	}

	public string Heading()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡ㄣ倥", 4)].ToString();
	}

	public void Legend(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡ㄣ倥", 13)].SetValue(value);
	}

	public string Subtitle()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡ㄥ儧焩攫", 8)].ToString();
	}

	public void Depth(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡ㄥ儧焩攫", 1)].SetValue(value);
	}

	public string Version()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡匣尥䔧", 2)].ToString();
	}

	public void Note(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡匣尥䔧", 10)].SetValue(value);
	}

	public string Caption()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡匣尥䔧", 1)].ToString();
	}

	public void Title(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡匣尥䔧", 1)].SetValue(value);
	}

	/// <summary>
	/// Date accessors convert with ToDateTime and store a DateTime through SetValue.
	/// </summary>
	public DateTime Created()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓", 10)].ToDateTime();
	}

	public void Expires(DateTime value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓", 18)].SetValue(value);
	}

	public string Description()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㔕䘗", 7)].ToString();
	}

	public void Key(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㔕䘗", 19)].SetValue(value);
	}

	public DateTime Stamp()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓帙䈜䘏䠑䰓", 5)].ToDateTime();
	}

	public void Modified(DateTime value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓帙䈜䘏䠑䰓", 12)].SetValue(value);
	}

	public string Label()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓稕䘗㈙", 0)].ToString();
	}

	public void Bound(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓稕䘗㈙", 9)].SetValue(value);
	}

	public DateTime Modified()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㔕", 6)].ToDateTime();
	}

	public void Opened(DateTime value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㔕", 13)].SetValue(value);
	}

	public int Revision()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡恣㐥䐧䬩㐫䌭㰯報丳䀵ㄷह", 2)].ToInt32();
	}

	public void Ordinal(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㈕䘗帙丛押保氟䀡䠣ㄥ儧焩崫夡恣㐥䐧䬩㐫䌭㰯報丳䀵ㄷह", 4)].SetValue(value);
	}

	public string Hint()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㔕䘗候䈛尝借儡", 4)].ToString();
	}

	public void Code(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㔕䘗候䈛尝借儡", 4)].SetValue(value);
	}

	public string Detail()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓帙丛押保", 7)].ToString();
	}

	public void Prefix(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓帙丛押保", 15)].SetValue(value);
	}

	public int Index()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓", 13)].ToInt32();
	}

	public void Mark(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓", 8)].SetValue(value);
	}

	public int Capacity()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓䌕", 13)].ToInt32();
	}

	public void Extent(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓䌕", 6)].SetValue(value);
	}

	public int Height()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓䈕", 17)].ToInt32();
	}

	public void Step(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓䈕", 1)].SetValue(value);
	}

	/// <summary>
	/// Internal pair, readable and writable only from inside the assembly, unlike the public
	/// accessors around it.
	/// </summary>
	internal int Length()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓匕", 15)].ToInt32();
	}

	internal void Width(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓匕", 4)].SetValue(value);
	}

	public string Status()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓ၕ䘗䰙尛固六堥倧戩伫娭", 6)].ToString();
	}

	public void Tag(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓ၕ䘗䰙尛固六堥倧戩伫娭", 0)].SetValue(value);
	}

	public string Remark()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓ၕ䘗䈙围䔝䀟", 4)].ToString();
	}

	public void Reference(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓ၕ䘗䈙围䔝䀟", 14)].SetValue(value);
	}

	public string Owner()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㤕䔗㠙䘛䐝借㰡舣儥帧圩", 12)].ToString();
	}

	public void Summary(string value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓㤕䔗㠙䘛䐝借㰡舣儥帧圩", 18)].SetValue(value);
	}

	public double Ratio()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓嬕", 3)].ToDouble();
	}

	public void Weight(double value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓嬕", 13)].SetValue(value);
	}

	public int Span()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓丕", 18)].ToInt32();
	}

	public void Priority(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓丕", 0)].SetValue(value);
	}

	public int Rank()
	{
		return this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓䤕", 19)].ToInt32();
	}

	public void Extent2(int value)
	{
		this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䈜䘏䠑䰓䤕", 9)].SetValue(value);
	}

	/// <summary>
	/// Returns the name of the first definition whose id and property set both match, or null when
	/// none does. For instance, DocumentSummary id 2 is listed three times, so this always returns
	/// the name of the earliest of those three entries.
	/// </summary>
	internal static string FindName(int id, PropertySetKind propertySet)
	{
		// Linear scan over every definition, so an id missing from the catalogue costs a full pass
		// before null is returned.
		for (int i = 0; i < propertyDefinitions.Count; i++)
		{
			ColumnEntry entry = (ColumnEntry)propertyDefinitions[i];
			// Both the id and the set must match, because the same id number appears in the
			// Summary and the DocumentSummary sets, such as id 2 in each.
			if (entry.Id == id && entry.PropertySet == propertySet)
			{
				return entry.Name;
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the first definition whose name equals the given one ignoring case, or returns null.
	/// The list is walked from the start on each call, so the cost grows with the catalogue size.
	/// </summary>
	private static ColumnEntry FindEntry(string name)
	{
		for (int i = 0; i < propertyDefinitions.Count; i++)
		{
			ColumnEntry entry = (ColumnEntry)propertyDefinitions[i];
			// string.Compare with ignoreCase true returns zero for names that differ only in
			// letter case, using current-culture rules.
			if (string.Compare(entry.Name, name, true) == 0)
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs once, before the first access to the type, and fills both static tables, listing the
	/// definitions first and the aliases after.
	/// </summary>
	static SheetCellTable()
	{
		// Single value passed as the second argument to every name lookup in this constructor.
		int key = 1;
		propertyDefinitions = new System.Collections.ArrayList();
		// Seventeen Summary definitions follow, mostly text, then integer, time span and file time
		// types. Their ids run 2 to 16, then 19 before 18, which is harmless because lookups scan
		// the list rather than index it.
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 7, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 9, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 10, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.TimeSpan));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 11, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.FileTime));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 12, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.FileTime));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 13, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.FileTime));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 14, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 15, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 16, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 19, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.Summary, 18, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		// Eighteen DocumentSummary definitions follow, with id 2 on three consecutive lines.
		// FindName returns only the first of these, while FindEntry tells entries apart by name
		// alone.
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 7, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 9, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 10, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		// Boolean-typed definitions appear only in this set, here and at id 16.
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 11, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Boolean));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 14, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 15, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 20, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Text));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 16, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Boolean));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 17, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		propertyDefinitions.Add(new ColumnEntry(PropertySetKind.DocumentSummary, 23, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellType2.Integer));
		// The alias table is case-insensitive, so alias keys match regardless of case, the same
		// way FindEntry compares names.
		propertyAliases = System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
		// Thirteen alias pairs follow, each mapping a key to a target name. Hashtable.Add throws
		// ArgumentException when a key is already present, so each key added here must be distinct
		// under case-insensitive comparison.
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		propertyAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}
}
