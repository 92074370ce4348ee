/*
 * Stores a time unit as a HoldState with three values. It converts that unit between the val
 * strings days, months and years, a byte in vmethod_8, and a byte passed to SetTimeUnit.
 * ChartAxis2 uses it for its base, major and minor time units.
 */
using System.Xml;
internal class TimeUnitSetting : ChartElement
{
	internal HoldState timeUnit;

	internal override byte[] vmethod_8()
	{
		vmethod_29(ElementIds.byte_141, (byte)timeUnit);
		return class61_0.method_92();
	}

	internal TimeUnitSetting()
	{
	}

	internal TimeUnitSetting SetTimeUnit(byte value)
	{
		switch ((HoldState)value)
		{
		case HoldState.Item0:
			timeUnit = HoldState.Item0;
			method_6(bool_2: true);
			break;
		case HoldState.Item1:
			timeUnit = HoldState.Item1;
			method_6(bool_2: true);
			break;
		case HoldState.Item2:
			timeUnit = HoldState.Item2;
			method_6(bool_2: true);
			break;
		}
		return this;
	}

	internal bool ParseTimeUnit(string text)
	{
		// For example, months sets Item1, while an empty or unknown val such as weeks clears the
		// flag through method_6(false) and leaves timeUnit as it was.
		method_6(bool_2: true);
		if ("days" == text)
		{
			timeUnit = HoldState.Item0;
		}
		else if ("months" == text)
		{
			timeUnit = HoldState.Item1;
		}
		else if ("years" == text)
		{
			timeUnit = HoldState.Item2;
		}
		else
		{
			method_6(bool_2: false);
		}
		return method_7();
	}

	internal string FormatTimeUnit(HoldState value)
	{
		switch (value)
		{
		case HoldState.Item0:
			return "days";
		case HoldState.Item1:
			return "months";
		case HoldState.Item2:
			return "years";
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
				ParseTimeUnit(value);
			}
		}
	}

	/// <summary>
	/// The val attribute appears only when method_7 is true; otherwise a bare self-closing element
	/// is written.
	/// </summary>
	internal override string vmethod_6(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		if (method_7())
		{
			stringBuilder_0.Append(" val=\"");
			stringBuilder_0.Append(FormatTimeUnit(timeUnit));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}
}
