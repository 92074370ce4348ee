/*
 * Pairs a name with an integer index, which is 1 when only a name is given.
 */
using System;

internal class NamedIndex
{
    public int Index;
    public string Name;
    public NamedIndex(string name)
    {
        Name = name;
        Index = 1;
    }

    public NamedIndex(string name, int index)
    {
        Name = name;
        Index = index;
    }
}
