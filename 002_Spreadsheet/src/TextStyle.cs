/*
 * Wraps a Font and a Color for text formatting, with per-property setters that rebuild the font
 * and set one bit per property in a shared flag vector. The constructor leaves every flag clear,
 * so only later setter calls count as changes, and IsChanged reads those bits back. Equals and the
 * two hash methods judge a style by font name, size, the four style bits and color, not by Font
 * identity.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;

/// <summary>
/// Holds a font and a color and records which of their properties were changed.
/// </summary>
internal class TextStyle
{
	/// <summary>
	/// One bit per property, using the masks assigned in the static constructor; a new instance
	/// starts at zero.
	/// </summary>
	private BitVector32 changedFlags = new BitVector32(0);

	private Font font;
	private Color color;
	private static readonly int FontNameMask;
	private static readonly int SizeMask;
	private static readonly int BoldMask;
	private static readonly int ItalicMask;
	private static readonly int StrikeoutMask;
	private static readonly int UnderlineMask;
	private static readonly int ColorMask;

	/// <summary>
	/// Tests bit 1 &lt;&lt; property, so an enum value of n reads mask 2^n; for example, a value of
	/// 2 reads mask 4, the Bold bit.
	/// </summary>
	public bool IsChanged(Spire.Spreadsheet.Forms.Utility.FontProperty property)
	{
		return changedFlags[1 << (int)property];
	}


	public Color GetColor()
	{
		return color;
	}

	public void SetColor(Color value)
	{
		changedFlags[ColorMask] = true;
		color = value;
	}


	public Font GetFont()
	{
		return font;
	}

	/// <summary>
	/// Replacing the whole font marks all six font bits but leaves the color bit untouched.
	/// </summary>
	public void SetFont(Font value)
	{
		changedFlags[FontNameMask] = true;
		changedFlags[SizeMask] = true;
		changedFlags[BoldMask] = true;
		changedFlags[ItalicMask] = true;
		changedFlags[StrikeoutMask] = true;
		changedFlags[UnderlineMask] = true;
		font = value;
	}

	public float GetSize()
	{
		return font.Size;
	}

	/// <summary>
	/// The size bit is set even when the value equals the current size and no new Font is built.
	/// </summary>
	public void SetSize(float value)
	{
		if (font.Size != value)
		{
			font = new Font(font.Name, value, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
		changedFlags[SizeMask] = true;
	}

	public bool GetBold()
	{
		return font.Bold;
	}

	/// <summary>
	/// XOR runs only after checking that Bold is on, so it acts as a removal; passing false to a
	/// font that is not bold keeps the font but still marks Bold as changed.
	/// </summary>
	public void SetBold(bool value)
	{
		if (value)
		{
			font = new Font(font, font.Style | FontStyle.Bold);
		}
		else if (font.Bold)
		{
			font = new Font(font, font.Style ^ FontStyle.Bold);
		}
		changedFlags[BoldMask] = true;
	}

	public string GetFontName()
	{
		return font.Name;
	}

	/// <summary>
	/// A null or empty name leaves the font unchanged, yet the name bit is still set.
	/// </summary>
	public void SetFontName(string value)
	{
		if (!string.IsNullOrEmpty(value) && font.Name != value)
		{
			font = new Font(value, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
		changedFlags[FontNameMask] = true;
	}

	public bool GetItalic()
	{
		return font.Italic;
	}

	public void SetItalic(bool value)
	{
		if (value)
		{
			font = new Font(font, font.Style | FontStyle.Italic);
		}
		else if (font.Italic)
		{
			font = new Font(font, font.Style ^ FontStyle.Italic);
		}
		changedFlags[ItalicMask] = true;
	}

	public bool GetStrikeout()
	{
		return font.Strikeout;
	}

	public void SetStrikeout(bool value)
	{
		if (value)
		{
			font = new Font(font, font.Style | FontStyle.Strikeout);
		}
		else if (font.Strikeout)
		{
			font = new Font(font, font.Style ^ FontStyle.Strikeout);
		}
		changedFlags[StrikeoutMask] = true;
	}

	public bool GetUnderline()
	{
		return font.Underline;
	}

	public void SetUnderline(bool value)
	{
		if (value)
		{
			font = new Font(font, font.Style | FontStyle.Underline);
		}
		else if (font.Underline)
		{
			font = new Font(font, font.Style ^ FontStyle.Underline);
		}
		changedFlags[UnderlineMask] = true;
	}

	public TextStyle(Font font, Color color)
	{
		this.font = font;
		this.color = color;
	}

	public int GetHashCode3()
	{
		return font.Name.GetHashCode() ^ font.Size.GetHashCode() ^ font.Bold.GetHashCode() ^ font.Italic.GetHashCode() ^ font.Strikeout.GetHashCode() ^ font.Underline.GetHashCode() ^ GetColor().GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if ((object)obj.GetType() != (object)GetType())
		{
			return false;
		}
		TextStyle other = (TextStyle)obj;
		if (!(font.Name == other.font.Name))
		{
			return false;
		}
		if (font.Size != other.font.Size)
		{
			return false;
		}
		if (font.Bold != other.font.Bold)
		{
			return false;
		}
		if (font.Italic != other.font.Italic)
		{
			return false;
		}
		if (font.Strikeout != other.font.Strikeout)
		{
			return false;
		}
		if (font.Underline != other.font.Underline)
		{
			return false;
		}
		return color.Equals(other.color);
	}

	/// <summary>
	/// The copy gets a cloned Font and the same color but starts with no changed bits.
	/// </summary>
	public object Clone2()
	{
		Font clonedFont = (Font)GetFont().Clone();
		return new TextStyle(clonedFont, GetColor());
	}

	/// <summary>
	/// Packs bold, italic, strikeout and underline into 8, 4, 2 and 1, so a bold underlined font
	/// gives 9 before it is combined with name, size and color.
	/// </summary>
	public static int ComputeStyleHash(TextStyle style)
	{
		Font font = style.GetFont();
		Color color = style.GetColor();
		byte styleBits = 0;
		if (font.Bold)
		{
			styleBits |= 8;
		}
		if (font.Italic)
		{
			styleBits |= 4;
		}
		if (font.Strikeout)
		{
			styleBits |= 2;
		}
		if (font.Underline)
		{
			styleBits |= 1;
		}
		int hashCode = font.Name.GetHashCode();
		float size = font.Size;
		return hashCode ^ size.GetHashCode() ^ styleBits.GetHashCode() ^ color.GetHashCode();
	}

	/// <summary>
	/// Each mask is a distinct single bit from 1 to 64, so the seven flags never overlap in
	/// changedFlags.
	/// </summary>
	static TextStyle()
	{
		FontNameMask = 1;
		SizeMask = 2;
		BoldMask = 4;
		ItalicMask = 8;
		StrikeoutMask = 16;
		UnderlineMask = 32;
		ColorMask = 64;
	}
}
