/// <summary>
/// Stores an integer rectangle (left, top, width, height) with separate horizontal and vertical
/// scale factors, each exposed as an overloaded getter and setter pair that checks nothing.
/// CreateDefault gives a zero-size rectangle at the origin with both scales 96.0, and Create places
/// a given size at (0, 0). CreateFromCorners derives the size from corner differences: left 10 and
/// right 50 give width 40, and reversed corners give a negative size. CreateFromCornersScaled also
/// sets each scale to the size divided by MathHelper.ozk of the given unit count. Right and Bottom
/// add the size to the origin. The scaled, pixel and ceil sizes pass a dimension and its scale
/// through MathHelper.ozb or ozc, and the pixel sizes then apply the one-argument ozb to that
/// result.
/// </summary>
internal class ScaledRect
{
	private int _left;

	private int _top;

	private int _width;

	private int _height;

	private double _scaleX;

	private double _scaleY;

	public static ScaledRect CreateDefault()
	{
		return Create(0, 0, 96.0, 96.0);
	}

	public static ScaledRect Create(int width, int height, double scaleX, double scaleY)
	{
		return new ScaledRect(0, 0, width, height, scaleX, scaleY);
	}

	public static ScaledRect CreateFromCorners(int left, int top, int right, int bottom, double scaleX, double scaleY)
	{
		int width = right - left;
		int height = bottom - top;
		return new ScaledRect(left, top, width, height, scaleX, scaleY);
	}

	public static ScaledRect CreateFromCornersScaled(int left, int top, int right, int bottom, int unitsX, int unitsY)
	{
		int width = right - left;
		int height = bottom - top;
		double scaleX = width / MathHelper.ozk(unitsX);
		double scaleY = height / MathHelper.ozk(unitsY);
		return new ScaledRect(left, top, width, height, scaleX, scaleY);
	}

	private ScaledRect()
	{
	}

	private ScaledRect(int left, int top, int width, int height, double scaleX, double scaleY)
	{
		_left = left;
		_top = top;
		_width = width;
		_height = height;
		_scaleX = scaleX;
		_scaleY = scaleY;
	}

	public int Left()
	{
		return _left;
	}

	public void Left(int value)
	{
		_left = value;
	}

	public int Top()
	{
		return _top;
	}

	public void Top(int value)
	{
		_top = value;
	}

	public int Right()
	{
		return Left() + Width();
	}

	public int Bottom()
	{
		return Top() + Height();
	}

	public int Width()
	{
		return _width;
	}

	public void Width(int value)
	{
		_width = value;
	}

	public int Height()
	{
		return _height;
	}

	public void Height(int value)
	{
		_height = value;
	}

	public double ScaleX()
	{
		return _scaleX;
	}

	public void ScaleX(double value)
	{
		_scaleX = value;
	}

	public double ScaleY()
	{
		return _scaleY;
	}

	public void ScaleY(double value)
	{
		_scaleY = value;
	}

	public double ScaledWidth()
	{
		return MathHelper.ozb((double)_width, _scaleX);
	}

	public double ScaledHeight()
	{
		return MathHelper.ozb((double)_height, _scaleY);
	}

	public int PixelWidth()
	{
		double size = MathHelper.ozb((double)Width(), ScaleX());
		return MathHelper.ozb(size);
	}

	public int PixelHeight()
	{
		double size = MathHelper.ozb((double)Height(), ScaleY());
		return MathHelper.ozb(size);
	}

	public int CeilWidth()
	{
		return MathHelper.ozc((double)Width(), ScaleX());
	}

	public int CeilHeight()
	{
		return MathHelper.ozc((double)Height(), ScaleY());
	}
}
