/*
 * Index-based object list: three plain reads, FetchObject that also yields an int key, set, remove
 * and clear.
 */
using System.Runtime.CompilerServices;

internal interface IObjectList
{
	object GetObject(int index);

	[SpecialName]
	int GetCount();

	void FetchObject(int index, out int key, out object value);

	object ObjectAt(int index);

	object PeekObject(int index);

	void SetObject(int index, object value);

	void RemoveAt(int index);

	void ClearObjects();
}
