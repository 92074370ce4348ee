internal partial interface IAxisScale
{
	/// <summary>
	/// A read-write flag that selects a log scale for the axis.
	/// </summary>
	bool IsLogScale
	{
		get;
		set;
	}

	bool IsReversed
	{
		get;
		set;
	}

	double MaxValue
	{
		get;
		set;
	}

	double MinValue
	{
		get;
		set;
	}

}
