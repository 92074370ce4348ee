/// <summary>
/// Mutable pair of a FieldKind key and any object value.
/// </summary>
class KeyValueEntry
{
	public KeyValueEntry()
	{
	}

	internal FieldKind Key;

	internal object Value;
}
