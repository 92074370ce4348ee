/*
 * Writes workbook and worksheet content as spreadsheet XML through an XmlWriter. A static
 * constructor fills fixed lookup tables once. External workbooks from the workbook's collection go
 * under one lazily opened wrapper element. Each one gets a freshly generated id in the caller's
 * RelationsCollection, and that id is written back as an attribute. Horizontal and vertical page
 * breaks are grouped by a key in a SortedList so they come out in ascending key order, then
 * written through the shared attribute helpers, which are each given a default value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.XmlSerialization
{
	internal partial class sprᶅ
	{
		/// <summary>
		/// Callback shape for writing one attribute from a protection value, the attribute's
		/// default and the single protection flag to test.
		/// </summary>
		private delegate void ProtectionWriteHandler(XmlWriter writer, string attributeName, SheetProtectionType protection, bool defaultValue, SheetProtectionType flag);

		public enum CellType
		{
			Boolean,
			Error,
			inlineStr,
			Number,
			SharedString,
			str
		}

		public enum FormulaType
		{
			array,
			dataTable,
			normal,
			shared
		}

		/// <summary>
		/// Runs once, before the type is first used, so every table below is ready before any
		/// instance method reads it.
		/// </summary>
		static sprᶅ()
		{
			IgnoreErrorTypes = new IgnoreErrorType[7]
			{
				IgnoreErrorType.EmptyCellReferences,
				IgnoreErrorType.EvaluateToError,
				IgnoreErrorType.InconsistentFormula,
				IgnoreErrorType.NumberAsText,
				IgnoreErrorType.OmittedCells,
				IgnoreErrorType.TextDate,
				IgnoreErrorType.UnlockedFormulaCells
			};
			ignoreErrorNames = new string[12]
			{
				"sheet",
				"comment",
				string.Empty,
				"drawing",
				"hyperlink",
				string.Empty,
				"pivotTable",
				"slicer",
				"table",
				"threadedComment",
				string.Empty,
				string.Empty
			};
			defaultPrefix = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";
			// Seven entries, in this fixed order.
			IgnoreErrorAttributeNames = new string[7]
			{
				"b",
				"e",
				"inlineStr",
				"n",
				"s",
				"str",
				"d"
			};
			// Holds the newline, carriage return and tab characters.
			invalidXmlChars = new char[3]
			{
				'\n',
				'\r',
				'\t'
			};
		}

		/// <summary>
		/// Writes one extLst element with one attribute per entry, in the dictionary's enumeration
		/// order, passing an empty string as each attribute's default; null arguments throw before
		/// anything is written.
		/// </summary>
		private void WriteDictionaryElement(XmlWriter writer, Dictionary<string, string> values)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}
			writer.WriteStartElement("extLst");
			foreach (KeyValuePair<string, string> item in values)
			{
				WriteStringAttributeIfChanged(writer, item.Key, item.Value, string.Empty);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Treats zero as "no entry". With the key absent, 5 adds "5" and 0 does nothing; with the
		/// key present, 0 removes it and 3 overwrites it with "3".
		/// </summary>
		private void SetOrRemoveEntry(Dictionary<string, string> entries, string key, int value)
		{
			if (!entries.ContainsKey(key))
			{
				if (value != 0)
				{
					entries.Add(key, value.ToString());
				}
			}
			else if (value == 0)
			{
				entries.Remove(key);
			}
			else
			{
				entries[key] = value.ToString();
			}
		}

		private void WriteExternalReferences(XmlWriter writer, RelationsCollection relations)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			XlsExternBookCollection xlsExternBookCollection = workbook.ExternWorkbooks;
			// Stays true until the wrapper element is opened, so nothing is written when every
			// book is skipped.
			bool flag = true;
			if (xlsExternBookCollection.Count > 0)
			{
				int count = xlsExternBookCollection.Count;
				// checked makes the index increment throw on overflow instead of wrapping.
				for (int num = 0; num < count; num = checked(num + 1))
				{
					XlsExternWorkbook xlsExternWorkbook = xlsExternBookCollection[num];
					// Add-in function books, internal references and books with a null or empty
					// URL get no element.
					if (xlsExternWorkbook.IsAddInFunctions || xlsExternWorkbook.IsInternalReference || string.IsNullOrEmpty(xlsExternWorkbook.URL))
					{
						continue;
					}
					if (flag)
					{
						writer.WriteStartElement("externalReferences");
						flag = false;
					}
					WriteExternalBook(xlsExternWorkbook, writer, relations);
				}
			}
			// Closes the wrapper only if the loop opened it, keeping start and end elements
			// paired.
			if (!flag)
			{
				writer.WriteEndElement();
			}
		}

		private void WriteExternalBook(XlsExternWorkbook externBook, XmlWriter writer, RelationsCollection relations)
		{
			if (externBook == null)
			{
				throw new ArgumentNullException("externBook");
			}
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			// The path comes from the workbook's data holder; a '/' is put in front before it is
			// stored as an externalLink relation.
			string text = workbook.DataHolder.ᜀ(externBook);
			writer.WriteStartElement("externalReference");
			// A new id is generated for each book, so two books never share a relation entry.
			string key = relations.GenerateRelationId();
			relations[key] = new sprᬁ('/' + text, "externalLink");
			writer.WriteAttributeString("r", "id", key);
			writer.WriteEndElement();
		}

		private void WritePageBreaks(XmlWriter writer, IWorksheet sheet)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (sheet == null)
			{
				throw new ArgumentNullException("sheet");
			}
			// These casts throw if the sheet's collections are other implementations; a null
			// collection just skips that kind of break.
			XlsHPageBreaksCollection xlsHPageBreaksCollection = (XlsHPageBreaksCollection)sheet.HPageBreaks;
			if (xlsHPageBreaksCollection != null)
			{
				WriteHorizontalPageBreaks(writer, xlsHPageBreaksCollection);
			}
			XlsVPageBreaksCollection xlsVPageBreaksCollection = (XlsVPageBreaksCollection)sheet.VPageBreaks;
			if (xlsVPageBreaksCollection != null)
			{
				WriteVerticalPageBreaks(writer, xlsVPageBreaksCollection);
			}
		}

		private void WriteHorizontalPageBreaks(XmlWriter writer, XlsHPageBreaksCollection pageBreaks)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (pageBreaks == null)
			{
				throw new ArgumentNullException("pageBreaks");
			}
			int count = pageBreaks.Count;
			// With no breaks the method returns early, so no empty rowBreaks element is written.
			if (count == 0)
			{
				return;
			}
			SortedList<int, List<XlsHPageBreak>> sortedList = new SortedList<int, List<XlsHPageBreak>>();
			for (int i = 0; i < count; i = checked(i + 1))
			{
				XlsHPageBreak xlsHPageBreak = (XlsHPageBreak)pageBreaks[i];
				// Groups breaks by this key. Keys 10, 3, 10 are written as 3, then the first 10,
				// then the second 10: ascending by key, collection order within a key.
				int key = xlsHPageBreak.HPageBreak.ᜃ();
				if (!sortedList.TryGetValue(key, out List<XlsHPageBreak> value))
				{
					value = new List<XlsHPageBreak>();
					sortedList.Add(key, value);
				}
				value.Add(xlsHPageBreak);
			}
			writer.WriteStartElement("rowBreaks");
			// count is the total number of breaks, not the number of distinct keys.
			WriteIntAttribute(writer, "count", count, 0);
			WriteIntAttribute(writer, "manualBreakCount", pageBreaks.ManualBreakCount, 0);
			for (int j = 0; j < sortedList.Count; j = checked(j + 1))
			{
				List<XlsHPageBreak> list = sortedList.Values[j];
				int count2 = list.Count;
				for (int k = 0; k < count2; k = checked(k + 1))
				{
					XlsHPageBreak xlsHPageBreak2 = list[k];
					RecordType27.HorizontalBreakInfo hPageBreak = xlsHPageBreak2.HPageBreak;
					// Here ᜃ is passed as id, ᜀ as min and ᜁ as max; the vertical method uses a
					// different order for its record type.
					WritePageBreak(writer, hPageBreak.ᜃ(), hPageBreak.ᜀ(), hPageBreak.ᜁ(), xlsHPageBreak2.Type);
				}
			}
			writer.WriteEndElement();
		}

		private void WriteVerticalPageBreaks(XmlWriter writer, XlsVPageBreaksCollection pageBreaks)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (pageBreaks == null)
			{
				throw new ArgumentNullException("pageBreaks");
			}
			int count = pageBreaks.Count;
			if (count == 0)
			{
				return;
			}
			SortedList<int, List<XlsVPageBreak>> sortedList = new SortedList<int, List<XlsVPageBreak>>();
			for (int i = 0; i < count; i = checked(i + 1))
			{
				XlsVPageBreak xlsVPageBreak = (XlsVPageBreak)pageBreaks[i];
				// Vertical breaks are grouped by ᜁ, the value later written as their id.
				int key = xlsVPageBreak.VPageBreak.ᜁ();
				if (!sortedList.TryGetValue(key, out List<XlsVPageBreak> value))
				{
					value = new List<XlsVPageBreak>();
					sortedList.Add(key, value);
				}
				value.Add(xlsVPageBreak);
			}
			writer.WriteStartElement("colBreaks");
			WriteIntAttribute(writer, "count", count, 0);
			WriteIntAttribute(writer, "manualBreakCount", pageBreaks.ManualBreakCount, 0);
			for (int j = 0; j < sortedList.Count; j = checked(j + 1))
			{
				List<XlsVPageBreak> list = sortedList.Values[j];
				int count2 = list.Count;
				for (int k = 0; k < count2; k = checked(k + 1))
				{
					XlsVPageBreak xlsVPageBreak2 = list[k];
					RecordType26.VerticalBreakInfo vPageBreak = xlsVPageBreak2.VPageBreak;
					// Here ᜁ is passed as id, ᜃ as min and ᜀ as max.
					WritePageBreak(writer, vPageBreak.ᜁ(), vPageBreak.ᜃ(), vPageBreak.ᜀ(), xlsVPageBreak2.Type);
				}
			}
			writer.WriteEndElement();
		}

		private void WritePageBreak(XmlWriter writer, int id, int min, int max, PageBreakType type)
		{
			writer.WriteStartElement("brk");
			WriteIntAttribute(writer, "id", id, 0);
			WriteIntAttribute(writer, "min", min, 0);
			WriteIntAttribute(writer, "max", max, 0);
			// man is true only for PageBreakType.Manual; every other type gives false.
			WriteBoolAttribute(writer, "man", type == PageBreakType.Manual, false);
			writer.WriteEndElement();
		}

		public static void WriteExtent(XmlWriter writer, Size size)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			int num = size.Width;
			int num2 = size.Height;
			// Both sizes are converted by sprᩯ.ᜀ toward EMU and then truncated to int.
			num = (int)sprᩯ.ᜀ(num, MeasureUnits.EMU);
			num2 = (int)sprᩯ.ᜀ(num2, MeasureUnits.EMU);
			writer.WriteStartElement("a", "off");
			// A width or height that is zero or negative after conversion is replaced by a fixed
			// fallback, so the written values are always positive.
			if (num <= 0)
			{
				num = 8666049;
			}
			if (num2 <= 0)
			{
				num2 = 6293304;
			}
			// The converted width is written as x and the height as y, using invariant-free int
			// ToString.
			writer.WriteAttributeString("x", num.ToString());
			writer.WriteAttributeString("y", num2.ToString());
			writer.WriteEndElement();
		}
	}
}
