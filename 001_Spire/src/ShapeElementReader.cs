/// <summary>
/// Loads and saves a child element, found by the static elementName, that holds up to three
/// optional typed parts and one node kept as it is. LoadChildren moves into that child and creates
/// each part only when the part's own child exists. SaveChildren appends the element and writes the
/// non-null parts and then the kept node, in an order different from loading. Fill and Shape return
/// the loaded parts or null. Duration reads 150 when there is no AxisSettings part, and setting it
/// always replaces that part with a new one holding the value, so the next save writes it.
/// </summary>
internal class ShapeElementReader
{
	private ValueSerializer2 valueElement;

	private ElementNode extensionNode;

	private AxisSettings axisSettings;

	private ChildElementHolder2 childElement;

	internal static string elementName;

	internal void LoadChildren(ElementNode reader)
	{
		int num = 3;
		reader = reader.FindChild(elementName, reader.NamespaceURI);
		if (reader.FindChild(ValueSerializer2.ValueTag, reader.NamespaceURI) != null)
		{
			valueElement = new ValueSerializer2();
			valueElement.ReadValue(reader);
		}
		extensionNode = reader.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), reader.NamespaceURI);
		if (reader.FindChild(AxisSettings.ElementName, reader.NamespaceURI) != null)
		{
			axisSettings = new AxisSettings();
			axisSettings.Read(reader);
		}
		if (reader.FindChild(ChildElementHolder2.ChildElementName, reader.NamespaceURI) != null)
		{
			childElement = new ChildElementHolder2();
			childElement.ReadChild(reader);
		}
	}

	internal void SaveChildren(ElementNode writer)
	{
		writer = writer.AppendChild(elementName, writer.NamespaceURI);
		if (axisSettings != null)
		{
			axisSettings.Write(writer);
		}
		if (childElement != null)
		{
			childElement.WriteChild(writer);
		}
		if (valueElement != null)
		{
			valueElement.WriteValue(writer);
		}
		if (extensionNode != null)
		{
			writer.AppendChild((System.Xml.XmlNode)extensionNode);
		}
	}

	internal ChildElementHolder2 Fill
	{
		get
		{
			return childElement;
		}
	}

	internal ValueSerializer2 Shape
	{
		get
		{
			return valueElement;
		}
	}

	internal int Duration
	{
		get
		{
			if (axisSettings == null)
			{
				return 150;
			}
			return axisSettings.Value;
		}
		set
		{
			axisSettings = new AxisSettings();
			axisSettings.Value = value;
		}
	}

	public ShapeElementReader()
	{
	}

	static ShapeElementReader()
	{
		int num = 12;
		elementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", num);
	}
}
