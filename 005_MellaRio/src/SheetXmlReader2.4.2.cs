/*
 * Parses sheet XML with a forward-only XmlTextReader and copies attribute values into the shared
 * Context, including its theme, cell table, lock state and cell index. Each reader method starts
 * on its element and ends past it, through Skip or ReadEndElement, so that callers can keep
 * looping over sibling elements. In the sheet and row loops, a child is handled only when its
 * namespace string is reference-equal to mainNamespace; every other node is skipped.
 * ReadRowContent passes each "c" child to ReadCell, and ReadColumnProperties sends its width
 * attributes through ApplyColumnWidth.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlReader2
{
	private void ReadSheetElement(XmlTextReader A_0)
	{
		string b = null;
		string c = null;
		string d = null;
		// Attributes are read before moving into the children, because GetAttribute only works
		// while the reader sits on this element.
		string attribute = A_0.GetAttribute("dims");
		if (attribute != null && attribute.Length > 0)
		{
			Context.SetDisplayNameRaw(attribute);
		}
		Context.Theme.axfe = A_0.GetAttribute("range");
		b = A_0.GetAttribute("s");
		// An "s" value of exactly "1" turns printing on and any other value turns it off; when the
		// attribute is absent the setting stays as it was.
		if (b != null)
		{
			if (b == "1")
			{
				Context.SetPrintEnabled(true);
			}
			else
			{
				Context.SetPrintEnabled(false);
			}
		}
		c = A_0.GetAttribute("ht");
		if (c != null)
		{
			Context.SetFitToPage(CodeMapper.amgb(c));
		}
		if (!A_0.IsEmptyElement)
		{
			// Read moves into the first child, and the loop stops at this element's EndElement,
			// which ReadEndElement then consumes.
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType != XmlNodeType.Element)
				{
					A_0.Skip();
				}
				else if (object.ReferenceEquals(A_0.NamespaceURI, mainNamespace))
				{
					if (A_0.LocalName == "row")
					{
						d = A_0.GetAttribute("r");
						if (d != null)
						{
							CapabilitySource spr = Context.GetRenderPlanSource();
							// Only an "r" value of exactly "i" passes true; any other value that
							// is present passes false.
							spr.vkq(d == "i");
						}
						A_0.Skip();
					}
					else if (A_0.LocalName == "color")
					{
						Context.Palette = ConnectionsLoader.oyl(A_0, context);
					}
					else if (A_0.LocalName == "setup")
					{
						ReadFlagAttributes(A_0);
					}
					else
					{
						A_0.Skip();
					}
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}
		else
		{
			A_0.Skip();
		}
	}

	private void ReadFlagAttributes(XmlTextReader A_0)
	{
		// Only a value of "0" clears either lock flag, so any other value leaves the flag as it
		// was.
		if (A_0.HasAttributes)
		{
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.LocalName == "Unsynced")
				{
					if (A_0.Value == "0")
					{
						Context.GetLockState().qfe = false;
					}
				}
				else if (A_0.LocalName == "Unlocked")
				{
					if (A_0.Value == "0")
					{
						Context.GetLockState().qff = false;
					}
				}
			}
			// MoveToElement returns the reader from the last attribute to the element, so that
			// Skip moves past the whole element.
			A_0.MoveToElement();
		}
		A_0.Skip();
	}

	private void ApplyColumnWidth(double A_0, bool A_1)
	{
		if (Math.Abs(A_0 - 0.0) < 0.0001)
		{
			Context.GetCellTable().afow(0.0);
			return;
		}
		// The width is scaled by this integer. For example, with A_0 = 8 and num = 7, num2 = 56
		// and the stored width is (56 - 5) / 7, about 7.29; when A_1 is set, 66 gives about 8.71.
		int num = context.axgg.aemy().stn();
		double num2 = A_0 * (double)num;
		if (A_1)
		{
			num2 += 10.0;
		}
		if (num2 > 5.0)
		{
			Context.GetCellTable().afow((num2 - 5.0) / (double)num);
			return;
		}
		// When the scaled width is 5 or less, the stored width is zero and the rounded value goes
		// to wzm only if apvk is null; for example, 4.6 becomes 5.
		Context.GetCellTable().afow(0.0);
		CellFormat2 spr = Context.GetCellTable().afqa();
		if (spr.apvk == null)
		{
			spr.apvn().wzm((int)(num2 + 0.5));
		}
	}

	private void ReadColumnProperties(XmlTextReader A_0)
	{
		bool flag = false;
		double num = 0.0;
		double num2 = 0.0;
		if (A_0.HasAttributes)
		{
			while (A_0.MoveToNextAttribute())
			{
				// Attributes in any non-empty namespace are ignored.
				if (A_0.NamespaceURI != "")
				{
					continue;
				}
				if (A_0.LocalName == "defaultRowHeight")
				{
					Context.GetCellTable().afop(CodeMapper.ParseInvariantDouble(A_0.Value));
				}
				else if (A_0.LocalName == "defaultColWidth")
				{
					num = CodeMapper.ParseInvariantDouble(A_0.Value);
					this.ApplyColumnWidth(num, false);
				}
				else if (A_0.LocalName == "baseColWidth")
				{
					num2 = CodeMapper.ParseInvariantDouble(A_0.Value);
					// A baseColWidth of zero is ignored, while defaultColWidth is applied even
					// when zero; whichever of the two comes later overwrites the width.
					if (num2 != 0.0)
					{
						this.ApplyColumnWidth(num2, true);
					}
				}
				else if (A_0.LocalName == "outlineLevelRow")
				{
					Context.GetCellTable().afpb((byte)CodeMapper.ParseInvariantInt(A_0.Value));
				}
				else if (A_0.LocalName == "outlineLevelCol")
				{
					Context.GetCellTable().afpf((byte)CodeMapper.ParseInvariantInt(A_0.Value));
				}
				else if (A_0.LocalName == "zeroHeight" && A_0.Value == "1")
				{
					Context.GetCellTable().afpb(true);
				}
				else if (A_0.LocalName == "customHeight" && A_0.Value == "1")
				{
					flag = true;
				}
			}
			A_0.MoveToElement();
		}
		A_0.Skip();
		// afpf receives true whenever customHeight was missing or was not "1".
		if (!flag)
		{
			Context.GetCellTable().afpf(true);
		}
		else
		{
			Context.GetCellTable().afpf(false);
		}
	}

	private void ReadHyperlink(XmlTextReader A_0)
	{
		// The id is stored in ReferenceState before the null check, so a null is left there when
		// the exception is thrown.
		ReferenceState.htr = A_0.GetAttribute("id", AttributeNamespace);
		A_0.Skip();
		if (ReferenceState.htr == null)
		{
			throw new FormulaException(ErrorCode3.njm, "id");
		}
		string text = ReferenceState.hub(ReferenceState.htr);
		// Three leading characters are dropped when the resolved text begins with '/', and two
		// otherwise.
		if (text[0] == '/')
		{
			Context.Theme.axfd = "" + text.Substring(3);
		}
		else
		{
			Context.Theme.axfd = "" + text.Substring(2);
		}
	}

	private void ReadRowContent(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		CodeMapper.ReadAttributeInt(A_0);
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (object.ReferenceEquals(A_0.NamespaceURI, mainNamespace))
			{
				if (A_0.LocalName == "c")
				{
					this.ReadCell(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}

	private void ReadCell(XmlTextReader A_0)
	{
		string text = null;
		string text2 = null;
		string text3 = null;
		string text4 = null;
		string text5 = null;
		CellRange4 r = default(CellRange4);
		Hashtable hashtable = null;
		CacheFileInfo v = null;
		if (!A_0.HasAttributes)
		{
			throw new FormulaException(ErrorCode3.njm, "s");
		}
		// All attributes are gathered in one pass; "ph" is matched in any namespace.
		while (A_0.MoveToNextAttribute())
		{
			if (A_0.LocalName == "s" && A_0.NamespaceURI == "")
			{
				text2 = A_0.Value;
			}
			else if (A_0.LocalName == "cm" && A_0.NamespaceURI == AttributeNamespace)
			{
				text = A_0.Value;
			}
			else if (A_0.LocalName == "r" && A_0.NamespaceURI == "")
			{
				text3 = A_0.Value;
			}
			else if (A_0.LocalName == "t" && A_0.NamespaceURI == "")
			{
				text4 = A_0.Value;
			}
			else if (A_0.LocalName == "ph")
			{
				text5 = A_0.Value;
			}
		}
		A_0.MoveToElement();
		A_0.Skip();
		if (text2 == null)
		{
			throw new FormulaException(ErrorCode3.njm, "s");
		}
		// The cell's range comes from the "s" attribute, which is the only one required.
		r = CodeMapper.ParseRange(text2);
		if (text != null)
		{
			hashtable = this.ReferenceState.htq;
			if (hashtable != null && hashtable.ContainsKey(text))
			{
				v = (CacheFileInfo)hashtable[text];
				if (text3 != null)
				{
					text3 = v.aavu + "Error: unexpected child of cm" + text3;
				}
				else
				{
					text3 = v.aavu;
				}
			}
		}
		// When there is neither an "r" value nor a matching "cm" entry, nothing is registered.
		if (text3 == null)
		{
			return;
		}
		// Height and width are inclusive counts: rows 2 to 4 give 4 - 2 + 1 = 3.
		int num = this.Context.GetCellIndex().aslx(r.adcy, r.adda, r.LastRow - r.adcy + 1, r.LastColumn - r.adda + 1, text3);
		CellBorder spr = this.Context.GetCellIndex().aslx(num);
		if (text4 != null)
		{
			spr.avsb(text4);
		}
		if (text5 != null)
		{
			spr.avsf(text5);
		}
	}

	internal void ReadWorksheetPart(XmlTextReader A_0, bool A_1)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		CodeMapper.ReadAttributeInt(A_0);
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "row")
			{
				ReadRecordElement(A_0, A_1);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
	}
}
