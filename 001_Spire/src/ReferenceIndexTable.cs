/*
 * Gives each key one index and one relation: the first request for a key writes the data through
 * the source and caches the result, later requests return the cached pair, and lookup by key alone
 * returns -1 for an unseen key.
 */
using System.Collections;

internal class ReferenceIndexTable
{
	private Hashtable indexByKey = new Hashtable();
	private ArrayList items = new ArrayList();

	public ReferenceIndexTable()
	{
	}

	public int GetIndex( IDataSource source, object key, byte[] data,
		string name, string contentType, string extension,
		out ImageRelation relation )
	{
		object oS = indexByKey[ key ];
		if ( oS != null )
		{
			int vS = (int)oS;
			// Indexes start at 1, so index 3 is stored at items[2].
			relation = (ImageRelation)items[ vS-1 ];
			return vS;
		}

		relation = source.Write( items.Count+1, data, name, contentType, extension );
		items.Add( relation );
		indexByKey[ key ] = items.Count;
		return items.Count;
	}

	public int GetIndex( object key )
	{
		object oS = indexByKey[ key ];
		if ( oS != null )
			return (int)oS;

		return -1;
	}
}
