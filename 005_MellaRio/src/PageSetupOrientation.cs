using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Page orientation is stored as a FilterMode value: Item0 is default, Item1 is portrait and Item2
/// is landscape.
/// </summary>
internal class PageSetupOrientation : ChartElement
{
	private FilterMode orientation;

	internal PageSetupOrientation()
	{
	}

	/// <summary>
	/// Convert class orientation to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		vmethod_29(ElementIds.byte_26, (byte)orientation);
		return class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// Read info from XML file.
	/// </summary>
	/// <param name="node">XmlNode which is to be parsed.</param>
	internal override void LoadFromXml(XmlNode node)
	{
		base.LoadFromXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "val")
			{
				ParseValue(attribute.Value);
			}
		}
	}

	internal void ParseValue(string value)
	{
		// Empty or unknown text leaves the orientation unchanged and the element not marked as
		// set.
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		if (!(value == "default"))
		{
			if (!(value == "portrait"))
			{
				if (!(value == "landscape"))
				{
					return;
				}
				this.orientation = FilterMode.Item2;
				method_6(true);
				return;
			}
			this.orientation = FilterMode.Item1;
			method_6(true);
			return;
		}
		this.orientation = FilterMode.Item0;
		method_6(true);
	}

	internal PageSetupOrientation WithValue(int value)
	{
		// Only 0, 1 and 2 are accepted; other integers are ignored without error, and the same
		// instance is returned so calls can be chained.
		switch ((FilterMode)value)
		{
		case FilterMode.Item0:
			this.orientation = FilterMode.Item0;
			method_6(true);
			break;
		case FilterMode.Item1:
			this.orientation = FilterMode.Item1;
			method_6(true);
			break;
		case FilterMode.Item2:
			this.orientation = FilterMode.Item2;
			method_6(true);
			break;
		}
		return this;
	}

	/// <summary>
	/// Get orientation as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		this.stringBuilder_0.Append("<").Append(name).Append(" val=\"").Append(GetValueText()).Append("\"/>");

		return this.stringBuilder_0.ToString();
	}

	internal override string GetValueText()
	{
		// An unset element writes default, whatever orientation the field holds.
		if (method_7())
		{
			switch (orientation)
			{
			case FilterMode.Item0:
				return "default";
			case FilterMode.Item1:
				return "portrait";
			case FilterMode.Item2:
				return "landscape";
			}
		}
		return "default";
	}
}
