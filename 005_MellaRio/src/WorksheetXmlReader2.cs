/*
 * Reads an XML stream of number formats, cell styles, fonts and other named style records, and
 * registers each result in collections on the WorkbookContext4 passed to the constructor. One of
 * the three internal block readers must run first: it stores the XmlTextReader in xmlReader and
 * sends child elements to the private readers, which all share that reader. ReadStyle copies the
 * element's attributes into the attrib* fields and then calls a family reader that keys its result
 * by attribCell. Cell styles start from the workbook default or from a parent found through aytd,
 * are added to the list returned by fExcel.tev(), and their index is written back to aytd so later
 * styles can name them as parents. Each dispatch loop runs while
 * XmlSerializationHelper.LoadXmlFlag returns true, and each branch consumes the child it handles.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>
/// Reads style and number format definitions from an XML document.
/// </summary>
internal partial class WorksheetXmlReader2
{

		#region #Fields

		/// <summary>
		/// Shared cursor for every private reader; only the block readers assign it, so a private
		/// reader called before any block reader would dereference null.
		/// </summary>
		XmlTextReader xmlReader;

		WorkbookContext4 fWorkbook;

		/// <summary>
		/// The same object as fWorkbook.aytc.afos(), cached by the constructor; cell styles are
		/// looked up and added through its tev() list.
		/// </summary>
		Workbook2 fExcel;

		ColorPalette fLocale;

		/// <summary>
		/// attribName through attribT hold the attributes of the style element ReadStyle is
		/// handling. ReadStyle clears all five first so one element's values never carry over to
		/// the next, and the family readers then use attribCell as their registry key.
		/// </summary>
		string attribName;

		string attribCell;
        
		string attribR;

		string attribCRef;

		string attribT;

		/// <summary>
		/// Chooses between two ways of copying base data into a cell style and between two ways of
		/// adding it to the style list in ReadCellStyle.
		/// </summary>
		bool fPasteLinks;

		/// <summary>
		/// Tested against format text in ReadNumberStyle; matching text is wrapped in double quotes
		/// rather than appended bare.
		/// </summary>
		Regex fXFormulaRegex;

		/// <summary>
		/// Cleared at the start of each ReadNumberStyle and set by AppendNumberPattern when a
		/// pattern carries its decimal-places attribute; it decides whether a format that is
		/// exactly "0" is still registered.
		/// </summary>
		bool ignoreFormula;
		/// <summary>
		/// Set by ReadCellProperties and read by ReadNodeInfo, so within one cell style it only
		/// affects an alignment child that comes after the properties child.
		/// </summary>
		bool formulaTypeString;

		#endregion

		#region Methods

		internal WorksheetXmlReader2(WorkbookContext4 workbook, bool pasteLinks)
		{

			// Built once per reader. The pattern needs a leading '=', then any number of prefixes
			// such as Sheet2! or a quoted name with an optional '!', then "_xlfn."; for example
			// "=_xlfn.X" and "=Sheet2!_xlfn.X" both match, "=X" does not.
			fXFormulaRegex = new Regex(@"^=((Sheet|Лист)(\d)+!|'[\w\s]+'!{0,1})*_xlfn\.");

			fWorkbook = workbook;
			fLocale = workbook.aytc.afos().tdh();
			fPasteLinks = pasteLinks;
			fExcel = workbook.aytc.afos();
		}

		/// <summary>
		/// Reads a block of number style elements
		/// </summary>
		/// <param name="reader"></param>
		internal void ReadBlock(XmlTextReader reader)
		{
			// Stored so ReadNumberStyle and the other private readers can use it.
			xmlReader = reader;
			// An empty element has no children and no end tag, so Skip moves past it; calling Read
			// here would step onto the following node as if it were a child.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			// Moves from the start tag onto the first child node.
			reader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(reader))
			{
				// Names are lowercased so the match ignores case; the six listed names each go to
				// ReadNumberStyle and anything else is skipped with its subtree.
				string xmlLocalName = reader.LocalName.ToLower();
				switch (xmlLocalName)
				{
					case "sheet":
					case "workbook":
					case "worksheet":
					case "datatable":
					case "sheets":
					case "workbooks":
						ReadNumberStyle();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Reads a block of style and print option elements
		/// </summary>
		/// <param name="reader"></param>
		internal void ReadGroupBlock(XmlTextReader reader)
		{
			xmlReader = reader;
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(reader))
			{
				// One name is skipped whole, others go to ReadStyle or ReadPrintOptions, and any
				// other element is skipped with its children.
				string xmlLocalName = reader.LocalName.ToLower();
				if (xmlLocalName == "")
					SkipElement();
				else if (xmlLocalName == "")
					ReadStyle();
				else if (xmlLocalName == "")
					ReadPrintOptions();
				else
					reader.Skip();
			}
		}

		/// <summary>
		/// Reads a block of number style, style and print option elements
		/// </summary>
		/// <param name="reader"></param>
		internal void ReadTableBlock(XmlTextReader reader)
		{
			xmlReader = reader;
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(reader))
			{
				// This loop combines the work of the other two block readers: number style names
				// go to ReadNumberStyle and style and print option names go to ReadStyle and
				// ReadPrintOptions.
				string xmlLocalName = reader.LocalName.ToLower();
				if (xmlLocalName == "")
					SkipElement();
				else if (xmlLocalName == "" || xmlLocalName == "" || xmlLocalName == ""
					|| xmlLocalName == "" || xmlLocalName == "" || xmlLocalName == "")
					ReadNumberStyle();
				else if (xmlLocalName == "")
					ReadStyle();
				else if (xmlLocalName == "")
					ReadPrintOptions();
				else
					reader.Skip();
			}
		}

		/// <summary>
		/// Builds one format string by appending a fragment for each child element in document
		/// order, then hands the name, the string and the collected text mappings to
		/// fWorkbook.ayts.
		/// </summary>
		private void ReadNumberStyle()
		{
			string styleName = null;
			// Starts true; only the matching attribute can turn it off, which changes how one date
			// part child is written.
			bool expandPart = true;
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
						styleName = xmlReader.Value;
					else if (attrName == "")
						expandPart = xmlReader.Value.ToLower() == "";
				}
				// Returns from the last attribute to the element so the IsEmptyElement check below
				// tests the element itself.
				xmlReader.MoveToElement();
			}
			if (xmlReader.IsEmptyElement)
			{
				// A format with no children is registered right away with a null mapping list, and
				// ignoreFormula is not consulted.
				fWorkbook.ayts(styleName, "", null);
				xmlReader.Skip();
				return;
			}
			StringBuilder format = new StringBuilder();
			// Reset per format so a decimal attribute seen in an earlier format cannot affect the
			// "0" test at the end.
			ignoreFormula = false;
			ArrayList textMappings = new ArrayList();
			xmlReader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
			{
				string elementName = xmlReader.LocalName.ToLower();
				if (elementName == "")
				{
					string text = xmlReader.ReadElementString();
					if (text != null)
					{
						// Text matching fXFormulaRegex is quoted so it ends up as a literal in the
						// format; other text is appended as it stands.
						if (fXFormulaRegex.IsMatch(text))
						{
							format.Append('"');
							format.Append(text);
							format.Append('"');
						}
						else
							format.Append(text);
					}
				}
				else if (elementName == "")
					AppendBracketedAttribute(format);
				else if (elementName == "" || elementName == "" || elementName == "")
					AppendNumberPattern(format);
				else if (elementName == "")
				{
					// A text placeholder child contributes a single '@' and has no content to
					// read.
					format.Append('@');
					xmlReader.Skip();
				}
				else if (elementName == "")
				{
					// When expandPart is false the child is replaced by a fixed fragment and its
					// attributes are not read.
					if (expandPart)
						AppendDatePart("", format);
					else
					{
						format.Append("");
						xmlReader.Skip();
					}
				}
				else if (elementName == "")
					AppendDatePart("", format);
				else if (elementName == "")
					AppendDatePart("", format);
				else if (elementName == "")
					AppendDatePart("", format);
				else if (elementName == "")
					AppendDatePart("", format);
				else if (elementName == "")
					AppendDatePart("", format);
				else if (elementName == "")
				{
					format.Append("");
					xmlReader.Skip();
				}
				else if (elementName == "")
				{
					format.Append("");
					xmlReader.Skip();
				}
				else if (elementName == "")
				{
					// A child with content contributes that text in double quotes; an empty one
					// contributes a bare '$'.
					if (!xmlReader.IsEmptyElement)
					{
						format.Append('"');
						format.Append(xmlReader.ReadElementString());
						format.Append('"');
					}
					else
					{
						format.Append('$');
						xmlReader.Skip();
					}
				}
				else if (elementName == "")
					ReadTextMapping(textMappings);
				else
					xmlReader.Skip();
			}
			// A format that came out as exactly "0" is dropped unless a pattern carried a decimal
			// attribute; for example integerDigits=1 with decimal places 0 gives "0" and is kept
			// only because ignoreFormula was set.
			if (format.Length == 1 && format[0] == '0' && !ignoreFormula)
				return;
			fWorkbook.ayts(styleName, format.ToString(), textMappings);
		}

		/// <summary>
		/// Collects one pair of texts from attributes; the bundle is kept only when FirstText was
		/// found, and SecondText may stay null.
		/// </summary>
		private void ReadTextMapping(ArrayList list)
		{
			TextBundle bundle = new TextBundle();
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
						bundle.FirstText = xmlReader.Value;
					else if (attrName == "")
						bundle.SecondText = xmlReader.Value;
				}
				xmlReader.MoveToElement();
			}
			if (bundle.FirstText != null)
				list.Add(bundle);
			// Skip runs whether or not the bundle was kept, so the element is always consumed.
			xmlReader.Skip();
		}

		/// <summary>
		/// Writes the part once, then adds copies based on attributes: one attribute with a
		/// matching value adds one copy, another adds two copies whatever its value, so P can
		/// become P, PP, PPP or PPPP.
		/// </summary>
		private void AppendDatePart(string part, StringBuilder format)
		{
			format.Append(part);
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
					{
						if (xmlReader.Value.ToLower() == "")
							format.Append(part);
					}
					else if (attrName == "")
					{
						format.Append(part);
						format.Append(part);
					}
				}
				xmlReader.MoveToElement();
			}
			xmlReader.Skip();
		}

		/// <summary>
		/// Writes the normalized keyword inside square brackets; when
		/// SpreadsheetTextHelper.NormalizeKeyword returns null nothing is written, but the element
		/// is still skipped.
		/// </summary>
		private void AppendBracketedAttribute(StringBuilder format)
		{
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
					{
						string keyword = SpreadsheetTextHelper.NormalizeKeyword(xmlReader.Value);
						if (keyword != null)
						{
							format.Append('[');
							format.Append(keyword);
							format.Append(']');
						}
					}
				}
				xmlReader.MoveToElement();
			}
			xmlReader.Skip();
		}

		/// <summary>
		/// Reads all attributes first, then writes digit placeholders; -1 marks an attribute that
		/// was absent, and each numeric attribute is parsed as a double and truncated. For example,
		/// integer digits 1 and decimal places 2 give "0.00", and numerator 1 with denominator 2
		/// gives "?/??".
		/// </summary>
		private void AppendNumberPattern(StringBuilder format)
		{
			bool grouping = false;
			int integerDigits = -1;
			int decimalPlaces = 0;
			int exponentDigits = -1;
			int numeratorDigits = -1;
			int denominatorDigits = -1;
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
						integerDigits = (int)SpreadsheetTextHelper.ParseInvariantDouble(xmlReader.Value);
					else if (attrName == "")
					{
						// Records that a decimal attribute was present even when its value is 0,
						// which keeps a lone "0" format alive in ReadNumberStyle.
						ignoreFormula = true;
						decimalPlaces = (int)SpreadsheetTextHelper.ParseInvariantDouble(xmlReader.Value);
					}
					else if (attrName == "")
						exponentDigits = (int)SpreadsheetTextHelper.ParseInvariantDouble(xmlReader.Value);
					else if (attrName == "")
						numeratorDigits = (int)SpreadsheetTextHelper.ParseInvariantDouble(xmlReader.Value);
					else if (attrName == "")
						denominatorDigits = (int)SpreadsheetTextHelper.ParseInvariantDouble(xmlReader.Value);
					else if (attrName == "")
						grouping = xmlReader.Value.ToLower() == "";
				}
				xmlReader.MoveToElement();
			}
			// The element is consumed here because everything needed is already in locals.
			xmlReader.Skip();

			// The number of '#' is 3 minus integerDigits: 1 gives "##", and an absent value (-1)
			// gives "####".
			if (grouping)
			{
				format.Append("");
				for (int i = 0; i < 3 - integerDigits; i++)
					format.Append('#');
			}
			// A value of -1 passes this test but its loop runs zero times, so nothing is written;
			// only an explicit 0 writes '#', and only without grouping.
			if (integerDigits != 0)
			{
				for (int i = 0; i < integerDigits; i++)
					format.Append('0');
			}
			else if (!grouping)
				format.Append('#');
			// When integer digits were absent and grouping is off, a '0' goes before the point, so
			// decimal places 2 alone give "0.00".
			if (decimalPlaces != 0)
			{
				if (!grouping && integerDigits == -1)
					format.Append('0');
				format.Append('.');
				for (int i = 0; i < decimalPlaces; i++)
					format.Append('0');
			}
			// A fraction is written only when both numerator and denominator digit counts were
			// given.
			if (numeratorDigits != -1 && denominatorDigits != -1)
			{
				for (int i = 0; i < numeratorDigits; i++)
					format.Append('?');
				format.Append('/');
				for (int i = 0; i < denominatorDigits; i++)
					format.Append('?');
			}
			// Exponent zeros follow a fixed fragment; 2 exponent digits append "00".
			if (exponentDigits != -1)
			{
				format.Append("");
				for (int i = 0; i < exponentDigits; i++)
					format.Append('0');
			}
		}

		/// <summary>
		/// Consumes the current element and its subtree without reading anything from it.
		/// </summary>
		private void SkipElement()
		{
			xmlReader.Skip();
		}

		private void ReadStyle()
		{
			// Cleared so attributes missing on this element are null rather than left from the
			// previous style element.
			attribT = null;
			attribCRef = null;
			attribR = null;
			attribCell = null;
			attribName = null;
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
						attribCell = xmlReader.Value;
					else if (attrName == "")
						attribName = xmlReader.Value;
					else if (attrName == "")
						attribCRef = xmlReader.Value;
					else if (attrName == "")
						attribR = xmlReader.Value;
					else if (attrName == "")
						attribT = xmlReader.Value;
				}
				xmlReader.MoveToElement();
			}
			// The family reader chosen here reads attribCell and the other fields set above; an
			// unknown family is skipped.
			string family = attribName;
			if (family == "")
				ReadFormatInfo();
			else if (family == "")
				ReadColumnFormat();
			else if (family == "")
				ReadRecordItem();
			else if (family == "")
				ReadCellStyle();
			else if (family == "")
				ReadFont();
			else if (family == "")
				ReadTextStyle();
			else if (family == "")
				ReadExportContext();
			else
				xmlReader.Skip();
		}

		/// <summary>
		/// Builds a PrintOptions from attributes, converting two of them through StyleConverter
		/// before storing.
		/// </summary>
		private void ReadPrintOptions()
		{
			PrintOptions options = new PrintOptions();
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
						options.anni(xmlReader.Value);
					else if (attrName == "")
						options.annm(xmlReader.Value);
					else if (attrName == "")
						options.annm(StyleConverter.ParseFillPattern(xmlReader.Value));
					else if (attrName == "")
						options.annm(StyleConverter.ParseHorizontalAlignment(xmlReader.Value));
				}
				xmlReader.MoveToElement();
			}
			// Registered only when it has a key and aytk holds nothing under it yet, so the first
			// definition for a key stays and later ones are dropped.
			if (options.anni() != null && fWorkbook.aytk[options.anni()] == null)
				fWorkbook.aytk.Add(options.anni(), options);
			xmlReader.Skip();
		}

		/// <summary>
		/// Creates an item named by attribCell with attribR as its title and registers it under
		/// attribCell before its children are read.
		/// </summary>
		private void ReadRecordItem()
		{
			RecordItem item = new RecordItem();
			item.SetName(attribCell);
			item.SetTitle(attribR);
			fWorkbook.aytn.Add(attribCell, item);
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
			{
				string elementName = xmlReader.LocalName.ToLower();
				// Only a child with the matching name and at least one attribute feeds the item;
				// every other child is skipped unread.
				if (elementName == "" && xmlReader.HasAttributes)
				{
					while (xmlReader.MoveToNextAttribute())
					{
						string attrName = xmlReader.LocalName.ToLower();
						if (attrName == "")
							item.SetFlag(xmlReader.Value == "");
						else if (attrName == "")
							item.SetKind(StyleConverter.ParseBorderStyle(xmlReader.Value));
					}
				}
				xmlReader.Skip();
			}
		}

		/// <summary>
		/// Builds a CellStyle2, applies an optional parent and number format, reads property, font
		/// and alignment children, adds it to fExcel.tev() and stores its index in aytd under
		/// attribCell.
		/// </summary>
		private void ReadCellStyle()
		{
			CellStyle2 style = null;
			int parentIndex = 0;
			// Cleared so a string-type flag from an earlier cell style cannot alter this style's
			// alignment.
			formulaTypeString = false;
			// attribCell must be set here, because ToLower on null throws. One name edits the
			// workbook default style in place and stores that name in aytq.
			if (attribCell.ToLower() == "")
			{
				style = fWorkbook.aytc.afos().tex();
				fWorkbook.aytq = attribCell;
			}
			else
			{
				// Any other name gets a new style seeded from the default style through apch.
				style = new CellStyle2(fWorkbook.aytc.afos());
				style.apch(fWorkbook.aytc.afos().tex());
				if (fPasteLinks)
				{
					style.apch(attribCell);
					style.apce((byte)0);
					style.apcq(false);
				}
			}
			// The parent is looked up by name in aytd, which earlier cell styles filled with their
			// indexes.
			if (attribCRef != null && fWorkbook.aytd[attribCRef] != null)
			{
				parentIndex = (int)fWorkbook.aytd[attribCRef];
				// A stored index beyond the style list is not applied, yet parentIndex keeps that
				// value for the later aazj call.
				if (parentIndex < fExcel.tev().Count)
				{
					CellStyle2 parent = fExcel.tev().aazj(parentIndex);
					style.apch(parent);
					style.apce((byte)0);
					if (!fPasteLinks)
					{
						style.apcq(true);
						style.apcn(parentIndex);
					}
				}
			}
			// A non-empty attribT is resolved through the one-argument ayts overload and the
			// returned name is set on the style.
			if (attribT != null && attribT != "")
			{
				string formatName = fWorkbook.ayts(attribT);
				style.apcb(formatName);
			}
			if (xmlReader.IsEmptyElement)
				xmlReader.Skip();
			else
			{
				xmlReader.Read();
				while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
				{
					string elementName = xmlReader.LocalName.ToLower();
					if (elementName == "")
						ReadCellProperties(style);
					else if (elementName == "")
						ReadFontInfo(style.apdg());
					else if (elementName == "")
					{
						// Kind starts as General so an alignment child without the kind attribute
						// leaves the style at General.
						NodeInfo alignment = new NodeInfo();
						alignment.Kind = LineStyle3.General;
						ReadNodeInfo(alignment);
						style.apcb(alignment.Kind);
						// The alignment Index is copied to the style only when the style's apdk()
						// is Left or its apdj() is Right.
						if (style.apdk() == LineStyle3.Left || style.apdj() == LineStyle3.Right)
							style.apce(alignment.Index);
					}
					else
						xmlReader.Skip();
				}
			}
			// styleIndex stays 0 for the default style, which is handed to tcu rather than added
			// to the list.
			int styleIndex = 0;
			if (attribCell.ToLower() == "")
				fExcel.tcu(style);
			else if (!fPasteLinks)
				styleIndex = fExcel.tev().aazj(style, parentIndex);
			else if (style.apcg() == null)
			{
				// With paste links and a null apcg(), the style is appended and its index is the
				// last slot, Count - 1.
				fExcel.tev().aazk(style);
				styleIndex = fExcel.tev().Count - 1;
			}
			else
				styleIndex = fExcel.tev().aazn(style);
			// Later definitions of the same name overwrite the stored index, so the last one wins
			// here, unlike print options.
			if (fWorkbook.aytd[attribCell] == null)
				fWorkbook.aytd.Add(attribCell, styleIndex);
			else
				fWorkbook.aytd[attribCell] = styleIndex;
			// Cleared again so ReadTextStyle and ReadExportContext see the flag off.
			formulaTypeString = false;
		}

		/// <summary>
		/// Registers a FormatInfo under attribCell, then sets Amount from a length attribute parsed
		/// with the workbook's aytb.
		/// </summary>
		private void ReadFormatInfo()
		{
			FormatInfo info = new FormatInfo();
			fWorkbook.aytg.Add(attribCell, info);
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
			{
				string elementName = xmlReader.LocalName.ToLower();
				if (elementName == "" && xmlReader.HasAttributes)
				{
					while (xmlReader.MoveToNextAttribute())
					{
						string attrName = xmlReader.LocalName.ToLower();
						if (attrName == "")
							info.Amount = SpreadsheetTextHelper.ParseLengthToPoints(fWorkbook.aytb, xmlReader.Value);
					}
				}
				xmlReader.Skip();
			}
		}

		/// <summary>
		/// Registers a ColumnFormat under attribCell; a length, a flag and a mode go to three ashk
		/// overloads, and a mode value matching none of the three cases leaves the mode unset.
		/// </summary>
		private void ReadColumnFormat()
		{
			ColumnFormat format = new ColumnFormat();
			fWorkbook.ayte.Add(attribCell, format);
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
			{
				string elementName = xmlReader.LocalName.ToLower();
				if (elementName == "" && xmlReader.HasAttributes)
				{
					while (xmlReader.MoveToNextAttribute())
					{
						string attrName = xmlReader.LocalName.ToLower();
						if (attrName == "")
							format.ashk(SpreadsheetTextHelper.ParseLengthToPoints(fWorkbook.aytb, xmlReader.Value));
						else if (attrName == "")
							format.ashk(xmlReader.Value == "");
						else if (attrName == "")
						{
							string value = xmlReader.Value;
							if (value == "")
								format.ashk(LoadMode.Auto);
							else if (value == "")
								format.ashk(LoadMode.Column);
							else if (value == "")
								format.ashk(LoadMode.Page);
						}
					}
				}
				xmlReader.Skip();
			}
		}

		/// <summary>
		/// Registers a new FontInfo4 under attribCell and fills it from matching children through
		/// ReadFontInfo.
		/// </summary>
		private void ReadFont()
		{
			FontInfo4 font = new FontInfo4(fWorkbook.aytc.afos(), null, false);
			fWorkbook.ayth.Add(attribCell, font);
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
			{
				string elementName = xmlReader.LocalName.ToLower();
				if (elementName == "")
					ReadFontInfo(font);
				else
					xmlReader.Skip();
			}
		}

		/// <summary>
		/// The alignment object is attached before reading, while a font is created and attached
		/// only if a font child appears.
		/// </summary>
		private void ReadTextStyle()
		{
			NodeInfo alignment = new NodeInfo();
			CellStyle3 textStyle = new CellStyle3();
			textStyle.ncb = alignment;
			fWorkbook.ayti.Add(attribCell, textStyle);
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
			{
				string elementName = xmlReader.LocalName.ToLower();
				if (elementName == "")
				{
					textStyle.ncc = new FontInfo4(fWorkbook.aytc.afos(), null, false);
					ReadFontInfo(textStyle.ncc);
				}
				else if (elementName == "")
					ReadNodeInfo(alignment);
				else
					xmlReader.Skip();
			}
		}

		private void ReadExportContext()
		{
			CellStyleInfo options = new CellStyleInfo();
			NodeInfo alignment = new NodeInfo();
			ExportContext context = new ExportContext();
			context.Options = options;
			context.Context = alignment;
			// Only the first context for a name is registered; if one already exists, the new
			// objects are still filled from the children but stored nowhere.
			if (fWorkbook.aytj[attribCell] == null)
				fWorkbook.aytj.Add(attribCell, context);
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(xmlReader))
			{
				string elementName = xmlReader.LocalName.ToLower();
				if (elementName == "")
					ReadCellStyleInfo(options);
				else if (elementName == "")
					ReadNodeInfo(alignment);
				else
					xmlReader.Skip();
			}
		}

		/// <summary>
		/// Copies each recognised attribute into its own slot on the info; one slot is parsed as a
		/// hex color into Tint, and unknown attributes are ignored.
		/// </summary>
		private void ReadCellStyleInfo(CellStyleInfo info)
		{
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
						info.Value01 = xmlReader.Value;
					else if (attrName == "")
						info.Value02 = xmlReader.Value;
					else if (attrName == "")
						info.Value03 = xmlReader.Value;
					else if (attrName == "")
						info.Value04 = xmlReader.Value;
					else if (attrName == "")
						info.Value05 = xmlReader.Value;
					else if (attrName == "")
						info.Value06 = xmlReader.Value;
					else if (attrName == "")
						info.Value07 = xmlReader.Value;
					else if (attrName == "")
						info.Value08 = xmlReader.Value;
					else if (attrName == "")
						info.Value09 = xmlReader.Value;
					else if (attrName == "")
						info.Value10 = xmlReader.Value;
					else if (attrName == "")
						info.Value11 = xmlReader.Value;
					else if (attrName == "")
						info.Value12 = xmlReader.Value;
					else if (attrName == "")
						info.Tint = SpreadsheetTextHelper.ParseHexColor(xmlReader.Value);
					else if (attrName == "")
						info.Value13 = xmlReader.Value;
					else if (attrName == "")
						info.Value14 = xmlReader.Value;
					else if (attrName == "")
						info.Value15 = xmlReader.Value;
				}
				xmlReader.MoveToElement();
			}
			xmlReader.Skip();
		}

		/// <summary>
		/// Kind is left unchanged when the value matches none of the cases. The indent is the
		/// parsed length times 2.54 divided by about 25.416, truncated: 20 gives 50.8 / 25.416 ≈
		/// 1.999, so Index becomes 1.
		/// </summary>
		private void ReadNodeInfo(NodeInfo alignment)
		{
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
					{
						string value = xmlReader.Value;
						if (value == "")
							alignment.Kind = formulaTypeString ? LineStyle3.Fill : LineStyle3.Left;
						else if (value == "")
							alignment.Kind = LineStyle3.Right;
						else if (value == "")
							alignment.Kind = LineStyle3.Center;
						else if (value == "")
							alignment.Kind = LineStyle3.Justify;
					}
					else if (attrName == "")
						alignment.Index = (int)(SpreadsheetTextHelper.ParseLengthToPoints(fWorkbook.aytb, xmlReader.Value) * 2.54 / 25.415999999999997);
				}
				xmlReader.MoveToElement();
			}
			xmlReader.Skip();
		}

		/// <summary>
		/// Sets font properties from attributes; a family name found in aytr is replaced by its
		/// mapped value before use.
		/// </summary>
		private void ReadFontInfo(FontInfo4 font)
		{
			if (xmlReader.HasAttributes)
			{
				// Two attributes are held in locals because together they decide the ColorKind
				// passed to xqp.
				string lineStyle = null;
				string lineType = null;
				while (xmlReader.MoveToNextAttribute())
				{
					string attrName = xmlReader.LocalName.ToLower();
					if (attrName == "")
						font.xqp(Color.Empty);
					else if (attrName == "")
					{
						if (fWorkbook.aytr[xmlReader.Value] == null)
							font.xqp(xmlReader.Value);
						else
							font.xqp((string)fWorkbook.aytr[xmlReader.Value]);
					}
					else if (attrName == "")
						font.xqs(xmlReader.Value.ToLower() == "");
					else if (attrName == "")
						font.xqm(xmlReader.Value.ToLower() == "");
					else if (attrName == "")
						font.xqk(xmlReader.Value.ToLower() == "");
					else if (attrName == "")
						font.xqp(SpreadsheetTextHelper.ParseLengthToPoints(fWorkbook.aytb, xmlReader.Value));
					else if (attrName == "")
						font.xqp(SpreadsheetTextHelper.ParseHexColor(xmlReader.Value));
					else if (attrName == "")
						lineStyle = xmlReader.Value;
					else if (attrName == "")
						lineType = xmlReader.Value;
					else if (attrName == "")
					{
						// Only a value containing a space with at least two parts counts; a first
						// part starting with '-' calls xra(true), any other calls xqy(true).
						int spaceIndex = xmlReader.Value.IndexOf(' ');
						if (spaceIndex != -1 && !xmlReader.Value.Equals(""))
						{
							string[] parts = xmlReader.Value.Split(' ');
							if (parts.Length >= 2)
							{
								if (parts[0][0] == '-')
									font.xra(true);
								else
									font.xqy(true);
							}
						}
					}
					// The check sits inside the attribute loop, so it runs after every attribute
					// with only the values read so far; a matching lineType then replaces Single
					// with Double.
					if (lineStyle == "")
					{
						font.xqp(ColorKind.Single);
						if (lineType == "")
							font.xqp(ColorKind.Double);
					}
				}
				xmlReader.MoveToElement();
			}
			xmlReader.Skip();
		}

		/// <summary>
		/// Applies borders, rotation, wrapping, vertical alignment and fill from one element's
		/// attributes; an element without attributes is skipped.
		/// </summary>
		private void ReadCellProperties(CellStyle2 style)
		{
			if (!xmlReader.HasAttributes)
			{
				xmlReader.Skip();
				return;
			}
			// Rotation and stacking are gathered first and applied after the loop, so attribute
			// order does not matter for them.
			double rotation = 0d;
			bool hasRotation = false;
			bool stacked = false;
			while (xmlReader.MoveToNextAttribute())
			{
				string attrName = xmlReader.LocalName.ToLower();
				if (attrName == "")
				{
					// The all-sides attribute clears or sets four sides, leaving the two diagonals
					// untouched; clearing happens only when apco() is true.
					if (xmlReader.Value == "")
					{
						if (style.apco())
						{
							style.apcl().abai(BorderSide.Left).bbcf(PatternKind.None);
							style.apcl().abai(BorderSide.Top).bbcf(PatternKind.None);
							style.apcl().abai(BorderSide.Right).bbcf(PatternKind.None);
							style.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.None);
						}
					}
					else
					{
						// Left is parsed once and then copied to top, right and bottom through the
						// BorderLine overload of bbcf.
						ReadBorderLine(style.apcl().abai(BorderSide.Left), xmlReader.Value);
						style.apcl().abai(BorderSide.Top).bbcf(style.apcl().abai(BorderSide.Left));
						style.apcl().abai(BorderSide.Right).bbcf(style.apcl().abai(BorderSide.Left));
						style.apcl().abai(BorderSide.Bottom).bbcf(style.apcl().abai(BorderSide.Left));
					}
				}
				else if (attrName == "")
				{
					if (xmlReader.Value != "")
						ReadBorderLine(style.apcl().abai(BorderSide.Left), xmlReader.Value);
					else if (style.apco())
						style.apcl().abai(BorderSide.Left).bbcf(PatternKind.None);
				}
				else if (attrName == "")
				{
					if (xmlReader.Value != "")
						ReadBorderLine(style.apcl().abai(BorderSide.Right), xmlReader.Value);
					else if (style.apco())
						style.apcl().abai(BorderSide.Right).bbcf(PatternKind.None);
				}
				else if (attrName == "")
				{
					if (xmlReader.Value != "")
						ReadBorderLine(style.apcl().abai(BorderSide.Top), xmlReader.Value);
					else if (style.apco())
						style.apcl().abai(BorderSide.Top).bbcf(PatternKind.None);
				}
				else if (attrName == "")
				{
					if (xmlReader.Value != "")
						ReadBorderLine(style.apcl().abai(BorderSide.Bottom), xmlReader.Value);
					else if (style.apco())
						style.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.None);
				}
				else if (attrName == "")
				{
					if (xmlReader.Value != "")
						ReadBorderLine(style.apcl().abai(BorderSide.DiagonalUp), xmlReader.Value);
					else if (style.apco())
						style.apcl().abai(BorderSide.DiagonalUp).bbcf(PatternKind.None);
				}
				else if (attrName == "")
				{
					if (xmlReader.Value != "")
						ReadBorderLine(style.apcl().abai(BorderSide.DiagonalDown), xmlReader.Value);
					else if (style.apco())
						style.apcl().abai(BorderSide.DiagonalDown).bbcf(PatternKind.None);
				}
				else if (attrName == "")
				{
					// Angles above 90 are shifted down by 360: 270 becomes -90, while 45 stays 45.
					hasRotation = true;
					rotation = SpreadsheetTextHelper.ParseInvariantDouble(xmlReader.Value);
					if (rotation > 90d)
						rotation -= 360d;
				}
				else if (attrName == "")
				{
					if (xmlReader.Value == "")
						stacked = true;
				}
				else if (attrName == "")
					style.apcw(xmlReader.Value == "");
				else if (attrName == "")
					style.apcb(xmlReader.Value == "");
				else if (attrName == "")
				{
					string value = xmlReader.Value;
					if (value == "")
						style.apce(LineStyle3.Bottom);
					else if (value == "")
						style.apce(LineStyle3.Top);
					else if (value == "")
						style.apce(LineStyle3.Top);
					else if (value == "")
						style.apce(LineStyle3.Center);
					else if (value == "")
						style.apce(LineStyle3.Center);
					else if (value == "")
						style.apce(LineStyle3.Center);
				}
				else if (attrName == "")
					formulaTypeString = xmlReader.Value == "";
				else if (attrName == "")
				{
					// A value starting with '#' is a solid fill in that color; other values only
					// switch the fill off on a match.
					if (xmlReader.Value[0] != '#')
					{
						if (xmlReader.Value == "")
							style.apce(ValueKind2.None);
					}
					else
					{
						style.apcb(SpreadsheetTextHelper.ParseHexColor(xmlReader.Value));
						style.apce(ValueKind2.Solid);
					}
				}
				else if (attrName == "")
				{
					string value = xmlReader.Value;
					if (value == "" || value == "")
					{
						style.apds(true);
						style.apcl(true);
					}
					else if (value == "")
					{
						style.apcl(false);
						style.apds(false);
					}
					else if (value == "")
					{
						style.apcl(false);
						style.apds(true);
					}
					else if (value == "")
					{
						style.apcl(true);
						style.apds(false);
					}
				}
			}
			// Stacked text wins over any rotation and is stored as 255.
			if (stacked)
				style.apcy(255);
			else if (hasRotation)
				style.apcy((int)rotation);
			xmlReader.Skip();
		}

		/// <summary>
		/// Parses a border value of the form "W S #color": the text after '#' is the color, the
		/// part after the first space is the style, and the part before it is the width.
		/// </summary>
		private void ReadBorderLine(BorderLine line, string value)
		{
			int index = value.IndexOf('#');
			if (index != -1)
			{
				string color = value.Substring(index + 1);
				line.bbce(SpreadsheetTextHelper.ParseHexColor(color));
				value = value.Substring(0, index).Trim();
			}
			// Without a space the whole value is tested as both the style and the width.
			index = value.IndexOf(' ');
			string lineStyle = value;
			if (index != -1)
			{
				lineStyle = value.Substring(index + 1).Trim();
				value = value.Substring(0, index);
			}
			if (lineStyle == "")
			{
				line.bbcf(PatternKind.None);
				return;
			}
			if (lineStyle == "")
			{
				line.bbcf(PatternKind.Double);
				return;
			}
			// Thin is set before the width checks, so a width matching no keyword and no threshold
			// keeps Thin.
			line.bbcf(PatternKind.Thin);
			if (value == null || value == "")
				return;
			if (value == "")
			{
				line.bbcf(PatternKind.Thin);
				return;
			}
			if (value == "")
			{
				line.bbcf(PatternKind.Thick);
				return;
			}
			if (value == "")
			{
				line.bbcf(PatternKind.Medium);
				return;
			}
			if (value == "")
			{
				line.bbcf(PatternKind.Hair);
				return;
			}
			// A numeric width picks the weight by threshold: 0.05 or less is Hair, 1 or less Thin,
			// 2.5 or less Medium, 4 or less Thick; for example 1.5 gives Medium and 6 leaves Thin.
			double width = SpreadsheetTextHelper.ParseLengthToPoints(fWorkbook.aytb, value);
			if (width <= 0.05)
				line.bbcf(PatternKind.Hair);
			else if (width <= 1d)
				line.bbcf(PatternKind.Thin);
			else if (width <= 2.5)
				line.bbcf(PatternKind.Medium);
			else if (width <= 4d)
				line.bbcf(PatternKind.Thick);
		}

		#endregion
}
