/*
 * Wraps image data built from a metafile, a bitmap, a stream, a file path or another descriptor,
 * and works out where the image sits in the document's image table. That one-based position also
 * serves as its text form.
 */
using Spire.Presentation.Collections;

/// <summary>
/// Represents an image stored in a document.
/// </summary>
internal sealed partial class ImagePart : Descriptor
{
	#region Construct
	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	/// <param name="owner">The owner.</param>
	/// <param name="data">The image data.</param>
	internal ImagePart(CellLocator owner, ChunkData data) : base(owner, data)
	{
		
	}


	public ImagePart(CellLocator owner, System.Drawing.Imaging.Metafile value)
		: this(owner, new WmfPicture(value))
	{

	}

	public ImagePart(CellLocator owner, System.Drawing.Bitmap value)
		: this(owner, new BitmapData(value))
	{
	}

	public ImagePart(CellLocator owner, System.IO.Stream stream)
		: base(owner, stream)
	{

	}

	internal ImagePart(CellLocator owner, System.IO.Stream stream, bool leaveOpen)
		: base(owner, stream, leaveOpen)
	{
	}

	/// <summary>
	/// FileMode.Open makes this throw if the file does not exist; the stream is read-only.
	/// </summary>
	public ImagePart(CellLocator owner, string path)
		: this(owner, new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read), true)
	{

	}

	internal ImagePart(CellLocator owner, Descriptor other):base(owner, other)
	{

	}
	#endregion
			
	public int ItemIndex
	{
		get
		{
			GroupRecord group = Locator.Document.ImageGroup;
			ChunkTable table = group.Table;

			// The first record with a positive RefCount whose ImageId equals Data.Id wins. Skipped
			// records still count toward the position, so a match at index 2 returns 3. No match
			// returns 0.
			for (int index = 0; index < table.Data.Records.Items.Count; index++)
			{
				int imageId = ((ChunkRecord)table.Data.Records.Items[index]).Info.ImageId;
				int refCount = ((ChunkRecord)table.Data.Records.Items[index]).Info.RefCount;
				if (refCount > 0 && Data.Id == imageId)
				{
					return index + 1;
				}
			}

			return 0;
		}
	}

	internal override string StringText
	{
		get
		{
			// The result is just the decimal digits of ItemIndex, so an unmatched image gives "0".
			string numberText = ("").Insert(0, ItemIndex.ToString());
			return numberText;
		}
	}

	
}
