/// <summary>
/// Serializes/deserializes data point size.
/// </summary>
internal class MarkerSize : ChartElement
{
	internal byte? Value;

	internal MarkerSize()
	{
	}

	internal MarkerSize SetSize(int size)
	{
		// In the default unchecked context the cast keeps the low 8 bits, so 300 becomes 44 and -1
		// becomes 255.
		this.Value = (byte)size;
		return this;
	}

	#region ReadWrite

	internal override byte[] ToBytes()
	{
		WriteValue(ElementIds.MarkerSizeValue, this.Value);

		return Stream.ToArray();
	}

	internal override void ReadXml(System.Xml.XmlNode xmlNode)
	{
		base.ReadXml(xmlNode);

		foreach  (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
		{
			var val = xmlAttribute.Value;
			// Only a non-empty val is parsed, and a missing val leaves Value null; byte.Parse
			// throws for text outside 0 to 255, such as "300", or for non-digits.
			if (xmlAttribute.LocalName == "val" && !string.IsNullOrEmpty(val))
			{
				this.Value = byte.Parse(val);
				SetHasValue(true);
			}
		}
	}

	internal override string ToXml(string xml)
	{
		this.StringBuilder.Append("<");
		this.StringBuilder.Append(xml);
		// Add is called between the tag name and "/>", so whatever it appends lands inside the
		// self-closing start tag; the byte is passed as int? for that call.
		base.Add("val", (int?)this.Value);
		this.StringBuilder.Append("/>");

		return this.StringBuilder.ToString();
	}
	#endregion
}
