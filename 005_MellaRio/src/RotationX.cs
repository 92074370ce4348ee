using System.Xml;

/// <summary>
///  Contain the class for X rotation.
/// 
/// </summary>
class RotationX : ChartElement
{
	/// <summary>
	/// Stored as a byte, unlike RotationY; a negative or over-255 value makes byte.Parse throw.
	/// </summary>
	internal byte? Value;


	internal RotationX()
	{
	}

	internal override byte[] Serialize()
	{
		this.vmethod_29(ElementIds.byte_608, Value);
		return class61_0.method_92();
	}
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		string value;
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			value = xmlAttribute.Value;
			if (xmlAttribute.LocalName == "val" && !string.IsNullOrEmpty(value))
			{
				method_6(true);
				// Parsing failures are not caught, so a bad value stops the whole load.
				Value = new byte?(byte.Parse(value));
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		this.vmethod_23("val", Value.HasValue ? new int?((int)Value.GetValueOrDefault()) : ((int?)null));
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
