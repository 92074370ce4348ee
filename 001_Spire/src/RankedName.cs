internal partial class RankedName : System.IComparable
{
    private string name;
    private int rank;
    /// <summary>
    /// The constructor does not set this, so it starts at 0 until Weight is assigned.
    /// </summary>
    private int weight;

    internal RankedName(string name, int rank)
    {
        this.name = name;
        this.rank = rank;
    }

    internal string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    internal int Rank
    {
        get
        {
            return rank;
        }
        set
        {
            rank = value;
        }
    }

    internal int Weight
    {
        get
        {
            return weight;
        }
        set
        {
            weight = value;
        }
    }

    /// <summary>
    /// Orders by descending rank: against a rank of 2, a rank of 5 returns -1, so it sorts first;
    /// name and weight are ignored.
    /// </summary>
    public int CompareTo(object obj)
    {
        RankedName other = (RankedName) obj;
        if (other.Rank == Rank)
        {
            return 0;
        }
        if (other.Rank > Rank)
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// Equality depends on the name alone, so entries with different ranks but the same name are
    /// equal; GetHashCode hashes the same field to match.
    /// </summary>
    public override bool Equals(object obj)
    {
        RankedName other = (RankedName) obj;
        return Name.Equals(other.Name);
    }

    public override int GetHashCode()
    {
        return name.GetHashCode();
    }
}
