/*
 * Writes the active sheet's cells as an XML document with one element per cell. WriteSheet opens
 * the document and root, skips blank and hidden cells and those failing a name check, and passes
 * each remaining cell to WriteField with a running column number. WriteField writes the cell's
 * attributes, picks a type label from the cell type, and has PackageData wrap the escaped value in
 * a child element. The writer is flushed but not closed, so the caller keeps it.
 */
using System;
using System.Xml;
using System.Globalization;

internal partial class SheetWriter2
{

	#region Fields				
	private Workbook2 _wb;
	private PackageWriter _owner;

	#endregion

	#region Init
	internal SheetWriter2(PackageWriter owner)
	{
		_wb = owner.Workbook;
		_owner = owner;
	}
	#endregion

	internal void WriteSheet(XmlTextWriter writer)
	{
		writer.WriteStartDocument(true);
		writer.WriteStartElement("");
		writer.WriteAttributeString("", null, "");
		writer.WriteAttributeString("", "", null, "");

		CellFactory cells = _wb.GetSheets().GetActive();

		// Numbering starts at 2 and grows only for written cells, so skipped cells leave no gaps.
		int index = 2;
		for (int i = 0; i < cells.GetCount(); i++)
		{
			CellRecord cell = cells.GetItem(i);
			if (cell.GetCellType() == CellType2.Blank)
			{
				continue;
			}
			if (cell.GetName().ToUpper() == "")
			{
				continue;
			}
			if (cell.IsHidden())
			{
				continue;
			}
			WriteField(writer, cell, index++);
		}

		//close the root element
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	private void WriteField(XmlTextWriter writer, CellRecord field, int col)
	{
		string colName;
		string value;
		DateTime tdtmp;
		long l;
		writer.WriteStartElement("");

		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", ValueConverter2.FormatInt(col));
		writer.WriteAttributeString("", field.GetName());
		if (field.HasFormula())
		{
			writer.WriteAttributeString("", field.GetFormula());
		}

		// Text cells keep the "String" label; types without a case also leave value null.
		colName = "String";
		value = null;
		switch (field.GetCellType())
		{
			case CellType2.Boolean:
				colName = "";
				if (field.GetBoolean())
					value = "";
				else
					value = "";
				break;
			case CellType2.DateTime:
				colName = "DateTime";
				tdtmp = (DateTime)field.GetValue();
				// The "s" pattern with invariant culture gives a sortable ISO 8601 form that does
				// not depend on locale.
				value = tdtmp.ToString("s", CultureInfo.InvariantCulture);
				break;
			case CellType2.Double:
				colName = "Double";
				value = field.ToString();
				break;
			case CellType2.Int32:
				l = field.GetInt64();
				// A value equal to or above int.MaxValue keeps the "String" label, so 2147483647
				// is not labelled Int32.
				if (l < int.MaxValue)
				{
					colName = "Int32";
				}
				value = field.ToString();
				break;
			case CellType2.Text:
				value = field.ToString();
				break;
		}

		PackageData(writer, colName, value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Wraps the value in an element named after its data type.
	/// </summary>
	/// <param name="colName">Data type</param>
	/// <param name="value">Data</param>
	private void PackageData(XmlTextWriter writer, string colName, string value)
	{
		writer.WriteStartElement("" + colName);
		writer.WriteString(ValueConverter2.EscapeText(value));
		writer.WriteEndElement();
	}
}
