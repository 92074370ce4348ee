/*
 * Stores a label alignment as a TrackState and maps it to and from the val strings ctr, l and r.
 * vmethod_8 writes a byte form, and SetAlignment takes a byte.
 */
using System.Xml;
internal class LabelAlignmentSetting : ChartElement
{
	internal TrackState alignment;

	internal override byte[] vmethod_8()
	{
		vmethod_29(ElementIds.byte_168, (byte)alignment);
		return class61_0.method_92();
	}

	internal LabelAlignmentSetting()
	{
	}

	internal bool ParseAlignment(string text)
	{
		// An unknown value such as center resets method_6 to false and leaves alignment unchanged;
		// the return value is method_7 read after that step.
		method_6(bool_2: true);
		if ("ctr" == text)
		{
			alignment = TrackState.Item0;
		}
		else if ("l" == text)
		{
			alignment = TrackState.Item1;
		}
		else if ("r" == text)
		{
			alignment = TrackState.Item2;
		}
		else
		{
			method_6(bool_2: false);
		}
		return method_7();
	}

	/// <summary>
	/// Inverse of ParseAlignment for the three listed members: Item1 gives l, and any other value
	/// gives an empty string.
	/// </summary>
	internal string FormatAlignment(TrackState value)
	{
		switch (value)
		{
		case TrackState.Item0:
			return "ctr";
		case TrackState.Item1:
			return "l";
		case TrackState.Item2:
			return "r";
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
				ParseAlignment(value);
			}
		}
	}

	internal override string vmethod_6(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		// The val attribute is written only when method_7 is true, so an unparsed value yields a
		// bare self-closing element.
		if (method_7())
		{
			stringBuilder_0.Append(" val=\"");
			stringBuilder_0.Append(FormatAlignment(alignment));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}

	internal LabelAlignmentSetting SetAlignment(byte value)
	{
		switch ((TrackState)value)
		{
		case TrackState.Item0:
			alignment = TrackState.Item0;
			method_6(bool_2: true);
			break;
		case TrackState.Item1:
			alignment = TrackState.Item1;
			method_6(bool_2: true);
			break;
		case TrackState.Item2:
			alignment = TrackState.Item2;
			method_6(bool_2: true);
			break;
		}
		return this;
	}
}
