/*
 * Writes one workbook-level XML document to an XmlTextWriter. It opens a standalone document and a
 * root element whose namespace attribute depends on XmlHelper.alno, then emits a fixed sequence of
 * child sections, each produced by one private method. Data comes from the StyleSheet taken from
 * the ExportContext2, mostly through its adyz() and adzh() accessors and the optional adyk.hlo
 * block, and from the context's sheet list aajv and its aaka and aaks tables. Sheet ids come from
 * a running counter that skips ids already stored on records. Some sections are left out when
 * their source flags or data are absent, and some stored fragments are copied through WriteRaw
 * without any checks.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class WorksheetXmlWriter2
	{
		/// <summary>
		/// Reads context.aajt once and keeps it, so every method uses this one style sheet even if
		/// the context's value is replaced after construction.
		/// </summary>
		internal WorksheetXmlWriter2(ExportContext2 context)
		{
			this.context = context;
			this.styleSheet = context.aajt;
		}

		/// <summary>
		/// The order of these calls is the order of the root's child elements in the output, so
		/// moving a call moves that section in the document. Flush pushes buffered output to the
		/// stream but leaves the writer open for the caller.
		/// </summary>
		internal void WriteWorksheet(XmlTextWriter writer)
		{
			writer.WriteStartDocument(true);
			writer.WriteStartElement(RecordTableEnumerator.b("俀䋖缘犚绞砜心猢路", 3));
			if (!XmlHelper.alno)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("倀帞伂许㌄䴆", 3), XmlHelper.alnr);
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("倀帞伂许㌄䴆", 3), XmlHelper.alnq);
			}
			// This is the (prefix, localName, ns, value) overload with a null namespace, so the
			// writer emits a prefixed attribute declaration on the root.
			writer.WriteAttributeString(RecordTableEnumerator.b("倀带圂億崆洈䰊嵌匎", 3), RecordTableEnumerator.b("倀带圂億崆洈䰊嵌匎", 3), null, RecordTableEnumerator.b("倀带圂億崆洈䰊嵌匎", 3));
			this.WriteVersionInfo(writer);
			this.WriteSharingInfo(writer);
			this.WriteProperties(writer);
			this.WriteProtection(writer);
			this.WriteViews(writer);
			this.WriteSheets(writer);
			this.WriteExternalReferences(writer);
			this.WriteDefinedNames(writer);
			this.WriteCalculation(writer);
			this.WriteRawBlock(writer);
			this.WriteEntryList(writer);
			this.WriteExtensions(writer);
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}

		/// <summary>
		/// The whole element is skipped when adyz().yhr() is false. When it is written, the text
		/// attribute falls back to a fixed string if shx() returns null, and the yit() value is
		/// cast to int and formatted by NumberFormatter.ased.
		/// </summary>
		private void WriteSharingInfo(XmlTextWriter writer)
		{
			if (!this.styleSheet.adyz().yhr())
			{
				return;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("䤀猂缄猆缈缊缌缎缐缒缔编", 13));
			if (this.styleSheet.adyz().yis())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("䤀猂缄猆缈缊缌缎缐缒缔编", 13), RecordTableEnumerator.b("䤀猂缄猆缈缊缌缎缐缒缔编", 13));
			}
			string text = this.styleSheet.adzh().shx();
			if (text == null)
			{
				text = RecordTableEnumerator.b("䤀猂缄猆缈缊缌缎缐缒缔编", 13);
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("䤀猂缄猆缈缊缌缎缐缒缔编", 13), text);
			writer.WriteAttributeString(RecordTableEnumerator.b("䤀猂缄猆缈缊缌缎缐缒缔编", 13), NumberFormatter.ased((int)this.styleSheet.adyz().yit()));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Runs only when adyk, adyk.hlo and hlo.oli are all non-null. The stored fragment is
		/// parsed with NodeChecks.ayyq, and the matched attribute on each selected element has its
		/// value remapped through hlo.olc. The result of NodeChecks.ayys is then written raw, so it
		/// must already be well-formed XML.
		/// </summary>
		private void WriteExtensions(XmlTextWriter writer)
		{
			if (this.styleSheet.adyk != null)
			{
				if (this.styleSheet.adyk.hlo != null)
				{
					if (this.styleSheet.adyk.hlo.oli != null)
					{
						XmlDocument xmlDocument = NodeChecks.ayyq(this.styleSheet.adyk.hlo.oli);
						XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName(RecordTableEnumerator.b("猄紆缈缊㴌綎瀐簒篔", 10), RecordTableEnumerator.b("猄紆缈缊㴌綎瀐簒篔", 10));
						foreach (object obj in elementsByTagName)
						{
							XmlNode xmlNode = (XmlNode)obj;
							XmlElement xmlElement = (XmlElement)xmlNode;
							XmlAttribute xmlAttribute = NodeChecks.ayyq(xmlElement, RecordTableEnumerator.b("猄紆缈缊㴌綎瀐簒篔", 10), XmlHelper.alns);
							if (xmlAttribute != null)
							{
								// Linear search over the FormatEntry list, where the first entry
								// whose aaiu equals the attribute value supplies the replacement
								// aaiv. Values with no match are left as they were.
								foreach (object item in this.styleSheet.adyk.hlo.olc)
								{
									FormatEntry entry = (FormatEntry)item;
									if (entry.aaiu == xmlAttribute.Value)
									{
										xmlAttribute.Value = entry.aaiv;
										break;
									}
								}
							}
						}
						writer.WriteRaw(NodeChecks.ayys(xmlDocument).OuterXml);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Copies hlo.olh verbatim at this point in the root. WriteRaw does no escaping, so
		/// whatever the string holds goes into the output as it is.
		/// </summary>
		private void WriteRawBlock(XmlTextWriter writer)
		{
			if (this.styleSheet.adyk == null || this.styleSheet.adyk.hlo == null)
			{
				return;
			}
			if (this.styleSheet.adyk.hlo.olh != null)
			{
				writer.WriteRaw(this.styleSheet.adyk.hlo.olh);
			}
		}

		/// <summary>
		/// The element is always written, but every attribute is conditional, so with all flags off
		/// it comes out empty.
		/// </summary>
		private void WriteCalculation(XmlTextWriter writer)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13));
			if (!this.styleSheet.adyz().yhm())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), this.styleSheet.adyz().yib());
			}
			// A non-default yia() is written through XmlHelper.alnv. Only when it is the default
			// and yhm() is true is the fixed value used instead, so at most one of these two
			// attributes appears.
			if (this.styleSheet.adyz().yia() != default(VisibilityState))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), XmlHelper.alnv(this.styleSheet.adyz().yia()));
			}
			else if (this.styleSheet.adyz().yhm())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13));
			}
			if (this.styleSheet.adyz().yhj())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13));
			}
			// The pair is written only for VeryHidden with yie() false. Other non-default states
			// get only the attribute written above.
			if (this.styleSheet.adyz().yia() == VisibilityState.VeryHidden && !this.styleSheet.adyz().yie())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13));
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13));
			}
			// When yhu() is on, a flag and two numeric settings are written together: the int from
			// yhw() and the double from yhy(), each through ToString().
			if (this.styleSheet.adyz().yhu())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13));
				int count = this.styleSheet.adyz().yhw();
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), count.ToString());
				double delta = this.styleSheet.adyz().yhy();
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), delta.ToString());
			}
			if (this.styleSheet.adyz().yid())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13), RecordTableEnumerator.b("爀簒簔簖瀘簚簜䴞簠详", 13));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one child per entry of context.aajv, in list order. num carries the last
		/// generated id from one iteration to the next by reference, so generated ids keep rising
		/// across the loop.
		/// </summary>
		private void WriteSheets(XmlTextWriter writer)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("簀簽簉纀簋簇簝簧簩砫簝簙簧簫", 14));
			int num = 0;
			for (int i = 0; i < this.context.aajv.Count; i++)
			{
				SheetPartWriter sheet = (SheetPartWriter)this.context.aajv[i];
				writer.WriteStartElement(RecordTableEnumerator.b("簀簽簉纀簋簇簝簧簩砫簝簙簧簫", 14));
				writer.WriteAttributeString(RecordTableEnumerator.b("簀簽簉纀簋簇簝簧簩砫簝簙簧簫", 14), sheet.Workbook.kuo());
				string text2 = this.GetSheetId(ref num, sheet.Workbook);
				writer.WriteAttributeString(RecordTableEnumerator.b("簀簽簉纀簋簇簝簧簩砫簝簙簧簫", 14), text2);
				// The state attribute is omitted when kwk() is true. Otherwise its value is one of
				// two fixed strings, chosen by kwl().
				if (!sheet.Workbook.kwk())
				{
					string text = RecordTableEnumerator.b("簀簽簉纀簋簇簝簧簩砫簝簙簧簫", 14);
					if (sheet.Workbook.kwl())
					{
						text = RecordTableEnumerator.b("簀簽簉纀簋簇簝簧簩砫簝簙簧簫", 14);
					}
					writer.WriteAttributeString(RecordTableEnumerator.b("簀簽簉纀簋簇簝簧簩砫簝簙簧簫", 14), text);
				}
				// This is the (localName, ns, value) overload with a null namespace, and it
				// carries the sheet's Title.
				writer.WriteAttributeString(RecordTableEnumerator.b("簀簽簉纀簋簇簝簧簩砫簝簙簧簫", 14), null, sheet.Title);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reuses the record's stored id (kte.awqn) whenever kte has awqx entries or a non-null
		/// awqn. Otherwise it advances lastId to the next id no record has stored. For example,
		/// with lastId 0 and stored ids "1" and "2", it returns alpk(3) and leaves lastId at 3.
		/// Stored ids never move the counter; they are only skipped.
		/// </summary>
		private string GetSheetId(ref int lastId, RecordContext record)
		{
			if (record.kte != null && (record.kte.awpz.awqx.Count > 0 || record.kte.awqn != null))
			{
				return record.kte.awqn;
			}
			lastId = this.NextFreeSheetId(lastId);
			return XmlHelper.alpk(lastId);
		}

		/// <summary>
		/// Starts at lastId + 1 and counts up until IsSheetIdUsed reports the id free. Each probe
		/// scans every record, so the cost grows with sheets times records.
		/// </summary>
		private int NextFreeSheetId(int lastId)
		{
			int i = lastId + 1;
			while (this.IsSheetIdUsed(i))
			{
				i++;
			}
			return i;
		}

		/// <summary>
		/// Uses the same test as GetSheetId, so only ids that GetSheetId would reuse count as
		/// taken. A match requires awqn to equal the alpk text of the id exactly. When adyk is null
		/// the records are not examined and every id is reported free.
		/// </summary>
		private bool IsSheetIdUsed(int id)
		{
			if (this.styleSheet.adyk != null)
			{
				foreach (RecordContext record in this.styleSheet.adzh())
				{
					if (record.kte == null)
					{
						continue;
					}
					if (record.kte.awpz.awqx.Count > 0 || record.kte.awqn != null)
					{
						if (record.kte.awqn == XmlHelper.alpk(id))
						{
							return true;
						}
					}
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Writes two nested elements, and all attributes go on the inner one. Each flag attribute
		/// is written only when its condition holds, while the four alpk-formatted numbers are
		/// written every time.
		/// </summary>
		private void WriteViews(XmlTextWriter writer)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2));
			writer.WriteStartElement(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2));
			if (this.styleSheet.adyz().yhk())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2));
			}
			if (this.styleSheet.adyz().yiw())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2));
			}
			if (!this.styleSheet.adyz().yhn())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2));
			}
			if (!this.styleSheet.adyz().yhh())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2));
			}
			if (!this.styleSheet.adyz().yhl())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2));
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), XmlHelper.alpk(this.styleSheet.adyz().yje()));
			writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), XmlHelper.alpk(this.styleSheet.adyz().yjh()));
			writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), XmlHelper.alpk(this.styleSheet.adyz().yhz()));
			writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), XmlHelper.alpk(this.styleSheet.adyz().yjm()));
			// 600 is treated as the value that needs no attribute, so the attribute appears only
			// for other values.
			if (this.styleSheet.adyz().yif() != 600)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), XmlHelper.alpk(this.styleSheet.adyz().yif()));
			}
			// sgx() of 0 means no attribute. Otherwise the first sheet whose kvq() equals it
			// supplies afxt minus one; for example, afxt 3 is written as 2.
			if (this.styleSheet.adzh().sgx() != 0)
			{
				for (int i = 0; i < this.context.aajv.Count; i++)
				{
					SheetPartWriter sheet = (SheetPartWriter)this.context.aajv[i];
					if (sheet.Workbook.kvq() == this.styleSheet.adzh().sgx())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), XmlHelper.alpk(sheet.afxt - 1));
						break;
					}
				}
			}
			// Unlike the check above, this test accepts 0. The loop has no break, so it writes for
			// every sheet whose kvq() equals sfv().
			if (this.styleSheet.adzh().sfv() >= 0)
			{
				for (int j = 0; j < this.context.aajv.Count; j++)
				{
					SheetPartWriter sheet2 = (SheetPartWriter)this.context.aajv[j];
					if (sheet2.Workbook.kvq() == this.styleSheet.adzh().sfv())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("帀稂笄簆簈簊簌簎笐笒簶簘簚簜笐", 2), XmlHelper.alpk(sheet2.afxt - 1));
					}
				}
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one element holding the two given strings as its two attributes, in that order.
		/// </summary>
		private void WriteEntry(XmlTextWriter writer, string first, string second)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("猀笊笖簊笎猐猒", 4));
			writer.WriteAttributeString(RecordTableEnumerator.b("猀笊笖簊笎猐猒", 4), first);
			writer.WriteAttributeString(RecordTableEnumerator.b("猀笊笖簊笎猐猒", 4), second);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The element is left out only when there are no stored ole entries and context.aaka is
		/// null. A non-null but empty aaka still produces an empty element.
		/// </summary>
		private void WriteEntryList(XmlTextWriter writer)
		{
			bool hasEntries = this.styleSheet.adyk != null && this.styleSheet.adyk.hlo.ole.Count != 0;
			if (!hasEntries && this.context.aaka == null)
			{
				return;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("简笪笩笫契唳笯笯怱笳笵笷笹", 11));
			if (this.styleSheet.adyk != null)
			{
				// Stored entries from hlo.ole are written first, then entries from aaka.
				foreach (DefinedName2 entry in this.styleSheet.adyk.hlo.ole)
				{
					this.WriteEntry(writer, entry.aqgi, entry.aqgk);
				}
			}
			if (this.context.aaka != null)
			{
				foreach (object obj in this.context.aaka.Keys)
				{
					Anchor anchor = (Anchor)obj;
					// Anchors whose akma flag is set are skipped. The value stored under each
					// remaining anchor key is written as a DefinedName2 pair.
					if (!anchor.akma)
					{
						DefinedName2 entry2 = (DefinedName2)this.context.aaka[anchor];
						this.WriteEntry(writer, entry2.aqgi, entry2.aqgk);
					}
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// When yht() is null, a fixed fragment is written raw and nothing is opened on the writer.
		/// Otherwise each of the five HeaderFooter fields becomes an attribute only when it is
		/// non-null.
		/// </summary>
		private void WriteVersionInfo(XmlTextWriter writer)
		{
			HeaderFooter info = this.styleSheet.adyz().yht();
			if (info == null)
			{
				string text = RecordTableEnumerator.b("簙簛簝简簟洡簥簥簧簩簫簭簯简簱簳簵簷笅簹笻第笽笿笡笃笅章笉笋笍", 10);
				writer.WriteRaw(text);
				return;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("简笙笛笝笟笡笣笥笧洩笫笭笯洱", 10));
			if (info.xbc != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("簙簛簝简簟洡簥簥簧簩簫簭簯简簱簳簵簷笅簹笻第笽笿笡笃笅章笉笋笍", 10), info.xbc);
			}
			if (info.xbd != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("簙簛簝简簟洡簥簥簧簩簫簭簯简簱簳簵簷笅簹笻第笽笿笡笃笅章笉笋笍", 10), info.xbd);
			}
			if (info.xbe != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("簙簛簝简簟洡簥簥簧簩簫簭簯简簱簳簵簷笅簹笻第笽笿笡笃笅章笉笋笍", 10), info.xbe);
			}
			if (info.xbf != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("簙簛簝简簟洡簥簥簧簩簫簭簯简簱簳簵簷笅簹笻第笽笿笡笃笅章笉笋笍", 10), info.xbf);
			}
			if (info.xbg != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("簙簛簝简簟洡簥簥簧簩簫簭簯简簱簳簵簷笅簹笻第笽笿笡笃笅章笉笋笍", 10), info.xbg);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Written only when shk() or sfa() is true. The numeric attribute from shl() is formatted
		/// by NumberFormatter.aseg and is omitted when it is zero.
		/// </summary>
		private void WriteProtection(XmlTextWriter writer)
		{
			if (!this.styleSheet.adzh().shk() && !this.styleSheet.adzh().sfa())
			{
				return;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("精第俽笽笿传笩做笳發笷注吐笽傽", 18));
			if (this.styleSheet.adzh().shl() != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("精第俽笽笿传笩做笳發笷注吐笽傽", 18), NumberFormatter.aseg((int)this.styleSheet.adzh().shl()));
			}
			if (this.styleSheet.adzh().shk())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("精第俽笽笿传笩做笳發笷注吐笽傽", 18), RecordTableEnumerator.b("精第俽笽笿传笩做笳發笷注吐笽傽", 18));
			}
			if (this.styleSheet.adzh().sfa())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("精第俽笽笿传笩做笳發笷注吐笽傽", 18), RecordTableEnumerator.b("精第俽笽笿传笩做笳發笷注吐笽傽", 18));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Four of the values come from adyk.hlo and stay null when adyk is absent; text2 comes
		/// from adzh().sfb(). Each one becomes an attribute only when it is non-null, in the fixed
		/// order below.
		/// </summary>
		private void WriteProperties(XmlTextWriter writer)
		{
			string text = null;
			string text2 = this.styleSheet.adzh().sfb();
			string text3 = null;
			string text4 = null;
			string text5 = null;
			if (this.styleSheet.adyk != null)
			{
				SheetInfo hlo = this.styleSheet.adyk.hlo;
				text = hlo.okx;
				text3 = hlo.oky;
				text4 = hlo.ola;
				text5 = hlo.olb;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19));
			if (this.styleSheet.adyz().yhg())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19), RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19));
			}
			if (text4 != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19), text4);
			}
			if (text2 != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19), text2);
			}
			if (text3 != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19), text3);
			}
			if (this.styleSheet.adzh().seg())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19), RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19));
			}
			if (this.styleSheet.adzh().sei())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19), RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19));
			}
			if (text5 != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19), text5);
			}
			// The okx value is also suppressed whenever adzx() is true, even if it is set.
			if (text != null && !this.styleSheet.adzx())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("繪縀纊絈緌綎結绒絔崖磘", 19), text);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns before writing anything when aamc() is false. Otherwise the element is written
		/// even if no item qualifies.
		/// </summary>
		private void WriteExternalReferences(XmlTextWriter writer)
		{
			CellCollection items = this.styleSheet.adzh().sgm();
			if (!this.context.aamc())
			{
				return;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("嬀紂習縄缆絈缊簌簎結缒絔紖絘漚缞締絢紤緦紨編緪緬緮給绰緲練緶絺", 7));
			for (int i = 0; i < items.Count; i++)
			{
				ElementBuilder item = items.aigs(i);
				string text2 = item.amom();
				// Items whose amom() is null, empty or whitespace-only are skipped.
				if (text2 == null || text2.Trim().Length == 0)
				{
					continue;
				}
				ValueKind5 kind = item.amog();
				// Only Reference, Link and the default kind produce a child. The child's value is
				// looked up in context.aaks by the item itself.
				if (kind == ValueKind5.Reference || kind == default(ValueKind5) || kind == ValueKind5.Link)
				{
					writer.WriteStartElement(RecordTableEnumerator.b("嬀紂習縄缆絈缊簌簎結缒絔紖絘漚缞締絢紤緦紨編緪緬緮給绰緲練緶絺", 7));
					string text = (string)this.context.aaks[item];
					writer.WriteAttributeString(RecordTableEnumerator.b("嬀紂習縄缆絈缊簌簎結缒絔紖絘漚缞締絢紤緦紨編緪緬緮給绰緲練緶絺", 7), null, text);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The element is always written. Nodes from ses() come first, then the stored names from
		/// WriteStoredNames.
		/// </summary>
		private void WriteDefinedNames(XmlTextWriter writer)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12));
			foreach (object obj in this.styleSheet.adzh().ses())
			{
				ChunkNode node = (ChunkNode)obj;
				if (node.yvc() == HyperlinkKind.External)
				{
					continue;
				}
				string text2 = node.yvu();
				// Values of length 0 or 1 are skipped. The rest lose their first character, so a
				// five-character value keeps its last four.
				if (text2 == null || text2.Length <= 1)
				{
					continue;
				}
				text2 = text2.Substring(1);
				if (text2.Equals(RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12)))
				{
					text2 = RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12);
				}
				// Nodes of the default kind whose trimmed value starts with the fixed prefix are
				// not written.
				if (node.yvc() == default(HyperlinkKind) && text2.StartsWith(RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12)))
				{
					continue;
				}
				// -1 means no sheet scope. ywa() is one higher than the matching kvq(), so ywa() 0
				// means no scope and ywa() 3 matches the sheet whose kvq() is 2. The written index
				// is that sheet's afxt minus one.
				int num = -1;
				if (node.ywa() != 0)
				{
					for (int i = 0; i < this.context.aajv.Count; i++)
					{
						SheetPartWriter sheet = (SheetPartWriter)this.context.aajv[i];
						if (node.ywa() - 1 == sheet.Workbook.kvq())
						{
							num = sheet.afxt - 1;
							break;
						}
					}
				}
				// Each comparison ignores case (third argument true), and a name that matches one
				// of the three fixed strings is replaced by the corresponding fixed form.
				string text = node.yvq();
				if (string.Compare(text, RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12), true) == 0)
				{
					text = RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12);
				}
				else if (string.Compare(text, RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12), true) == 0)
				{
					text = RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12);
				}
				else if (string.Compare(text, RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12), true) == 0)
				{
					text = RecordTableEnumerator.b("繴縶綿綹縻閽缿线纁綃纅", 12);
				}
				// When yun is present, it supplies olm and oll for the two optional attributes.
				if (node.yun != null)
				{
					this.WriteDefinedName(writer, text, num, text2, node.yvy(), node.yun.olm, node.yun.oll, node.yvm());
				}
				else
				{
					this.WriteDefinedName(writer, text, num, text2, node.yvy(), null, null, node.yvm());
				}
			}
			this.WriteStoredNames(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes names stored in hlo.olg, read as MergeRange items. Their sheet scope is found by
		/// comparing xaz with each sheet's Workbook using ==, and it stays -1 if none matches. The
		/// hidden flag is always false and the last attribute is always left out.
		/// </summary>
		private void WriteStoredNames(XmlTextWriter writer)
		{
			if (this.styleSheet.adyk == null)
			{
				return;
			}
			if (this.styleSheet.adyk.hlo.olg.Count == 0)
			{
				return;
			}
			ArrayList names = this.styleSheet.adyk.hlo.olg;
			for (int i = 0; i < names.Count; i++)
			{
				int num = -1;
				MergeRange range = (MergeRange)names[i];
				if (range.xaz != null)
				{
					for (int j = 0; j < this.context.aajv.Count; j++)
					{
						SheetPartWriter sheet = (SheetPartWriter)this.context.aajv[j];
						if (range.xaz == sheet.Workbook)
						{
							num = sheet.afxt - 1;
							break;
						}
					}
				}
				this.WriteDefinedName(writer, range.xax, num, range.xay, false, range.xbb, range.xba, null);
			}
		}

		/// <summary>
		/// sheetIndex -1 leaves out the scope attribute, and each null string leaves out its
		/// attribute. The formula becomes the element's text through WriteString, which escapes
		/// markup characters.
		/// </summary>
		private void WriteDefinedName(XmlTextWriter writer, string name, int sheetIndex, string formula, bool hidden, string comment, string description, string extra)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("绶绝绮絢絤綦綨缄緮絢繐绚绔絢絢絢絢", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("绶绝绮絢絤綦綨缄緮絢繐绚绔絢絢絢絢", 14), name);
			if (sheetIndex != -1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("绶绝绮絢絤綦綨缄緮絢繐绚绔絢絢絢絢", 14), XmlHelper.alpk(sheetIndex));
			}
			if (hidden)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("绶绝绮絢絤綦綨缄緮絢繐绚绔絢絢絢絢", 14), RecordTableEnumerator.b("绶绝绮絢絤綦綨缄緮絢繐绚绔絢絢絢絢", 14));
			}
			if (comment != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("绶绝绮絢絤綦綨缄緮絢繐绚绔絢絢絢絢", 14), comment);
			}
			if (description != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("绶绝绮絢絤綦綨缄緮絢繐绚绔絢絢絢絢", 14), description);
			}
			if (extra != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("绶绝绮絢絤綦綨缄緮絢繐绚绔絢絢絢絢", 14), extra);
			}
			writer.WriteString(formula);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Cached from context.aajt in the constructor.
		/// </summary>
		private StyleSheet styleSheet;

		/// <summary>
		/// Supplies the sheet list aajv and the aaka and aaks lookups used while writing.
		/// </summary>
		private ExportContext2 context;
	}
}
