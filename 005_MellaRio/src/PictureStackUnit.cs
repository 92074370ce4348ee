/// <summary>
/// Serializes/deserializes data point picture stack unit.
/// </summary>
internal class PictureStackUnit : ChartElement
{
	/// <summary>
	/// Null until a non-empty val is read or SetStackUnit is called.
	/// </summary>
	internal double? Value;

	internal PictureStackUnit()
	{
	}

	/// <summary>
	/// Stores the number as given, with no range check, and returns this for chaining.
	/// </summary>
	internal PictureStackUnit SetStackUnit(double stackUnit)
	{
		this.Value = stackUnit;

		return this;
	}

	#region ReadWrite

	internal override byte[] ToBytes()
	{
		WriteValue(ElementIds.PictureStackUnitValue, this.Value);

		return Stream.ToArray();
	}

	internal override void ReadXml(System.Xml.XmlNode xmlNode)
	{
		base.ReadXml(xmlNode);

		foreach  (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
		{
			var val = xmlAttribute.Value;
			// A missing or empty val leaves Value null; text that is not a number, such as "abc",
			// makes double.Parse throw a FormatException.
			if (xmlAttribute.LocalName == "val" && !string.IsNullOrEmpty(val))
			{
				SetHasValue(true);
				// double.Parse uses the invariant culture, so "1.5" is read the same in every
				// culture.
				this.Value = double.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}

	internal override string ToXml(string xml)
	{
		this.StringBuilder.Append("<");
		this.StringBuilder.Append(xml);
		// Add receives the nullable double directly, between the tag name and "/>", so its output
		// lands inside the start tag.
		base.Add("val", this.Value);
		this.StringBuilder.Append("/>");

		return this.StringBuilder.ToString();
	}
	#endregion
}
