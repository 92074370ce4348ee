/*
 * Builds a cell from a parsed drawing element and fills its layout from the element's XML.
 * TryReadShape picks an objectFactory call from the item type, the object kind, ahlf and
 * isDeferred, then stores the cell in context.ahln and gives it a fresh RecordInfo.
 * ReadShapeChildren, ReadShapeStyle, ReadShapeAttributes, ReadTextProperties and
 * ReadBodyProperties all work through context.ahln, so TryReadShape must succeed first.
 * ReadShapeStyle creates the BorderSet that ReadShapeAttributes fills, and ReadShapeAttributes
 * hands child elements on to the deeper readers.
 */
using System;
using System.Drawing;
using System.Xml;

internal partial class ElementParser
{
	private bool TryReadShape(ParseContext2 context)
	{
		Cell4 cell = default(Cell4);
		// AllBorders is used whenever ahkj is null; otherwise angj derives the style from it.
		ColumnStyleKind styleKind = ColumnStyleKind.AllBorders;
		if (context.ahkj != null)
		{
			styleKind = ValueFormatter.angj(context.ahkj);
		}
		if (context.ahlq() == ItemType.Unknown)
		{
			if (context.ahlf == "")
			{
				// In the branches that call ahlp(), the cell is put into context.ahln before that
				// call.
				cell = objectFactory.vxo(context.ahlo());
				context.ahln = cell;
				context.ahlp();
			}
			else if (isDeferred)
			{
				// Each coordinate is scaled by 4000 and truncated, so ahks = 1.25 gives 5000.
				cell = objectFactory.vxo(context.ahlo(), styleKind, (int)(context.ahks * 4000.0), (int)(context.ahkt * 4000.0), (int)(context.ahku * 4000.0), (int)(context.ahkv * 4000.0));
			}
			else if (context.ahlo() == ObjectKind.None)
			{
				cell = objectFactory.vxo(ObjectKind.None);
				context.ahln = cell;
				context.ahlp();
				cell.fqq = new RecordInfo(true);
			}
			else if (context.ahlf == "")
			{
				cell = objectFactory.vxo(context.ahlo(), context.ahkm, context.ahkn, context.ahkk, context.ahkl, context.ahkx, context.ahkw);
				cell.fru(styleKind);
			}
			else
			{
				cell = objectFactory.vxo(context.ahlo(), styleKind, context.ahkm, context.ahkn, context.ahkk, context.ahkl, context.ahkq, context.ahkr, context.ahko, context.ahkp, (byte[])null);
			}
		}
		else if (context.ahlf == "")
		{
			cell = objectFactory.vxo(context.ahlq(), 0, 0, 0, 0);
			context.ahln = cell;
			context.ahlp();
		}
		else if (isDeferred)
		{
			// Unlike the call above, this passes ahkt before ahks and derives the last two values
			// from differences: ahkt = 0.5 and ahkv = 2.0 give (2.0 - 0.5) * 4000 = 6000.
			cell = objectFactory.vxy(context.ahlq(), (int)(context.ahkt * 4000.0), (int)(context.ahks * 4000.0), (int)((context.ahkv - context.ahkt) * 4000.0), (int)((context.ahku - context.ahks) * 4000.0));
		}
		else if (context.ahlf == "")
		{
			cell = objectFactory.vxo(context.ahlq(), context.ahkm, context.ahkn, context.ahkk, context.ahkl, context.ahkx, context.ahkw);
			cell.fru(styleKind);
		}
		else
		{
			// An oversized ahkm rejects the shape: false is returned, no cell is built and
			// context.ahln keeps its previous value.
			if (context.ahkm > 1048575)
			{
				return false;
			}
			// ahkq is clamped instead of rejected, so 2000000 becomes 1048575.
			if (context.ahkq > 1048575)
			{
				context.ahkq = 1048575;
			}
			cell = objectFactory.vxo(context.ahlq(), context.ahkm, context.ahkn, context.ahkk, context.ahkl, context.ahkq, context.ahkr, context.ahko, context.ahkp);
			cell.fsc().Visible(false);
			if (context.ahkj != null)
			{
				cell.fru(styleKind);
			}
		}
		context.ahln = cell;
		// Every successful path ends here, so the readers below can rely on context.ahln.fqq being
		// a new RecordInfo.
		cell.fqq = new RecordInfo(true);
		if (context.ahlo() == ObjectKind.Formula)
		{
			((FormulaRecord2)(object)cell).fwk().Modified(true);
		}
		return true;
	}

	private void ReadShapeChildren(XmlElement element, ParseContext2 context)
	{
		if (!TryReadShape(context))
		{
			return;
		}
		// When ahle is set, the element itself goes to ReadShapeStyle instead of its children.
		if (context.ahle)
		{
			ReadShapeStyle(element, context);
			return;
		}
		XmlNodeList childNodes = element.ChildNodes;
		int i = 0;
		while (i < childNodes.Count)
		{
			if (childNodes[i] is XmlElement)
			{
				ReadShapeStyle((XmlElement)childNodes[i], context);
			}
			i++;
		}
	}

	private void ReadShapeStyle(XmlElement element, ParseContext2 context)
	{
		CellLayout layout = context.ahln.fqq.ankd;
		string localName = element.LocalName;
		// nvGraphicFramePr and nvSpPr each replace kpc with a new BorderSet, so if both appear,
		// the later one's values win. nvSpPr also sets yiy.
		if (localName == "nvGraphicFramePr")
		{
			layout.kpc = new BorderSet();
			ReadShapeAttributes(element, context);
			return;
		}
		switch (localName)
		{
		case "nvSpPr":
			layout.kpc = new BorderSet();
			layout.kpc.yiy = true;
			ReadShapeAttributes(element, context);
			break;
		case "cNvPr":
			layout.kpd = XmlHelper.ElementToString(element);
			break;
		case "cNvCxnSpPr":
			layout.kpe = XmlHelper.ElementToString(element);
			break;
		case "spPr":
			layout.kpf = XmlHelper.ElementToString(element);
			break;
		}
	}

	private void ReadShapeAttributes(XmlElement element, ParseContext2 context)
	{
		// kpc must already be set, which ReadShapeStyle does just before calling here.
		BorderSet properties = context.ahln.fqq.ankd.kpc;
		foreach (XmlAttribute item in element.Attributes)
		{
			string attributeName = item.LocalName;
			string value = item.Value;
			if (attributeName == "name")
			{
				properties.yja = value;
				continue;
			}
			if (attributeName == "descr")
			{
				properties.yjb = value;
				// descr and hidden are both kept raw in the properties and passed to the cell
				// through frn and frr.
				context.ahln.frn(value);
				continue;
			}
			if (attributeName == "hidden")
			{
				properties.yjc = value;
				context.ahln.frr(value);
				continue;
			}
			if (attributeName == "")
			{
				properties.yjd = value;
			}
		}
		XmlNodeList childNodes = element.ChildNodes;
		bool hasGraphic = false;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			XmlElement childAsElement = (XmlElement)childNodes[i];
			string localName = childAsElement.LocalName;
			if (localName == "graphic")
			{
				properties.yjg = XmlHelper.ElementToString(childAsElement);
				// ReadTextProperties reads yjf, which only a cNvSpPr child creates. If graphic
				// comes before cNvSpPr, it sees no link at that point.
				ReadTextProperties(childAsElement, context);
				hasGraphic = true;
				continue;
			}
			switch (localName)
			{
			case "graphicFrameLocks":
			case "":
				properties.yje = new FillSettings();
				ReadBodyProperties(childAsElement, context);
				break;
			case "extLst":
				properties.yjh = XmlHelper.ElementToString(childAsElement);
				ReadSheetContent(childAsElement, context);
				CollectReferencedKeys(properties.yjh);
				break;
			case "cNvSpPr":
				properties.yjf = new ChartLink();
				ReadSheetElement(childAsElement, context);
				break;
			}
		}
		// Without a graphic child, fru receives null, replacing any style TryReadShape set on the
		// cell.
		if (!hasGraphic)
		{
			context.ahln.fru(null);
		}
	}

	private void ReadTextProperties(XmlElement element, ParseContext2 context)
	{
		ChartLink link = null;
		if (context.ahln.fqq.ankd.kpc != null)
		{
			link = context.ahln.fqq.ankd.kpc.yjf;
		}
		// Creates the fill holder on first use, so repeated calls reuse one spr9580 per cell.
		if (context.ahln.frt() == null)
		{
			context.ahln.fru(new spr9580(context.ahln.fty()));
		}
		spr9580 fill = context.ahln.frt();
		XmlNodeList childNodes = element.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)childNodes[i];
			string localName = xmlElement.LocalName;
			if (localName == "blipFill")
			{
				XmlTextReader reader = CreateElementReader(xmlElement);
				fill.atar.ataw = reader.GetAttribute("dpi");
				ColorReader colorReader = new ColorReader();
				ColorValue color = ColorConverter2.bbmd(reader, colorReader);
				fill.atar.atax = color;
				bool hasEffect = false;
				if (link != null && link.absf != null)
				{
					DefaultEffect effect = link.absf;
					if (effect.koq != null || effect.kos != null || effect.kot != null || effect.kor != null)
					{
						hasEffect = true;
					}
				}
				// If the link carries any of the four effect values, the shape format is left
				// unchanged.
				if (hasEffect)
				{
					continue;
				}
				ShapeFormat format = context.ahln.fsc();
				// GetAttribute returns null when dpi is absent, and null does not equal "", so a
				// missing dpi still reaches the fill color below.
				if (fill.atar.ataw == "")
				{
					format.Visible(false);
					continue;
				}
				format.FillColor(Color.FromArgb(color.ToRgbValue(colorPalette)));
				object alpha = colorReader.rhp(ColorKind2.Alpha);
				if (alpha != null)
				{
					// The alpha reading is divided by 100000.0, so 50000 gives an opacity of 0.5.
					format.Opacity((int)alpha / 100000.0);
				}
			}
			else if (localName == "tile")
			{
				XmlTextReader reader = CreateElementReader(xmlElement);
				fill.atat.ataw = reader.GetAttribute("ctm");
				// The color is read only when the element has content, so a self-closing tile
				// leaves atax unset.
				if (!reader.IsEmptyElement)
				{
					ColorReader colorReader = new ColorReader();
					ColorValue color = ColorConverter2.bbmd(reader, colorReader);
					fill.atat.atax = color;
				}
			}
			else if (localName == "extLst")
			{
				XmlTextReader reader = CreateElementReader(xmlElement);
				string text = reader.GetAttribute("ctm");
				fill.atas.ataw = text;
				SheetSection section = context.ahln.fwk();
				// xpa is given the ctm text only when it is non-empty.
				if (text != null && text != "")
				{
					section.PrepareTable().xpa(text);
				}
				if (!reader.IsEmptyElement)
				{
					ColorValue color = ColorConverter2.bbmd(reader, (ColorReader)null);
					fill.atas.atax = color;
					// The parsed color becomes xon only when xpc returns false for
					// RecordKind.Fill.
					if (!section.PrepareTable().xpc(RecordKind.Fill))
					{
						section.PrepareTable().xon = color;
					}
				}
			}
			else if (localName == "stretch")
			{
				XmlTextReader reader = CreateElementReader(xmlElement);
				fill.atau.ataw = reader.GetAttribute("dpi");
				if (!reader.IsEmptyElement)
				{
					fill.atau.atax = ColorConverter2.bbmd(reader, (ColorReader)null);
				}
			}
		}
	}

	private void ReadBodyProperties(XmlElement element, ParseContext2 context)
	{
		// settings stays null when no BorderSet exists. The children are still parsed but nothing
		// is stored on the properties.
		FillSettings settings = null;
		if (context.ahln.fqq.ankd.kpc != null)
		{
			settings = context.ahln.fqq.ankd.kpc.yje;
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
			if (localName == "noChangeAspect")
			{
				if (settings != null)
				{
					settings.upi = new TextFields();
				}
				ReadAttributes2(xmlElement, context);
			}
			else if (localName == "noMove" || localName == "noResize" || localName == "extLst")
			{
				if (settings != null)
				{
					// Each matching child overwrites upj, so only the last noMove, noResize or
					// extLst element's XML is kept.
					settings.upj = XmlHelper.ElementToString(xmlElement);
				}
				ReadChildElements(xmlElement, context);
			}
		}
	}
}
