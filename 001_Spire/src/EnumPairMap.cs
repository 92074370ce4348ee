/*
 * Builds a two-way lookup from enum values given in pairs, so each member returns its partner.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;

internal class EnumPairMap {
    private readonly Hashtable pairs;

    public EnumPairMap(params Enum[] values) {
        this.pairs = new Hashtable(values.Length);
        // An odd count leaves values[0] unpaired.
        for (int i = values.Length - 2; i >= 0; i -= 2) {
            this.pairs[values[i]] = values[i + 1];
            this.pairs[values[i + 1]] = values[i];
        }
    }

    public object this[Enum key] {
        get {
            return this.pairs[key];
        }
    }
}
