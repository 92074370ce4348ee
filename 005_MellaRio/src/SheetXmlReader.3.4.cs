/*
 * Four private readers each parse one XML element body into a new ShapeItem, which is added to the
 * workbook's item list before any child is read. Each loop walks the child elements until the
 * parent's end tag and chooses by local name between an attribute read, a nested reader and Skip.
 * Any non-empty spPr child goes through ReadCellElements, and the resulting ElementBuilder is
 * stored in the workbook's cell data keyed by the item. Three readers also join "cat" or "txPr"
 * values into a semicolon-separated string kept in entries, and each ends by consuming the end tag
 * and registering the item's key.
 */
using System.Text;
using System.Xml;

internal partial class SheetXmlReader
{
	private void ReadShapeBody(XmlTextReader A_0)
	{
		ShapeItem item = new ShapeItem(workbook.GetItems());
		workbook.GetItems().Add(item);
		item.SetKind(CellType.Shape);
		StringBuilder stringBuilder = new StringBuilder(20);
		// Read steps from the start tag to its first child. The loop depends on every branch
		// leaving the reader past the child it handled; otherwise it would revisit the same node.
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "ser")
			{
				string text = ReadAttributeValue(A_0);
				if (text != null)
				{
					// This kind does not last: the empty check after the loop always sets Shape or
					// EmptyShape.
					item.SetKind(ValueConverter2.Parse(text));
				}
			}
			else if (A_0.LocalName == "delete")
			{
				string text2 = ReadAttributeValue(A_0);
				if (text2 != null)
				{
					// The item is enabled unless the value equals the literal "abd". A missing
					// value leaves it unchanged.
					item.SetEnabled(text2 != "abd");
				}
			}
			else if (A_0.LocalName == "autoTitleDeleted")
			{
				this.ReadItemElement(A_0, item);
			}
			else if (A_0.LocalName == "smooth")
			{
				string text3 = ReadAttributeValue(A_0);
				// There is no null check here. A missing value is not "abd", so the item becomes
				// visible.
				item.SetVisible(text3 != "abd");
			}
			else if (A_0.LocalName == "varyColors")
			{
				string text4 = ReadAttributeValue(A_0);
				if (text4 == "abd")
				{
					// Only "abd" changes the mode; any other value, or none, leaves it as it was.
					item.SetMode(ShapeMode.Enabled);
				}
			}
			else if (A_0.LocalName == "cat")
			{
				string text5 = ReadAttributeValue(A_0);
				if (text5 != null)
				{
					// The separator goes only between values, so "a" then "b" gives "a;b", and a
					// single value gets no trailing semicolon.
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(";");
					}
					stringBuilder.Append(text5);
				}
			}
			else if (A_0.LocalName == "spPr" && !A_0.IsEmptyElement)
			{
				// An empty spPr falls through to the final Skip, so no builder is stored for it.
				ElementBuilder elementBuilder = new ElementBuilder(workbook, workbook);
				this.ReadCellElements(A_0, elementBuilder, null);
				workbook.GetCellData().Add(item, elementBuilder);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		// The flag stays true unless an entry owned by this item is non-empty. Any such entry
		// makes the item Shape; otherwise it becomes EmptyShape.
		bool flag = true;
		CellDataCollection cellData = workbook.GetCellData();
		for (int i = 0; i < cellData.Count; i++)
		{
			ChartDataEntry data = cellData.GetAt(i);
			if (data.GetOwner() == item && !data.IsEmpty())
			{
				flag = false;
				break;
			}
		}
		if (!flag)
		{
			item.SetKind(CellType.Shape);
		}
		else
		{
			item.SetKind(CellType.EmptyShape);
		}
		// The joined cat string is empty when no cat value was found.
		entries.Add(item, stringBuilder.ToString());
		workbook.Register(item.GetKey());
	}

	private void ReadGroupBody(XmlTextReader A_0)
	{
		ShapeItem item = new ShapeItem(workbook.GetItems());
		workbook.GetItems().Add(item);
		item.SetKind(CellType.Group);
		StringBuilder stringBuilder = new StringBuilder(20);
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "delete")
			{
				string text = ReadAttributeValue(A_0);
				if (text != null)
				{
					item.SetEnabled(text != "abd");
				}
			}
			else if (A_0.LocalName == "marker")
			{
				this.ReadItemElement(A_0, item);
			}
			else if (A_0.LocalName == "min")
			{
				string text2 = ReadAttributeValue(A_0);
				if (text2 != null)
				{
					item.SetMode(ValueConverter2.Parse(text2));
				}
			}
			else if (A_0.LocalName == "max")
			{
				string text3 = ReadAttributeValue(A_0);
				if (text3 != null)
				{
					item.SetOption(ValueConverter2.Parse(text3));
				}
			}
			else if (A_0.LocalName == "cat")
			{
				string text4 = ReadAttributeValue(A_0);
				if (text4 != null)
				{
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(";");
					}
					stringBuilder.Append(text4);
				}
			}
			else if (A_0.LocalName == "spPr" && !A_0.IsEmptyElement)
			{
				ElementBuilder elementBuilder = new ElementBuilder(workbook, workbook);
				this.ReadCellElements(A_0, elementBuilder, null);
				workbook.GetCellData().Add(item, elementBuilder);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		// Unlike the shape check, this one ignores the owner. Any entry with a count above zero,
		// including entries from earlier items, makes the group FilledGroup.
		bool flag = false;
		CellDataCollection cellData = workbook.GetCellData();
		for (int i = 0; i < cellData.Count; i++)
		{
			ChartDataEntry data = cellData.GetAt(i);
			if (data.GetCount() > 0)
			{
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			item.SetKind(CellType.EmptyGroup);
		}
		else
		{
			item.SetKind(CellType.FilledGroup);
		}
		workbook.Register(item.GetKey());
	}

	private void ReadTextShapeBody(XmlTextReader A_0)
	{
		ShapeItem item = new ShapeItem(workbook.GetItems());
		workbook.GetItems().Add(item);
		item.SetKind(CellType.TextShape);
		// The value holds the last numFmt result and is parsed again after the loop. The final
		// kind therefore comes from it, or from this default when no numFmt appears.
		string value = "delete";
		StringBuilder stringBuilder = new StringBuilder(20);
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "numFmt")
			{
				value = ReadAttributeValue(A_0);
				if (value != null)
				{
					item.SetKind(ValueConverter2.ParseKind(value));
				}
			}
			else if (A_0.LocalName == "axPos")
			{
				string text = ReadAttributeValue(A_0);
				if (text != null)
				{
					item.SetEnabled(text != "abd");
				}
			}
			else if (A_0.LocalName == "title")
			{
				this.ReadItemElement(A_0, item);
			}
			else if (A_0.LocalName == "txPr")
			{
				// The txPr values are collected and joined with semicolons the same way cat values
				// are.
				string text2 = ReadAttributeValue(A_0);
				if (text2 != null)
				{
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(";");
					}
					stringBuilder.Append(text2);
				}
			}
			else if (A_0.LocalName == "spPr" && !A_0.IsEmptyElement)
			{
				ElementBuilder elementBuilder = new ElementBuilder(workbook, workbook);
				this.ReadCellElements(A_0, elementBuilder, null);
				workbook.GetCellData().Add(item, elementBuilder);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		// This overrides the TextShape kind set at creation and any kind set inside the loop.
		item.SetKind(ValueConverter2.ParseKind(value));
		entries.Add(item, stringBuilder.ToString());
		workbook.Register(item.GetKey());
	}

	private void ReadParagraphShape(XmlTextReader A_0)
	{
		ShapeItem item = new ShapeItem(workbook.GetItems());
		workbook.GetItems().Add(item);
		item.SetKind(CellType.Paragraph);
		StringBuilder stringBuilder = new StringBuilder(20);
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "marker")
			{
				this.ReadItemElement(A_0, item);
			}
			else if (A_0.LocalName == "layout")
			{
				// The content flag is set before ReadChildren fills the item's content object from
				// the layout children.
				item.SetHasContent(true);
				ReadChildren(A_0, item.GetContent());
			}
			else if (A_0.LocalName == "title")
			{
				// A title child sets the option flag, and its properties are then read into the
				// same item.
				item.SetOption(true);
				ReadItemProperties(A_0, item);
			}
			else if (A_0.LocalName == "cat")
			{
				string text = ReadAttributeValue(A_0);
				if (text != null)
				{
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(";");
					}
					stringBuilder.Append(text);
				}
			}
			else if (A_0.LocalName == "spPr" && !A_0.IsEmptyElement)
			{
				ElementBuilder elementBuilder = new ElementBuilder(workbook, workbook);
				this.ReadCellElements(A_0, elementBuilder, null);
				workbook.GetCellData().Add(item, elementBuilder);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		// Paragraph shapes record their cat string like the other readers, but their kind is never
		// re-evaluated after the loop.
		entries.Add(item, stringBuilder.ToString());
		workbook.Register(item.GetKey());
	}
}
