/*
 * Holds a typed list of picture shapes for a ShapeCollection owner: Add, Clear and RemoveAt
 * forward to the owner, while AddItem and RemoveItem change the inner list directly. The file-name
 * overloads open the file, pass the stream to the matching stream overload and then close it.
 */
using System.Collections;
using System.IO;

internal class PictureCollection : CollectionBase
{
	private const string FileNotFoundMessage = "The image file does not exist.";

	private ShapeCollection owner;

	internal PictureCollection(ShapeCollection owner)
	{
		this.owner = owner;
	}

	public int Add(int topRow, int leftColumn, int bottomRow, int rightColumn, Stream stream)
	{
		owner.AddPicture(topRow, leftColumn, bottomRow, rightColumn, stream);
		// The result is the position of the last list entry, which is the new picture's index only
		// if the owner's call appended it here.
		return Count - 1;
	}

	public int Add(int topRow, int leftColumn, int bottomRow, int rightColumn, string fileName)
	{
		if (!File.Exists(fileName))
		{
			// A missing file raises FileNotFound before any stream is opened.
			throw new RecordException(ErrorCode.FileNotFound, FileNotFoundMessage);
		}
		FileStream stream = File.OpenRead(fileName);
		Add(topRow, leftColumn, bottomRow, rightColumn, stream);
		stream.Close();
		return Count - 1;
	}

	public int Add(int topRow, int leftColumn, Stream stream)
	{
		// Passes 100 for both scale width and scale height.
		return Add(topRow, leftColumn, stream, 100, 100);
	}

	public int Add(int topRow, int leftColumn, string fileName)
	{
		if (!File.Exists(fileName))
		{
			throw new RecordException(ErrorCode.FileNotFound, FileNotFoundMessage);
		}
		FileStream stream = File.OpenRead(fileName);
		Add(topRow, leftColumn, stream);
		stream.Close();
		return Count - 1;
	}

	public int Add(int topRow, int leftColumn, Stream stream, int scaleWidth, int scaleHeight)
	{
		owner.AddPicture(topRow, leftColumn, stream, scaleWidth, scaleHeight);
		return Count - 1;
	}

	public int Add(int topRow, int leftColumn, string fileName, int scaleWidth, int scaleHeight)
	{
		if (!File.Exists(fileName))
		{
			throw new RecordException(ErrorCode.FileNotFound, FileNotFoundMessage);
		}
		FileStream stream = File.OpenRead(fileName);
		Add(topRow, leftColumn, stream, scaleWidth, scaleHeight);
		stream.Close();
		return Count - 1;
	}

	public PictureShape this[int index]
	{
		get
		{
			return (PictureShape)InnerList[index];
		}
	}

	public new void Clear()
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			// The post-decrement cancels the loop's increment, so i stays 0 and each pass takes
			// the first item; the loop ends only when the owner's removal has emptied the list.
			PictureShape picture = (PictureShape)InnerList[i--];
			owner.RemoveShape(picture);
		}
	}

	public new void RemoveAt(int index)
	{
		PictureShape picture = (PictureShape)InnerList[index];
		owner.RemoveShape(picture);
	}

	internal int AddItem(PictureShape picture)
	{
		InnerList.Add(picture);
		return Count - 1;
	}

	internal void RemoveItem(PictureShape picture)
	{
		InnerList.Remove(picture);
	}
}
