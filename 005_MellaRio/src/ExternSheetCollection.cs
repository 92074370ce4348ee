/*
 * Holds the external names of an extern workbook, addressed by position or by name through the
 * sheetsByName map. The collection change handlers keep that map and each name's stored index in
 * step with the list. While the workbook is loading, a duplicate name is not added. Its would-be
 * position is kept as a key in sheetIndexKeys instead, and ToExternSheetIndex maps indexes through
 * those keys. CheckParent must set parentWorkbook before AddNameRecord reads its Workbook, and
 * WriteRecords attaches each name to the output in list order.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ExternSheetCollection : CollectionExtended<ExternalName>, ICloneParent
{
	private void CheckParent()
	{
		// Looks up the nearest XlsExternWorkbook ancestor through FindParent and throws if there
		// is none.
		parentWorkbook = this.FindParent(typeof(XlsExternWorkbook)) as XlsExternWorkbook;
		
		if ( parentWorkbook == null )
			throw new ArgumentNullException( "parent" );
	}

	public ExternalName this[int index]
	{
		get 
		{
			if (index < 0 || index > this.Count) throw new ArgumentOutOfRangeException("index", String.Empty);
			
			return this.List[index]; 
		}
	}

	public ExternalName this[string sheetName]
	{
		get
		{
			int index = this.GetSheetIndex( sheetName );

			if ( index < 0 || index > this.Count )
				return null;

			return this.List[ index ];
		}
	}

	public XlsExternWorkbook ParentWorkbook
	{
		get { return this.parentWorkbook;}
	}

	internal int AddNameRecord(ExternNameOptions options)
	{
		if (options == null) throw new ArgumentNullException("options");

		XlsWorkbook book = parentWorkbook.Workbook;

		// Names that need a data array skip the duplicate check, and the handlers never put them
		// in sheetsByName.
		if (!options.NeedDataArray && HasName(options.GetName()))
		{
			if (!book.Loading) throw new ApplicationException("The name already exists.");

			// The key counts both the real names and the earlier duplicates. For example, 3 names
			// plus 1 earlier duplicate give key 4.
			int key = this.List.Count + this.sheetIndexKeys.Count;
			this.sheetIndexKeys.Add(key, null);
			book.HasDuplicatedNames = true;
			// A return of -1 tells the caller that no name was added.
			return -1;
		}

		// The new name takes the current list count as its index, which equals the position it is
		// added at.
		ExternalName externName = new ExternalName(ReservedHandle, this, options, this.List.Count);
		base.Add(externName);
		return this.Count - 1;
	}

	public int AddName(string name)
	{
		if (name == null) throw new ArgumentNullException("name");
		if (name.Length == 0) throw new ArgumentException("name");

		// The factory returns a generic record, which is cast to extern name options before the
		// name is set.
		ExternNameOptions options = (ExternNameOptions)RecordFactory.GetRecord(TBIFFRecord.ExternName);
		options.SetName(name);

		int ind = AddNameRecord(options);
		return ind;
	}

	/// <summary>
	/// Examines whether the collection contains the specified name.
	/// </summary>
	/// <param name="name">The name to look for.</param>
	public bool HasName(string name)
	{
		return sheetsByName.ContainsKey(name);
	}

	public void WriteRecords(RecordArrayList records)
	{
		if (records == null) throw new ArgumentNullException("records");

		int count = this.Count;
		for (int i = 0; i < count; i++)
			this[i].AttachTo(records);
	}

	/// <summary>
	/// Gets the index of the specified name in the collection.
	/// </summary>
	/// <param name="sheetName">The name to look for.</param>
	/// <returns>-1 if not found.</returns>
	public int GetSheetIndex( string sheetName )
	{
		if ( !sheetsByName.ContainsKey( sheetName ) )
			return -1; //not found

		ExternalName exT = sheetsByName[sheetName];
		// Returns the index stored on the name itself rather than searching the list.
		return exT.GetNameIndex();
	}

	public int ToExternSheetIndex(int index)
	{
		// When index is a placeholder key, it is shifted down by the number of keys below it, plus
		// one. For example, with keys {2,5} an index of 5 has key position 1 and gives 5-1-1=3.
		int keyIndex = this.sheetIndexKeys.IndexOfKey(index);

		if (keyIndex != -1)
			return index - keyIndex - 1;

		return index;
	}

	#region ICloneParent Members

	public override object Clone(object parent)
	{
		// The base clone does not carry the placeholder keys, so they are copied here with null
		// values.
		ExternSheetCollection result = (ExternSheetCollection)base.Clone(parent);

		// copy indexes
		IList<int> indexes = this.sheetIndexKeys.Keys;
		int iCount = this.sheetIndexKeys.Count;
		for (int i = 0; i < iCount; i++)
		{
			int key = indexes[i];
			result.sheetIndexKeys.Add(key, null);
		}

		return result;
	}

	#endregion

	#region Helper methods
	private int AddInList(ExternalName externName)
	{
		base.Add(externName);

		return this.Count - 1;
	}
	#endregion

	void List_CollectionChanged(object sender, CollectionChangeEventArgs<ExternalName> e)
	{
		// Renumbers every name from the changed position to the end, so that each stored index
		// matches its position again.
		int index = e.Index;
		int count = this.Count;
		
		while (index < count)
		{
			this[index].SetNameIndex(index);
			index++;
		}
		
		ExternalName externName = e.Value;
		
		if (!externName.GetStorage().NeedDataArray)
			this.sheetsByName.Remove( externName.GetName() );
	}

	void List_CollectionChanging(object sender, CollectionChangeEventArgs<ExternalName> e)
	{
		ExternalName externName = e.Value;
		
		if (!externName.GetStorage().NeedDataArray)
			this.sheetsByName.Add( externName.GetName(), externName );
	}
}
