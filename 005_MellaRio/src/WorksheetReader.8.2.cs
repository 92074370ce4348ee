/*
 * Reads the child elements of the current XML element into a BrushStyle, and for sheet details
 * also into a CellRecord4. Each method loops over the children until the parent's end tag, picks a
 * branch by the element's local name and pushes parsed values into the style. Nested "Rows" (in
 * ReadSheetElements) and "Column" (in ReadSheetDetails) recurse into ReadSheetElements with
 * style.GetChild(). Unknown elements and non-element nodes are skipped, so the reader keeps moving
 * forward.
 */
using System;
using System.Xml;

partial class WorksheetReader {
	
	/// <summary>
	/// Tracks whether a "Parent" element (flag1) and a "Style" element (flag2) appeared among the
	/// children, so inheritance can be decided once the end tag is reached.
	/// </summary>
	private void ReadSheetElements(System.Xml.XmlTextReader reader, BrushStyle style) {
		System.Boolean flag1 = false;
		System.Boolean flag2 = false;
		System.String text1;
		CellRecord3 record1;
		CellRecord3 record2;
		ChildRecord childRecord1;
		// Moves past the parent's start tag onto its first child node.
		reader.Read();
		flag1 = false;
		flag2 = false;
		while (true) {
			if ((reader.NodeType == System.Xml.XmlNodeType.EndElement)) {
				// Consumes the end tag so the caller resumes at the next sibling.
				reader.ReadEndElement();
				if ((style == null)) {
					this.ThrowError("Style element is not valid.");
					return;
				}
				// For example, a "Style" child with no "Parent" child sets SetInherited(true); if
				// "Parent" is present, inheritance is left unchanged.
				if (((flag1 == false) && flag2)) {
					style.SetInherited(true);
				}
				return;
			}
			else {
				reader.MoveToContent();
			}
			if ((reader.NodeType == System.Xml.XmlNodeType.Element)) {
				if ((reader.LocalName == "Parent")) {
					flag1 = true;
					text1 = reader.GetAttribute("ID");
					if ((text1 != null)) {
						style.SetName(text1);
					}
					text1 = reader.GetAttribute("ParentID");
					if ((text1 != null)) {
						// An empty ParentID gives SetHasParent(false); any non-empty value gives
						// true.
						style.SetHasParent(((text1 == "") == false));
					}
					reader.Skip();
				}
				else if ((reader.LocalName == "Style")) {
					flag2 = true;
					record1 = this.ReadFillStyle(reader);
					if ((style != null)) {
						record1.ApplyTo(style, this.workbookContext);
					}
				}
				else if ((reader.LocalName == "Entry")) {
					record2 = this.ReadStyleEntry(reader);
					if (((record2 != null) && (style != null))) {
						record2.ApplyTo(style, this.workbookContext);
					}
				}
				else if (((reader.LocalName == "Rows") && (reader.IsEmptyElement == false))) {
					this.ReadSheetElements(reader, style.GetChild());
				}
				else if ((reader.LocalName == "Color")) {
					childRecord1 = this.ReadColorDefinition(reader);
					if ((childRecord1 != null)) {
						childRecord1.ApplyTo(this.context2, style);
					}
				}
				else {
					reader.Skip();
				}
			}
			else {
				// Text, comment and other non-element nodes are stepped over.
				reader.Skip();
			}
		}
	}
	
	/// <summary>
	/// Works like ReadSheetElements, but also fills a CellRecord4 from "Rows" and "Data" children
	/// and parses per-column values.
	/// </summary>
	private void ReadSheetDetails(System.Xml.XmlTextReader reader, BrushStyle style, CellRecord4 record) {
		System.String text1;
		CellRecord3 record1;
		reader.Read();
		while (true) {
			if ((reader.NodeType == System.Xml.XmlNodeType.EndElement)) {
				reader.ReadEndElement();
				return;
			}
			else {
				reader.MoveToContent();
			}
			if ((reader.NodeType == System.Xml.XmlNodeType.Element)) {
				if (((reader.LocalName == "Rows") && (record != null))) {
					this.ReadRowData(reader, record);
				}
				else if ((reader.LocalName == "Parent")) {
					text1 = reader.GetAttribute("ID");
					if ((text1 != null)) {
						style.SetName(text1);
					}
					text1 = reader.GetAttribute("ParentID");
					if ((text1 != null)) {
						style.SetHasParent(((text1 == "") == false));
					}
					reader.Skip();
				}
				else if (((reader.LocalName == "Column") && (reader.IsEmptyElement == false))) {
					this.ReadSheetElements(reader, style.GetChild());
				}
				else if ((reader.LocalName == "Style")) {
					record1 = this.ReadFillStyle(reader);
					record1.ApplyTo(style, this.workbookContext);
				}
				else if ((reader.LocalName == "Name")) {
					text1 = this.ReadValueAttribute(reader);
					if ((text1 != null)) {
						style.SetName(ValueConverter2.Decode(text1));
					}
				}
				else if ((reader.LocalName == "Index")) {
					// The value is read only to move past the element and is then discarded.
					this.ReadValueAttribute(reader);
				}
				else if ((reader.LocalName == "Width")) {
					text1 = this.ReadValueAttribute(reader);
					if ((text1 != null)) {
						// Only the exact text "0" gives false; "1", "" or any other text gives
						// true. The same rule applies to the other flag elements below.
						style.SetCustomWidth(((text1 == "0") ? (false) : (true)));
					}
				}
				else if ((reader.LocalName == "Hidden")) {
					text1 = this.ReadValueAttribute(reader);
					if ((text1 != null)) {
						style.SetFlag(BorderSide.Hidden, ((text1 == "0") ? (false) : (true)));
					}
				}
				else if ((reader.LocalName == "AutoFitWidth")) {
					text1 = this.ReadValueAttribute(reader);
					if (((text1 != null) && (style != null))) {
						style.SetAutoFit(((text1 == "0") ? (false) : (true)));
					}
				}
				else if ((reader.LocalName == "Collapsed")) {
					text1 = this.ReadValueAttribute(reader);
					if ((text1 != null)) {
						style.SetFlag(BorderSide.Collapsed, ((text1 == "0") ? (false) : (true)));
					}
				}
				else if ((reader.LocalName == "Span")) {
					text1 = this.ReadValueAttribute(reader);
					if ((text1 != null)) {
						style.SetFlag(BorderSide.Span, ((text1 == "0") ? (false) : (true)));
					}
				}
				else if ((reader.LocalName == "StyleID")) {
					text1 = this.ReadValueAttribute(reader);
					if ((text1 != null)) {
						style.SetFlag(BorderSide.StyleId, ((text1 == "0") ? (false) : (true)));
					}
				}
				else if ((reader.LocalName == "ReadOnly")) {
					// Setting WhitespaceHandling to All keeps whitespace-only content in the
					// value. The next step restores Significant for the rest of the parse.
					reader.WhitespaceHandling = System.Xml.WhitespaceHandling.All;
					text1 = reader.ReadElementString();
					if ((text1 != null)) {
						style.SetValue(ValueConverter2.Parse(text1));
					}
					reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
				}
				else if (((reader.LocalName == "Data") && (record != null))) {
					text1 = this.ReadValueAttribute(reader);
					// Only the exact text "Number" marks the record as numeric; any other value
					// leaves it unchanged.
					if ((text1 == "Number")) {
						record.SetNumeric(true);
					}
				}
				else if ((reader.LocalName == "Cell")) {
					this.ReadSheetContent(reader, record.GetOwner().GetContent());
				}
				else {
					reader.Skip();
				}
			}
			else {
				reader.Skip();
			}
		}
	}
}
