/*
 * Holds the chart's top-level parts, such as title, 3D view, floor and walls, plot area and
 * legend, each as its own element object. LoadFromXml fills the fields by matching child node
 * local names. ToXml writes the fields that are set back under "c:"-prefixed tags. ToBytes writes
 * each field under its own ElementIds tag. All three paths visit the fields in the same fixed
 * order, so the output order does not depend on the order of the input.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// ChartX_chart.
/// </summary>
internal class ChartElement2 : ChartElement
{
	/// <summary>
	/// Each field stays null unless LoadFromXml meets a child with the matching local name, and
	/// ToXml skips any field that is still null.
	/// </summary>
	internal Title2 Title;

	internal BooleanValue AutoTitleDeleted;

	internal PivotFormatList PivotFormats;

	internal View3D View3D;

	internal Surface Floor;

	internal Surface SideWall;

	internal Surface BackWall;

	internal PlotArea PlotArea;

	internal Legend Legend;

	internal BooleanValue PlotVisOnly;

	internal DisplayBlanks DisplayBlanksAs;

	internal BooleanValue ShowDataLabelsOverMax;

	internal ExtensionList ExtensionList;

	/// <summary>
	/// Convert class to stream.
	/// </summary>
	/// <returns>The byte array to be converteded.</returns>
	internal override byte[] ToBytes()
	{
		// Fields are written in the same sequence as ToXml, each under a distinct tag byte from
		// byte_623 through byte_635.
		vmethod_36(ElementIds.byte_623, Title);
		vmethod_36(ElementIds.byte_624, AutoTitleDeleted);
		vmethod_36(ElementIds.byte_625, PivotFormats);
		vmethod_36(ElementIds.byte_626, View3D);
		vmethod_36(ElementIds.byte_627, Floor);
		vmethod_36(ElementIds.byte_628, SideWall);
		vmethod_36(ElementIds.byte_629, BackWall);
		// Copies this element's buffer label into the plot area's buffer before writing it.
		// PlotArea is dereferenced here with no null check, so ToBytes expects a plot area to have
		// been loaded.
		PlotArea.class61_0.label = class61_0.label;
		vmethod_36(ElementIds.byte_630, PlotArea);
		vmethod_36(ElementIds.byte_631, Legend);
		vmethod_36(ElementIds.byte_632, PlotVisOnly);
		vmethod_36(ElementIds.byte_633, DisplayBlanksAs);
		vmethod_36(ElementIds.byte_634, ShowDataLabelsOverMax);
		vmethod_36(ElementIds.byte_635, ExtensionList);
		return class61_0.GetTrimmedBuffer();
	}

	/// <summary>
	/// Read info from XML file.
	/// </summary>
	/// <param name="node">XmlNode which is to be parsed.</param>
	internal override void LoadFromXml(XmlNode node)
	{
		// A null node leaves every field as it was.
		if (node == null)
		{
			return;
		}

		base.LoadFromXml(node);
		// Matching uses LocalName, so the namespace prefix in the source does not matter. Unknown
		// children are ignored, and a repeated child such as a second floor replaces the earlier
		// object with the later one.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.LocalName)
			{
			case "title":
				Title = new Title2();
				Title.LoadFromXml(childNode);
				break;
			case "autoTitleDeleted":
				AutoTitleDeleted = new BooleanValue();
				AutoTitleDeleted.LoadFromXml(childNode);
				break;
			case "pivotFmts":
				PivotFormats = new PivotFormatList();
				PivotFormats.LoadFromXml(childNode);
				break;
			case "view3D":
				View3D = new View3D();
				View3D.LoadFromXml(childNode);
				break;
			case "floor":
				Floor = new Surface();
				Floor.LoadFromXml(childNode);
				break;
			case "sideWall":
				SideWall = new Surface();
				SideWall.LoadFromXml(childNode);
				break;
			case "backWall":
				BackWall = new Surface();
				BackWall.LoadFromXml(childNode);
				break;
			case "plotArea":
				PlotArea = new PlotArea();
				PlotArea.LoadFromXml(childNode);
				break;
			case "legend":
				Legend = new Legend();
				Legend.LoadFromXml(childNode);
				break;
			case "plotVisOnly":
				PlotVisOnly = new BooleanValue();
				PlotVisOnly.LoadFromXml(childNode);
				break;
			case "dispBlanksAs":
				DisplayBlanksAs = new DisplayBlanks();
				DisplayBlanksAs.LoadFromXml(childNode);
				break;
			case "showDLblsOverMax":
				ShowDataLabelsOverMax = new BooleanValue();
				ShowDataLabelsOverMax.LoadFromXml(childNode);
				break;
			case "extLst":
				ExtensionList = new ExtensionList();
				ExtensionList.LoadFromXml(childNode);
				break;
			}
		}
	}

	/// <summary>
	/// Get chart as XmlNode's OuterXml by native name.
	/// </summary>
	/// <param name="name">Name of result XmlNode.</param>
	/// <returns>XmlNode's OuterXml.</returns>
	internal override string ToXml(string name)
	{
		// The wrapper tag uses the name the caller passes, while the children get fixed c: names.
		// For example, a chart with only a title and a legend yields the wrapper holding c:title
		// followed by c:legend.
		this.stringBuilder_0.Append("<");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");

		if (this.Title != null)
		{
			this.stringBuilder_0.Append(this.Title.ToXml("c:title"));
		}
		if (this.AutoTitleDeleted != null)
		{
			this.stringBuilder_0.Append(this.AutoTitleDeleted.ToXml("c:autoTitleDeleted"));
		}
		if (this.PivotFormats != null)
		{
			this.stringBuilder_0.Append(this.PivotFormats.ToXml("c:pivotFmts"));
		}
		if (this.View3D != null)
		{
			this.stringBuilder_0.Append(this.View3D.ToXml("c:view3D"));
		}
		if (this.Floor != null)
		{
			this.stringBuilder_0.Append(this.Floor.ToXml("c:floor"));
		}
		if (this.SideWall != null)
		{
			this.stringBuilder_0.Append(this.SideWall.ToXml("c:sideWall"));
		}
		if (this.BackWall != null)
		{
			this.stringBuilder_0.Append(this.BackWall.ToXml("c:backWall"));
		}
		if (this.PlotArea != null)
		{
			this.stringBuilder_0.Append(this.PlotArea.ToXml("c:plotArea"));
		}
		if (this.Legend != null)
		{
			this.stringBuilder_0.Append(this.Legend.ToXml("c:legend"));
		}
		if (this.PlotVisOnly != null)
		{
			this.stringBuilder_0.Append(this.PlotVisOnly.ToXml("c:plotVisOnly"));
		}
		if (this.DisplayBlanksAs != null)
		{
			this.stringBuilder_0.Append(this.DisplayBlanksAs.ToXml("c:dispBlanksAs"));
		}
		if (this.ShowDataLabelsOverMax != null)
		{
			this.stringBuilder_0.Append(this.ShowDataLabelsOverMax.ToXml("c:showDLblsOverMax"));
		}
		if (this.ExtensionList != null)
		{
			this.stringBuilder_0.Append(this.ExtensionList.ToXml("c:extLst"));
		}

		this.stringBuilder_0.Append("</");
		this.stringBuilder_0.Append(name);
		this.stringBuilder_0.Append(">");

		return this.stringBuilder_0.ToString();
	}
}
