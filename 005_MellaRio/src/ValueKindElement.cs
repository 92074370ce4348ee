/*
 * Maps the strings auto, cust, percent, pos and val to five FillMode2 values and back. A flag is
 * set via method_6 and read via method_7, and that flag decides whether ToXml writes the val
 * attribute. The value comes from a val attribute through TryParseKind, or from a byte through
 * SetKind.
 */
using System.Xml;

class ValueKindElement : ChartElement
{
	internal FillMode2 Kind;

	internal ValueKindElement()
	{
	}

	internal override byte[] ToBytes()
	{
		vmethod_29(ElementIds.byte_384, (byte)Kind);
		return class61_0.method_92();
	}

	/// <summary>
	/// The flag is set up front and cleared only in the default branch, so unknown text keeps the
	/// old Kind. For example, "percent" yields Item2, which KindToString turns back into "percent".
	/// </summary>
	internal bool TryParseKind(string text)
	{
		method_6(true);
		switch (text)
		{
		case "auto":
			Kind = FillMode2.Item0;
			break;
		case "cust":
			Kind = FillMode2.Item1;
			break;
		case "percent":
			Kind = FillMode2.Item2;
			break;
		case "pos":
			Kind = FillMode2.Item3;
			break;
		case "val":
			Kind = FillMode2.Item4;
			break;
		default:
			method_6(false);
			break;
		}
		return method_7();
	}

	internal string KindToString(FillMode2 kind)
	{
		switch (kind)
		{
		case FillMode2.Item0:
			return "auto";
		case FillMode2.Item1:
			return "cust";
		case FillMode2.Item2:
			return "percent";
		case FillMode2.Item3:
			return "pos";
		case FillMode2.Item4:
			return "val";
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
				TryParseKind(innerText);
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
			stringBuilder_0.Append(KindToString(Kind));
			stringBuilder_0.Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}

	internal ValueKindElement SetKind(byte value)
	{
		// A byte outside the five known values matches no case and leaves both Kind and the flag
		// untouched.
		switch ((FillMode2)value)
		{
		case FillMode2.Item0:
			Kind = FillMode2.Item0;
			method_6(true);
			break;
		case FillMode2.Item1:
			Kind = FillMode2.Item1;
			method_6(true);
			break;
		case FillMode2.Item2:
			Kind = FillMode2.Item2;
			method_6(true);
			break;
		case FillMode2.Item3:
			Kind = FillMode2.Item3;
			method_6(true);
			break;
		case FillMode2.Item4:
			Kind = FillMode2.Item4;
			method_6(true);
			break;
		}
		return this;
	}
}
