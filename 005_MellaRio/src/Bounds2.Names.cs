/// <summary>
/// A cell area's bounds under the names the reference shifters and sheet readers of this version use:
/// first row (adff), last row (adfg), first column (adfh), last column (adfi). They are the four fields
/// in the order the readers fill them from a BIFF range (first row, last row, first column, last column).
/// </summary>
partial struct Bounds2
{
	internal int adff
	{
		get { return Left; }
		set { Left = value; }
	}

	internal int adfg
	{
		get { return Top; }
		set { Top = value; }
	}

	internal int adfh
	{
		get { return Right; }
		set { Right = value; }
	}

	internal int adfi
	{
		get { return Bottom; }
		set { Bottom = value; }
	}
}
