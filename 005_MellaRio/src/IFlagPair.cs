/// <summary>
/// Two independent read-write boolean flags named First and Second.
/// </summary>
internal interface IFlagPair
{
	bool First
	{
		get;
		set;
	}

	bool Second
	{
		get;
		set;
	}
}
