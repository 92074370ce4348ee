/*
 * Stores one value per CellKey; Store replaces any existing entry, and Fetch returns null for keys
 * never stored.
 */
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
internal class PropertyMap
{
    internal void Store(CellKey key, object value)
    {
        if (Values.ContainsKey(key))
        {
            Values.Remove(key);
        }
        Values.Add(key, value);
    }

    internal Hashtable Values = new Hashtable();
    internal object Fetch(CellKey key)
    {
        return Values[key];
    }
}
