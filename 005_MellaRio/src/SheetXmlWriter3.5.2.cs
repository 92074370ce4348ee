/*
 * Serializes a sheet's page-layout settings as XML through an XmlTextWriter, taking every value
 * from the object returned by Sheet.lpe() and from the sheet's two break collections.
 * WritePageSetup writes three consecutive elements and then calls WriteHeaderFooter and
 * WritePageBreaks, so all output lands as siblings inside whatever element the caller has open.
 * WriteHeaderFooter builds six strings, each joining three PrefixSection results, and hands each
 * non-empty one to WriteSection. Every element and attribute name, and every constant attribute
 * value, comes from RecordTableEnumerator.b with a per-method key, so the names are not visible
 * here. Many settings are omitted when they equal a default such as 0, 1, 100 or a Default enum
 * member.
 */
using System;
internal partial class SheetXmlWriter3
{
	/// <summary>
	/// Expects the caller to have an element open and leaves the writer at the same depth. Each of
	/// the three elements is closed before the next one opens, and the header/footer and break
	/// output follows afterwards.
	/// </summary>
	private void WritePageSetup(System.Xml.XmlTextWriter writer)
	{
		System.String contextValue = null;
		CellFormat11 setup;
		int key = 8;
		// Fetched once and read for all three elements; WriteHeaderFooter fetches it again with
		// its own call.
		setup = Sheet.lpe();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// Each of these four flags adds a constant-valued attribute only when true, so a false
		// flag leaves no trace in the output rather than an explicit false value.
		if (setup.whu())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (setup.wht())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (setup.wgo())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (setup.wgp())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		writer.WriteEndElement();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// Unlike the other two elements, this one writes all six values unconditionally, each
		// formatted by ValueFormatter.angb, so it always carries six attributes.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.wgs()));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.wgj()));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.whf()));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.wge()));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.wgz()));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.wgx()));
		writer.WriteEndElement();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		if (setup.wgm())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		// Enum-valued settings are written only when they differ from their Default member. The
		// numeric settings below follow the same pattern and are dropped when they hold 1, 1, 0 or
		// 100 respectively.
		if (setup.whr() != CellFormatType2.Default)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.whr()));
		}
		if (setup.wgt())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (setup.whs() != ChartType.Default)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.whs()));
		}
		// Inverted test: the whh() value and a second, constant attribute are written together
		// only when whw() returns false, so they appear as a pair or not at all.
		if (!setup.whw())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(setup.whh()));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (setup.whi() != 1)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(setup.whi()));
		}
		if (setup.whk() != 1)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(setup.whk()));
		}
		// The same whz() value goes out under two attribute names, and only when it is positive
		// and the wfm field is false; zero or negative values write neither.
		if (setup.whz() > 0 && !setup.wfm)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(setup.whz()));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(setup.whz()));
		}
		// Always written whatever its value, unlike the neighbouring optional settings.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.whq()));
		if (setup.wgf() != 0)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.angb(setup.wgf()));
		}
		if (setup.wgn() != ColorIndex.Default)
		{
			// The ColorIndex value is cast to int so it is written as a number through anhq rather
			// than as an enum name.
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq((int)setup.wgn()));
		}
		// 100 is treated as the default and omitted; any other value, such as 75, is written
		// through anhq.
		if (setup.whp() != 100)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(setup.whp()));
		}
		contextValue = Context.ahna;
		// Null means no attribute, but an empty string is still written as an attribute with an
		// empty value.
		if (contextValue != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), contextValue);
		}
		writer.WriteEndElement();
		// Called after the third element is closed, so the header/footer and break elements follow
		// it at the same depth.
		WriteHeaderFooter(writer);
		WritePageBreaks(writer);
	}

	/// <summary>
	/// Writes nothing at all when the six strings are all empty; otherwise it writes one element
	/// with up to four flag attributes and one child per non-empty string.
	/// </summary>
	private void WriteHeaderFooter(System.Xml.XmlTextWriter writer)
	{
		CellFormat11 setup;
		System.String firstHeader;
		System.String firstFooter;
		System.String evenHeader;
		System.String evenFooter;
		System.String oddHeader;
		System.String oddFooter;
		int key = 0;
		setup = Sheet.lpe();
		// Each string joins sections 0, 1 and 2 of one setting, and a null section contributes "",
		// so a setting whose three sections are all null yields an empty string and its child is
		// skipped. whp(int) here is an overload distinct from the parameterless whp() compared
		// with 100 in WritePageSetup.
		firstHeader = this.PrefixSection(setup.whp(0), 0) + this.PrefixSection(setup.whp(1), 1) + this.PrefixSection(setup.whp(2), 2);
		firstFooter = this.PrefixSection(setup.whh(0), 0) + this.PrefixSection(setup.whh(1), 1) + this.PrefixSection(setup.whh(2), 2);
		evenHeader = this.PrefixSection(setup.wgu(0), 0) + this.PrefixSection(setup.wgu(1), 1) + this.PrefixSection(setup.wgu(2), 2);
		evenFooter = this.PrefixSection(setup.wic(0), 0) + this.PrefixSection(setup.wic(1), 1) + this.PrefixSection(setup.wic(2), 2);
		oddHeader = this.PrefixSection(setup.wgl(0), 0) + this.PrefixSection(setup.wgl(1), 1) + this.PrefixSection(setup.wgl(2), 2);
		oddFooter = this.PrefixSection(setup.wgy(0), 0) + this.PrefixSection(setup.wgy(1), 1) + this.PrefixSection(setup.wgy(2), 2);
		if (firstHeader.Length <= 0 && firstFooter.Length <= 0 && evenHeader.Length <= 0 && evenFooter.Length <= 0 && oddHeader.Length <= 0 && oddFooter.Length <= 0)
		{
			return;
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// These attributes must be written before any WriteSection call, because XmlWriter accepts
		// attributes only before an element's content. Two flags add their attribute when true and
		// two when false.
		if (setup.wid())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (setup.wie())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (!setup.whj())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (!setup.whl())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		// Children are written in the order odd header, odd footer, even header, even footer,
		// first header, first footer, which differs from the order the strings are built above.
		if (oddHeader.Length > 0)
		{
			this.WriteSection(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), oddHeader);
		}
		if (oddFooter.Length > 0)
		{
			this.WriteSection(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), oddFooter);
		}
		if (evenHeader.Length > 0)
		{
			this.WriteSection(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), evenHeader);
		}
		if (evenFooter.Length > 0)
		{
			this.WriteSection(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), evenFooter);
		}
		if (firstHeader.Length > 0)
		{
			this.WriteSection(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), firstHeader);
		}
		if (firstFooter.Length > 0)
		{
			this.WriteSection(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), firstFooter);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Caps text at its first 255 characters: a 300-character string returns its first 255, while
	/// null and shorter strings come back unchanged.
	/// </summary>
	private static System.String TruncateHeaderText(System.String text)
	{
		if (text != null && text.Length > 255)
		{
			text = text.Substring(0, 255);
		}
		return text;
	}

	/// <summary>
	/// Null yields "" so the callers' concatenation and Length checks never see null. For sections
	/// 0, 1 and 2 the value is upper-cased only for the search, and when that section's marker
	/// string is absent the section's prefix is prepended to the original value. When the marker is
	/// present, or for any other section number, the value is returned as is.
	/// </summary>
	private System.String PrefixSection(System.String value, System.Int32 section)
	{
		int key = 0;
		if (value == null)
		{
			return "";
		}
		switch (section)
		{
		case 0:
			if (value.ToUpper().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == -1)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + value;
			}
			break;
		case 1:
			if (value.ToUpper().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == -1)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + value;
			}
			break;
		case 2:
			if (value.ToUpper().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == -1)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + value;
			}
			break;
		}
		return value;
	}

	/// <summary>
	/// The extra attribute is added only when the text starts or ends with a given string, and it
	/// uses the three-argument overload with a null namespace. WriteString escapes markup
	/// characters, so the text is emitted as character data.
	/// </summary>
	private void WriteSection(System.Xml.XmlTextWriter writer, System.String elementName, System.String text)
	{
		int key = 13;
		writer.WriteStartElement(elementName);
		if (text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || text.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		writer.WriteString(text);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes up to two elements, one for the entries of Sheet.lox() and one for Sheet.lnu(). A
	/// null or empty collection writes nothing for that side.
	/// </summary>
	private void WritePageBreaks(System.Xml.XmlTextWriter writer)
	{
		int key = 0;
		if (Sheet.lox() != null && Sheet.lox().Count > 0)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			int rowBreakCount = Sheet.lox().Count;
			// The same count is written under two attribute names. It is the collection's Count,
			// so entries skipped below as null are still included in it.
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(rowBreakCount));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(rowBreakCount));
			for (int index = 0; index < rowBreakCount; index++)
			{
				BreakRow rowBreak = Sheet.lox().qpd(index);
				if (rowBreak == null)
				{
					continue;
				}
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				// GetCapacity and GetLimit are always written and GetCount only when nonzero,
				// followed by a constant-valued attribute.
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(rowBreak.GetCapacity()));
				if (rowBreak.GetCount() != 0)
				{
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(rowBreak.GetCount()));
				}
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(rowBreak.GetLimit()));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		if (Sheet.lnu() != null && Sheet.lnu().Count > 0)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			int columnBreakCount = Sheet.lnu().Count;
			// Mirrors the first block: the count goes out twice, then for each entry amfa and amez
			// are always written, amey only when nonzero, and then a constant attribute.
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(columnBreakCount));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(columnBreakCount));
			for (int index = 0; index < columnBreakCount; index++)
			{
				ColumnBreak columnBreak = Sheet.lnu().ames(index);
				if (columnBreak == null)
				{
					continue;
				}
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(columnBreak.amfa()));
				if (columnBreak.amey() != 0)
				{
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(columnBreak.amey()));
				}
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), ValueFormatter.anhq(columnBreak.amez()));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
