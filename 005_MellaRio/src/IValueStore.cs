/// <summary>
/// Same signature as IValueAssigner, declared as a separate interface.
/// </summary>
internal interface IValueStore
{
	void StoreValue(ElementSnapshot snapshot, int index, object value);
}
