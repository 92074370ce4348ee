/*
 * Writes spreadsheet model objects as XML through an XmlTextWriter. WriteGroup opens an element
 * for an ElementNode, writes its name, calls Prepare, writes each item through WriteItem and then
 * writes the child node through WriteSection if that child has items. WriteItem emits one element
 * per item with its id and optional flag attributes, then switches on the item's kind to nest a
 * child element for pattern, records, color, data, border or cell style values. WriteProperties
 * writes a single properties element built from the agso and agsn state, and skips it when every
 * part is at its default. Each method closes every element it opens, so the caller's writer must
 * already sit where the new element belongs.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetWriter2
{
	internal static void WriteGroup(XmlTextWriter writer, ElementNode node)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 0));
		// The name attribute has to come before any child element, because XmlTextWriter throws
		// InvalidOperationException if an attribute is written after content has started.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), node.GetName());
		// Prepare is called before the items are read, so the loop below sees any change it makes
		// to the list.
		node.Prepare();
		ItemList items = node.GetItems();
		// A null or empty list writes no item children, and the group element then holds only its
		// name attribute.
		if (items != null && items.Count > 0)
		{
			for (int i = 0; i < items.Count; i++)
			{
				ItemModel item = items.GetItem(i);
				WriteItem(writer, item);
			}
		}

		// The child section goes after all of this node's items, and only when it has at least one
		// item.
		if (node.Child != null && node.Child.GetItems().Count > 0)
			WriteSection(writer, node.Child);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Opens one outer element per item and closes it on every path, either through the early
	/// return for None or at the end.
	/// </summary>
	private static void WriteItem(XmlTextWriter writer, ItemModel item)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 8));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(item.GetId()));

		// Both flag attributes are written only in their non-default case, so a missing attribute
		// means the default.
		if (item.HasFlag())
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));

		if (!item.IsDefault())
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));

		if (item.GetKind() == HorizontalAlignment2.None)
		{
			// The early return must close the element first. Otherwise the next item's element
			// would nest inside this one.
			writer.WriteEndElement();
			return;
		}

		// A kind not listed here writes no nested element, which gives the same output as None.
		switch (item.GetKind())
		{
			case HorizontalAlignment2.Pattern:
			{
				// Each cast assumes the value's type matches the kind, and a mismatch throws
				// InvalidCastException.
				PatternInfo pattern = (PatternInfo)item.GetValue();
				writer.WriteStartElement(RecordTableEnumerator.b("", 8));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(pattern.GetValue()));
				string patternState = pattern.IsSet() ? RecordTableEnumerator.b("", 8) : RecordTableEnumerator.b("", 8);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 8), patternState);
				writer.WriteEndElement();
				break;
			}
			case HorizontalAlignment2.Records:
			{
				RecordCollection records = (RecordCollection)item.GetValue();
				writer.WriteStartElement(RecordTableEnumerator.b("", 8));
				// The shared marker is written only when the collection is shared and holds more
				// than one record.
				if (records.IsShared() && records.Count > 1)
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));

				// Each record becomes one child element with its kind, plus a value attribute only
				// when the value is not null.
				for (int i = 0; i < records.Count; i++)
				{
					FormulaItem formula = records.GetItem(i);
					writer.WriteStartElement(RecordTableEnumerator.b("", 8));
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.FormatEnum(formula.GetKind()));
					if (formula.GetValue() != null)
						writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ElementNode.FormatObject(formula.GetValue()));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				break;
			}
			case HorizontalAlignment2.Color:
			{
				ColorItem color = (ColorItem)item.GetValue();
				writer.WriteStartElement(RecordTableEnumerator.b("", 8));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.FormatEnum(color.GetKind()));
				// Either colour operand may be missing, and a null operand omits its attribute
				// instead of writing an empty one.
				if (color.GetFirst() != null)
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ElementNode.FormatObject(color.GetFirst()));
				if (color.GetSecond() != null)
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ElementNode.FormatObject(color.GetSecond()));
				writer.WriteEndElement();
				break;
			}
			case HorizontalAlignment2.Data:
			{
				DataBlock block = (DataBlock)item.GetValue();
				writer.WriteStartElement(RecordTableEnumerator.b("", 8));
				// The header and name attributes must be written before the loop adds child
				// elements to the block.
				if (block.HasHeader())
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
				if (block.Name != null)
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), block.Name);

				for (int i = 0; i < block.Count; i++)
				{
					object value = block.GetItem(i);
					// A FormatRecord entry is written field by field, and any other entry is
					// written as a single formatted value.
					if (value is FormatRecord)
					{
						FormatRecord record = (FormatRecord)value;
						writer.WriteStartElement(RecordTableEnumerator.b("", 8));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.FormatEnum(record.GetAlignment()));
						// The alignment sets how many values follow: Single writes 1, Pair 2,
						// Standard 3, Extended 4, Full 5 and All 6, always starting from GetFirst.
						// For example, an Extended record writes its alignment and then first
						// through fourth. An alignment not listed writes only the alignment
						// attribute.
						switch (record.GetAlignment())
						{
							case Alignment2.Standard:
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFirst()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetSecond()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetThird()));
								break;
							case Alignment2.Extended:
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFirst()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetSecond()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetThird()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFourth()));
								break;
							case Alignment2.Full:
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFirst()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetSecond()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetThird()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFourth()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFifth()));
								break;
							case Alignment2.Pair:
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFirst()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetSecond()));
								break;
							case Alignment2.All:
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFirst()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetSecond()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetThird()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFourth()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFifth()));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetSixth()));
								break;
							case Alignment2.Single:
								writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(record.GetFirst()));
								break;
						}
						writer.WriteEndElement();
					}
					else
					{
						writer.WriteStartElement(RecordTableEnumerator.b("", 8));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ElementNode.FormatObject(value));
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				break;
			}
			case HorizontalAlignment2.Border:
			{
				BorderItem border = (BorderItem)item.GetValue();
				writer.WriteStartElement(RecordTableEnumerator.b("", 8));
				// A colour index of -1 means no colour, so that attribute is left out, while the
				// style is always written.
				if (border.GetColorIndex() != -1)
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(border.GetColorIndex()));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.FormatStyle(border.GetStyle()));
				writer.WriteEndElement();
				break;
			}
			case HorizontalAlignment2.CellStyle:
			{
				CellStyleItem style = (CellStyleItem)item.GetValue();
				writer.WriteStartElement(RecordTableEnumerator.b("", 8));
				// The two style flags are written only in their non-default case, and the id is
				// always present.
				if (!style.IsDefault())
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
				if (style.IsCustom())
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.Format(style.GetId()));
				if (style.GetValue() != null)
					writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ElementNode.FormatObject(style.GetValue()));
				writer.WriteEndElement();
				break;
			}
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads the agso and agsn fields of this instance, so it must run after they are set.
	/// </summary>
	private void WriteProperties(XmlTextWriter writer)
	{
		string codeName = null;
		// A code name is used only when agsn reports code names and agso has a code-name source.
		if (agsn.HasCodeNames() && agso.GetCodeNameSource() != null)
			codeName = agso.GetCodeName();

		// The outline element is needed when either summary flag is false. For example,
		// SummaryRight true and SummaryBelow false gives true, and only the below attribute is
		// written.
		bool writeOutline = !agso.GetOutline().SummaryRight || !agso.GetOutline().SummaryBelow;

		string linkName = null;
		if (agso.Link != null)
			linkName = agso.Link.Name;

		string filterMode = null;
		if (agso.IsFiltered())
			filterMode = RecordTableEnumerator.b("", 3);

		string conditionMode = null;
		if (agso.HasConditions())
			conditionMode = RecordTableEnumerator.b("", 3);

		// The whole element is skipped when page setup, code name, tab colour, outline, link,
		// filter and conditions are all unset.
		if (agso.GetPageSetup().IsDefault() && codeName == null && agso.TabColor.IsEmpty() && !writeOutline
			&& linkName == null && filterMode == null && conditionMode == null)
			return;

		// All attributes are written first, then the tab colour, outline and page setup children,
		// because attributes cannot follow child content.
		writer.WriteStartElement(RecordTableEnumerator.b("", 3));
		if (linkName != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), linkName);
		if (codeName != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), codeName);
		if (filterMode != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), filterMode);
		if (conditionMode != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), conditionMode);

		if (!agso.TabColor.IsEmpty())
			StyleSheetWriter.WriteColorElement(writer, agso.TabColor, RecordTableEnumerator.b("", 3));

		if (writeOutline)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			if (!agso.GetOutline().SummaryBelow)
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			if (!agso.GetOutline().SummaryRight)
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			writer.WriteEndElement();
		}

		// A page setup that is not default adds one child element with a single fixed attribute.
		if (!agso.GetPageSetup().IsDefault())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			writer.WriteEndElement();
		}

		// Closes the properties element, which is opened only when at least one part is set.
		writer.WriteEndElement();
	}
}
