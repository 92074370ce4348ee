/// <summary>
/// A drawing size with optional width (Cx) and height (Cy).
/// </summary>
internal class CdrExtent : ChartElement
{
	internal double? Cx;

	internal double? Cy;

	internal CdrExtent()
	{
		string_1 = "cdr";
		string_0 = "ext";
	}

	internal CdrExtent(string name)
		: base(name)
	{
		// Every constructor then sets the prefix to "cdr" and the name to "ext", so those values
		// replace whatever the base constructor set.
		string_1 = "cdr";
		string_0 = "ext";
	}

	internal CdrExtent(string name, string prefix)
		: base(name, prefix)
	{
		string_1 = "cdr";
		string_0 = "ext";
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
	}

	internal override byte[] ToBinary()
	{
		// Both Cx and Cy must be set before anything is written; each value gets an index byte and
		// a 5 marker byte.
		if (Cx.HasValue && Cy.HasValue)
		{
			class61_0.WriteByte(0);
			class61_0.WriteByte(5);
			class61_0.WriteScaledDouble(Cx.Value);
			class61_0.WriteByte(1);
			class61_0.WriteByte(5);
			class61_0.WriteScaledDouble(Cy.Value);
			return class61_0.GetTrimmedBuffer();
		}
		return new byte[0];
	}

	internal override void ReadXml(System.Xml.XmlNode node)
	{
		base.ReadXml(node);
		foreach (System.Xml.XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.LocalName)
			{
			case "cx":
				Cx = double.Parse(childNode.InnerText);
				break;
			case "cy":
				Cy = double.Parse(childNode.InnerText);
				break;
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		// The element is always named cdr:ext, whatever elementName is passed in.
		stringBuilder_0.Append("<cdr:ext>");
		if (Cx.HasValue)
		{
			stringBuilder_0.Append("<cdr:cx>").Append(Cx.Value).Append("</cdr:cx>");
		}
		if (Cy.HasValue)
		{
			stringBuilder_0.Append("<cdr:cy>").Append(Cy.Value).Append("</cdr:cy>");
		}
		stringBuilder_0.Append("</cdr:ext>");
		return stringBuilder_0.ToString();
	}
}
