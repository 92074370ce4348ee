/*
 * Returns the most frequent non-null element of an array, counting nested arrays one level deep by
 * their elements. A Hashtable holds the counts while an ArrayList keeps first-seen order, and the
 * final scan over that order uses a strict greater-than, so ties go to the value seen first. Null
 * input returns null, a non-array returns itself, and an empty or all-null array returns null.
 */
using System;
using System.Collections;

internal class ModeFinder
{
    internal static object FindMostFrequent(object value)
    {
        Hashtable counts;
        ArrayList order;
        Array items;
        int index;
        object item;
        object count;
        Array innerItems;
        int innerIndex;
        object innerItem;
        object mostFrequent;
        int highestCount;

        if(value == null)
            return null;
        counts = new Hashtable();
        order = new ArrayList();
        if(!(value is Array))
            return value;
        items = (Array)value;
        for(index = 0; index < items.Length; index++)
        {
            item = items.GetValue(index);
            if(item == null)
                continue;
            // Only one level is flattened; an array found inside an inner array is counted as a
            // single key.
            if(item is Array)
            {
                innerItems = (Array)item;
                for(innerIndex = 0; innerIndex < innerItems.Length; innerIndex++)
                {
                    innerItem = innerItems.GetValue(innerIndex);
                    if(innerItem == null)
                        continue;
                    count = counts[innerItem];
                    if(count == null)
                    {
                        counts.Add(innerItem, 1);
                        order.Add(innerItem);
                    }
                    else
                    {
                        counts[innerItem] = (int)count + 1;
                    }
                }
            }
            else
            {
                // Hashtable keys compare with Equals, so a boxed 1 and 1.0 count separately.
                count = counts[item];
                if(count == null)
                {
                    counts.Add(item, 1);
                    order.Add(item);
                }
                else
                {
                    counts[item] = (int)count + 1;
                }
            }
        }
        mostFrequent = null;
        highestCount = 0;
        foreach(object candidate in order)
        {
            int candidateCount = (int)counts[candidate];
            // E.g. {2, {3, 2}, 3} gives 2 a count of 2 and 3 a count of 2; 2 comes first in order,
            // and 3 does not beat it.
            if(candidateCount > highestCount)
            {
                highestCount = candidateCount;
                mostFrequent = candidate;
            }
        }
        return mostFrequent;
    }
}
