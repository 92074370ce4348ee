/*
 * Holds CacheField entries in a CollectionBase list; AddRecord appends them and the indexer reads
 * them back.
 */
using System.Collections;


 internal partial class RecordList2 : CollectionBase
{
	internal RecordList2()
	{
	}
    public CacheField this[int index]
	{
		get
		{
			return (CacheField)(InnerList[index]);
		}
	}

	internal void AddRecord(CacheField field)
	{
		InnerList.Add(field);
	}

}
