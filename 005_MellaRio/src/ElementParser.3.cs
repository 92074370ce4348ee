/*
 * Loads a referenced part of a spreadsheet package and fills a parse context from XML elements.
 * LoadPart finds the part path in lookupTable, then picks or creates a SheetContext2 based on
 * isDeferred and the workbook's read mode. It reads the part twice with PartReader. When the part
 * names a linked document, LoadPartDocument resolves it through a relations map and runs a nested
 * ElementParser over it. ReadPartElements calls LoadPart first, so context.ahln already points at
 * the new sheet when its attributes and children are read. All of these methods share colorPalette
 * and packageStore.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;
#pragma warning disable
internal partial class ElementParser {

	private void ReadChildElements(XmlElement element, ParseContext2 context) {
		var nodeList = element.ChildNodes;
		for (var num = 0; num < nodeList.Count; num++) {
			// Text, comment and other non-element nodes are skipped, so the cast that follows
			// cannot fail.
			if (!(nodeList[num] is XmlElement))
				continue;
			var xml = (XmlElement)nodeList[num];
			var nodeName = xml.LocalName;
			if (nodeName != RecordTableEnumerator.b("\b\u0015", 5))
				continue;
			var value = ValueFormatter.anfm(xml, RecordTableEnumerator.b("\b\u0015", 5));
			if (value != RecordTableEnumerator.b("\b\u0015", 5))
				continue;
			if (context.ahlo() == ObjectKind.False) {
				var formulaRecord = (FormulaRecord2)context.ahln;
			}
		}
	}

	private void ReadSheetContent(XmlElement element, ParseContext2 context) {
		// Every matching child element is written into this one section, in document order.
		var section = context.ahln.fwk();
		// The optional child's attributes are applied before any text, so setup values are in
		// place when the writers run.
		var node = ValueFormatter.anfl(element, RecordTableEnumerator.b("\b\u0015", 7));
		if (node != null)
			ReadAttributes(node, context);
		// The flag is true only for the first matching child and is cleared after it. With three
		// matching children, only the first PartReader.asdl call gets true.
		var flag = true;
		var list = element.ChildNodes;
		for (var num = 0; num < list.Count; num++) {
			if (!(list[num] is XmlElement))
				continue;
			var xml = (XmlElement)list[num];
			var localName = xml.LocalName;
			if (localName != RecordTableEnumerator.b("\b\u0015", 7))
				continue;
			var writer = new CellWriter4();
			var xmlTextReader = CreateElementReader(xml);
			// WhitespaceHandling.All keeps whitespace nodes, so spaces inside text runs reach the
			// writer.
			xmlTextReader.WhitespaceHandling = WhitespaceHandling.All;
			PartReader.asdl(xmlTextReader, writer, flag);
			if (writer.appl != null) {
				var palette = colorPalette;
				for (var index = 0; index < writer.appl.Count; index++) {
					var item = (TextItem)writer.appl[index];
					// A value is filled in only for items that have a huc, an empty or null ypy(),
					// ypt() false and a context kind of False. Every other item is left unchanged.
					if (item.huc == null)
						continue;
					if (!string.IsNullOrEmpty(item.huc.ypy()))
						continue;
					if (item.huc.ypt())
						continue;
					if (context.ahlo() != ObjectKind.False)
						continue;
					var isMatch = false;
					// isMatch is true only when ypv() is non-null and equals the string from
					// RecordTableEnumerator.b. It selects how palette.afmo.bblq.bblm looks up the
					// text.
					if (item.huc.ypv() != null && item.huc.ypv() == RecordTableEnumerator.b("\b\u0015", 7))
						isMatch = true;
					var text = palette.afmo.bblq.bblm(item.huc.yqb(), isMatch);
					// A null lookup result falls back to the default string, so ypz never receives
					// null here.
					if (text == null)
						text = RecordTableEnumerator.b("\b\u0015", 7);
					item.huc.ypz(text);
				}
			}
			// The writer is flushed only after the fix-ups above, so the filled-in values are what
			// reach the section.
			writer.appr(section, colorPalette.afnh());
			if (flag)
				flag = false;
		}
	}

	/// <summary>
	/// Maps attributes of the element onto the page setup object and the section. An attribute
	/// whose name matches none of the branches is ignored.
	/// </summary>
	private void ReadAttributes(XmlElement element, ParseContext2 context) {
		var section = context.ahln.fwk();
		var setup = context.ahln.fsi();
		var attributes = element.Attributes;
		for (var num = 0; num < attributes.Count; num++) {
			var xml = attributes[num];
			if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4)) {
				setup.awvi(ValueFormatter.anhc(xml.Value));
				setup.awvg(false);
			}
			else if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4)) {
				setup.awvk(ValueFormatter.anhc(xml.Value));
				setup.awvg(false);
			}
			else if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4)) {
				setup.awvg(ValueFormatter.anhc(xml.Value));
				setup.awvg(false);
			}
			else if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4)) {
				setup.awvf(ValueFormatter.anhc(xml.Value));
				setup.awvg(false);
			}
			else if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4))
				context.ahln.fru(ValueFormatter.angk(xml.Value));
			else if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4))
				context.ahln.frr(ValueFormatter.angk(xml.Value));
			else if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4))
				section.vwq(ValueFormatter.anhi(xml.Value));
			else if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4))
				section.vwq(ValueFormatter.anjd(xml.Value));
			else if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4))
				section.enabled = xml.Value == null || xml.Value != RecordTableEnumerator.b("\b\u0015", 4);
			else if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 4))
				section.Index(ValueFormatter.anhc(xml.Value));
		}

		// The mere presence of this child sets awvf(true), whatever its content. Because it runs
		// after the attribute loop, it overrides an attribute-supplied value.
		var child = ValueFormatter.anfl(element, RecordTableEnumerator.b("\b\u0015", 4));
		if (child != null)
			setup.awvf(true);
	}

	private void LoadPart(ParseContext2 context) {
		SheetContext2 referenceBook;
		Workbook2 workbook;
		// lookupTable must hold an ExtensionItem under context.ahlc, or the cast throws.
		var item = (ExtensionItem)lookupTable[context.ahlc];
		XmlTextReader xmlTextReader = null;
		string path;
		// If abrl starts with the string, its first character is dropped. Otherwise the string is
		// prepended to the bare file name, and any directory in abrl is discarded.
		if (item.abrl.StartsWith(RecordTableEnumerator.b("\b\u0015", 13)))
			path = item.abrl.Substring(1);
		else
			path = RecordTableEnumerator.b("\b\u0015", 13) + Path.GetFileName(item.abrl);
		xmlTextReader = SheetRenderer.ayqd(packageStore, path);
		workbook = workbookContext.hvb;
		// In deferred mode the sheet is built on packageRoot.roj() and registered there. Otherwise
		// Replace mode reuses the workbook's sheet at index 0, and any other mode appends a new
		// one.
		if (isDeferred) {
			referenceBook = new SheetContext2(workbook, packageRoot.roj());
			packageRoot.roj().vxr((Cell4)referenceBook.rnn());
		}
		else {
			if (workbook.lnc() != ReadMode.Replace) {
				referenceBook = new SheetContext2(workbook);
				workbook.lnt().ammm(referenceBook);
			}
			else
				referenceBook = workbook.lnt().amml(0);
			workbook.lpf().vxr((Cell4)referenceBook.rnn());
		}

		// The sheet's state is reset and a fresh spr228 records the part path. The context then
		// switches to the new sheet so that later reads target it.
		referenceBook.ror().rjn();
		referenceBook.rlh = new spr228();
		referenceBook.rlh.pet = path;
		context.ahln = referenceBook.rnn();
		context.ahln.fqq = new RecordInfo(true);
		context.ahlp();
		Hashtable hashtable = null;
		var oldNewRef = RecordTableEnumerator.b("\b\u0015", 13) + Path.GetFileName(path) +
			RecordTableEnumerator.b("\b\u0015", 13);
		// The companion map is read only when gmq(..., true) reports it exists, that is, does not
		// return -1. If it is absent, PartReader gets a null map.
		if (packageStore.gmq(oldNewRef, true) != -1) {
			var mapReader = SheetRenderer.ayqd(packageStore, oldNewRef);
			hashtable = XmlRecordReader.ReadRecordMap(mapReader);
			mapReader.Close();
		}
		var partReader = new PartReader(workbookContext.hvl, workbookContext, referenceBook, hashtable);
		// XmlTextReader is forward-only, so the part is reopened for each pass. asdj runs before
		// asdk.
		xmlTextReader = SheetRenderer.ayqd(packageStore, path);
		partReader.asdj(xmlTextReader);
		xmlTextReader.Close();
		xmlTextReader = SheetRenderer.ayqd(packageStore, path);
		partReader.asdk(xmlTextReader);
		xmlTextReader.Close();
		colorPalette.afmk.huv(path);
		// pes is set during the passes when the part names a linked document, which is then
		// loaded.
		if (referenceBook.rlh.pes != null)
			LoadPartDocument(referenceBook, path);
	}

	private void LoadPartDocument(SheetContext2 sheet, string partPath) {
		var fileName = Path.GetFileName(partPath);
		// For "a/b/sheet1.xml" the directory is "a/b/". The relations path is built from that
		// directory, the string, the file name and a second string.
		var directory = partPath.Substring(0, partPath.Length - fileName.Length);
		var relationsPath = directory + RecordTableEnumerator.b("\b\u0015", 4) + fileName +
			RecordTableEnumerator.b("\b\u0015", 4);
		var xmlTextReader = SheetRenderer.ayqd(packageStore, relationsPath);
		var relations = XmlRecordReader.ReadRecordMap(xmlTextReader);
		xmlTextReader.Close();
		var key = sheet.rlh.pes;
		// A relations map that is missing or empty, or that lacks the sheet's key, throws
		// SpreadsheetException naming the relations path.
		if (relations == null || relations.Count == 0)
			throw new SpreadsheetException(ErrorCode.False,
				relationsPath + RecordTableEnumerator.b("\b\u0015", 4));

		if (!relations.ContainsKey(key))
			throw new SpreadsheetException(ErrorCode.False,
				relationsPath + RecordTableEnumerator.b("\b\u0015", 4) + key);

		var value = (ExtensionItem)relations[key];
		// The target path is resolved relative to the part path, and its directory is used to
		// locate the target's own map.
		var path = ValueFormatter.anfl(partPath, value.abrl);
		var fileName2 = Path.GetFileName(path);
		directory = path.Substring(0, path.Length - fileName2.Length);
		var oldNewRef2 = directory + RecordTableEnumerator.b("\b\u0015", 4) + Path.GetFileName(path) +
			RecordTableEnumerator.b("\b\u0015", 4);
		sheet.rlh.peu = path;
		Hashtable hashtable = null;
		if (packageStore.gmq(oldNewRef2, true) != -1) {
			xmlTextReader = SheetRenderer.ayqd(packageStore, oldNewRef2);
			hashtable = XmlRecordReader.ReadRecordMap(xmlTextReader);
			xmlTextReader.Close();
		}

		var blob = packageStore.gna(path);
		var stream = packageStore.gmq(blob);
		var document = ElementChecker.baxl(stream);
		stream.Close();
		// The nested parser shares workbookContext and packageStore but gets its own map. Its
		// cachedItems are handed to the sheet only when there is at least one.
		var parser = new ElementParser(workbookContext, sheet, document, hashtable, packageStore);
		parser.ProcessDocument();
		if (parser.cachedItems.Count > 0)
			sheet.rok().vxo(parser.cachedItems);
		colorPalette.afmk.huv(path);
	}

	private void ReadPartElements(XmlElement element, ParseContext2 context) {
		// LoadPart must run first because it replaces context.ahln, which every later step writes
		// to.
		LoadPart(context);
		var root = element;
		// When ahle is false, the values are read from a child element rather than from the
		// element itself.
		if (!context.ahle)
			root = ValueFormatter.anfl(element, RecordTableEnumerator.b("\b\u0015", 19));

		context.ahln.frn(ValueFormatter.anfm(root, RecordTableEnumerator.b("\b\u0015", 19)));
		context.ahln.fqq.anka = ValueFormatter.anfm(root, RecordTableEnumerator.b("\b\u0015", 19));
		var childNodes = root.ChildNodes;
		for (var num = 0; num < childNodes.Count; num++) {
			if (!(childNodes[num] is XmlElement))
				continue;
			var xml = (XmlElement)childNodes[num];
			if (xml.LocalName == RecordTableEnumerator.b("\b\u0015", 19))
				ReadNestedElements(xml, context);
		}

		// When ahle is true, the trailing child element is not read at all.
		if (context.ahle)
			return;
		var node = ValueFormatter.anfl(element, RecordTableEnumerator.b("\b\u0015", 19));
		if (node == null)
			return;
		// Each of the two attributes is applied only when present, so a missing one leaves the
		// current value unchanged.
		var first = ValueFormatter.anfm(node, RecordTableEnumerator.b("\b\u0015", 19));
		if (first != null)
			context.ahln.frx(ValueFormatter.anjf(first));
		var second = ValueFormatter.anfm(node, RecordTableEnumerator.b("\b\u0015", 19));
		if (second != null)
			context.ahln.ftv(ValueFormatter.anjf(second));
	}

	/// <summary>
	/// Passes each element child whose local name matches to ReadAttributes2, in document order.
	/// </summary>
	private void ReadNestedElements(XmlElement element, ParseContext2 context) {
		var childNodes = element.ChildNodes;
		for (var num = 0; num < childNodes.Count; num++) {
			if (!(childNodes[num] is XmlElement))
				continue;
			var xml = (XmlElement)childNodes[num];
			var localName = xml.LocalName;
			if (localName != RecordTableEnumerator.b("\b\u0015", 5))
				continue;

			ReadAttributes2(xml, context);
		}
	}
}
