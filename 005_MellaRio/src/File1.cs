/*
 * Writes a standalone XML part and defines a small format record. QueryTableWriter.WriteXml opens
 * a root element that declares the chart, drawingml and relationships namespaces, then writes
 * child elements whose text comes from a catalog taken from the workbook's chart default
 * properties. Dates are written only when later than DateTime.MinValue, and the integer label only
 * when the integer is nonzero. ColumnFormat holds a type string, a transparency value, a flag and
 * a load mode, and Matches tests a row and a transparency against the record.
 */
using System;
using System.Xml;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal class QueryTableWriter
{
	private WorkbookContext3 workbook;

	private WorkbookWriter2 convertor;

	/// <summary>
	/// The workbook is taken from the writer once, here, so WriteXml reads whatever workbook that
	/// writer exposed at construction.
	/// </summary>
	internal QueryTableWriter(WorkbookWriter2 book)
	{
		workbook = book.Workbook;
		convertor = book;
	}

	internal void WriteXml(XmlTextWriter writer)
	{
		// Passing true adds standalone="yes" to the XML declaration.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b("", 16));
		writer.WriteAttributeString("xmlns", "c", null, "http://schemas.openxmlformats.org/drawingml/2006/chart");
		writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
		writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
		// Every value written below comes from this one catalog instance.
		RecordCatalog documentPropertiesWrapper = workbook.ChartsDefaultProperties.GetCatalog();
		writer.WriteElementString(RecordTableEnumerator.b("", 16), documentPropertiesWrapper.ReadText12A());
		writer.WriteElementString(RecordTableEnumerator.b("", 16), documentPropertiesWrapper.ReadText18B());
		writer.WriteElementString(RecordTableEnumerator.b("", 16), documentPropertiesWrapper.ReadText18());
		writer.WriteElementString(RecordTableEnumerator.b("", 16), documentPropertiesWrapper.ReadText7());
		writer.WriteElementString(RecordTableEnumerator.b("", 16), documentPropertiesWrapper.ReadText12());
		writer.WriteElementString(RecordTableEnumerator.b("", 16), documentPropertiesWrapper.ReadTextValue());
		// DateTime.MinValue acts as "not set", so an unset date leaves out its whole element
		// rather than writing an empty one.
		if (documentPropertiesWrapper.ReadDate1() > DateTime.MinValue)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
			writer.WriteString(documentPropertiesWrapper.ReadDate1().ToString("0.######", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		if (documentPropertiesWrapper.ReadDate15() > DateTime.MinValue)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
			writer.WriteString(documentPropertiesWrapper.ReadDate15().ToString("0.######", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		if (documentPropertiesWrapper.ReadDate5() > DateTime.MinValue)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), null, RecordTableEnumerator.b("", 16));
			writer.WriteString(documentPropertiesWrapper.ReadDate5().ToString("0.######", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		writer.WriteElementString(RecordTableEnumerator.b("", 16), documentPropertiesWrapper.ReadText0());
		writer.WriteElementString(RecordTableEnumerator.b("", 16), documentPropertiesWrapper.ReadText8());
		writer.WriteElementString(RecordTableEnumerator.b("", 16), documentPropertiesWrapper.ReadText0A());
		// Zero is treated as absent, so no label element is written for it.
		if (documentPropertiesWrapper.ReadInt1() != 0)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 16), CodeTranslator.GetAltLabel(documentPropertiesWrapper.ReadInt1()));
		}
		// This closes the root element; WriteEndDocument then closes anything still open.
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output to the underlying stream, but the writer is not closed, so
		// the caller keeps ownership of it.
		writer.Flush();
	}
}

internal class ColumnFormat
{
	private string _type;

	private double _transparency;

	private bool _space;

	private LoadMode _loadMode;

	internal string Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}

	internal double Transparency
	{
		get
		{
			return _transparency;
		}
		set
		{
			_transparency = value;
		}
	}

	internal bool Space
	{
		get
		{
			return _space;
		}
		set
		{
			_space = value;
		}
	}

	internal LoadMode LoadMode
	{
		get
		{
			return _loadMode;
		}
		set
		{
			_loadMode = value;
		}
	}

	/// <summary>
	/// Only transparency and the flag are set here, and they are exactly what Matches compares; the
	/// type stays null and the load mode keeps its default.
	/// </summary>
	internal ColumnFormat(CellRow row, double transparency)
	{
		_transparency = transparency;
		_space = row.KnockOut;
	}

	internal ColumnFormat(RecordTable3 table, int index)
	{
		// The index is appended in invariant digits, so index 3 always gives the prefix followed
		// by "3", whatever the culture.
		_type = RecordTableEnumerator.b("", 8) + SpreadsheetTextHelper.IntToInvariantString(index);
		// For example, a PointWidth of 144 gives 2.0.
		_transparency = table.PointWidth / 72.0;
		_space = table.IsShown;
	}

	/// <summary>
	/// Leaves every field at its default, for callers that fill in the properties afterwards.
	/// </summary>
	internal ColumnFormat()
	{
	}

	/// <summary>
	/// Type and load mode are ignored, so two records that differ only in those still match.
	/// </summary>
	internal bool Matches(CellRow row, double transparency)
	{
		if (row.KnockOut != _space)
		{
			return false;
		}
		// double.Equals is an exact comparison, so values that differ by rounding do not match,
		// while NaN does match NaN, unlike with ==.
		if (!transparency.Equals(_transparency))
		{
			return false;
		}
		return true;
	}
}
