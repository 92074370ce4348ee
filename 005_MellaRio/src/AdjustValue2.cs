/// <summary>
/// Holds two integers, each read and written only through its own accessor pair; both start at
/// zero.
/// </summary>
internal class AdjustValue2
{
	private int first;

	private int second;

	internal int ReadFirst()
	{
		return first;
	}

	internal void WriteFirst(int A_0)
	{
		first = A_0;
	}

	internal int ReadSecond()
	{
		return second;
	}

	internal void WriteSecond(int A_0)
	{
		second = A_0;
	}
}
