/*
 * Holds an image placed in a worksheet cell, with offsets, percent scales and its source stream,
 * and releases both the stream and the image on Dispose.
 */
using Spire.Spreadsheet.Forms;
using System;
using System.Drawing;
using System.IO;
internal class ImageCellObject : CellObjectBase, IDisposable
{
	private int offsetX;

	private int offsetY;

	private int scaleX;

	private int scaleY;

	internal bool keepAspect;

	internal Stream imageStream;

	internal int originalWidth;

	internal int originalHeight;

	public Image Picture;

	internal ImageCellObject(Worksheet2 worksheet, int row, int col)
		: base(worksheet, row, col)
	{
	}

	/// <summary>
	/// Scales start at 100. The stream stays open because GDI+ needs it for the life of an Image
	/// read from it.
	/// </summary>
	internal ImageCellObject(Worksheet2 worksheet, int row, int col, Stream stream)
		: base(worksheet, row, col)
	{
		offsetX = 0;
		offsetY = 0;
		scaleX = 100;
		scaleY = 100;
		keepAspect = false;
		imageStream = stream;
		Picture = Image.FromStream(stream, true, false);
	}

	public int GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(int value)
	{
		offsetX = value;
	}

	public int GetOffsetY()
	{
		return offsetY;
	}

	public void SetOffsetY(int value)
	{
		offsetY = value;
	}

	public int GetScaleX()
	{
		return scaleX;
	}

	public void SetScaleX(int value)
	{
		scaleX = value;
	}

	public int GetScaleY()
	{
		return scaleY;
	}

	public void SetScaleY(int value)
	{
		scaleY = value;
	}

	/// <summary>
	/// With a stream present, the original width comes back unscaled; otherwise it is scaled by
	/// percent with integer division, so 200 at 150 gives 300.
	/// </summary>
	internal int ScaledWidth()
	{
		if (imageStream != null)
		{
			return originalWidth;
		}
		return originalWidth * scaleX / 100;
	}

	internal int ScaledHeight()
	{
		if (imageStream != null)
		{
			return originalHeight;
		}
		return originalHeight * scaleY / 100;
	}

	/// <summary>
	/// Both fields are set to null after release, so a second call does nothing.
	/// </summary>
	public void Dispose()
	{
		if (imageStream != null)
		{
			imageStream.Dispose();
			imageStream = null;
		}
		if (Picture != null)
		{
			Picture.Dispose();
			Picture = null;
		}
	}
}
