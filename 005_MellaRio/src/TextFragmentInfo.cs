/*
 * Holds one placed piece of text: its bounds and clip bounds as floating-point rectangles, the
 * page and line it belongs to, its font name, its content, an order number and a tag. The class
 * only stores values; it does no layout or checking of its own. Callers set the fields one by one
 * through the accessors after construction.
 */
using System.Drawing;

internal class TextFragmentInfo
{
	private RectangleF bounds;

	private RectangleF clipBounds;

	private int pageIndex;

	private int lineIndex;

	private string fontName;

	private string content;

	private int order;

	private string tag;

	[System.Runtime.CompilerServices.SpecialName]
	public RectangleF GetBounds()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBounds(RectangleF value)
	{
		bounds = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public RectangleF GetClipBounds()
	{
		return clipBounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetClipBounds(RectangleF value)
	{
		clipBounds = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetPageIndex()
	{
		return pageIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPageIndex(int value)
	{
		pageIndex = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetLineIndex()
	{
		return lineIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLineIndex(int value)
	{
		lineIndex = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetFontName()
	{
		return fontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFontName(string value)
	{
		fontName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetContent()
	{
		return content;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetContent(string value)
	{
		content = value;
	}

	/// <summary>
	/// Font name and content start as empty strings rather than null, so callers can read them
	/// without a null check. The order stays 0 and the tag stays null, because this constructor
	/// does not set them.
	/// </summary>
	public TextFragmentInfo()
	{
		SetBounds(default(RectangleF));
		SetClipBounds(default(RectangleF));
		SetPageIndex(0);
		SetLineIndex(0);
		SetFontName(string.Empty);
		SetContent(string.Empty);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetOrder()
	{
		return order;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOrder(int value)
	{
		order = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetTag()
	{
		return tag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTag(string value)
	{
		tag = value;
	}
}
