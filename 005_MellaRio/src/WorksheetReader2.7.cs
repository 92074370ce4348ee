/*
 * Reads the sparkline and OLE object parts of a worksheet's XML with a forward-only XmlReader and
 * builds sparkline and OleObject instances tied to the given sheet. Most readers expect to be on
 * their own start element, check its name, then walk the children until the matching end element,
 * skipping nodes they do not use. ReadSparklines hands each matching child to ReadSparkline. The
 * OLE section reader hands off to ReadOleObject, ReadAnchor or ReadOleObjectContainer, and the
 * container reaches ReadOleObject through ReadLinkedOleObject and ReadOleItem, with results
 * appended to the worksheet's OLE collection.
 */
using System;

internal partial class WorksheetReader2 {
	/// <summary>
	/// Builds a collection from one group element. Each child element with the expected name is
	/// parsed by ReadSparkline and added, and every other node is skipped whole. An empty element
	/// yields an empty collection. The loop stops on the group's end element and leaves it as the
	/// current node for the caller.
	/// </summary>
	private MellaRio.SparklineCollection ReadSparklines(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		MellaRio.SparklineCollection sparklines;
		if (reader == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000małór°", 8));
		}
		if (sheet == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000ؤख横묊뢨", 8));
		}
		// A name mismatch throws XmlException, so callers must place the reader on this start
		// element first.
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 8)) {
			throw new System.Xml.XmlException();
		}
		sparklines = new MellaRio.SparklineCollection();
		if (!reader.IsEmptyElement) {
			// Read moves from the start tag to the first child node.
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
				if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000Ѐਨळꈬ쐮☰Ḳⰴⰶⰸ", 8)) {
					sparklines.Add((MellaRio.Core.Spreadsheet.ISparkline)this.ReadSparkline(reader, sheet));
					// ReadSparkline returns on the sparkline's end tag, or on the element itself
					// when it is empty, so this Read steps to the next sibling.
					reader.Read();
				}
				else {
					reader.Skip();
				}
			}
		}
		return sparklines;
	}

	/// <summary>
	/// Fills a new sparkline from two kinds of child element. Each holds a range address as text,
	/// which is looked up through sheet.Range and cast to CellRange. Unknown children are skipped.
	/// An empty element gives a sparkline with neither range set.
	/// </summary>
	private MellaRio.Sparkline ReadSparkline(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		MellaRio.Sparkline sparkline;
		bool isEmpty;
		string name;
		if (reader == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000\u0000਑଒娐嘒ސ", 18));
		}
		if (sheet == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000\u0000੆௔敞吘㌚", 18));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000\u0000ஔখघ楚⭜Ⱞ≠⅂∦ⱨィ⑪❯㔱㌳␵㰷⨹㬻⼽⃿⍡㱣㹥ａ⍧㭩†⵫䬭⃯␱⍳₵⌷␹ⷻⱽᘿẁ⑃❅㝇Ềⶑ◓ⱕ㳗∙ⵛ㡝ⵟ㥡㑣⍥㥧〈Ⱳ⵬ṯ␨⸪㜬₮", 18)) {
			throw new System.Xml.XmlException();
		}
		sparkline = new MellaRio.Sparkline();
		if (!reader.IsEmptyElement) {
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
				if (reader.NodeType == System.Xml.XmlNodeType.Element && (name = reader.LocalName) != null) {
					if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000\u0000ङड娥嘦ސ堊䝉", 18)) {
						// Emptiness is captured before Read because, once the reader moves to the
						// text node, IsEmptyElement no longer describes the child. For an empty
						// child no Read happens and Value is taken from the element node itself.
						isEmpty = reader.IsEmptyElement;
						if (!isEmpty) {
							reader.Read();
						}
						// For a non-empty child the reader is on its text node here, so Value is
						// the address written inside the child.
						sparkline.DataRange = (MellaRio.CellRange)sheet.Range[reader.Value];
						if (!isEmpty) {
							reader.Skip();
						}
						// For a non-empty child the Skip above moves from the text to the child's
						// end tag and this one moves past it. For an empty child only this one
						// runs and steps over the element.
						reader.Skip();
					}
					else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000\u0000੆௔敞吘㌚尜滞楠婢Ⰼ≮", 18)) {
						isEmpty = reader.IsEmptyElement;
						if (!isEmpty) {
							reader.Read();
						}
						sparkline.RefRange = (MellaRio.CellRange)sheet.Range[reader.Value];
						if (!isEmpty) {
							reader.Skip();
						}
						// On an end tag or an empty element, Read advances just as the Skip in the
						// branch above does.
						reader.Read();
					}
					else {
						reader.Skip();
					}
				}
				else {
					reader.Skip();
				}
			}
		}
		return sparkline;
	}

	/// <summary>
	/// Reads the section holding a worksheet's OLE objects. Child elements are dispatched by name:
	/// one goes to ReadOleObject, with the result appended to the worksheet's collection, one goes
	/// to ReadAnchor and one goes to ReadOleObjectContainer. Unmatched nodes are skipped.
	/// </summary>
	private void ReadOleObjectsSection(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet) {
		MellaRio.Core.Spreadsheet.XlsWorksheet worksheet;
		OleObjectCollection oleObjects;
		OleObject oleObject;
		if (reader == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000ॐӖँ栚⹜ⵞ⡠₢≤⩦♨⑪❯␱㘳㼵㐷㌹┻䨽㤿㨁㌃⩅✇㌉Ⰻⱍ㔏㸑ⱓ⡕⹗㰙せ⍝㵟Ⅱⵣ⁥㍧㉩⡫⵭┯⑱ⅳ⍵⍷୹᜻", 7));
		}
		if (sheet == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000आѶल椚⹜⩞♠≢㡤⭦ㅨ␪㔬㸮㤰Ⱳⰴⱶ㈸⨺㬼Ⱦ㠀⹂㨄㔆㤈㐊ㄌ∎㄰㼒⹔⡖㼘㐚㤜ⵞだ⩢◤㔦㔨ㅪ⅜○", 7));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000ावহ襶髸ꩺ殼", 7)) {
			throw new System.Xml.XmlException();
		}
		// Only an XlsWorksheet carries OLE objects. Any other sheet type returns without moving
		// the reader, which leaves the caller on the section's start element.
		worksheet = sheet as MellaRio.Core.Spreadsheet.XlsWorksheet;
		if (worksheet == null) {
			return;
		}
		reader.ReadSubtree();
		// The cast throws InvalidCastException if the worksheet's OleObjects is not an
		// OleObjectCollection.
		oleObjects = (OleObjectCollection)worksheet.OleObjects;
		if (reader.IsEmptyElement) {
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			// MoveToContent passes over whitespace, comments and processing instructions, so the
			// name checks see only elements or end tags.
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000ँखऺᑼᕾᰀ☂Ⱄ≆≈⁊⍌⹎㸐⽒⅔⩖往㸘♚⽜㐞⅜⩠♢∤⅔⩦㠨♪⅜㱮䃰䑲㡔㼶俸Ａ⩄⇆Ⴘↈ≊⭌㘎㰐ⱒⱔ⌖⩘♚⹜䈞⼠⣢⩤∦⽨㜪ㄬ", 7)) {
					oleObject = this.ReadOleObject(reader, worksheet);
					oleObjects.AppendObject(oleObject);
					return;
				}
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000त঎ऐ獒灔慖氘⁚≜㑞㱠㱢㔤㙦慨潪㜬┮㼰㈲⅔猶㔸㰺㥼㤾⁀㨂⹄⍆", 7)) {
					ReadAnchor(reader);
					reader.Read();
					return;
				}
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 7)) {
					this.ReadOleObjectContainer(reader, worksheet, oleObjects);
					return;
				}
				reader.Skip();
			}
			else {
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Builds an OleObject from its element's attributes: an optional type parsed by
	/// OleObjectHelper, an optional aspect that turns on icon display, a namespaced relationship id
	/// or a link address that decides between Embed and Link, and an optional shape id. If neither
	/// link attribute is present, it throws XmlException. Afterwards it steps into the content and
	/// loads embedded data when the next node has the expected name.
	/// </summary>
	private OleObject ReadOleObject(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		OleObject oleObject;
		string relationId;
		WorksheetDataHolder dataHolder;
		string linkPath;
		OleEmbeddedData embeddedData;
		if (reader == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000Ԣմܦ䤨䐪ᜬ꙯䰱ﹳﵵⱷ➹⑻咽⍿Ɠ⑅キ♉平ᤍ㜏ㄑ​≕⤗㈙⌛", 18));
		}
		if (sheet == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000تشث澨渪椬敮䥰㈲业户㌴愶杸橺漼剾", 18));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000برخم娲栶綸⅚㍞⍠䉢㝤Ｆㅨ㕪敬", 18)) {
			throw new System.Xml.XmlException();
		}
		oleObject = new OleObject(sheet);
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000تطزغ঴吶職敺⑼", 18))) {
			oleObject.SetObjectType(OleObjectHelper.ParseObjectType(reader.Value));
		}
		// The attribute is compared with the enum member's name from ToString, so a numeric value
		// for the same aspect does not match.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000اىئذڡݳ਑ৗ❙൛㕝⍟㭡", 18)) && reader.Value == MellaRio.DVAspect.DVASPECT_ICON.ToString()) {
			oleObject.SetDisplayAsIcon(true);
		}
		// The two-argument MoveToAttribute matches both the local name and the namespace URI. The
		// relationship id is first given to the sheet's DataHolder to load the object's data, and
		// only then are the id and the Embed type stored.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000تحJ栬楀捂潆砸捚橞潠", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000بٺآ倾搀㜂⍄⭆㙈ⶊⵌ☎َ౐⅒⍔⁖⶘▚摜Ⱞ⁠≢↤㝦䐨⽪⴬㜮㸰Ⱳぴ➶䔸⌺〼ਾ⩀㍂㍄╆⡈⩊⹌㤎⼐⅒◔⁖ⵘⱚ±⍞Ⱐⴢ↤㕦⠨↪㜬☮㕰亲⵴㑶ⅸⱺ㌺䜼ⶾ㄀㄂⠄⩆㹈䈊㔌␎⅐ⱒⱔ▖㵘ₚ㵜㕞㠠❢⭤╦⩨㬪㌬", 18))) {
			relationId = reader.Value;
			dataHolder = sheet.DataHolder;
			dataHolder.LoadOleObjectData((MellaRio.Core.Spreadsheet.XlsWorksheetBase)sheet, relationId, oleObject);
			oleObject.SetRelationId(relationId);
			oleObject.SetLinkType(MellaRio.OleLinkType.Embed);
		}
		else if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000تحJ栬楀捂潆砸捚橞潠物瑪换祤扦盨摪祬⑮⍯⑱扲整摶爸慺祼楾卿摂", 18))) {
			oleObject.SetLinkType(MellaRio.OleLinkType.Link);
			// The raw attribute value is passed together with the object to ResolveExternalUrl,
			// and its return value is what is stored as the link path.
			linkPath = this.ResolveExternalUrl(reader.Value, oleObject);
			oleObject.SetLinkPath(linkPath);
		}
		else {
			throw new System.Xml.XmlException();
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000تحسء", 18))) {
			// XmlConvert.ToInt32 throws on text that is not a 32-bit integer, for example "12a" or
			// "3000000000".
			oleObject.SetShapeId(System.Xml.XmlConvert.ToInt32(reader.Value));
		}
		// The reader still sits on the last attribute it found. MoveToElement puts it back on the
		// element, so that Read steps to the first child node.
		reader.MoveToElement();
		reader.Read();
		if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000طي棦栨′摪票摢楦卪愮揰", 18)) {
			embeddedData = this.ReadSheetData(reader, sheet, oleObject);
			oleObject.SetEmbeddedData(embeddedData);
			reader.Read();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 18)) {
				reader.Skip();
			}
		}
		return oleObject;
	}

	/// <summary>
	/// Walks a container element, reading linked objects through ReadLinkedOleObject and items
	/// through ReadOleItem and appending each result to oleObjects. An empty container is skipped
	/// whole and adds nothing. The closing ReadEndElement requires the reader to be on an end tag
	/// and moves past it.
	/// </summary>
	public void ReadOleObjectContainer(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, OleObjectCollection oleObjects) {
		OleObject linkedObject;
		OleObject item;
		if (reader.IsEmptyElement) {
			reader.Skip();
			return;
		}
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			reader.Read();
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000ब", 4)) {
					linkedObject = ReadLinkedOleObject(reader, sheet);
					oleObjects.AppendObject(linkedObject);
					reader.Read();
				}
				reader.Skip();
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000ब", 4)) {
					item = this.ReadOleItem(reader, sheet);
					oleObjects.AppendObject(item);
					reader.Skip();
				}
				else {
					reader.Skip();
				}
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Returns the object that ReadOleObject parses from a matching child. If no child matches, it
	/// returns a bare OleObject for the sheet, and if several match, the last one is kept. An empty
	/// element throws ArgumentNullException, and ReadEndElement consumes the item's end tag.
	/// </summary>
	private OleObject ReadOleItem(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		OleObject oleObject = new OleObject(sheet);
		if (reader.IsEmptyElement) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 19));
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000\u0019", 19)) {
					oleObject = this.ReadOleObject(reader, sheet);
				}
				else {
					reader.Read();
				}
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return oleObject;
	}

	/// <summary>
	/// Starts from a bare OleObject for the sheet and replaces it with the result of ReadOleObject
	/// for a matching child, stepping into any other element with Read. The first node that is not
	/// an element is skipped and ends the method with the object built so far.
	/// </summary>
	private OleObject ReadLinkedOleObject(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		OleObject oleObject;
		string name;
		if (reader == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0));
		}
		if (sheet == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 0));
		}
		oleObject = new OleObject(sheet);
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			if (reader.NodeType != System.Xml.XmlNodeType.Element) {
				reader.Skip();
				return oleObject;
			}
			name = reader.LocalName;
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("\u0000\u0000\u0000\u0000", 0)) {
				oleObject = this.ReadOleObject(reader, sheet);
			}
			else {
				reader.Read();
			}
		}
		return oleObject;
	}
}
