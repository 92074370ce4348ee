/*
 * Builds a chart or drawing shape from an ImageInfo, then fills in the shape's title, layout, text
 * and gridline data from XML. ReadChartElements first calls CreateShape. CreateShape picks an avia
 * factory overload based on ahlv, isLoaded and whether ahmg() is ElementIndex.None, then stores
 * the shape in info.ahmd. The child readers reach the shape's ShapeRelation through
 * info.ahmd.OwningWorkbook.ankt, so CreateShape must succeed before any of them run. ReadTitle
 * sets relation.kpr, and ReadTextProperties and ReadLayout later read its geometry and layout
 * parts back from it.
 */
using System;
using System.Drawing;
using System.Xml;

internal partial class CellStyleXmlReader
{
	private bool CreateShape(ImageInfo info)
	{
		ChartShape shape;
		// TwoCell is the default anchor mode, and only a non-null ahkz replaces it.
		AnchorKind2 mode = AnchorKind2.TwoCell;
		if (info.ahkz != null)
		{
			mode = ValueFormatter.angz(info.ahkz);
		}
		if (info.ahmg() == ElementIndex.None)
		{
			if (info.ahlv == "line")
			{
				shape = avia.vyd(info.ahme());
				info.ahmd = shape;
				info.ahmf();
			}
			else if (isLoaded)
			{
				// In the loaded case, each of ahli through ahll is scaled by 4000 and truncated to
				// int, so 1.5 becomes 6000.
				shape = avia.vyd(info.ahme(), mode, (int)(info.ahli * 4000.0), (int)(info.ahlj * 4000.0), (int)(info.ahlk * 4000.0), (int)(info.ahll * 4000.0));
			}
			else if (info.ahme() == ElementKind4.Group)
			{
				shape = avia.vyd(ElementKind4.Group);
				info.ahmd = shape;
				info.ahmf();
				shape.OwningWorkbook = new ChangeHost(true);
			}
			else if (info.ahlv == "combo")
			{
				shape = avia.vyd(info.ahme(), info.ahlc, info.ahld, info.ahla, info.ahlb, info.ahln, info.ahlm);
				shape.ApplyMode(mode);
			}
			else
			{
				shape = avia.vyd(info.ahme(), mode, info.ahlc, info.ahld, info.ahla, info.ahlb, info.ahlg, info.ahlh, info.ahle, info.ahlf, (byte[])null);
			}
		}
		else if (info.ahlv == "scatter")
		{
			shape = avia.vyd(info.ahmg(), 0, 0, 0, 0);
			info.ahmd = shape;
			info.ahmf();
		}
		else if (isLoaded)
		{
			// The last two arguments are extents, not corners: the differences ahll - ahlj and
			// ahlk - ahli, each scaled by 4000. For example, ahlj 1.0 and ahll 2.5 give 6000. The
			// j values are passed before the i values.
			shape = avia.vyn(info.ahmg(), (int)(info.ahlj * 4000.0), (int)(info.ahli * 4000.0), (int)((info.ahll - info.ahlj) * 4000.0), (int)((info.ahlk - info.ahli) * 4000.0));
		}
		else if (info.ahlv == "bar3d")
		{
			shape = avia.vyd(info.ahmg(), info.ahlc, info.ahld, info.ahla, info.ahlb, info.ahln, info.ahlm);
			shape.ApplyMode(mode);
		}
		else
		{
			// A start value ahlc above 1048575 rejects the shape, and ReadChartElements then reads
			// nothing. An ahlg above that limit is clamped instead, so 2000000 becomes 1048575.
			if (info.ahlc > 1048575)
			{
				return false;
			}
			if (info.ahlg > 1048575)
			{
				info.ahlg = 1048575;
			}
			shape = avia.vyd(info.ahmg(), info.ahlc, info.ahld, info.ahla, info.ahlb, info.ahlg, info.ahlh, info.ahle, info.ahlf);
			shape.Margins.adgu(false);
			// Unlike the combo and bar3d branches, this branch applies mode only when ahkz was
			// supplied.
			if (info.ahkz != null)
			{
				shape.ApplyMode(mode);
			}
		}
		// Every branch reaching this point gets ahmd assigned here and a fresh ChangeHost
		// attached, including branches that already assigned them.
		info.ahmd = shape;
		shape.OwningWorkbook = new ChangeHost(true);
		// Comment shapes additionally get a flag set through their RecordNode view.
		if (info.ahme() == ElementKind4.Comment)
		{
			((RecordNode)(object)shape).fwz().vxf(true);
		}
		return true;
	}

	private void ReadChartElements(XmlElement element, ImageInfo info)
	{
		// False means no shape was created, so no child data is read.
		if (!CreateShape(info))
		{
			return;
		}
		// When ahlu is set, the element itself is dispatched as the single child, and its children
		// are not iterated.
		if (info.ahlu)
		{
			ReadChartChild(element, info);
			return;
		}
		XmlNodeList childNodes = element.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (childNodes[i] is XmlElement)
			{
				ReadChartChild((XmlElement)childNodes[i], info);
			}
		}
	}

	private void ReadChartChild(XmlElement element, ImageInfo info)
	{
		// relation is the ShapeRelation from the ChangeHost that CreateShape attached. Local names
		// not listed below are ignored.
		ShapeRelation relation = info.ahmd.OwningWorkbook.ankt;
		string localName = element.LocalName;
		XmlElement xmlElement = element;
		switch (localName)
		{
		case "title":
			relation.kpr = new ShapeStyle2();
			ReadTitle(xmlElement, info);
			break;
		// plotArea goes through the same reader as title and differs only in having yjn set to
		// true.
		case "plotArea":
			relation.kpr = new ShapeStyle2();
			relation.kpr.yjn = true;
			ReadTitle(xmlElement, info);
			break;
		case "majorGridlines":
			relation.kpt = ReaderHelper.mzb(xmlElement);
			break;
		case "minorGridlines":
			relation.kps = ReaderHelper.mzb(xmlElement);
			break;
		case "spPr":
			relation.kpu = ReaderHelper.mzb(xmlElement);
			break;
		}
	}

	private void ReadTitle(XmlElement element, ImageInfo info)
	{
		// title is the ShapeStyle2 that ReadChartChild created just before this call, so it is set
		// whenever ReadTitle is reached from there.
		ShapeStyle2 title = info.ahmd.OwningWorkbook.ankt.kpr;
		foreach (XmlAttribute item in element.Attributes)
		{
			string localName = item.LocalName;
			string value = item.Value;
			switch (localName)
			{
			// The t value also becomes the shape's Name, and the x value is also passed to
			// Reference.
			case "t":
				title.yjq = value;
				info.ahmd.Name = value;
				break;
			case "x":
				title.yjr = value;
				info.ahmd.Reference(value);
				break;
			case "y":
				title.yjs = value;
				break;
			case "overlay":
				title.yjp = value;
				break;
			}
		}
		// flag records whether a tx child appeared. Without one, the page setup is cleared at the
		// end.
		bool flag = false;
		XmlNodeList childNodes = element.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)childNodes[i];
			string localName2 = xmlElement.LocalName;
			switch (localName2)
			{
			case "tx":
				title.yjv = ReaderHelper.mzb(xmlElement);
				ReadTextProperties(xmlElement, info);
				flag = true;
				break;
			case "layout":
				title.yjt = new TextBodyInfo();
				ReadLayout(xmlElement, info);
				break;
			case "spPr":
				title.yju = new GeometryInfo();
				ParseChildElements(xmlElement, info);
				break;
			case "txPr":
				title.yjw = ReaderHelper.mzb(xmlElement);
				// yjw must be stored before RegisterMatchingKeys receives it.
				LoadSheetPart(xmlElement, info);
				RegisterMatchingKeys(title.yjw);
				break;
			}
		}
		if (!flag)
		{
			info.ahmd.AssignPageSetup(null);
		}
	}

	private void ReadTextProperties(XmlElement element, ImageInfo info)
	{
		GeometryInfo geometry = null;
		// geometry stays null when there is no title style. The border check below is then false,
		// and the fill colour is applied.
		if (info.ahmd.OwningWorkbook.ankt.kpr != null)
		{
			geometry = info.ahmd.OwningWorkbook.ankt.kpr.yju;
		}
		// The BorderFormat is created from Flags() only if none exists yet, so each branch below
		// writes into the same object.
		if (info.ahmd.FetchPageSetup() == null)
		{
			info.ahmd.AssignPageSetup(new BorderFormat(info.ahmd.Flags()));
		}
		BorderFormat textBlock = info.ahmd.FetchPageSetup();
		XmlNodeList childNodes = element.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			XmlElement child = (XmlElement)childNodes[i];
			string localName = child.LocalName;
			if (localName == "solidFill")
			{
				XmlTextReader fillReader = CreateElementReader(child);
				textBlock.atbi.atbn = fillReader.GetAttribute("fontId");
				PairList values = new PairList();
				ThemeColor color = StyleSheetReader2.bbmv(fillReader, values);
				textBlock.atbi.atbo = color;
				bool hasBorder = false;
				if (geometry != null && geometry.absu != null)
				{
					CellRecord record = geometry.absu;
					// A non-null value in any of the four record parts counts as a border, which
					// suppresses the shape fill.
					hasBorder = record.kpf != null || record.kph != null || record.kpi != null || record.kpg != null;
				}
				if (!hasBorder)
				{
					FillOptions fill = info.ahmd.Margins;
					fill.adgu(Color.FromArgb(color.ResolveRgb(themeColors)));
					object alpha = values.GetValue(CacheKind.Alpha);
					if (alpha != null)
					{
						// The alpha value is divided by 100000, so 50000 becomes 0.5.
						fill.adha((int)alpha / 100000.0);
					}
				}
			}
			else if (localName == "rich")
			{
				XmlTextReader richReader = CreateElementReader(child);
				textBlock.atbk.atbn = richReader.GetAttribute("fontId");
				if (!richReader.IsEmptyElement)
				{
					PairList richValues = new PairList();
					textBlock.atbk.atbo = StyleSheetReader2.bbmv(richReader, richValues);
				}
			}
			else if (localName == "defRPr")
			{
				XmlTextReader defaultReader = CreateElementReader(child);
				string attribute = defaultReader.GetAttribute("fontId");
				textBlock.atbj.atbn = attribute;
				CellValueSource source = info.ahmd.Options();
				// A null or empty fontId leaves the source font unchanged.
				if (attribute != null && attribute != "")
				{
					source.vxd().xpp(attribute);
				}
				if (!defaultReader.IsEmptyElement)
				{
					ThemeColor defaultColor = StyleSheetReader2.bbmv(defaultReader, (PairList)null);
					textBlock.atbj.atbo = defaultColor;
					// The default colour becomes the source's xpc only when xpr(RecordFlag.Font)
					// returns false.
					if (!source.vxd().xpr(RecordFlag.Font))
					{
						source.vxd().xpc = defaultColor;
					}
				}
			}
			else if (localName == "ln")
			{
				XmlTextReader lineReader = CreateElementReader(child);
				textBlock.atbl.atbn = lineReader.GetAttribute("fontId");
				if (!lineReader.IsEmptyElement)
				{
					textBlock.atbl.atbo = StyleSheetReader2.bbmv(lineReader, (PairList)null);
				}
			}
		}
	}

	private void ReadLayout(XmlElement element, ImageInfo info)
	{
		TextBodyInfo layout = null;
		if (info.ahmd.OwningWorkbook.ankt.kpr != null)
		{
			layout = info.ahmd.OwningWorkbook.ankt.kpr.yjt;
		}
		XmlNodeList childNodes = element.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)childNodes[i];
			string localName = xmlElement.LocalName;
			switch (localName)
			{
			case null:
				if (layout != null)
				{
					layout.upx = new DocumentProperties();
				}
				ReadNamedAttributes(xmlElement, info);
				break;
			// The mzb result is stored only when a layout object exists, but ReadNamedChildren
			// runs either way.
			case "x":
				if (layout != null)
				{
					layout.upy = ReaderHelper.mzb(xmlElement);
				}
				ReadNamedChildren(xmlElement, info);
				break;
			}
		}
	}
}
