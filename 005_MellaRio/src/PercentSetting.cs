/// <summary>
/// Holds an integer threshold, 25 by default; setting it calls the owner's SetChanged(false), while
/// CopyFrom copies the value without that call.
/// </summary>
internal class PercentSetting
{
	private ItemWrapper owner;

	private int threshold = 25;

	internal PercentSetting(ItemWrapper owner)
	{
		this.owner = owner;
	}

	internal void CopyFrom(PercentSetting source)
	{
		threshold = source.threshold;
	}

	internal int Threshold
	{
		get
		{
			return threshold;
		}
		set
		{
			threshold = value;
			owner.SetChanged(false);
		}
	}
}
