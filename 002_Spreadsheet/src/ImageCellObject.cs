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

	internal ImageCellObject(Worksheet2 A_0, int A_1, int A_2)
		: base(A_0, A_1, A_2)
	{
	}

	internal ImageCellObject(Worksheet2 A_0, int A_1, int A_2, Stream A_3)
		: base(A_0, A_1, A_2)
	{
		offsetX = 0;
		offsetY = 0;
		scaleX = 100;
		scaleY = 100;
		keepAspect = false;
		imageStream = A_3;
		Picture = Image.FromStream(A_3, true, false);
	}

	public int GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(int A_0)
	{
		offsetX = A_0;
	}

	public int GetOffsetY()
	{
		return offsetY;
	}

	public void SetOffsetY(int A_0)
	{
		offsetY = A_0;
	}

	public int GetScaleX()
	{
		return scaleX;
	}

	public void SetScaleX(int A_0)
	{
		scaleX = A_0;
	}

	public int GetScaleY()
	{
		return scaleY;
	}

	public void SetScaleY(int A_0)
	{
		scaleY = A_0;
	}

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
