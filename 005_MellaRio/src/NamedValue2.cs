/// <summary>
/// Holds a name/value string pair, and CopyFrom overwrites both from another instance.
/// </summary>
internal class NamedValue2
{
	public string Name;
	public string Value;

	public void CopyFrom(NamedValue2 other)
	{
		Name = other.Name;
		Value = other.Value;
	}
}
