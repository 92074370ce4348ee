/*
 * Reads worksheet settings from XML into a CellFormat11 object obtained from context.lpe(). When
 * the element has attributes, ReadCellAttributes first resets the format through
 * SetDefaultProperties and then overwrites single values from those attributes, holding back the
 * first page number until all attributes are seen. ReadWorksheetBody sets flag attributes and then
 * reads six known child elements. The text of each child is split by SplitReferenceParts into
 * three sections, which are passed by index to one setter per element. Both reading methods leave
 * the reader past the element they were called on.
 */
using System;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class WorksheetReader2
{
    /// <summary>
    /// Expects the reader on the start tag. A flag changes only when both the attribute name and
    /// its value match; otherwise the format keeps whatever value it already had.
    /// </summary>
    private void ReadWorksheetBody(XmlTextReader reader)
    {
        CellFormat11 format;
        format = context.lpe();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    if ((reader.Value == RecordTableEnumerator.b("", 7)))
                    {
                        // Each flag attribute sets the opposite of the value SetDefaultProperties
                        // gives the same setter, so that default holds unless the attribute is
                        // present with the matching value.
                        format.whw(true);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    if ((reader.Value == RecordTableEnumerator.b("", 7)))
                    {
                        format.wgw(true);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    if ((reader.Value == RecordTableEnumerator.b("", 7)))
                    {
                        format.whl(false);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 7))
                {
                    if ((reader.Value == RecordTableEnumerator.b("", 7)))
                    {
                        format.whz(false);
                    }
                }
            }
            // Returns from the last attribute to the element node, so IsEmptyElement and Read act
            // on the element itself.
            reader.MoveToElement();
        }
        // An empty element has no children and no end tag, so Skip consumes it and ReadEndElement
        // below must not run.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while ((reader.NodeType != XmlNodeType.EndElement))
        {
            reader.MoveToContent();
            // The namespace is compared by reference, which only matches when namespaceUri is the
            // same string instance the reader's name table returns; non-elements and elements from
            // other namespaces are skipped whole.
            if ((reader.NodeType != XmlNodeType.Element) || (object.ReferenceEquals(reader.NamespaceURI, namespaceUri) == false))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 7))
            {
                string[] parts;
                // ReadElementString consumes the whole child element and leaves the reader on the
                // following node, so the loop needs no extra Read.
                parts = SplitReferenceParts(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)));
                int index;
                // parts always has three entries, and a null entry means that section was absent
                // or empty, so its setter is not called and the earlier value stays.
                for (index = 0; (index < 3); index++)
                {
                    if ((parts[index] != null))
                    {
                        format.wgh(index, parts[index]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 7))
            {
                string[] parts;
                parts = SplitReferenceParts(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)));
                int index;
                for (index = 0; (index < 3); index++)
                {
                    if ((parts[index] != null))
                    {
                        format.wgn(index, parts[index]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 7))
            {
                string[] parts;
                parts = SplitReferenceParts(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)));
                int index;
                for (index = 0; (index < 3); index++)
                {
                    if ((parts[index] != null))
                    {
                        format.wgc(index, parts[index]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 7))
            {
                string[] parts;
                parts = SplitReferenceParts(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)));
                int index;
                for (index = 0; (index < 3); index++)
                {
                    if ((parts[index] != null))
                    {
                        format.wgj(index, parts[index]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 7))
            {
                string[] parts;
                parts = SplitReferenceParts(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)));
                int index;
                for (index = 0; (index < 3); index++)
                {
                    if ((parts[index] != null))
                    {
                        format.wgd(index, parts[index]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 7))
            {
                string[] parts;
                parts = SplitReferenceParts(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)));
                int index;
                for (index = 0; (index < 3); index++)
                {
                    if ((parts[index] != null))
                    {
                        format.wgf(index, parts[index]);
                    }
                }
            }
            else
            {
                // Unknown elements in the namespace are skipped together with their subtrees.
                reader.Skip();
            }
        }
        // Consumes the closing tag of the element this method was called on.
        reader.ReadEndElement();
    }
	
	/// <summary>
	/// Splits text on the two-character markers &amp;L, &amp;C and &amp;R (any case) into slots 0,
	/// 1 and 2. For "a&amp;Lb&amp;Rc": "a" goes to slot 1, then "&amp;L" switches to slot 0, and
	/// start moves past the marker; "b" goes to slot 0 when "&amp;R" is found; the tail "c" goes to
	/// slot 2.
	/// </summary>
	private static string[] SplitReferenceParts(string text)
	{
		string[] parts;
		parts = new string[3];
		int section;
		// Text before any marker is stored in slot 1, the same slot &C selects.
		section = 1;
		int start;
		start = 0;
		int index;
		index = 0;
		while ((index < text.Length))
		{
			if ((text[index] == '&') && (index + 1 < text.Length))
			{
				char code;
				code = text[(index + 1)];
				int nextSection;
				nextSection = -1;
				if ((code == '&'))
				{
					// For "&&" the extra increment steps over the second ampersand, so it cannot
					// begin a marker; both characters stay in the extracted text.
					index++;
				}
				else if (((code == 'L') || (code == 'l')))
				{
					nextSection = 0;
				}
				else if (((code == 'C') || (code == 'c')))
				{
					nextSection = 1;
				}
				else if (((code == 'R') || (code == 'r')))
				{
					nextSection = 2;
				}
				// An ampersand followed by any other character, or at the very end, is kept as
				// plain text.
				if ((nextSection >= 0))
				{
					// An empty run between markers does not change the slot. A repeated marker for
					// the same slot overwrites the earlier text.
					if ((index - start > 0))
					{
						parts[section] = text.Substring(start, (index - start));
					}
					section = nextSection;
					start = (index + 2);
				}
			}
			index++;
		}
		// If the text ends right after a marker, the selected slot stays null; empty text returns
		// three nulls.
		if ((start < text.Length))
		{
			parts[section] = text.Substring(start);
		}
		return parts;
	}
	
	/// <summary>
	/// Reads one element's attributes into the format and never reads its children.
	/// </summary>
	private void ReadCellAttributes(XmlTextReader reader)
	{
        CellFormat11 format;
		bool useFirstPageNumber;
		string firstPageNumber;
		int scale;
		// With no attributes, no format is fetched and no defaults are applied.
		if ((reader.HasAttributes == false))
		{
			reader.Skip();
			return;
		}
		format = context.lpe();
		this.SetDefaultProperties(format);
		useFirstPageNumber = false;
		firstPageNumber = null;
		while (reader.MoveToNextAttribute())
		{
			// This name is tested before the namespace filter, so it matches in any namespace.
			if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				parseState.DefaultName = reader.Value;
				continue;
			}
			// All other attributes in a namespace are ignored, as are names that match no branch.
			if ((reader.NamespaceURI != ""))
			{
				continue;
			}
			if ((reader.LocalName == RecordTableEnumerator.b("", 9)) && (reader.Value == RecordTableEnumerator.b("", 9)))
			{
				format.wgn(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				format.wgc(ValueFormatter.angk(reader.Value));
			}
			else if ((reader.LocalName == RecordTableEnumerator.b("", 9)) && (reader.Value == RecordTableEnumerator.b("", 9)))
			{
				format.wgu(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				format.wgc(ValueFormatter.angl(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				// The flag and the number are only stored here and combined after the loop, so
				// their order in the element does not matter.
				useFirstPageNumber = ValueFormatter.anjv(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				firstPageNumber = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				format.wgr(ValueFormatter.anhs(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				format.wgs(ValueFormatter.anhs(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				SetTextValue(format, reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				SetTextValue(format, reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				format.wgc(ValueFormatter.angj(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				format.wgc(ValueFormatter.angm(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				format.wgc((ColorIndex)ValueFormatter.anhs(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				scale = ValueFormatter.anhs(reader.Value);
				// Values outside 10 to 400, such as 5 or 500, are dropped and the format keeps its
				// current value.
				if ((scale >= 10) && (scale <= 400))
				{
					format.wgj(scale);
				}
			}
		}
		reader.MoveToElement();
		// Skip after MoveToElement consumes the whole element, including any content.
		reader.Skip();
		// The page number is applied only when the flag is true and the value is present. A parse
		// failure is swallowed, so the 1 set by SetDefaultProperties remains.
		if (useFirstPageNumber && (firstPageNumber != null))
		{
			try
			{
				format.whi(ValueFormatter.anhs(firstPageNumber));
			}
			catch { }
		}
	}
		
	/// <summary>
	/// Values longer than five characters are ignored without parsing; for example "600" is parsed
	/// but "1234567" is not. Parse errors are swallowed, so the previous value stays. Two
	/// attributes route here, so the later one in the element wins.
	/// </summary>
	private void SetTextValue(CellFormat11 format, string value)
	{
            if ((value.Length <= 5))
            {
                try
                {
                    format.wgq(ValueFormatter.anhs(value));
                }
                catch { }
            }
	}
	
	/// <summary>
	/// Sets fixed starting values, including the four flags ReadWorksheetBody can flip, so
	/// attributes absent from the element still have a known value.
	/// </summary>
	private void SetDefaultProperties(CellFormat11 format)
	{
		format.wgn(false);
		format.wgc(CellFormatType2.Single);
		format.wgu(false);
		format.wgc(ChartType.Source);
		format.whi(1);
		format.wgj(true);
		format.wgq(600);
		format.wgc(SheetState.KP2005);
		format.wgc(ColorIndex.Light);
		format.whl(true);
		format.whz(true);
		format.whw(false);
        format.wgw(false);
        // wgh(100) is applied only when whd() returns true; otherwise that value is left as it
        // was.
        if (format.whd())
        {
            format.wgh(100);
        }
	}
}
