using System.Xml;

/// <summary>
///  Contain the class for X rotation.
/// 
/// </summary>
class RotationX : ChartElement
{
	/// <summary>
	/// Stored as a byte, unlike RotationY; a negative value is kept as its two's-complement byte.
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
				Value = new byte?(unchecked((byte)int.Parse(value)));
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		this.vmethod_23("val", Value.HasValue ? new int?((int)unchecked((sbyte)Value.GetValueOrDefault())) : ((int?)null));
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
