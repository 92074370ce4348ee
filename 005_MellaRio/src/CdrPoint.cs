/// <summary>
/// A chart drawing point whose X and Y are optional; only the values that are set are written to
/// XML.
/// </summary>
internal class CdrPoint : ChartElement
{
	internal double? X;

	internal double? Y;

	internal CdrPoint()
	{
	}

	internal CdrPoint(string name)
		: base(name)
	{
	}

	internal bool IsDirty { get; set; }

	internal override string ToXml(string elementName)
	{
		return BuildXml(elementName);
	}

	private string BuildXml(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName).Append(">");
		if (X.HasValue)
		{
			// Append(double) and double.Parse both use the current culture, so text written here
			// reads back the same way only under that same culture.
			stringBuilder_0.Append("<cdr:x>").Append(X.Value).Append("</cdr:x>");
		}
		if (Y.HasValue)
		{
			stringBuilder_0.Append("<cdr:y>").Append(Y.Value).Append("</cdr:y>");
		}
		stringBuilder_0.Append("</").Append(elementName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(System.Xml.XmlNode node)
	{
		base.ReadXml(node);
		foreach (System.Xml.XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.LocalName)
			{
			case "x":
				X = double.Parse(childNode.InnerText);
				break;
			case "y":
				Y = double.Parse(childNode.InnerText);
				break;
			}
		}
	}

	internal override byte[] ToBinary()
	{
		// The binary form is produced only when both coordinates are set; each value is preceded
		// by an index byte (0 or 1) and a 5 marker byte.
		if (X.HasValue && Y.HasValue)
		{
			class61_0.WriteByte(0);
			class61_0.WriteByte(5);
			class61_0.WriteScaledDouble(X.Value);
			class61_0.WriteByte(1);
			class61_0.WriteByte(5);
			class61_0.WriteScaledDouble(Y.Value);
			return class61_0.GetTrimmedBuffer();
		}
		return new byte[0];
	}

	internal override void ReadBinary(PacketBuffer buffer)
	{
	}
}
