using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class PercentageSerializer
{
	internal int Percentage = 100;
	internal static string PercentageName = TextLineFormatCollection.b(string.Empty, 6);

	internal void ReadPercentage(ElementNode A_0)
	{
		A_0 = A_0.dcg(PercentageName, A_0.NamespaceURI);
		Percentage = A_0.dcg(TextLineFormatCollection.b(string.Empty, 12), string.Empty, 100);
	}

	internal void WritePercentage(ElementNode A_0)
	{
		A_0 = A_0.dch(PercentageName, A_0.NamespaceURI);
		A_0.dch(TextLineFormatCollection.b(string.Empty, 7), string.Empty, Percentage);
	}
}

internal class ErrorBarSerializer
{
	internal ErrorValueType ErrorValue;
	internal static string ErrorBarName = TextLineFormatCollection.b(string.Empty, 4);
	internal static readonly NamedIndexList ErrorValueNames = new NamedIndexList(new string[]
	{
		TextLineFormatCollection.b(string.Empty, 4),
		TextLineFormatCollection.b(string.Empty, 4),
		TextLineFormatCollection.b(string.Empty, 4),
		TextLineFormatCollection.b(string.Empty, 4),
		TextLineFormatCollection.b(string.Empty, 4)
	});

	internal void ReadErrorBar(ElementNode A_0)
	{
		A_0 = A_0.dcg(ErrorBarName, A_0.NamespaceURI);
		ErrorValue = (ErrorValueType)A_0.dcg(ErrorValueNames, TextLineFormatCollection.b(string.Empty, 8), string.Empty, 1);
	}

	internal void WriteErrorBar(ElementNode A_0)
	{
		A_0 = A_0.dch(ErrorBarName, A_0.NamespaceURI);
		A_0.dch(ErrorValueNames, TextLineFormatCollection.b(string.Empty, 13), string.Empty, (int)ErrorValue);
	}
}

internal class TextAttributeSerializer
{
	internal string Text;
	internal static string TextAttributeName = TextLineFormatCollection.b(string.Empty, 13);

	internal void ReadTextAttribute(ElementNode A_0)
	{
		A_0 = A_0.dcg(TextAttributeName, A_0.NamespaceURI);
		Text = A_0.GetAttribute(TextLineFormatCollection.b(string.Empty, 10), string.Empty);
	}

	internal void WriteTextAttribute(ElementNode A_0)
	{
		A_0 = A_0.dch(TextAttributeName, A_0.NamespaceURI);
		A_0.dch(TextLineFormatCollection.b(string.Empty, 2), string.Empty, Text);
	}
}

internal class OffsetSerializer2
{
	internal int Offset;
	internal static string OffsetName = TextLineFormatCollection.b(string.Empty, 3);

	internal void ReadOffset(ElementNode A_0)
	{
		A_0 = A_0.dcg(OffsetName, A_0.NamespaceURI);
		Offset = A_0.dcg(TextLineFormatCollection.b(string.Empty, 10), string.Empty, 0);
	}

	internal void WriteOffset(ElementNode A_0)
	{
		A_0 = A_0.dch(OffsetName, A_0.NamespaceURI);
		A_0.dch(TextLineFormatCollection.b(string.Empty, 0), string.Empty, Offset);
	}
}

internal class PictureSerializer
{
	internal IndexElement Priority;
	internal ColorModeSettings ColorMode;
	internal static string PictureName = TextLineFormatCollection.b(string.Empty, 4);

	internal void ReadPicture(ElementNode A_0)
	{
		A_0 = A_0.dcg(PictureName, A_0.NamespaceURI);
		if (A_0.dcg(IndexElement.PriorityElementName, A_0.NamespaceURI) != null)
		{
			Priority = new IndexElement();
			Priority.ReadPriority(A_0);
		}
		ColorMode = (ColorModeSettings)A_0.dcg(TextLineFormatCollection.b(string.Empty, 10), A_0.NamespaceURI);
	}

	internal void WritePicture(ElementNode A_0)
	{
		A_0 = A_0.dch(PictureName, A_0.NamespaceURI);
		if (Priority != null)
		{
			Priority.WritePriority(A_0);
		}
		if (ColorMode != null)
		{
			A_0.AppendChild(ColorMode);
		}
	}
}

internal partial class FlagSerializer3
{
	internal bool Flag = true;
	internal static string FlagName = TextLineFormatCollection.b(string.Empty, 9);

	internal void ReadFlag(ElementNode A_0)
	{
		A_0 = A_0.dcg(FlagName, A_0.NamespaceURI);
		Flag = A_0.dcg(TextLineFormatCollection.b(string.Empty, 4), string.Empty, true);
	}

	internal void WriteFlag(ElementNode A_0)
	{
		A_0 = A_0.dch(FlagName, A_0.NamespaceURI);
		A_0.dch(TextLineFormatCollection.b(string.Empty, 16), string.Empty, Flag, true);
	}
}
