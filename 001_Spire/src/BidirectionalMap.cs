/*
 * Pairs enum values in both directions: the constructor reads a flat list as consecutive pairs,
 * and GetPartner returns the other member, or null when the value is unknown.
 */
using System;
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class BidirectionalMap
{
    private readonly Hashtable pairs;

    public BidirectionalMap(params Enum[] values) {
        this.pairs = new Hashtable(values.Length);
        // Walks pairs from the end of the list, so with an odd count the first element is left
        // unpaired, and when a value repeats, the earliest pair wins. For example, A,B,A,C maps A
        // to B.
        for (int i = values.Length - 2; i >= 0; i -= 2) {
            this.pairs[values[i]] = values[i + 1];
            this.pairs[values[i + 1]] = values[i];
        }
    }

    public object GetPartner(Enum value) {
	      return this.pairs[value];
    }
}
