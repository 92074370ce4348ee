/*
 * Stores a tick mark style as a WriteMode and maps it to the val strings cross, in, none and out.
 * vmethod_8 writes a byte form, and SetTickMark takes a byte.
 */
using System.Xml;
internal class TickMarkSetting : ChartElement
{
	internal WriteMode tickMark;

	internal override byte[] vmethod_8()
	{
		vmethod_29(ElementIds.byte_137, (byte)tickMark);
		return class61_0.method_92();
	}

	internal TickMarkSetting()
	{
	}

	internal TickMarkSetting SetTickMark(byte value)
	{
		// Bytes that do not cast to one of the four listed members are ignored, and the method
		// still returns this for chaining.
		switch ((WriteMode)value)
		{
		case WriteMode.Item0:
			tickMark = WriteMode.Item0;
			method_6(bool_2: true);
			break;
		case WriteMode.Item1:
			tickMark = WriteMode.Item1;
			method_6(bool_2: true);
			break;
		case WriteMode.Item2:
			tickMark = WriteMode.Item2;
			method_6(bool_2: true);
			break;
		case WriteMode.Item3:
			tickMark = WriteMode.Item3;
			method_6(bool_2: true);
			break;
		}
		return this;
	}

	internal bool ParseTickMark(string text)
	{
		// The flag is raised before matching and cleared on no match. So after reading an unknown
		// val such as inside, vmethod_6 writes the element without a val attribute.
		method_6(bool_2: true);
		if ("cross" == text)
		{
			tickMark = WriteMode.Item0;
		}
		else if ("in" == text)
		{
			tickMark = WriteMode.Item1;
		}
		else if ("none" == text)
		{
			tickMark = WriteMode.Item2;
		}
		else if ("out" == text)
		{
			tickMark = WriteMode.Item3;
		}
		else
		{
			method_6(bool_2: false);
		}
		return method_7();
	}

	/// <summary>
	/// Unlisted WriteMode values format as an empty string.
	/// </summary>
	internal string FormatTickMark(WriteMode value)
	{
		switch (value)
		{
		case WriteMode.Item0:
			return "cross";
		case WriteMode.Item1:
			return "in";
		case WriteMode.Item2:
			return "none";
		case WriteMode.Item3:
			return "out";
		default:
			return string.Empty;
		}
	}

	internal override void vmethod_7(XmlNode node)
	{
		string value;
		base.vmethod_7(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			XmlAttribute xmlAttribute = attribute;
			value = xmlAttribute.Value;
			if (xmlAttribute.LocalName == "val")
			{
				ParseTickMark(value);
			}
		}
	}

	internal override string vmethod_6(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		if (method_7())
		{
			stringBuilder_0.Append(" val=\"");
			stringBuilder_0.Append(FormatTickMark(tickMark));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
