/*
 * Reads spreadsheet XML parts with an XmlReader and hands what it finds to the workbook, the shape
 * collection, the relations collection or a worksheet. String items go into workbook.InnerSST, and
 * the callers get back the resulting index. ReadShapes works through its child elements in
 * document order. It keeps a dictionary of XlsShape entries and an optional stream, and both are
 * passed on to the helper readers as they are filled. Each public reader first checks the current
 * element's name and throws XmlException on any other name.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal partial class ShapeXmlReader
	{
		#region sst
		/// <summary>
		/// Parse Sst record
		/// </summary>
		/// <param name="reader">XmlReader to read from</param>
		/// <returns>Key for the sst table</returns>
		/// <exception cref="ArgumentNullException">all incoming parameters must be not null</exception>
		public int ReadStringIndex(XmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("ҽ",3));

			// Only two element names are accepted, and the second of them marks the item as rich
			// text for ReadTextItem.
			if (reader.LocalName != RecordTableEnumerator.b("ҵ",3) && reader.LocalName != RecordTableEnumerator.b("Ҵ",3))
				throw new XmlException(RecordTableEnumerator.b("ҽ",3));

			bool isRichText = reader.LocalName == RecordTableEnumerator.b("Ҵ",3);
			int cell =  -1;
			// Moves from the opening tag to its first child, so the checks below look at the
			// content rather than the wrapper.
			reader.Read();

			// When that first node is an empty element, an empty string is registered in the
			// shared string table and its index is returned.
			if (reader.IsEmptyElement)
			{
				cell = workbook.InnerSST.AddIncrease((object)string.Empty, false);
				reader.Skip();
				return cell;
			}

			// Each recognised child overwrites cell, so the index from the last such child wins,
			// and cell stays -1 if there are none. The helpers must move the reader past their
			// element, or this loop would not end.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("ҡ",3))
					cell = ReadTextItem(reader, isRichText);
				else if (name == RecordTableEnumerator.b("Ҭ",3))
					cell = AddSharedStringItem(reader);
				else
					reader.Skip();
			}

			return cell;
		}

		/// <summary>
		/// Works like ReadStringIndex, but it also passes out the plain text through val when
		/// ReadSimpleString handles a child.
		/// </summary>
		internal int ReadCellValueIndex(XmlReader reader, out string val)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("Ҡң",6));

			if (reader.LocalName != RecordTableEnumerator.b("ҢҤ",6) && reader.LocalName != RecordTableEnumerator.b("Ң",6))
				throw new XmlException(RecordTableEnumerator.b("Ҡң",6));

			bool isRichText = reader.LocalName == RecordTableEnumerator.b("Ң",6);
			int cell = -1;
			reader.Read();
			// val is set before the early return because an out parameter must be assigned on
			// every path.
			val = null;

			if (reader.IsEmptyElement)
			{
				cell = workbook.InnerSST.AddIncrease((object)string.Empty, false);
				reader.Skip();
				return cell;
			}

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("ҟ",6))
					cell = ReadSimpleString(reader, isRichText, out val);
				else if (name == RecordTableEnumerator.b("Ҥ",6))
					cell = AddSharedStringItem(reader);
				else
					reader.Skip();
			}

			return cell;
		}
		#endregion

		#region Collection of shapes
		/// <summary>
		/// Parses collection of shapes
		/// </summary>
		/// <param name="reader">XmlReader to read from</param>
		/// <param name="shapeCollection">Where we should add shapes to</param>
		/// <param name="relations">List of relations</param>
		/// <exception cref="ArgumentNullException">all incoming parameters must be not null</exception>
		public void ReadShapes(XmlReader reader, ShapeCollectionBase shapeCollection, RelationsCollection relations, string path)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("ҧҩ",11));
			if (shapeCollection == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("Ҧҩ",11));

			Dictionary<string, XlsShape> dict = null;
			Stream stream = null;

			// Moves forward to the first element, stopping early when the input is exhausted. The
			// name check below then throws.
			while (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				if (reader.NodeType == XmlNodeType.None)
					break;
			}

			if (reader.LocalName != RecordTableEnumerator.b("ҩҩ",11))
				throw new XmlException(RecordTableEnumerator.b("Ҩҩ",11));

			reader.Read();

			// dict is filled by ReadShapeElement and then read by the later helpers. stream stays
			// null until the third recognised element is seen.
			dict = new Dictionary<string, XlsShape>();
			stream = null;

			// The EOF test stops the loop on truncated input that has no closing tag.
			while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}

				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("Қ",11))
					this.ReadShapeElement(reader, shapeCollection, dict, stream);
				else if (name == RecordTableEnumerator.b("ҫ",11))
				{
					// The choice of helper depends on what came earlier in the document: if shape
					// elements already filled dict, its entries are completed; otherwise the
					// collection is built from this element.
					if (dict.Count != 0)
						this.ReadShapeEntries(reader, dict, relations, path);
					else
						this.ReadShapeCollection(reader, dict, relations, path, shapeCollection, stream);
				}
				else if (name == RecordTableEnumerator.b("Ҫ",11))
				{
					stream = MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.ReadNodeAsStream(reader);
					// The stream is rewound so that later helpers read it from the start.
					stream.Position = 0;
				}
				else
					reader.Skip();
			}
		}
		#endregion

		#region relationships RelationsCollection
		public RelationsCollection ReadRelations(XmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("Ққ",16));

			RelationsCollection retValue = new RelationsCollection();
			while (reader.NodeType != XmlNodeType.Element)
				reader.Read();

			if (reader.LocalName != RecordTableEnumerator.b("қҝ",16))
				throw new XmlException(RecordTableEnumerator.b("қҝ",16) + reader.Name);

			// An empty root yields null rather than an empty collection, so callers have to handle
			// null.
			if (reader.IsEmptyElement)
				return null;

			reader.Read();

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Any child element with another name is rejected, and the reader's current
					// value is added to the message.
					if (reader.LocalName != RecordTableEnumerator.b("ҊҋҌ",16))
						throw new XmlException(RecordTableEnumerator.b("ҊҋҌ",16) + reader.Value);

					// The overload adds the current relation to retValue, and the Read below then
					// moves to the next sibling.
					ReadRelations(reader, retValue);
				}
				reader.Read();
			}

			return retValue;
		}
		#endregion

		public Dictionary<string, string> ReadAttributeMap(XmlReader reader, IInternalWorksheet sheet, List<int> styleIndexes, string path)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("늗ꔘ㲚㻜㷞㦠ꚣ", 16));
			}
			if (sheet == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("늗ꔘ㲚㻜㷞㦠ꚭ", 16));
			}
			if (reader.LocalName != RecordTableEnumerator.b("늗ꔘ㳚㻜㱞㦠꙯ꚭ", 16))
			{
				throw new XmlException(RecordTableEnumerator.b("늗ꔔ㳚㻜㯞㦠꙯툤憦攨杪㏬蝮匰杲朴螶", 16));
			}
			reader.MoveToElement();
			Dictionary<string, string> dictionary = null;
			// The result stays null when the element has no attributes. Dictionary.Add throws if
			// two attributes share a local name.
			if (reader.MoveToFirstAttribute())
			{
				dictionary = new Dictionary<string, string>();
				dictionary.Add(reader.LocalName, reader.Value);
				while (reader.MoveToNextAttribute())
				{
					dictionary.Add(reader.LocalName, reader.Value);
				}
				// Returns from the attributes to the element, so that IsEmptyElement below
				// describes the element itself.
				reader.MoveToElement();
			}
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				// num is the row number passed to ReadRow. Each call continues from the number it
				// returned: if ReadRow returns 5, the next row is read with 6.
				int num = 1;
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					if (reader.LocalName == RecordTableEnumerator.b("늗ꔄ㲚㻜㓞㦠ꚭ㗲㑴琶ㇸ瓺惼㗾㏀時㇄㗆攈㗊晌㗎", 16))
					{
						num = this.ReadRow(reader, sheet, styleIndexes, path, num);
						num++;
					}
					// Every child is skipped after it is handled, so the loop advances even when
					// no row matched.
					reader.Skip();
				}
			}
			// Moves past the closing tag, or past the element itself when it was empty.
			reader.Read();
			return dictionary;
		}

		#region sheets
		public void ReadSheetContent(XmlReader reader, XlsWorksheet sheet)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("Ґ",9));

			if (sheet == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("ҍ",9));

			// The do-while always reads at least once, so the reader leaves the node it started on
			// before it looks for an element.
			do
			{
				reader.Read();
			}
			while (reader.NodeType != XmlNodeType.Element);

			// An optional wrapper element is stepped into so that its children are read in the
			// loop.
			if (reader.LocalName == RecordTableEnumerator.b("Ҏ",9))
				reader.Read();

			List<string> authors = null;

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string name = reader.LocalName;
					// The author list must come before the comments element; otherwise
					// ReadWorksheetComments receives null.
					if (name == RecordTableEnumerator.b("Ҍ",9))
						authors = ReadStringList(reader);
					else if (name == RecordTableEnumerator.b("ҏ",9))
						this.ReadWorksheetComments(reader, authors, sheet);
					else
						throw new XmlException(RecordTableEnumerator.b("Ґ",9));
				}
				else
				{
					reader.Skip();
				}
			}
		}
		#endregion

		public void ReadWorksheetElement(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> names, Dictionary<string, object> items)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("햣履睧ﻩ욫䱭ꅯ圱", 3));
			}
			if (sheet == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("햣履睧ﻩ욫䱭ꅯ圱", 3));
			}
			if (names == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("飀磂琄瑆쩈今륌兎ﱐ޲哴榶뉸區됼御Ŀ䳂", 3));
			}
			while (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			// Two root element names are accepted, and the message for any other name includes the
			// name that was found.
			if (reader.LocalName != RecordTableEnumerator.b("硡督", 3) && reader.LocalName != RecordTableEnumerator.b("瑡晣㷥", 3))
			{
				throw new XmlException(RecordTableEnumerator.b("晀瑂璄璆ٮ۰ܮݮ׼󙲑", 3) + reader.LocalName);
			}
			reader.Read();
			// A root with nothing after it leaves the sheet untouched.
			if (reader.NodeType == XmlNodeType.None)
			{
				return;
			}
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				// Four element names are handed to ReadDrawingElement and one to ReadSheetBody;
				// every other element is skipped whole.
				if (name == RecordTableEnumerator.b("晀瑂璄璆рӊט٪او笰磲", 3)
					|| name == RecordTableEnumerator.b("暀瑂璄璆หӌ٪ږժ欰䑲麴커뭺趼醾", 3)
					|| name == RecordTableEnumerator.b("晀瑂璄璆ٖٶܸݺ", 3)
					|| name == RecordTableEnumerator.b("晀瑂璄璆܈ٌٰؖݲݻت׬欰┲麴", 3))
				{
					this.ReadDrawingElement(reader, sheet, path, names, items);
				}
				else if (name == RecordTableEnumerator.b("晀瑂璄璆کث׬ݮܰ", 3))
				{
					ReadSheetBody(reader, sheet, path, names, items);
				}
				else
				{
					reader.Skip();
				}
			}
		}
	}
}
