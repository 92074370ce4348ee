/*
 * Holds one named entry of a NamedValueCollection, with a caption, text, value, comment and item
 * list. Index starts at -1, and IndexOfName finds the entry's position by comparing Name against
 * the collection's Entries strings.
 */
using System;
using System.Collections;

internal class TableRecord
{
	internal NamedValueCollection Table;

	internal string Name;

	private string caption;

	private object text;

	internal string Value;

	internal int Index = -1;

	internal ArrayList Items;

	internal string Comment;

	internal TableRecord(NamedValueCollection table)
	{
		int key = 9;
		this.Table = table;
		this.Items = new ArrayList();
		this.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
	}

	/// <summary>
	/// Linear scan with ordinal string equality; returns the first match or -1. Each element of
	/// Entries must be a string, or the cast throws.
	/// </summary>
	internal int IndexOfName
	{
		get
		{
			ArrayList entries = this.Table.Entries;
			for (int i = 0; i < entries.Count; i++)
			{
				string value = (string)entries[i];
				if (this.Name == value)
				{
					return i;
				}
			}
			return -1;
		}
	}

	public string Caption
	{
		get
		{
			return this.caption;
		}
		set
		{
			this.caption = value;
		}
	}

	/// <summary>
	/// Unset text reads as an empty string; otherwise its ToString result is returned.
	/// </summary>
	public string Text
	{
		get
		{
			if (this.text != null)
			{
				return this.text.ToString();
			}
			return "";
		}
		set
		{
			this.text = value;
		}
	}
}
