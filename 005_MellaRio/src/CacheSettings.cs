/// <summary>
/// Holds three cache options, with capacity defaulting to 10. The Capacity setter silently ignores
/// values outside a range picked by the current IsActive flag.
/// </summary>
internal class CacheSettings
{
	private bool isActive;

	private bool isPinned;

	private int capacity = 10;

	public CacheSettings()
	{
	}

	/// <summary>
	/// Copies the fields directly, so the capacity range check is skipped.
	/// </summary>
	internal void CopyFrom(CacheSettings other)
	{
		isActive = other.isActive;
		isPinned = other.isPinned;
		capacity = other.capacity;
	}

	public bool IsActive
	{
		get
		{
			return isActive;
		}
		set
		{
			isActive = value;
		}
	}

	public bool IsPinned
	{
		get
		{
			return isPinned;
		}
		set
		{
			isPinned = value;
		}
	}

	public int Capacity
	{
		get
		{
			return capacity;
		}
		set
		{
			// Active allows 0 to 100 and inactive allows 1 to 1000, so 500 is kept only while
			// inactive. Changing IsActive later does not re-check the stored capacity.
			if (isActive)
			{
				if (value < 0 || value > 100)
				{
					return;
				}
			}
			else if (value <= 0 || value > 1000)
			{
				return;
			}
			capacity = value;
		}
	}
}
