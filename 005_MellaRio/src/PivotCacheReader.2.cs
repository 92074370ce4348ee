/*
 * Parses one pivot cache definition from XML into a Workbook4 view that is appended to the
 * workbook's shared PivotCacheEntryList, and can later load that cache's records. Read creates and
 * numbers the view, checks the root through ReadRoot, then hands child elements to nested readers
 * for definition attributes, the cache source, fields with their shared items and groups, and
 * extension entries. Every nested reader follows one pattern: read attributes, return to the
 * element, skip it if empty, otherwise loop over children until the matching end element. The
 * source readers resolve a sheet, named area or pivot range through the workbook context and set
 * row and field counts on the view, calling MarkUnsupported when resolution fails.
 * LoadCacheRecords depends on the cache key captured during Read, so it must run afterwards.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal partial class PivotCacheReader
{
	#region Fields

	/// <summary>
	/// Recorded as the Author of the entry that MarkUnsupported adds.
	/// </summary>
	private string partName;

	/// <summary>
	/// Taken from owner.axgg.aemy().sud(); each view read here is added to it, its Count numbers
	/// the new view, and its ackl keeps the largest akzy.
	/// </summary>
	private PivotCacheEntryList views;

	/// <summary>
	/// The view built by Read; every nested reader writes into it, so none of them may run before
	/// Read creates it.
	/// </summary>
	private Workbook4 view;

	/// <summary>
	/// Worksheet resolved by the latest source read; each range set or worksheet source overwrites
	/// it.
	/// </summary>
	private WorksheetRecord sheet;

	/// <summary>
	/// Same object as owner.axgg; used for sheet lookup, named-area lookup and the list that
	/// MarkUnsupported appends to.
	/// </summary>
	private WorkbookContext context;

	/// <summary>
	/// The root namespace, atomized in the reader's name table by ReadRoot so child readers can
	/// compare it with ReferenceEquals; while null, every namespace-checked child is skipped.
	/// </summary>
	private string namespaceUri;

	/// <summary>
	/// Passed to CacheSourceLoader and FileOpener when the records part is opened.
	/// </summary>
	private CacheStoreFactory store;

	private WorkbookContext2 owner;

	/// <summary>
	/// Set by ReadDefinitionAttributes; while null, LoadCacheRecords does nothing.
	/// </summary>
	private string cacheKey;

	/// <summary>
	/// Parsed into view.akzy by Read and recorded as the Title of the MarkUnsupported entry.
	/// </summary>
	private string indexText;

	/// <summary>
	/// Copied into view.alam when Read creates the view.
	/// </summary>
	private string sourceText;

	#endregion

	/// <summary>
	/// Null until Read has run.
	/// </summary>
	public Workbook4 View
	{
		get { return view; }
		set { view = value; }
	}

	/// <summary>
	/// Both views and context come from owner.axgg, so that member must already be set on the
	/// owner.
	/// </summary>
	internal PivotCacheReader(WorkbookContext2 owner, string partName, string indexText, CacheStoreFactory store, string sourceText)
	{
		this.owner = owner;
		this.partName = partName;
		views = owner.axgg.aemy().sud();
		context = owner.axgg;
		this.indexText = indexText;
		this.store = store;
		this.sourceText = sourceText;
	}

	/// <summary>
	/// The reader must be positioned before or on the root element; the loop stops on the root's
	/// end element without consuming it.
	/// </summary>
	internal void Read(XmlTextReader reader)
	{
		view = new Workbook4(views);
		view.akzy = CodeMapper.ParseInvariantInt(indexText);
		// alab takes the list's Count before ackn is called, so with two views already in the list
		// it becomes 2.
		view.alab = views.Count;
		view.alam = sourceText;
		views.ackn(view);
		// Keeps ackl at the largest akzy seen; views with akzy 3, then 7, then 5 leave ackl at 7.
		if (view.akzy > views.ackl)
		{
			views.ackl = view.akzy;
		}
		// Must precede any child reader, because it sets namespaceUri and the whitespace handling
		// they rely on.
		ReadRoot(reader);
		// An empty root leaves the view registered with nothing else read and cacheKey still null.
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
		{
			ReadDefinitionAttributes(reader);
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				ReadCacheSource(reader);
			}
			else if (reader.LocalName == "SxView" && reader.NodeType == XmlNodeType.Element)
			{
				ReadCacheFields(reader);
			}
			else if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				ReadExtensionList(reader);
			}
			else if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				// ReadOuterXml stores the whole child as text in alao and advances the reader past
				// it.
				view.alao = reader.ReadOuterXml();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Looks the cache key up in the owner's table, builds a CacheSourceLoader for the view, and
	/// lets it parse the records part when one opens.
	/// </summary>
	internal void LoadCacheRecords()
	{
		Hashtable caches = owner.axgs();
		// A missing table or a missing key skips loading without error.
		if (caches == null || cacheKey == null)
		{
			return;
		}
		// A key absent from an existing table is a format error.
		if (!caches.ContainsKey(cacheKey))
		{
			throw new FormulaException(ErrorCode3.InvalidFormat, "" + cacheKey + "");
		}
		CacheFileInfo info = (CacheFileInfo)caches[cacheKey];
		CacheSourceLoader loader = new CacheSourceLoader(owner, view, info.aavu, store);
		// Only the file name of info.aavu is kept; an aavu of "a/b/records1.xml" gives
		// "pivotCache/records1.xml".
		string path = "pivotCache/" + Path.GetFileName(info.aavu);
		XmlTextReader recordReader = FileOpener.axht(store, path);
		// When FileOpener returns null the loader is built but never run.
		if (recordReader != null)
		{
			loader.ozl(recordReader);
		}
	}

	/// <summary>
	/// Records this part and its index in context.aema.htc.owk and flags the view through alal;
	/// each caller stops handling its source right after calling it.
	/// </summary>
	private void MarkUnsupported()
	{
		DocumentProperties entry = new DocumentProperties();
		entry.Author = partName;
		entry.Title = indexText;
		context.aema.htc.owk.Add(entry);
		view.alal = true;
	}

	/// <summary>
	/// Each extLst child becomes an entry through ReadExtension; the closing tag is consumed before
	/// returning.
	/// </summary>
	private void ReadExtensionList(XmlTextReader reader)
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
			if (reader.LocalName == "extLst" && reader.NodeType == XmlNodeType.Element)
			{
				ReadExtension(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadExtension(XmlTextReader reader)
	{
		// The entry is added to view.alac, created on first use, before its attributes are read,
		// so an extension with no attributes still adds an entry.
		FormulaEntry entry = new FormulaEntry(view);
		if (view.alac == null)
		{
			view.alac = new CacheItemList();
		}
		view.alac.askx(entry);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == "root")
				{
					// Values not starting with xmlns take the concatenation branch; both paths end
					// in SetValueText.
					string text = reader.Value;
					if (!text.StartsWith("xmlns"))
					{
						text = "" + text;
					}
					entry.SetValueText(text);
				}
			}
			// Moves back from the last attribute so IsEmptyElement and Read below refer to the
			// element itself.
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				ReadFormulaSettings(reader, entry);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadFormulaSettings(XmlTextReader reader, FormulaEntry entry)
	{
		CacheSettings settings = new CacheSettings();
		// Attached to the entry before any attribute is parsed, so the entry gets a settings
		// object even if parsing later throws.
		entry.ajef = settings;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == "roodField")
				{
					if (reader.Value == "")
					{
						settings.anih(true);
					}
				}
				else if (name == "d")
				{
					// anic receives true only when the value is exactly "pivotUpdate".
					settings.anic(reader.Value == "pivotUpdate");
				}
				else if (name == "d")
				{
					settings.anhs = (byte)CodeMapper.ParseInvariantShort(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// XmlTextReader returns name-table strings, so a reference comparison with the
			// atomized namespaceUri is enough; text, comments and foreign elements are skipped.
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "pivotUpdate")
			{
				ReadSettingsItems(reader, settings, entry);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadSettingsItems(XmlTextReader reader, CacheSettings settings, FormulaEntry entry)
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
			if (reader.LocalName == "x" && reader.NodeType == XmlNodeType.Element)
			{
				ReadSettingsItem(reader, settings, entry);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadSettingsItem(XmlTextReader reader, CacheSettings settings, FormulaEntry entry)
	{
		// Added to settings.anhw first, so an x element with no fld attribute still contributes an
		// item.
		CacheFieldItem item = new CacheFieldItem();
		settings.anhw.Add(item);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == "fld")
				{
					// The parsed short is cast to ushort, so a value of -1 would become 65535.
					item.jms((ushort)CodeMapper.ParseInvariantShort(reader.Value));
					entry.SetSheetIndex((int)CodeMapper.ParseInvariantShort(reader.Value));
					// Sets bit 0x400 on the index; if GetSheetIndex returns 3, jlz becomes 0x403.
					item.jlz = (ushort)(entry.GetSheetIndex() | 0x400);
					item.jmp((ushort)1);
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "x")
			{
				// Each nested x element adds its v attribute, parsed as an int, to jma, which is
				// created on first use.
				string text = reader.GetAttribute("v");
				if (item.jma == null)
				{
					item.jma = new ArrayList();
				}
				item.jma.Add(CodeMapper.ParseInvariantInt(text));
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Builds the field list, then sizes the view's CacheRange from the row count and the field
	/// count gathered while reading.
	/// </summary>
	private void ReadCacheFields(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == "count")
				{
					CodeMapper.ParseInvariantInt(reader.Value);
					// Restarts akzp at 0 so ReadCacheField can count fields by incrementing it.
					view.akzp = 0;
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == "pageFields" && reader.NodeType == XmlNodeType.Element)
			{
				ReadCacheField(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Uses the larger of the source row count akzr and the definition's akzt; with 10 and 12
		// the range gets 12 rows and akzp fields.
		int val = Math.Max(view.akzr, view.akzt);
		view.akzu = new CacheRange(view, val, view.akzp);
	}

	private void ReadCacheField(XmlTextReader reader)
	{
		// Each field raises akzp and is added to view.akzw, which is created on first use.
		CacheDefinition field = new CacheDefinition(view);
		view.akzp++;
		field.apgx(true);
		if (view.akzw == null)
		{
			view.akzw = new ArrayList();
		}
		view.akzw.Add(field);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == "")
				{
					field.apgc = reader.Value;
					// apge, the list ReadSharedItems adds to, is created here only when apgt() is
					// true and aphh() is false.
					if (field.apgt() && !field.aphh())
					{
						field.apge = new ArrayList();
					}
				}
				else if (name == "")
				{
					if (reader.Value == "")
					{
						field.apgn = true;
						// Undoes this field's increment of akzp, so it is not counted in the range
						// built by ReadCacheFields.
						view.akzp--;
					}
				}
				else if (name == "")
				{
					field.aphb(true);
					field.apgf = "" + reader.Value;
					field.apgh = new ArrayList();
					// The formula is parsed with view set on rows through sqx for the call's
					// duration; any exception is caught and apgg stays unassigned.
					try
					{
						RowCollection rows = views.ackk;
						rows.sqx(view);
						field.apgg = rows.ssv().lup(field.apgf, 0, 0, CalcFlags.None, CellFormat8.Default, false, false);
						rows.sqx(null);
					}
					catch (Exception)
					{
					}
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				ReadSharedItems(reader, field);
			}
			else if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				ReadFieldGroup(reader, field);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads flag attributes into the field, then turns each recognized child into a CacheValue in
	/// field.apge; that list must already exist from ReadCacheField.
	/// </summary>
	private void ReadSharedItems(XmlTextReader reader, CacheDefinition field)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				switch (reader.LocalName)
				{
				case "b":
					field.apgz(reader.Value == "");
					break;
				case "s":
					field.aphf(reader.Value == "");
					break;
				case "d":
					field.apgy(reader.Value == "");
					break;
				case "n":
					field.apha(reader.Value == "");
					break;
				case "x":
					field.apgx(reader.Value == "");
					break;
				case "m":
					field.apgo = reader.Value == "";
					break;
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			// An empty element records through apgu(false) that the field has no items.
			field.apgu(false);
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			field.apgu(true);
			string name = reader.LocalName;
			CacheValue value = new CacheValue();
			if (name == "e")
			{
				string text = reader.GetAttribute("v");
				value.lnf = CodeMapper.amcm(text);
			}
			else if (name == "n")
			{
				string text = reader.GetAttribute("v");
				// Chooses between decimal.Parse, converted to double, and ParseInvariantDouble
				// according to the text's length, whether it has a decimal point and whether it
				// contains certain substrings.
				if ((text.Length > 16 || text.IndexOf('.') == -1) && text.IndexOf("") == -1 && text.IndexOf(" ") == -1)
				{
					value.lnf = (double)decimal.Parse(text, CultureInfo.InvariantCulture);
				}
				else
				{
					value.lnf = CodeMapper.ParseInvariantDouble(text);
				}
			}
			else if (name == "d")
			{
				// Convert.ToDateTime on a string uses the current culture.
				value.lnf = Convert.ToDateTime(reader.GetAttribute("v"));
			}
			else if (name == "b")
			{
				// Only the exact text "1" yields true.
				value.lnf = reader.GetAttribute("v") == "1";
			}
			else if (name == "m")
			{
				value.lnf = null;
			}
			else if (name == "s")
			{
				value.lnf = reader.GetAttribute("v");
			}
			else
			{
				reader.Skip();
				continue;
			}
			// lng is set for any item kind whose v attribute is "1".
			if (reader.GetAttribute("v") == "1")
			{
				value.lng = true;
			}
			field.apge.Add(value);
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Attaches a new SxRng to the field and fills it from the group's attributes and its range,
	/// item and value children.
	/// </summary>
	private void ReadFieldGroup(XmlTextReader reader, CacheDefinition field)
	{
		SxRng group = new SxRng(field);
		field.apgl = group;
		field.aphg(true);
		if (reader.HasAttributes)
		{
			// Unlike most readers here, this loop does not filter attributes by namespace.
			while (reader.MoveToNextAttribute())
			{
				string name = reader.LocalName;
				if (name == "")
				{
					group.els = CodeMapper.ParseInvariantInt(reader.Value);
				}
				else if (name == "")
				{
					group.elt = CodeMapper.ParseInvariantInt(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "")
			{
				ReadRangeProperties(reader, group);
				// ReadRangeProperties reads only attributes and leaves the reader on the element,
				// so Skip moves past it.
				reader.Skip();
			}
			else if (reader.LocalName == "")
			{
				ReadGroupItems(reader, group);
				// ReadGroupItems stops on its end element without consuming it, so Skip moves past
				// that end tag.
				reader.Skip();
			}
			else if (reader.LocalName == "")
			{
				ReadGroupValues(reader, group);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Collects the v attribute of matching children as strings into elv, which is created only for
	/// a non-empty element.
	/// </summary>
	private void ReadGroupItems(XmlTextReader reader, SxRng group)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		group.elv = new ArrayList();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri) && reader.LocalName == "")
			{
				group.elv.Add(reader.GetAttribute("v"));
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Reads range attributes into the group and returns with the reader back on the element; the
	/// two DateTime.Parse calls use the current culture.
	/// </summary>
	private void ReadRangeProperties(XmlTextReader reader, SxRng group)
	{
		if (!reader.HasAttributes)
		{
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			string name = reader.LocalName;
			if (name == "")
			{
				group.elj = CodeMapper.ParseValueKind(reader.Value);
			}
			else if (name == "")
			{
				group.elh = reader.Value == "";
			}
			else if (name == "")
			{
				group.elg = reader.Value == "";
			}
			else if (name == "")
			{
				group.elm = DateTime.Parse(reader.Value);
			}
			else if (name == "")
			{
				group.eln = DateTime.Parse(reader.Value);
			}
			else if (name == "")
			{
				group.elo = CodeMapper.ParseInvariantDouble(reader.Value);
			}
			else if (name == "")
			{
				group.elp = CodeMapper.ParseInvariantDouble(reader.Value);
			}
			else if (name == "")
			{
				group.elq = CodeMapper.ParseInvariantDouble(reader.Value);
			}
		}
		reader.MoveToElement();
	}

	/// <summary>
	/// Like ReadSharedItems, but error items keep their raw text and numbers always go through
	/// ParseInvariantDouble; values are stored in elk.
	/// </summary>
	private void ReadGroupValues(XmlTextReader reader, SxRng group)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		group.elk = new ArrayList();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			CacheValue value = new CacheValue();
			if (name == "e")
			{
				value.lnf = reader.GetAttribute("v");
			}
			else if (name == "n")
			{
				value.lnf = CodeMapper.ParseInvariantDouble(reader.GetAttribute("v"));
			}
			else if (name == "d")
			{
				value.lnf = Convert.ToDateTime(reader.GetAttribute("v"));
			}
			else if (name == "b")
			{
				value.lnf = reader.GetAttribute("v") == "1";
			}
			else if (name == "m")
			{
				value.lnf = null;
			}
			else if (name == "s")
			{
				value.lnf = reader.GetAttribute("v");
			}
			else
			{
				reader.Skip();
				continue;
			}
			if (reader.GetAttribute("v") == "1")
			{
				value.lng = true;
			}
			group.elk.Add(value);
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// For a non-empty element, alar(true, 1) sets a default before any attribute can change it; an
	/// empty element sets nothing, not even the cache key.
	/// </summary>
	private void ReadDefinitionAttributes(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		view.alar(true, 1);
		if (!reader.HasAttributes)
		{
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			string name = reader.LocalName;
			if (name == "")
			{
				// This value is what LoadCacheRecords later looks up.
				cacheKey = reader.Value;
			}
			else if (name == "")
			{
				view.alae = reader.Value;
			}
			else if (name == "")
			{
				if (reader.Value == "")
				{
					view.alar(true);
				}
			}
			else if (name == "")
			{
				if (reader.Value == "")
				{
					view.alar(false, 1);
				}
			}
			else if (name == "")
			{
				view.akzt = CodeMapper.ParseInvariantInt(reader.Value);
			}
			else if (name == "")
			{
				view.alai = CodeMapper.ParseInvariantInt(reader.Value);
			}
		}
		reader.MoveToElement();
	}

	/// <summary>
	/// Only worksheet and consolidation sources are read; any other kind marks the view unsupported
	/// and skips the whole element.
	/// </summary>
	private void ReadCacheSource(XmlTextReader reader)
	{
		string typeText = reader.GetAttribute("");
		view.akzk = CodeMapper.ParseLabelKind(typeText);
		if (view.akzk != CacheSourceType.Worksheet && view.akzk != CacheSourceType.Consolidation)
		{
			MarkUnsupported();
			reader.Skip();
			return;
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				ReadWorksheetSource(reader);
			}
			else if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				ReadConsolidation(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadConsolidation(XmlTextReader reader)
	{
		// Clearing akzo makes ReadPages size its array from the count attribute rather than using
		// a single slot.
		if (reader.GetAttribute("") == "")
		{
			view.akzo = false;
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				ReadPages(reader);
			}
			else if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				ReadRangeSets(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Allocates akzn from the count attribute, fills one slot per child through ReadRangeSet, and
	/// copies each resolved CacheField2 into akzl.
	/// </summary>
	private void ReadRangeSets(XmlTextReader reader)
	{
		ArrayList fields = new ArrayList();
		int index = 0;
		int count = CodeMapper.ParseInvariantInt(reader.GetAttribute(""));
		if (count < 0)
		{
			throw new FormulaException(ErrorCode3.InvalidFormat, "" + count);
		}
		view.akzn = new int[count][];
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				// More children than the declared count is a format error; with a count of 2, a
				// third child gives index 2 and throws.
				if (index >= view.akzn.Length)
				{
					throw new FormulaException(ErrorCode3.InvalidFormat, "" + index);
				}
				ReadRangeSet(reader, fields, index);
				index++;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// If no range set resolved, akzl keeps its previous value.
		if (fields.Count == 0)
		{
			return;
		}
		view.akzl = new CacheField2[fields.Count];
		for (int i = 0; i < fields.Count; i++)
		{
			view.akzl[i] = (CacheField2)fields[i];
		}
	}

	private void ReadPages(XmlTextReader reader)
	{
		int index = 0;
		int count = CodeMapper.ParseInvariantInt(reader.GetAttribute(""));
		// While akzo is true only one page slot exists whatever the count, so a second page child
		// throws; with akzo true and a count of 3, index 1 already fails.
		if (view.akzo)
		{
			view.akzm = new string[1][];
		}
		else
		{
			if (count < 0)
			{
				throw new FormulaException(ErrorCode3.InvalidFormat, "" + count);
			}
			view.akzm = new string[count][];
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				if (index >= view.akzm.Length)
				{
					throw new FormulaException(ErrorCode3.InvalidFormat, "" + index);
				}
				ReadPage(reader, index);
				index++;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadPage(XmlTextReader reader, int pageIndex)
	{
		int index = 0;
		int count = CodeMapper.ParseInvariantInt(reader.GetAttribute(""));
		if (count < 0)
		{
			throw new FormulaException(ErrorCode3.InvalidFormat, "" + count);
		}
		// The array is stored before children are read, so an empty page leaves count null entries
		// in akzm.
		string[] items = new string[count];
		view.akzm[pageIndex] = items;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == "" && reader.NodeType == XmlNodeType.Element)
			{
				// A count of 2 with a third item child throws at index 2.
				if (index >= items.Length)
				{
					throw new FormulaException(ErrorCode3.InvalidFormat, "" + index);
				}
				items[index] = reader.GetAttribute("");
				index++;
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Sizes this set's akzn slot, reads its indices and references, then resolves the source
	/// either as a sheet range or as a named area.
	/// </summary>
	private void ReadRangeSet(XmlTextReader reader, ArrayList fields, int index)
	{
		string refText = null;
		string nameText = null;
		string sheetText = null;
		if (reader.HasAttributes)
		{
			// The slot gets 4, 3, 2 or 1 entries depending on the first of these attributes found,
			// checked in that order.
			if (reader.GetAttribute("") != null)
			{
				view.akzn[index] = new int[4];
			}
			else if (reader.GetAttribute("") != null)
			{
				view.akzn[index] = new int[3];
			}
			else if (reader.GetAttribute("") != null)
			{
				view.akzn[index] = new int[2];
			}
			else
			{
				view.akzn[index] = new int[1];
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == "")
				{
					view.akzn[index][0] = CodeMapper.ParseInvariantInt(reader.Value);
				}
				else if (name == "")
				{
					view.akzn[index][1] = CodeMapper.ParseInvariantInt(reader.Value);
				}
				else if (name == "")
				{
					view.akzn[index][2] = CodeMapper.ParseInvariantInt(reader.Value);
				}
				else if (name == "")
				{
					view.akzn[index][3] = CodeMapper.ParseInvariantInt(reader.Value);
				}
				else if (name == "")
				{
					refText = reader.Value;
				}
				else if (name == "")
				{
					nameText = reader.Value;
				}
				else if (name == "")
				{
					sheetText = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		// All needed data is now in locals, so the element is skipped before resolving anything.
		reader.Skip();
		// Without a name but with a sheet, the reference text is resolved as a cell range on that
		// sheet.
		if (nameText == null && sheetText != null)
		{
			sheet = context.aemy().sro(sheetText);
			if (sheet == null)
			{
				MarkUnsupported();
				return;
			}
			CacheField2 field = new CacheField2(view, sheet, refText);
			CellRange5 range = sheet.GetCellTable().afpb(refText);
			field.ajel = range;
			field.ajem = range;
			fields.Add(field);
			field.ajek.RenameSheet(sheetText);
			int count = range.lmm();
			view.akzp = count;
			view.akzq = count;
			// akzr is one less than lml(); if lml() returns 101, akzr is 100.
			view.akzr = range.lml() - 1;
			view.alaa = sheet;
			view.akzw = new ArrayList(view.akzp);
			int rows = Math.Max(view.akzr, view.akzt);
			view.akzu = new CacheRange(view, rows, view.akzp);
			return;
		}
		bool noSheet = sheetText == null;
		if (!noSheet)
		{
			sheet = context.aemy().sro(sheetText);
			if (sheet == null)
			{
				MarkUnsupported();
				return;
			}
		}
		bool fromDefault = false;
		int sheetIndex = noSheet ? -1 : sheet.GetItemCountValue();
		// The name is looked up scoped to the sheet's GetItemCountValue(), or -1 without a sheet,
		// and then without scope; a fallback hit takes its sheet from the area.
		AreaReference area = context.aemy().src().qfk(nameText, sheetIndex);
		if (area == null)
		{
			fromDefault = true;
			area = context.aemy().src().qfk(nameText);
		}
		if (area == null)
		{
			MarkUnsupported();
			return;
		}
		if (fromDefault)
		{
			sheet = area.zjc().lmk();
		}
		CellRange5 named = area.zja();
		if (named == null)
		{
			MarkUnsupported();
			return;
		}
		CacheField2 entry = new CacheField2(view, sheet, nameText);
		entry.ajel = named;
		entry.ajem = named;
		fields.Add(entry);
		int itemCount = named.lmm();
		view.akzp = itemCount;
		view.akzq = itemCount;
		view.akzr = named.lml() - 1;
		view.alaa = sheet;
		view.akzw = new ArrayList(view.akzp);
		// Unlike the sheet-range path above, this range uses akzr directly instead of the larger
		// of akzr and akzt.
		view.akzu = new CacheRange(view, view.akzr, view.akzp);
	}

	/// <summary>
	/// Resolves a worksheet source in one of three ways: a sheet range linked through another cache
	/// file, a local sheet range, or a name that may be a defined area or a pivot table.
	/// </summary>
	private void ReadWorksheetSource(XmlTextReader reader)
	{
		ArrayList fields = new ArrayList();
		CacheField2 field = null;
		string refText = null;
		string nameText = null;
		string sheetText = null;
		string linkId = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "")
				{
					refText = reader.Value;
				}
				else if (reader.LocalName == "")
				{
					nameText = reader.Value;
					if (nameText.StartsWith(""))
					{
						nameText = nameText.Substring(1);
					}
				}
				else if (reader.LocalName == "")
				{
					sheetText = reader.Value;
				}
				else if (reader.LocalName == "")
				{
					linkId = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		// Attributes are kept in locals and the element is skipped before any lookup.
		reader.Skip();
		if (nameText == null)
		{
			if (sheetText != null)
			{
				sheet = context.aemy().sro(sheetText);
				// A linked source builds a sheet-less field whose ajen combines a folder from the
				// cache file path with the sheet name, then marks the view unsupported.
				if (linkId != null && linkId.Length > 0)
				{
					Hashtable caches = owner.axgs();
					// With no cache table the method returns silently, leaving akzl untouched.
					if (caches == null)
					{
						return;
					}
					if (!caches.ContainsKey(linkId))
					{
						throw new FormulaException(ErrorCode3.InvalidFormat, "" + cacheKey + "");
					}
					CacheFileInfo info = (CacheFileInfo)caches[linkId];
					field = new CacheField2(view, (WorksheetRecord)null, refText);
					fields.Add(field);
					string path = info.aavu;
					string folder = "";
					if (path.StartsWith(""))
					{
						path = path.Substring(1);
					}
					if (path.IndexOf("") != -1 && path.EndsWith(""))
					{
						int slash = path.LastIndexOf("");
						folder = path.Substring(0, slash + 1) + "" + path.Substring(slash + 1) + "";
					}
					field.ajen = folder.Replace("", "") + sheetText;
					view.akzw = new ArrayList(view.akzp);
					if (fields.Count != 0)
					{
						view.akzl = new CacheField2[fields.Count];
						for (int i = 0; i < fields.Count; i++)
						{
							view.akzl[i] = (CacheField2)fields[i];
						}
					}
					MarkUnsupported();
					return;
				}
				if (sheet == null)
				{
					MarkUnsupported();
					return;
				}
				// Without a reference no field is created, so akzl is left untouched at the end.
				if (refText != null)
				{
					field = new CacheField2(view, sheet, refText);
					CellRange5 range = sheet.GetCellTable().afpb(refText);
					field.ajel = range;
					field.ajem = range;
					field.ajep = linkId;
					fields.Add(field);
					field.ajek.RenameSheet(sheetText);
					int count = range.lmm();
					view.akzp = count;
					view.akzq = count;
					view.akzr = range.lml() - 1;
					view.alaa = sheet;
					view.akzw = new ArrayList(view.akzp);
				}
			}
		}
		else
		{
			bool noSheet = sheetText == null;
			if (!noSheet)
			{
				sheet = context.aemy().sro(sheetText);
				if (sheet == null)
				{
					MarkUnsupported();
					return;
				}
			}
			bool fromDefault = false;
			int sheetIndex = noSheet ? -1 : sheet.GetItemCountValue();
			// Tries the sheet-scoped name first, then the unscoped one; the unscoped match
			// supplies the sheet.
			AreaReference area = context.aemy().src().qfk(nameText, sheetIndex);
			CellRange5 range = null;
			if (area == null)
			{
				fromDefault = true;
				area = context.aemy().src().qfk(nameText);
			}
			if (area != null)
			{
				if (fromDefault)
				{
					sheet = area.zjc().lmk();
				}
				range = area.zja();
				if (range == null)
				{
					MarkUnsupported();
					return;
				}
			}
			else
			{
				// When no defined name matches, every pivot on every sheet is searched, first for
				// an exact name match, then for a reference of the form name plus two labels
				// joined by a colon.
				bool found = false;
				for (int sheetNumber = 0; sheetNumber < context.aemy().Count && !found; sheetNumber++)
				{
					WorksheetRecord candidate = context.aemy().sru(sheetNumber);
					if (candidate.GetPivots().Count <= 0)
					{
						continue;
					}
					for (int pivotIndex = 0; pivotIndex < candidate.GetPivots().Count; pivotIndex++)
					{
						BlockGroup pivot = candidate.GetPivots().tal(pivotIndex);
						if (nameText.Equals(pivot.qiy()))
						{
							// Covers the pivot's full extent; with qhk 2 and qhn 5 the width is 4.
							range = candidate.GetCellTable().afpc(pivot.qhk(), pivot.qhl(), pivot.qhn() - pivot.qhk() + 1, pivot.qhp() - pivot.qhl() + 1);
							range.lmm(pivot.qib());
							sheet = pivot.qhy().lmk();
							found = true;
							break;
						}
						if (nameText.Length < pivot.qiy().Length || nameText.IndexOf(':') == -1 || !nameText.EndsWith(""))
						{
							continue;
						}
						string reference = nameText.Replace("", "").Replace("", "");
						string prefix = reference.Substring(0, pivot.qiy().Length);
						if (!(prefix == pivot.qiy()))
						{
							continue;
						}
						int colon = reference.IndexOf(':');
						// The labels come from fixed offsets; for a pivot name of length 5, a
						// colon at index 12 and a reference of length 22, the first label starts
						// at 7 with length 4 and the last starts at 14 with length 6.
						string firstLabel = reference.Substring(prefix.Length + 2, colon - prefix.Length - 3);
						string lastLabel = reference.Substring(colon + 2, reference.Length - colon - 4);
						int firstRow = pivot.qhq().aslv(firstLabel);
						int lastRow = pivot.qhq().aslv(lastLabel);
						// A label not found by aslv moves the search to the next pivot.
						if (firstRow == -1 || lastRow == -1)
						{
							continue;
						}
						range = candidate.GetCellTable().afpc(pivot.qhk(), firstRow, pivot.qhn() - pivot.qhk() + 1, lastRow + 1);
						range.lmm(nameText);
						sheet = pivot.qhy().lmk();
						found = true;
						break;
					}
				}
				if (!found)
				{
					MarkUnsupported();
					return;
				}
			}
			// Every resolved range gets lmm(nameText), replacing any value set during the pivot
			// search.
			range.lmm(nameText);
			field = new CacheField2(view, sheet, nameText);
			if (sheetText == null)
			{
				// ajeo marks a field whose name came without a sheet attribute.
				field.ajeo = true;
			}
			field.ajel = range;
			field.ajem = range;
			fields.Add(field);
			int count = range.lmm();
			view.akzp = count;
			view.akzq = count;
			view.akzr = range.lml() - 1;
			view.alaa = sheet;
			view.akzw = new ArrayList(view.akzp);
		}
		// akzl is replaced only when a field was created.
		if (fields.Count == 0)
		{
			return;
		}
		view.akzl = new CacheField2[fields.Count];
		for (int i = 0; i < fields.Count; i++)
		{
			view.akzl[i] = (CacheField2)fields[i];
		}
	}

	/// <summary>
	/// Sets significant whitespace handling, moves to the root, and rejects it unless amcg accepts
	/// its namespace and it is an element named root1; the namespace string is then atomized so
	/// child readers can compare it by reference.
	/// </summary>
	private void ReadRoot(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.MoveToContent();
		string uri = reader.NamespaceURI;
		if (!CodeMapper.amcg(uri))
		{
			throw new FormulaException(ErrorCode3.InvalidFormat, "" + uri);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "root1")
		{
			throw new ApplicationException("");
		}
		XmlNameTable nameTable = reader.NameTable;
		namespaceUri = nameTable.Add(uri);
	}
}
