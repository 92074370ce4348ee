/*
 * Holds helpers for writing styles: turning a color into an RGB hex string and mapping picture or
 * diagram names to their namespace prefixes. Writing the content itself does nothing here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class StyleWriter2 : PartSerializerBase
{
	internal StyleWriter2(Document2 document) : base(document)
	{
	}

	protected override void WriteContent()
	{
	}

	/// <summary>
	/// An empty color gives an empty string. Otherwise the result is RRGGBB in uppercase with alpha
	/// left out: R=255, G=128, B=0 gives "FF8000".
	/// </summary>
	private string ToHexColor(Color color)
	{
		if (color.IsEmpty)
		{
			return string.Empty;
		}
		byte component = color.R;
		string red = component.ToString("X2");
		component = color.G;
		string green = component.ToString("X2");
		component = color.B;
		return red + green + component.ToString("X2");
	}

	/// <summary>
	/// Names ending in "picture" or "diagram" map to the "pic" or "dgm" entry, and the dictionary
	/// throws KeyNotFoundException if that entry is missing. Any other name is returned unchanged.
	/// </summary>
	private string ResolveKey(string name, Dictionary<string, string> prefixes)
	{
		if (string.IsNullOrEmpty(name))
		{
			return string.Empty;
		}
		if (name.EndsWith("picture"))
		{
			return prefixes["pic"];
		}
		if (name.EndsWith("diagram"))
		{
			return prefixes["dgm"];
		}
		return name;
	}

	public Document2 Document()
	{
		return this.OwnerDocument();
	}
}
