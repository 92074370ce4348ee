/*
 * Holds a name with an integer priority and an order value; instances sort by priority, highest
 * first, while equality and hashing use the name alone.
 */
using System;

internal partial class RankedName : IComparable
{
    private string name;
    private int priority;
    private int order;

    /// <summary>
    /// Order is left at 0 until set_Order is called.
    /// </summary>
    internal RankedName(string name, int priority)
    {
        this.name = name;
        this.priority = priority;
    }

    internal string get_Name()
    {
        return name;
    }

    internal void set_Name(string value)
    {
        name = value;
    }

    internal int get_Priority()
    {
        return priority;
    }

    internal void set_Priority(int value)
    {
        priority = value;
    }

    internal int get_Order()
    {
        return order;
    }

    internal void set_Order(int value)
    {
        order = value;
    }

    public int CompareTo(object obj)
    {
        RankedName other = (RankedName)obj;
        // The comparison is reversed so higher priority sorts first: priority 5 against 2 gives
        // -1, putting 5 ahead, and equal priorities give 0 whatever the names.
        return get_Priority() == other.get_Priority() ? 0 : get_Priority() < other.get_Priority() ? 1 : -1;
    }

    public override bool Equals(object obj)
    {
        // Only names are compared, so two entries with different priorities can be equal while
        // CompareTo ranks them apart.
        return get_Name().Equals(((RankedName)obj).get_Name());
    }

    public override int GetHashCode()
    {
        return name.GetHashCode();
    }
}
