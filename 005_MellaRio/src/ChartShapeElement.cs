/*
 * Maps the strings pie and bar to two ChecksumMode values and back. A flag is set via method_6 and
 * read via method_7, and that flag decides whether ToXml writes the val attribute.
 */
using System.Xml;

class ChartShapeElement : ChartElement
{
	internal ChecksumMode Shape;

	internal ChartShapeElement()
	{
	}

	internal override byte[] ToBytes()
	{
		vmethod_29(ElementIds.byte_385, (byte)Shape);
		return class61_0.method_92();
	}

	/// <summary>
	/// The flag is set first and cleared only for unrecognized text, so any other string leaves
	/// Shape unchanged; the method returns what method_7 then reports. For example, "bar" sets
	/// Item1.
	/// </summary>
	internal bool TryParseShape(string text)
	{
		method_6(true);
		switch (text)
		{
		case "pie":
			Shape = ChecksumMode.Item0;
			break;
		case "bar":
			Shape = ChecksumMode.Item1;
			break;
		default:
			method_6(false);
			break;
		}
		return method_7();
	}

	internal string ShapeToString(ChecksumMode shape)
	{
		switch (shape)
		{
		case ChecksumMode.Item0:
			return "pie";
		case ChecksumMode.Item1:
			return "bar";
		default:
			return string.Empty;
		}
	}

	internal override void ReadXml(XmlNode node)
	{
		string innerText = null;
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			innerText = attribute.Value;
			if (attribute.LocalName == "val")
			{
				TryParseShape(innerText);
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		if (method_7())
		{
			stringBuilder_0.Append(" val=\"");
			stringBuilder_0.Append(ShapeToString(Shape));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}

	/// <summary>
	/// Bytes other than those of Item0 and Item1 are ignored and leave both Shape and the flag as
	/// they were. The instance is returned either way.
	/// </summary>
	internal ChartShapeElement SetShape(byte value)
	{
		ChecksumMode shape = (ChecksumMode)value;
		if (shape == ChecksumMode.Item0 || shape == ChecksumMode.Item1)
		{
			Shape = shape;
			method_6(true);
		}
		return this;
	}
}
