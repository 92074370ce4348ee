/*
 * Pairs a name with a rank and a level; sorting goes by rank with the largest first, while
 * equality and hashing use the name alone.
 */
using System;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

class PathEntry : IComparable
{
    string m_text;
    int m_packRank;
    int m_targetindex;

    internal PathEntry(string text, int rank)
    {
        this.m_text      = text;
        this.m_packRank  = rank;
    }

    internal string Name
    {
        get { return m_text; }
        set { m_text = value; }
    }

    internal int Rank
    {
        get { return m_packRank; }
        set { m_packRank = value; }
    }

    internal int Level
    {
        get { return m_targetindex; }
        set { m_targetindex = value; }
    }

    #region IComparable Members

    /// <summary>
    /// Returns 1 when the other entry ranks higher, so a sort puts higher ranks first; for example,
    /// this rank 2 against rank 5 gives 1. An argument that is not a PathEntry throws
    /// InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
        PathEntry test = (PathEntry)obj;

        if (test.Rank == this.Rank) { return 0; }
        else if (test.Rank > this.Rank) { return 1; }
        else return -1;
    }
    #endregion

    #region Object Override

    /// <summary>
    /// Equal names make entries equal whatever their rank or level, which keeps this consistent
    /// with GetHashCode.
    /// </summary>
    public override bool Equals(object obj)
    {
        PathEntry test = (PathEntry)obj;

        return this.Name.Equals(test.Name);
    }

    public override int GetHashCode()
    {
        return this.m_text.GetHashCode();
    }
    #endregion
}
