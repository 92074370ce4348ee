/*
 * Stores where tick labels go as an AccessMode with four values. It converts that value to and
 * from the val strings high, low, nextTo and none, a byte for vmethod_8, and a byte passed to
 * SetLabelPosition.
 */
using System.Xml;
internal class TickLabelPositionSetting : ChartElement
{
	internal AccessMode labelPosition;

    internal override byte[] vmethod_8()
	{
		vmethod_29(ElementIds.byte_138, (byte)labelPosition);
		return class61_0.method_92();
	}

	internal TickLabelPositionSetting()
	{
	}

	internal TickLabelPositionSetting SetLabelPosition(byte value)
	{
		// Only bytes that cast to Item0 through Item3 set labelPosition and call method_6(true);
		// other bytes leave both as they were.
		switch ((AccessMode)value)
		{
		case AccessMode.Item0:
			labelPosition = AccessMode.Item0;
			method_6(bool_2: true);
			break;
		case AccessMode.Item1:
			labelPosition = AccessMode.Item1;
			method_6(bool_2: true);
			break;
		case AccessMode.Item2:
			labelPosition = AccessMode.Item2;
			method_6(bool_2: true);
			break;
		case AccessMode.Item3:
			labelPosition = AccessMode.Item3;
			method_6(bool_2: true);
			break;
		}
		return this;
	}

	internal bool ParseLabelPosition(string text)
	{
		// Matching is case-sensitive: nextTo matches but nextto does not, which calls
		// method_6(false) and keeps the previous labelPosition. The result is method_7() read
		// after that step.
		method_6(bool_2: true);
		if ("high" == text)
		{
			labelPosition = AccessMode.Item0;
		}
		else if ("low" == text)
		{
			labelPosition = AccessMode.Item1;
		}
		else if ("nextTo" == text)
		{
			labelPosition = AccessMode.Item2;
		}
		else if ("none" == text)
		{
			labelPosition = AccessMode.Item3;
		}
		else
		{
			method_6(bool_2: false);
		}
		return method_7();
	}

	/// <summary>
	/// Maps back to the same strings ParseLabelPosition accepts, so reading then writing keeps a
	/// recognised value; for example, none becomes Item3 and back to none. Unmatched values yield
	/// an empty string.
	/// </summary>
	internal string FormatLabelPosition(AccessMode value)
	{
		switch (value)
		{
		case AccessMode.Item0:
			return "high";
		case AccessMode.Item1:
			return "low";
		case AccessMode.Item2:
			return "nextTo";
		case AccessMode.Item3:
			return "none";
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
				ParseLabelPosition(value);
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
			stringBuilder_0.Append(FormatLabelPosition(labelPosition));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
