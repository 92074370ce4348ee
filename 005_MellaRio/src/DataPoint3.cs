/// <summary>
/// Serializes/deserializes data point.
/// </summary>
internal class DataPoint3 : ChartElement
{
	/// <summary>
	/// Which point of the series these overrides apply to, read from the idx child.
	/// </summary>
	internal IdValue Index;
	internal BooleanValue InvertIfNegative;
	internal Marker Marker;
	internal BooleanValue Bubble3D;
	/// <summary>
	/// Stored as an IdValue, the same type as Index, so it is read with LoadFromXml and written
	/// with ToXml in the same way as the index.
	/// </summary>
	internal IdValue Explosion;
	internal ShapeProperties ShapeProperties;
	internal PictureOptions PictureOptions;
	internal ExtensionList ExtensionList;

	internal DataPoint3()
	{
	}

	#region ReadWrite

	/// <summary>
	/// Writes Index through PictureOptions in declaration order, each under its own DataPoint id;
	/// ShapeProperties goes through WriteShapeProperties instead of WriteElement.
	/// </summary>
	internal override byte[] ToBytes()
	{
		WriteElement(ElementIds.DataPointIndex, this.Index);
		WriteElement(ElementIds.DataPointInvertIfNegative, this.InvertIfNegative);
		WriteElement(ElementIds.DataPointMarker, this.Marker);
		WriteElement(ElementIds.DataPointBubble3D, this.Bubble3D);
		WriteElement(ElementIds.DataPointExplosion, this.Explosion);
		WriteShapeProperties(ElementIds.DataPointShapeProperties, this.ShapeProperties);
		WriteElement(ElementIds.DataPointPictureOptions, this.PictureOptions);

		return Stream.ToArray();
	}

	/// <summary>
	/// Uses the same dispatch as the series reader: matching is on LocalName, unknown children are
	/// skipped, and a repeated child replaces the earlier value. A dPt holding only an idx leaves
	/// every other field null.
	/// </summary>
	internal override void ReadXml(System.Xml.XmlNode xmlNode)
	{		
		base.ReadXml(xmlNode);

		foreach (System.Xml.XmlNode childNode in xmlNode.ChildNodes)
		{
			switch (childNode.LocalName)
			{
				case "idx":
					this.Index = new IdValue();
					this.Index.LoadFromXml(childNode);
					break;

				case "invertIfNegative":
					this.InvertIfNegative = new BooleanValue();
					this.InvertIfNegative.ReadXml(childNode);
					break;

				case "marker":
					this.Marker = new Marker();
					this.Marker.ReadXml(childNode);
					break;

				case "bubble3D":
					this.Bubble3D = new BooleanValue();
					this.Bubble3D.ReadXml(childNode);
					break;

				case "explosion":
					this.Explosion = new IdValue();
					this.Explosion.LoadFromXml(childNode);
					break;

				case "spPr":
					this.ShapeProperties = new ShapeProperties();
					this.ShapeProperties.ParseXml(childNode);
					break;

				case "pictureOptions":
					this.PictureOptions = new PictureOptions();
					this.PictureOptions.ReadXml(childNode);
					break;

				case "extLst":
					this.ExtensionList = new ExtensionList();
					this.ExtensionList.ReadXml(childNode);
					break;
			}
		}
	}

	/// <summary>
	/// Emits idx, invertIfNegative, marker, bubble3D, explosion, spPr, pictureOptions, extLst in
	/// that order. Null fields produce no element, so a point with nothing set is written as just
	/// its open and close tags.
	/// </summary>
	internal override string ToXml(string xml)
	{
		this.StringBuilder.Append("<");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		if (Index != null)
			this.StringBuilder.Append(Index.ToXml("c:idx"));

		if (InvertIfNegative != null)
			this.StringBuilder.Append(InvertIfNegative.ToXml("c:invertIfNegative"));

		if (Marker != null)
			this.StringBuilder.Append(Marker.ToXml("c:marker"));

		if (Bubble3D != null)
			this.StringBuilder.Append(Bubble3D.ToXml("c:bubble3D"));

		if (Explosion != null)
			this.StringBuilder.Append(Explosion.ToXml("c:explosion"));

		if (ShapeProperties != null)
			this.StringBuilder.Append(ShapeProperties.ToXml());

		if (PictureOptions != null)
			this.StringBuilder.Append(PictureOptions.ToXml("c:pictureOptions"));

		if (ExtensionList != null)
			this.StringBuilder.Append(ExtensionList.ToXml("c:extLst"));

		this.StringBuilder.Append("</");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		return this.StringBuilder.ToString();
	}
	#endregion
}
