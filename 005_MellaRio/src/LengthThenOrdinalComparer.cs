/*
 * Orders strings by length, shorter first, and breaks ties by ordinal comparison of their
 * upper-cased forms, so "ab" precedes "abc".
 */
using System;
using System.Collections;

class LengthThenOrdinalComparer : System.Collections.IComparer
{
    int IComparer.Compare(Object x, Object y)
    {
        String first = x as String;
        String second = y as String;
        int res = first.Length.CompareTo( second.Length );
        if ( 0 == res )
            return string.CompareOrdinal( first.ToUpper(), second.ToUpper() );
        return res;
    }
}
