internal partial class Margins
{
	/// <summary>
	/// Each set_ method stores its value as given, so negative, zero or NaN margins pass through
	/// unchecked and come back unchanged from the matching get_.
	/// </summary>
	private double left;

	private double top;

	private double right;

	private double bottom;

	internal double get_Left()
	{
		return this.left;
	}

	internal void set_Left(double value)
	{
		this.left = value;
	}

	internal double get_Top()
	{
		return this.top;
	}

	internal void set_Top(double value)
	{
		this.top = value;
	}

	internal double get_Right()
	{
		return this.right;
	}

	internal void set_Right(double value)
	{
		this.right = value;
	}

	internal double get_Bottom()
	{
		return this.bottom;
	}

	internal void set_Bottom(double value)
	{
		this.bottom = value;
	}
}
