/// <summary>
/// Reads and writes an XML element made of base-class children, up to seven optional typed parts
/// and one child node kept as it is. ReadElement first lets the base class read its children. For
/// each optional part it then checks that the part's child exists under the same node, and only
/// then creates the part and lets it read from that node; parts that are absent keep their previous
/// values. WriteElement appends a new element and writes the base children into it. It then writes
/// each non-null part in a fixed order that differs from the read order, and appends the kept node
/// last.
/// </summary>
internal class DateAxisSerializer : ElementDispatcher
{
	internal const string DateAxName = "dateAx";

	internal OptionalFlagSerializer axisScaling;

	internal ChartUnitElement chartUnit;

	internal ElementNode rootNode;

	internal IntAttributeHandler axisLayout;

	internal BaseUnitCodec axisUnits;

	internal AxisLabelElement axisLabels;

	internal BaseUnitSerializer axisMajor;

	internal RatioXmlSerializer axisMinor;

	internal override void ReadElement(ElementNode reader)
	{
		int num = 19;
		ReadChildren(reader);
		if (reader.FindChild(OptionalFlagSerializer.ElementName, reader.NamespaceURI) != null)
		{
			axisScaling = new OptionalFlagSerializer();
			axisScaling.ReadFlag(reader);
		}
		if (reader.FindChild(ChartUnitElement.ElementName, reader.NamespaceURI) != null)
		{
			chartUnit = new ChartUnitElement();
			chartUnit.ReadChartBaseUnit(reader);
		}
		rootNode = reader.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), reader.NamespaceURI);
		if (reader.FindChild(IntAttributeHandler.attributeName, reader.NamespaceURI) != null)
		{
			axisLayout = new IntAttributeHandler();
			axisLayout.ReadValue(reader);
		}
		if (reader.FindChild(BaseUnitCodec.UnitPrefix, reader.NamespaceURI) != null)
		{
			axisUnits = new BaseUnitCodec();
			axisUnits.ReadBaseUnit(reader);
		}
		if (reader.FindChild(AxisLabelElement.ElementName, reader.NamespaceURI) != null)
		{
			axisLabels = new AxisLabelElement();
			axisLabels.Read(reader);
		}
		if (reader.FindChild(BaseUnitSerializer.BaseUnitName, reader.NamespaceURI) != null)
		{
			axisMajor = new BaseUnitSerializer();
			axisMajor.ReadBaseUnit(reader);
		}
		if (reader.FindChild(RatioXmlSerializer.ValueTag, reader.NamespaceURI) != null)
		{
			axisMinor = new RatioXmlSerializer();
			axisMinor.ReadXml(reader);
		}
	}

	internal override void WriteElement(ElementNode writer)
	{
		int num = 15;
		writer = writer.AppendChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), writer.NamespaceURI);
		WriteChildren(writer);
		if (axisScaling != null)
		{
			axisScaling.WriteFlag(writer);
		}
		if (axisLayout != null)
		{
			axisLayout.WriteValue(writer);
		}
		if (chartUnit != null)
		{
			chartUnit.WriteChartBaseUnit(writer);
		}
		if (axisLabels != null)
		{
			axisLabels.Write(writer);
		}
		if (axisUnits != null)
		{
			axisUnits.WriteBaseUnit(writer);
		}
		if (axisMinor != null)
		{
			axisMinor.WriteXml(writer);
		}
		if (axisMajor != null)
		{
			axisMajor.WriteBaseUnit(writer);
		}
		if (rootNode != null)
		{
			writer.AppendChild((System.Xml.XmlNode)rootNode);
		}
	}

	public DateAxisSerializer()
	{
	}
}
