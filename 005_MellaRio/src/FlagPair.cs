internal class FlagPair
{

	public bool SecondFlag;

	public bool FirstFlag;

	/// <summary>
	/// Both flags start set.
	/// </summary>
	internal FlagPair()
	{
		FirstFlag = true;
		SecondFlag = true;
	}

	internal void CopyFrom(FlagPair A_0)
	{
		FirstFlag = A_0.FirstFlag;
		SecondFlag = A_0.SecondFlag;
	}
}
