/*
 * Turns XML elements into CellKey records registered with the workbook. Each Parse method creates
 * a CellKey from workbook.RenderStateValue(), passes it to mbu, then walks the element's children
 * and dispatches on LocalName. After the end tag it sets the final kind through ajqu, stores the
 * joined text in nameLookup under the record, and calls workbook.ApplyColorMode with
 * record.ajqt(). Each loop uses the same steps: Read, MoveToContent, Skip non-elements and unknown
 * names, then ReadEndElement. ReadChildElements and ReadCanvasShapes handle nested content for
 * these parsers.
 */
using System;
using System.Xml;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
/// <summary>
/// The reader must be on the element's opening tag. A provisional Sheet kind is set before the
/// children are read, and the kind is replaced after the loop from isAlternate and isPrimary.
/// </summary>
private void ParseSheet (System.Xml.XmlTextReader reader, bool isPrimary)
	{
		CellKey record=new CellKey(workbook.RenderStateValue());
		workbook.RenderStateValue().mbu(record);
		record.ajqu(RecordKind2.Sheet);
		bool isAlternate=false;
		string mode,entry;
		System.Text.StringBuilder text=new System.Text.StringBuilder(20);
		reader.Read();
		while(reader.NodeType!=System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if(reader.NodeType!=System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// When this element appears more than once, the last non-null value decides
			// isAlternate.
			if(reader.LocalName==(RecordTableEnumerator.b("z`z{ywxu{wub",1)))
			{
				mode=ReadStringValue(reader);
				if(mode!=null)
				{
					isAlternate=mode!=RecordTableEnumerator.b("^}|cyx||",1);
				}
			}
			else if(reader.LocalName==RecordTableEnumerator.b("",1))
			{
				this.ReadSpreadsheetElement(reader,record);
			}
			else if(reader.LocalName==RecordTableEnumerator.b("",1))
			{
				entry=ReadStringValue(reader);
				if(entry!=null)
				{
					// Non-null values are joined with a separator only between items, so "a" then
					// "b" gives "a", the separator, then "b". There is never a leading separator.
					if(text.Length>0)
					{
						text.Append(RecordTableEnumerator.b("",1));
					}
					text.Append(entry);
				}
			}
			else if(reader.LocalName==RecordTableEnumerator.b("",1) && !reader.IsEmptyElement)
			{
				// An empty chart element is skipped by the final else, so no ChartNode is added to
				// workbook.Cells() for it.
				ChartNode chart=new ChartNode(workbook,workbook);
				this.ReadChartPart(reader,chart,null);
				workbook.Cells().ajot(record,chart);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Four outcomes: for example, isAlternate false with isPrimary false gives SheetSecondary,
		// and isAlternate true with isPrimary true gives SheetAlternate.
		if(!isAlternate)
		{
			record.ajqu(isPrimary?RecordKind2.Sheet:RecordKind2.SheetSecondary);
		}
		else
		{
			record.ajqu(isPrimary?RecordKind2.SheetAlternate:RecordKind2.SheetAlternateSecondary);
		}
		nameLookup.Add(record,text.ToString());
		workbook.ApplyColorMode(record.ajqt());
	}

private void ParseOrderedRecord (System.Xml.XmlTextReader reader, bool isFixed)
{
CellKey record=new CellKey(workbook.RenderStateValue());
workbook.RenderStateValue().mbu(record);
record.ajqu(RecordKind2.Ordered);
if(isFixed)
{
record.ajqu(RecordKind2.OrderedFixed);
}
// This default is used for ResolveOrder unless the matching child element replaces it.
string order=RecordTableEnumerator.b("]^a^uvyx",19);
string mode,entry,width;
System.Text.StringBuilder text=new System.Text.StringBuilder(20);
reader.Read();
while(reader.NodeType!=System.Xml.XmlNodeType.EndElement)
{
reader.MoveToContent();
if(reader.NodeType!=System.Xml.XmlNodeType.Element)
{
reader.Skip();
continue;
}
if(reader.LocalName==RecordTableEnumerator.b("",19))
{
order=ReadStringValue(reader);
}
else if(reader.LocalName==RecordTableEnumerator.b("",19))
{
mode=ReadStringValue(reader);
if(mode!=null)
{
record.ajre(mode!=RecordTableEnumerator.b("",19));
}
}
else if(reader.LocalName==RecordTableEnumerator.b("",19))
{
this.ReadSpreadsheetElement(reader,record);
}
else if(reader.LocalName==RecordTableEnumerator.b("",19))
{
// The flag is set before the children are read, so it is true even when the element is empty.
record.ajrb(true);
ReadChildElements(reader,record.ajse());
}
else if(reader.LocalName==RecordTableEnumerator.b("",19))
{
record.ajra(true);
ReadChildElements(reader,record.ajsf());
}
else if(reader.LocalName==RecordTableEnumerator.b("",19))
{
record.ajri(true);
ReadChildElements(reader,record);
}
else if(reader.LocalName==RecordTableEnumerator.b("",19))
{
entry=ReadStringValue(reader);
if(entry!=null)
{
if(text.Length>0)
{
text.Append(RecordTableEnumerator.b("",19));
}
text.Append(entry);
}
}
else if(reader.LocalName==RecordTableEnumerator.b("",19) && !reader.IsEmptyElement)
{
ChartNode chart=new ChartNode(workbook,workbook);
this.ReadChartPart(reader,chart,null);
workbook.Cells().ajot(record,chart);
}
else if(reader.LocalName==RecordTableEnumerator.b("",19))
{
// The width goes to the workbook itself, not to this record.
width=ReadStringValue(reader);
if(width!=null)
{
workbook.SetDefaultWidth(CodeMapper.ParseInvariantInt(width));
}
}
else
{
reader.Skip();
}
}
reader.ReadEndElement();
bool useOrder=true;
RecordList cells=workbook.Cells();
// Looks for a cell whose atcg() is this same record object, with non-null atcl() and atcm() equal
// to LineStyle2.Width. The casts to Object force a reference comparison. One such cell turns off
// useOrder.
for(int index=0;index<cells.Count;index++)
{
CellValue2 cell=cells.ajot(index);
if((Object)cell.atcg()==(Object)record && cell.atcl()!=null && cell.atcm()==LineStyle2.Width)
{
useOrder=false;
break;
}
}
// For a fixed record, the OrderedFixed kind set at the start is applied again, and useOrder and
// order are ignored.
if(!isFixed)
{
record.ajqu(CodeMapper.ResolveOrder(useOrder,order));
}
else
{
record.ajqu(RecordKind2.OrderedFixed);
}
nameLookup.Add(record,text.ToString());
workbook.ApplyColorMode(record.ajqt());
}

private void ReadChildElements(System.Xml.XmlTextReader reader,CellKey record)
	{
		// For an empty element there is no end tag to consume, so Skip alone moves past it.
		if(reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while(reader.NodeType!=System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if(reader.NodeType!=System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if(reader.LocalName==(RecordTableEnumerator.b("_p.idf",19)))
			{
				string value=ReadStringValue(reader);
				if(value!=null)
				{
					// The text is parsed with the invariant culture, so the result does not depend
					// on the current locale.
					record.ajrp(CodeMapper.ParseInvariantInt(value));
				}
			}
			else if(reader.LocalName==(RecordTableEnumerator.b("{x`g",19)))
			{
				// Recursion descends into the object returned by aagj(), so nested elements are
				// read at any depth.
				ReadChildElements(reader,record.ajri().aagj());
			}
			else if(reader.LocalName==(RecordTableEnumerator.b("yx~q`",19)))
			{
				ReadChildElements(reader,record.ajrk().aagj());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

private bool ReadCanvasShapes (System.Xml.XmlTextReader reader, CanvasNode canvas)
	{
		bool found;
		// Returns true only if at least one matching non-empty child was passed to ReadGroupShape.
		// Empty matches are skipped and do not count.
		if(reader.IsEmptyElement)
		{
			reader.Skip();
			return false;
		}
		found=false;
		reader.Read();
		while(reader.NodeType!=System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if(reader.NodeType==System.Xml.XmlNodeType.Element && reader.LocalName==(RecordTableEnumerator.b("_p.idf",14)) && !reader.IsEmptyElement)
			{
				this.ReadGroupShape(reader,canvas);
				found=true;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return found;
	}

private void ParseSpecifiedRecord (System.Xml.XmlTextReader reader, bool applySpecifier)
	{
	CellKey record=new CellKey(workbook.RenderStateValue());
	workbook.RenderStateValue().mbu(record);
	record.ajqu(RecordKind2.Specified);
	// prefix, suffix and specifier keep these defaults unless matching child elements replace
	// them. prefix and suffix can become null if ReadStringValue returns null.
	string prefix=RecordTableEnumerator.b("",17);
	string suffix=RecordTableEnumerator.b("",17);
	string specifier=RecordTableEnumerator.b("_p.idf",17);
	string value;
	System.Text.StringBuilder text=new System.Text.StringBuilder(20);
	reader.Read();
	while(reader.NodeType!=System.Xml.XmlNodeType.EndElement)
	{
		reader.MoveToContent();
		if(reader.NodeType!=System.Xml.XmlNodeType.Element)
		{
			reader.Skip();
			continue;
		}
		if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			prefix=ReadStringValue(reader);
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			suffix=ReadStringValue(reader);
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			value=ReadStringValue(reader);
			if(value!=null)
			{
				record.ajre(value!=RecordTableEnumerator.b("",17));
			}
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			this.ReadSpreadsheetElement(reader,record);
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			value=ReadStringValue(reader);
			if(value!=null)
			{
				record.ajrs(CodeMapper.ParseInvariantInt(value));
			}
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			value=ReadStringValue(reader);
			if(value!=null)
			{
				record.ajrp(CodeMapper.ParseInvariantInt(value));
			}
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			value=ReadStringValue(reader);
			if(value!=null)
			{
				workbook.SetDefaultWidth(CodeMapper.ParseInvariantInt(value));
			}
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			value=ReadStringValue(reader);
			if(value!=null)
			{
				if(text.Length>0)
				{
					text.Append(RecordTableEnumerator.b("",17));
				}
				text.Append(value);
			}
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			value=ReadStringValue(reader);
			if(value!=null)
			{
				specifier=value;
			}
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17) && !reader.IsEmptyElement)
		{
			ChartNode chart=new ChartNode(workbook,workbook);
			this.ReadChartPart(reader,chart,null);
			workbook.Cells().ajot(record,chart);
		}
		else if(reader.LocalName==RecordTableEnumerator.b("",17))
		{
			// ajqx(true) is set only after the nested elements have been read into ajsd().
			ReadChildElements(reader,record.ajsd());
			record.ajqx(true);
		}
		else
		{
			reader.Skip();
		}
	}
	reader.ReadEndElement();
	// ResolveSpecifier runs first. If it leaves ajqm() null, a new Node is created below so that
	// ojj always has an object when applySpecifier is set.
	record.ajqn(CodeMapper.ResolveSpecifier(prefix,suffix,applySpecifier,specifier));
	if(applySpecifier && specifier!=null)
	{
		if(record.ajqm()==null)
		{
			record.ajqn(new Node(record));
		}
		record.ajqm().ojj(CodeMapper.ames(specifier));
	}
	nameLookup.Add(record,text.ToString());
	workbook.ApplyColorMode(record.ajqt());
	}
}
