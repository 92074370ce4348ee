/*
 * Gives each distinct key a 1-based index, asking the store for a result only the first time a key
 * appears and returning the cached result after that.
 */
using System;
using System.Collections;

internal class ObjectIndexer {
    private Hashtable indices = new Hashtable();
    private ArrayList results = new ArrayList();

    public int GetOrAddIndex(IBinaryStore store,  object key, byte[] data, string firstText, string secondText, string thirdText, out StorageResult result) {
        Object value = indices[key];
        if (value != null) {
            int index = (int)value;
            result = (StorageResult)results[index-1];
            return index;
        } else {
            result = store.__n5feceb66ffc86f38d952786c(results.Count+1, data, firstText, secondText, thirdText);
            results.Add(result);
            // The index equals the list count after adding, so the first key gets 1, read back as
            // results[index-1].
            indices[key] = results.Count;
            return results.Count;
        }
    }

    public int GetIndex(object key) {
        Object value = indices[key];
        if (value != null) {
            return (int)value;
        } else {
            // Assigned indices start at 1, so -1 means the key is unseen.
            return -1;
        }
    }
}
