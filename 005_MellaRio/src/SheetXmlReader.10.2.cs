/*
 * Reads spreadsheet record data from an XmlTextReader into entry and format objects. Each method
 * starts on an element's start tag, steps into its children, handles each child by its local name,
 * skips unknown children, and consumes the closing tag. ReadCellRecord builds a CellRecord and
 * adds it to the entry's record list. ReadSheetRecord later finds such a record by index and
 * applies its children to that record's format. The shared isSkippingCells field links calls: once
 * it is set, cell records keep their own index.
 */
using System;
using System.Xml;

internal partial class SheetXmlReader
{
	/// <summary>
	/// The first Read moves past the start tag, and the loop ends at the matching end tag. flag
	/// notes a visible child and flag2 an anchor child; the last step uses both.
	/// </summary>
	private void ReadSheetRecord(XmlTextReader A_0, IndexedEntry A_1)
	{
		CellFormat5 item = null;
		A_0.Read();
		bool flag = false;
		bool flag2 = false;
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == "commentRef")
			{
				// The value is an index into the entry's record list, and the found record's
				// format becomes the target of later children, so commentRef has to come before
				// them.
				string text = this.ReadStringValue(A_0);
				if (text != null)
				{
					int index = ValueConverter.ToInt(text);
					CellRecord spr = A_1.GetRecords().GetByIndex(index);
					item = spr.GetFormat();
				}
			}
			else if (A_0.LocalName == "authorId")
			{
				string text = this.ReadStringValue(A_0);
				if (text == null)
				{
					// An authorId with no value sets the flag to true instead of leaving it
					// unchanged.
					item.SetAuthorFlag(true);
				}
				else
				{
					item.SetAuthorFlag(ValueConverter.ToBoolean(text));
				}
			}
			else if (A_0.LocalName == "visible")
			{
				flag = true;
				item.SetVisible(true);
				// Visibility starts as true and then takes the val attribute if there is one. Skip
				// is still needed because reading attributes does not move past the element.
				string text = A_0.GetAttribute("val");
				if (text != null)
				{
					item.SetVisible(text);
				}
				text = A_0.GetAttribute("state");
				if (text != null)
				{
					// This branch and the following ones pass true for any text except "1". For
					// example, "0" gives true and "1" gives false.
					item.SetStateFlag(text != "1");
				}
				A_0.Skip();
			}
			else if (A_0.LocalName == "ssmlHidden")
			{
				string text = this.ReadStringValue(A_0);
				if (text != null && item != null)
				{
					item.SetSsmlHidden(text != "1");
				}
			}
			else if (A_0.LocalName == "colHidden")
			{
				string text = this.ReadStringValue(A_0);
				if (text != null && item != null)
				{
					item.SetColumnHidden(text != "1");
				}
			}
			else if (A_0.LocalName == "rowHidden")
			{
				string text = this.ReadStringValue(A_0);
				if (text != null && item != null)
				{
					item.SetRowHidden(text != "1");
				}
			}
			else if (A_0.LocalName == "left")
			{
				string text = this.ReadStringValue(A_0);
				if (text != null && item != null)
				{
					item.SetLeft(text != "1");
				}
			}
			else if (A_0.LocalName == "top")
			{
				string text = this.ReadStringValue(A_0);
				if (text != null && item != null)
				{
					item.SetTop(text != "1");
				}
			}
			else if (A_0.LocalName == "width")
			{
				string text = this.ReadStringValue(A_0);
				if (text != null && item != null)
				{
					item.SetWidth(text != "1");
				}
			}
			else if (A_0.LocalName == "moveWithCells")
			{
				// Whitespace nodes are reported while this value is read, and the setting then
				// returns to Significant whatever it was before.
				A_0.WhitespaceHandling = WhitespaceHandling.All;
				string text = this.ReadStringValue(A_0);
				if (text != null && item != null)
				{
					item.SetMoveWithCells(ValueConverter.ParseFlag(text));
				}
				A_0.WhitespaceHandling = WhitespaceHandling.Significant;
			}
			else if (A_0.LocalName == "anchor")
			{
				flag2 = true;
				// The brush is read even when no format is known yet, so the element is still
				// consumed. It is applied only after commentRef has set a target.
				Brush2 brush = this.ReadBrush(A_0);
				if (item != null)
				{
					brush.ApplyTo(item, this.formatter);
				}
			}
			else if (A_0.LocalName == "choiceRun")
			{
				Brush2 brush2 = this.ReadColorRange(A_0);
				if (brush2 != null && item != null)
				{
					brush2.ApplyTo(item, this.formatter);
				}
			}
			else if (A_0.LocalName == "alternateText")
			{
				string text = this.ReadStringValue(A_0);
				if (text != null)
				{
					item.SetVisible(ValueConverter.ParseVisibility(text));
				}
			}
			else if (A_0.LocalName == "properties" && !A_0.IsEmptyElement)
			{
				this.ReadProperties(A_0, item.GetProperties());
			}
			else if (A_0.LocalName == "commentPr" && A_1 != null)
			{
				Border border = this.ReadBorder(A_0);
				if (border != null)
				{
					border.ApplyTo(this.workbook2, item);
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		// A record with no resolved commentRef is rejected with the element's name. The return
		// keeps the last step from running without a format.
		if (item == null)
		{
			this.ThrowInvalidArgument("commentRef");
			return;
		}
		// An anchor with no visible child makes the comment visible.
		if (!flag && flag2)
		{
			item.SetVisible(true);
		}
	}

	private void ReadCellRecord(XmlTextReader A_0, IndexedEntry A_1)
	{
		// Each call builds a new record that is added to the entry's records only after its end
		// tag.
		CellRecord spr = new CellRecord(A_1, 0);
		string value = null;
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == "placeholderValue")
			{
				value = this.ReadStringValue(A_0);
			}
			else if (A_0.LocalName == "commentRefs")
			{
				string text = this.ReadStringValue(A_0);
				if (text != null)
				{
					spr.SetIndex(ValueConverter.ToInt(text));
				}
				// This is object state, and nothing here clears it, so later calls on this reader
				// also keep their explicit index.
				this.isSkippingCells = true;
			}
			else if (A_0.LocalName == "moveWithCells")
			{
				string text = this.ReadStringValue(A_0);
				FormulaRecord2 formula = spr.GetFormula();
				// A missing value also differs from "1", so it enables the formula.
				formula.SetEnabled(text != "1");
			}
			else if (A_0.LocalName == "customBitfields" && !A_0.IsEmptyElement)
			{
				this.ReadExtension(A_0, spr.GetExtension());
			}
			else if (A_0.LocalName == "fill" && !A_0.IsEmptyElement)
			{
				spr.SetHasSource(this.ReadBooleanProperty(A_0, spr.GetSource()));
				// An Inherited region is replaced by the entry's own source region.
				if (spr.GetSource().GetRegion() == Region2.Inherited)
				{
					spr.GetSource().SetRegion(A_1.GetSource().GetRegion());
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		if (value == null)
		{
			this.ThrowInvalidArgument("placeholderValue");
		}
		int index = ValueConverter.ToInt(value);
		// Without commentRefs, the record takes the entry's default index.
		if (!this.isSkippingCells)
		{
			spr.SetIndex(A_1.GetDefaultIndex());
		}
		spr.Identifier = index;
		A_1.GetRecords().Add(spr);
	}

	/// <summary>
	/// Both val and index call SetRegion, so whichever comes later wins. The result reports whether
	/// the details hold a value after any ln child.
	/// </summary>
	private bool ReadBooleanProperty(XmlTextReader A_0, CellSource A_1)
	{
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == "val")
			{
				string a = this.ReadStringValue(A_0);
				if (a != null)
				{
					A_1.SetRegion(ValueConverter.ToRegion(a));
				}
			}
			else if (A_0.LocalName == "index")
			{
				string a2 = this.ReadStringValue(A_0);
				if (a2 != null)
				{
					A_1.SetRegion(ValueConverter.ToInt(a2));
				}
			}
			else if (A_0.LocalName == "ln" && !A_0.IsEmptyElement)
			{
				this.ReadSheetElement(A_0, A_1.GetDetails());
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		return A_1.GetDetails().HasValue();
	}

	private void ReadTextRecord(XmlTextReader A_0, IndexedEntry A_1)
	{
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			// Empty or non-element nodes are skipped here before any name is checked.
			if (A_0.NodeType != XmlNodeType.Element || A_0.IsEmptyElement)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "width")
			{
				A_1.SetLineValue(ValueConverter.DecodeText(A_0.ReadElementString()));
			}
			else if (A_0.LocalName == "color")
			{
				A_0.Read();
				while (A_0.NodeType != XmlNodeType.EndElement)
				{
					A_0.MoveToContent();
					if (A_0.NodeType != XmlNodeType.Element)
					{
						A_0.Skip();
						continue;
					}
					if (A_0.LocalName == "dashStyle" && !A_0.IsEmptyElement)
					{
						string text = A_0.ReadElementString();
						try
						{
							// The check ignores case, so "none" or "NONE" both store "none". Other
							// text gets a leading "#", so "FF0000" is stored as "#FF0000". Any
							// exception in this block is swallowed.
							if (text.ToUpper().IndexOf("NONE") == -1)
							{
								A_1.SetLineValue("#" + text);
							}
							else
							{
								A_1.SetLineValue("none");
							}
						}
						catch (Exception)
						{
						}
					}
					else if (A_0.LocalName == "lineStyle" && !A_0.IsEmptyElement)
					{
						this.ReadTitle(A_0, A_1);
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
		A_0.ReadEndElement();
	}
}
