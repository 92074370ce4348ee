/*
 * Converts a data label position between nine XML tokens and the PositionValue members, alongside
 * a base-class flag that marks whether a position is set. ParseValue and SetPosition assign
 * Position and raise that flag through method_6. ToXml writes the val attribute only while
 * method_7 reports the flag up. ReadXml feeds the val attribute to ParseValue, and FormatValue
 * maps the member back to its token.
 */
using System.Xml;

internal class DataLabelPosition : ChartElement
{
	/// <summary>
	/// Meaningful only while method_7() is true. An unmatched token leaves the previous value in
	/// place.
	/// </summary>
	internal PositionValue Position;

	internal override byte[] ToBytes()
	{
		base.vmethod_29(ElementIds.byte_296, new byte?((byte)this.Position));
		return this.class61_0.method_92();
	}

	internal bool ParseValue(string value)
	{
		// The flag is raised first and lowered only in the final else, so it ends true exactly
		// when a token matched. The match is case-sensitive: "ctr" matches, "Ctr" does not.
		base.method_6(true);
		if ("bestFit" == value)
		{
			this.Position = PositionValue.const_0;
		}
		else if ("b" == value)
		{
			this.Position = PositionValue.const_1;
		}
		else if ("ctr" == value)
		{
			this.Position = PositionValue.const_2;
		}
		else if ("inBase" == value)
		{
			this.Position = PositionValue.const_3;
		}
		else if ("inEnd" == value)
		{
			this.Position = PositionValue.const_4;
		}
		else if ("l" == value)
		{
			this.Position = PositionValue.const_5;
		}
		else if ("outEnd" == value)
		{
			this.Position = PositionValue.const_6;
		}
		else if ("r" == value)
		{
			this.Position = PositionValue.const_7;
		}
		else if ("t" == value)
		{
			this.Position = PositionValue.const_8;
		}
		else
		{
			base.method_6(false);
		}
		return base.method_7();
	}

	/// <summary>
	/// The inverse of ParseValue. A value outside the nine members yields an empty string.
	/// </summary>
	internal string FormatValue(PositionValue position)
	{
		if (PositionValue.const_0 == position)
		{
			return "bestFit";
		}
		if (PositionValue.const_1 == position)
		{
			return "b";
		}
		if (PositionValue.const_2 == position)
		{
			return "ctr";
		}
		if (PositionValue.const_3 == position)
		{
			return "inBase";
		}
		if (PositionValue.const_4 == position)
		{
			return "inEnd";
		}
		if (PositionValue.const_5 == position)
		{
			return "l";
		}
		if (PositionValue.const_6 == position)
		{
			return "outEnd";
		}
		if (PositionValue.const_7 == position)
		{
			return "r";
		}
		if (PositionValue.const_8 == position)
		{
			return "t";
		}
		return string.Empty;
	}

	internal override void ReadXml(XmlNode node)
	{
		base.vmethod_7(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string value = attribute.Value;
			// Matched by LocalName. Other attributes are ignored, and ParseValue's result is
			// dropped.
			if (attribute.LocalName == "val")
			{
				this.ParseValue(value);
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(elementName);
		// With the flag down, the element comes out empty, as <c:dLblPos/>.
		if (this.method_7())
		{
			this.stringBuilder_0.Append(" val=\"");
			this.stringBuilder_0.Append(this.FormatValue(this.Position));
			this.stringBuilder_0.Append("\"");
		}
		this.stringBuilder_0.Append("/>");
		return this.stringBuilder_0.ToString();
	}

	/// <summary>
	/// A byte that matches no member leaves Position and the flag as they were. The object is
	/// returned either way, so calls can be chained.
	/// </summary>
	internal DataLabelPosition SetPosition(byte value)
	{
		switch ((PositionValue)value)
		{
		case PositionValue.const_0:
			this.Position = PositionValue.const_0;
			base.method_6(true);
			break;
		case PositionValue.const_1:
			this.Position = PositionValue.const_1;
			base.method_6(true);
			break;
		case PositionValue.const_2:
			this.Position = PositionValue.const_2;
			base.method_6(true);
			break;
		case PositionValue.const_3:
			this.Position = PositionValue.const_3;
			base.method_6(true);
			break;
		case PositionValue.const_4:
			this.Position = PositionValue.const_4;
			base.method_6(true);
			break;
		case PositionValue.const_5:
			this.Position = PositionValue.const_5;
			base.method_6(true);
			break;
		case PositionValue.const_6:
			this.Position = PositionValue.const_6;
			base.method_6(true);
			break;
		case PositionValue.const_7:
			this.Position = PositionValue.const_7;
			base.method_6(true);
			break;
		case PositionValue.const_8:
			this.Position = PositionValue.const_8;
			base.method_6(true);
			break;
		}
		return this;
	}
}
