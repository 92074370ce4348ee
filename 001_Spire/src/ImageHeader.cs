/// <summary>
/// Holds immutable image geometry and format flags: width, height, offsets, compression and
/// interlacing, all fixed at construction and exposed through read-only properties.
/// </summary>
internal class ImageHeader
{
	private readonly int offsetX;

	private readonly int offsetY;

	private readonly int width;

	private readonly int height;

	private readonly bool isCompressed;

	private readonly bool isInterlaced;

	/// <summary>
	/// Parameter order is width, height, offsetX, offsetY, unlike the field order, and swapped int
	/// arguments compile without error.
	/// </summary>
	internal ImageHeader(int width, int height, int offsetX, int offsetY, bool isCompressed, bool isInterlaced)
	{
		this.width = width;
		this.height = height;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.isCompressed = isCompressed;
		this.isInterlaced = isInterlaced;
	}

	public int Width
	{
		get { return width; }
	}

	public int Height
	{
		get { return height; }
	}

	public int OffsetX
	{
		get { return offsetX; }
	}

	public int OffsetY
	{
		get { return offsetY; }
	}

	public bool IsCompressed
	{
		get { return isCompressed; }
	}

	public bool IsInterlaced
	{
		get { return isInterlaced; }
	}
}
