/*
 * Describes one series used by the surface chart types: index, order, series text, shape
 * properties, categories and values, read from a ser element. ToXml writes each present field in a
 * fixed order and skips null ones, so the output order does not depend on the input order.
 */
using System.Xml;

class ChartSeries6 : ChartElement
{
	internal IdValue Index;

	internal IdValue Order;

	internal SeriesText Text;

	internal ShapeProperties ShapeProperties;

	internal CategorySource Categories;

	internal ErrorAmount Values;
	internal ExtensionList ExtList;

	internal ChartSeries6()
	{
	}

	/// <summary>
	/// The extension list is read and written to XML but has no step here, so it is left out of the
	/// byte form.
	/// </summary>
	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_369, Index);
		vmethod_36(ElementIds.byte_370, Order);
		vmethod_36(ElementIds.byte_371, Text);
		method_11(ElementIds.byte_372, ShapeProperties);
		vmethod_36(ElementIds.byte_373, Categories);
		vmethod_36(ElementIds.byte_374, Values);
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// A repeated child overwrites the field set earlier, and children with other names are
			// ignored.
			switch (childNode.LocalName)
			{
			case "extLst":
				ExtList = new ExtensionList();
				ExtList.ReadXml(childNode);
				break;
			case "spPr":
				ShapeProperties = new ShapeProperties();
				ShapeProperties.ParseXml(childNode);
				break;
			case "cat":
				Categories = new CategorySource();
				Categories.LoadFromXml(childNode);
				break;
			case "order":
				Order = new IdValue();
				Order.LoadFromXml(childNode);
				break;
			case "tx":
				Text = new SeriesText();
				Text.ReadXml(childNode);
				break;
			case "val":
				Values = new ErrorAmount();
				Values.LoadFromXml(childNode);
				break;
			case "idx":
				Index = new IdValue();
				Index.LoadFromXml(childNode);
				break;
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		if (Index != null)
		{
			stringBuilder_0.Append(Index.ToXml("c:idx"));
		}
		if (Order != null)
		{
			stringBuilder_0.Append(Order.ToXml("c:order"));
		}
		if (Text != null)
		{
			stringBuilder_0.Append(Text.ToXml("c:tx"));
		}
		// No element name is passed for shape properties, unlike the other fields.
		if (ShapeProperties != null)
		{
			stringBuilder_0.Append(ShapeProperties.vmethod_5());
		}
		if (Categories != null)
		{
			stringBuilder_0.Append(Categories.ToXmlString("c:cat"));
		}
		if (Values != null)
		{
			stringBuilder_0.Append(Values.ToXmlString("c:val"));
		}
		// Written last, after the values, whatever its position in the source element.
		if (ExtList != null)
		{
			stringBuilder_0.Append(ExtList.ToXml("c:extLst"));
		}
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
