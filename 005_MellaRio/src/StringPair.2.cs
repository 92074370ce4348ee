// ReSharper disable InconsistentNaming

internal class StringPair
{
	internal string Key;

	internal string Value;

	internal StringPair(string key, string value)
	{
		Key = key;
		Value = value;
	}
}
