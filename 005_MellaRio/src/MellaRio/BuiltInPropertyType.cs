/*
 * Document property identifiers fall into two contiguous ranges. Title through Security run from 2
 * to 19, and Category through Version run from 1000 to 1016.
 */
namespace MellaRio;

public enum BuiltInPropertyType
{
	Title = 2,
	Subject,
	Author,
	Keywords,
	Comments,
	Template,
	LastAuthor,
	RevisionNumber,
	EditTime,
	LastPrinted,
	CreationDate,
	LastSaveDate,
	PageCount,
	WordCount,
	CharCount,
	Thumbnail,
	ApplicationName,
	Security,
	Category = 1000,
	PresentationTarget,
	ByteCount,
	LineCount,
	ParagraphCount,
	SlideCount,
	NoteCount,
	HiddenCount,
	MultimediaClipCount,
	ScaleCrop,
	HeadingPair,
	DocParts,
	Manager,
	Company,
	LinksDirty,
	DocumentVersion,
	Version
}
