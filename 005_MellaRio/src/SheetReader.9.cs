/*
 * Reads an XML part whose root element must be "comments" and copies its values into the workbook.
 * InitializeReader checks the root, stores the namespace as an atomized string and keeps any extra
 * root attributes. ReadSheetData then walks the children and sends each "authorId" element to
 * ReadRecord. ReadRecord maps unprefixed attributes onto workbook setters and gathers "content"
 * and "mentions" children into an ExtensionContainer that it applies to the workbook. The reading
 * methods compare element namespaces against mainNamespace, which InitializeReader sets, so it
 * runs first.
 */
using System.Xml;

internal partial class SheetReader
{
	/// <summary>
	/// Rounds value times tcl to an integer. Below tcl plus tfe the result is that integer as a
	/// fraction of the sum; otherwise the integer minus 5 is rescaled by tcl, rounded to two
	/// decimals and capped at 255.
	/// </summary>
	private double ComputeScaledRatio(double value)
	{
		Workbook2 book = this.Workbook.Parent.afos();
		int num = (int)(value * (double)book.tcl() + 0.5);
		int num2 = book.tcl();
		book.tdj();
		int num3 = book.tfe();
		double result;
		// With tcl 7 and tfe 5, value 1.0 gives num 7, which is below 12, so the result is 7/12,
		// about 0.583. Value 3.0 gives num 21, and (16 * 100 / 7 + 0.5) truncates to 229, so the
		// result is 2.29.
		if (num < num2 + num3)
		{
			result = 1.0 * (double)num / (double)(num2 + num3);
		}
		else
		{
			result = (double)((int)((double)(num - 5) * 100.0 / (double)num2 + 0.5)) / 100.0;
			if (result > 255.0)
			{
				result = 255.0;
			}
		}
		return result;
	}

	/// <summary>
	/// Every child is consumed either by Skip or by ReadRecord, so the loop always advances to the
	/// parent's end tag, which ReadEndElement then consumes.
	/// </summary>
	private void ReadSheetData(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Reference comparison works because mainNamespace was added to this reader's
			// NameTable, so matching URIs come back as the same string instance.
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace) || reader.LocalName != "authorId")
			{
				reader.Skip();
				continue;
			}
			this.ReadRecord(reader);
		}
		reader.ReadEndElement();
	}

	private void ReadRecord(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Only attributes with no namespace are mapped; prefixed ones are ignored.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string localName = reader.LocalName;
				if (localName == "attribute1")
				{
					workbook.lot(CodeTranslator.ankq(reader.Value));
				}
				else if (localName == "attribute2")
				{
					workbook.lov(CodeTranslator.ankq(reader.Value));
				}
				else if (localName == "fgColor")
				{
					workbook.lpe(CodeTranslator.ankq(reader.Value));
				}
				else if (localName == "attribute3")
				{
					workbook.loa(CodeTranslator.ankr(reader.Value));
				}
				else if (localName == "b")
				{
					workbook.loa(CodeTranslator.anin(reader.Value));
				}
				else if (localName == "theme")
				{
					// Slots 0, 1 and 2 of lra() take theme, index and val in turn.
					workbook.lra()[0] = CodeTranslator.anin(reader.Value);
				}
				else if (localName == "index")
				{
					workbook.lra()[1] = CodeTranslator.anin(reader.Value);
				}
				else if (localName == "val")
				{
					workbook.lra()[2] = CodeTranslator.anin(reader.Value);
				}
				else if (localName == "dateTime")
				{
					// The value is split into two integers that go to lqh and lpb. Because
					// attribute6 also sets lpb, whichever of the two attributes comes later wins.
					string value = reader.Value;
					int num = 0;
					int num2 = 0;
					DateConverter.avgo(value, out num, out num2);
					workbook.lqh(num);
					workbook.lpb(num2);
				}
				else if (localName == "attribute4")
				{
					workbook.lor(CodeTranslator.ankq(reader.Value));
				}
				else if (localName == "attribute5")
				{
					workbook.loz(CodeTranslator.ankq(reader.Value));
				}
				else if (localName == "attribute6")
				{
					workbook.lpb(CodeTranslator.ankq(reader.Value));
				}
				else if (localName == "attribute7")
				{
					workbook.low(CodeTranslator.ankq(reader.Value));
				}
				else if (localName == "attribute8")
				{
					workbook.lov(CodeTranslator.anin(reader.Value));
				}
				else if (localName == "rgb")
				{
					workbook.loq(CodeTranslator.ankq(reader.Value));
				}
			}
			// Returns the reader from the attributes to the element, so IsEmptyElement and Read
			// act on the element itself.
			reader.MoveToElement();
		}
		// An empty element returns here, before any container is built or applied.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		ExtensionContainer container = new ExtensionContainer();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "content")
			{
				container.bbnh = this.ReadProperties(reader);
			}
			else if (reader.LocalName == "mentions")
			{
				// A mentions element without attributes adds no item. When authorId is absent,
				// Order keeps its default.
				if (reader.HasAttributes)
				{
					RecordInfo item = new RecordInfo();
					item.Caption = reader.GetAttribute("ref");
					item.Source = reader.GetAttribute("sqref");
					item.Name = reader.GetAttribute("guid");
					string attribute = reader.GetAttribute("authorId");
					if (attribute != null)
					{
						item.Order = CodeTranslator.anin(attribute);
					}
					container.bbni.Add(item);
				}
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The collected content and mentions are applied to the workbook only after the closing
		// tag has been read.
		container.bbnk(workbook);
	}

	/// <summary>
	/// Returns null for an attributeless element. In both cases Skip consumes the whole element,
	/// children included.
	/// </summary>
	private ConditionalRule ReadProperties(XmlTextReader reader)
	{
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return null;
		}
		ConditionalRule rule = new ConditionalRule();
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == "attribute")
			{
				rule.absr = reader.Value;
			}
			else if (reader.LocalName == "vertAlign")
			{
				rule.absn = reader.Value;
			}
			else if (reader.LocalName == "rFont")
			{
				rule.absq = reader.Value;
			}
			else if (reader.LocalName == "charset")
			{
				rule.abso = CodeTranslator.anim(reader.Value);
			}
			else if (reader.LocalName == "family")
			{
				rule.absp = CodeTranslator.anim(reader.Value);
			}
		}
		reader.MoveToElement();
		reader.Skip();
		return rule;
	}

	private void InitializeReader(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.None;
		reader.MoveToContent();
		string namespaceURI = reader.NamespaceURI;
		if (!CodeTranslator.angv(namespaceURI))
		{
			throw new FormulaException(ErrorCode3.InvalidDocument, "Always invalid: Comments part does not contain mandatory 'xmlns' attribute.Name: " + namespaceURI);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "comments")
		{
			throw new FormulaException(ErrorCode3.InvalidDocument, "comments");
		}
		XmlNameTable nameTable = reader.NameTable;
		// The atomized instance returned here is the one that later reference comparisons depend
		// on.
		this.mainNamespace = nameTable.Add(namespaceURI);
		this.relationshipNamespace = nameTable.Add("comments");
		if (!reader.HasAttributes)
		{
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			// Apart from xmlns and mc:Ignorable, each root attribute is kept as a name and value
			// pair in document order.
			if (reader.Name == "xmlns" || reader.Name == "mc:Ignorable")
			{
				continue;
			}
			workbook.lnd.aype.Add(new StringPair(reader.Name, reader.Value));
		}
		reader.MoveToElement();
	}
}
