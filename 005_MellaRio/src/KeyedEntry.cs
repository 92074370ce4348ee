/// <summary>
/// A plain holder for four strings (a key, label, value and category), each reached only through
/// its Get and Set method pair. The four-argument constructor takes them in the order category,
/// label, value, key and passes each one to its setter.
/// </summary>
internal class KeyedEntry
{
	private string key;

	private string label;

	private string entryValue;

	private string category;

	internal KeyedEntry()
	{
	}

	internal KeyedEntry(string category, string label, string value, string key)
	{
		this.SetCategory(category);
		this.SetLabel(label);
		this.SetValue(value);
		this.SetKey(key);
	}

	internal string GetKey()
	{
		return this.key;
	}

	internal void SetKey(string newKey)
	{
		this.key = newKey;
	}

	internal string GetLabel()
	{
		return this.label;
	}

	internal void SetLabel(string newLabel)
	{
		this.label = newLabel;
	}

	internal string GetValue()
	{
		return this.entryValue;
	}

	internal void SetValue(string newValue)
	{
		this.entryValue = newValue;
	}

	internal string GetCategory()
	{
		return this.category;
	}

	internal void SetCategory(string newCategory)
	{
		this.category = newCategory;
	}
}
