/*
 * Writes parts of a sheet's XML through the shared xmlWriter. WriteDocumentParts emits up to five
 * groups of elements from nodeSource. WriteNodeElement, WriteValueElement and WriteItemElement
 * each raise idCounter, write the new id as an attribute and record it in attributeValues under a
 * caller-given key, so other output can refer to each element. WriteFormulaEntries turns an
 * archive's formula text into entry elements, using SplitNameParts to divide the text and build a
 * FormulaParser for each piece.
 */
using MellaRio;

internal partial class SheetXmlWriter3
{
	private void WriteDocumentParts()
	{
		// The five parts are fetched up front and then handled in a fixed order. That order sets
		// which id each element gets, because every write raises the shared idCounter.
		CellData2 first = nodeSource.rot();
		CellData2 second = nodeSource.rou();
		CellData2 center = nodeSource.roy();
		CellData2 fourth = nodeSource.rox();
		CellData2 fifth = nodeSource.rov();
		// A part is skipped entirely unless tym() is true, so its keys never reach
		// attributeValues. Within a part, each of the two items is written only when its arfa() is
		// not ColorKind.None. The tyh() value is always written last.
		if (first.tym())
		{
			this.WriteNodeElement(first, colorKey);
			if (first.typ().arfa() != ColorKind.None)
			{
				this.WriteItemElement(first.typ(), firstKeyName, true);
			}
			if (first.tyo().arfa() != ColorKind.None)
			{
				this.WriteItemElement(first.tyo(), firstTextName, true);
			}
			this.WriteValueElement(first.tyh(), firstRefName);
		}
		// The second part is also written when ValueConverter.abxj accepts currentToken, even if
		// tym() is false.
		if (second.tym() || ValueConverter.abxj(currentToken))
		{
			this.WriteValueElement(second, secondNodeName);
			if (second.typ().arfa() != ColorKind.None)
			{
				this.WriteItemElement(second.typ(), keyValue, true);
			}
			if (second.tyo().arfa() != ColorKind.None)
			{
				this.WriteItemElement(second.tyo(), keyEnd, true);
			}
			this.WriteValueElement(second.tyh(), leftName);
		}
		if (center.tym())
		{
			// The center part stores its items under the same keyValue and keyEnd keys as the
			// second part.
			this.WriteValueElement(center, lineKey);
			if (center.typ().arfa() != ColorKind.None)
			{
				this.WriteItemElement(center.typ(), keyValue, true);
			}
			if (center.tyo().arfa() != ColorKind.None)
			{
				this.WriteItemElement(center.tyo(), keyEnd, true);
			}
			this.WriteValueElement(center.tyh(), centerName);
		}
		if (fourth.tym())
		{
			this.WriteNodeElement(fourth, fourthNodeName);
			if (fourth.typ().arfa() != ColorKind.None)
			{
				this.WriteItemElement(fourth.typ(), fourthTextName, true);
			}
			if (fourth.tyo().arfa() != ColorKind.None)
			{
				this.WriteItemElement(fourth.tyo(), fourthKeyName, true);
			}
			this.WriteValueElement(fourth.tyh(), fourthRefName);
		}
		if (fifth.tym())
		{
			this.WriteValueElement(fifth, fifthNodeName);
			if (fifth.typ().arfa() != ColorKind.None)
			{
				this.WriteItemElement(fifth.typ(), fifthTextName, true);
			}
			if (fifth.tyo().arfa() != ColorKind.None)
			{
				this.WriteItemElement(fifth.tyo(), fifthKeyName, true);
			}
			this.WriteValueElement(fifth.tyh(), utf);
		}
	}
	/// <summary>
	/// Opens the element and writes three attributes: the id, a fixed value and titleValue. It then
	/// lets uuu add content, appends the named and optional child elements, and closes the element.
	/// The key is stored only after the element is closed.
	/// </summary>
	private void WriteNodeElement(CellData2 node, string key)
	{
		xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		// The counter is raised before the id is written, so ids start at one above the previous
		// counter. For example, a counter of 4 gives the id Constants.apvd followed by 5.
		idCounter++;
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null, Constants.apvd + idCounter);
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null, titleValue);
		this.uuu(node);
		this.WriteNamedElement(node.twv().oqg(), node.txm(), node.twv().oqk());
		this.WriteOptionalElement(node.txz().akqu());
		xmlWriter.WriteEndElement();
		attributeValues.Add(key, Constants.apvd + idCounter);
	}
	/// <summary>
	/// Follows the same steps as WriteNodeElement, but with a different element name, valueText in
	/// place of titleValue, and uut in place of uuu.
	/// </summary>
	private void WriteValueElement(CellData2 node, string key)
	{
		xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		idCounter++;
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), null, Constants.apvd + idCounter);
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), null, valueText);
		this.uut(node);
		this.WriteNamedElement(node.twv().oqg(), node.txm(), node.twv().oqk());
		this.WriteOptionalElement(node.txz().akqu());
		xmlWriter.WriteEndElement();
		attributeValues.Add(key, Constants.apvd + idCounter);
	}
	/// <summary>
	/// Item elements carry just the id and one fixed attribute. Their content comes from uun, which
	/// gets the item's arer(), a null ContextInfo and the caller's flag.
	/// </summary>
	private void WriteItemElement(ItemBase item, string key, bool flag)
	{
		xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		idCounter++;
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), null, Constants.apvd + idCounter);
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		this.uun(item.arer(), item, (ContextInfo)null, flag);
		xmlWriter.WriteEndElement();
		attributeValues.Add(key, Constants.apvd + idCounter);
	}
	/// <summary>
	/// Writes a title element with the titleValue attribute and one count child holding the values
	/// 2 and 1.
	/// </summary>
	private void WriteTitleElement(ArchiveWriter2 archive)
	{
		xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), null, titleValue);
		this.WriteCountAttributes(2, 1);
		xmlWriter.WriteEndElement();
	}
	/// <summary>
	/// Returns the first non-null ErrorMessage among the written entries. It returns null when the
	/// formula is null or no entry has one, and in the null-formula case nothing is written.
	/// </summary>
	private string WriteFormulaEntries(ArchiveWriter2 archive)
	{
		string formula = archive.akqy();
		if (formula != null)
		{
			int sheetIndex = archive.akrg();
			System.Collections.ArrayList entries = this.SplitNameParts(sheetIndex, formula);
			string firstName = null;
			foreach (FormulaParser entry in entries)
			{
				// Each entry element's name is built around the converted Category. Its
				// ErrorMessage is written as an attribute.
				xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + ValueConverter.abww(entry.Category) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
				xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), null, entry.ErrorMessage);
				if (firstName == null)
				{
					firstName = entry.ErrorMessage;
				}
				foreach (EntryGroup group in entry.Tokens)
				{
					string text = group.apuo;
					System.Collections.ArrayList attributes = group.apun;
					GroupKind kind = group.apum;
					// Each token group becomes a child element named from its GroupKind. Every
					// string pair in apun becomes an attribute, with pair[0] as the name and
					// pair[1] as the value. The text content is written only when apuo is not
					// null.
					xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + ValueConverter.abww(kind));
					foreach (string[] pair in attributes)
					{
						xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), pair[0], null, pair[1]);
					}
					if (text != null)
					{
						xmlWriter.WriteString(text);
					}
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
			}
			return firstName;
		}
		return null;
	}
	private void WriteVersionElement(ArchiveWriter2 archive)
	{
		xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		// The name must contain at least one '-', or nameParts[1] throws IndexOutOfRangeException.
		// Only the first two pieces are used, so "a-b-c" writes "a" and "b".
		string[] nameParts = document.ftg().lmv().afmz().zqx().Name.Split(new char[]
		{
			'-'
		});
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null, versionValue);
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null, nameParts[0]);
		xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null, nameParts[1]);
		this.WriteCountAttributes(2, 1);
		xmlWriter.WriteEndElement();
	}
	/// <summary>
	/// Each count is written only when it is positive. With (0, 0), the child element is still
	/// written, but with no attributes.
	/// </summary>
	private void WriteCountAttributes(int first, int second)
	{
		xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		if (first > 0)
		{
			xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, first.ToString());
		}
		if (second > 0)
		{
			xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, second.ToString());
		}
		xmlWriter.WriteEndElement();
	}
	private void WriteTextElement(string text)
	{
		xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		// WriteString escapes markup characters, so the text is always stored as character data.
		xmlWriter.WriteString(text);
		xmlWriter.WriteEndElement();
	}
	private void WriteNamedElement(string name, string value, bool flag)
	{
		xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + name);
		// Null and empty values both leave out the value attribute. When flag is true, one more
		// attribute with a fixed value is added.
		if (value != null && value != "")
		{
			xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), null, value);
		}
		if (flag)
		{
			xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		xmlWriter.WriteEndElement();
	}
	/// <summary>
	/// Builds the list of FormulaParser entries that WriteFormulaEntries writes, one element per
	/// entry.
	/// </summary>
	private System.Collections.ArrayList SplitNameParts(int index, string text)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		// When ValueConverter.abwu accepts the text and index is positive, the text is replaced by
		// Factory.axuq(index) before the other checks run.
		if (ValueConverter.abwu(text) && index > 0)
		{
			text = Factory.axuq(index);
		}
		// If the text is still accepted by abwu, a positive index yields one entry with an error
		// recorded for that index. A zero or negative index yields an empty list.
		if (ValueConverter.abwu(text))
		{
			if (index > 0)
			{
				FormulaParser emptyEntry = new FormulaParser();
				emptyEntry.RecordError(index);
				result.Add(emptyEntry);
			}
			return result;
		}
		// Text containing this marker bypasses splitting and gets a single fixed entry from
		// AddItemEntry.
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) != -1)
		{
			this.AddItemEntry(index, result);
			return result;
		}
		string[] array = ValueConverter.abxe(text);
		// A result of zero or one pieces parses the whole original text as one entry, named from
		// the index alone.
		if (array.Length <= 1)
		{
			FormulaParser single = new FormulaParser();
			single.ParseFormula(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + index, index, text);
			result.Add(single);
			return result;
		}
		FormulaParser current = null;
		// With three pieces and index 4, pieces 0 and 1 get names built from 4 and their positions
		// 0 and 1. The last piece gets the name built from 4 alone. Every piece except the last
		// also gets an extra pending row pair.
		for (int num = 0; num < array.Length; num++)
		{
			string name;
			if (num == array.Length - 1)
			{
				name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + index;
			}
			else
			{
				name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + index + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + num;
			}
			current = new FormulaParser();
			current.ParseFormula(name, index, array[num]);
			if (num != array.Length - 1)
			{
				System.Collections.ArrayList pendingRows = current.PendingRows;
				string[] item = new string[]
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15),
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)
				};
				pendingRows.Add(item);
			}
			result.Add(current);
		}
		// Only the last parser builds reference tokens, and it is passed the total piece count.
		// Because this branch needs at least two pieces, current is never null here.
		current.BuildReferenceTokens(array.Length);
		return result;
	}
	private void AddItemEntry(int index, System.Collections.ArrayList entries)
	{
		// The entry is added to the list before it is filled. Since the list holds a reference to
		// it, later field changes still show up in the list.
		FormulaParser entry = new FormulaParser();
		entries.Add(entry);
		// This ErrorMessage, built from the index, is what WriteFormulaEntries returns as the
		// first name when this is the only entry.
		entry.ErrorMessage = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + index;
		entry.Category = DataType2.Text;
		// A single Reference group with null text is created. WriteFormulaEntries writes it as an
		// empty element that carries only the one attribute pair added below.
		EntryGroup group = new EntryGroup(GroupKind.Reference, null);
		entry.Tokens.Add(group);
		System.Collections.ArrayList attributes = group.apun;
		string[] item = new string[]
		{
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
		};
		attributes.Add(item);
	}
}
