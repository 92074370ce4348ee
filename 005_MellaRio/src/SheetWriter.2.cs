/*
 * Serializes a workbook model as one XML document: the root element, then a fixed run of child
 * sections, each written by its own method from the Workbook3 in book and the lists and tables
 * held by context. WriteDocument is the only entry point, and its call order sets the order of the
 * sections in the output. The sheet list, the active and selected sheet attributes and the local
 * sheet of each defined name all use context.absj and turn each PackageBuilder's one-based
 * SheetIndex into a zero-based position. Sheet ids are either reused from each sheet's llt data or
 * handed out in rising order, skipping ids that are already taken.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetWriter
{
	/// <summary>
	/// Set from context.absh by the constructor; every section writer reads its flags and values
	/// through book.afmz() and book.afnh().
	/// </summary>
	private Workbook3 book;

	/// <summary>
	/// Holds the ordered sheet list absj, the file entry table abso and the map abtg used by
	/// WriteExternalReferences.
	/// </summary>
	private Workbook5 context;

	internal SheetWriter(Workbook5 context)
	{
		this.context = context;
		book = context.absh;
	}

	/// <summary>
	/// Opens the document with a standalone declaration and writes the root element. It then writes
	/// the sections in this exact order, closes the root, ends the document and flushes the writer
	/// so buffered output reaches the underlying stream.
	/// </summary>
	internal void WriteDocument(XmlTextWriter writer)
	{
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement(RecordTableEnumerator.b("\u0011įά\u0007\u000fļάřù", 7));
		// Exactly one of the two root attributes is written, chosen by the static flag
		// ValueFormatter.anfe.
		if (!ValueFormatter.anfe)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("\u0011įά\u0007\u000fļάřù", 7), ValueFormatter.anfh);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("\u0007ûΡ", 7), ValueFormatter.anfg);
		}
		// Uses the four-argument overload (prefix, local name, null namespace, value) rather than
		// the two-argument one used elsewhere.
		writer.WriteAttributeString(RecordTableEnumerator.b("\u0011įά\u0007ĿũΛĪśαŢĸ", 7), RecordTableEnumerator.b("\u0011įά", 7), (string)null, RecordTableEnumerator.b("\u0011įά", 7));
		WriteFileVersion(writer);
		WriteFileSharing(writer);
		WriteWorkbookProperties(writer);
		WriteWorkbookProtection(writer);
		WriteBookViews(writer);
		WriteSheets(writer);
		WriteExternalReferences(writer);
		WriteDefinedNames(writer);
		WriteCalculationProperties(writer);
		WriteRawContent(writer);
		WriteFileEntries(writer);
		WriteExtensionList(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Writes nothing unless afmz().zqa() is true. One attribute depends on zrb(), while the user
	/// name and the last attribute are always written once the element is open.
	/// </summary>
	private void WriteFileSharing(XmlTextWriter writer)
	{
		if (!book.afmz().zqa())
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("\u000b´ςğĪśαŢĸ", 13));
		if (book.afmz().zrb())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("Ẫû̆ļŧϿíŨĭŪξ", 13), RecordTableEnumerator.b("ÌûΘ", 13));
		}
		string userName = book.afnh().tem();
		// A null name from tem() is replaced, so the attribute is never skipped.
		if (userName == null)
		{
			userName = RecordTableEnumerator.b("", 13);
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("Ẫû̆ĩŰξńŜŮ", 13), userName);
		// zrc() is cast to int before NumberFormatter.auan formats it.
		writer.WriteAttributeString(RecordTableEnumerator.b("Ļύΐ\u000bĭώŝĤŻß", 13), NumberFormatter.auan((int)book.afmz().zrc()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Needs afmk, huo and pfm to be non-null. It parses pfm through ElementChecker.baxm, rewrites
	/// matching attribute values on the elements returned by the tag and namespace search, and then
	/// emits the result.
	/// </summary>
	private void WriteExtensionList(XmlTextWriter writer)
	{
		if (book.afmk == null)
		{
			return;
		}
		if (book.afmk.huo == null || book.afmk.huo.pfm == null)
		{
			return;
		}
		XmlDocument xmlDocument = ElementChecker.baxm(book.afmk.huo.pfm);
		XmlNodeList nodes = xmlDocument.GetElementsByTagName(RecordTableEnumerator.b("ÀôϨĬŨιŨň", 16), RecordTableEnumerator.b("ÀôϨĬŨιŨň", 16));
		foreach (XmlNode item in nodes)
		{
			XmlElement element = (XmlElement)item;
			XmlAttribute xmlAttribute = ElementChecker.baxm(element, RecordTableEnumerator.b("", 16), ValueFormatter.anfi);
			// Elements that lack the looked-up attribute are left as they are.
			if (xmlAttribute == null)
			{
				continue;
			}
			foreach (ExtensionItem item2 in book.afmk.huo.pfh)
			{
				// The first ExtensionItem whose abri equals the attribute value wins because of
				// the break. With no match the value stays unchanged.
				if (item2.abri == xmlAttribute.Value)
				{
					xmlAttribute.Value = item2.abrj;
					break;
				}
			}
		}
		// WriteRaw copies the markup without escaping, so the text from baxo must already be
		// well-formed for the output to stay valid.
		writer.WriteRaw(ElementChecker.baxo(xmlDocument).OuterXml);
	}

	/// <summary>
	/// Copies pfl into the output verbatim and unescaped. It is skipped when afmk, huo or pfl is
	/// null.
	/// </summary>
	private void WriteRawContent(XmlTextWriter writer)
	{
		if (book.afmk == null || book.afmk.huo == null || book.afmk.huo.pfl == null)
		{
			return;
		}
		writer.WriteRaw(book.afmk.huo.pfl);
	}

	/// <summary>
	/// The element is always written, even when no attribute condition holds, so it may be empty.
	/// </summary>
	private void WriteCalculationProperties(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("ĿũΛĪśαŢĸ", 4));
		if (!book.afmz().zpv())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ĻĹ̎ĢŦιŖ", 4), book.afmz().zqk());
		}
		// The mode attribute is written only for modes other than Manual. In Manual mode a
		// different attribute is written, and only when zpv() is true.
		if (book.afmz().zqj() != PaneMode2.Manual)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("Ĵû̋ĥŬӾ", 4), ValueFormatter.anfl(book.afmz().zqj()));
		}
		else if (book.afmz().zpv())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		}
		if (book.afmz().zps())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		}
		// Both attributes are written only together, for Semiautomatic mode when zqn() is false.
		if (book.afmz().zqj() == PaneMode2.Semiautomatic && !book.afmz().zqn())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("Ļûί\fńϷŖł", 4), RecordTableEnumerator.b("Īû̔", 4));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		}
		if (book.afmz().zqd())
		{
			// Iteration settings appear only when zqd() is true. The count and the maximum change
			// are written with ToString() and no culture argument, so the current thread culture
			// formats them.
			writer.WriteAttributeString(RecordTableEnumerator.b("ĮĿ̌ıŤ", 4), RecordTableEnumerator.b("ĿÓΊ", 4));
			int iterationCount = book.afmz().zqf();
			writer.WriteAttributeString(RecordTableEnumerator.b("ÏĬ̎ÙŠ", 4), iterationCount.ToString());
			double maxChange = book.afmz().zqh();
			writer.WriteAttributeString(RecordTableEnumerator.b("Ļġ̙ÝŠҹŗ", 4), maxChange.ToString());
		}
		if (book.afmz().zqm())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one child per entry of context.absj, in list order. sheetId is passed by reference so
	/// each allocated id continues from the last one.
	/// </summary>
	private void WriteSheets(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("ĮŰʀĊŌоŁ", 18));
		int sheetId = 0;
		for (int i = 0; i < context.absj.Count; i++)
		{
			PackageBuilder sheet = (PackageBuilder)context.absj[i];
			writer.WriteStartElement(RecordTableEnumerator.b("ĮŰʀĊŌоŁ", 18));
			writer.WriteAttributeString(RecordTableEnumerator.b("ĮŰʀĊŌоŁ", 18), sheet.Workbook.lnd());
			string value = GetSheetId(ref sheetId, sheet.Workbook);
			writer.WriteAttributeString(RecordTableEnumerator.b("īŨώĦÁɩ", 18), value);
			// The state attribute is written only when lpa() is false, and its value depends on
			// lpb().
			if (!sheet.Workbook.lpa())
			{
				string state = RecordTableEnumerator.b("", 18);
				if (sheet.Workbook.lpb())
				{
					state = RecordTableEnumerator.b("", 18);
				}
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), state);
			}
			// The three-argument overload writes sheet.Title under a local name with a null
			// namespace.
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), (string)null, sheet.Title);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reuses the sheet's stored id whenever llt exists and either has entries in aynq.ayoo or a
	/// non-null ayoe. In that case ayoe is returned as is, which is null if only the ayoo count is
	/// positive. Otherwise it allocates a new id and advances lastId: with lastId 0 and ids 1 and 2
	/// already stored on other sheets, it returns the text for 3 and lastId becomes 3.
	/// </summary>
	private string GetSheetId(ref int lastId, Workbook2 sheet)
	{
		if (sheet.llt != null && (sheet.llt.aynq.ayoo.Count > 0 || sheet.llt.ayoe != null))
		{
			return sheet.llt.ayoe;
		}
		lastId = NextFreeSheetId(lastId);
		return ValueFormatter.anha(lastId);
	}

	/// <summary>
	/// Probes upward one id at a time from lastId + 1 until IsSheetIdUsed reports a free one.
	/// </summary>
	private int NextFreeSheetId(int lastId)
	{
		int id = lastId + 1;
		while (IsSheetIdUsed(id))
		{
			id++;
		}
		return id;
	}

	/// <summary>
	/// Returns false whenever afmk is null, so no stored ids are reserved in that case. Otherwise
	/// it compares the anha text of id with ayoe on each sheet from afnh() that passes the same
	/// test GetSheetId uses for reuse.
	/// </summary>
	private bool IsSheetIdUsed(int id)
	{
		if (book.afmk == null)
		{
			return false;
		}
		foreach (Workbook2 sheet in book.afnh())
		{
			if (sheet.llt == null)
			{
				continue;
			}
			if (sheet.llt.aynq.ayoo.Count <= 0 && sheet.llt.ayoe == null)
			{
				continue;
			}
			if (sheet.llt.ayoe == ValueFormatter.anha(id))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Writes an outer element and one inner element. Five flag attributes are conditional, the
	/// four position and size attributes from zrn, zrq, zqi and zrv are always written, and zqo is
	/// written only when it differs from 600.
	/// </summary>
	private void WriteBookViews(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("īŨώĦÁɩ", 0));
		writer.WriteStartElement(RecordTableEnumerator.b("īŨώĦÁɩ", 0));
		if (book.afmz().zpt())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		if (book.afmz().zrf())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		if (!book.afmz().zpw())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		if (!book.afmz().zpq())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		if (!book.afmz().zpu())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("ÎųˁĂŔı", 0), ValueFormatter.anha(book.afmz().zrn()));
		writer.WriteAttributeString(RecordTableEnumerator.b("Ίũˆ", 0), ValueFormatter.anha(book.afmz().zrq()));
		writer.WriteAttributeString(RecordTableEnumerator.b("ÎŰʉĎğ", 0), ValueFormatter.anha(book.afmz().zqi()));
		writer.WriteAttributeString(RecordTableEnumerator.b("ÌŰʈı", 0), ValueFormatter.anha(book.afmz().zrv()));
		if (book.afmz().zqo() != 600)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ÎŰʨ\u001eíʑ˂ʐ", 0), ValueFormatter.anha(book.afmz().zqo()));
		}
		// A tdm() of 0 means no attribute. Otherwise the first sheet whose lof() matches gives its
		// zero-based position; for example, SheetIndex 3 is written as 2.
		if (book.afnh().tdm() != 0)
		{
			for (int i = 0; i < context.absj.Count; i++)
			{
				PackageBuilder sheet = (PackageBuilder)context.absj[i];
				if (sheet.Workbook.lof() != book.afnh().tdm())
				{
					continue;
				}
				writer.WriteAttributeString(RecordTableEnumerator.b("īŨˊĈŌĴŻ", 0), ValueFormatter.anha(sheet.SheetIndex - 1));
				break;
			}
		}
		// Any tck() of zero or more is looked up. This loop has no break, so it writes once for
		// each matching sheet.
		if (book.afnh().tck() >= 0)
		{
			for (int j = 0; j < context.absj.Count; j++)
			{
				PackageBuilder sheet2 = (PackageBuilder)context.absj[j];
				if (sheet2.Workbook.lof() == book.afnh().tck())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("ÎŰʀĊŌоŁ", 0), ValueFormatter.anha(sheet2.SheetIndex - 1));
				}
			}
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one empty element carrying the entry's name and value attributes.
	/// </summary>
	private void WriteFileEntry(XmlTextWriter writer, string name, string value)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("˶ˊˤˈ˙ˊˤˈ˙", 13));
		writer.WriteAttributeString(RecordTableEnumerator.b("˶ˊˤˈ˙ˊˤˈ˙", 13), name);
		writer.WriteAttributeString(RecordTableEnumerator.b("˶ˊˤˈ˙˰ˍ˥˔", 13), value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// When afmk and abso are both absent, or afmk has no pfi entries and abso is null, nothing is
	/// written. Otherwise the pfi entries come first in list order, followed by abso entries whose
	/// key is not IsDirty, in Hashtable enumeration order, which is unspecified.
	/// </summary>
	private void WriteFileEntries(XmlTextWriter writer)
	{
		if ((book.afmk == null || book.afmk.huo.pfi.Count == 0) && context.abso == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("ĿôŤπŵΚ", 15));
		if (book.afmk != null)
		{
			ArrayList entries = book.afmk.huo.pfi;
			for (int i = 0; i < entries.Count; i++)
			{
				FileEntry entry = (FileEntry)entries[i];
				WriteFileEntry(writer, entry.asbs, entry.asbu);
			}
		}
		Hashtable table = context.abso;
		if (table != null)
		{
			foreach (ColumnTable key in table.Keys)
			{
				if (key.IsDirty)
				{
					continue;
				}
				FileEntry entry2 = (FileEntry)table[key];
				WriteFileEntry(writer, entry2.asbs, entry2.asbu);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// When zqc() returns null, fixed raw text is emitted in place of the element. Otherwise each
	/// of the five attributes is written only when its yit through yix value is non-null.
	/// </summary>
	private void WriteFileVersion(XmlTextWriter writer)
	{
		HeaderFooter version = book.afmz().zqc();
		if (version == null)
		{
			writer.WriteRaw(RecordTableEnumerator.b("", 16));
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("ĶŠߑϿŏә", 16));
		if (version.yit != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), version.yit);
		}
		if (version.yiu != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), version.yiu);
		}
		if (version.yiv != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), version.yiv);
		}
		if (version.yiw != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), version.yiw);
		}
		if (version.yix != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), version.yix);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the element only when tdz() or tbp() is true. The tea() attribute is written only
	/// when it is nonzero and is formatted by NumberFormatter.auaq.
	/// </summary>
	private void WriteWorkbookProtection(XmlTextWriter writer)
	{
		if (!book.afnh().tdz() && !book.afnh().tbp())
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("ŊŏĆĪĔŤőŝŝ", 17));
		if (book.afnh().tea() != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ģƜĎĘ", 17), NumberFormatter.auaq((int)book.afnh().tea()));
		}
		if (book.afnh().tdz())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ŇŔĊĭĎ", 17), RecordTableEnumerator.b("", 17));
		}
		if (book.afnh().tbp())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The theme, privacy and update values come from afmk.huo, and all stay null when afmk is
	/// null, which leaves their attributes out. codeName always comes from afnh().tbq(). The
	/// element itself is always written.
	/// </summary>
	private void WriteWorkbookProperties(XmlTextWriter writer)
	{
		string themeVersion = null;
		string codeName = book.afnh().tbq();
		string filterPrivacy = null;
		string defaultThemeVersion = null;
		string updateLinks = null;
		if (book.afmk != null)
		{
			FontAttributes attributes = book.afmk.huo;
			themeVersion = attributes.pfc;
			filterPrivacy = attributes.pfd;
			defaultThemeVersion = attributes.pff;
			updateLinks = attributes.pfg;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("ºżŭĭŸƵԨ", 8));
		if (book.afmz().zpp())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ÛÚĹø", 8), RecordTableEnumerator.b("Ʋż", 8));
		}
		if (defaultThemeVersion != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), defaultThemeVersion);
		}
		if (codeName != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), codeName);
		}
		if (filterPrivacy != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), filterPrivacy);
		}
		if (book.afnh().taw())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		}
		if (book.afnh().tay())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		}
		if (updateLinks != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), updateLinks);
		}
		// themeVersion is also suppressed whenever book.afnx() is true.
		if (themeVersion != null && !book.afnx())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), themeVersion);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// tdb() is fetched before the context.abuq() check, and nothing is written when that check
	/// fails.
	/// </summary>
	private void WriteExternalReferences(XmlTextWriter writer)
	{
		RecordCollection3 entries = book.afnh().tdb();
		if (!context.abuq())
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 5));
		for (int i = 0; i < entries.Count; i++)
		{
			SheetEntry entry = entries.ajxj(i);
			string text = entry.aoim();
			// Entries whose aoim() text is null or only whitespace produce no child.
			if (text == null || text.Trim().Length == 0)
			{
				continue;
			}
			// Only the Shared, Normal and Array kinds produce a reference. Their id is looked up
			// in abtg with the entry as key, and the string cast yields null when the key is
			// missing.
			if (entry.aoig() == CellKind5.Shared || entry.aoig() == CellKind5.Normal || entry.aoig() == CellKind5.Array)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 5));
				string id = (string)context.abtg[entry];
				writer.WriteAttributeString(RecordTableEnumerator.b("Űŧüź¿ļʂ", 5), (string)null, id);
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The container is always written. It holds the names from afnh().tbi() that survive the
	/// filters below, followed by the names from WriteDocumentNames.
	/// </summary>
	private void WriteDefinedNames(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("ºżŁİŷμӾ", 2));
		foreach (AreaReference name in book.afnh().tbi())
		{
			if (name.aadl() == ValueKind5.Internal)
			{
				continue;
			}
			string formula = name.aaed();
			// A formula needs at least two characters, because its first character is dropped; for
			// example, "xA1" becomes "A1".
			if (formula == null || formula.Length <= 1)
			{
				continue;
			}
			formula = formula.Substring(1);
			if (formula.Equals(RecordTableEnumerator.b("", 2)))
			{
				formula = RecordTableEnumerator.b("", 2);
			}
			// Global names whose trimmed formula starts with the given prefix are left out.
			if (name.aadl() == ValueKind5.Global && formula.StartsWith(RecordTableEnumerator.b("", 2)))
			{
				continue;
			}
			int localSheetId = -1;
			// aaej() is one-based: aaej() - 1 is compared with lof(), and the match's SheetIndex -
			// 1 becomes localSheetId. With no match, localSheetId stays -1 and the attribute is
			// omitted.
			if (name.aaej() != 0)
			{
				for (int i = 0; i < context.absj.Count; i++)
				{
					PackageBuilder sheet = (PackageBuilder)context.absj[i];
					if (name.aaej() - 1 == sheet.Workbook.lof())
					{
						localSheetId = sheet.SheetIndex - 1;
						break;
					}
				}
			}
			string nameText = name.aadz();
			// The name is replaced on a case-insensitive match against three values, and only the
			// first matching branch applies.
			if (string.Compare(nameText, RecordTableEnumerator.b("", 2), true) == 0)
			{
				nameText = RecordTableEnumerator.b("", 2);
			}
			else if (string.Compare(nameText, RecordTableEnumerator.b("", 2), true) == 0)
			{
				nameText = RecordTableEnumerator.b("", 2);
			}
			else if (string.Compare(nameText, RecordTableEnumerator.b("", 2), true) == 0)
			{
				nameText = RecordTableEnumerator.b("", 2);
			}
			// When aacw is non-null, pfq becomes the comment and pfp the description.
			if (name.aacw != null)
			{
				WriteDefinedName(writer, nameText, localSheetId, formula, name.aaeh(), name.aacw.pfq, name.aacw.pfp, name.aadv());
			}
			else
			{
				WriteDefinedName(writer, nameText, localSheetId, formula, name.aaeh(), null, null, name.aadv());
			}
		}
		WriteDocumentNames(writer);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Adds one defined name per pfk item, inside the element WriteDefinedNames opened. Each name's
	/// sheet is found by reference equality between Owner and sheet.Workbook, and is -1 when Owner
	/// is null or has no match.
	/// </summary>
	private void WriteDocumentNames(XmlTextWriter writer)
	{
		if (book.afmk == null || book.afmk.huo.pfk.Count == 0)
		{
			return;
		}
		ArrayList items = book.afmk.huo.pfk;
		for (int i = 0; i < items.Count; i++)
		{
			int sheetIndex = -1;
			DocumentInfo info = (DocumentInfo)items[i];
			if (info.Owner != null)
			{
				for (int j = 0; j < context.absj.Count; j++)
				{
					PackageBuilder sheet = (PackageBuilder)context.absj[j];
					if ((object)info.Owner == (object)sheet.Workbook)
					{
						sheetIndex = sheet.SheetIndex - 1;
						break;
					}
				}
			}
			// Subtitle becomes the formula text. These names are never hidden and never carry a
			// function group.
			WriteDefinedName(writer, info.Caption, sheetIndex, info.Subtitle, false, info.Note, info.Tag, null);
		}
	}

	/// <summary>
	/// A localSheetId of -1 omits the sheet attribute, and each null optional string omits its
	/// attribute. The formula goes out through WriteString, which escapes markup characters, so
	/// "A1&lt;B1" is written as "A1&amp;lt;B1".
	/// </summary>
	private void WriteDefinedName(XmlTextWriter writer, string name, int localSheetId, string formula, bool hidden, string comment, string description, string functionGroup)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("Ǿɂ̨\u0361ϊϋǃǡȱȸ\u03bcϔ&&", 3));
		writer.WriteAttributeString(RecordTableEnumerator.b("Ǿɂ̨\u0361ϊϋ", 3), name);
		if (localSheetId != -1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ΆȘȦȃȚ", 3), ValueFormatter.anha(localSheetId));
		}
		if (hidden)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ɾ́˨Šϔϑ̾ͅʐʐή", 3), RecordTableEnumerator.b("*,", 3));
		}
		if (comment != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ϋͿ̨˕ОϑͅˆΛªˡͣŻ", 3), comment);
		}
		if (description != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("όͻų˙ϞѐͅˆΛªˡͣŻ", 3), description);
		}
		if (functionGroup != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ϓͻ̱˕ϞϞϘ\u0388ˆnˡͣ\t", 3), functionGroup);
		}
		writer.WriteString(formula);
		writer.WriteEndElement();
	}
}
