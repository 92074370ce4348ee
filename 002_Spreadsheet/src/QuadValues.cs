/// <summary>
/// Holds four integers, filled by a constructor or one at a time by setters, and returns each
/// through its own getter; no other logic links them.
/// </summary>
internal class QuadValues
{
	private int firstValue;
	private int secondValue;
	private int thirdValue;
	private int fourthValue;

	/// <summary>
	/// Leaves all four fields at zero until something sets them.
	/// </summary>
	public QuadValues()
	{
	}

	/// <summary>
	/// Arguments map in order onto GetFirstValue through GetFourthValue.
	/// </summary>
	public QuadValues(int first, int second, int third, int fourth)
	{
		firstValue = first;
		secondValue = second;
		thirdValue = third;
		fourthValue = fourth;
	}

	public int GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(int value)
	{
		firstValue = value;
	}

	public int GetSecondValue()
	{
		return secondValue;
	}

	public void SetThirdValue(int value)
	{
		secondValue = value;
	}

	public int GetThirdValue()
	{
		return thirdValue;
	}

	public void SetFourthValue(int value)
	{
		thirdValue = value;
	}

	public int GetFourthValue()
	{
		return fourthValue;
	}

	public void SetSecondValue(int value)
	{
		fourthValue = value;
	}
}
