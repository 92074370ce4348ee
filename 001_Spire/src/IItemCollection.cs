/*
 * Declares an indexed, counted list of CollectionEntry items; Add takes any object and returns an
 * entry.
 */
using System.Web;
using System.Xml.Serialization;

internal interface IItemCollection
{
	CollectionEntry this[int index]
	{
		get;
	}
	int Count
	{
		get;
	}
    CollectionEntry Add(object arr);

    void AddRange(params object[] arr);

    void Clear();
    void RemoveAt(int i);
}
