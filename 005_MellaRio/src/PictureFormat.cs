/// <summary>
/// Serializes/deserializes data point picture format.
/// </summary>
internal class PictureFormat : ChartElement
{
	/// <summary>
	/// ParseFormat and FormatPictureFormat map Item0, Item1 and Item2 to "stretch", "stack" and
	/// "stackScale".
	/// </summary>
	internal FormatKind Format;

	internal PictureFormat()
	{
	}

	#region ReadWrite

	internal override byte[] ToBytes()
	{
		WriteValue(ElementIds.PictureFormatValue, (byte?)(byte)this.Format);

		return Stream.ToArray();
	}

	/// <summary>
	/// Follows the same pattern as SetSymbol: a byte matching Item0, Item1 or Item2 sets Format and
	/// the flag, and any other byte leaves both unchanged.
	/// </summary>
	internal PictureFormat SetFormat(byte value)
	{
		switch ((FormatKind)value)
		{
			case FormatKind.Item0:
				this.Format = FormatKind.Item0;
				this.SetHasValue(true);
				break;

			case FormatKind.Item1:
				this.Format = FormatKind.Item1;
				this.SetHasValue(true);
				break;

			case FormatKind.Item2:
				this.Format = FormatKind.Item2;
				this.SetHasValue(true);
				break;
		}
		return this;
	}

	/// <summary>
	/// Matching is case-sensitive, so "stackscale" or null clears the flag and keeps the previous
	/// Format; the return value reports whether the text was accepted.
	/// </summary>
	internal bool ParseFormat(string value)
	{
		this.SetHasValue(true);
		if ("stretch" == value)
			this.Format = FormatKind.Item0;
		else if ("stack" == value)
			this.Format = FormatKind.Item1;
		else if ("stackScale" == value)
			this.Format = FormatKind.Item2;
		else
			this.SetHasValue(false);

		return this.HasValue();
	}

	internal string FormatPictureFormat(FormatKind format)
	{
		if (FormatKind.Item0 == format)
			return "stretch";
		if (FormatKind.Item1 == format)
			return "stack";
		if (FormatKind.Item2 == format)
			return "stackScale";

		return string.Empty;
	}

	internal override void ReadXml(System.Xml.XmlNode xmlNode)
	{		
		base.ReadXml(xmlNode);

		foreach  (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
		{
			var val = xmlAttribute.Value;
			// Every val attribute goes through ParseFormat, which handles empty or unknown text by
			// clearing the flag.
			if (xmlAttribute.LocalName == "val")
				ParseFormat(val);
		}
	}

	internal override string ToXml(string xml)
	{
		this.StringBuilder.Append("<");
		this.StringBuilder.Append(xml);

		// An unrecognized value read from XML therefore gives a tag without val rather than an
		// empty attribute.
		if (HasValue())
		{
			this.StringBuilder.Append(" val=\"");
			this.StringBuilder.Append(FormatPictureFormat(Format));
			this.StringBuilder.Append("\"");
		}

		this.StringBuilder.Append("/>");

		return this.StringBuilder.ToString();
	}
	#endregion
}
