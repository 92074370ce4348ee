using System.Drawing;

/// <summary>
/// Holds the top-left and bottom-right points of a text area.
/// </summary>
internal partial struct TextRect
{
	public Point Start;

	public Point End;

	/// <summary>
	/// This constructor takes a width and a height, while the other two take the end point
	/// directly.
	/// </summary>
	public TextRect(Point A_0, int A_1, int A_2)
	{
		Start = A_0;
		End = new Point(A_0.X + A_1, A_0.Y + A_2);
	}

	public TextRect(Point A_0, Point A_1)
	{
		Start = A_0;
		End = A_1;
	}

	public TextRect(int A_0, int A_1, int A_2, int A_3)
	{
		Start = new Point(A_0, A_1);
		End = new Point(A_2, A_3);
	}
}
