/*
 * Reads worksheet XML with an XmlTextReader and writes what it finds into the shared context,
 * workbook and parseState objects. Each method is entered on an element, reads its attributes,
 * then leaves the reader past that element with Skip or ReadEndElement, so the caller's loop
 * resumes on the next sibling. Child loops compare NamespaceURI by reference with namespaceUri,
 * which matches only when both are the same string instance from the reader's name table.
 * ReadPropertyBlock routes width values through ApplyScaledValue, and ReadContainerElement hands
 * matching children to ReadNamedRange.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class	WorksheetReader2
{
	private	void	ReadSheetNode(XmlTextReader xtr)
	{
		string			nameValue;
		string			flagValue;
		string			colorValue;
		string			childValue;
		CellFormat11	format;

		// All attributes are read before xtr.Read() moves into the children, because attribute
		// access is lost once the reader leaves the element.
		nameValue = xtr.GetAttribute("")	;
		if (nameValue != null && nameValue.Length > 0)
		{
			context.lni(nameValue);
		}

		context.lmi.ayog = xtr.GetAttribute("")	;
		flagValue = xtr.GetAttribute("")	;
		if (flagValue != null)
		{
			context.lpk(flagValue == "");
		}

		colorValue = xtr.GetAttribute("")	;
		if (colorValue != null)
		{
			context.lpm(ValueFormatter.anjv(colorValue));
		}

		// An empty element has no end tag, so Read followed by the loop would run on into the
		// following siblings.
		if (xtr.IsEmptyElement)
		{
			xtr.Skip();
			return;
		}

		xtr.Read();
		// Every branch must leave the reader past the current child; a branch that did not would
		// see the same node forever.
		while (xtr.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over comments, processing instructions and whitespace; text
			// nodes still reach the check below and are skipped there.
			xtr.MoveToContent();
			if (xtr.NodeType != XmlNodeType.Element
				|| !object.ReferenceEquals(xtr.NamespaceURI, namespaceUri))
			{
				xtr.Skip();
				continue;
			}

			if (xtr.LocalName == "")
			{
				childValue = xtr.GetAttribute("")	;
				if (childValue != null)
				{
					format = context.lpe();
					format.wgr(childValue == "");
				}
				xtr.Skip();
			}
			else if (xtr.LocalName == "")
			{
				context.lmu = CommentWriter.phy(xtr, workbook);
			}
			else if (xtr.LocalName == "outlinePr")
			{
				ReadAttributeFlags(xtr);
			}
			else
			{
				xtr.Skip();
			}
		}
		xtr.ReadEndElement();
	}

	private	void	ReadAttributeFlags(XmlTextReader xtr)
	{
		// Only clears the two flags and never sets them true, so a missing attribute keeps the
		// value already in the context.
		if (xtr.HasAttributes)
		{
			while (xtr.MoveToNextAttribute())
			{
				if (xtr.LocalName == "summaryBelow" && xtr.Value == "")
				{
					context.lqc().qph = false;
				}
				else if (xtr.LocalName == "summaryRight" && xtr.Value == "")
				{
					context.lqc().qpi = false;
				}
			}
			// Returns from the last attribute to the element so the following Skip passes over the
			// whole element.
			xtr.MoveToElement();
		}
		xtr.Skip();
	}

	private	void	ApplyScaledValue(double pixels, bool addPadding)
	{
		int				zeroWidth;
		double			columnWidth;
		CellCollection5	columnStyle;

		// A zero value is detected with a tolerance and stored as 0.0 before any scaling.
		if (Math.Abs(pixels - 0.0) < 0.0001)
		{
			context.lnm().agqb(0.0);
			return;
		}

		zeroWidth = workbook.aypi.afnx().tbq();
		// The value is scaled by the integer from the workbook; for example 8 × 7 = 56, or 66 with
		// padding. Above 5, 5 is removed and the result divided back: (66 − 5) / 7 ≈ 8.71.
		columnWidth = pixels * zeroWidth;
		if (addPadding)
		{
			columnWidth += 10.0;
		}

		if (columnWidth > 5.0)
		{
			context.lnm().agqb((columnWidth - 5.0) / zeroWidth);
		}
		else
		{
			// At 5 or less the scaled width is stored as 0.0, and the raw width is rounded half-up
			// instead, e.g. 3.5 becomes 4, but only when arcp is still null.
			context.lnm().agqb(0.0);
			columnStyle	= context.lnm().agqz();

			if (columnStyle.arcp == null)
			{
				columnStyle.arcs().xve((int)(columnWidth + 0.5));
			}
		}
	}

	private	void	ReadPropertyBlock(XmlTextReader xtr)
	{
		double		wpx;
		double		paddedWidth;
		bool		customFlag;

		customFlag = false;
		if (xtr.HasAttributes)
		{
			while (xtr.MoveToNextAttribute())
			{
				if (xtr.NamespaceURI != "")
				{
					continue;
				}

				if (xtr.LocalName == "defaultRowHeight")
				{
					context.lnm().agpq(ValueFormatter.anhr(xtr.Value));
				}
				else if (xtr.LocalName == "defaultColWidth")
				{
					wpx = ValueFormatter.anhr(xtr.Value);
					this.ApplyScaledValue(wpx, false);
				}
				else if (xtr.LocalName == "")
				{
					paddedWidth = ValueFormatter.anhr(xtr.Value);
					// A zero here leaves any width set earlier untouched.
					if (paddedWidth != 0.0)
					{
						this.ApplyScaledValue(paddedWidth, true);
					}
				}
				else if (xtr.LocalName == "baseColWidth")
				{
					context.lnm().agqb((byte)ValueFormatter.anhs(xtr.Value));
				}
				else if (xtr.LocalName == "")
				{
					context.lnm().agpq((byte)ValueFormatter.anhs(xtr.Value));
				}
				else if (xtr.LocalName == "thickTopBorder" && xtr.Value == "")
				{
					context.lnm().agqe(true);
				}
				else if (xtr.LocalName == "" && xtr.Value == "")
				{
					customFlag = true;
				}
			}
			xtr.MoveToElement();
		}
		xtr.Skip();

		// Applied once after all attributes, so it is true unless the matching attribute was seen.
		context.lnm().agpq(!customFlag);
	}

	private	void	ReadTargetPath(XmlTextReader xtr)
	{
		string	f;

		parseState.ServerPath = xtr.GetAttribute("", relationshipNamespace);
		// The element is skipped before the null check, so the reader has already moved past it
		// when the exception is thrown.
		xtr.Skip();
		if (parseState.ServerPath == null)
		{
			throw new RecordException(ErrorCode.InvalidFormat, "");
		}

		f = parseState.GetPathValue(parseState.ServerPath);
		// A leading '/' drops three characters from the resolved path, otherwise two.
		if (f[0] == '/')
		{
			context.lmi.ayof = "" + f.Substring(3);
			return;
		}
		context.lmi.ayof = "" + f.Substring(2);
	}

	private	void	ReadContainerElement(XmlTextReader xtr)
	{
		if (xtr.IsEmptyElement)
		{
			xtr.Skip();
			return;
		}

		ValueFormatter.angb(xtr);
		xtr.Read();
		while (xtr.NodeType != XmlNodeType.EndElement)
		{
			xtr.MoveToContent();
			if (xtr.NodeType == XmlNodeType.Element
				&& object.ReferenceEquals(xtr.NamespaceURI, namespaceUri)
				&& xtr.LocalName == "")
			{
				ReadNamedRange(xtr);
			}
			else
			{
				xtr.Skip();
			}
		}
		xtr.ReadEndElement();
	}

	private	void	ReadNamedRange(XmlTextReader xtr)
	{
		string		reference;
		string		relationId;
		string		location;
		string		tip;
		string		display;
		CellRange4	range;
		Hashtable	lookup;
		CellInfo3	info;
		int			index;
		CellBlock	block;

		// An element with no attributes cannot carry the required ref and is rejected early.
		if (!xtr.HasAttributes)
		{
			throw new RecordException(ErrorCode.InvalidFormat, "");
		}

		reference	= null;
		relationId	= null;
		location	= null;
		tip			= null;
		display		= null;

		while (xtr.MoveToNextAttribute())
		{
			if (xtr.LocalName == "ref" && xtr.NamespaceURI == "")
			{
				reference = xtr.Value;
			}
			else if (xtr.LocalName == "" && xtr.NamespaceURI == relationshipNamespace)
			{
				relationId = xtr.Value;
			}
			else if (xtr.LocalName == "" && xtr.NamespaceURI == "")
			{
				location = xtr.Value;
			}
			else if (xtr.LocalName == "" && xtr.NamespaceURI == "")
			{
				tip = xtr.Value;
			}
			else if (xtr.LocalName == "display")
			{
				display = xtr.Value;
			}
		}
		xtr.MoveToElement();
		xtr.Skip();

		if (reference == null)
		{
			throw new RecordException(ErrorCode.InvalidFormat, "");
		}

		range	= ValueFormatter.angi(reference);
		if (relationId != null)
		{
			lookup = parseState.Lookup;
			// An unknown relationship id is ignored and location stays as given in the attributes.
			if (lookup != null && lookup.ContainsKey(relationId))
			{
				info = (CellInfo3)lookup[relationId];
				if (location == null)
				{
					location = info.absa;
				}
				else
				{
					location = info.absa + "" + location;
				}
			}
		}

		// With neither a relationship target nor a location the range is dropped silently.
		if (location == null)
		{
			return;
		}

		// Spans are inclusive counts, e.g. aedv 2 and aedw 4 give 4 − 2 + 1 = 3; the returned
		// index is then used to fetch the stored block.
		index	= context.loz().attv(range.aedv, range.aedx, range.aedw - range.aedv + 1, range.aedy - range.aedx + 1, location);
		block	= context.loz().attu(index);
		if (tip != null)
		{
			block.axaz(tip);
		}
		if (display != null)
		{
			block.axba(display);
		}
	}

	internal	void	ReadItemList(XmlTextReader xtr, bool flag)
	{
		if (xtr.IsEmptyElement)
		{
			xtr.Skip();
			return;
		}

		ValueFormatter.angb(xtr);
		xtr.Read();
		while (xtr.NodeType != XmlNodeType.EndElement)
		{
			xtr.MoveToContent();
			// Unlike the other child loops, this one does not check the namespace, and each
			// matching child receives the same flag.
			if (xtr.NodeType == XmlNodeType.Element && xtr.LocalName == "")
			{
				this.ReadPageSetup(xtr, flag);
			}
			else
			{
				xtr.Skip();
			}
		}
		xtr.ReadEndElement();
	}
}
