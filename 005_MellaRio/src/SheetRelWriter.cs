/*
 * Serializes one worksheet's settings into an XML document through an XmlTextWriter. The
 * constructor caches the workbook context, the worksheet and one set of view settings, all taken
 * from the owning package writer. WriteRoot opens the root element and then calls the private
 * writers in a fixed order: sheet properties, columns, raw content, sheet view and pane, with
 * optional trailing elements after them. The cached view settings are shared by
 * WriteSheetProperties, WriteSheetView and WritePane.
 */
using System.Xml;

class SheetRelWriter
{
	WorkbookContext3 context;
	Worksheet2 worksheet;
	PackageWriter2 package;
	CellFormat11 viewSettings;

	internal SheetRelWriter(PackageWriter2 owner)
	{
		package = owner;
		context = owner.ahnd;
		worksheet = owner.Workbook;
		// The view settings come from the entry at index 0 and are read only once, here, so every
		// writer that uses viewSettings sees the same object.
		viewSettings = worksheet.lpe().amnw(0).rrx();
	}

	internal void WriteRoot(XmlTextWriter writer)
	{
		writer.WriteStartDocument(true);
		writer.WriteStartElement("worksheet");
		// Only one namespace declaration is written, chosen by the flag: either the default
		// namespace or the r prefix, never both.
		if (CodeTranslator.angp)
		{
			writer.WriteAttributeString("xmlns", null, CodeTranslator.angr);
		}
		else
		{
			writer.WriteAttributeString("xmlns:r", null, CodeTranslator.angs);
		}
		writer.WriteAttributeString("xmlns", "mc", null, "mc");
		// The order of these calls fixes the order of the child elements in the output.
		WriteSheetProperties(writer);
		WriteColumns(writer);
		WriteRawContent(writer);
		WriteSheetView(writer);
		WritePane(writer);
		// Each trailing element is written only when its package value is non-null, and that value
		// goes into an attribute that has the same name as the element.
		if (package.CustomXml.ahpa != null)
		{
			writer.WriteStartElement("OLEObjects");
			writer.WriteAttributeString("OLEObjects", null, package.CustomXml.ahpa);
			writer.WriteEndElement();
		}
		if (package.ExternalRelationships.kqu != null)
		{
			writer.WriteStartElement("Drawing", null);
			writer.WriteAttributeString("Drawing", null, package.ExternalRelationships.kqu);
			writer.WriteEndElement();
		}
		if (package.ImagePath != null)
		{
			writer.WriteStartElement("LegacyDrawing", null);
			writer.WriteAttributeString("LegacyDrawing", null, package.ImagePath);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	private void WriteRawContent(XmlTextWriter writer)
	{
		// Nothing is written when either lnd or its aypc is null. WriteRaw inserts the text
		// without escaping, so it appears in the document as markup exactly as stored.
		if (worksheet.lnd != null)
		{
			if (worksheet.lnd.aypc == null)
			{
				return;
			}
			writer.WriteRaw(worksheet.lnd.aypc);
		}
	}

	private void WriteSheetView(XmlTextWriter writer)
	{
		CellFormat11 view;
		view = viewSettings;
		// sheetView is always written with all six attributes, and each value is converted by
		// CodeTranslator.angw.
		writer.WriteStartElement("sheetView");
		writer.WriteAttributeString("windowProtection", CodeTranslator.angw(view.whn()));
		writer.WriteAttributeString("showFormulas", CodeTranslator.angw(view.whe()));
		writer.WriteAttributeString("showGridLines", CodeTranslator.angw(view.wia()));
		writer.WriteAttributeString("showRowColHeaders", CodeTranslator.angw(view.wgz()));
		writer.WriteAttributeString("rightToLeft", CodeTranslator.angw(view.whu()));
		writer.WriteAttributeString("tabSelected", CodeTranslator.angw(view.whs()));
		writer.WriteEndElement();
	}

	private void WritePane(XmlTextWriter writer)
	{
		string text = default(string);
		string text2 = default(string);
		CellFormat11 view = viewSettings;
		// The whole pane, including any selection, is skipped when there are no view settings or
		// when whr() is false.
		if (view == null || !view.whr())
		{
			return;
		}
		writer.WriteStartElement("pane");
		if (view.whh())
		{
			writer.WriteAttributeString("state", "split");
		}
		// Most of these attributes are written only when their value differs from a default. For
		// example, activeCellRangeIndex is omitted when it is 1 and activeCellId is omitted when
		// it is 100.
		if (view.wim() != UnderlineKind.Default)
		{
			writer.WriteAttributeString("activeCell", CodeTranslator.angw(view.wim()));
		}
		if (view.who())
		{
			writer.WriteAttributeString("locked", "1");
		}
		if (view.win() != BorderStyle3.Default)
		{
			writer.WriteAttributeString("activePane", CodeTranslator.angw(view.win()));
		}
		// sqref and customSqref are always written together, and only when wir() is false.
		if (!view.wir())
		{
			writer.WriteAttributeString("sqref", CodeTranslator.ToInvariantString(view.wic()));
			writer.WriteAttributeString("customSqref", "1");
		}
		if (view.wid() != 1)
		{
			writer.WriteAttributeString("activeCellRangeIndex", CodeTranslator.ToInvariantString(view.wid()));
		}
		if (view.wif() != 1)
		{
			writer.WriteAttributeString("activeCellCount", CodeTranslator.ToInvariantString(view.wif()));
		}
		// Both zoom attributes get the same value, so wiu() = 150 writes zoomScale="150" and
		// zoomScaleNormal="150". A value of zero or below omits both.
		if (view.wiu() > 0)
		{
			writer.WriteAttributeString("zoomScale", CodeTranslator.ToInvariantString(view.wiu()));
			writer.WriteAttributeString("zoomScaleNormal", CodeTranslator.ToInvariantString(view.wiu()));
		}
		writer.WriteAttributeString("topLeftCell", CodeTranslator.angw(view.wil()));
		if (view.wha() != 0)
		{
			writer.WriteAttributeString("xSplit", CodeTranslator.angw(view.wha()));
		}
		if (view.whi() != AlignmentKind.Default)
		{
			writer.WriteAttributeString("workbookViewId", CodeTranslator.ToInvariantString((int)view.whi()));
		}
		if (view.wik() != 100)
		{
			writer.WriteAttributeString("activeCellId", CodeTranslator.ToInvariantString(view.wik()));
		}
		// pane is closed before selection is opened, so selection becomes a sibling of pane rather
		// than its child.
		writer.WriteEndElement();
		// The three parts are joined with no separator and then trimmed. For example, "A1", "" and
		// " " join to "A1 " and trim to "A1", while three blank parts trim to an empty string and
		// that child is skipped.
		text = view.whg(0) + view.whg(1) + view.whg(2);
		text2 = view.wht(0) + view.wht(1) + view.wht(2);
		text = text.Trim();
		text2 = text2.Trim();
		if (text.Length > 0 || text2.Length > 0)
		{
			writer.WriteStartElement("selection");
			if (text.Length > 0)
			{
				writer.WriteStartElement("sqref");
				writer.WriteString(text);
				writer.WriteEndElement();
			}
			if (text2.Length > 0)
			{
				writer.WriteStartElement("activeCell");
				writer.WriteString(text2);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	private void WriteConditionalFormats(XmlTextWriter writer)
	{
		// count and uniqueCount both report the full list size, including null entries, which are
		// skipped. With three entries of which one is null, count="3" is written but only two
		// child elements follow.
		if (worksheet.lps() != null && worksheet.lps().Count > 0)
		{
			writer.WriteStartElement("conditionalFormattings");
			int count = worksheet.lps().Count;
			writer.WriteAttributeString("count", CodeTranslator.ToInvariantString(count));
			writer.WriteAttributeString("uniqueCount", CodeTranslator.ToInvariantString(count));
			for (int i = 0; i < count; i++)
			{
				BoundedValue range = worksheet.lps().qpy(i);
				if (range != null)
				{
					writer.WriteStartElement("conditionalFormatting");
					// sqref takes Minimum and max takes Ceiling. pivot is added only when Current
					// is non-zero.
					writer.WriteAttributeString("sqref", CodeTranslator.ToInvariantString(range.Minimum));
					if (range.Current != 0)
					{
						writer.WriteAttributeString("pivot", CodeTranslator.ToInvariantString(range.Current));
					}
					writer.WriteAttributeString("max", CodeTranslator.ToInvariantString(range.Ceiling));
					writer.WriteAttributeString("scope", "1");
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
		// The rules list follows the same pattern: both counts include null entries, and operator
		// is always "1".
		if (worksheet.loq() != null && worksheet.loq().Count > 0)
		{
			writer.WriteStartElement("cfRules");
			int ruleCount = worksheet.loq().Count;
			writer.WriteAttributeString("count", CodeTranslator.ToInvariantString(ruleCount));
			writer.WriteAttributeString("uniqueCount", CodeTranslator.ToInvariantString(ruleCount));
			for (int j = 0; j < ruleCount; j++)
			{
				ColumnSpec rule = worksheet.loq().amfn(j);
				if (rule != null)
				{
					writer.WriteStartElement("cfRule");
					writer.WriteAttributeString("priority", CodeTranslator.ToInvariantString(rule.amfv()));
					if (rule.amft() != 0)
					{
						writer.WriteAttributeString("stopIfTrue", CodeTranslator.ToInvariantString(rule.amft()));
					}
					writer.WriteAttributeString("type", CodeTranslator.ToInvariantString(rule.amfu()));
					writer.WriteAttributeString("operator", "1");
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
	}

	private void WriteColumns(XmlTextWriter writer)
	{
		// Exactly one col element is written inside cols. min and max appear only when los() and
		// lou() are false.
		writer.WriteStartElement("cols");
		writer.WriteStartElement("col");
		if (!worksheet.los())
		{
			writer.WriteAttributeString("min", "1");
		}
		if (!worksheet.lou())
		{
			writer.WriteAttributeString("max", "1");
		}
		// The column is marked hidden when either lpd() is true or lpq() matches the value from
		// the workbook context.
		if (worksheet.lpd() || worksheet.lpq() == context.afos().tdu())
		{
			writer.WriteAttributeString("hidden", "1");
		}
		writer.WriteAttributeString("customWidth", "1");
		if (worksheet.lrd())
		{
			writer.WriteAttributeString("customHeight", "1");
		}
		// defaultRowHeight is omitted at 100.
		if (worksheet.lrb() != 100)
		{
			writer.WriteAttributeString("defaultRowHeight", CodeTranslator.ToInvariantString(worksheet.lrb()));
		}
		// The state is read from the entry at index 0 through rpo(), not through the cached
		// viewSettings.
		if (worksheet.lpe().amnw(0).rpo())
		{
			writer.WriteAttributeString("state", "hidden");
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteSheetProperties(XmlTextWriter writer)
	{
		string text2 = null;
		if (worksheet.lnd != null)
		{
			text2 = worksheet.lnd.aypb;
		}
		string text = worksheet.lri();
		// The early return covers exactly the case where none of the four inner checks would write
		// anything, so sheetPr is never emitted empty.
		if (text2 == null && viewSettings.why() && text == null && worksheet.lnp.hai())
		{
			return;
		}
		writer.WriteStartElement("sheetPr");
		if (text != null)
		{
			writer.WriteAttributeString("codeName", text);
		}
		if (text2 != null)
		{
			writer.WriteAttributeString("filterMode", text2);
		}
		if (!viewSettings.why())
		{
			// sheetFormatPr is nested inside sheetPr.
			writer.WriteStartElement("sheetFormatPr");
			writer.WriteAttributeString("defaultRowHeight", "1");
			writer.WriteEndElement();
		}
		if (!worksheet.lnp.hai())
		{
			// The lnp content is passed to ChildWriter.afbr under the element name extLst.
			ChildWriter.afbr(writer, worksheet.lnp, "extLst");
		}
		writer.WriteEndElement();
	}
}
