/// <summary>
/// Keeps a current integer with a minimum, fixed at construction, and a ceiling starting at 255;
/// anything can read them, but only same-assembly code can change them.
/// </summary>
internal class BoundedValue
{
	private int minimum;

	private int current;

	private int ceiling = 255;

	internal BoundedValue(int minimumValue)
	{
		minimum = minimumValue;
	}

	public int Current
	{
		get
		{
			return current;
		}
		// Stores the value as given, without checking it against Minimum or Ceiling.
		internal set
		{
			current = value;
		}
	}

	public int Ceiling
	{
		get
		{
			return ceiling;
		}
		internal set
		{
			ceiling = value;
		}
	}

	public int Minimum
	{
		get
		{
			return minimum;
		}
		internal set
		{
			minimum = value;
		}
	}
}
