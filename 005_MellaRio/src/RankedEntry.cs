/*
 * Holds a named entry with a rank and a weight, ordered by rank with the highest first and matched
 * by name alone.
 */
using System;

internal class RankedEntry : IComparable
{
	private string name;

	private int rank;

	private int weight;

	internal RankedEntry(string name, int rank)
	{
		this.name = name;
		this.rank = rank;
	}

	internal string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	internal int Rank
	{
		get
		{
			return this.rank;
		}
		set
		{
			this.rank = value;
		}
	}

	internal int Weight
	{
		get
		{
			return this.weight;
		}
		set
		{
			this.weight = value;
		}
	}

	/// <summary>
	/// Sorts in descending order, so entries ranked 3 and 5 sort as 5 then 3, and equal ranks tie.
	/// </summary>
	int IComparable.CompareTo(object obj)
	{
		RankedEntry other = (RankedEntry)obj;
		if (other.Rank == this.Rank)
		{
			return 0;
		}
		if (other.Rank > this.Rank)
		{
			return 1;
		}
		return -1;
	}

	/// <summary>
	/// Compares on name only, ignoring rank and weight, which matches the name-only hash from
	/// GetHashCode2.
	/// </summary>
	public bool Equals2(object obj)
	{
		RankedEntry other = (RankedEntry)obj;
		return this.Name.Equals(other.Name);
	}

	public int GetHashCode2()
	{
		return this.name.GetHashCode();
	}
}
