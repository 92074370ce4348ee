/*
 * Defines plain data holders for named text records, titled lists of strings and key pairs; only
 * SearchableList has behaviour, a membership test over its items.
 */
using System.Collections;

internal class FieldRecord2
{
	internal string name;

	internal string text;

	internal string description;
}

internal class SearchableList
{
	internal string title;

	internal string prefix;

	internal string suffix;

	internal string separator;

	internal string label;

	internal ArrayList items = new ArrayList();

	internal int maxLength;

	internal FontFormat validator;

	/// <summary>
	/// Scans items in order using string equality, so a null text matches a null entry; an item
	/// that is not a string throws InvalidCastException at the cast.
	/// </summary>
	internal bool Contains(string text)
	{
		int count = this.items.Count;
		for (int i = 0; i < count; i++)
		{
			string item = (string)this.items[i];
			if (item == text)
			{
				return true;
			}
		}
		return false;
	}
}

internal partial class NamePair
{
	internal string key;

	internal string label;
}

internal partial class StringPair
{
	internal string key;

	internal string value;

	internal StringPair(string key, string value)
	{
		this.key = key;
		this.value = value;
	}
}
