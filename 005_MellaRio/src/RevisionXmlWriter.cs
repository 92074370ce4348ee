/*
 * Writes a workbook's tracked-change history as three XML trees: a headers element describing each
 * revision, a revisions element holding one revision's change entries, and a users element.
 * WriteRevisions passes the revision's change list to WriteChanges, which picks a writer for each
 * node by its kind; WriteMove and WriteRowColumnChange call WriteChanges again, so nested changes
 * become child elements. Cell value changes go through WriteCellValue and WriteInlineString, and
 * formatting goes through the shared StyleWriter. The WorkbookContext only supplies the workbook
 * object used for formula-backed inline strings. No method here starts or ends the XML document;
 * callers own the XmlTextWriter.
 */
using System;
using System.Xml;
using System.Globalization;

internal class RevisionXmlWriter
{
	/// <summary>
	/// Read only in WriteCellValue, which passes its class1580_0 workbook on to WriteInlineString.
	/// </summary>
	private WorkbookContext context;
	/// <summary>
	/// Writes the format bodies in WriteDxf and WriteFormat and the rich-text runs in
	/// WriteInlineString.
	/// </summary>
	private StyleWriter styleWriter;

	#region Constructors

	/// <summary>
	/// Stores both collaborators without null checks, so a null styleWriter only fails later, when
	/// a dxf, a format body or rich-text runs are written.
	/// </summary>
	internal RevisionXmlWriter(WorkbookContext workbookContext, StyleWriter writerOfStyles) 
	{
		context = workbookContext;
		styleWriter = writerOfStyles;
	}

	#endregion

	#region Methods

	/// <summary>
	/// The two namespace attributes must be written before WriteChanges runs, because an XmlWriter
	/// accepts attributes only until the first child element is started.
	/// </summary>
	internal void WriteRevisions(XmlTextWriter writer, Revision revision)
	{
		writer.WriteStartElement("revisions");
		writer.WriteAttributeString("xmlns", TextUtil.string_2);
		writer.WriteAttributeString("xmlns:r", TextUtil.string_4);
		WriteChanges(writer, revision.class2213_0);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Casts each node to the entry type that matches its kind. A node whose kind fits no case is
	/// skipped and writes nothing, and a node whose runtime type doesn't match its kind throws
	/// InvalidCastException. Elements appear in the list's enumeration order.
	/// </summary>
	private void WriteChanges(XmlTextWriter writer, ChangeList changes)
	{
		foreach (ChangeNode node in changes)
		{
			switch (node.enum709_0)
			{
				case NodeKind4.const_0:
					WriteCustomView(writer, (RevisionActionEntry) node);
					break;
				case NodeKind4.const_1:
					WriteDefinedName(writer, (DefinedNameEntry) node);
					break;
				case NodeKind4.const_2:
					WriteCellChange(writer, (CellChangeEntry) node);
					break;
				case NodeKind4.const_3:
					WriteAutoFormat(writer, (AutoFormatEntry) node);
					break;
				case NodeKind4.const_4:
					WriteConditionalFormat(writer, (ConditionalFormatRevision) node);
					break;
				case NodeKind4.const_5:
					WriteComment(writer, (CommentChangeEntry) node);
					break;
				case NodeKind4.const_6:
					WriteFormat(writer, (FormatRangeEntry) node);
					break;
				case NodeKind4.const_7:
					WriteSheetInsert(writer, (SheetInsertEntry) node);
					break;
				case NodeKind4.const_8:
					WriteMove(writer, (MoveNode) node);
					break;
				case NodeKind4.const_9:
					WriteUndo(writer, (CellFormulaChangeEntry) node);
					break;
				case NodeKind4.const_10:
					WriteQueryTableField(writer, (FieldRangeEntry) node);
					break;
				case NodeKind4.const_11:
					WriteRowColumnChange(writer, (EditNode) node);
					break;
				case NodeKind4.const_12:
					WriteSheetRename(writer, (NameChangeRevision) node);
					break;
			}
		}
	}

	/// <summary>
	/// Flags become attributes only when true, so a false flag writes nothing, while rId and sId
	/// are always written. Every attribute comes before the children because the writer rejects
	/// attributes after content. The children follow a fixed order: old value, new value, old
	/// format, new format.
	/// </summary>
	private void WriteCellChange(XmlTextWriter writer, CellChangeEntry entry)
	{
		writer.WriteStartElement("rcc");
		if (entry.bool_7)
		{
			writer.WriteAttributeString("ra", "1");
		}
		writer.WriteAttributeString("rId", TextUtil.smethod_87(entry.int_1));
		if (entry.bool_9)
		{
			writer.WriteAttributeString("ua", "1");
		}
		writer.WriteAttributeString("sId", TextUtil.smethod_87(entry.int_2));
		if (entry.bool_1)
		{
			writer.WriteAttributeString("odxf", "1");
		}
		if (entry.bool_0)
		{
			writer.WriteAttributeString("dxf", "1");
		}
		if (entry.bool_10)
		{
			writer.WriteAttributeString("xfDxf", "1");
		}
		if (entry.bool_8)
		{
			writer.WriteAttributeString("s", "1");
		}
		// Zero means no number format, so numFmtId="0" is never written; an int_0 of 5 writes
		// numFmtId="5".
		if (entry.int_0 != 0)
		{
			writer.WriteAttributeString("numFmtId", TextUtil.smethod_87(entry.int_0));
		}
		if (entry.bool_6)
		{
			writer.WriteAttributeString("quotePrefix", "1");
		}
		if (entry.bool_4)
		{
			writer.WriteAttributeString("oldQuotePrefix", "1");
		}
		if (entry.bool_5)
		{
			writer.WriteAttributeString("ph", "1");
		}
		if (entry.bool_3)
		{
			writer.WriteAttributeString("oldPh", "1");
		}
		if (entry.bool_2)
		{
			writer.WriteAttributeString("endOfListFormulaUpdate", "1");
		}
		// The odxf attribute flag above is independent of the odxf child element, so either can
		// appear without the other.
		if (entry.class2212_0 != null)
		{
			WriteCellValue(writer, entry.class2212_0, "oc");
		}
		if (entry.class2212_1 != null)
		{
			WriteCellValue(writer, entry.class2212_1, "nc");
		}
		if (entry.class2196_0 != null)
		{
			WriteDxf(writer, entry.class2196_0, "odxf");
		}
		if (entry.class2196_1 != null)
		{
			WriteDxf(writer, entry.class2196_1, "ndxf");
		}
		writer.WriteEndElement();
	}

	private void WriteCellValue(XmlTextWriter writer, CellRevisionValue value, string elementName)
	{
		writer.WriteStartElement(elementName);
		writer.WriteAttributeString("r", value.method_0());
		// The style index is dropped both when it is -1 and when it is 15; any other value, such
		// as 3, writes s="3".
		if (value.int_1 != -1 && value.int_1 != 15)
		{
			writer.WriteAttributeString("s", TextUtil.smethod_87(value.int_1));
		}
		if (value.bool_0)
		{
			writer.WriteAttributeString("ph", "1");
		}
		// type feeds the t attribute and text feeds the v element. inlineCell is set instead of
		// text only for a string without a formula, so at most one of text and inlineCell ends up
		// non-null.
		string type = null;
		string text = null;
		SharedStringValue inlineCell = null;
		bool hasFormula = value.method_5();
		bool preserveSpace = false;
		// A value kind outside these cases leaves type and text null. Only r, the optional s and
		// ph, and any formula are then written.
		switch (value.method_2())
		{
			case CellValueType.const_0:
				type = "b";
				// true writes a v of 1 and false writes 0.
				text = (bool) value.method_6() ? "1" : "0";
				break;
			case CellValueType.const_2:
				type = "e";
				text = (string) value.method_6();
				// A missing error text falls back to #VALUE!, so an e-typed cell always carries a
				// value.
				if (text == null)
				{
					text = "#VALUE!";
				}
				break;
			case CellValueType.const_4:
			// Both kinds are written as numbers through IndexFormatter.smethod_38.
			case CellValueType.const_1:
				type = "n";
				text = IndexFormatter.smethod_38((double) value.method_6());
				break;
			case CellValueType.const_5:
				// A formula's string result is written as cached str text in v; a plain string
				// becomes an inline is element instead.
				if (hasFormula)
				{
					type = "str";
					text = TextUtil.smethod_4((string) value.object_0);
					// Only a leading space is checked: " total" sets xml:space="preserve", but
					// "total " does not.
					preserveSpace = text != null && text.Length > 0 && text[0] == ' ';
				}
				else
				{
					type = "inlineStr";
					inlineCell = (SharedStringValue) value.method_6();
				}
				break;
		}
		// Numbers carry no t attribute, so the value "n" is never written.
		if (type != null && type != "n")
		{
			writer.WriteAttributeString("t", type);
		}
		if (hasFormula)
		{
			string formula = value.method_8();
			// When the formula flag is set but the text is null or empty, no f element is written,
			// but v can still follow.
			if (formula != null && formula.Length > 0)
			{
				writer.WriteStartElement("f");
				if (value.method_7())
				{
					writer.WriteAttributeString("ca", "1");
				}
				string escapedFormula = TextUtil.smethod_102(formula);
				writer.WriteString(escapedFormula);
				writer.WriteEndElement();
			}
		}
		if (text != null)
		{
			if (text.Length > 0)
			{
				writer.WriteStartElement("v");
				if (preserveSpace)
				{
					writer.WriteAttributeString("xml:space", "preserve");
				}
				writer.WriteString(text);
				writer.WriteEndElement();
			}
			else
			{
				// An empty string still produces an empty v element, so the cell keeps an explicit
				// empty value rather than none.
				writer.WriteElementString("v", null);
			}
		}
		else if (inlineCell != null)
		{
			WriteInlineString(writer, inlineCell, context.class1580_0);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// This method's only call passes a non-null cell. The null branch would write through
	/// RichTextXmlWriter.smethod_2 with "r". A cell for which vmethod_1 holds is cast to
	/// FormulaCell and needs the workbook; other cells use smethod_1. Runs are appended afterwards
	/// only when vmethod_2 holds and the block has at least one entry.
	/// </summary>
	private void WriteInlineString(XmlTextWriter writer, SharedStringValue cell, Workbook2 workbook)
	{
		writer.WriteStartElement("is");
		if (cell == null)
		{
			RichTextXmlWriter.smethod_2(writer, "r");
		}
		else
		{
			if (cell.vmethod_1())
			{
				RichTextXmlWriter.smethod_3(writer, (FormulaCell) cell, workbook);
			}
			else
			{
				RichTextXmlWriter.smethod_1(writer, cell);
			}
			if (cell.vmethod_2())
			{
				RichTextBlock richText = ((ByteValue) cell).method_13();
				if (richText != null && richText.class536_0.Count > 0)
				{
					RichTextXmlWriter.smethod_0(writer, richText, styleWriter);
				}
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the style content first and then string_0. WriteRaw copies text without escaping or
	/// checking it, so string_0 must already be well-formed element content.
	/// </summary>
	private void WriteDxf(XmlTextWriter writer, DxfRevision dxf, string elementName)
	{
		writer.WriteStartElement(elementName);
		styleWriter.method_25(writer, dxf.class2363_0, null);
		if (dxf.string_0 != null)
		{
			writer.WriteRaw(dxf.string_0);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Unlike rcc, this element always writes ra and ua, as "1" or "0", while sourceSheetId is left
	/// out when it is 0. Nested changes from method_6 follow as children through WriteChanges, so a
	/// move can contain further moves to any depth.
	/// </summary>
	private void WriteMove(XmlTextWriter writer, MoveNode move)
	{
		writer.WriteStartElement("rm");
		writer.WriteAttributeString("source", move.string_0);
		if (move.int_2 != 0)
		{
			writer.WriteAttributeString("sourceSheetId", TextUtil.smethod_87(move.int_2));
		}
		writer.WriteAttributeString("destination", move.method_3());
		writer.WriteAttributeString("ra", move.bool_0 ? "1" : "0");
		writer.WriteAttributeString("rId", TextUtil.smethod_87(move.int_0));
		writer.WriteAttributeString("ua", move.bool_1 ? "1" : "0");
		writer.WriteAttributeString("sheetId", TextUtil.smethod_87(move.int_1));
		if (move.method_6() != null)
		{
			WriteChanges(writer, move.method_6());
		}
		writer.WriteEndElement();
	}

	private void WriteUndo(XmlTextWriter writer, CellFormulaChangeEntry entry)
	{
		writer.WriteStartElement("undo");
		writer.WriteAttributeString("index", TextUtil.smethod_87(entry.int_0));
		bool isRef3D;
		bool isArray;
		bool isValue;
		bool isCaseSensitive;
		bool expressionFlag1;
		bool expressionFlag2;
		bool expressionFlag3;
		// Indexes 0 to 3 drive ref3D, array, cs and v, and indexes 4 to 6 are combined by
		// CellFormulaChangeEntry.smethod_0 into the exp keyword. The array must hold at least
		// seven entries, or IndexOutOfRangeException is thrown.
		bool[] flags = entry.method_4();
		isRef3D = flags[0];
		isArray = flags[1];
		isValue = flags[2];
		isCaseSensitive = flags[3];
		expressionFlag1 = flags[4];
		expressionFlag2 = flags[5];
		expressionFlag3 = flags[6];
		string expression = null;
		switch (CellFormulaChangeEntry.smethod_0(expressionFlag1, expressionFlag2, expressionFlag3))
		{
			case LogLevel3.Code0:
				expression = "area";
				break;
			case LogLevel3.Code1:
				expression = "areaError";
				break;
			case LogLevel3.Code2:
				expression = "computedArea";
				break;
			case LogLevel3.Code3:
				expression = "ref";
				break;
			case LogLevel3.Code4:
				expression = "refError";
				break;
		}
		writer.WriteAttributeString("exp", expression);
		if (isArray)
		{
			writer.WriteAttributeString("array", "1");
		}
		if (isRef3D)
		{
			writer.WriteAttributeString("ref3D", "1");
		}
		if (isCaseSensitive)
		{
			writer.WriteAttributeString("cs", "1");
		}
		if (entry.bool_0)
		{
			writer.WriteAttributeString("nf", "1");
		}
		if (isValue)
		{
			writer.WriteAttributeString("v", "1");
		}
		// dn and r exclude each other: a name in string_0 writes dn and suppresses r, and
		// otherwise r comes from method_5. dr is written in both cases.
		if (entry.string_0 != null)
		{
			writer.WriteAttributeString("dn", entry.string_0);
		}
		writer.WriteAttributeString("dr", TextUtil.smethod_18(entry.struct80_0));
		if (entry.string_0 == null)
		{
			writer.WriteAttributeString("r", entry.method_5());
		}
		// An int_3 of -1 leaves sId out, while 0 or any other value is written.
		if (entry.int_3 != -1)
		{
			writer.WriteAttributeString("sId", TextUtil.smethod_87(entry.int_3));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Optional flags are written only when true, and ref and action are always written. The action
	/// name comes from ActionNameFormatter.smethod_2. Nested changes from method_3 are written
	/// last, after every attribute, as children.
	/// </summary>
	private void WriteRowColumnChange(XmlTextWriter writer, EditNode edit)
	{
		writer.WriteStartElement("rrc");
		if (edit.bool_2)
		{
			writer.WriteAttributeString("ra", "1");
		}
		writer.WriteAttributeString("rId", TextUtil.smethod_87(edit.int_0));
		if (edit.bool_3)
		{
			writer.WriteAttributeString("ua", "1");
		}
		writer.WriteAttributeString("sId", TextUtil.smethod_87(edit.int_1));
		if (edit.bool_1)
		{
			writer.WriteAttributeString("eol", "1");
		}
		writer.WriteAttributeString("ref", TextUtil.smethod_18(edit.struct80_0));
		writer.WriteAttributeString("action", ActionNameFormatter.smethod_2(edit.enum710_0));
		if (edit.bool_0)
		{
			writer.WriteAttributeString("edge", "1");
		}
		if (edit.method_3() != null)
		{
			WriteChanges(writer, edit.method_3());
		}
		writer.WriteEndElement();
	}

	private void WriteFormat(XmlTextWriter writer, FormatRangeEntry entry)
	{
		writer.WriteStartElement("rfmt");
		// The written sheetId is one higher than the stored index: an int_1 of 0 writes
		// sheetId="1".
		writer.WriteAttributeString("sheetId", TextUtil.smethod_87(entry.int_1 + 1));
		if (entry.bool_1)
		{
			writer.WriteAttributeString("xfDxf", "1");
		}
		if (entry.bool_0)
		{
			writer.WriteAttributeString("s", "1");
		}
		// A value of -1 in start or length leaves that attribute out.
		if (entry.int_2 != -1)
		{
			writer.WriteAttributeString("start", TextUtil.smethod_87(entry.int_2));
		}
		if (entry.int_0 != -1)
		{
			writer.WriteAttributeString("length", TextUtil.smethod_87(entry.int_0));
		}
		// sqref covers every item of arrayList_0, from index 0 through Count.
		writer.WriteAttributeString("sqref", TextUtil.smethod_35(entry.arrayList_0, 0, entry.arrayList_0.Count));
		// The style is written only when both the dxf and its inner object exist. Any raw string_0
		// follows it without escaping.
		if (entry.class2196_0 != null && entry.class2196_0.class2363_0 != null)
		{
			styleWriter.method_25(writer, entry.class2196_0.class2363_0, null);
		}
		if (entry.string_0 != null)
		{
			writer.WriteRaw(entry.string_0);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Like rm, this element always writes ra and ua as "1" or "0", and it has no children.
	/// </summary>
	private void WriteSheetInsert(XmlTextWriter writer, SheetInsertEntry entry)
	{
		writer.WriteStartElement("ris");
		writer.WriteAttributeString("ra", entry.bool_0 ? "1" : "0");
		writer.WriteAttributeString("rId", TextUtil.smethod_87(entry.int_0));
		writer.WriteAttributeString("ua", entry.bool_1 ? "1" : "0");
		writer.WriteAttributeString("sheetId", TextUtil.smethod_87(entry.int_1));
		writer.WriteAttributeString("sheetPosition", TextUtil.smethod_87(entry.int_2));
		writer.WriteAttributeString("name", entry.string_0);
		writer.WriteEndElement();
	}

	/// <summary>
	/// ra and ua appear only when true. The old name comes from string_1 and the new name from
	/// string_0.
	/// </summary>
	private void WriteSheetRename(XmlTextWriter writer, NameChangeRevision entry)
	{
		writer.WriteStartElement("rsnm");
		if (entry.bool_0)
		{
			writer.WriteAttributeString("ra", "1");
		}
		writer.WriteAttributeString("rId", TextUtil.smethod_87(entry.int_0));
		if (entry.bool_1)
		{
			writer.WriteAttributeString("ua", "1");
		}
		writer.WriteAttributeString("sheetId", TextUtil.smethod_87(entry.int_1));
		writer.WriteAttributeString("oldName", entry.string_1);
		writer.WriteAttributeString("newName", entry.string_0);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes only identity attributes, with no children.
	/// </summary>
	private void WriteConditionalFormat(XmlTextWriter writer, ConditionalFormatRevision entry)
	{
		writer.WriteStartElement("rcft");
		if (entry.bool_0)
		{
			writer.WriteAttributeString("ra", "1");
		}
		writer.WriteAttributeString("rId", TextUtil.smethod_87(entry.int_0));
		if (entry.bool_1)
		{
			writer.WriteAttributeString("ua", "1");
		}
		writer.WriteAttributeString("sheetId", TextUtil.smethod_87(entry.int_1));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Each apply flag comes from its own method and is written only when true. sheetId and ref are
	/// always written.
	/// </summary>
	private void WriteAutoFormat(XmlTextWriter writer, AutoFormatEntry entry)
	{
		writer.WriteStartElement("raf");
		if (entry.method_6())
		{
			writer.WriteAttributeString("applyAlignmentFormats", "1");
		}
		if (entry.method_8())
		{
			writer.WriteAttributeString("applyBorderFormats", "1");
		}
		if (entry.method_4())
		{
			writer.WriteAttributeString("applyFontFormats", "1");
		}
		if (entry.method_3())
		{
			writer.WriteAttributeString("applyNumberFormats", "1");
		}
		if (entry.method_10())
		{
			writer.WriteAttributeString("applyPatternFormats", "1");
		}
		if (entry.method_12())
		{
			writer.WriteAttributeString("applyWidthHeightFormats", "1");
		}
		writer.WriteAttributeString("sheetId", TextUtil.smethod_87(entry.int_2));
		writer.WriteAttributeString("ref", TextUtil.smethod_18(entry.struct80_0));
		writer.WriteEndElement();
	}

	/// <summary>
	/// All three attributes are always written, and the element has no children.
	/// </summary>
	private void WriteQueryTableField(XmlTextWriter writer, FieldRangeEntry entry)
	{
		writer.WriteStartElement("rqt");
		writer.WriteAttributeString("fieldId", TextUtil.smethod_87(entry.int_0));
		writer.WriteAttributeString("sheetId", TextUtil.smethod_87(entry.int_1));
		writer.WriteAttributeString("ref", TextUtil.smethod_18(entry.struct80_0));
		writer.WriteEndElement();
	}

	/// <summary>
	/// The guid bytes are formatted through TextUtil.smethod_266, the same formatting used for rcv,
	/// users and headers. oldLength comes from int_3 and newLength from int_2.
	/// </summary>
	private void WriteComment(XmlTextWriter writer, CommentChangeEntry entry)
	{
		writer.WriteStartElement("rcmt");
		writer.WriteAttributeString("sheetId", TextUtil.smethod_87(entry.int_4));
		writer.WriteAttributeString("cell", entry.method_3());
		writer.WriteAttributeString("guid", TextUtil.smethod_266(entry.byte_0));
		writer.WriteAttributeString("action", ActionNameFormatter.smethod_2(entry.enum710_0));
		if (entry.bool_0)
		{
			writer.WriteAttributeString("alwaysShow", "1");
		}
		if (entry.bool_3)
		{
			writer.WriteAttributeString("old", "1");
		}
		if (entry.bool_1)
		{
			writer.WriteAttributeString("hiddenRow", "1");
		}
		if (entry.bool_2)
		{
			writer.WriteAttributeString("hiddenColumn", "1");
		}
		writer.WriteAttributeString("author", entry.string_0);
		writer.WriteAttributeString("oldLength", TextUtil.smethod_87(entry.int_3));
		writer.WriteAttributeString("newLength", TextUtil.smethod_87(entry.int_2));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Holds only a guid and an action, formatted the same way as in rcmt.
	/// </summary>
	private void WriteCustomView(XmlTextWriter writer, RevisionActionEntry entry)
	{
		writer.WriteStartElement("rcv");
		writer.WriteAttributeString("guid", TextUtil.smethod_266(entry.byte_0));
		writer.WriteAttributeString("action", ActionNameFormatter.smethod_2(entry.enum710_0));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the new and old value of each defined-name property as pairs. Flags appear only when
	/// true, and the four numeric properties go through smethod_91 only when non-zero. String
	/// properties appear only when non-null, so an empty string still writes an attribute. The
	/// formula children come after every attribute, new before old, and the raw string_2 is
	/// appended last without escaping.
	/// </summary>
	private void WriteDefinedName(XmlTextWriter writer, DefinedNameEntry entry)
	{
		writer.WriteStartElement("rdn");
		if (entry.bool_7)
		{
			writer.WriteAttributeString("ra", "1");
		}
		writer.WriteAttributeString("rId", TextUtil.smethod_87(entry.int_1));
		if (entry.bool_8)
		{
			writer.WriteAttributeString("ua", "1");
		}
		// -1 leaves localSheetId out, while 0 is written as localSheetId="0".
		if (entry.int_0 != -1)
		{
			writer.WriteAttributeString("localSheetId", TextUtil.smethod_87(entry.int_0));
		}
		if (entry.bool_1)
		{
			writer.WriteAttributeString("customView", "1");
		}
		writer.WriteAttributeString("name", entry.string_11);
		if (entry.bool_3)
		{
			writer.WriteAttributeString("function", "1");
		}
		if (entry.bool_4)
		{
			writer.WriteAttributeString("oldFunction", "1");
		}
		if (entry.method_7() != 0)
		{
			writer.WriteAttributeString("functionGroupId", TextUtil.smethod_91(entry.method_7()));
		}
		if (entry.method_9() != 0)
		{
			writer.WriteAttributeString("oldFunctionGroupId", TextUtil.smethod_91(entry.method_9()));
		}
		if (entry.method_11() != 0)
		{
			writer.WriteAttributeString("shortcutKey", TextUtil.smethod_91(entry.method_11()));
		}
		if (entry.method_13() != 0)
		{
			writer.WriteAttributeString("oldShortcutKey", TextUtil.smethod_91(entry.method_13()));
		}
		if (entry.bool_5)
		{
			writer.WriteAttributeString("hidden", "1");
		}
		if (entry.bool_6)
		{
			writer.WriteAttributeString("oldHidden", "1");
		}
		if (entry.string_5 != null)
		{
			writer.WriteAttributeString("customMenu", entry.string_5);
		}
		if (entry.string_6 != null)
		{
			writer.WriteAttributeString("oldCustomMenu", entry.string_6);
		}
		if (entry.string_7 != null)
		{
			writer.WriteAttributeString("description", entry.string_7);
		}
		if (entry.string_8 != null)
		{
			writer.WriteAttributeString("oldDescription", entry.string_8);
		}
		if (entry.string_9 != null)
		{
			writer.WriteAttributeString("help", entry.string_9);
		}
		if (entry.string_10 != null)
		{
			writer.WriteAttributeString("oldHelp", entry.string_10);
		}
		if (entry.string_12 != null)
		{
			writer.WriteAttributeString("statusBar", entry.string_12);
		}
		if (entry.string_13 != null)
		{
			writer.WriteAttributeString("oldStatusBar", entry.string_13);
		}
		if (entry.string_3 != null)
		{
			writer.WriteAttributeString("comment", entry.string_3);
		}
		if (entry.string_4 != null)
		{
			writer.WriteAttributeString("oldComment", entry.string_4);
		}
		if (entry.method_3() != null)
		{
			writer.WriteElementString("formula", TextUtil.smethod_102(entry.method_3()));
		}
		if (entry.method_5() != null)
		{
			writer.WriteElementString("oldFormula", TextUtil.smethod_102(entry.method_5()));
		}
		if (entry.string_2 != null)
		{
			writer.WriteRaw(entry.string_2);
		}
		writer.WriteEndElement();
	}

	internal void WriteUsers(XmlTextWriter writer, RevisionUserList users)
	{
		writer.WriteStartElement("users");
		writer.WriteAttributeString("xmlns", TextUtil.string_2);
		writer.WriteAttributeString("xmlns:r", TextUtil.string_4);
		// count is taken from users.Count before the loop, so it matches the number of userInfo
		// elements only if the list doesn't change during enumeration.
		writer.WriteAttributeString("count", TextUtil.smethod_87(users.Count));
		foreach (RevisionUser user in users)
		{
			writer.WriteStartElement("userInfo");
			writer.WriteAttributeString("guid", TextUtil.smethod_266(user.byte_0));
			writer.WriteAttributeString("name", user.string_0);
			writer.WriteAttributeString("id", TextUtil.smethod_87(user.int_0));
			// The escaped T is written as a literal letter between date and time, with 24-hour
			// time and no fraction or offset. The invariant culture keeps the digits and
			// separators the same in every locale.
			writer.WriteAttributeString("dateTime", user.dateTime_0.ToString("yyyy-MM-dd\\THH:mm:ss", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Attributes are written only when they differ from a fixed value. bool_5, bool_2, bool_6 and
	/// bool_3 appear only when false, and the other flags only when true. preserveHistory is
	/// written only when it is not 30, so 45 writes preserveHistory="45"; revisionId is written
	/// when it is not 0, and version when it is not 1.
	/// </summary>
	internal void WriteHeaders(XmlTextWriter writer, OwnerObject owner)
	{
		writer.WriteStartElement("headers");
		writer.WriteAttributeString("xmlns", TextUtil.string_2);
		writer.WriteAttributeString("xmlns:r", TextUtil.string_4);
		writer.WriteAttributeString("guid", TextUtil.smethod_266(owner.byte_0));
		if (!owner.bool_5)
		{
			writer.WriteAttributeString("shared", "0");
		}
		if (owner.bool_1)
		{
			writer.WriteAttributeString("exclusive", "1");
		}
		if (!owner.bool_2)
		{
			writer.WriteAttributeString("history", "0");
		}
		if (!owner.bool_6)
		{
			writer.WriteAttributeString("trackRevisions", "0");
		}
		if (!owner.bool_3)
		{
			writer.WriteAttributeString("keepChangeHistory", "0");
		}
		if (owner.bool_4)
		{
			writer.WriteAttributeString("protected", "1");
		}
		if (owner.int_0 != 30)
		{
			writer.WriteAttributeString("preserveHistory", TextUtil.smethod_87(owner.int_0));
		}
		if (owner.bool_0)
		{
			writer.WriteAttributeString("diskRevisions", "1");
		}
		if (owner.int_1 != 0)
		{
			writer.WriteAttributeString("revisionId", TextUtil.smethod_87(owner.int_1));
		}
		if (owner.int_2 != 1)
		{
			writer.WriteAttributeString("version", TextUtil.smethod_87(owner.int_2));
		}
		// Each enumerated item is cast to Revision, which throws InvalidCastException for anything
		// else, and its header is written in enumeration order.
		foreach (object item in owner)
		{
			RevisionHeader header = ((Revision) item).class2216_0;
			WriteHeader(writer, header);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// guid, dateTime, r:id, maxSheetId and userName are always written, while minRId and maxRId
	/// are left out when they are 0.
	/// </summary>
	private void WriteHeader(XmlTextWriter writer, RevisionHeader header)
	{
		writer.WriteStartElement("header");
		writer.WriteAttributeString("guid", TextUtil.smethod_266(header.byte_0));
		writer.WriteAttributeString("dateTime", header.dateTime_0.ToString("yyyy-MM-dd\\THH:mm:ss", CultureInfo.InvariantCulture));
		writer.WriteAttributeString("r:id", header.string_1);
		writer.WriteAttributeString("maxSheetId", TextUtil.smethod_87(header.int_2));
		writer.WriteAttributeString("userName", header.string_0);
		if (header.int_1 != 0)
		{
			writer.WriteAttributeString("minRId", TextUtil.smethod_87(header.int_1));
		}
		if (header.int_0 != 0)
		{
			writer.WriteAttributeString("maxRId", TextUtil.smethod_87(header.int_0));
		}
		// sheetIdMap is written whenever the array exists, even when it is empty with count="0",
		// whereas reviewedList needs at least one entry.
		if (header.int_3 != null)
		{
			writer.WriteStartElement("sheetIdMap");
			writer.WriteAttributeString("count", TextUtil.smethod_87(header.int_3.Length));
			foreach (int sheetId in header.int_3)
			{
				writer.WriteStartElement("sheetId");
				writer.WriteAttributeString("val", TextUtil.smethod_87(sheetId));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		if (header.int_4 != null && header.int_4.Length != 0)
		{
			writer.WriteStartElement("reviewedList");
			writer.WriteAttributeString("count", TextUtil.smethod_87(header.int_4.Length));
			foreach (int reviewedId in header.int_4)
			{
				writer.WriteStartElement("reviewed");
				writer.WriteAttributeString("rId", TextUtil.smethod_87(reviewedId));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	#endregion
}
