/*
 * Models a table cell's text style as bold and italic tri-states, a color, extensions, and a font
 * given either as locale fonts or as a reference with its own color and index. The constructor
 * reads an XML element when one is given. Write emits a child element only when HasContent finds
 * something set, and writes the parts in the same order Read takes them.
 */
using Spire.License;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
internal class TableCellTextStyle
{
	/// <summary>
	/// Chooses whether Write emits Fonts or the FontRefColor and FontRefIndex pair; None emits
	/// neither.
	/// </summary>
	internal FontSourceKind FontSource;
	internal ColorFormat FontRefColor;
	internal FontCollectionIndex FontRefIndex;
	internal ColorFormat Color;
	private static readonly string[] FontElementNames;
	private static readonly EnumNameMap FontIndexNames;
	private static readonly EnumNameMap TriStateNames;
	internal TriState Bold = TriState.Null;
	internal TriState Italic = TriState.Null;
	internal LocaleFonts Fonts = new LocaleFonts();
	internal ExtensionList Extensions = new ExtensionList();
	internal TableCellTextStyle(IActiveSlide slide, XmlElementNode element)
	{
		FontRefColor = new ColorFormat(slide);
		Color = new ColorFormat(slide);
		if (element != null)
		{
			Read(element);
		}
	}
	internal void Read(XmlElementNode element)
	{
		int num = 15;
		string namespaceUri = TextLineFormatCollection.b("", num);
		// Without this child, Read returns early and every field keeps its current value.
		XmlElementNode styleElement = element.FindChild(TextLineFormatCollection.b("", num), namespaceUri);
		if (styleElement == null)
		{
			return;
		}
		// Only the first child whose name is in FontElementNames decides the font source; if its
		// name matches neither branch below, FontSource is left unchanged.
		XmlElementNode fontElement = styleElement.FindFirstChild(FontElementNames, namespaceUri);
		if (fontElement == null)
		{
			FontSource = FontSourceKind.None;
		}
		else if (fontElement.LocalName == TextLineFormatCollection.b("", num))
		{
			FontSource = FontSourceKind.Font;
			Fonts.Read(fontElement);
		}
		else if (fontElement.LocalName == TextLineFormatCollection.b("", num))
		{
			FontSource = FontSourceKind.FontRef;
			ReadFontRef(fontElement, FontRefColor, out FontRefIndex);
		}
		Color.ReadXml(styleElement, false);
		Extensions.Read(styleElement);
		// A missing attribute yields the default -1, cast straight to TriState.
		Bold = (TriState)styleElement.ReadEnum(TriStateNames, TextLineFormatCollection.b("", num), "", -1);
		Italic = (TriState)styleElement.ReadEnum(TriStateNames, TextLineFormatCollection.b("", num), "", -1);
	}
	internal void Write(XmlElementNode parent)
	{
		int num = 4;
		string namespaceUri = TextLineFormatCollection.b("", num);
		// Extensions are not checked by HasContent, so a style holding only extensions writes
		// nothing.
		if (!HasContent())
		{
			return;
		}
		XmlElementNode styleElement = parent.AppendElement(TextLineFormatCollection.b("", num), namespaceUri);
		// FontSourceKind.None matches no case, so no font element is written.
		switch (FontSource)
		{
		case FontSourceKind.Font:
			Fonts.Write(styleElement, TextLineFormatCollection.b("", num), namespaceUri);
			break;
		case FontSourceKind.FontRef:
			WriteFontRef(styleElement, TextLineFormatCollection.b("", num), namespaceUri, FontRefColor, FontRefIndex);
			break;
		}
		Color.WriteXml(styleElement, null, false);
		Extensions.Write(styleElement);
		styleElement.WriteEnum(TriStateNames, TextLineFormatCollection.b("", num), "", (int)Bold, -1);
		styleElement.WriteEnum(TriStateNames, TextLineFormatCollection.b("", num), "", (int)Italic, -1);
	}
	private void ReadFontRef(XmlElementNode element, ColorFormat color, out FontCollectionIndex index)
	{
		int num = 3;
		color.ReadXml(element, false);
		// The index defaults to 0 when absent and is narrowed through byte before the cast,
		// matching the byte step in WriteFontRef.
		index = (FontCollectionIndex)(byte)element.ReadEnum(FontIndexNames, TextLineFormatCollection.b("", num), "", 0);
	}
	private void WriteFontRef(XmlElementNode parent, string localName, string namespaceUri, ColorFormat color, FontCollectionIndex index)
	{
		int num = 12;
		XmlElementNode fontRefElement = parent.AppendElement(localName, namespaceUri);
		color.WriteXml(fontRefElement, null, false);
		fontRefElement.WriteEnum(FontIndexNames, TextLineFormatCollection.b("", num), "", (int)(byte)index);
	}

	/// <summary>
	/// Checks font source, color type, bold and italic in that order and returns true at the first
	/// one that is set.
	/// </summary>
	internal bool HasContent()
	{
		if (FontSource != FontSourceKind.None)
		{
			return true;
		}
		if (Color.ColorTypePptx != PptxColorType.None)
		{
			return true;
		}
		if (Bold != TriState.Null)
		{
			return true;
		}
		return Italic != TriState.Null;
	}
	static TableCellTextStyle()
	{
		int num = 10;
		FontElementNames = new string[2]
		{
			TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		string[] fontIndexValues = new string[3]
		{
			TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		FontIndexNames = new EnumNameMap(fontIndexValues);
		// The same -1 that Read and Write pass as the fallback for Bold and Italic.
		int defaultValue = -1;
		string[] triStateValues = new string[3]
		{
			TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num),
			TextLineFormatCollection.b("", num)
		};
		TriStateNames = new EnumNameMap(defaultValue, triStateValues);
	}
}
