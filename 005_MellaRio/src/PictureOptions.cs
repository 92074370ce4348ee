/// <summary>
/// Serializes/deserializes data point picture options.
/// </summary>
internal class PictureOptions : ChartElement
{
	/// <summary>
	/// The three flags, the format and the stack unit are all optional; each stays null unless its
	/// child element is read or it is set directly.
	/// </summary>
	internal BooleanValue ApplyToFront;
	internal BooleanValue ApplyToSides;
	internal BooleanValue ApplyToEnd;
	internal PictureFormat PictureFormat;
	internal PictureStackUnit PictureStackUnit;

	internal PictureOptions()
	{
	}

	#region ReadWrite

	/// <summary>
	/// Writes the five parts in declaration order, each under its own PictureOptions id.
	/// </summary>
	internal override byte[] ToBytes()
	{
		WriteElement(ElementIds.PictureOptionsApplyToFront, this.ApplyToFront);
		WriteElement(ElementIds.PictureOptionsApplyToSides, this.ApplyToSides);
		WriteElement(ElementIds.PictureOptionsApplyToEnd, this.ApplyToEnd);
		WriteElement(ElementIds.PictureOptionsPictureFormat, this.PictureFormat);
		WriteElement(ElementIds.PictureOptionsPictureStackUnit, this.PictureStackUnit);

		return Stream.ToArray();
	}

	/// <summary>
	/// Recognizes the five child names only; there is no extLst case, so an extension list under
	/// this element is skipped along with any other unknown child.
	/// </summary>
	internal override void ReadXml(System.Xml.XmlNode xmlNode)
	{		
		base.ReadXml(xmlNode);

		foreach (System.Xml.XmlNode childNode in xmlNode.ChildNodes)
		{
			switch (childNode.LocalName)
			{
				case "applyToFront":
					this.ApplyToFront = new BooleanValue();
					this.ApplyToFront.ReadXml(childNode);
					break;

				case "applyToSides":
					this.ApplyToSides = new BooleanValue();
					this.ApplyToSides.ReadXml(childNode);
					break;

				case "applyToEnd":
					this.ApplyToEnd = new BooleanValue();
					this.ApplyToEnd.ReadXml(childNode);
					break;

				case "pictureFormat":
					this.PictureFormat = new PictureFormat();
					this.PictureFormat.ReadXml(childNode);
					break;

				case "pictureStackUnit":
					this.PictureStackUnit = new PictureStackUnit();
					this.PictureStackUnit.ReadXml(childNode);
					break;
			}
		}
	}

	/// <summary>
	/// Emits applyToFront, applyToSides, applyToEnd, pictureFormat, pictureStackUnit in that order;
	/// the last two write self-closing tags that carry only a val attribute.
	/// </summary>
	internal override string ToXml(string xml)
	{
		this.StringBuilder.Append("<");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		if (ApplyToFront != null)
			this.StringBuilder.Append(ApplyToFront.ToXml("c:applyToFront"));

		if (ApplyToSides != null)
			this.StringBuilder.Append(ApplyToSides.ToXml("c:applyToSides"));

		if (ApplyToEnd != null)
			this.StringBuilder.Append(ApplyToEnd.ToXml("c:applyToEnd"));

		if (PictureFormat != null)
			this.StringBuilder.Append(PictureFormat.ToXml("c:pictureFormat"));

		if (PictureStackUnit != null)
			this.StringBuilder.Append(PictureStackUnit.ToXml("c:pictureStackUnit"));

		this.StringBuilder.Append("</");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		return this.StringBuilder.ToString();
	}
	#endregion
}
