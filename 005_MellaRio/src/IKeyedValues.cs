/// <summary>
/// Returns an object per string key, plus one description string.
/// </summary>
internal interface IKeyedValues
{
	object GetValue(string key);

	string GetDescription();
}
