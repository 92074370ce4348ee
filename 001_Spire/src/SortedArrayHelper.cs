using System;

// The search IntKeyedSortedList runs over its sorted keys: the key's index, or the complement of the index
// where it would go. Written from its caller.
internal static class SortedArrayHelper
{
    internal static int BinarySearch(int[] keys, int index, int length, int key)
    {
        return Array.BinarySearch(keys, index, length, key);
    }

    // The same search under the name SortedKeyValueList calls it by (it names this class SortedSearch).
    internal static int ᜀ(int[] keys, int index, int length, int key)
    {
        return Array.BinarySearch(keys, index, length, key);
    }
}
