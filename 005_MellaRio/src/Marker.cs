/// <summary>
/// Serializes/deserializes data point marker.
/// </summary>
internal class Marker : ChartElement
{
	internal MarkerSymbol Symbol;
	internal MarkerSize Size;
	internal ShapeProperties ShapeProperties;
	internal ExtensionList ExtensionList;

	internal Marker()
	{
	}

	#region ReadWrite

	/// <summary>
	/// Symbol, Size, then ShapeProperties, each under its own Marker id.
	/// </summary>
	internal override byte[] ToBytes()
	{
		WriteElement(ElementIds.MarkerSymbol, this.Symbol);
		WriteElement(ElementIds.MarkerSize, this.Size);
		WriteShapeProperties(ElementIds.MarkerShapeProperties, this.ShapeProperties);

		return Stream.ToArray();
	}

	/// <summary>
	/// Reads the symbol, size, spPr and extLst children by local name; any other child is ignored,
	/// and a repeated one replaces the earlier object.
	/// </summary>
	internal override void ReadXml(System.Xml.XmlNode xmlNode)
	{		
		base.ReadXml(xmlNode);

		foreach (System.Xml.XmlNode childNode in xmlNode.ChildNodes)
		{
			switch (childNode.LocalName)
			{
				case "symbol":
					this.Symbol = new MarkerSymbol();
					this.Symbol.ReadXml(childNode);
					break;

				case "size":
					this.Size = new MarkerSize();
					this.Size.ReadXml(childNode);
					break;

				case "spPr":
					this.ShapeProperties = new ShapeProperties();
					this.ShapeProperties.ParseXml(childNode);
					break;

				case "extLst":
					this.ExtensionList = new ExtensionList();
					this.ExtensionList.ReadXml(childNode);
					break;
			}
		}
	}

	/// <summary>
	/// Writes symbol, size, spPr and extLst in that order, whatever order they were read in; with
	/// every field null, the result is just the open and close tags.
	/// </summary>
	internal override string ToXml(string xml)
	{
		this.StringBuilder.Append("<");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		if (Symbol != null)
			this.StringBuilder.Append(Symbol.ToXml("c:symbol"));

		if (Size != null)
			this.StringBuilder.Append(Size.ToXml("c:size"));

		if (ShapeProperties != null)
			this.StringBuilder.Append(ShapeProperties.ToXml());

		if (ExtensionList != null)
			this.StringBuilder.Append(ExtensionList.ToXml("c:extLst"));

		this.StringBuilder.Append("</");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		return this.StringBuilder.ToString();
	}
	#endregion
}
