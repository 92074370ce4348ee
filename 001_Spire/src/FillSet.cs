/*
 * Holds a primary fill, an optional secondary fill and a list of fill property items. It stores
 * the result of calling ᜊ, ᜈ or ᜀ on each value, not the value passed in. Copy and Clone build a
 * new set through the private constructor, which sends the other set's values through the same
 * setters and per-item ᜀ() calls.
 */
using System;
using System.Collections.Generic;

internal sealed class FillSet : ICloneable
{
	private sprᴛ secondary;

	private sprⷄ primary;

	private readonly List<spr᠖> fillProperties = new List<spr᠖>();

	public sprⷄ Primary
	{
		get
		{
			return primary;
		}
		set
		{
			// Assigning the instance already held does nothing, and null is stored as null; the
			// default constructor's primary is only replaced by a different reference.
			if (!ReferenceEquals(value, primary))
			{
				primary = value?.ᜊ();
			}
		}
	}

	public spr᠖[] FillProperties
	{
		get
		{
			// Each call returns a new array, so changing it leaves the internal list as it was;
			// the items in it are the stored instances.
			return fillProperties.ToArray();
		}
	}

	public sprᴛ Secondary
	{
		get
		{
			return secondary;
		}
		set
		{
			if (!ReferenceEquals(value, secondary))
			{
				secondary = value?.ᜈ();
			}
		}
	}

	public FillSet()
	{
		primary = new sprⷄ();
	}

	/// <summary>
	/// This constructor does not run the public one, so primary starts as null before the setter
	/// runs and ends as null when the source's primary is null.
	/// </summary>
	private FillSet(FillSet other)
	{
		Primary = other.primary;
		Secondary = other.secondary;
		foreach (spr᠖ item in other.fillProperties)
		{
			fillProperties.Add(item.ᜀ());
		}
	}

	public object Clone()
	{
		return Copy();
	}

	public FillSet Copy()
	{
		return new FillSet(this);
	}

	public void AddFillProperties(spr᠖ fillProperties)
	{
		if (fillProperties == null)
		{
			throw new ArgumentNullException("fillProperties");
		}
		this.fillProperties.Add(fillProperties.ᜀ());
	}
}
