/*
 * Parses spreadsheet style markup from an XmlTextReader and turns it into the workbook's style
 * objects. ifl is the main entry point. It checks the root element and hands each child section to
 * a reader by local name. Most readers fill one of the private lists; some write straight into the
 * workbook. Only after the whole root is read does ifl call BuildStyles, which resolves the
 * integer indexes held by format records into those lists, creates bff objects and records in
 * book.wjh where each cell format was stored. ifk is a second entry point that reads only dxf
 * children; the static ᜀ readers and ifp are internal so other code can reuse font, color and
 * differential-format parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace MellaRio.Core.Spreadsheet.Collections
{
	/// <summary>
	/// Holds the lists filled by the section readers. They keep whatever the last reader left in
	/// them, and BuildStyles reads them by position.
	/// </summary>
	class spr៏
	{
		private btx book;
		private string namespaceUri;
		private zz workbook;
		/// <summary>
		/// Parsed font entries in document order; a list position is the font index that format
		/// records hold in ᜅ. It stays null if no font section was read.
		/// </summary>
		private ArrayList fonts;
		/// <summary>
		/// Can hold null entries, because ReadFills adds whatever ReadFill returns, including null.
		/// </summary>
		private ArrayList fills;
		/// <summary>
		/// Empty border elements are stored as blank objects, so list positions match the border
		/// indexes held in ᜇ.
		/// </summary>
		private ArrayList borders;
		/// <summary>
		/// A position i here is what a cell style's ᜁ and a cell format's ᜈ refer to. It may stay
		/// null, which BuildStyles treats as zero entries.
		/// </summary>
		private ArrayList styleFormats;
		private ArrayList cellFormats;
		private ArrayList cellStyles;

		/// <summary>
		/// Caches the object returned by book.wjd.ola(); ApplyDefaultColumnWidth fetches it again
		/// through the same call.
		/// </summary>
		internal spr៏(btx A_0)
		{
			book = A_0;
			workbook = book.wjd.ola();
		}

		/// <summary>
		/// Reads a root whose dxf children each go through ReadColors, skipping every other node.
		/// An empty root returns right after the namespace check.
		/// </summary>
		internal void ifk(XmlTextReader A_0)
		{
			ReadRootNamespace(A_0);
			if (A_0.IsEmptyElement)
			{
				return;
			}
			// Read steps from the root start tag to its first child; the loop ends on the root's
			// end tag, which is left unconsumed.
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element)
				{
					if (A_0.LocalName == "dxf")
					{
						ReadColors(A_0);
					}
					else
					{
						A_0.Skip();
					}
				}
				else
				{
					A_0.Skip();
				}
			}
		}

		/// <summary>
		/// Each section reader must leave the reader on the node after its own element, otherwise
		/// this loop would not advance. Unknown sections are skipped whole.
		/// </summary>
		internal void ifl(XmlTextReader A_0)
		{
			ReadRootNamespace(A_0);
			if (A_0.IsEmptyElement)
			{
				return;
			}
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType != XmlNodeType.Element)
				{
					A_0.Skip();
					continue;
				}
				string localName = A_0.LocalName;
				if (localName == RecordTableEnumerator.b("", 7))
				{
					ReadNumberFormats(A_0);
				}
				else if (localName == RecordTableEnumerator.b("", 7))
				{
					ReadFonts(A_0);
				}
				else if (localName == RecordTableEnumerator.b("", 7))
				{
					ReadFills(A_0);
				}
				else if (localName == RecordTableEnumerator.b("", 7))
				{
					ReadBorders(A_0);
				}
				else if (localName == RecordTableEnumerator.b("", 7))
				{
					ReadCellStyleFormats(A_0);
				}
				else if (localName == RecordTableEnumerator.b("", 7))
				{
					ReadCellFormats(A_0);
				}
				else if (localName == RecordTableEnumerator.b("", 7))
				{
					ReadCellStyles(A_0);
				}
				else if (localName == RecordTableEnumerator.b("", 7))
				{
					ReadDifferentialFormats(A_0);
				}
				else if (localName == "numFmt")
				{
					ReadTableStyles(A_0);
				}
				else if (localName == RecordTableEnumerator.b("", 7))
				{
					PreserveExtensionList(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			// Runs only after the loop, so every section is read before indexes between sections
			// are resolved. An empty root returns early and skips both steps.
			BuildStyles();
			ApplyDefaultColumnWidth();
		}

		/// <summary>
		/// ReadOuterXml returns the element's markup and moves past it, so the raw text is stored
		/// under blc.ᜄ and the caller's loop continues with the next sibling.
		/// </summary>
		private void PreserveExtensionList(XmlTextReader A_0)
		{
			book.wjd.okl.ᜍ.ᜀ(blc.ᜄ, (object)A_0.ReadOuterXml());
		}

		/// <summary>
		/// Sets workbook.jvs() from the numFmtId and formatCode attributes, then passes each
		/// numFmtId child to ReadTableStyle.
		/// </summary>
		private void ReadTableStyles(XmlTextReader A_0)
		{
			bnd tableStyles = workbook.jvs();
			tableStyles.ᜀ(A_0.GetAttribute("numFmtId"));
			tableStyles.ᜄ(A_0.GetAttribute("formatCode"));
			if (A_0.IsEmptyElement)
			{
				// An empty element has no end tag, so Skip moves past it and ReadEndElement must
				// not be called; the other readers follow the same rule.
				A_0.Skip();
				return;
			}
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "numFmtId")
				{
					ReadTableStyle(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Uses the numFmtId, name and val attributes to find an entry through jvs().ᜁ and jvs().ᜀ.
		/// It sets ᜀ from whether name is exactly Calibri and ᜁ from whether val is exactly 700; an
		/// absent attribute leaves that flag untouched.
		/// </summary>
		private void ReadTableStyle(XmlTextReader A_0)
		{
			axh tableStyle = null;
			string name = null;
			string pivot = null;
			string table = null;
			if (A_0.HasAttributes)
			{
				while (A_0.MoveToNextAttribute())
				{
					if (A_0.LocalName == "numFmtId")
					{
						name = A_0.Value;
					}
					else if (A_0.LocalName == "name")
					{
						pivot = A_0.Value;
					}
					else if (A_0.LocalName == "val")
					{
						table = A_0.Value;
					}
				}
				// MoveToElement returns from the attributes to the element, so IsEmptyElement and
				// Read below act on the element itself.
				A_0.MoveToElement();
			}
			if (name != null)
			{
				int index = workbook.jvs().ᜁ(name);
				tableStyle = workbook.jvs().ᜀ(index);
				if (pivot != null)
				{
					tableStyle.ᜀ(pivot == "Calibri");
				}
				if (table != null)
				{
					tableStyle.ᜁ(table == "700");
				}
			}
			// tableStyle is only assigned when numFmtId was present, so this check keeps the code
			// below from using a null entry.
			if (name == null || A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			tableStyle.ᜀ(new brl(tableStyle));
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "color")
				{
					ReadTableStyleElement(A_0, tableStyle);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Builds one ajn from the auto, rgb and indexed attributes and adds it to A_1.ᜂ(); without
		/// auto, nothing is added and the element is only skipped.
		/// </summary>
		private void ReadTableStyleElement(XmlTextReader A_0, axh A_1)
		{
			string type = null;
			string size = null;
			string formatId = null;
			if (A_0.HasAttributes)
			{
				while (A_0.MoveToNextAttribute())
				{
					if (A_0.LocalName == "auto")
					{
						type = A_0.Value;
					}
					else if (A_0.LocalName == "rgb")
					{
						size = A_0.Value;
					}
					else if (A_0.LocalName == "indexed")
					{
						formatId = A_0.Value;
					}
				}
				A_0.MoveToElement();
			}
			if (type != null)
			{
				// Any exception while parsing or adding drops only this element; the Skip after
				// the try still advances the reader.
				try
				{
					sprᠵ kind = bcs.ᜐ(type);
					// When A_1.ᜀ() is true or A_1.ᜃ() is false, kind ᜍ becomes ᜉ and kind 10
					// becomes ᜊ; otherwise the parsed kind is kept.
					if (A_1.ᜀ() || !A_1.ᜃ())
					{
						if (kind == sprᠵ.ᜍ)
						{
							kind = sprᠵ.ᜉ;
						}
						else if (kind == (sprᠵ)10)
						{
							kind = sprᠵ.ᜊ;
						}
					}
					ajn element = new ajn(A_1.ᜂ(), kind);
					if (formatId != null)
					{
						element.ᜀ(bcs.ᝌ(formatId));
					}
					if (size != null)
					{
						element.mlg = bcs.ᝌ(size);
					}
					A_1.ᜂ().ᜀ(element);
				}
				catch
				{
				}
			}
			A_0.Skip();
		}

		/// <summary>
		/// The width is ᝌ()*8 + ᝂ() rounded up to the next multiple of 8, strictly above, so an
		/// exact multiple still gains 8. Removing ᝂ() and dividing by ᝌ() gives the ratio. With ᝌ()
		/// = 7 and ᝂ() = 5: (56+5)/8 = 7 in integer division, (7+1)*8 = 64, and ratio = (64-5)/7 ≈
		/// 8.43. That ratio is passed to gvx().ᜃ for every entry of data.
		/// </summary>
		private void ApplyDefaultColumnWidth()
		{
			zz data = book.wjd.ola();
			data.jvl();
			int width = ((data.ᝌ() * 8 + data.ᝂ()) / 8 + 1) * 8;
			double ratio = (double)(width - data.ᝂ()) / (double)data.ᝌ();
			for (int i = 0; i < data.Count; i++)
			{
				atq columns = data.ᜊ(i).gvx();
				columns.ᜃ(ratio);
			}
		}

		/// <summary>
		/// Returns the non-null ᜇ() values of workbook.ᝃ() in list order; entries without one are
		/// left out, so the array can be shorter than Count.
		/// </summary>
		private string[] GetStyleNames()
		{
			akh styles = workbook.ᝃ();
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < styles.Count; i++)
			{
				bff style = styles.ᜀ(i);
				if (style.ᜇ() != null)
				{
					arrayList.Add(style.ᜇ());
				}
			}
			string[] array = new string[arrayList.Count];
			for (int j = 0; j < array.Length; j++)
			{
				array[j] = (string)arrayList[j];
			}
			return array;
		}

		/// <summary>
		/// Works in three passes. First it links each cell style to the style format it names. Next
		/// it creates one bff per style format and records in styleIndexes where it was stored.
		/// Last it creates one bff per cell format, with its parent taken from styleIndexes, and
		/// records its storage index in book.wjh. RegisterFonts must run first because ApplyFormat
		/// reads workbook.jve().
		/// </summary>
		private void BuildStyles()
		{
			this.RegisterFonts();
			akh styles = workbook.ᝃ();
			// Taken before any style from this document is added, so the name check below only
			// sees names that were already present.
			string[] styleNames = this.GetStyleNames();
			int cellStyleCount = cellStyles == null ? 0 : cellStyles.Count;
			int styleFormatCount = styleFormats == null ? 0 : styleFormats.Count;
			for (int i = 0; i < cellStyleCount; i++)
			{
				jv cellStyle = (jv)cellStyles[i];
				// Out-of-range references are ignored here; when two cell styles name the same
				// format, the later one overwrites fmf.
				if (cellStyle.ᜁ < styleFormatCount)
				{
					ez styleFormat = (ez)styleFormats[cellStyle.ᜁ];
					styleFormat.fmf = cellStyle;
				}
			}
			// Maps a style-format position to the index its bff received; the cell-format pass
			// uses it to turn ᜈ into a parent index.
			Hashtable styleIndexes = new Hashtable(styleFormatCount);
			for (int i = 0; i < styleFormatCount; i++)
			{
				ez styleFormat = (ez)styleFormats[i];
				bff style = new bff(workbook);
				this.ApplyFormat(styleFormat, style, false);
				// Style-format objects get ᜂ(false) and parent -1, while cell-format objects below
				// get ᜂ(true) and a real parent index.
				style.ᜂ(false);
				style.ᜈ(-1);
				string text = null;
				// Position 0 always gets the name from RecordTableEnumerator.b("", 6). A linked
				// cell style named default gets the same name, and a format with no linked cell
				// style stays unnamed.
				if (i == 0)
				{
					text = RecordTableEnumerator.b("", 6);
				}
				else if (styleFormat.fmf != null)
				{
					text = styleFormat.fmf.ᜀ;
					if (text.Equals("default"))
					{
						text = RecordTableEnumerator.b("", 6);
					}
				}
				// Unnamed formats are added through workbook.ᜂ and take no part in the name
				// handling below.
				if (text == null)
				{
					styleIndexes[i] = workbook.ᜂ(style);
					continue;
				}
				style.ᜁ(text);
				// A style named Normal replaces position 0 and maps to index 0. If its ᜌ() is
				// false, it takes jve()[0], which RegisterFonts has just set from the first parsed
				// font.
				if (text.Equals("Normal"))
				{
					styles.ᜀ(0, style);
					styleIndexes[i] = 0;
					if (!style.ᜌ())
					{
						style.sqa().ᜀ((sprⅭ)workbook.jve()[0]);
						style.ᜁ(true);
					}
					continue;
				}
				bool isKnown = false;
				for (int num = 0; num < styleNames.Length; num++)
				{
					if (text == styleNames[num])
					{
						isKnown = true;
						break;
					}
				}
				// Names already present are added through ᝃ().ᜂ; new names go through ᝃ().ᜆ and
				// are also passed to workbook.ᜨ().
				if (isKnown)
				{
					styleIndexes[i] = workbook.ᝃ().ᜂ(style);
				}
				else
				{
					styleIndexes[i] = workbook.ᝃ().ᜆ(style);
					workbook.ᜨ().ᜀ(style);
				}
			}
			// Without cell styles, a plain bff with ᜂ(true) and parent 0 is placed at position 15.
			if (cellStyleCount == 0)
			{
				bff defaultStyle = new bff(workbook);
				defaultStyle.ᜂ(true);
				defaultStyle.ᜈ(0);
				styles.ᜀ(15, defaultStyle);
			}
			// Both tables are rebuilt on each call: wjh maps a cell-format position to its style
			// index, and wji marks positions whose format compares equal to cell format 0.
			book.wjh = new Hashtable(cellFormats.Count);
			book.wji = new Hashtable(cellFormats.Count);
			int firstIndex = -1;
			for (int j = 0; j < cellFormats.Count; j++)
			{
				ez cellFormat = (ez)cellFormats[j];
				int parentIndex = 0;
				// A ᜈ of 0 or below keeps parent 0; only a positive ᜈ is looked up in
				// styleIndexes.
				if (cellFormat.ᜈ > 0)
				{
					parentIndex = (int)styleIndexes[cellFormat.ᜈ];
				}
				bff style = new bff(workbook);
				style.ᜂ(true);
				style.ᜈ(parentIndex);
				this.ApplyFormat(cellFormat, style, true);
				// When both style formats and cell styles exist, cell format 0 is put at position
				// 15 with parent 0 and wjh maps 0 to 15. Only this branch sets firstIndex, so wji
				// is filled only in that case.
				if (j == 0 && styleFormatCount > 0 && cellStyleCount > 0)
				{
					firstIndex = 0;
					styles.ᜀ(15, style);
					style.ᜈ(0);
					book.wjh.Add(0, 15);
					continue;
				}
				// Every other cell format is added through styles.ᜃ and its returned index is
				// recorded; for example, format 3 stored at 21 gives wjh[3] = 21.
				int index = styles.ᜃ(style);
				book.wjh.Add(j, index);
				if (firstIndex != -1 && cellFormat.ᜀ((ez)cellFormats[firstIndex]))
				{
					book.wji.Add(j, true);
				}
			}
		}

		/// <summary>
		/// Copies what a format record references onto A_1 and returns it. A_2 is true for cell
		/// formats: they apply the number format and alignment even when the record's ᜋ or ᜏ flag
		/// is false, while style formats apply them only when flagged.
		/// </summary>
		private bff ApplyFormat(ez A_0, bff A_1, bool A_2)
		{
			if (A_0.ᜅ != -1)
			{
				// Index -1 means no font; the parsed font's ᜑ() selects the entry of
				// workbook.jve() to use.
				ahq font = (ahq)fonts[A_0.ᜅ];
				A_1.sqa().ᜀ((sprⅭ)workbook.jve()[font.ᜑ()]);
			}
			if (A_0.ᜄ != -1 && (A_0.ᜋ || A_2))
			{
				bxn numberFormat = workbook.ᜇ(A_0.ᜄ);
				// An id with no matching entry is still applied, with an empty code and false.
				if (numberFormat != null)
				{
					A_1.ᜀ(A_0.ᜄ, numberFormat.ᜁ(), numberFormat.ᜂ);
				}
				else
				{
					A_1.ᜀ(A_0.ᜄ, "", false);
				}
			}
			if (A_0.ᜇ != -1)
			{
				this.ApplyBorder(A_0, A_1);
			}
			if (A_0.ᜆ != -1)
			{
				ApplyFill(A_0, A_1);
			}
			A_1.ᜀ(bwj.ᜀ);
			if (A_0.ᜂ != null && (A_0.ᜏ || A_2))
			{
				A_0.ᜂ.ᜀ(A_1, false);
			}
			if (A_0.ᜃ != null)
			{
				A_0.ᜃ.ᜁ(A_1);
			}
			// The flags are copied last. ᜎ is also set when alignment data ᜂ exists, and ᜅ when
			// protection data ᜃ exists, even if the attribute flag was false.
			A_1.ᜎ(A_0.ᜏ || A_0.ᜂ != null);
			A_1.ᜃ(A_0.ᜎ);
			A_1.ᜁ(A_0.ᜌ);
			A_1.ᜄ(A_0.ᜋ);
			A_1.ᜉ(A_0.ᜍ);
			A_1.ᜅ(A_0.ᜐ || A_0.ᜃ != null);
			A_1.ᜋ(A_0.ᜊ);
			return A_1;
		}

		/// <summary>
		/// Out-of-range or null entries are ignored. When both parts are present, the part read by
		/// ReadGradientFill (ᜂ) wins and the pattern part is not applied.
		/// </summary>
		private void ApplyFill(ez A_0, bff A_1)
		{
			if (A_0.ᜆ == -1 || fills.Count <= A_0.ᜆ)
			{
				return;
			}
			sprឿ fill = (sprឿ)fills[A_0.ᜆ];
			if (fill == null)
			{
				return;
			}
			if (fill.ᜂ != null)
			{
				bhd.ᜀ(fill.ᜂ, A_1);
				return;
			}
			if (fill.ᜁ != null)
			{
				fill.ᜁ.ᜁ(A_1);
			}
		}

		/// <summary>
		/// A missing or empty list, or an index beyond it, leaves A_1 unchanged.
		/// </summary>
		private void ApplyBorder(ez A_0, bff A_1)
		{
			if (A_0.ᜇ == -1)
			{
				return;
			}
			if (borders == null || borders.Count == 0 || borders.Count <= A_0.ᜇ)
			{
				return;
			}
			sprᝅ border = (sprᝅ)borders[A_0.ᜇ];
			border.ᜁ(A_1);
		}

		/// <summary>
		/// Only the first font replaces slot 0 of workbook.jve(); every later one is appended in
		/// document order.
		/// </summary>
		private void RegisterFonts()
		{
			for (int i = 0; i < fonts.Count; i++)
			{
				ahq font = (ahq)fonts[i];
				RegisterFont(workbook, font, i == 0);
			}
		}

		/// <summary>
		/// Records a number on the new sprⅭ through ᜁ and the list position on A_1 through ᜃ. The
		/// first font gets 0 for both and overwrites jve()[0]. For the others, the position is
		/// jve().Count before adding, and the number equals it until Count exceeds 3, after which
		/// it is one higher. With Count 3 the font gets 3 and 3; with Count 4 it gets number 5 at
		/// position 4.
		/// </summary>
		private static sprⅭ RegisterFont(zz A_0, ahq A_1, bool A_2)
		{
			sprⅭ font = new sprⅭ(A_0, null, false);
			A_1.ᜀ(font);
			if (A_2)
			{
				font.ᜁ(0);
				A_1.ᜃ(0);
				A_0.jve()[0] = font;
			}
			else
			{
				if (A_0.jve().Count > 3)
				{
					font.ᜁ(A_0.jve().Count + 1);
				}
				else
				{
					font.ᜁ(A_0.jve().Count);
				}
				A_1.ᜃ(A_0.jve().Count);
				A_0.jve().Add(font);
			}
			return font;
		}

		/// <summary>
		/// Counts color children in order and ignores the first eight. From the ninth on, rgb is
		/// parsed and stored at position num - 8, so the ninth color goes to slot 0 and the tenth
		/// to slot 1. Children without rgb still advance the count. An empty element aborts with an
		/// exception.
		/// </summary>
		private void ReadIndexedColors(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				throw new xf(bsc.ᜆ, "rgb");
			}
			A_0.Read();
			int num = 0;
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "color")
				{
					if (num >= 8)
					{
						string text = A_0.GetAttribute("rgb", "");
						if (text != null)
						{
							// Eight hex digits such as FF0000FF parse into a negative int rather
							// than overflowing, which Color.FromArgb accepts; text that is not hex
							// throws FormatException.
							int argb = int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
							book.wjd.ᜀ(Color.FromArgb(argb), num - 8);
						}
					}
					num++;
					A_0.Skip();
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Only non-empty children with the name from RecordTableEnumerator.b("", 2) reach
		/// ReadIndexedColors, which would throw on an empty element.
		/// </summary>
		private void ReadColors(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 2) && !A_0.IsEmptyElement)
				{
					ReadIndexedColors(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Adds a bxn to workbook.jvf() for each fill child, but only when its ᜍ() is non-null.
		/// </summary>
		private void ReadNumberFormats(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			bcs.ᜀ(A_0);
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "fill")
				{
					bxn format = this.ReadNumberFormat(A_0);
					if (format.ᜍ() != null)
					{
						this.workbook.jvf().Add(format);
					}
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Reads bgColor as an unsigned 16-bit id and patternType as text, ignoring attributes in
		/// any namespace. Without patternType, the bxn is returned as constructed and the id is not
		/// used. ushort.Parse throws for negative values or values above 65535.
		/// </summary>
		private bxn ReadNumberFormat(XmlTextReader A_0)
		{
			bxn format = new bxn();
			if (A_0.HasAttributes)
			{
				ushort num = 0;
				string text = null;
				while (A_0.MoveToNextAttribute())
				{
					if (A_0.NamespaceURI != "")
					{
						continue;
					}
					if (A_0.LocalName == "bgColor")
					{
						num = ushort.Parse(A_0.Value, CultureInfo.InvariantCulture);
					}
					else if (A_0.LocalName == "patternType")
					{
						text = A_0.Value;
					}
				}
				if (text != null)
				{
					format.ᜀ(text, num);
					format.ᜂ = apv.ᜂ(text);
					// workbook.ᜀ(num) is called only when num exceeds workbook.ᝁ(); for example,
					// 10 against 5 calls it, while 3 against 5 does not.
					if ((int)num > this.workbook.ᝁ())
					{
						this.workbook.ᜀ(num);
					}
				}
				A_0.MoveToElement();
			}
			A_0.Skip();
			return format;
		}

		/// <summary>
		/// ReadCellStyle checks each entry against styleFormats, so the style-format section has to
		/// be read before this one. bcs.ᜀ(A_0) only sets the initial capacity.
		/// </summary>
		private void ReadCellStyles(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			int capacity = bcs.ᜀ(A_0);
			cellStyles = new ArrayList(capacity);
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 0))
				{
					jv cellStyle = ReadCellStyle(A_0);
					cellStyles.Add(cellStyle);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// ᜁ must be a position in styleFormats; a value below 0, or at or above its Count, aborts
		/// the parse. With three style formats, 0 to 2 pass and 3 is rejected.
		/// </summary>
		private jv ReadCellStyle(XmlTextReader A_0)
		{
			jv cellStyle = new jv();
			if (A_0.HasAttributes)
			{
				while (A_0.MoveToNextAttribute())
				{
					if (A_0.NamespaceURI != "")
					{
						continue;
					}
					if (A_0.LocalName == RecordTableEnumerator.b("", 7))
					{
						cellStyle.ᜀ = A_0.Value;
					}
					else if (A_0.LocalName == RecordTableEnumerator.b("", 7))
					{
						cellStyle.ᜁ = bcs.ᝌ(A_0.Value);
					}
					else if (A_0.LocalName == RecordTableEnumerator.b("", 7))
					{
						cellStyle.ᜂ = bcs.ᝌ(A_0.Value);
					}
				}
				A_0.MoveToElement();
			}
			A_0.Skip();
			if (cellStyle.ᜁ < 0 || cellStyle.ᜁ >= styleFormats.Count)
			{
				throw new xf(bsc.ᜆ, RecordTableEnumerator.b("", 7));
			}
			return cellStyle;
		}

		/// <summary>
		/// Cell formats are read with A_1 false, so ReadFormat does not preset their six flags; ᜁ
		/// is cleared on each one.
		/// </summary>
		private void ReadCellFormats(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			int capacity = bcs.ᜀ(A_0);
			cellFormats = new ArrayList(capacity);
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 2))
				{
					ez format = this.ReadFormat(A_0, false);
					format.ᜁ = false;
					cellFormats.Add(format);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Reads border children with A_1 true, so each record's six flags start true and only
		/// attributes can turn them off.
		/// </summary>
		private void ReadCellStyleFormats(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			int capacity = bcs.ᜀ(A_0);
			styleFormats = new ArrayList(capacity);
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "border")
				{
					ez format = this.ReadFormat(A_0, true);
					format.ᜁ = false;
					styleFormats.Add(format);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Fills an ez from its attributes, then from nested alignment and protection children. A_1
		/// presets six flags to true for style-format records.
		/// </summary>
		private ez ReadFormat(XmlTextReader A_0, bool A_1)
		{
			ez format = new ez();
			if (A_1)
			{
				format.ᜋ = true;
				format.ᜌ = true;
				format.ᜍ = true;
				format.ᜎ = true;
				format.ᜏ = true;
				format.ᜐ = true;
			}
			if (A_0.HasAttributes)
			{
				while (A_0.MoveToNextAttribute())
				{
					string localName = A_0.LocalName;
					if (localName == null)
					{
						continue;
					}
					// The name-to-case table is built on first use and kept in the static spr៝.xvb
					// for later calls; attribute names not in it are ignored.
					if (spr៝.xvb == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
						dictionary.Add("none", 0);
						dictionary.Add("single", 1);
						dictionary.Add("double", 2);
						dictionary.Add("singleAccounting", 3);
						dictionary.Add("doubleAccounting", 4);
						dictionary.Add("left", 5);
						dictionary.Add("center", 6);
						dictionary.Add("right", 7);
						dictionary.Add("top", 8);
						dictionary.Add("middle", 9);
						dictionary.Add("bottom", 10);
						dictionary.Add("numberStacked", 11);
						spr៝.xvb = dictionary;
					}
					int index;
					if (!spr៝.xvb.TryGetValue(localName, out index))
					{
						continue;
					}
					// Cases 0 to 4 parse integers with bcs.ᝌ into ᜄ, ᜅ, ᜆ, ᜇ and ᜈ, which
					// ApplyFormat and BuildStyles use as number-format id and as font, fill,
					// border and style-format indexes. Cases 5 to 11 parse flags with bcs.saq.
					switch (index)
					{
					case 0:
						format.ᜄ = bcs.ᝌ(A_0.Value);
						break;
					case 1:
						format.ᜅ = bcs.ᝌ(A_0.Value);
						break;
					case 2:
						format.ᜆ = bcs.ᝌ(A_0.Value);
						break;
					case 3:
						format.ᜇ = bcs.ᝌ(A_0.Value);
						break;
					case 4:
						format.ᜈ = bcs.ᝌ(A_0.Value);
						break;
					case 5:
						format.ᜋ = bcs.saq(A_0.Value);
						break;
					case 6:
						format.ᜌ = bcs.saq(A_0.Value);
						break;
					case 7:
						format.ᜍ = bcs.saq(A_0.Value);
						break;
					case 8:
						format.ᜎ = bcs.saq(A_0.Value);
						break;
					case 9:
						format.ᜏ = bcs.saq(A_0.Value);
						break;
					case 10:
						format.ᜐ = bcs.saq(A_0.Value);
						break;
					case 11:
						format.ᜊ = bcs.saq(A_0.Value);
						break;
					}
				}
				A_0.MoveToElement();
			}
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return format;
			}
			A_0.Read();
			// Children are read while biw.ᜀ returns true; a repeated alignment or protection child
			// replaces the earlier result.
			while (biw.ᜀ(A_0))
			{
				string name = A_0.LocalName;
				if (name == RecordTableEnumerator.b("", 10))
				{
					format.ᜂ = ReadAlignment(A_0);
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					format.ᜃ = ReadProtection(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			return format;
		}

		/// <summary>
		/// An element without attributes is skipped and yields null, so the owning format keeps no
		/// alignment. Attributes in any namespace are ignored.
		/// </summary>
		private sprᦕ ReadAlignment(XmlTextReader A_0)
		{
			if (!A_0.HasAttributes)
			{
				A_0.Skip();
				return null;
			}
			sprᦕ result = new sprᦕ();
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.NamespaceURI != "")
				{
					continue;
				}
				string name = A_0.LocalName;
				if (name == "rgb")
				{
					result.sud = A_0.Value;
				}
				else if (name == "indexed")
				{
					result.ᜁ = A_0.Value;
				}
				else if (name == "theme")
				{
					result.ᜂ = bcs.ᝌ(A_0.Value);
					// theme accepts 255 or anything from 0 to 180; for example, 90 and 255 pass,
					// while 181 or -1 abort the parse.
					if (result.ᜂ != 255 && (result.ᜂ < 0 || result.ᜂ > 180))
					{
						throw new xf(bsc.ᜆ, "CT_Color");
					}
				}
				else if (name == "tint" && (A_0.Value == RecordTableEnumerator.b("", 19) || A_0.Value.ToLower() == "tint"))
				{
					result.ᜃ = true;
				}
				else if (name == RecordTableEnumerator.b("", 19))
				{
					result.ᜄ = bcs.ᝌ(A_0.Value);
				}
				else if (name == RecordTableEnumerator.b("", 19) && A_0.Value == RecordTableEnumerator.b("", 19))
				{
					result.ᜅ = true;
				}
				else if (name == RecordTableEnumerator.b("", 19))
				{
					result.ᜆ = bcs.ᝐ(A_0.Value);
				}
			}
			A_0.MoveToElement();
			A_0.Skip();
			return result;
		}

		/// <summary>
		/// outline and strike become true for any value other than RecordTableEnumerator.b("", 8);
		/// an element without attributes yields null.
		/// </summary>
		private sprṜ ReadProtection(XmlTextReader A_0)
		{
			if (!A_0.HasAttributes)
			{
				A_0.Skip();
				return null;
			}
			sprṜ result = new sprṜ();
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.NamespaceURI != "")
				{
					continue;
				}
				if (A_0.LocalName == "outline")
				{
					result.naa = A_0.Value != RecordTableEnumerator.b("", 8);
				}
				else if (A_0.LocalName == "strike")
				{
					result.mzz = A_0.Value != RecordTableEnumerator.b("", 8);
				}
			}
			A_0.MoveToElement();
			A_0.Skip();
			return result;
		}

		/// <summary>
		/// Each xf child adds exactly one entry. An empty element adds a blank sprᝅ, because
		/// ReadBorder returns null for it, and this keeps positions equal to the border indexes in
		/// ᜇ.
		/// </summary>
		private void ReadBorders(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			int capacity = bcs.ᜀ(A_0);
			borders = new ArrayList(capacity);
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "xf")
				{
					sprᝅ border;
					if (A_0.IsEmptyElement)
					{
						border = new sprᝅ();
						A_0.Skip();
					}
					else
					{
						border = this.ReadBorder(A_0, false);
					}
					borders.Add(border);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// A_1 is true when called from ifp, and then sides without a style attribute get a default
		/// style value. An empty element yields null.
		/// </summary>
		private sprᝅ ReadBorder(XmlTextReader A_0, bool A_1)
		{
			sprᝅ border = new sprᝅ();
			string first = A_0.GetAttribute(RecordTableEnumerator.b("", 5));
			string second = A_0.GetAttribute(RecordTableEnumerator.b("", 5));
			border.ᜈ = first == RecordTableEnumerator.b("", 5);
			border.ᜉ = second == RecordTableEnumerator.b("", 5);
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return null;
			}
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element)
				{
					this.ReadBorderSide(A_0, border, A_1);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
			return border;
		}

		/// <summary>
		/// Seven names each select one slot of A_1, and a repeated name replaces the earlier side.
		/// The side is stored before its attributes and color are read, so it is filled in place;
		/// an unknown element is skipped and adds no side.
		/// </summary>
		private void ReadBorderSide(XmlTextReader A_0, sprᝅ A_1, bool A_2)
		{
			bhe side = new bhe();
			string localName = A_0.LocalName;
			if (localName == RecordTableEnumerator.b("", 5))
			{
				A_1.ᜂ = side;
			}
			else if (localName == RecordTableEnumerator.b("", 5))
			{
				A_1.ᜄ = side;
			}
			else if (localName == RecordTableEnumerator.b("", 5))
			{
				A_1.hjt = side;
			}
			else if (localName == RecordTableEnumerator.b("", 5))
			{
				A_1.ᜃ = side;
			}
			else if (localName == RecordTableEnumerator.b("", 5))
			{
				A_1.ᜅ = side;
			}
			else if (localName == RecordTableEnumerator.b("", 5))
			{
				A_1.ᜆ = side;
			}
			else if (localName == RecordTableEnumerator.b("", 5))
			{
				A_1.ᜇ = side;
			}
			else
			{
				A_0.Skip();
				return;
			}
			string style = A_0.GetAttribute(RecordTableEnumerator.b("", 5), "");
			if (style != null)
			{
				side.suc = style;
			}
			else if (A_2)
			{
				side.suc = RecordTableEnumerator.b("", 5);
			}
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 5))
				{
					// A later color child replaces an earlier one.
					side.ᜁ = ᜀ(A_0, book);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Only non-empty children with the expected name are read, so empty ones add no entry. A
		/// null from ReadFill is still added.
		/// </summary>
		private void ReadFills(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			int capacity = bcs.ᜀ(A_0);
			fills = new ArrayList(capacity);
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 19) && !A_0.IsEmptyElement)
				{
					sprឿ fill = ReadFill(A_0);
					fills.Add(fill);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Expects a non-empty element and reads straight into its children. Returns null when
		/// neither a protection nor an alignment child was found.
		/// </summary>
		private sprឿ ReadFill(XmlTextReader A_0)
		{
			sprឿ fill = new sprឿ();
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType != XmlNodeType.Element)
				{
					A_0.Skip();
				}
				else if (A_0.LocalName == "protection")
				{
					fill.ᜁ = this.ReadPatternFill(A_0);
				}
				else if (A_0.LocalName == "alignment")
				{
					fill.ᜂ = this.ReadGradientFill(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
			if (fill.ᜁ != null || fill.ᜂ != null)
			{
				return fill;
			}
			return null;
		}

		/// <summary>
		/// Reads five numeric attributes and one text attribute, then one stop per color inside
		/// each non-empty tabPos child.
		/// </summary>
		private bhd ReadGradientFill(XmlTextReader A_0)
		{
			bhd gradient = new bhd();
			if (A_0.HasAttributes)
			{
				while (A_0.MoveToNextAttribute())
				{
					if (A_0.NamespaceURI != "")
					{
						continue;
					}
					if (A_0.LocalName == "indent")
					{
						gradient.ᜃ = bcs.ᝍ(A_0.Value);
					}
					else if (A_0.LocalName == "wrapText")
					{
						gradient.ᜅ = bcs.ᝌ(A_0.Value);
					}
					else if (A_0.LocalName == "vertical")
					{
						gradient.sub = bcs.ᝍ(A_0.Value);
					}
					else if (A_0.LocalName == "horizontal")
					{
						gradient.ᜁ = bcs.ᝍ(A_0.Value);
					}
					else if (A_0.LocalName == "textRotation")
					{
						gradient.ᜂ = bcs.ᝍ(A_0.Value);
					}
					else if (A_0.LocalName == "shrinkToFit")
					{
						gradient.ᜄ = A_0.Value;
					}
				}
				A_0.MoveToElement();
			}
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return gradient;
			}
			ArrayList arrayList = new ArrayList(4);
			ArrayList arrayList2 = new ArrayList(4);
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "tabPos" && !A_0.IsEmptyElement)
				{
					// A tabPos without val counts as position 0.0; several colors in one tabPos
					// each add a stop with the same position.
					double num = 0.0;
					string text = A_0.GetAttribute("val");
					if (text != null)
					{
						num = bcs.ᝍ(text);
					}
					A_0.Read();
					while (A_0.NodeType != XmlNodeType.EndElement)
					{
						A_0.MoveToContent();
						if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 6))
						{
							cv color = ᜀ(A_0, book);
							if (color.ᜁ())
							{
								// Colors whose ᜁ() is true are set to white with kind 2 before
								// being kept.
								color.ᜀ((bfg)2, Color.White.ToArgb());
							}
							arrayList.Add(num);
							arrayList2.Add(color);
						}
						else
						{
							A_0.Skip();
						}
					}
					A_0.ReadEndElement();
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
			// The two lists grow together, so both arrays have the same length; two tabPos
			// children with one color each give arrays of length 2.
			int count = arrayList.Count;
			gradient.ᜆ = new double[count];
			gradient.ᜇ = new cv[count];
			for (int i = 0; i < count; i++)
			{
				gradient.ᜆ[i] = (double)arrayList[i];
				gradient.ᜇ[i] = (cv)arrayList2[i];
			}
			return gradient;
		}

		/// <summary>
		/// The locked attribute is passed to bcs.ᝣ before being stored in odu; the hidden child and
		/// one other are read as colors into odv and ᜂ.
		/// </summary>
		private ara ReadPatternFill(XmlTextReader A_0)
		{
			ara pattern = new ara();
			string type = A_0.GetAttribute("locked", "");
			if (type != null)
			{
				bcs.ᝣ(type);
				pattern.odu = type;
			}
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return pattern;
			}
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType != XmlNodeType.Element)
				{
					A_0.Skip();
				}
				else if (A_0.LocalName == "hidden")
				{
					pattern.odv = ᜀ(A_0, this.book);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 2))
				{
					pattern.ᜂ = ᜀ(A_0, this.book);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
			return pattern;
		}

		private void ReadFonts(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			int capacity = bcs.ᜀ(A_0);
			fonts = new ArrayList(capacity);
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "font" && !A_0.IsEmptyElement)
				{
					// Passes name as A_2, so name elements fill the slot that A_2 selects in the
					// font reader.
					ahq font = ᜀ(A_0, this.book, "name");
					this.fonts.Add(font);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Reads one font element into an ahq and returns null for an empty element. A_2 names the
		/// child whose val goes through bcs.ᝬ into ᜃ, which lets callers choose that element name.
		/// </summary>
		internal static ahq ᜀ(XmlTextReader A_0, btx A_1, string A_2)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return null;
			}
			A_1.wjd.ola().juq();
			A_0.Read();
			ahq font = new ahq();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType != XmlNodeType.Element)
				{
					A_0.Skip();
					continue;
				}
				string localName = A_0.LocalName;
				if (localName == RecordTableEnumerator.b("", 14))
				{
					string size = A_0.GetAttribute("val", "");
					if (size != null)
					{
						font.ᜀ(bcs.ᝍ(size));
					}
					A_0.Skip();
				}
				else if (localName == A_2)
				{
					string text = A_0.GetAttribute("val", "");
					if (text != null)
					{
						font.ᜃ(bcs.ᝬ(text));
					}
					A_0.Skip();
				}
				else if (localName == "b")
				{
					string text = A_0.GetAttribute("val", "");
					if (text != null)
					{
						font.ᜂ(bcs.ᝌ(text));
					}
					A_0.Skip();
				}
				else if (localName == "shadow")
				{
					// A missing val counts as on, because null differs from any string; the same
					// holds for the outline branch.
					string text = A_0.GetAttribute("val", "");
					font.ᜃ(text != RecordTableEnumerator.b("", 14));
					A_0.Skip();
				}
				else if (localName == RecordTableEnumerator.b("", 14))
				{
					string text = A_0.GetAttribute("val", "");
					font.ᜂ(text != RecordTableEnumerator.b("", 14));
					A_0.Skip();
				}
				else if (localName == RecordTableEnumerator.b("", 14))
				{
					string text = A_0.GetAttribute("val", "");
					// Without val, ate.ᜁ is used; otherwise bcs.ᝫ parses the text.
					if (text == null)
					{
						font.ᜀ(ate.ᜁ);
					}
					else
					{
						font.ᜀ(bcs.ᝫ(text));
					}
					A_0.Skip();
				}
				else if (localName == "color")
				{
					font.ᜀ(ᜀ(A_0, A_1));
				}
				else if (localName == "sz")
				{
					string text = A_0.GetAttribute("val", "");
					if (text != null)
					{
						// Convert.ToInt16 throws on non-numeric text or on values outside -32768
						// to 32767.
						font.ᜀ((int)Convert.ToInt16(text));
					}
					A_0.Skip();
				}
				else if (localName == "outline")
				{
					string text = A_0.GetAttribute("val", "");
					font.ᜁ(text != RecordTableEnumerator.b("", 14));
					A_0.Skip();
				}
				else if (localName == RecordTableEnumerator.b("", 14))
				{
					string text = A_0.GetAttribute("val", "");
					if (text == RecordTableEnumerator.b("", 14))
					{
						font.ᜀ(true);
					}
					else if (text == RecordTableEnumerator.b("", 14))
					{
						font.ᜅ(true);
					}
					A_0.Skip();
				}
				else if (localName == RecordTableEnumerator.b("", 14))
				{
					font.ᜂ(A_0.GetAttribute("val", ""));
					A_0.Skip();
					// After this element, the name may be replaced. script is afy.ᜁ unless
					// document.ᜧ().ᜤ() is nonzero, and a replacement is looked up only when
					// bxw.ᜀ(script) differs from the value for the current culture. When one is
					// found, font.ᜁ receives font.ᜈ() before ᜃ takes the new name.
					asb document = A_1.wjd;
					afy script = afy.ᜁ;
					int cultureFont = document.okp.ᜂ.ᜀ(CultureInfo.CurrentCulture.Name);
					if ((int)document.ᜧ().ᜤ() != 0)
					{
						script = document.ᜧ().ᜤ();
					}
					int scriptFont = bxw.ᜀ(script);
					if (cultureFont != scriptFont)
					{
						bool useDefault = true;
						if (font.ᜇ().ToLower() == RecordTableEnumerator.b("", 14))
						{
							useDefault = false;
						}
						string localizedName = document.okp.ᜂ.ᜀ(CultureInfo.CurrentCulture.Name, useDefault);
						if (localizedName != null)
						{
							font.ᜁ(font.ᜈ());
							font.ᜃ(localizedName);
						}
					}
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
			return font;
		}

		/// <summary>
		/// The attributes are read first because Skip moves past the element. indexed wins over
		/// rgb, and rgb over theme. An indexed value from 0 to 63 is kept, while 64 or -1 only sets
		/// ᜁ(true), as does an element with none of the three. The fourth attribute, if present, is
		/// applied on its own through bcs.ᝍ.
		/// </summary>
		internal static cv ᜀ(XmlTextReader A_0, btx A_1)
		{
			A_1.wjd.ola().juq();
			cv cv = new cv(false);
			string text = A_0.GetAttribute("indexed");
			string text2 = A_0.GetAttribute("rgb");
			string text3 = A_0.GetAttribute("theme");
			string text4 = A_0.GetAttribute(RecordTableEnumerator.b("", 2));
			A_0.Skip();
			if (text != null)
			{
				int num = bcs.ᝌ(text);
				if (num >= 0 && num < 64)
				{
					cv.ᜀ(bfg.ᜃ, num);
				}
				else
				{
					cv.ᜁ(true);
				}
			}
			else if (text2 != null)
			{
				Color value2 = bcs.rzo(text2);
				cv.ᜀ(bfg.ᜂ, value2.ToArgb());
			}
			else if (text3 != null)
			{
				int value = bcs.ᝌ(text3);
				cv.ᜀ(bfg.ᜄ, value);
			}
			else
			{
				cv.ᜁ(true);
			}
			if (text4 != null)
			{
				cv.ᜁ(bcs.ᝍ(text4));
			}
			return cv;
		}

		/// <summary>
		/// Switches off whitespace nodes so the section loops see only elements and end tags. It
		/// aborts on a namespace that bcs.ᝰ rejects or on an unexpected root. The URI is added to
		/// the reader's NameTable. Root attributes other than count and one other are kept as sprⱭ
		/// pairs under blc.ᜃ, and only if at least one exists.
		/// </summary>
		private void ReadRootNamespace(XmlTextReader A_0)
		{
			A_0.WhitespaceHandling = WhitespaceHandling.None;
			A_0.MoveToContent();
			string uri = A_0.NamespaceURI;
			if (!bcs.ᝰ(uri))
			{
				throw new xf(bsc.ᜆ, "xmlns" + uri);
			}
			if (A_0.NodeType != XmlNodeType.Element || A_0.LocalName != RecordTableEnumerator.b("", 14))
			{
				throw new xf(bsc.ᜆ, "");
			}
			namespaceUri = A_0.NameTable.Add(uri);
			if (!A_0.HasAttributes)
			{
				return;
			}
			ArrayList arrayList = new ArrayList();
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.Name == "count" || A_0.Name == RecordTableEnumerator.b("", 14))
				{
					continue;
				}
				arrayList.Add(new sprⱭ(A_0.Name, A_0.Value));
			}
			A_0.MoveToElement();
			if (arrayList.Count > 0)
			{
				book.wjd.okl.ᜍ.ᜀ(blc.ᜃ, (object)arrayList);
			}
		}

		/// <summary>
		/// Each non-empty dxf child is parsed by ifp and passed with a new bff to fb.ᜀ, and that
		/// bff is appended to workbook.ᜇ() in document order; empty dxf children add nothing.
		/// </summary>
		private void ReadDifferentialFormats(XmlTextReader A_0)
		{
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return;
			}
			bcs.ᜀ(A_0);
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == "dxf" && !A_0.IsEmptyElement)
				{
					sprᝈ sprᝈ = this.ifp(A_0);
					bff bff = new bff(workbook);
					fb.ᜀ(bff, sprᝈ);
					workbook.ᜇ().ᜀ(bff);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
		}

		/// <summary>
		/// Reads one differential-format element into a sprᝈ, one slot per child kind. A repeated
		/// child replaces the earlier one, and an empty element gives an empty sprᝈ. Borders are
		/// read with A_1 true so that sides without a style get the default value.
		/// </summary>
		internal sprᝈ ifp(XmlTextReader A_0)
		{
			sprᝈ sprᝈ = new sprᝈ();
			if (A_0.IsEmptyElement)
			{
				A_0.Skip();
				return sprᝈ;
			}
			A_0.Read();
			while (A_0.NodeType != XmlNodeType.EndElement)
			{
				A_0.MoveToContent();
				if (A_0.NodeType != XmlNodeType.Element)
				{
					A_0.Skip();
				}
				else if (A_0.LocalName == "font")
				{
					sprᝈ.ᜀ = ᜀ(A_0, book, RecordTableEnumerator.b("", 10));
				}
				else if (A_0.LocalName == "fill")
				{
					sprᝈ.ᜁ = this.ReadFill(A_0);
				}
				else if (A_0.LocalName == "border")
				{
					sprᝈ.ᜂ = this.ReadBorder(A_0, true);
				}
				else if (A_0.LocalName == "numFmt")
				{
					sprᝈ.ᜃ = this.ReadNumberFormat(A_0);
				}
				else if (A_0.LocalName == "alignment")
				{
					sprᝈ.ᜄ = this.ReadAlignment(A_0);
				}
				else if (A_0.LocalName == RecordTableEnumerator.b("", 10))
				{
					sprᝈ.ᜅ = this.ReadProtection(A_0);
				}
				else
				{
					A_0.Skip();
				}
			}
			A_0.ReadEndElement();
			return sprᝈ;
		}
	}
}
