/*
 * Holds one font description (color, style flags, name, size and a value of type ate), either left
 * at defaults or copied once from a CellFormat9 when constructed. Source keeps the format the
 * values came from, and Enabled starts true.
 */
using System.Drawing;

internal class FontSettings
{
	private Color color;

	private bool isBold;

	private bool isItalic;

	private bool isStrikeout;

	private bool isUnderline;

	private bool isOutline;

	private string fontName;

	private double fontSize;

	private ate fontValue;

	internal CellFormat9 Source;

	internal bool Enabled = true;

	internal Color Color
	{
		get { return this.color; }
		set { this.color = value; }
	}

	internal bool IsBold
	{
		get { return this.isBold; }
		set { this.isBold = value; }
	}

	internal bool IsItalic
	{
		get { return this.isItalic; }
		set { this.isItalic = value; }
	}

	internal bool IsStrikeout
	{
		get { return this.isStrikeout; }
		set { this.isStrikeout = value; }
	}

	internal bool IsUnderline
	{
		get { return this.isUnderline; }
		set { this.isUnderline = value; }
	}

	internal bool IsOutline
	{
		get { return this.isOutline; }
		set { this.isOutline = value; }
	}

	internal string FontName
	{
		get { return this.fontName; }
		set { this.fontName = value; }
	}

	internal double FontSize
	{
		get { return this.fontSize; }
		set { this.fontSize = value; }
	}

	internal ate FontValue
	{
		get { return this.fontValue; }
		set { this.fontValue = value; }
	}

	internal FontSettings()
	{
	}

	/// <summary>
	/// A null format leaves every field at its default, so Enabled stays true and Source stays
	/// null. Otherwise each field is read from the format once, and later changes to the format are
	/// not seen here.
	/// </summary>
	internal FontSettings(CellFormat9 format)
	{
		if (format != null)
		{
			this.Source = format;
			this.Enabled = format.lhj.ᜁ();
			this.color = format.lid();
			this.isBold = format.ᜁ();
			this.isItalic = format.ᜈ();
			this.isStrikeout = format.ᜏ();
			this.isUnderline = format.ᜠ();
			this.isOutline = format.ᜄ();
			this.fontName = format.ᜃ();
			this.fontSize = format.lhz();
			this.fontValue = format.ᜋ();
		}
	}
}
