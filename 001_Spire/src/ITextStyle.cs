/*
 * Declares a partial interface of read-write text formatting: font, colour, label, integer width
 * and height, and bold, italic and underline flags.
 */
using System.Web;
using System.Xml.Serialization;
using System.Drawing;

internal partial interface ITextStyle
{
	Font Font
	{
		get;
		set;
	}

	Color Color
	{
		get;
		set;
	}
	string Label
	{
		get;
		set;
	}
	bool Bold
	{
		get;
		set;
	}
	int Width
	{
		get;
		set;
	}
	int Height
	{
		get;
		set;
	}
	bool Italic
	{
		get;
		set;
	}
	bool Underline
	{
		get;
		set;
	}
}
