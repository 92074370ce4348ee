/*
 * Holds a shape name and three integer scale factors, and writes them to a stream in a fixed
 * binary order.
 */
using System.IO;

internal class ShapeSerialData
{
	private string _name;
	private int _horizontalScale;
	private int _verticalScale;
	private int _depthScale;

	public string Name
	{
		get { return _name; }
		set { _name = value; }
	}

	public int HorizontalScale
	{
		get { return _horizontalScale; }
		set { _horizontalScale = value; }
	}

	public int VerticalScale
	{
		get { return _verticalScale; }
		set { _verticalScale = value; }
	}

	public int DepthScale
	{
		get { return _depthScale; }
		set { _depthScale = value; }
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ShapeSerialData"/> class.
	/// </summary>
	public ShapeSerialData()
	{
		// Every scale starts at 1 and the name starts empty, so Write always has a string to emit.
		this.Name = "";
		this.HorizontalScale = 1;
		this.VerticalScale = 1;
		this.DepthScale = 1;
	}

	/// <summary>
	/// Writes to.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public void Write(Stream stream)
	{
		// Field order matters: the name goes first and then the horizontal, vertical and depth
		// scales as Int32, so a reader must use the same sequence.
		BinaryIo.WriteString(stream, this.Name);
		BinaryIo.WriteInt32(stream, this.HorizontalScale);
		BinaryIo.WriteInt32(stream, this.VerticalScale);
		BinaryIo.WriteInt32(stream, this.DepthScale);
	}
}
