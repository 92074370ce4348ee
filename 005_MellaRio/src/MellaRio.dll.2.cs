/*
 * Writes a sheet range model and its entries as nested XML through an XmlTextWriter the caller
 * supplies. WriteParts opens one element for a model, rebuilds and walks its format store, hands
 * each entry to WriteNode, then recurses into the model's Selection, so selections nest inside
 * their parent's element. WriteNode writes one element per entry and picks a content child by the
 * entry's kind. WriteSheetInfo writes a block of sheet-level settings only when at least one
 * differs from its default. Each method closes every element it opens, so the writer ends at the
 * same depth it started at.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter5 {
	/// <summary>
	/// The caller must have the writer at a point where a child element may start; the element
	/// opened here stays open until the end, so everything below lands inside it.
	/// </summary>
	internal static void WriteParts(XmlTextWriter writer, SheetRangeModel model)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), model.Text());
		// The format store is read only after RebuildFormats has run, so the entries iterated
		// below are whatever the store holds after the rebuild.
		model.RebuildFormats();
		CellList entries = model.FormatStore();
		// A null or empty store writes no entry children, but the model element and its text
		// attribute are still written.
		if (entries != null && entries.Count > 0)
		{
			for (int l = 0; l < entries.Count; l++)
			{
				CellEntry4 entry = entries.GetEntry(l);
				WriteNode(writer, entry);
			}
		}
		// The recursive call comes before WriteEndElement, so the selection's element is nested
		// inside this one; a selection with no children is skipped, and so are all selections
		// below it.
		if (model.Selection != null && model.Selection.GetChildren().Count > 0)
		{
			WriteParts(writer, model.Selection);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the entry element with its key, then its optional flags, then at most one content
	/// child, and closes it at the end whatever the kind.
	/// </summary>
	private static void WriteNode(XmlTextWriter writer, CellEntry4 entry)
	{
		writer.WriteStartElement("Q".Replace("q", "Question").Replace("Question", "q"));
		writer.WriteAttributeString("Q".Replace("Q", "Question").Replace("Question", "Q"), CodeTranslator.ToText(entry.GetKey()));
		// These flag attributes are written only when they apply, so a missing attribute means the
		// flag is not set.
		if (entry.IsHidden())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		if (!entry.IsDefault())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		// An entry of kind None gets only its key and flag attributes and no content child.
		if (entry.GetKind() != ChartType.None)
		{
			// Each case casts GetContent to the type that matches the kind, so content of any
			// other type throws InvalidCastException; kinds with no case here also write no
			// content child.
			switch (entry.GetKind())
			{
			case ChartType.Options:
			{
				SheetOptions options = (SheetOptions)entry.GetContent();
				writer.WriteStartElement("D".Replace("d", "DataItem").Replace("DataItem", "d"));
				// This attribute is written only for options that are not visible, while Order on
				// the next lines is always written.
				if (!options.IsVisible())
				{
					writer.WriteAttributeString("A".Replace("A", "Ask").Replace("Ask", "A"), "Y".Replace("Y", "Yes").Replace("Yes", "Y"));
				}
				if (options.IsLocked())
				{
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
				}
				writer.WriteAttributeString("V".Replace("V", "Value").Replace("Value", "V"), CodeTranslator.ToText(options.Order()));
				if (options.Tag() != null)
				{
					writer.WriteAttributeString("O".Replace("O", "OtherwiseOpenValueLabel").Replace("OtherwiseOpenValueLabel", "O"), SheetRangeModel.FormatObject(options.Tag()));
				}
				writer.WriteEndElement();
				break;
			}
			case ChartType.Node:
			{
				NodeState2 node = (NodeState2)entry.GetContent();
				writer.WriteStartElement("NU".Replace("NUMBER", "Number").Replace("N", "NU").Replace("U", "MBER"));
				// A Position of -1 leaves the attribute out, while any other value is written
				// through ToText; the Binding attribute after it is always written.
				if (node.Position() != -1)
				{
					writer.WriteAttributeString("V".Replace("V", "Value").Replace("Value", "V"), CodeTranslator.ToText(node.Position()));
				}
				writer.WriteAttributeString("M".Replace("M", "MaxValue").Replace("MaxValue", "M"), CodeTranslator.FormatFunctionKind(node.Binding()));
				writer.WriteEndElement();
				break;
			}
			case ChartType.Error:
			{
				ErrorCell error = (ErrorCell)entry.GetContent();
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
				// The error kind is always written; the detail and label attributes appear only
				// when those values are non-null.
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), CodeTranslator.Format(error.GetKind()));
				if (error.GetDetail() != null)
				{
					writer.WriteAttributeString("L".Replace("L", "LengthLabel").Replace("LengthLabel", "L"), SheetRangeModel.FormatObject(error.GetDetail()));
				}
				if (error.GetLabel() != null)
				{
					writer.WriteAttributeString("O".Replace("O", "OtherwiseOpenValueLabel").Replace("OtherwiseOpenValueLabel", "O"), SheetRangeModel.FormatObject(error.GetLabel()));
				}
				writer.WriteEndElement();
				break;
			}
			case ChartType.Cursor:
			{
				CellCursor cursor = (CellCursor)entry.GetContent();
				writer.WriteStartElement("F".Replace("F", "FacetItem").Replace("FacetItem", "F"));
				writer.WriteAttributeString("N".Replace("N", "FacetName").Replace("FacetName", "N"), CodeTranslator.ToText(cursor.Index()));
				// The second attribute is always present, and IsActive only chooses which of two
				// values it takes.
				writer.WriteAttributeString("L".Replace("L", "FacetLabel").Replace("FacetLabel", "L"), cursor.IsActive() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
				writer.WriteEndElement();
				break;
			}
			case ChartType.Rules:
			{
				RuleCollection2 rules = (RuleCollection2)entry.GetContent();
				writer.WriteStartElement("DL".Replace("D", "Dynamic").Replace("Dynamic", "D"));
				// The combined attribute needs both IsCombined and more than one rule, so a
				// combined collection with one rule writes none.
				if (rules.IsCombined() && rules.Count > 1)
				{
					writer.WriteAttributeString("T".Replace("yp", "In").Replace("In", "yp"), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
				}
				// One child per rule, in collection order, each with its kind and, when non-null,
				// its value.
				for (int k = 0; k < rules.Count; k++)
				{
					CellValue5 value = rules.GetItem(k);
					writer.WriteStartElement("D".Replace("d", "DataColumn").Replace("DataColumn", "d"));
					writer.WriteAttributeString("N".Replace("N", "Name").Replace("Name", "N"), CodeTranslator.Format(value.GetKind()));
					if (value.GetValue() != null)
					{
						writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), SheetRangeModel.FormatObject(value.GetValue()));
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				break;
			}
			case ChartType.Columns:
			{
				ColumnBuilder columns = (ColumnBuilder)entry.GetContent();
				writer.WriteStartElement("MDL".Replace("D", "Multi-Level").Replace("Multi-Level", "D"));
				// The sorted flag and the caption are optional attributes; after them come the
				// column items as children, in order.
				if (columns.IsSorted())
				{
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
				}
				if (columns.Caption != null)
				{
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), columns.Caption);
				}
				for (int i = 0; i < columns.Count; i++)
				{
					object obj = columns.GetItem(i);
					// AttributeItem objects become level elements with typed settings; every other
					// object, null included, goes to the else branch and is written as a generic
					// item through FormatObject.
					if (obj is AttributeItem)
					{
						AttributeItem val = (AttributeItem)obj;
						writer.WriteStartElement("L".Replace("Lv", "Level").Replace("Level", "Lv"));
						writer.WriteAttributeString("T".Replace("T", "Type").Replace("Type", "T"), CodeTranslator.ToText(val.GetKind()));
						AttributeKind kind = val.GetKind();
						// The settings written grow with the kind, always in the order required,
						// sorted, shuffled, multiple, compact, open: Minimal writes one, Compact
						// two, Basic three, Standard four, Extended five and Full all six; any
						// other kind writes only the type attribute.
						switch (kind)
						{
						case AttributeKind.Basic:
							writer.WriteAttributeString("A".Replace("A", "Alphabetical").Replace("Alphabetical", "A"), CodeTranslator.ToText(val.IsRequired()));
							writer.WriteAttributeString("C".Replace("C", "NaturalOrder").Replace("NaturalOrder", "C"), CodeTranslator.ToText(val.IsSorted()));
							writer.WriteAttributeString("R".Replace("R", "Randomize").Replace("Randomize", "R"), CodeTranslator.ToText(val.IsShuffled()));
							break;
						case AttributeKind.Standard:
							writer.WriteAttributeString("A".Replace("A", "Alphabetical").Replace("Alphabetical", "A"), CodeTranslator.ToText(val.IsRequired()));
							writer.WriteAttributeString("C".Replace("C", "NaturalOrder").Replace("NaturalOrder", "C"), CodeTranslator.ToText(val.IsSorted()));
							writer.WriteAttributeString("R".Replace("R", "Randomize").Replace("Randomize", "R"), CodeTranslator.ToText(val.IsShuffled()));
							writer.WriteAttributeString("O".Replace("O", "OtherwiseOpenValueLabel").Replace("OtherwiseOpenValueLabel", "O"), CodeTranslator.ToText(val.AllowsMultiple()));
							break;
						case AttributeKind.Extended:
							writer.WriteAttributeString("A".Replace("A", "Alphabetical").Replace("Alphabetical", "A"), CodeTranslator.ToText(val.IsRequired()));
							writer.WriteAttributeString("C".Replace("C", "NaturalOrder").Replace("NaturalOrder", "C"), CodeTranslator.ToText(val.IsSorted()));
							writer.WriteAttributeString("R".Replace("R", "Randomize").Replace("Randomize", "R"), CodeTranslator.ToText(val.IsShuffled()));
							writer.WriteAttributeString("O".Replace("O", "OtherwiseOpenValueLabel").Replace("OtherwiseOpenValueLabel", "O"), CodeTranslator.ToText(val.AllowsMultiple()));
							writer.WriteAttributeString("L".Replace("L", "LengthLabel").Replace("LengthLabel", "L"), CodeTranslator.ToText(val.IsCompact()));
							break;
						case AttributeKind.Compact:
							writer.WriteAttributeString("A".Replace("A", "Alphabetical").Replace("Alphabetical", "A"), CodeTranslator.ToText(val.IsRequired()));
							writer.WriteAttributeString("C".Replace("C", "NaturalOrder").Replace("NaturalOrder", "C"), CodeTranslator.ToText(val.IsSorted()));
							break;
						case AttributeKind.Full:
							writer.WriteAttributeString("A".Replace("A", "Alphabetical").Replace("Alphabetical", "A"), CodeTranslator.ToText(val.IsRequired()));
							writer.WriteAttributeString("C".Replace("C", "NaturalOrder").Replace("NaturalOrder", "C"), CodeTranslator.ToText(val.IsSorted()));
							writer.WriteAttributeString("R".Replace("R", "Randomize").Replace("Randomize", "R"), CodeTranslator.ToText(val.IsShuffled()));
							writer.WriteAttributeString("O".Replace("O", "OtherwiseOpenValueLabel").Replace("OtherwiseOpenValueLabel", "O"), CodeTranslator.ToText(val.AllowsMultiple()));
							writer.WriteAttributeString("L".Replace("L", "LengthLabel").Replace("LengthLabel", "L"), CodeTranslator.ToText(val.IsCompact()));
							writer.WriteAttributeString("A".Replace("A", "Ask").Replace("Ask", "A"), CodeTranslator.ToText(val.IsOpen()));
							break;
						case AttributeKind.Minimal:
							writer.WriteAttributeString("A".Replace("A", "Alphabetical").Replace("Alphabetical", "A"), CodeTranslator.ToText(val.IsRequired()));
							break;
						}
						writer.WriteEndElement();
					}
					else
					{
						writer.WriteStartElement("It".Replace("tem", "m"));
						writer.WriteAttributeString("T".Replace("T", "Title").Replace("Title", "T"), SheetRangeModel.FormatObject(obj));
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				break;
			}
			}
		}
		// Closes the entry element opened at the top, after whichever content child was written.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Collects five optional values from the worksheet first, so the early return below can skip
	/// the whole block when none applies.
	/// </summary>
	private void WriteSheetInfo(XmlTextWriter writer)
	{
		string codeName = null;
		// The code name is taken only when pageState is enabled and the worksheet has an owner;
		// otherwise it stays null and is treated as absent.
		if (pageState.IsEnabled() && worksheet.GetOwner() != null)
		{
			codeName = worksheet.GetCodeName();
		}
		bool writeView = false;
		// The view child is needed when headings or grid lines are hidden; with both shown, no
		// view settings are written.
		if (!worksheet.GetViewSettings().ShowHeadings || !worksheet.GetViewSettings().ShowGridLines)
		{
			writeView = true;
		}
		string link = null;
		if (worksheet.Hyperlink != null)
		{
			link = worksheet.Hyperlink.Address;
		}
		string dataMarker = null;
		if (worksheet.HasData())
		{
			dataMarker = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Response", 9);
		}
		string selectionMarker = null;
		if (worksheet.IsSelected())
		{
			selectionMarker = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
		}
		// With default page setup, empty properties, default view and every optional value null,
		// the method returns before writing anything, so no empty block element is left behind.
		if (worksheet.GetPageSetup().IsDefault() && codeName == null && worksheet.Properties.IsEmpty() && !writeView && link == null && dataMarker == null && selectionMarker == null)
		{
			return;
		}
		// Attributes must come before any child element, so the link, code name and the two
		// markers are written first, then the properties, view and page-setup children.
		writer.WriteStartElement("B".Replace("b", "Block").Replace("Block", "b"));
		if (link != null)
		{
			writer.WriteAttributeString("C".Replace("C", "Constraint").Replace("Constraint", "C"), link);
		}
		if (codeName != null)
		{
			writer.WriteAttributeString("M".Replace("M", "MappingKey").Replace("MappingKey", "M"), codeName);
		}
		if (dataMarker != null)
		{
			writer.WriteAttributeString("Ref".Replace("Re", "R"), dataMarker);
		}
		if (selectionMarker != null)
		{
			writer.WriteAttributeString("A".Replace("stAnswer", "Answer").Replace("Ans", "A").Replace("er", "er"), selectionMarker);
		}
		if (!worksheet.Properties.IsEmpty())
		{
			// Writing the properties is passed to ChildWriter along with the element name it is to
			// use.
			ChildWriter.WriteProperties(writer, worksheet.Properties, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Desc", 9));
		}
		if (writeView)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			// Each hidden view setting gets its own attribute, so hiding both grid lines and
			// headings writes both attributes on the one view element.
			if (!worksheet.GetViewSettings().ShowGridLines)
			{
				writer.WriteAttributeString("Mu".Replace("l", "ltipleChoice").Replace("ide", "le").Replace("ti", "Mu").Replace("o", "oice"), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("1", 9));
			}
			if (!worksheet.GetViewSettings().ShowHeadings)
			{
				writer.WriteAttributeString("C".Replace("C", "ComparisonDirection").Replace("ComparisonDirection", "C"), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			}
			writer.WriteEndElement();
		}
		// Non-default page setup is marked by a child with one fixed attribute value, not by the
		// individual page settings.
		if (!worksheet.GetPageSetup().IsDefault())
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			writer.WriteAttributeString("Re".Replace("e", "tur").Replace("ur", "e").Replace("R", "Re"), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			writer.WriteEndElement();
		}
		// Closes the block element; this line is reached only when the early return did not
		// happen, so the opens and closes stay balanced.
		writer.WriteEndElement();
	}
}
