/*
 * Reads a workbook-level XML part with an XmlTextReader and pushes what it finds into the shared
 * WorkbookContext3. ReadWorksheet and ReadSheetContent each call InitializeReader first, which
 * checks the root element and atomizes the two namespace strings. They then walk the root's
 * children and hand matching elements to private readers, which turn attributes into calls on
 * objects reached through the context. Every child reader leaves the cursor past its element, by
 * Skip or ReadEndElement, so the caller's loop can test for the root's end tag. The active tab
 * index read from the view settings is held in a field and applied to the book only after the loop
 * ends.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Shared state that every reader writes into; sheets, name entries and the relationship
	/// lookups all come from this one object.
	/// </summary>
	private WorkbookContext3 context;

	/// <summary>
	/// Namespace of the root element, atomized in the reader's name table by InitializeReader so
	/// element namespaces can be compared with ReferenceEquals; it is null until that method runs.
	/// </summary>
	private string mainNamespace;

	/// <summary>
	/// Second namespace, also atomized by InitializeReader, used to fetch relationship-id
	/// attributes and to compare attribute namespaces by reference.
	/// </summary>
	private string relationshipNamespace;

	/// <summary>
	/// Set by ReadBookViews during the loop and applied after it; it is never reset, so a part
	/// without view settings reuses the value left by an earlier call (0 on a new instance).
	/// </summary>
	private int activeTabIndex;

	private FileStore fileStore;

	internal WorksheetXmlReader(WorkbookContext3 context, FileStore fileStore)
	{
		this.context = context;
		this.fileStore = fileStore;
	}

	/// <summary>
	/// The reader must be at or before the root element. Children are handled in document order,
	/// and a repeated child runs its handler again, so later values can overwrite earlier ones.
	/// </summary>
	internal void ReadWorksheet(XmlTextReader reader)
	{
		InitializeReader(reader);
		// A self-closing root has no children and returns before the active tab is applied to the
		// book.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Steps from the root start tag to its first child; the loop stops on the root's end tag,
		// which is left unconsumed.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				// Comments, processing instructions and text are skipped so the loop always
				// advances; whitespace never gets here because InitializeReader turns it off.
				reader.Skip();
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				// The namespace test works by reference because both strings come from the
				// reader's name table; a same-named element in another namespace falls through to
				// the later branches.
				ReadBookViews(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				ReadSheets(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				ReadNameEntries(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				ReadDefinedNames(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				ReadCalculationProperties(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				ReadFileVersion(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				ReadWorkbookProtection(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				ReadExternalReferences(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				ReadFileSharing(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				ReadWorkbookProperties(reader);
			}
			else if (reader.LocalName == FilePassRecord.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				// The whole element, markup included, is kept as a string rather than parsed;
				// ReadOuterXml also moves the reader past it.
				context.anwq.qzv.aqin.kcg = reader.ReadOuterXml();
			}
			else if (reader.LocalName == FilePassRecord.b("", 14))
			{
				// This branch checks only the local name, so the element is captured whatever its
				// namespace.
				context.anwq.qzv.aqin.kch = reader.ReadOuterXml();
			}
			else
			{
				reader.Skip();
			}
		}
		// Applied after the loop so the value from ReadBookViews counts wherever that element
		// appears among the children.
		context.anwq.ras().hri(activeTabIndex);
	}

	private void ReadWorkbookProperties(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			WorkbookContext book = context.anwq.ras();
			// Cleared before the attributes are read, so this setting stays false unless an
			// attribute below turns it on.
			context.anwq.rak().hxi(false);
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == FilePassRecord.b("", 9))
				{
					context.anwq.rak().hxo(Int32Formatter.anty(reader.Value));
				}
				else if (reader.LocalName == FilePassRecord.b("", 9))
				{
					// The parsed flag is negated before it is stored, so a true attribute value
					// clears this setting.
					book.hsj().rak().hxf(!Int32Formatter.anub(reader.Value));
				}
				else if (reader.LocalName == FilePassRecord.b("", 9))
				{
					context.anwq.rak().hxr(Int32Formatter.anub(reader.Value));
				}
				else if (reader.LocalName == FilePassRecord.b("", 9))
				{
					context.anwq.rak().hxi(Int32Formatter.anub(reader.Value));
				}
				else if (reader.LocalName == FilePassRecord.b("", 9))
				{
					context.anwq.rak().hxq(Int32Formatter.anub(reader.Value));
				}
				else if (reader.LocalName == FilePassRecord.b("", 9))
				{
					context.anwq.rak().hxs(Int32Formatter.anry(reader.Value));
				}
				else if (reader.LocalName == FilePassRecord.b("", 9))
				{
					context.anwq.rak().hxu(Int32Formatter.anrx(reader.Value));
				}
				else if (reader.LocalName == FilePassRecord.b("", 9))
				{
					context.anwq.rak().hxs(reader.Value == FilePassRecord.b("", 9));
				}
				else if (reader.LocalName == FilePassRecord.b("", 9))
				{
					context.anwq.rak().hxo(reader.Value);
				}
			}
			// Returns from the attribute list to the element node so that Skip moves past the
			// element and any children.
			reader.MoveToElement();
		}
		reader.Skip();
	}

	private void ReadFileSharing(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			WorkbookContext book = context.anwq.ras();
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == FilePassRecord.b("", 16))
				{
					// Parsed as hexadecimal with the invariant culture and no "0x" prefix allowed:
					// "1A2B" gives 6699. Non-hex text throws FormatException, and values above
					// FFFF throw OverflowException.
					book.hro(ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
				}
				else if (reader.LocalName == FilePassRecord.b("", 16) && reader.Value == FilePassRecord.b("", 16))
				{
					// Set only for one exact value; any other value for this attribute is tested
					// against the remaining branches.
					book.hro(true);
				}
				else if (reader.LocalName == FilePassRecord.b("", 16))
				{
					if (reader.Value == FilePassRecord.b("", 16))
					{
						book.hrv(true);
					}
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
	}

	/// <summary>
	/// Uses the same root checks as ReadWorksheet but acts on one kind of child only, through
	/// ReadNameEntries. The active tab applied at the end is whatever the field already holds,
	/// because this path never reads view settings.
	/// </summary>
	internal void ReadSheetContent(XmlTextReader reader)
	{
		InitializeReader(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == FilePassRecord.b("", 15) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
				{
					ReadNameEntries(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			else
			{
				reader.Skip();
			}
		}
		context.anwq.ras().hri(activeTabIndex);
	}

	private void ReadWorkbookProtection(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == FilePassRecord.b("", 3))
				{
					if (reader.Value == FilePassRecord.b("", 3))
					{
						// Only one exact value turns protection on; any other value leaves it
						// unchanged.
						context.anwq.rak().hxo(true);
					}
				}
				else if (reader.LocalName == FilePassRecord.b("", 3))
				{
					// One fixed value is kept out of the hex parser and has no effect.
					if (reader.Value != FilePassRecord.b("", 3))
					{
						// Convert.ToUInt16 with base 16 accepts an optional "0x" prefix, so
						// "0x1A2B" and "1A2B" both give 6699; values above FFFF throw
						// OverflowException.
						context.anwq.rak().hxo(Convert.ToUInt16(reader.Value, 16));
					}
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
	}

	private void ReadFileVersion(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			// Filled only from the attributes present; any that are missing keep what the
			// constructor set.
			ColorDefinition version = new ColorDefinition(false);
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == FilePassRecord.b("", 18))
				{
					version.alag = reader.Value;
				}
				else if (reader.LocalName == FilePassRecord.b("", 18))
				{
					version.alah = reader.Value;
				}
				else if (reader.LocalName == FilePassRecord.b("", 18))
				{
					version.alai = reader.Value;
				}
				else if (reader.LocalName == FilePassRecord.b("", 18))
				{
					version.alaj = reader.Value;
				}
				else if (reader.LocalName == FilePassRecord.b("", 18))
				{
					version.alak = reader.Value;
				}
			}
			reader.MoveToElement();
			// Handed over only when the element has attributes, so an element without attributes
			// leaves any earlier value in place.
			context.anwq.rak().hxo(version);
		}
		reader.Skip();
	}

	private void ReadNameEntries(XmlTextReader reader)
	{
		// Skip consumes a self-closing container so the caller's loop still advances.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Children in other namespaces or with other names are skipped whole, so their
			// descendants are never inspected.
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != FilePassRecord.b("", 5))
			{
				reader.Skip();
				continue;
			}
			DefinedNameEntry entry = new DefinedNameEntry();
			// GetAttribute returns null when the attribute is absent, and
			// Hashtable.ContainsKey(null) throws ArgumentNullException instead of the
			// FormulaException below.
			string relationId = reader.GetAttribute(FilePassRecord.b("", 5), relationshipNamespace);
			Hashtable relations = context.anxc();
			if (!relations.ContainsKey(relationId))
			{
				// An id with no entry in the lookup stops the whole read.
				throw new FormulaException(ErrorCode.qgj, FilePassRecord.b("", 5) + relationId + FilePassRecord.b("", 5));
			}
			NameReference reference = (NameReference)relations[relationId];
			// Only one value is copied from the looked-up reference; entries are appended in
			// document order.
			entry.qbi = reference.awee;
			context.anxa.Add(entry);
			reader.Skip();
		}
		// Consumes the container's end tag so the caller's loop sees the next sibling.
		reader.ReadEndElement();
	}

	private void ReadExternalReferences(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != FilePassRecord.b("", 10))
			{
				reader.Skip();
				continue;
			}
			EmbeddedFile file = new EmbeddedFile();
			file.wah = reader.GetAttribute(FilePassRecord.b("", 10));
			// The id is only checked against this lookup; the entry stores the id itself, not the
			// looked-up value.
			string relationId = reader.GetAttribute(FilePassRecord.b("", 10), relationshipNamespace);
			Hashtable relations = context.anxd();
			if (!relations.ContainsKey(relationId))
			{
				throw new FormulaException(ErrorCode.qgj, FilePassRecord.b("", 10) + relationId + FilePassRecord.b("", 10));
			}
			file.waj = relationId;
			context.anwy.Add(file);
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	private void ReadCalculationProperties(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			// Several attributes write straight into this shared object, the same one whose other
			// fields ReadWorksheet fills with raw XML.
			HeaderFooterInfo settings = context.anwq.qzv.aqin;
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == FilePassRecord.b("", 10))
				{
					context.anwq.ras().hsa(reader.Value);
				}
				else if (reader.LocalName == FilePassRecord.b("", 10))
				{
					settings.kbx = reader.Value;
				}
				else if (reader.LocalName == FilePassRecord.b("", 10))
				{
					settings.kby = reader.Value;
				}
				else if (reader.LocalName == FilePassRecord.b("", 10) && reader.Value == FilePassRecord.b("", 10))
				{
					// Reached only when the value matches too; otherwise this attribute goes on to
					// the remaining branches.
					context.anwq.ras().hri(true);
				}
				else if (reader.LocalName == FilePassRecord.b("", 10))
				{
					if (reader.Value == FilePassRecord.b("", 10))
					{
						context.anwq.ras().hrk(true);
					}
				}
				else if (reader.LocalName == FilePassRecord.b("", 10))
				{
					settings.kca = reader.Value;
				}
				else if (reader.LocalName == FilePassRecord.b("", 10))
				{
					settings.kcb = reader.Value;
				}
				else if (reader.LocalName == FilePassRecord.b("", 10))
				{
					if (reader.Value == FilePassRecord.b("", 10))
					{
						context.anwq.rak().hxc(true);
					}
				}
			}
			reader.MoveToElement();
		}
		reader.Skip();
	}

	private void ReadBookViews(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
				reader.Skip();
				continue;
			}
			// Every child in the main namespace that has attributes is read, so with several such
			// children the last one's values win, activeTabIndex included.
			if (reader.LocalName == FilePassRecord.b("", 9) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace) && reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					// Qualified attributes are ignored, namespace declarations among them;
					// unqualified attributes report an empty NamespaceURI.
					if (reader.NamespaceURI != "")
					{
						continue;
					}
					if (reader.LocalName == FilePassRecord.b("", 9))
					{
						// Kept in the field and applied only when ReadWorksheet finishes its loop.
						activeTabIndex = Int32Formatter.anry(reader.Value);
					}
					else if (reader.LocalName == FilePassRecord.b("", 9))
					{
						context.anwq.ras().hru(Int32Formatter.anry(reader.Value));
					}
					else if (reader.LocalName == FilePassRecord.b("", 9) && reader.Value == FilePassRecord.b("", 9))
					{
						context.anwq.rak().hyd(false);
					}
					else if (reader.LocalName == FilePassRecord.b("", 9) && reader.Value == FilePassRecord.b("", 9))
					{
						context.anwq.rak().hyd(false);
					}
					else if (reader.LocalName == FilePassRecord.b("", 9) && reader.Value == FilePassRecord.b("", 9))
					{
						context.anwq.rak().hyb(false);
					}
					else if (reader.LocalName == FilePassRecord.b("", 9) && reader.Value == FilePassRecord.b("", 9))
					{
						context.anwq.rak().hyc(true);
					}
					else if (reader.LocalName == FilePassRecord.b("", 9))
					{
						// Either of two values enables this setting; other values leave it
						// unchanged.
						if (reader.Value == FilePassRecord.b("", 9) || reader.Value == FilePassRecord.b("", 9))
						{
							context.anwq.rak().hxu(true);
						}
					}
					else if (reader.LocalName == FilePassRecord.b("", 9))
					{
						context.anwq.rak().hxd(Int32Formatter.anry(reader.Value));
					}
					else if (reader.LocalName == FilePassRecord.b("", 9))
					{
						context.anwq.rak().hxu(Int32Formatter.anry(reader.Value));
					}
					else if (reader.LocalName == FilePassRecord.b("", 9))
					{
						context.anwq.rak().hxc(Int32Formatter.anry(reader.Value));
					}
					else if (reader.LocalName == FilePassRecord.b("", 9))
					{
						context.anwq.rak().hxl(Int32Formatter.anry(reader.Value));
					}
					else if (reader.LocalName == FilePassRecord.b("", 9))
					{
						context.anwq.rak().hyb(Int32Formatter.anry(reader.Value));
					}
				}
				reader.MoveToElement();
			}
			// Moves past the child whether or not its attributes were read.
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	private void ReadSheets(XmlTextReader reader)
	{
		// Runs before the empty check, so even an empty sheet list triggers it.
		context.anwq.ras().htr();
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Counts every matching child with attributes, including ones whose type is rejected
		// below. For accepted, rejected and accepted children, anxb receives indexes 0 and 2.
		int sheetIndex = 0;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == FilePassRecord.b("", 19) && object.ReferenceEquals(reader.NamespaceURI, mainNamespace) && reader.HasAttributes)
			{
				string name = null;
				string sheetId = null;
				string relationId = null;
				string type = null;
				string state = null;
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName == FilePassRecord.b("", 19) && reader.NamespaceURI == "")
					{
						name = reader.Value;
					}
					else if (reader.LocalName == FilePassRecord.b("", 19) && reader.NamespaceURI == "")
					{
						Int32Formatter.anry(reader.Value);
						sheetId = reader.Value;
					}
					else if (reader.LocalName == FilePassRecord.b("", 19) && object.ReferenceEquals(relationshipNamespace, reader.NamespaceURI))
					{
						// The relationship id is taken only when the attribute's namespace is the
						// atomized relationship namespace.
						relationId = reader.Value;
					}
					else if (reader.LocalName == FilePassRecord.b("", 19) && reader.NamespaceURI == "")
					{
						type = reader.Value;
					}
					else if (reader.LocalName == FilePassRecord.b("", 19))
					{
						// This branch has no namespace test, so an attribute with this local name
						// in any namespace is taken.
						state = reader.Value;
					}
				}
				// A missing type counts as accepted; any other type creates no sheet but still
				// uses up an index.
				if (type == null || type == FilePassRecord.b("", 19))
				{
					// A missing or empty name, or a missing id, aborts the read; a missing
					// relationship id is passed on as null.
					if (name == null || name.Length == 0 || sheetId == null)
					{
						throw new FormulaException(ErrorCode.qgj, FilePassRecord.b("", 19));
					}
					CellFormat3 sheet = context.anwq.ras().hsk(context.anwq.ras().hsy());
					sheet.ffd(name);
					sheet.fdv = new TableColumnSet(sheet);
					sheet.fdv.alac = sheetId;
					// Only two state values change visibility; any other value leaves the default.
					if (state != null)
					{
						if (state == FilePassRecord.b("", 19))
						{
							sheet.fev(false, false);
						}
						else if (state == FilePassRecord.b("", 19))
						{
							sheet.fev(false, true);
						}
					}
					context.anxb(sheet, sheetIndex, sheetId, relationId);
				}
				reader.MoveToElement();
				sheetIndex++;
			}
			reader.Skip();
		}
		// Runs once, after every sheet has been registered.
		context.anwq.ras().hss().ails(context.anwq.ras().hsx());
		reader.ReadEndElement();
	}

	/// <summary>
	/// Removes sheet qualifiers by keeping only the text after the last '!' of each reference.
	/// </summary>
	private string StripSheetNames(string formula)
	{
		int position;
		// If the splitter returns null, the single-reference path below runs on the whole string:
		// "S!A1,S!B2" becomes "B2".
		if (formula.IndexOf(',') != -1)
		{
			string[] parts = FormulaSplitter.aacv(formula);
			if (parts != null)
			{
				StringBuilder builder = new StringBuilder();
				for (int index = 0; index < parts.Length; index++)
				{
					// A part without '!' gives -1 and Substring(0) keeps it whole: ["Sheet1!$A$1",
					// "$C$3"] becomes "$A$1,$C$3".
					position = parts[index].LastIndexOf('!');
					builder.Append(parts[index].Substring(position + 1));
					if (index != parts.Length - 1)
					{
						builder.Append(',');
					}
				}
				return builder.ToString();
			}
		}
		position = formula.LastIndexOf('!');
		return formula.Substring(position + 1);
	}

	private void ReadDefinedNames(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		WorkbookContext book = context.anwq.ras();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != FilePassRecord.b("", 5) || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				reader.Skip();
				continue;
			}
			// -1 means there was no scope attribute and the name is workbook-wide.
			int sheetIndex = -1;
			bool hidden = false;
			string name = null;
			string formula = null;
			string secondaryText = null;
			string primaryText = null;
			string description = null;
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName == FilePassRecord.b("", 5) && reader.NamespaceURI == "")
					{
						name = reader.Value;
					}
					else if (reader.LocalName == FilePassRecord.b("", 5) && reader.NamespaceURI == "")
					{
						sheetIndex = Int32Formatter.anry(reader.Value);
					}
					else if (reader.LocalName == FilePassRecord.b("", 5) && reader.NamespaceURI == "")
					{
						hidden = reader.Value == FilePassRecord.b("", 5);
					}
					else if (reader.LocalName == FilePassRecord.b("", 5))
					{
						secondaryText = reader.Value;
					}
					else if (reader.LocalName == FilePassRecord.b("", 5))
					{
						primaryText = reader.Value;
					}
					else if (reader.LocalName == FilePassRecord.b("", 5))
					{
						description = reader.Value;
					}
				}
				reader.MoveToElement();
			}
			// ReadString returns the element's text and leaves the reader on its end tag, which
			// the Read at the bottom of the loop steps past.
			formula = reader.ReadString();
			if (name == null || formula == null)
			{
				throw new FormulaException(ErrorCode.qgj, FilePassRecord.b("", 5));
			}
			string upperName = name.ToUpper();
			// The prefix test is case-insensitive because it runs on an uppercased copy, which
			// uses the current culture.
			bool isBuiltIn = upperName.StartsWith(FilePassRecord.b("", 5));
			if (isBuiltIn)
			{
				// Drops the first six characters and recomputes the uppercased copy, so later
				// comparisons and apbw use the shortened name.
				name = name.Substring(6);
				upperName = name.ToUpper();
			}
			// Handled specially only when context.anxf() knows the sheet index; a workbook-wide
			// name (-1) takes the general path and is stored as an ordinary name.
			if (upperName.Equals(FilePassRecord.b("", 5).ToUpper()) && context.anxf().ContainsKey(sheetIndex))
			{
				// A formula containing this text, in any case, is dropped: it is neither sent to
				// the sheet nor stored as a name.
				if (formula.ToUpper().IndexOf(FilePassRecord.b("", 5)) == -1)
				{
					CellFormat3 sheet = context.anxb(sheetIndex);
					int separator = formula.IndexOf('!');
					if (separator == -1)
					{
						formula = StripSheetNames(formula);
						sheet.fgp().lhr(formula);
					}
					else
					{
						string prefix = formula.Substring(0, separator);
						// A qualified formula is stored only when the text before the first '!'
						// equals this sheet's name wrapped in two fixed strings; otherwise it is
						// dropped.
						if (prefix.Equals(FilePassRecord.b("", 5) + sheet.fff() + FilePassRecord.b("", 5)))
						{
							formula = StripSheetNames(formula);
							sheet.fgp().lhr(formula);
						}
					}
				}
			}
			else if (upperName.Equals(FilePassRecord.b("", 5).ToUpper()) && context.anxf().ContainsKey(sheetIndex))
			{
				if (formula.ToUpper().IndexOf(FilePassRecord.b("", 5)) == -1)
				{
					CellFormat3 sheet = context.anxb(sheetIndex);
					int comma = formula.IndexOf(',');
					if (comma == -1)
					{
						int start = formula.LastIndexOf('!') + 1;
						string range = formula.Substring(start);
						// "$1:$3" is kind 1 and goes to lhy, "$A:$C" is kind 2 and goes to lhw,
						// and "A1:C3" is kind 0 and is dropped.
						int kind = GetReferenceKind(range);
						if (kind == 1)
						{
							sheet.fgp().lhy(range);
						}
						else if (kind == 2)
						{
							sheet.fgp().lhw(range);
						}
					}
					else
					{
						// Split at the first comma without classifying: the first part goes to lhw
						// and the rest to lhy, so text after a second comma stays in the second
						// part.
						string part = formula.Substring(0, comma);
						int start = part.LastIndexOf('!') + 1;
						sheet.fgp().lhw(part.Substring(start));
						part = formula.Substring(comma + 1);
						start = part.LastIndexOf('!') + 1;
						sheet.fgp().lhy(part.Substring(start));
					}
				}
			}
			else
			{
				if (sheetIndex != -1)
				{
					// Converts the position-based scope into the sheet's own value; -1 stays
					// workbook-wide.
					sheetIndex = context.anxb(sheetIndex).fhi();
				}
				int nameIndex = book.hrt().ayjg(sheetIndex, name);
				CellFormatter definedName = book.hrt().ayjg(nameIndex);
				definedName.apbt(description);
				if (isBuiltIn)
				{
					definedName.apbw(upperName);
				}
				// The stored formula gets a fixed prefix in front of the element's text.
				definedName.apbg = FilePassRecord.b("", 5) + formula;
				definedName.apbk(hidden);
				if (secondaryText != null || primaryText != null)
				{
					// Created only when at least one of the two texts was present.
					definedName.apat = new LabelPair();
					definedName.apat.PrimaryText = primaryText;
					definedName.apat.SecondaryText = secondaryText;
				}
			}
			reader.Read();
		}
		// Called once after all names, not once per name.
		book.hrt().ayjf(false);
		reader.ReadEndElement();
	}

	/// <summary>
	/// Ignores '$' and ':' and returns 1 for digits only, 2 for letters only, and 0 for a mix, an
	/// empty string or any other character. "$A$1" gives 0, and char.IsLetter accepts non-Latin
	/// letters too.
	/// </summary>
	private int GetReferenceKind(string reference)
	{
		bool hasDigit = false;
		bool hasLetter = false;
		for (int index = 0; index < reference.Length; index++)
		{
			char current = reference[index];
			if (current == '$' || current == ':')
			{
				continue;
			}
			if (char.IsDigit(current))
			{
				hasDigit = true;
			}
			else if (char.IsLetter(current))
			{
				hasLetter = true;
			}
			else
			{
				return 0;
			}
		}
		if (hasDigit)
		{
			return hasLetter ? 0 : 1;
		}
		return hasLetter ? 2 : 0;
	}

	private void InitializeReader(XmlTextReader reader)
	{
		// Must be set before content is read so whitespace nodes never reach the dispatch loops.
		reader.WhitespaceHandling = WhitespaceHandling.None;
		reader.MoveToContent();
		string namespaceUri = reader.NamespaceURI;
		// The root's namespace is checked before its local name, so a foreign namespace reports
		// the namespace itself in the message.
		if (!Int32Formatter.anqg(namespaceUri))
		{
			throw new FormulaException(ErrorCode.qgj, FilePassRecord.b("", 18) + namespaceUri);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FilePassRecord.b("", 18))
		{
			throw new FormulaException(ErrorCode.qgj, FilePassRecord.b("", 18));
		}
		XmlNameTable nameTable = reader.NameTable;
		// Add returns the name table's instance, the same object the reader returns for
		// NamespaceURI in that namespace, which makes the ReferenceEquals tests valid; both fields
		// are replaced on each call.
		mainNamespace = nameTable.Add(namespaceUri);
		relationshipNamespace = nameTable.Add(FilePassRecord.b("", 18));
	}
}
