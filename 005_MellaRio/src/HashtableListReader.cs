/// <summary>
/// Wraps a caller-supplied Hashtable and reads the ArrayList stored in it under one fixed integer
/// key.
/// </summary>
internal class HashtableListReader
{
    private const int ItemsKey = 1230;
    private readonly System.Collections.Hashtable table = new System.Collections.Hashtable();

    internal HashtableListReader(System.Collections.Hashtable table)
    {
        this.table = table;
    }

    internal System.Collections.ArrayList GetItems()
    {
        // A missing key yields null, while a non-ArrayList value under the key throws
        // InvalidCastException.
        return (System.Collections.ArrayList)table[ItemsKey];
    }
}
