/*
 * A picture part that can be built from a metafile, bitmap, stream, file path or existing picture,
 * and every path ends in a PictureBase constructor. Its label joins a text prefix with the result
 * of CountEntries, which is the 1-based position of the matching resource item or 0 when none
 * matches.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal sealed class ImagePart2 : PictureBase {
	[System.Runtime.CompilerServices.SpecialName]
	public int CountEntries() {
		ContainerNode2 container = Slide().Presentation().nby();
		ResourceRecord record = container.hzv();
		// Walks the presentation's resource items in order and stops at the first one whose zzk is
		// positive and whose zzm equals this image's SlotIndex; a match at num = 2 returns 3.
		for (int num = 0; num < record.Resource().ghx().GetItems().Count; num++)
		{
			int i = ((AnimatedPart)record.Resource().ghx().GetItems()[num]).__n5feceb66ffc86f38d952786c().zzm;
			int x = ((AnimatedPart)record.Resource().ghx().GetItems()[num]).__n5feceb66ffc86f38d952786c().zzk;
			if (x > 0 && imageData.SlotIndex == i)
			{
				return num + 1;
			}
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string __n5feceb66ffc86f38d952786c()
	{
		string a = Spire.Presentation.Collections.AnimationEffectCollection.b("", 18);
		int num = CountEntries();
		return a + num.ToString();
	}

	internal ImagePart2(PresentationDocument document, ImageRecord2 record)
		: base(document, record)
	{
	}

	public ImagePart2(PresentationDocument document, Metafile metafile)
		: this(document, (ImageRecord2)new MetafileObject(metafile))
	{
	}

	public ImagePart2(PresentationDocument document, Bitmap bitmap)
		: this(document, (ImageRecord2)new ImageRecord(bitmap))
	{
	}

	public ImagePart2(PresentationDocument document, Stream stream)
		: base(document, stream)
	{
	}

	internal ImagePart2(PresentationDocument document, Stream stream, bool ownsStream)
		: base(document, stream, ownsStream)
	{
	}

	/// <summary>
	/// Opens the file read-only and passes true as ownsStream for the stream created here.
	/// </summary>
	public ImagePart2(PresentationDocument document, string path)
		: this(document, (Stream)new FileStream(path, FileMode.Open, FileAccess.Read), true)
	{
	}

	internal ImagePart2(PresentationDocument document, PictureBase source)
		: base(document, source)
	{
	}
}
