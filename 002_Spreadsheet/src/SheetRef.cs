using System;

internal class SheetRef
{
	public int Index = 1;
	public string Name = string.Empty;

	/// <summary>
	/// Without an explicit index, Index defaults to 1.
	/// </summary>
	public SheetRef(string A_0)
	{
		this.Name = A_0;
		this.Index = 1;
	}

	public SheetRef(string A_0, int A_1)
	{
		this.Name = A_0;
		this.Index = A_1;
	}
}
