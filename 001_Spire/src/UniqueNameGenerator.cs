/*
 * Maps each name to a short unique name made of a prefix and a per-prefix counter, and remembers
 * the result so a name always gets the same unique name.
 */
using System.Collections;
using System.Collections.Specialized;

internal sealed class UniqueNameGenerator
{
	internal UniqueNameGenerator(DefaultSerializer document)
	{
		this.document = document;
	}

	/// <summary>
	/// The first call for a name fixes its result and later prefixes are ignored:
	/// MakeUnique("a","s") gives s1, MakeUnique("b","s") gives s2, then MakeUnique("a","t") still
	/// gives s1.
	/// </summary>
	internal string MakeUnique(string name, string prefix)
	{
		string uniqueName = (string) _assignedNames[name];
		if(uniqueName == null)
		{
			object current = _prefixCounts[prefix];
			int count = current != null ? (int) current : 0;
			count = count + 1;
			_prefixCounts[prefix] = count;
			uniqueName = string.Concat(prefix, count);
			_assignedNames[name] = uniqueName;
		}
		return uniqueName;
	}

	internal DefaultSerializer document;
	internal Hashtable entries = new Hashtable();
	internal ListDictionary orderedNames = new ListDictionary();
	internal ArrayList sequence = new ArrayList();
	internal Hashtable usedNames = new Hashtable();
	internal Hashtable counters = new Hashtable();
	internal Hashtable keys = new Hashtable();
	internal Hashtable values = new Hashtable();
	internal Hashtable prefixes = new Hashtable();
	private ListDictionary _prefixCounts = new ListDictionary();
	private Hashtable _assignedNames = new Hashtable();
}
