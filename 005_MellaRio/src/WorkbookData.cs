/*
 * Holds the collections and text properties of a workbook together with the object it belongs to.
 * AdjustFormulas and ShiftFormulas follow one pattern: each defined name's stored formula is
 * parsed with bdb.ᝪ, transformed by a sprớ method using the two given numbers, and written back
 * with bdb.ᜁ. ClearDefinedNames empties the name table, drops the matching records and then calls
 * into the owner. RemoveLink resolves up to two indices from its source and deletes one link that
 * matches either.
 */
using System.Collections;
using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Drawing.Charts;
using MellaRio.Core.Implementation;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Drawing;

internal class WorkbookData
{
	internal sprⅉ Settings = new sprⅉ();

	internal ArrayList Sheets = new ArrayList();

	internal ArrayList Styles = new ArrayList();

	internal ArrayList Links = new ArrayList();

	internal ArrayList Fonts = new ArrayList();

	internal ArrayList Records = new ArrayList();

	internal ArrayList Views = new ArrayList(1);

	internal ArrayList Formats = new ArrayList();

	internal ArrayList Entries = new ArrayList();

	internal ArrayList Comments = new ArrayList();

	internal ArrayList Extensions = new ArrayList();

	internal ArrayList Shapes = new ArrayList();

	internal Hashtable DefinedNames = new Hashtable();

	internal Hashtable NameIndex = new Hashtable();

	internal lp Owner;

	internal string Name;

	internal string Code;

	internal string Title;

	internal string Description;

	internal string Category;

	internal bool IsLoaded;

	internal string Tag;

	internal WorkbookData(lp owner)
	{
		Owner = owner;
	}

	internal bool HasEntries()
	{
		if (Entries.Count > 0)
		{
			return true;
		}
		return false;
	}

	internal void AdjustFormulas(int first, int second)
	{
		ud definedName = null;
		// Only a field of each name object is reassigned, not the table itself, so enumerating the
		// Hashtable stays valid.
		IDictionaryEnumerator enumerator = DefinedNames.GetEnumerator();
		while (enumerator.MoveNext())
		{
			definedName = (ud)enumerator.Value;
			if (definedName == null)
			{
				continue;
			}
			aqb formula = bdb.ᝪ(definedName.ᜁ);
			bool isValueConstant = false;
			formula = sprớ.ᜁ(formula, first, second, ref isValueConstant);
			definedName.ᜁ = bdb.ᜁ(formula);
		}
	}

	internal void ShiftFormulas(int first, int second)
	{
		ud definedName = null;
		IDictionaryEnumerator enumerator = DefinedNames.GetEnumerator();
		while (enumerator.MoveNext())
		{
			definedName = (ud)enumerator.Value;
			if (definedName == null)
			{
				continue;
			}
			aqb formula = bdb.ᝪ(definedName.ᜁ);
			bool isValueConstant = false;
			// Uses sprớ.ᜀ where AdjustFormulas uses sprớ.ᜁ; the rest of the loop is the same.
			formula = sprớ.ᜀ(formula, first, second, ref isValueConstant);
			definedName.ᜁ = bdb.ᜁ(formula);
		}
	}

	internal void ClearDefinedNames()
	{
		ud definedName = null;
		IDictionaryEnumerator enumerator = DefinedNames.GetEnumerator();
		while (enumerator.MoveNext())
		{
			definedName = (ud)enumerator.Value;
			if (definedName != null)
			{
				int offset = bdb.ᝪ(definedName.ᜁ).nxq;
				if (definedName.ᜂ != null)
				{
					offset -= bdb.ᝌ(definedName.ᜂ) + 1;
				}
			}
		}
		DefinedNames.Clear();
		// Matches are gathered into a separate list first and removed afterwards, so the loop over
		// Records never indexes a list that is shrinking.
		ArrayList arrayList = new ArrayList();
		int count = Records.Count;
		for (int i = 0; i < count; i++)
		{
			amu record = (amu)Records[i];
			if (record.ᜂ != RecordTableEnumerator.b("", 17))
			{
				continue;
			}
			arrayList.Add(record);
		}
		int count2 = arrayList.Count;
		for (int j = 0; j < count2; j++)
		{
			object value = arrayList[j];
			Records.Remove(value);
		}
		Owner.ᜧ().oly.ᜃ();
	}

	internal void RemoveLink(sprả source)
	{
		if (source.eny != null)
		{
			int num = -1;
			int num2 = -1;
			// A side left null keeps -1, and no search runs when both sides are -1.
			if (source.eny.ᜀ != null)
			{
				num = bdb.ᜱ(source.eny.ᜀ);
			}
			if (source.eny.ᜁ != null)
			{
				num2 = bdb.ᜱ(source.eny.ᜁ);
			}
			if (num != -1 || num2 != -1)
			{
				bue found = null;
				IEnumerator enumerator = this.Links.GetEnumerator();
				try
				{
					// The loop does not stop at a match, so the last matching link wins, and only
					// that link is removed, after enumeration ends, so the list is not changed
					// while it is being enumerated.
					while (enumerator.MoveNext())
					{
						object current = enumerator.Current;
						bue link = (bue)current;
						if (link.ᜀ != bdb.ᜅ(num) && link.ᜀ != bdb.ᜅ(num2))
						{
							continue;
						}
						found = link;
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
				if (found != null)
				{
					this.Links.Remove(found);
				}
			}
		}
	}
}
