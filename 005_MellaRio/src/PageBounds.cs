/*
 * Holds a rectangle in integer units plus horizontal and vertical resolutions, and derives
 * physical sizes from them through MathHelper3. Factory methods take either a width and height or
 * edge coordinates, and edges are turned into width and height. Right and Bottom are recomputed as
 * left plus width and top plus height, so setting Width moves the right edge.
 */
using System.Runtime.CompilerServices;

internal class PageBounds
{
	private int left;

	private int top;

	private int width;

	private int height;

	private double resolutionX;

	private double resolutionY;

	public static PageBounds Create()
	{
		// The default is an empty size at 96 in both directions.
		return PageBounds.Create(0, 0, 96.0, 96.0);
	}

	public static PageBounds Create(int width, int height, double resolutionX, double resolutionY)
	{
		return new PageBounds(0, 0, width, height, resolutionX, resolutionY);
	}

	public static PageBounds Create(int left, int top, int right, int bottom, double resolutionX, double resolutionY)
	{
		// Edges become sizes: left 10 and right 110 give width 100. A right edge below the left
		// gives a negative width, which is kept as is.
		int width = right - left;
		int height = bottom - top;
		return new PageBounds(left, top, width, height, resolutionX, resolutionY);
	}

	public static PageBounds Create(int left, int top, int right, int bottom, int physicalWidth, int physicalHeight)
	{
		int width = right - left;
		int height = bottom - top;
		// Here the resolution is derived as the size divided by a value that MathHelper3.axrq
		// computes from the physical extent, instead of being passed in.
		double hRes = width / MathHelper3.axrq(physicalWidth);
		double vRes = height / MathHelper3.axrq(physicalHeight);
		return new PageBounds(left, top, width, height, hRes, vRes);
	}

	private PageBounds()
	{
	}

	private PageBounds(int left, int top, int width, int height, double resolutionX, double resolutionY)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		this.resolutionX = resolutionX;
		this.resolutionY = resolutionY;
	}

	[SpecialName]
	public int Left()
	{
		return this.left;
	}

	[SpecialName]
	public void Left(int value)
	{
		this.left = value;
	}

	[SpecialName]
	public int Top()
	{
		return this.top;
	}

	[SpecialName]
	public void Top(int value)
	{
		this.top = value;
	}

	[SpecialName]
	public int Right()
	{
		return this.Left() + this.Width();
	}

	[SpecialName]
	public int Bottom()
	{
		return this.Top() + this.Height();
	}

	[SpecialName]
	public int Width()
	{
		return this.width;
	}

	[SpecialName]
	public void Width(int value)
	{
		this.width = value;
	}

	[SpecialName]
	public int Height()
	{
		return this.height;
	}

	[SpecialName]
	public void Height(int value)
	{
		this.height = value;
	}

	[SpecialName]
	public double ResolutionX()
	{
		return this.resolutionX;
	}

	[SpecialName]
	public void ResolutionX(double value)
	{
		this.resolutionX = value;
	}

	[SpecialName]
	public double ResolutionY()
	{
		return this.resolutionY;
	}

	[SpecialName]
	public void ResolutionY(double value)
	{
		this.resolutionY = value;
	}

	[SpecialName]
	public double PhysicalWidth()
	{
		// Physical size combines the pixel size with the resolution through MathHelper3.axrh; the
		// Rounded variants pass that result through a second axrh overload that returns int.
		return MathHelper3.axrh((double)this.width, this.resolutionX);
	}

	[SpecialName]
	public double PhysicalHeight()
	{
		return MathHelper3.axrh((double)this.height, this.resolutionY);
	}

	[SpecialName]
	public int RoundedWidth()
	{
		return MathHelper3.axrh(MathHelper3.axrh((double)this.Width(), this.ResolutionX()));
	}

	[SpecialName]
	public int RoundedHeight()
	{
		return MathHelper3.axrh(MathHelper3.axrh((double)this.Height(), this.ResolutionY()));
	}

	[SpecialName]
	public int CeilingWidth()
	{
		// CeilingWidth passes the size and resolution to axri directly instead of going through
		// PhysicalWidth.
		return MathHelper3.axri((double)this.Width(), this.ResolutionX());
	}

	[SpecialName]
	public int CeilingHeight()
	{
		return MathHelper3.axri((double)this.Height(), this.ResolutionY());
	}
}
