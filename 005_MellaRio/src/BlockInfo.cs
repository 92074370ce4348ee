internal class BlockInfo
{
	internal BlockInfo()
	{
	}

	internal long Offset { get; set; }

	internal long Length { get; set; }

	/// <summary>
	/// Kind starts as ColorIndex.Option0 unless it is set.
	/// </summary>
	internal ColorIndex Kind { get; set; } = ColorIndex.Option0;
}
