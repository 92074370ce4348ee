/// <summary>
/// Plain holder of four integer margins (left, top, right, bottom), set through the constructor or
/// the properties; the parameterless constructor leaves all four at zero.
/// </summary>
internal class Margins
{
	private int left;

	private int top;

	private int right;

	private int bottom;
	
	public Margins()
	{
	}
	
	public Margins(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}
	
	public int Left
	{
		get { return left; }
		set { left = value; }
	}
	
	public int Top
	{
		get { return top; }
		set { top = value; }
	}
	
	public int Right
	{
		get { return right; }
		set { right = value; }
	}
	
	public int Bottom
	{
		get { return bottom; }
		set { bottom = value; }
	}
}
