/*
 * Turns XML elements that describe cell-anchored drawing objects into cell objects, shapes,
 * pictures or embedded bundle items on a record. ReadRecordElement collects the anchor attributes
 * into a shared table and stores the reader, then sends each child element to a shape reader, to
 * ReadWorksheetPart or to ReadChildElements. Text is gathered into TextRunEntry lists by
 * ReadTextRuns, ReadFormattedText and AppendText, and ApplyTextRuns writes those lists into an
 * object's formatted text. ReadChildElements keeps object data in objectData from one element to a
 * later one, which then builds a bundle item from bytes that BuildPackage reads or repacks out of
 * the workbook package.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal partial class SpreadsheetXmlLoader
{
	/// <summary>
	/// Set by ReadRecordElement. ReadChildElements, ReadTextRuns and ReadFormattedText read from
	/// this field rather than from a parameter, so they only work after ReadRecordElement has run.
	/// </summary>
	private XmlTextReader reader;
	private WorkbookContext3 context;
	/// <summary>
	/// Anchor attributes of the current record element. The table is cleared on each
	/// ReadRecordElement call and handed on as the anchor table, so an anchor read later must come
	/// from the same element.
	/// </summary>
	private Hashtable attributeList;
	/// <summary>
	/// Starts true. It is set false once ReadChildElements meets the object-data element, and
	/// nothing here sets it back, so this loader skips the picture branch from then on.
	/// </summary>
	private bool readPictures;
	/// <summary>
	/// Holds values from one embedded-object element until a later element uses them to create a
	/// bundle item. It is cleared only once that item exists.
	/// </summary>
	private Hashtable objectData;

	internal SpreadsheetXmlLoader(WorkbookContext3 activeContext)
	{
		this.context = activeContext;

		this.attributeList = new Hashtable();

		this.readPictures = true;
		this.objectData = new Hashtable();
	}

	/// <summary>
	/// Reads one record element's attributes, then either reads a target cell directly or walks the
	/// children, choosing a shape, a nested shape or embedded content.
	/// </summary>
	internal void ReadRecordElement(RecordContext record, string target, int row, int column, XmlTextReader xmlreader)
	{
		this.attributeList.Clear();
		this.reader = xmlreader;
		if (xmlreader.HasAttributes)
		{
			while (xmlreader.MoveToNextAttribute())
			{
				string attributeName = xmlreader.LocalName;
				if (attributeName == "")
					this.attributeList.Add("", xmlreader.Value);
				else if (attributeName == "")
					this.attributeList.Add("", xmlreader.Value);
				else if (attributeName == "")
					this.attributeList.Add("", xmlreader.Value);
				else if (attributeName == "")
					this.attributeList.Add("", xmlreader.Value);
				else if (attributeName == "")
					this.attributeList.Add("", UnitConverter2.aaoh(this.context.awtx, xmlreader.Value));
				else if (attributeName == "")
					this.attributeList.Add("", UnitConverter2.aaoh(this.context.awtx, xmlreader.Value));
				else if (attributeName == "")
					this.attributeList.Add("", UnitConverter2.aaoh(this.context.awtx, xmlreader.Value));
				else if (attributeName == "")
					this.attributeList.Add("", UnitConverter2.aaoh(this.context.awtx, xmlreader.Value));
				else if (attributeName == "")
					this.attributeList.Add("", xmlreader.Value);
			}
			// Returns the reader from its last attribute to the element, so the IsEmptyElement and
			// Read calls below act on the element itself.
			xmlreader.MoveToElement();
		}

		// With a target, a cell object is created at once and its content read, and the child
		// dispatch loop below is never reached.
		if (target != null)
		{
			// The anchor entries are unboxed to int, so the matching attributes must have been
			// present and converted by aaoh. A missing entry is null and makes the unboxing throw.
			CellObject cell = record.kwp().uqc(StringConverter.anzo(target), row, (int)this.attributeList[""], column, (int)this.attributeList[""], (int)this.attributeList[""], (int)this.attributeList[""]);
			ReadWorksheetPart(cell, this.attributeList, xmlreader);
			return;
		}

		if (xmlreader.IsEmptyElement)
		{
			xmlreader.Skip();
			return;
		}

		bool shapeRead = false;
		xmlreader.Read();
		// The loop keeps going for as long as ColorConverter3.mfu returns true for the reader.
		while (ColorConverter3.mfu(xmlreader))
		{
			string elementName = xmlreader.LocalName.ToLower();
			if (elementName == "")
			{
				ShapeObject shape = record.kwp().uqa(row, (int)this.attributeList[""], column, (int)this.attributeList[""], (int)this.attributeList[""], (int)this.attributeList[""]);
				ReadWorksheetPart((CellObject)shape, this.attributeList, xmlreader);
			}
			else if (elementName == "")
			{
				// The flag is set before the shape is read, so later object elements are skipped
				// even if ReadShape throws.
				shapeRead = true;
				ShapeXmlReader2 shapeReader = new ShapeXmlReader2(this.context);
				try
				{
					shapeReader.ReadShape(record, row, column, this.attributeList, this.reader);
				}
				catch (Exception)
				{
					// A failed shape is skipped as a whole, so the loop can go on to the next
					// sibling.
					xmlreader.Skip();
				}
			}
			else if (elementName == "" || elementName == "")
			{
				// After a shape element, object elements at this level are ignored. Otherwise they
				// go on with their lower-cased name as the target.
				if (shapeRead)
					xmlreader.Skip();
				else
					ReadChildElements(record, xmlreader.LocalName.ToLower(), row, column, this.attributeList);
			}
			else
			{
				xmlreader.Skip();
			}
		}
	}

	/// <summary>
	/// Reads an embedded object's attributes from the shared reader. The target chooses one of
	/// three paths: store object data, read a picture with text, or build a bundle item from stored
	/// data.
	/// </summary>
	internal void ReadChildElements(RecordContext record, string target, int row, int column, Hashtable anchor)
	{
		EmbeddedObject embedded = new EmbeddedObject();
		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				string attributeName = this.reader.LocalName.ToLower();
				// Names are lower-cased first, so the match ignores case. Three different names
				// all feed alul, each through its own converter.
				if (attributeName == "")
					embedded.aluj(this.reader.Value);
				else if (attributeName == "")
					embedded.alul(UnitConverter2.aaou(this.reader.Value));
				else if (attributeName == "")
					embedded.alul(StringConverter.anzr(this.reader.Value));
				else if (attributeName == "")
					embedded.alul(StringConverter.anzs(this.reader.Value));
			}
			this.reader.MoveToElement();
		}

		if (target == "" || target == "")
		{
			// Storing the object data also turns off the picture path, so an object element that
			// follows is handled as a bundle item.
			this.readPictures = false;
			this.objectData.Add("", embedded.alui());
			this.objectData.Add("", BuildPackage(embedded.aluk()));
			this.objectData.Add("", embedded.aluk());
			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				return;
			}
			this.reader.Read();
			// The children of the object-data element hold nothing that is used, so each one is
			// skipped.
			while (ColorConverter3.mfu(this.reader))
				this.reader.Skip();
		}

		if (this.readPictures)
		{
			NamedRange picture = null;
			// A picture is tried only when the object has a non-blank path. OpenEntryStream gives
			// null for a path that is not in the package, and that null is passed on to uqm.
			if (embedded.aluk() != null && embedded.aluk().Trim() != "")
			{
				try
				{
					Stream stream = OpenEntryStream(embedded.aluk());
					picture = record.kwp().uqm(row, column, stream, 100, 100);
					if (picture != null)
					{
						picture.fiv(CellReference2.MoveAndSize);
						picture.fiv(row, (int)anchor[""], column, (int)anchor[""], (int)anchor[""], (int)anchor[""]);
					}
				}
				catch (Exception)
				{
					// On any failure the whole element is skipped and the method returns, so
					// neither a picture nor its text is kept.
					this.reader.Skip();
					return;
				}
			}

			if (this.reader.IsEmptyElement)
			{
				this.reader.Skip();
				return;
			}
			this.reader.Read();
			CellFormat6 format = this.context.awty.adzh().sfa(0);
			ArrayList runs = new ArrayList();
			// Text directly inside the element becomes runs with no format. Matching child
			// elements are parsed by ReadTextRuns.
			while (this.reader.NodeType != XmlNodeType.EndElement)
			{
				this.reader.MoveToContent();
				if (this.reader.NodeType == XmlNodeType.Element)
				{
					if (this.reader.LocalName.ToLower() == "")
						ReadTextRuns(runs);
					else
						this.reader.Skip();
				}
				else if (this.reader.NodeType == XmlNodeType.Text)
				{
					TextRunEntry run = new TextRunEntry();
					run.xky = this.reader.Value;
					runs.Add(run);
					this.reader.Skip();
				}
				else
				{
					this.reader.Skip();
				}
			}
			this.reader.ReadEndElement();
			// The text is applied only when a picture was created and at least one run was read.
			if (picture != null && runs.Count != 0)
				ApplyTextRuns(runs, picture.fnl(), format);
			return;
		}

		// This path needs object data stored by an earlier element.
		if (target == "" && this.objectData[""] != null)
		{
			try
			{
				byte[] data = BuildPackage(embedded.aluk());
				// Data that is null or that starts with the fixed six-byte signature is replaced
				// by the default resource bytes. BuildPackage returns null when the path matches
				// neither an entry nor any folder contents.
				if (NeedsPlaceholderImage(data))
					data = ResourceLoader.ReadDefaultResourceBytes();
				BundleItem item = record.kwp().uqc(row, (int)anchor[""], column, (int)anchor[""], (int)anchor[""], (int)anchor[""], data);
				if (item != null)
				{
					// The Guid is set only when one was stored, while the byte data is always
					// passed.
					if (this.objectData[""] != null)
						item.aiir(new Guid((string)this.objectData[""]));
					item.aiir((byte[])this.objectData[""]);
					item.aijh("");
					this.objectData.Clear();
				}
			}
			catch (Exception)
			{
				this.reader.Skip();
				return;
			}
		}

		// Any children still left are skipped, so the reader ends after this element.
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}
		this.reader.Read();
		while (ColorConverter3.mfu(this.reader))
			this.reader.Skip();
	}

	/// <summary>
	/// Fills a cell object from its element. It applies the named shape style, chooses a base
	/// paragraph format and collects text runs until the end tag.
	/// </summary>
	internal void ReadWorksheetPart(CellObject cell, Hashtable cellAttributes, XmlTextReader xmlreader)
	{
		if (xmlreader.IsEmptyElement)
		{
			xmlreader.Skip();
			return;
		}
		xmlreader.Read();

		if (cellAttributes[""] != null)
		{
			CellStyle4 style = (CellStyle4)this.context.awuf[cellAttributes[""]];
			if (cell != null && style != null)
				ApplyShapeStyle(cell, style);
		}

		CellFormat6 format = null;
		if (cellAttributes[""] != null)
		{
			// The format comes from the paragraph style's mia when the style exists and has one.
			// In every other case the first entry from sfa(0) is used.
			CellFormat10 paragraphStyle = (CellFormat10)this.context.awue[cellAttributes[""]];
			if (paragraphStyle != null && paragraphStyle.mia != null)
				format = paragraphStyle.mia;
			else
				format = this.context.awty.adzh().sfa(0);
		}
		else
		{
			format = this.context.awty.adzh().sfa(0);
		}

		if (cellAttributes[""] != null)
			cell.fiy((string)cellAttributes[""]);
		// The value must be a whole number, because int.Parse throws on anything else.
		if (cellAttributes[""] != null)
			cell.fiq(int.Parse((string)cellAttributes[""]));

		ArrayList runs = new ArrayList();
		while (xmlreader.NodeType != XmlNodeType.EndElement)
		{
			xmlreader.MoveToContent();
			if (xmlreader.NodeType == XmlNodeType.Element)
			{
				if (xmlreader.LocalName.ToLower() == "")
					ReadTextRuns(runs);
				else
					xmlreader.Skip();
			}
			else if (xmlreader.NodeType == XmlNodeType.Text)
			{
				TextRunEntry run = new TextRunEntry();
				run.xky = xmlreader.Value;
				runs.Add(run);
				xmlreader.Skip();
			}
			else
			{
				xmlreader.Skip();
			}
		}
		xmlreader.ReadEndElement();
		// With no runs, the cell's existing text is left as it is.
		if (runs.Count != 0)
			ApplyTextRuns(runs, cell.fnl(), format);
	}

	/// <summary>
	/// Reads one paragraph element into runs. Text directly inside it takes the paragraph style's
	/// format, while child elements go through ReadFormattedText.
	/// </summary>
	internal void ReadTextRuns(ArrayList runs)
	{
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}

		string styleName = null;
		// Before the next paragraph's runs are added, a fixed suffix is appended to the previous
		// run's text, so the joined string marks where the paragraph starts.
		if (runs.Count != 0)
		{
			TextRunEntry last = (TextRunEntry)runs[runs.Count - 1];
			last.xky = last.xky + "";
			runs[runs.Count - 1] = last;
		}

		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				if (this.reader.LocalName == "")
					styleName = this.reader.Value;
			}
		}

		this.reader.Read();
		CellFormat6 format = null;
		// An unknown style name leaves the format null, and ApplyTextRuns then uses the default
		// format.
		if (styleName != null)
		{
			CellFormat10 paragraphStyle = (CellFormat10)this.context.awue[styleName];
			if (paragraphStyle != null)
				format = paragraphStyle.mia;
		}

		while (this.reader.NodeType != XmlNodeType.EndElement)
		{
			this.reader.MoveToContent();
			if (this.reader.NodeType == XmlNodeType.Element)
			{
				if (this.reader.LocalName.ToLower() == "")
					ReadFormattedText(runs, format);
				else
					this.reader.Skip();
			}
			else if (this.reader.NodeType == XmlNodeType.Text)
			{
				TextRunEntry run = new TextRunEntry();
				run.xky = this.reader.Value;
				run.xkz = format;
				runs.Add(run);
				this.reader.Skip();
			}
			else
			{
				this.reader.Skip();
			}
		}
		this.reader.ReadEndElement();
	}

	/// <summary>
	/// The run's format comes only from the element's own style attribute, looked up in
	/// context.awud. It stays null when that attribute is absent, so the default format applies.
	/// </summary>
	internal void ReadFormattedText(ArrayList runs, CellFormat6 format)
	{
		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}

		TextRunEntry run = new TextRunEntry();
		if (this.reader.HasAttributes)
		{
			while (this.reader.MoveToNextAttribute())
			{
				if (this.reader.LocalName == "")
					run.xkz = (CellFormat6)this.context.awud[this.reader.Value];
			}
			this.reader.MoveToElement();
		}

		if (this.reader.IsEmptyElement)
		{
			this.reader.Skip();
			return;
		}

		StringBuilder text = new StringBuilder();
		// Nested markup is flattened, so only its text ends up in the run.
		AppendText(text, this.reader);
		run.xky = text.ToString();
		runs.Add(run);
	}

	/// <summary>
	/// Recursively appends every text node at any depth and drops the element tags. For example,
	/// &lt;a&gt;x&lt;b&gt;y&lt;/b&gt;z&lt;/a&gt; gives "xyz", and each level consumes its own end
	/// tag.
	/// </summary>
	private void AppendText(StringBuilder text, XmlTextReader xmlreader)
	{
		if (xmlreader.IsEmptyElement)
		{
			xmlreader.Skip();
			return;
		}
		xmlreader.Read();
		while (xmlreader.NodeType != XmlNodeType.EndElement)
		{
			xmlreader.MoveToContent();
			if (xmlreader.NodeType == XmlNodeType.Text)
			{
				text.Append(xmlreader.Value);
				xmlreader.Skip();
			}
			else if (xmlreader.NodeType == XmlNodeType.Element)
			{
				if (xmlreader.IsEmptyElement)
					xmlreader.Skip();
				else
					AppendText(text, xmlreader);
			}
			else
			{
				xmlreader.Skip();
			}
		}
		xmlreader.ReadEndElement();
	}

	/// <summary>
	/// Copies a named shape style's properties onto a shape: visibility, margins, text alignment,
	/// picture fill and line settings.
	/// </summary>
	private void ApplyShapeStyle(CellObject shape, CellStyle4 style)
	{
		SheetPropertiesData properties = style.tvq;
		if (properties.anzu != null)
			shape.fjw(UnitConverter2.aaot(properties.anzu));

		// The property is only cleared here, never set back to true.
		if (properties.aoad == "")
			shape.fhz = false;

		// If any one margin is present, all four are set, and the absent ones are passed to aaoh
		// as null.
		if (properties.anzv != null || properties.anzw != null || properties.anzx != null || properties.anzy != null)
		{
			PropertyBuilder margins = shape.fjj();
			margins.auxx(UnitConverter2.aaoh(this.context.awtx, properties.anzv));
			margins.auxs(UnitConverter2.aaoh(this.context.awtx, properties.anzw));
			margins.auxv(UnitConverter2.aaoh(this.context.awtx, properties.anzx));
			margins.auxt(UnitConverter2.aaoh(this.context.awtx, properties.anzy));
			margins.auxt(false);
		}

		if (properties.anzz != null && properties.aoaa != null)
		{
			FormattedText text = shape.fnl();
			text.Alignment(UnitConverter2.aaom(properties.anzz));
			text.StartStyle(UnitConverter2.aaon(properties.aoaa));
		}

		// Fill settings are used only when the context holds at least one embedded image.
		if (this.context.awug != null && this.context.awug.Count > 0)
		{
			if (properties.aoab == "")
				shape.fji().azes(FillMode2.Picture);
			if (properties.aoac != null)
			{
				EmbeddedObject image = (EmbeddedObject)this.context.awug[properties.aoac];
				if (image != null)
					LoadFillImage(shape, image);
			}
		}

		// A non-empty value sets up and enables the line. Otherwise the line is explicitly
		// disabled.
		if (properties.aoae != null && properties.aoae != "")
		{
			shape.fjd().absm(StringConverter.anzt(properties.aoae));
			shape.fjd().absv((double)UnitConverter2.aaoh(this.context.awtx, properties.aoaf));
			shape.fjd().absm(properties.aoag);
			if (properties.aoah != null)
				shape.fjd().absp(UnitConverter2.aaos(properties.aoah));
			shape.fjd().absm(true);
			return;
		}
		shape.fjd().absm(false);
	}

	/// <summary>
	/// Reads the whole image entry into a buffer sized by giv and sets it as a stretched fill that
	/// keeps the entry path.
	/// </summary>
	private void LoadFillImage(CellObject shape, EmbeddedObject image)
	{
		ConvertOptions package = this.context.awuh;
		ImageEntry entry = package.geb(image.aluk());
		Stream stream = package.gdr(entry);
		byte[] data = new byte[(int)entry.giv()];
		stream.Read(data, 0, (int)entry.giv());
		shape.fje().ngh(data);
		shape.fje().ngh(ObjectMarker.Stretch);
		shape.fje().ngh(image.aluk());
	}

	private Stream OpenEntryStream(string path)
	{
		ConvertOptions package = this.context.awuh;
		ImageEntry entry = package.geb(path);
		if (entry == null)
			return null;
		Stream stream = package.gdr(entry);
		return stream;
	}

	/// <summary>
	/// Returns the exact entry's bytes when the path names an entry. Otherwise it repacks every
	/// entry whose name starts with the path into a new deflated zip and adds an XML part list.
	/// </summary>
	private byte[] BuildPackage(string path)
	{
		ConvertOptions package = this.context.awuh;
		ImageEntry entry = package.geb(path);
		byte[] result = null;
		if (entry != null)
		{
			Stream stream = package.gdr(entry);
			result = new byte[(int)entry.giv()];
			stream.Read(result, 0, (int)entry.giv());
			stream.Close();
			return result;
		}

		MemoryStream buffer = new MemoryStream();
		OutputTarget zip = new OutputTarget(buffer);
		zip.avpu(ZipCompression.Deflated);
		zip.avpu(ZipLevel.Default);
		ArrayList parts = new ArrayList();
		bool rootAdded = false;
		for (int index = 0; index < package.gff(); index++)
		{
			string name = package.gdm(index).gjh();
			if (!name.StartsWith(path + ""))
				continue;

			// A single root part entry is added, just before the first matching entry.
			if (!rootAdded)
			{
				parts.Add(new PartEntry("", ""));
				rootAdded = true;
			}

			// An entry whose name equals the path plus the suffix is recorded as a part but not
			// copied.
			if (name == path + "")
			{
				parts.Add(new PartEntry("", ""));
				continue;
			}

			if (package.gdm(index).gjy())
			{
				// Names lose their first path.Length + 1 characters. For a 3-character path, a
				// 10-character entry name keeps its last 6 characters.
				ImageEntry folder = zip.avpu(package.gdm(index).gjh().Substring(path.Length + 1));
				folder.giu(DateTime.Now);
				zip.Flush();
			}
			else
			{
				CopyEntry(package.gdm(index), package, zip, path.Length + 1);
			}
			parts.Add(new PartEntry("", package.gdm(index).gjh().Substring(path.Length + 1)));
		}

		// When nothing matches, no part list is written and the result stays null.
		if (parts.Count > 0)
			WritePartList(parts, zip);
		zip.avqq();
		zip.Close();
		// The bytes are taken only after the zip writer is finished and closed, so the buffer
		// holds the complete archive.
		if (parts.Count > 0)
			result = buffer.ToArray();
		buffer.Close();
		return result;
	}

	/// <summary>
	/// Null always needs the placeholder. Data of six bytes or fewer never does, and longer data
	/// needs it only when its first six bytes match the fixed signature.
	/// </summary>
	private bool NeedsPlaceholderImage(byte[] data)
	{
		if (data == null)
			return true;
		if (data.Length <= 6)
			return false;
		return data[0] == 86 && data[1] == 67 && data[2] == 76 && data[3] == 77 && data[4] == 84 && data[5] == 70;
	}

	/// <summary>
	/// Copies one source entry in full into the zip under its name minus the prefix, stamped with
	/// the current time.
	/// </summary>
	private void CopyEntry(ImageEntry entry, ConvertOptions package, OutputTarget zip, int prefixLength)
	{
		Stream stream = package.gdr(entry);
		byte[] data = new byte[(int)entry.giv()];
		stream.Read(data, 0, (int)entry.giv());
		stream.Close();
		ImageEntry target = zip.avpu(entry.gjh().Substring(prefixLength));
		target.giu(DateTime.Now);
		zip.Write(data, 0, data.Length);
		zip.Flush();
	}

	/// <summary>
	/// Writes a root element with one attribute, followed by one child element for each part that
	/// carries the part's two values.
	/// </summary>
	private void WritePartList(ArrayList parts, OutputTarget zip)
	{
		XmlTextWriter xmlwriter = XmlWriterFactory.xpp("", zip);
		xmlwriter.WriteStartDocument();
		xmlwriter.WriteStartElement("");
		xmlwriter.WriteAttributeString("", "", null, "");
		for (int index = 0; index < parts.Count; index++)
		{
			PartEntry part = (PartEntry)parts[index];
			xmlwriter.WriteStartElement("");
			xmlwriter.WriteAttributeString("", "", null, part.adms());
			xmlwriter.WriteAttributeString("", "", null, part.admt());
			xmlwriter.WriteEndElement();
		}
		xmlwriter.WriteEndElement();
		xmlwriter.WriteEndDocument();
		xmlwriter.Formatting = Formatting.Indented;
		xmlwriter.Flush();
	}

	/// <summary>
	/// A single run sets the text and format directly. Several runs are joined, and each token
	/// records its start offset and length. For example, "ab" and "cde" give the text "abcde" with
	/// tokens (0,2) and (2,3).
	/// </summary>
	private void ApplyTextRuns(ArrayList runs, FormattedText text, CellFormat6 defaultFormat)
	{
		if (runs.Count == 1)
		{
			TextRunEntry single = (TextRunEntry)runs[0];
			text.Text(single.xky);
			text.Format(single.xkz != null ? single.xkz : defaultFormat);
			return;
		}

		StringBuilder builder = new StringBuilder();
		ArrayList tokens = new ArrayList();
		for (int index = 0; index < runs.Count; index++)
		{
			TextRunEntry run = (TextRunEntry)runs[index];
			ParsedToken token = new ParsedToken(builder.Length, run.xky.Length, this.context.awty.adzh(), true);
			builder.Append(run.xky);
			if (run.xkz != null)
				token.akst().whx(run.xkz);
			else
				token.akst().whx(defaultFormat);
			tokens.Add(token);
		}
		text.Text(builder.ToString());
		// The default format covers the whole text first, and the run tokens then override it over
		// their own ranges.
		text.Format(defaultFormat);
		text.Runs(tokens);
	}
}
