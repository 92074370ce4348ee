/// <summary>
/// Serializes/deserializes bubble data series tx.
/// </summary>
internal class SeriesText : ChartElement
{
	/// <summary>
	/// The series name, given either as a cell reference (strRef) or as literal text (v); if both
	/// are set, both are read and both are written.
	/// </summary>
	internal StringReference StringRef;
	internal string Value;

	internal SeriesText()
	{
	}

	#region ReadWrite

	/// <summary>
	/// The reference is written before the literal text, each under its own SeriesText id.
	/// </summary>
	internal override byte[] ToBytes()
	{
		WriteElement(ElementIds.SeriesTextStringReference, this.StringRef);
		WriteValue(ElementIds.SeriesTextValue, this.Value);

		return Stream.ToArray();
	}

	internal override void ReadXml(System.Xml.XmlNode xmlNode)
	{		
		base.ReadXml(xmlNode);

		foreach (System.Xml.XmlNode childNode in xmlNode.ChildNodes)
		{
			switch (childNode.LocalName)
			{
				case "strRef":
					this.StringRef = new StringReference();
					this.StringRef.ReadXml(childNode);
					break;

				case "v":
					// InnerText returns the text with entities already decoded, which is why ToXml
					// escapes it again.
					this.Value = childNode.InnerText;
					break;
			}
		}
	}

	internal override string ToXml(string xml)
	{
		this.StringBuilder.Append("<");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		if (StringRef != null)
			this.StringBuilder.Append(StringRef.ToXml("c:strRef"));

		if (Value != null)
		{
			// Only a space or a line feed adds xml:space="preserve"; a value containing just a tab
			// does not.
			if (Value.IndexOf(' ') != -1 || Value.IndexOf('\n') != -1)
				this.StringBuilder.Append("<c:v xml:space=\"preserve\">");
			else
				this.StringBuilder.Append("<c:v>");

			// The ampersand is replaced first so the ampersands added by &lt; and &gt; are not
			// escaped a second time: "a<b" becomes "a&lt;b", while the reverse order would give
			// "a&amp;lt;b".
			this.StringBuilder.Append(Value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
			this.StringBuilder.Append("</c:v>");
		}

		this.StringBuilder.Append("</");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		return this.StringBuilder.ToString();
	}
	#endregion
}
