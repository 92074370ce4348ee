/// <summary>
/// Holds an enabled flag, true by default, and an amount stored as an integer scaled by
/// AngleScale.Units; setting truncates toward zero.
/// </summary>
internal class ScaleSetting
{
	internal int scaledAmount;

	private bool isEnabled = true;

	internal bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	internal double Amount
	{
		get
		{
			return (double)scaledAmount / AngleScale.Units;
		}
		set
		{
			scaledAmount = (int)(value * AngleScale.Units);
		}
	}

	internal void CopyFrom(ScaleSetting other)
	{
		isEnabled = other.isEnabled;
		scaledAmount = other.scaledAmount;
	}
}
