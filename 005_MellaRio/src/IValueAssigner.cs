/// <summary>
/// Assigns a value at an index within an ElementSnapshot.
/// </summary>
internal interface IValueAssigner
{
	void AssignValue(ElementSnapshot snapshot, int index, object value);
}
