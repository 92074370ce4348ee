/// <summary>
/// Holds two long values, compared by value so that equal pairs hash alike and can serve as keys in
/// hashed collections.
/// </summary>
class IdPair
{
    private long first;
    private long second;

    public IdPair(long first, long second)
    {
        this.first = first;
        this.second = second;
    }

    public long First()
    {
        return first;
    }

    public long Second()
    {
        return second;
    }

    public override int GetHashCode()
    {
        int secondHash = second.GetHashCode();
        // Folds second's hash into 16 bits before mixing it with first's; e.g. a hash of
        // 0x00030005 contributes 3 ^ 5 = 6.
        return first.GetHashCode() ^ (secondHash >> 16) ^ (secondHash & 65535);
    }

    public override bool Equals(object obj)
    {
        // Null or non-IdPair arguments fail the type test and return false.
        if (obj is IdPair && first == ((IdPair)obj).first)
        {
            return second == ((IdPair)obj).second;
        }

        return false;
    }
}
