/*
 * Six small serializers, each mapping one value or a pair of child parts to a named child of an
 * ElementNode. Each Read method reassigns its argument to the result of dcg with the class's
 * static element name and the node's namespace, then reads from that child. Each Write method does
 * the same through dch and then writes the field. Fields keep their starting values until a Read
 * runs, so a newly built object writes 100 for Percentage, true for Flag, 0 for Offset and null
 * for Text.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class PercentageSerializer
{
	/// <summary>
	/// Starts at 100, the same number ReadPercentage passes as its trailing argument.
	/// </summary>
	internal int Percentage = 100;
	internal static string PercentageName = TextLineFormatCollection.b(string.Empty, 6);

	internal void ReadPercentage(ElementNode element)
	{
		element = element.dcg(PercentageName, element.NamespaceURI);
		Percentage = element.dcg(TextLineFormatCollection.b(string.Empty, 12), string.Empty, 100);
	}

	internal void WritePercentage(ElementNode element)
	{
		element = element.dch(PercentageName, element.NamespaceURI);
		element.dch(TextLineFormatCollection.b(string.Empty, 7), string.Empty, Percentage);
	}
}

internal class ErrorBarSerializer
{
	internal ErrorValueType ErrorValue;
	internal static string ErrorBarName = TextLineFormatCollection.b(string.Empty, 4);
	/// <summary>
	/// ErrorValue crosses this list as a plain int. The read result is cast to ErrorValueType, and
	/// the write passes (int)ErrorValue, so the enum's numbers and this list's order are used
	/// together.
	/// </summary>
	internal static readonly NamedIndexList ErrorValueNames = new NamedIndexList(new string[]
	{
		TextLineFormatCollection.b(string.Empty, 4),
		TextLineFormatCollection.b(string.Empty, 4),
		TextLineFormatCollection.b(string.Empty, 4),
		TextLineFormatCollection.b(string.Empty, 4),
		TextLineFormatCollection.b(string.Empty, 4)
	});

	internal void ReadErrorBar(ElementNode element)
	{
		element = element.dcg(ErrorBarName, element.NamespaceURI);
		// The int from dcg, with 1 as its trailing argument, is cast straight to ErrorValueType
		// with no range check, so an out-of-range number becomes an unnamed enum value.
		ErrorValue = (ErrorValueType)element.dcg(ErrorValueNames, TextLineFormatCollection.b(string.Empty, 8), string.Empty, 1);
	}

	internal void WriteErrorBar(ElementNode element)
	{
		element = element.dch(ErrorBarName, element.NamespaceURI);
		element.dch(ErrorValueNames, TextLineFormatCollection.b(string.Empty, 13), string.Empty, (int)ErrorValue);
	}
}

internal class TextAttributeSerializer
{
	internal string Text;
	internal static string TextAttributeName = TextLineFormatCollection.b(string.Empty, 13);

	internal void ReadTextAttribute(ElementNode element)
	{
		element = element.dcg(TextAttributeName, element.NamespaceURI);
		Text = element.GetAttribute(TextLineFormatCollection.b(string.Empty, 10), string.Empty);
	}

	internal void WriteTextAttribute(ElementNode element)
	{
		element = element.dch(TextAttributeName, element.NamespaceURI);
		element.dch(TextLineFormatCollection.b(string.Empty, 2), string.Empty, Text);
	}
}

internal class OffsetSerializer2
{
	/// <summary>
	/// Stays 0 until ReadOffset runs.
	/// </summary>
	internal int Offset;
	internal static string OffsetName = TextLineFormatCollection.b(string.Empty, 3);

	internal void ReadOffset(ElementNode element)
	{
		element = element.dcg(OffsetName, element.NamespaceURI);
		Offset = element.dcg(TextLineFormatCollection.b(string.Empty, 10), string.Empty, 0);
	}

	internal void WriteOffset(ElementNode element)
	{
		element = element.dch(OffsetName, element.NamespaceURI);
		element.dch(TextLineFormatCollection.b(string.Empty, 0), string.Empty, Offset);
	}
}

internal class PictureSerializer
{
	internal IndexElement Priority;
	internal ColorModeSettings ColorMode;
	internal static string PictureName = TextLineFormatCollection.b(string.Empty, 4);

	internal void ReadPicture(ElementNode element)
	{
		element = element.dcg(PictureName, element.NamespaceURI);
		// Priority is created only when dcg gives a non-null result for
		// IndexElement.PriorityElementName; otherwise it stays null and WritePicture skips it.
		if (element.dcg(IndexElement.PriorityElementName, element.NamespaceURI) != null)
		{
			Priority = new IndexElement();
			Priority.ReadPriority(element);
		}
		// ColorMode is the node returned by dcg, appended whole later by WritePicture.
		ColorMode = (ColorModeSettings)element.dcg(TextLineFormatCollection.b(string.Empty, 10), element.NamespaceURI);
	}

	internal void WritePicture(ElementNode element)
	{
		element = element.dch(PictureName, element.NamespaceURI);
		if (Priority != null)
		{
			Priority.WritePriority(element);
		}
		if (ColorMode != null)
		{
			element.AppendChild(ColorMode);
		}
	}
}

internal partial class FlagSerializer3
{
	/// <summary>
	/// Starts true, matching the trailing true in ReadFlag.
	/// </summary>
	internal bool Flag = true;
	internal static string FlagName = TextLineFormatCollection.b(string.Empty, 9);

	internal void ReadFlag(ElementNode element)
	{
		element = element.dcg(FlagName, element.NamespaceURI);
		Flag = element.dcg(TextLineFormatCollection.b(string.Empty, 4), string.Empty, true);
	}

	internal void WriteFlag(ElementNode element)
	{
		element = element.dch(FlagName, element.NamespaceURI);
		// Besides Flag, this dch call receives a trailing true, the same value Flag starts with.
		element.dch(TextLineFormatCollection.b(string.Empty, 16), string.Empty, Flag, true);
	}
}
