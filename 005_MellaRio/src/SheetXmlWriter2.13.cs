/*
 * Serializes one sheet to XML through an XmlTextWriter. WriteWorksheet is the entry point: it
 * rebuilds the cell index map, then writes the document element and its children in a fixed
 * sequence. That sequence is leading raw content or a generated block, an optional string value,
 * the row data block, shape options, optional content, an optional element and trailing raw
 * content. It then flushes and passes false to workbook.rno. The constructor takes the sheet,
 * context and options from the given PartNode, and every writer reads them from these fields.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter2
{
	private SheetContext2 workbook;

	private Workbook3 contextOptions;

	private PartNode context;

	/// <summary>
	/// Maps a position in workbook.roo() to a sequential cell index; keys offset by roo().Count
	/// hold sub-item indexes. Null when abbk() returns null.
	/// </summary>
	private Hashtable indexMap;

	internal SheetXmlWriter2(PartNode partNode)
	{
		context = partNode;
		workbook = partNode.ahof;
		contextOptions = partNode.ahol.absh;
	}

	/// <summary>
	/// For each record in order, scans every cell of roo() and takes those whose auhz() is that
	/// same record object and whose ValueState equals the record's aktm(). Each taken cell gets the
	/// next cellIndex, both in the map and on the cell through auhy. Sub-item numbering starts at
	/// roo().Count, so with 3 cells the first sub-item gets index 3. Hashtable.Add throws
	/// ArgumentException if a key repeats, for example if a cell matched two records.
	/// </summary>
	private void BuildCellIndex()
	{
		if (workbook.rnt().abbk() == null)
		{
			indexMap = null;
			return;
		}
		indexMap = new Hashtable();
		int cellIndex = 0;
		int itemIndex = workbook.roo().Count;
		RecordCollection records = workbook.ron();
		for (int recordIndex = 0; recordIndex < records.Count; recordIndex++)
		{
			BiffRecord record = records.mjg(recordIndex);
			for (int position = 0; position < workbook.roo().Count; position++)
			{
				WorksheetCell cell = workbook.roo().akrk(position);
				if ((object)cell.auhz() != (object)record)
				{
					continue;
				}
				if (cell.ValueState() != record.aktm())
				{
					continue;
				}
				indexMap.Add(position, cellIndex);
				cell.auhy(cellIndex);
				cellIndex++;
				if (cell.aujc() == null || cell.aujc().Count <= 0)
				{
					continue;
				}
				for (int item = 0; item < cell.aujb().Count; item++)
				{
					// Adding roo().Count keeps sub-item keys above every cell position key, as
					// long as auge() is not negative.
					indexMap.Add(cell.aujb().hbl(item).auge() + workbook.roo().Count, itemIndex++);
				}
			}
		}
	}

	internal void WriteWorksheet(XmlTextWriter writer)
	{
		// Runs before any output so the map and the indexes stored on cells match the current
		// records.
		BuildCellIndex();
		writer.WriteStartDocument(true);
		writer.WriteStartElement("/", null);
		writer.WriteAttributeString("", "/", null, "/");
		writer.WriteAttributeString("", "/", null, "/");
		writer.WriteAttributeString("", "/", null, "/");
		WriteSimpleElement(writer, "/", workbook.rpd() ? "/" : "/");
		WriteLeadingRaw(writer);
		if (workbook.rnr() != null)
		{
			WriteStringValue(writer);
		}
		WriteRowData(writer);
		WriteShapeOptions(writer, workbook.ros().rkt());
		if (workbook.ros().rjs() != null)
		{
			WriteContentElement(writer, workbook.ros().rjs(), false, 0, null);
		}
		WriteOptionalElement(writer);
		WriteTrailingRaw(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
		workbook.rno(false);
	}

	/// <summary>
	/// Stored raw text in pev, when present, is written verbatim in place of the generated block.
	/// Otherwise an rnk() of -1 writes nothing.
	/// </summary>
	private void WriteLeadingRaw(XmlTextWriter writer)
	{
		if (workbook.rlh != null && workbook.rlh.pev != null)
		{
			writer.WriteRaw(workbook.rlh.pev);
			return;
		}
		if (workbook.rnk() == -1)
		{
			return;
		}
		writer.WriteStartElement("/");
		writer.WriteAttributeString("/", "/");
		writer.WriteStartElement("/");
		writer.WriteAttributeString("/", "/");
		writer.WriteAttributeString("/", "/");
		// The outer value is rnk() plus 100 and the inner one is rnk() itself, so an rnk() of 5
		// writes 105 and then 5.
		WriteSimpleElement(writer, "/", ValueFormatter.anha(workbook.rnk() + 100));
		writer.WriteEndElement();
		writer.WriteStartElement("/");
		WriteSimpleElement(writer, "/", ValueFormatter.anha(workbook.rnk()));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Trailing counterpart of WriteLeadingRaw: writes pew verbatim when present, and nothing
	/// otherwise.
	/// </summary>
	private void WriteTrailingRaw(XmlTextWriter writer)
	{
		if (workbook.rlh != null && workbook.rlh.pew != null)
		{
			writer.WriteRaw(workbook.rlh.pew);
		}
	}

	private void WriteStringValue(XmlTextWriter writer)
	{
		writer.WriteStartElement("/", null);
		writer.WriteStartElement("/", null);
		// WriteString escapes the text, unlike the WriteRaw calls above.
		writer.WriteString("/" + workbook.rnr());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteOptionalElement(XmlTextWriter writer)
	{
		if (context.ahok == null)
		{
			return;
		}
		writer.WriteStartElement("/", null);
		writer.WriteAttributeString("/", "/");
		writer.WriteEndElement();
	}

	private void WriteRowData(XmlTextWriter writer)
	{
		writer.WriteStartElement("/", null);
		if (workbook.roq() != null)
		{
			WriteItem(writer, workbook.roq(), true);
		}
		WriteSheetProperties(writer);
		WriteWorksheetElement(writer);
		WriteExtensionList(writer);
		if (workbook.roa())
		{
			WriteSimpleElement(writer, "/", "/");
		}
		else
		{
			WriteSimpleElement(writer, "/", "/");
		}
		WriteSimpleElement(writer, "/", ValueFormatter.anfl(workbook.rnz()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// The four property blocks are written only when some record passes HasVisibleCells. Margins,
	/// page setup and header/footer each also skip themselves when their model is null.
	/// </summary>
	private void WriteSheetProperties(XmlTextWriter writer)
	{
		if (!HasVisibleCells())
		{
			return;
		}
		WriteSheetViews(writer);
		WriteHeaderFooter(writer);
		WriteMargins(writer);
		WritePageSetup(writer);
	}

	private void WriteMargins(XmlTextWriter writer)
	{
		ElementModel model = workbook.rpw();
		if (model == null)
		{
			return;
		}
		writer.WriteStartElement("/", null);
		WriteShapeOptions(writer, model.oqu());
		writer.WriteEndElement();
	}

	private void WritePageSetup(XmlTextWriter writer)
	{
		ElementModel model = workbook.rpu();
		if (model == null)
		{
			return;
		}
		writer.WriteStartElement("/", null);
		WriteShapeOptions(writer, model.oqu());
		writer.WriteEndElement();
	}

	private void WriteHeaderFooter(XmlTextWriter writer)
	{
		FooterModel model = workbook.rpp();
		if (model == null)
		{
			return;
		}
		writer.WriteStartElement("/", null);
		WriteShapeOptions(writer, model.oqu());
		writer.WriteEndElement();
	}

	private void WriteSheetViews(XmlTextWriter writer)
	{
		writer.WriteStartElement("/", null);
		WriteSimpleElement(writer, "/", ValueFormatter.anha(workbook.rqc()));
		if (!workbook.rqd())
		{
			// Written only when rqd() is false.
			WriteSimpleElement(writer, "/", ValueFormatter.anfl(workbook.rqe()));
		}
		WriteSimpleElement(writer, "/", ValueFormatter.anha(workbook.rqa()));
		WriteSimpleElement(writer, "/", ValueFormatter.anha(workbook.rqh()));
		if (workbook.rph())
		{
			WriteSimpleElement(writer, "/", "/");
		}
		else
		{
			WriteSimpleElement(writer, "/", "/");
		}
		WriteSimpleElement(writer, "/", ValueFormatter.anfl(workbook.rqf()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns true at the first record whose aktm() passes CellFilter.ammp and is not Reserved. An
	/// empty collection returns false.
	/// </summary>
	private bool HasVisibleCells()
	{
		RecordCollection records = workbook.ron();
		for (int index = 0; index < records.Count; index++)
		{
			BiffRecord record = records.mjg(index);
			TokenKind2 kind = record.aktm();
			if (CellFilter.ammp(kind) && kind != TokenKind2.Reserved)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// When isTopLevel is true, an attribute element reflecting adwx() comes first. If adwx() is
	/// true the method stops there, so a nested call writes nothing at all for such an element.
	/// </summary>
	private void WriteItem(XmlTextWriter writer, TextElement2 element, bool isTopLevel)
	{
		if (isTopLevel)
		{
			WriteAttributeElement(writer, "/", "/", element.adwx() ? "/" : "/");
		}
		if (element.adwx())
		{
			return;
		}
		writer.WriteStartElement("/", null);
		if (element.adws() != null)
		{
			WriteDrawingObject(writer, element);
		}
		// The overlay flag needs both rjx() and rkc(), and the alternate format needs both rjd()
		// and rjf().
		bool isOverlay = element.rjx() && element.rkc();
		string format = "/";
		if (element.rjd() && element.rjf())
		{
			format = "/";
		}
		WriteBoundsElement(writer, element, format, true, isOverlay, element.rix());
		if (element.adwh)
		{
			if (element.adxc())
			{
				WriteSimpleElement(writer, "/", "/");
			}
			else
			{
				WriteSimpleElement(writer, "/", "/");
			}
		}
		WriteShapeOptions(writer, element.rkt());
		// Content is written only when rjs() is non-null and either there is no drawing object or
		// adxb() is non-null.
		if ((element.adws() == null || element.adxb() != null) && element.rjs() != null)
		{
			WriteContentElement(writer, element.__n2c624232cdd221771294dfbb(), false, element.adwn(), null);
		}
		writer.WriteEndElement();
	}
}
