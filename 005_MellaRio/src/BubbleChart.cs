/*
 * Models a bubble chart group: optional settings, a list of series and a list of axis ids, loaded
 * from XML and written back as XML or bytes. ReadXml accepts children in any order, while ToXml
 * and ToBytes write them in one fixed order, so a round trip can reorder the input. The byte form
 * has no step for the extension list, which only the XML writer emits.
 */
using System.Collections.Generic;
using System.Xml;

class BubbleChart : ChartElement
{
	internal BooleanValue VaryColors;

	internal List<BubbleSeries> Series;

	internal DataLabels DataLabels;

	internal BooleanValue Bubble3D;

	internal BubbleScale BubbleScale;

	internal BooleanValue ShowNegBubbles;

	internal BubbleSizeRepresents SizeRepresents;

	internal List<IdValue> AxisIds;

	internal ExtensionList ExtList;

	/// <summary>
	/// Both lists start empty so ReadXml can append to them and both writers can loop over them
	/// without null checks.
	/// </summary>
	internal BubbleChart()
	{
		Series = new List<BubbleSeries>();
		AxisIds = new List<IdValue>();
	}

	internal override byte[] ToBytes()
	{
		vmethod_36(ElementIds.byte_354, VaryColors);
		foreach (BubbleSeries item in Series)
		{
			vmethod_36(ElementIds.byte_355, item);
		}
		vmethod_36(ElementIds.byte_356, DataLabels);
		vmethod_36(ElementIds.byte_357, Bubble3D);
		vmethod_36(ElementIds.byte_358, BubbleScale);
		vmethod_36(ElementIds.byte_359, ShowNegBubbles);
		vmethod_36(ElementIds.byte_360, SizeRepresents);
		foreach (IdValue item2 in AxisIds)
		{
			vmethod_36(ElementIds.byte_361, item2);
		}
		return class61_0.method_92();
	}

	internal override void ReadXml(XmlNode node)
	{
		BubbleSeries item = default(BubbleSeries);
		IdValue item2 = default(IdValue);
		base.ReadXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			// A single-value child replaces any earlier one of the same name, while ser and axId
			// children append in document order. Unknown names are skipped.
			switch (childNode.LocalName)
			{
			case "extLst":
				ExtList = new ExtensionList();
				ExtList.ReadXml(childNode);
				break;
			case "varyColors":
				VaryColors = new BooleanValue();
				VaryColors.ReadXml(childNode);
				break;
			case "axId":
				item2 = new IdValue();
				item2.LoadFromXml(childNode);
				AxisIds.Add(item2);
				break;
			case "bubble3D":
				Bubble3D = new BooleanValue();
				Bubble3D.ReadXml(childNode);
				break;
			case "bubbleScale":
				BubbleScale = new BubbleScale();
				BubbleScale.ReadXml(childNode);
				break;
			case "showNegBubbles":
				ShowNegBubbles = new BooleanValue();
				ShowNegBubbles.ReadXml(childNode);
				break;
			case "dLbls":
				DataLabels = new DataLabels();
				DataLabels.ReadXml(childNode);
				break;
			case "ser":
				item = new BubbleSeries();
				item.ReadXml(childNode);
				Series.Add(item);
				break;
			case "sizeRepresents":
				SizeRepresents = new BubbleSizeRepresents();
				SizeRepresents.ReadXml(childNode);
				break;
			}
		}
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		vmethod_39(VaryColors, "c:varyColors");
		foreach (BubbleSeries item in Series)
		{
			vmethod_39(item, "c:ser");
		}
		vmethod_39(DataLabels, "c:dLbls");
		vmethod_39(Bubble3D, "c:bubble3D");
		vmethod_39(BubbleScale, "c:bubbleScale");
		vmethod_39(ShowNegBubbles, "c:showNegBubbles");
		vmethod_39(SizeRepresents, "c:sizeRepresents");
		// Axis ids come after every series and setting, one c:axId per list entry, in list order.
		foreach (IdValue item2 in AxisIds)
		{
			vmethod_39(item2, "c:axId");
		}
		vmethod_39(ExtList, "c:extLst");
		stringBuilder_0.Append("</");
		stringBuilder_0.Append(elementName);
		stringBuilder_0.Append(">");
		return stringBuilder_0.ToString();
	}
}
