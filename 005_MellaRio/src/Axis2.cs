/*
 * Holds one chart axis's settings as optional child objects, each of which stays null until its
 * element is read. ReadXml walks the node's children by local name and creates a new child object
 * for each recognised element, which then parses itself. Unknown names are skipped, and a repeated
 * name replaces the object read before it. ToXml writes the non-null children back inside the
 * given element name in a fixed order. GetBytes writes them through the shared base writer under
 * numeric element ids, in nearly the same order.
 */
using System.Drawing.Text;
using System.Xml;
using TR = System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio;

internal class Axis2 : ChartElement
{
	/// <summary>
	/// Filled from the axId child and written as c:axId. CrossAxisId holds the value read from
	/// crossAx the same way.
	/// </summary>
	internal IdValue AxisId;

	/// <summary>
	/// Nested element carrying log base, orientation and the max/min bounds (see Scaling).
	/// </summary>
	internal Scaling Scaling;

	internal BooleanValue Deleted;

	internal AxisPosition AxisPosition;

	internal Gridlines MajorGridlines;

	internal Gridlines MinorGridlines;

	internal Title2 Title;

	internal NumberFormat2 NumberFormat;

	internal TickMarkSetting MajorTickMark;

	internal TickMarkSetting MinorTickMark;

	internal TickLabelPositionSetting TickLabelPosition;

	internal ShapeProperties ShapeFormat;

	internal TextBody TextFormat;

	internal IdValue CrossAxisId;

	internal CrossesSetting Crosses;

	/// <summary>
	/// A LayoutValue. Unlike the other children it is read with ReadFromXml and written with
	/// ToXmlString.
	/// </summary>
	internal LayoutValue CrossesAt;

	/// <summary>
	/// Null unless tickLblSkip was present. Even when present, SkipInterval.ToXml returns an empty
	/// string if no val was read, so nothing is emitted.
	/// </summary>
	internal SkipInterval TickLabelSkip;

	internal SkipInterval TickMarkSkip;

	internal ExtensionList Extensions;

	/// <summary>
	/// Each child goes into the same writer in sequence. WriteElement and WriteShapeProperties
	/// receive the field even when it is null. The bytes returned are whatever the writer has
	/// accumulated.
	/// </summary>
	internal override byte[] GetBytes()
	{
		this.WriteElement(ElementIds.AxisId, this.AxisId);
		this.WriteElement(ElementIds.AxisScaling, this.Scaling);
		this.WriteElement(ElementIds.AxisDelete, this.Deleted);
		this.WriteElement(ElementIds.AxisPosition, this.AxisPosition);
		this.WriteElement(ElementIds.AxisMajorGridlines, this.MajorGridlines);
		this.WriteElement(ElementIds.AxisMinorGridlines, this.MinorGridlines);
		this.WriteElement(ElementIds.AxisTitle, this.Title);
		this.WriteElement(ElementIds.AxisNumberFormat, this.NumberFormat);
		this.WriteElement(ElementIds.AxisMajorTickMark, this.MajorTickMark);
		this.WriteElement(ElementIds.AxisMinorTickMark, this.MinorTickMark);
		this.WriteElement(ElementIds.AxisTickLabelPosition, this.TickLabelPosition);
		this.WriteShapeProperties(ElementIds.AxisShapeProperties, this.ShapeFormat);
		this.WriteElement(ElementIds.AxisTextProperties, this.TextFormat);
		this.WriteElement(ElementIds.AxisCrossAxis, this.CrossAxisId);
		this.WriteElement(ElementIds.AxisCrosses, this.Crosses);
		this.WriteElement(ElementIds.AxisCrossesAt, this.CrossesAt);
		this.WriteElement(ElementIds.AxisTickLabelSkip, this.TickLabelSkip);
		this.WriteElement(ElementIds.AxisTickMarkSkip, this.TickMarkSkip);
		return this.writer.ToArray();
	}

	internal override void ReadXml(XmlNode node)
	{
		// The base class reads the node first. Only then are the children dispatched.
		base.ReadXml(node);
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			// Matching on LocalName ignores the namespace prefix, so c:axId and axId both land in
			// the first case.
			switch (xmlNode.LocalName)
			{
			case "axId":
				this.AxisId = new IdValue();
				this.AxisId.LoadFromXml(xmlNode);
				break;
			case "scaling":
				this.Scaling = new Scaling();
				this.Scaling.ReadXml(xmlNode);
				break;
			case "delete":
				this.Deleted = new BooleanValue();
				this.Deleted.ReadXml(xmlNode);
				break;
			case "axPos":
				this.AxisPosition = new AxisPosition();
				this.AxisPosition.ReadXml(xmlNode);
				break;
			case "majorGridlines":
				this.MajorGridlines = new Gridlines();
				this.MajorGridlines.ReadXml(xmlNode);
				break;
			case "minorGridlines":
				this.MinorGridlines = new Gridlines();
				this.MinorGridlines.ReadXml(xmlNode);
				break;
			case "title":
				this.Title = new Title2();
				this.Title.ReadXml(xmlNode);
				break;
			case "numFmt":
				this.NumberFormat = new NumberFormat2();
				this.NumberFormat.ReadXml(xmlNode);
				break;
			case "majorTickMark":
				this.MajorTickMark = new TickMarkSetting();
				this.MajorTickMark.ReadXml(xmlNode);
				break;
			case "minorTickMark":
				this.MinorTickMark = new TickMarkSetting();
				this.MinorTickMark.ReadXml(xmlNode);
				break;
			case "tickLblPos":
				this.TickLabelPosition = new TickLabelPositionSetting();
				this.TickLabelPosition.ReadXml(xmlNode);
				break;
			case "spPr":
				this.ShapeFormat = new ShapeProperties();
				this.ShapeFormat.ParseXml(xmlNode);
				break;
			case "txPr":
				// The text body is created with the name a:txPr, but ToXml passes c:txPr when
				// writing it.
				this.TextFormat = new TextBody("a:txPr");
				this.TextFormat.LoadXml(xmlNode);
				break;
			case "crossAx":
				this.CrossAxisId = new IdValue();
				this.CrossAxisId.LoadFromXml(xmlNode);
				break;
			case "crosses":
				this.Crosses = new CrossesSetting();
				this.Crosses.ReadXml(xmlNode);
				break;
			case "crossesAt":
				this.CrossesAt = new LayoutValue();
				this.CrossesAt.ReadFromXml(xmlNode);
				break;
			case "tickLblSkip":
				this.TickLabelSkip = new SkipInterval();
				this.TickLabelSkip.ReadXml(xmlNode);
				break;
			case "tickMarkSkip":
				this.TickMarkSkip = new SkipInterval();
				this.TickMarkSkip.ReadXml(xmlNode);
				break;
			case "extLst":
				this.Extensions = new ExtensionList();
				this.Extensions.ReadXml(xmlNode);
				break;
			}
		}
	}

	/// <summary>
	/// Appends to the inherited builder: an opening tag, each non-null child under its c: name,
	/// then the closing tag. It returns the builder's full content.
	/// </summary>
	internal override string ToXml(string elementName)
	{
		base.xmlBuilder.Append("<");
		base.xmlBuilder.Append(elementName);
		base.xmlBuilder.Append(">");
		if (this.AxisId != null)
		{
			base.xmlBuilder.Append(this.AxisId.ToXml("c:axId"));
		}
		if (this.Scaling != null)
		{
			base.xmlBuilder.Append(this.Scaling.ToXml("c:scaling"));
		}
		if (this.Deleted != null)
		{
			base.xmlBuilder.Append(this.Deleted.ToXml("c:delete"));
		}
		if (this.AxisPosition != null)
		{
			base.xmlBuilder.Append(this.AxisPosition.ToXml("c:axPos"));
		}
		if (this.MajorGridlines != null)
		{
			base.xmlBuilder.Append(this.MajorGridlines.ToXml("c:majorGridlines"));
		}
		if (this.MinorGridlines != null)
		{
			base.xmlBuilder.Append(this.MinorGridlines.ToXml("c:minorGridlines"));
		}
		if (this.Title != null)
		{
			base.xmlBuilder.Append(this.Title.ToXml("c:title"));
		}
		if (this.NumberFormat != null)
		{
			base.xmlBuilder.Append(this.NumberFormat.ToXml("c:numFmt"));
		}
		if (this.MajorTickMark != null)
		{
			base.xmlBuilder.Append(this.MajorTickMark.ToXml("c:majorTickMark"));
		}
		if (this.MinorTickMark != null)
		{
			base.xmlBuilder.Append(this.MinorTickMark.ToXml("c:minorTickMark"));
		}
		if (this.TickLabelPosition != null)
		{
			base.xmlBuilder.Append(this.TickLabelPosition.ToXml("c:tickLblPos"));
		}
		if (this.ShapeFormat != null)
		{
			// Shape properties produce their markup through GetElementName, so no element name is
			// passed here.
			base.xmlBuilder.Append(this.ShapeFormat.GetElementName());
		}
		if (this.TextFormat != null)
		{
			base.xmlBuilder.Append(this.TextFormat.ToXml("c:txPr"));
		}
		if (this.CrossAxisId != null)
		{
			base.xmlBuilder.Append(this.CrossAxisId.ToXml("c:crossAx"));
		}
		if (this.Crosses != null)
		{
			base.xmlBuilder.Append(this.Crosses.ToXml("c:crosses"));
		}
		if (this.CrossesAt != null)
		{
			// CrossesAt is serialised with ToXmlString, matching the ReadFromXml call used to load
			// it.
			base.xmlBuilder.Append(this.CrossesAt.ToXmlString("c:crossesAt"));
		}
		if (this.TickLabelSkip != null)
		{
			base.xmlBuilder.Append(this.TickLabelSkip.ToXml("c:tickLblSkip"));
		}
		if (this.TickMarkSkip != null)
		{
			base.xmlBuilder.Append(this.TickMarkSkip.ToXml("c:tickMarkSkip"));
		}
		if (this.Extensions != null)
		{
			base.xmlBuilder.Append(this.Extensions.ToXml("c:extLst"));
		}
		base.xmlBuilder.Append("</");
		base.xmlBuilder.Append(elementName);
		base.xmlBuilder.Append(">");
		return base.xmlBuilder.ToString();
	}
}
