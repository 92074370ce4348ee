/// <summary>
/// Reads text style settings from an element's child nodes, starting from fixed defaults for fill,
/// anchor and both alignments. Nodes are taken in order, so a later TextAnchor, Fill or
/// TextAlignment node overrides an earlier one, and other tags are ignored. ApplyAlignment skips
/// values shorter than two characters. Otherwise a first character of 't', 'l', 'b' or 'r' sets
/// horizontalAlignment, and the rest, matched exactly against strings such as "ctr", "t" and "b",
/// sets verticalAlignment. For "lb" both fields change; an unmatched part leaves its field
/// unchanged.
/// </summary>
internal class TextStyleReader : ShapeStyleBase
{
	private HorizontalAlign horizontalAlignment;

	private VerticalAlign verticalAlignment;

	public HorizontalAlign HorizontalAlignment
	{
		get
		{
			return horizontalAlignment;
		}
	}

	public VerticalAlign VerticalAlignment
	{
		get
		{
			return verticalAlignment;
		}
	}

	public TextStyleReader(sprₐ element)
	{
		Fill(FillStyle2.ᜂ);
		Anchor(VerticalAnchor.ᜂ);
		horizontalAlignment = HorizontalAlign.ᜁ;
		verticalAlignment = VerticalAlign.ᜄ;
		foreach (ElementNode2 current in element.ᜀ())
		{
			if (current.ᜀ() == ElementTag.TextAnchor)
			{
				Anchor(ParseAnchor(current.ᜁ()));
			}
			else if (current.ᜀ() == ElementTag.Fill)
			{
				Fill(ParseFill(current.ᜁ()));
			}
			else if (current.ᜀ() == ElementTag.TextAlignment)
			{
				ApplyAlignment(current.ᜁ());
			}
		}
	}

	private void ApplyAlignment(string value)
	{
		if (value.Length <= 1)
		{
			return;
		}
		char c = value[0];
		if (c == 't')
		{
			horizontalAlignment = HorizontalAlign.ᜁ;
		}
		else if (c == 'l')
		{
			horizontalAlignment = HorizontalAlign.ᜃ;
		}
		else if (c == 'b')
		{
			horizontalAlignment = HorizontalAlign.ᜂ;
		}
		else if (c == 'r')
		{
			horizontalAlignment = HorizontalAlign.ᜄ;
		}
		string text = value.Substring(1);
		if (text == "ctr")
		{
			verticalAlignment = VerticalAlign.ᜂ;
		}
		else if (text == "<unreadable-1>")
		{
			verticalAlignment = VerticalAlign.ᜃ;
		}
		else if (text == "")
		{
			verticalAlignment = VerticalAlign.ᜀ;
		}
		else if (text == "<unreadable-2>")
		{
			verticalAlignment = VerticalAlign.ᜁ;
		}
		else if (text == "t")
		{
			verticalAlignment = VerticalAlign.ᜄ;
		}
		else if (text == "b")
		{
			verticalAlignment = VerticalAlign.ᜅ;
		}
	}
}
