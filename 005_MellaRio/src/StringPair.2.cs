// ReSharper disable InconsistentNaming

internal partial class StringPair
{
	internal string Key;

	internal string Value;

	/// <summary>
	/// Stores both arguments as given, with no null or empty check.
	/// </summary>
	internal StringPair(string key, string value)
	{
		Key = key;
		Value = value;
	}
}
