/*
 * Carries one chart trendline's settings, with each child element in its own field, and writes
 * them as XML or through the base class's id-keyed calls. ReadXml takes the children in any order,
 * and a repeated child replaces the earlier one. ToXml writes the fields in a fixed order and
 * leaves out absent ones. ToBytes passes every field except ExtLst, null ones included.
 */
using System;
using System.Xml;

internal class Trendline : ChartElement
{
	internal ShapeProperties ShapeProps;
	internal TrendlineType TrendlineTypeValue;
	internal IntValueElement Order;
	internal LongValueElement Period;
	internal LayoutValue Forward;
	internal LayoutValue Backward;
	internal LayoutValue Intercept;
	internal BooleanValue DisplayRSquared;
	internal BooleanValue DisplayEquation;
	internal ChartTitle Label;
	internal ExtensionList ExtLst;

	internal override byte[] ToBytes()
	{
		// The name text in string_0 goes first, then the fields in the same order ToXml uses.
		base.vmethod_34(ElementIds.byte_297, this.string_0);
		base.method_11(ElementIds.byte_298, this.ShapeProps);
		base.vmethod_36(ElementIds.byte_299, this.TrendlineTypeValue);
		base.vmethod_36(ElementIds.byte_300, this.Order);
		base.vmethod_36(ElementIds.byte_301, this.Period);
		base.vmethod_36(ElementIds.byte_302, this.Forward);
		base.vmethod_36(ElementIds.byte_303, this.Backward);
		base.vmethod_36(ElementIds.byte_304, this.Intercept);
		base.vmethod_36(ElementIds.byte_305, this.DisplayRSquared);
		base.vmethod_36(ElementIds.byte_306, this.DisplayEquation);
		base.vmethod_36(ElementIds.byte_307, this.Label);
		return this.class61_0.method_92();
	}

	/// <summary>
	/// Children are matched by LocalName and unknown ones are ignored. Fields for absent children
	/// keep their previous values, which are null on a new object.
	/// </summary>
	internal override void ReadXml(XmlNode node)
	{
		base.vmethod_7(node);
		foreach (XmlNode child in node.ChildNodes)
		{
			switch (child.LocalName)
			{
			case "trendlineType":
				this.TrendlineTypeValue = new TrendlineType();
				this.TrendlineTypeValue.LoadFromXml(child);
				break;
			case "extLst":
				this.ExtLst = new ExtensionList();
				this.ExtLst.vmethod_7(child);
				break;
			case "spPr":
				this.ShapeProps = new ShapeProperties();
				this.ShapeProps.ParseXml(child);
				break;
			case "order":
				this.Order = new IntValueElement();
				this.Order.LoadFromXml(child);
				break;
			case "backward":
				this.Backward = new LayoutValue();
				this.Backward.ReadFromXml(child);
				break;
			case "name":
				// Only the inner text of the name element is kept, in the base field string_0.
				this.string_0 = child.InnerText;
				break;
			case "trendlineLbl":
				this.Label = new ChartTitle();
				this.Label.LoadFromXml(child);
				break;
			case "forward":
				this.Forward = new LayoutValue();
				this.Forward.ReadFromXml(child);
				break;
			case "period":
				this.Period = new LongValueElement();
				this.Period.LoadFromXml(child);
				break;
			case "dispEq":
				// dispEq and dispRSqr fill separate fields. ToXml writes dispRSqr before dispEq
				// regardless of input order.
				this.DisplayEquation = new BooleanValue();
				this.DisplayEquation.vmethod_7(child);
				break;
			case "dispRSqr":
				this.DisplayRSquared = new BooleanValue();
				this.DisplayRSquared.vmethod_7(child);
				break;
			case "intercept":
				this.Intercept = new LayoutValue();
				this.Intercept.ReadFromXml(child);
				break;
			}
		}
	}

	/// <summary>
	/// The order is fixed: name, spPr, trendlineType, order, period, forward, backward, intercept,
	/// dispRSqr, dispEq, trendlineLbl, extLst. A name read last therefore still comes out first.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(elementName);
		this.stringBuilder_0.Append(">");
		// No c:name element is written when no name was read.
		if (this.string_0 != null)
		{
			// xml:space="preserve" is added only for a space or a newline: "Linear fit" gets it,
			// "Trend" does not.
			if (-1 != this.string_0.IndexOf(' ') || -1 != this.string_0.IndexOf('\n'))
			{
				this.stringBuilder_0.Append("<c:name xml:space=\"preserve\">");
			}
			else
			{
				this.stringBuilder_0.Append("<c:name>");
			}
			// The name is appended with its markup characters escaped.
			this.stringBuilder_0.Append(this.string_0.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
			this.stringBuilder_0.Append("</c:name>");
		}
		if (this.ShapeProps != null)
		{
			// ShapeProperties supplies its own tag, so no element name is passed.
			this.stringBuilder_0.Append(this.ShapeProps.vmethod_5());
		}
		if (this.TrendlineTypeValue != null)
		{
			this.stringBuilder_0.Append(this.TrendlineTypeValue.ToXmlString("c:trendlineType"));
		}
		if (this.Order != null)
		{
			this.stringBuilder_0.Append(this.Order.ToXmlString("c:order"));
		}
		if (this.Period != null)
		{
			this.stringBuilder_0.Append(this.Period.ToXmlString("c:period"));
		}
		if (this.Forward != null)
		{
			this.stringBuilder_0.Append(this.Forward.ToXmlString("c:forward"));
		}
		if (this.Backward != null)
		{
			this.stringBuilder_0.Append(this.Backward.ToXmlString("c:backward"));
		}
		if (this.Intercept != null)
		{
			this.stringBuilder_0.Append(this.Intercept.ToXmlString("c:intercept"));
		}
		if (this.DisplayRSquared != null)
		{
			this.stringBuilder_0.Append(this.DisplayRSquared.vmethod_6("c:dispRSqr"));
		}
		if (this.DisplayEquation != null)
		{
			this.stringBuilder_0.Append(this.DisplayEquation.vmethod_6("c:dispEq"));
		}
		if (this.Label != null)
		{
			this.stringBuilder_0.Append(this.Label.ToXmlString("c:trendlineLbl"));
		}
		if (this.ExtLst != null)
		{
			this.stringBuilder_0.Append(this.ExtLst.vmethod_6("c:extLst"));
		}
		this.stringBuilder_0.Append("</");
		this.stringBuilder_0.Append(elementName);
		this.stringBuilder_0.Append(">");
		return this.stringBuilder_0.ToString();
	}
}
