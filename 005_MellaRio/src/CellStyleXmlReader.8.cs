using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

internal partial class CellStyleXmlReader
{
	/// <summary>
	/// Returns true when ahme gives Linked, Referenced, Inline or Keyed, or when ahmg is zero.
	/// Otherwise, if ahmb is not Custom, an Unknown index from angb gives false, and an index that
	/// anha maps back to the same ahmb gives true. Every other case returns whether ahme reports
	/// None. Example: ahmb Custom with a nonzero ahmg and one of the four kinds absent reaches the
	/// final None check.
	/// </summary>
	private bool IsPlainFormat(ImageInfo info)
	{
		info.ahme();
		ElementKind4 kind = info.ahme();
		switch (kind)
		{
		case ElementKind4.Linked:
		case ElementKind4.Referenced:
		case ElementKind4.Inline:
		case ElementKind4.Keyed:
			return true;
		}
		if (info.ahmg() == 0)
		{
			return true;
		}
		if (info.ahmb != ElementKind.Custom)
		{
			// Only values of ahmb that convert to an index and back unchanged count as plain here.
			ElementIndex index = ValueFormatter.angb(info.ahmb);
			if (index == ElementIndex.Unknown)
			{
				return false;
			}
			if (ValueFormatter.anha(index) == info.ahmb)
			{
				return true;
			}
		}
		return info.ahme() == ElementKind4.None;
	}

	/// <summary>
	/// Reads the attributes of each rule element below the specified element.
	/// </summary>
	/// <param name="element">Xml element holding the rules</param>
	/// <param name="info">Element description to fill</param>
	private void ReadFormatChildren(XmlElement element, ImageInfo info)
	{
		XmlNodeList xmlNodeList = XmlNodeHelper.bayd(element, "cfRule", elementPrefix);
		int i = 0;
		XmlElement xmlElement = null;
		string type = default(string);
		// Each cfRule element overwrites the same four fields, so with several rules the
		// attributes of the last one remain; an empty list leaves info untouched.
		while (i < xmlNodeList.Count)
		{
			xmlElement = (XmlElement)xmlNodeList[i];
			if (xmlElement != null)
			{
				type = ValueFormatter.angc((XmlNode)xmlElement, SRConst.AttrTypeName);
				info.ahlw = type;
				info.ahly = ValueFormatter.angc((XmlNode)xmlElement, SRConst.AttrPriority);
				info.ahlx = ValueFormatter.angc((XmlNode)xmlElement, SRConst.AttrStopIfTrue);
				info.ahlz = ValueFormatter.angc((XmlNode)xmlElement, SRConst.AttrAboveAverageName);
			}
			i++;
		}
	}

	private void ReadChildElements(XmlElement element, ImageInfo info)
	{
		// When ahlu is set the element itself is handled and its children are not visited.
		if (info.ahlu)
		{
			ReadElement(element, info);
			return;
		}
		IEnumerator enumerator = element.GetEnumerator();
		while (true)
		{
			if (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				// Children are tried in document order, non-element nodes are skipped, and the
				// walk stops at the first child ReadElement recognizes, so later siblings are
				// ignored.
				if (current is XmlElement && ReadElement((XmlElement)current, info))
				{
					return;
				}
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// Dispatches on the local name only, so the namespace prefix does not matter. It returns true
	/// whenever the name matched, even if the handler then found nothing to read;
	/// ElementFormattingName and ElementIconSet share ReadFormatProperties.
	/// </summary>
	private bool ReadElement(XmlElement element, ImageInfo info)
	{
		string localName = element.LocalName;
		if (localName == SRConst.ElementFormattingRules)
		{
			ReadFormatKey(element, info);
			return true;
		}
		if (localName == SRConst.ElementFormattingItem)
		{
			ReadStyleElement(element, info);
			return true;
		}
		if (localName == SRConst.ElementFormattingName)
		{
			ReadFormatProperties(element, info);
			return true;
		}
		if (localName == SRConst.ElementFormattingEnd)
		{
			info.ahmf(ElementKind4.None);
			return true;
		}
		if (localName == SRConst.ElementIconSet)
		{
			ReadFormatProperties(element, info);
			return true;
		}
		return false;
	}

	private void ReadFormatProperties(XmlElement element, ImageInfo info)
	{
		// A color scale whose cfvo type equals AttrDataBar marks the kind Inline and ends the
		// method before any color is read.
		XmlElement xmlElement = ValueFormatter.angb((XmlNode)element, SRConst.ElementColorScale);
		if (xmlElement != null)
		{
			XmlElement xmlElement2 = ValueFormatter.angb((XmlNode)xmlElement, SRConst.ElementCfvo);
			if (xmlElement2 != null)
			{
				string attribute = ValueFormatter.angc((XmlNode)xmlElement2, SRConst.AttrTypeName);
				if (attribute == SRConst.AttrDataBar)
				{
					info.ahmf(ElementKind4.Inline);
					return;
				}
			}
		}
		XmlElement element2 = ValueFormatter.angb((XmlNode)element, SRConst.ElementFormattingName);
		if (element2 == null)
		{
			return;
		}
		XmlElement xmlElement3 = ValueFormatter.angb((XmlNode)element2, SRConst.ElementColor);
		if (xmlElement3 != null)
		{
			string text = ValueFormatter.angc((XmlNode)xmlElement3, SRConst.ElementColorScaleColor);
			if (text != null)
			{
				// anhp converts the color text; a Default result also sets the kind to Linked,
				// while any other result is only stored in ahmb.
				info.ahmb = ValueFormatter.anhp(text);
				if (info.ahmb == ElementKind.Default)
				{
					info.ahmf(ElementKind4.Linked);
				}
			}
		}
		XmlElement xmlElement4 = ValueFormatter.angb((XmlNode)element2, SRConst.ElementIconSet);
		if (xmlElement4 != null)
		{
			info.ahmf(ElementIndex.None);
		}
	}

	private void ReadStyleElement(XmlElement element, ImageInfo info)
	{
		// Color-scale children leave the loop running, but the first formatting-rules child ends
		// the method. This happens even when that child holds no matching item, and only the first
		// matching item inside it is read.
		IEnumerator enumerator = element.GetEnumerator();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)current;
			if (xmlElement.LocalName == SRConst.ElementFormattingRules)
			{
				IEnumerator enumerator2 = xmlElement.GetEnumerator();
				while (enumerator2.MoveNext())
				{
					object current2 = enumerator2.Current;
					if (!(current2 is XmlElement) || !(((XmlNode)current2).LocalName == SRConst.ElementFormattingItem))
					{
						continue;
					}
					IEnumerator enumerator3 = ((XmlNode)current2).GetEnumerator();
					while (enumerator3.MoveNext())
					{
						object current3 = enumerator3.Current;
						if (!(current3 is XmlElement))
						{
							continue;
						}
						XmlNode xmlNode = (XmlNode)current3;
						if (xmlNode.LocalName == SRConst.ElementFormattingName)
						{
							info.ahls = ValueFormatter.angc(xmlNode, SRConst.AttrRefName);
							if (HasFormatKey(info.ahls))
							{
								info.ahmf(ElementKind4.Referenced);
							}
						}
						else if (xmlNode.LocalName == SRConst.ElementIconSet)
						{
							// ahmd is rebuilt with kind Image and zero arguments before the
							// icon-set part is resolved through partsById. In that part's absa
							// file name, AttrAlphaName is replaced with AttrAlignName. The result
							// is joined to the part's directory with AttrAlphaName, and the joined
							// path goes through ankb to become ahmd.fro.
							info.ahmd = avia.vyd(ElementKind4.Image, 0, 0, 0, 0, 0, 0);
							info.ahmf();
							string val = ValueFormatter.angc(xmlNode, SRConst.AttrIconSetName);
							CellInfo3 formatWrapper = (CellInfo3)partsById[val];
							string text = PathHelper.GetFileName(formatWrapper.absa).Replace(SRConst.AttrAlphaName, SRConst.AttrAlignName);
							string text2 = ValueFormatter.ankb(PathHelper.GetDirectoryName(formatWrapper.absa) + SRConst.AttrAlphaName + text);
							info.ahmd.fro = text2;
							// The rewritten file name, not the full path, is what
							// CollectReferencedParts receives.
							CollectReferencedParts((XmlElement)xmlNode, text);
						}
					}
					return;
				}
				return;
			}
			if (xmlElement.LocalName == SRConst.ElementColorScale)
			{
				IEnumerator enumerator4 = xmlElement.GetEnumerator();
				while (enumerator4.MoveNext())
				{
					object current4 = enumerator4.Current;
					if (!(current4 is XmlElement))
					{
						continue;
					}
					XmlNode xmlNode2 = (XmlNode)current4;
					// The break stops this color scale after its first cfvo child; the outer loop
					// still visits later siblings.
					if (xmlNode2.LocalName == SRConst.ElementCfvo)
					{
						info.ahlw = ValueFormatter.angc(xmlNode2, SRConst.AttrTypeName);
						info.ahly = ValueFormatter.angc(xmlNode2, SRConst.AttrValName);
						info.ahlx = ValueFormatter.angc(xmlNode2, SRConst.AttrGteName);
						info.ahlz = ValueFormatter.angc(xmlNode2, SRConst.AttrGtName);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Determines whether a part with the specified key is known.
	/// </summary>
	/// <param name="key">part key</param>
	/// <returns><b>true</b> if the key exists</returns>
	private bool HasFormatKey(string key)
	{
		// A null key or a null partsById map yields false instead of a lookup.
		if (key != null && partsById != null)
		{
			return partsById.ContainsKey(key);
		}
		return false;
	}

	private void ReadFormatKey(XmlElement element, ImageInfo info)
	{
		XmlElement xmlElement = ValueFormatter.angb((XmlNode)element, SRConst.ElementFormattingName);
		if (xmlElement == null)
		{
			return;
		}
		XmlElement xmlElement2 = ValueFormatter.angb((XmlNode)xmlElement, SRConst.ElementFormattingItem);
		if (xmlElement2 == null)
		{
			return;
		}
		info.ahls = ValueFormatter.angc((XmlNode)xmlElement2, SRConst.AttrRefName);
		// When the primary reference attribute is missing, AttrRef101Name is tried and ahlt
		// records whether that fallback found a value; otherwise ahlt keeps its earlier value.
		if (info.ahls == null)
		{
			info.ahls = ValueFormatter.angc((XmlNode)xmlElement2, SRConst.AttrRef101Name);
			info.ahlt = (info.ahls != null);
		}
		// Keyed is set only when the key names a part present in partsById.
		if (HasFormatKey(info.ahls))
		{
			info.ahmf(ElementKind4.Keyed);
		}
	}
}
