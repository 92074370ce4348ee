/// <summary>
/// Pair of longs with no setters, compared by value so it can serve as a hash key.
/// </summary>
internal class LongPair
{
	private long first;

	private long second;

	public LongPair(long first, long second)
	{
		this.first = first;
		this.second = second;
	}

	public long GetFirst()
	{
		return this.first;
	}

	public long GetSecond()
	{
		return this.second;
	}

	public override int GetHashCode()
	{
		int hashCode = this.second.GetHashCode();
		// Folds the high and low halves of the second hash before mixing in the first; for
		// example, a second hash of 0x12345678 becomes 0x1234 ^ 0x5678 = 0x444C.
		return this.first.GetHashCode() ^ hashCode >> 16 ^ (hashCode & 65535);
	}

	public override bool Equals(object obj)
	{
		bool result;
		if (obj is LongPair)
		{
			LongPair other = (LongPair)obj;
			if (this.first == other.first)
			{
				result = (this.second == other.second);
			}
			else
			{
				result = false;
			}
		}
		else
		{
			result = false;
		}
		return result;
	}
}
