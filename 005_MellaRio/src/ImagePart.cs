/// <summary>
/// Plain holder for one image's bytes, file name, relationship id and an extra tag.
/// </summary>
internal class ImagePart
{
	internal byte[] Data;

	internal string FileName;

	internal string RelationshipId;

	internal object Tag;
}
