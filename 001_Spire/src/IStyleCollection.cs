/*
 * Declares an indexed, counted list of Style2, where Add builds each one from a name, font, colour
 * and border.
 */
using System.Web;
using System.Xml.Serialization;
using System.Drawing;

internal interface IStyleCollection
{
	Style2 this[int index]
	{
		get;
	}
	Style2 Add(string name, Font f, Color textColour, Border dateFormat);

	int Count
	{
		get;
	}
}
