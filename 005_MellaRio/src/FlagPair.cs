/// <summary>
/// Holds two boolean flags that both start true, and CopyFrom copies both together from another
/// instance.
/// </summary>
internal class FlagPair
{

	public bool SecondFlag;

	public bool FirstFlag;

	internal FlagPair()
	{
		FirstFlag = true;
		SecondFlag = true;
	}

	internal void CopyFrom(FlagPair other)
	{
		FirstFlag = other.FirstFlag;
		SecondFlag = other.SecondFlag;
	}
}
