/// <summary>
/// Keeps page settings as records in the inherited dke list: the title is held by the first
/// NamedRecord whose dih() is 0, and the codes by the first CodeEntry. Getters scan the list and
/// return an empty value when no such record exists.
/// </summary>
internal class PageSettings : PartCatalog
{
	internal const int DefaultCode = 1041;

	internal PageSettings()
	{
		dhq = 1041;
		dib(true);
	}

	internal PageSettings(object A_0, int A_1, int A_2, int A_3, byte[] A_4)
		: base(A_0, A_1, A_2, A_3, A_4)
	{
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 1041;
	}

	internal string GetTitle()
	{
		for (int i = 0; i < dke.Count; i++)
		{
			if (!(dke[i] is NamedRecord))
			{
				continue;
			}
			NamedRecord record = (NamedRecord)dke[i];
			if (record.dih() == 0)
			{
				return record.aybl();
			}
		}
		return "";
	}

	internal void SetTitle(string A_0)
	{
		NamedRecord record = null;
		for (int i = 0; i < dke.Count; i++)
		{
			if (dke[i] is NamedRecord && ((NamedRecord)dke[i]).dih() == 0)
			{
				record = (NamedRecord)dke[i];
				break;
			}
		}
		if (record == null)
		{
			// With no matching record yet, a new one is inserted at the front of the list.
			dke.Insert(0, new NamedRecord(A_0, 0));
		}
		else if (A_0 == null || A_0.Length == 0)
		{
			dke.Remove(record);
		}
		else
		{
			record.__n5feceb66ffc86f38d952786c(A_0);
		}
	}

	internal uint[] GetCodes()
	{
		for (int i = 0; i < dke.Count; i++)
		{
			if (dke[i] is CodeEntry)
			{
				// Returns a copy, so callers cannot change the stored array.
				return (uint[])((CodeEntry)dke[i]).aeso.Clone();
			}
		}
		return new uint[0];
	}

	internal void SetCodes(uint[] A_0)
	{
		CodeEntry entry = null;
		for (int i = 0; i < dke.Count; i++)
		{
			if (dke[i] is CodeEntry)
			{
				entry = (CodeEntry)dke[i];
				break;
			}
		}
		if (entry == null)
		{
			entry = new CodeEntry();
			dke.Add(entry);
		}
		// Stores a copy of the input; a null argument throws here.
		entry.aeso = (uint[])A_0.Clone();
	}
}
