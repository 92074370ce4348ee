/*
 * Holds one of three crossing modes as a LockState. It converts that mode between the XML val
 * strings autoZero, max and min, a byte form for vmethod_8, and a raw byte passed to
 * SetCrossesMode.
 */
using System.Xml;
internal class CrossesSetting : ChartElement
{
	internal LockState crossesMode;

	internal override byte[] vmethod_8()
	{
		vmethod_29(ElementIds.byte_139, (byte)crossesMode);
		return class61_0.method_92();
	}

	internal CrossesSetting()
	{
	}

	/// <summary>
	/// The byte is cast to LockState, and only Item0 to Item2 assign the field and call
	/// method_6(true); any other byte, such as 7, changes nothing and still returns this.
	/// </summary>
	internal CrossesSetting SetCrossesMode(byte value)
	{
		switch ((LockState)value)
		{
		case LockState.Item0:
			crossesMode = LockState.Item0;
			method_6(bool_2: true);
			break;
		case LockState.Item1:
			crossesMode = LockState.Item1;
			method_6(bool_2: true);
			break;
		case LockState.Item2:
			crossesMode = LockState.Item2;
			method_6(bool_2: true);
			break;
		}
		return this;
	}

	internal bool ParseCrossesMode(string text)
	{
		// method_6 is set to true up front and back to false when the text matches none of the
		// three names. Matching is case-sensitive, so MAX fails and the old crossesMode is kept.
		method_6(bool_2: true);
		if ("autoZero" == text)
		{
			crossesMode = LockState.Item0;
		}
		else if ("max" == text)
		{
			crossesMode = LockState.Item1;
		}
		else if ("min" == text)
		{
			crossesMode = LockState.Item2;
		}
		else
		{
			method_6(bool_2: false);
		}
		return method_7();
	}

	internal string FormatCrossesMode(LockState value)
	{
		switch (value)
		{
		case LockState.Item0:
			return "autoZero";
		case LockState.Item1:
			return "max";
		case LockState.Item2:
			return "min";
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
				ParseCrossesMode(value);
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
			stringBuilder_0.Append(FormatCrossesMode(crossesMode));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
