/*
 * Reads an XML element tree and records what it finds on a ParseContext2. ProcessChildElements
 * hands either the element itself or its first recognised child to ReadElement3. ReadElement3
 * matches the local name against five encoded names and routes to ReadReference, ReadCellContent
 * or ReadCellProperties. Those handlers copy attribute values into context fields, check ids
 * against lookupTable, and call context.ahlp with the kind they detect. IsVisibleNode reads the
 * stored kind and format flags back from the context to decide its result.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ElementParser
{
	/// <summary>
	/// The result is true for the Shape, Linked, Group and Embedded kinds, or when ahlq() is zero.
	/// For any other non-Extended flags, ahll is mapped to an ItemType and back through angk, and
	/// the result is true only when the round trip returns the same flags. An Unknown item type
	/// returns false at once. Every other case falls through to a check for an Unknown kind.
	/// </summary>
	private bool IsVisibleNode(ParseContext2 context)
	{
		context.ahlo();
		ObjectKind kind = context.ahlo();
		switch (kind)
		{
		case ObjectKind.Shape:
		case ObjectKind.Linked:
		case ObjectKind.Group:
		case ObjectKind.Embedded:
			return true;
		}
		if ((int)context.ahlq() == 0)
		{
			return true;
		}
		// Extended flags skip the round-trip check and go straight to the final Unknown-kind test.
		if (context.ahll != FormatFlags2.Extended)
		{
			ItemType itemType = ValueFormatter.anfl(context.ahll);
			if (itemType == ItemType.Unknown)
			{
				return false;
			}
			FormatFlags2 flags = ValueFormatter.angk(itemType);
			if (flags == context.ahll)
			{
				return true;
			}
		}
		return context.ahlo() == ObjectKind.Unknown;
	}

	/// <summary>
	/// Each matching element overwrites the same four context fields, so when there are several
	/// matches the last one's attributes remain.
	/// </summary>
	private void ReadDimensions(XmlElement element, ParseContext2 context)
	{
		// Each encoded name is decoded together with this seed by RecordTableEnumerator.b, and the
		// method uses one seed for all its names.
		int seed = 4;
		XmlNodeList xmlNodeList = ElementChecker.baxl(element, RecordTableEnumerator.b("\u00a7q\u00a6y\u00a6v\u0086^", seed), lookupKey);
		for (int num = 0; num < xmlNodeList.Count; num++)
		{
			XmlElement xmlElement = (XmlElement)xmlNodeList[num];
			if (xmlElement == null)
			{
				continue;
			}
			string text2 = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("\u00a8r\u00a6x", seed));
			context.ahlg = text2;
			string topLeftOffset = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("\u00a8s\u0099", seed));
			context.ahli = topLeftOffset;
			string topRightOffset = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("\u00a8s\u009a\u0088d\u0086^", seed));
			context.ahlh = topRightOffset;
			string bottomLeftOffset = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("\u00a8s\u009a\u0088d§t§v", seed));
			context.ahlj = bottomLeftOffset;
		}
	}

	/// <summary>
	/// When ahle is set, the element itself is classified. Otherwise its children are tried in
	/// document order and the loop stops at the first one ReadElement3 accepts, so later siblings
	/// are never read. Text and comment nodes are skipped.
	/// </summary>
	private void ProcessChildElements(XmlElement element, ParseContext2 context)
	{
		if (context.ahle)
		{
			ReadElement3(element, context);
			return;
		}
		XmlNodeList childNodes = element.ChildNodes;
		foreach (object child in childNodes)
		{
			if (child is XmlElement && ReadElement3((XmlElement)child, context))
			{
				return;
			}
		}
	}

	/// <summary>
	/// Returns true whenever the name matched, even if the handler found nothing to record. A false
	/// result leaves the context untouched, which lets the caller keep scanning.
	/// </summary>
	private bool ReadElement3(XmlElement element, ParseContext2 context)
	{
		int seed = 11;
		string localName = element.LocalName;
		if (localName == RecordTableEnumerator.b("º§", seed))
		{
			ReadReference(element, context);
			return true;
		}
		if (localName == RecordTableEnumerator.b("\u00a4l¨\u0099", seed))
		{
			ReadCellContent(element, context);
			return true;
		}
		if (localName == RecordTableEnumerator.b("\u00a7s\u009b\u0086", seed))
		{
			ReadCellProperties(element, context);
			return true;
		}
		if (localName == RecordTableEnumerator.b("\u00a3t\u0096^", seed))
		{
			// This name sets the Unknown kind without reading the element at all.
			context.ahlp(ObjectKind.Unknown);
			return true;
		}
		if (localName == RecordTableEnumerator.b("\u008aq§s", seed))
		{
			ReadCellProperties(element, context);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A matching attribute value two levels down marks the element as a Group and returns before
	/// the second lookup runs.
	/// </summary>
	private void ReadCellProperties(XmlElement element, ParseContext2 context)
	{
		int seed = 11;
		XmlElement xmlElement = ValueFormatter.anfl(element, RecordTableEnumerator.b("\u00a8~ª\u0096", seed));
		if (xmlElement != null)
		{
			XmlElement xmlElement2 = ValueFormatter.anfl(xmlElement, RecordTableEnumerator.b("\u00a8~ª\u0096v\u0086\u0083", seed));
			if (xmlElement2 != null)
			{
				string text = ValueFormatter.anfm(xmlElement2, RecordTableEnumerator.b(" ~ª\u0096v\u0086\u0083t©w", seed));
				if (text == RecordTableEnumerator.b("¢~ª\u0096v\u0086\u0083p¢", seed))
				{
					context.ahlp(ObjectKind.Group);
					return;
				}
			}
		}
		XmlElement xmlElement3 = ValueFormatter.anfl(element, RecordTableEnumerator.b("¡~ª\u0096v\u0086\u0083j§u°", seed));
		if (xmlElement3 == null)
		{
			return;
		}
		XmlElement xmlElement4 = ValueFormatter.anfl(xmlElement3, RecordTableEnumerator.b("¥t¤\u0094v\u0086v§\u008b", seed));
		if (xmlElement4 != null)
		{
			string text2 = ValueFormatter.anfm(xmlElement4, RecordTableEnumerator.b("£r¥\u0083v\u0086y\u008cu", seed));
			if (text2 != null)
			{
				// ahll is stored even when it is not Standard, so IsVisibleNode later sees
				// whatever flags were parsed.
				context.ahll = ValueFormatter.angz(text2);
				if (context.ahll == FormatFlags2.Standard)
				{
					context.ahlp(ObjectKind.Shape);
				}
			}
		}
		XmlElement xmlElement5 = ValueFormatter.anfl(xmlElement3, RecordTableEnumerator.b("¤y¦u", seed));
		if (xmlElement5 != null)
		{
			// This step runs independently of the Standard check above, so both ahlp calls can
			// happen for one element.
			context.ahlp(ItemType.None);
		}
	}

	/// <summary>
	/// The scan can fill the size fields from one child and then end at the first child matching
	/// the other name. Only the first element child of that child whose name matches is processed
	/// before the method returns.
	/// </summary>
	private void ReadCellContent(XmlElement element, ParseContext2 context)
	{
		int seed = 0;
		foreach (object child in element)
		{
			if (!(child is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)child;
			if (xmlElement.LocalName == RecordTableEnumerator.b("Ðù³î¯ùñõ¥î®þî£³Óø¯õû³ý", seed))
			{
				foreach (object groupChild in xmlElement)
				{
					if (!(groupChild is XmlElement))
					{
						continue;
					}
					XmlNode group = (XmlNode)groupChild;
					if (group.LocalName != RecordTableEnumerator.b("", seed))
					{
						continue;
					}
					foreach (object itemChild in group)
					{
						if (!(itemChild is XmlElement))
						{
							continue;
						}
						XmlNode item = (XmlNode)itemChild;
						if (item.LocalName == RecordTableEnumerator.b("", seed))
						{
							// ahlc is stored even when the id is unknown, but the Linked kind is
							// set only when lookupTable contains it.
							context.ahlc = ValueFormatter.anfm(item, RecordTableEnumerator.b("", seed));
							if (HasEntry(context.ahlc))
							{
								context.ahlp(ObjectKind.Linked);
							}
						}
						else if (item.LocalName == RecordTableEnumerator.b("¬·¶¦·¢·¶ü­ì¤í°þ®ù±üô²ñø³î±çû®õü³é¯÷°ðº", seed))
						{
							// An Image object is created with all numeric arguments set to zero,
							// and its path is filled in below.
							context.ahln = objectFactory.vxo(ObjectKind.Image, 0, 0, 0, 0, 0, 0);
							context.ahlp();
							string value = ValueFormatter.anfm(item, RecordTableEnumerator.b("ÔÏûÝó»÷ðù®ó½õ¨", seed));
							ExtensionItem extensionItem = (ExtensionItem)lookupTable[value];
							// The part name comes from aaow(abrl) after a replacement. The path
							// joins aaou(abrl), a fixed separator and that name, then passes the
							// result through anjl.
							string partName = FormatUtil.aaow(extensionItem.abrl).Replace(RecordTableEnumerator.b("", seed), RecordTableEnumerator.b("", seed));
							string partPath = ValueFormatter.anjl(FormatUtil.aaou(extensionItem.abrl) + RecordTableEnumerator.b("", seed) + partName);
							context.ahln.fqz = partPath;
							CollectRelatedParts((XmlElement)item, partName);
						}
					}
					return;
				}
				return;
			}
			if (xmlElement.LocalName == RecordTableEnumerator.b("Ñú·õ¬š²øý¯ù°¹¯ù±÷ûÞñø³ýèß", seed))
			{
				foreach (object sizeChild in xmlElement)
				{
					if (!(sizeChild is XmlElement))
					{
						continue;
					}
					XmlNode size = (XmlNode)sizeChild;
					if (size.LocalName == RecordTableEnumerator.b("", seed))
					{
						string text = ValueFormatter.anfm(size, RecordTableEnumerator.b("", seed));
						context.ahlg = text;
						context.ahli = ValueFormatter.anfm(size, RecordTableEnumerator.b("", seed));
						context.ahlh = ValueFormatter.anfm(size, RecordTableEnumerator.b("", seed));
						context.ahlj = ValueFormatter.anfm(size, RecordTableEnumerator.b("", seed));
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// A null key or table gives false instead of throwing, so callers can pass attribute values
	/// that may be absent.
	/// </summary>
	private bool HasEntry(string key)
	{
		if (key == null || lookupTable == null)
		{
			return false;
		}
		return lookupTable.ContainsKey(key);
	}

	private void ReadReference(XmlElement element, ParseContext2 context)
	{
		int seed = 9;
		XmlElement container = ValueFormatter.anfl(element, RecordTableEnumerator.b("", seed));
		if (container == null)
		{
			return;
		}
		// The method returns quietly when either of the two fixed child levels is missing.
		XmlElement xmlElement = ValueFormatter.anfl(container, RecordTableEnumerator.b("", seed));
		if (xmlElement == null)
		{
			return;
		}
		context.ahlc = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("", seed));
		if (context.ahlc == null)
		{
			context.ahlc = ValueFormatter.anfm(xmlElement, RecordTableEnumerator.b("â£äñ", seed));
			// ahld is assigned only when the first attribute is missing, and it records whether
			// the fallback attribute supplied an id. Otherwise it keeps its earlier value.
			context.ahld = (context.ahlc != null);
		}
		if (HasEntry(context.ahlc))
		{
			context.ahlp(ObjectKind.Embedded);
		}
	}
}
