/*
 * Holds mutable settings: a reader, a capacity (default 2000), a culture and an enabled flag
 * (default true), with no setter validation.
 */
using System.Globalization;

internal class ServiceOptions
{
	private ICharReader owner;

	private int capacity = 2000;

	private CultureInfo culture;

	private bool enabled = true;

	public int Capacity
	{
		get
		{
			return capacity;
		}
		set
		{
			capacity = value;
		}
	}

	public ICharReader Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	public CultureInfo Culture
	{
		get
		{
			// The first read caches CurrentCulture, so later culture changes go unseen; assigning
			// null re-caches on the next read.
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			return culture;
		}
		set
		{
			culture = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}
}
