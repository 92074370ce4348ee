/*
 * Writes an XML document rooted at "externalLink" into a writer supplied by the caller, then
 * flushes it. WriteItems drives the output in a fixed order: namespace declarations, an "ext"
 * extension block, an "externalBook" block built from the fixed helpers, then one "cell" element
 * per entry in the workbook's item list. Each cell takes a descriptor from BuildShapeDescriptor,
 * which reads and advances the instance counter shapeIndex. Because of that counter, descriptor
 * numbering depends on how many items this instance has already written.
 */
using System.Xml;

internal partial class SpreadsheetPartWriter
{
	private PackageWriter2 package;

	private int totalCount;

	/// <summary>
	/// Starts at 1 and is never reset, so a second WriteItems call on the same instance continues
	/// numbering where the first stopped.
	/// </summary>
	private int shapeIndex = 1;

	internal SpreadsheetPartWriter(PackageWriter2 package)
	{
		this.package = package;
		totalCount = this.package.ahnd.afos().tfg();
	}

	/// <summary>
	/// Flush at the end pushes buffered output to the underlying stream; the caller still owns and
	/// closes the writer.
	/// </summary>
	internal void WriteItems(XmlTextWriter writer)
	{
		writer.WriteStartElement("externalLink");
		writer.WriteAttributeString("xmlns", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
		writer.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
		writer.WriteAttributeString("mc", "Ignorable", null, "xr16");
		WriteExtensionList(writer);
		WriteExternalBook(writer);
		ItemList2 items = package.Workbook.lpz().wix();
		// With an empty list the root holds only the ext and externalBook blocks; any entry that
		// is not a PictureShape throws InvalidCastException at the cast.
		for (int i = 0; i < items.Count; i++)
		{
			PictureShape externalName = (PictureShape)items.vza(i);
			WriteItem(writer, externalName);
		}
		writer.WriteEndElement();
		writer.Flush();
	}

	private void WriteExtensionList(XmlTextWriter writer)
	{
		writer.WriteStartElement("ext");
		writer.WriteAttributeString("uri", "{AE6E172B-9A14-4290-8FC5-930F96510C52}");
		writer.WriteStartElement("x15:externalReference");
		writer.WriteAttributeString("xmlns:x15", "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
		// Shares the id rId1 with the r:id attribute written on externalBook.
		writer.WriteAttributeString("id", "rId1");
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteExternalBook(XmlTextWriter writer)
	{
		writer.WriteStartElement("externalBook");
		writer.WriteAttributeString("r:id", "rId1");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteStartElement("sheetName");
		writer.WriteAttributeString("val", "");
		writer.WriteEndElement();
		WriteSheetDataSet(writer);
		writer.WriteStartElement("");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		WriteRowElement(writer, true);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Only the attribute written after "r" depends on flag: externalBook passes true and each
	/// item's cell passes false.
	/// </summary>
	private void WriteRowElement(XmlTextWriter writer, bool flag)
	{
		writer.WriteStartElement("row");
		writer.WriteAttributeString("r", "");
		if (flag)
		{
			writer.WriteAttributeString("", "");
		}
		else
		{
			writer.WriteAttributeString("", "");
		}
		writer.WriteEndElement();
	}

	private void WriteSheetDataSet(XmlTextWriter writer)
	{
		writer.WriteStartElement("sheetDataSet");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		WriteCell(writer, "");
		writer.WriteEndElement();
	}

	/// <summary>
	/// Emits an empty "c" element carrying only its reference.
	/// </summary>
	private void WriteCell(XmlTextWriter writer, string reference)
	{
		writer.WriteStartElement("c");
		writer.WriteAttributeString("r", reference);
		writer.WriteEndElement();
	}

	private void WriteItem(XmlTextWriter writer, PictureShape item)
	{
		writer.WriteStartElement("cell");
		writer.WriteAttributeString("r", item.ftg());
		writer.WriteAttributeString("t", "");
		// Built here because attributes must be written before the dataTable child is started.
		writer.WriteAttributeString("", BuildShapeDescriptor((DrawingShape)item));
		writer.WriteStartElement("dataTable");
		// Throws InvalidCastException if the stored object is not a string.
		string value = (string)package.LocalRelationships.kqx[item.ItemCount()];
		writer.WriteAttributeString("name", value);
		// Each of the four values is written only when positive, after scaling. For example, 0.5
		// becomes angw(32768.0), while 0 or a negative value omits that attribute.
		if (item.ftt().fqp() > 0.0)
		{
			writer.WriteAttributeString("v", CodeTranslator.angw(item.ftt().fqp() * 65536.0) + "");
		}
		if (item.ftt().fqr() > 0.0)
		{
			writer.WriteAttributeString("v", CodeTranslator.angw(item.ftt().fqr() * 65536.0) + "");
		}
		if (item.ftt().fqt() > 0.0)
		{
			writer.WriteAttributeString("", CodeTranslator.angw(item.ftt().fqt() * 65536.0) + "");
		}
		if (item.ftt().fqu() > 0.0)
		{
			writer.WriteAttributeString("v", CodeTranslator.angw(item.ftt().fqu() * 65536.0) + "");
		}
		writer.WriteEndElement();
		WriteRowElement(writer, false);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Joins layout, fill colour, pixel width and height (each passed through anil) and the current
	/// index, so every call uses up one index.
	/// </summary>
	private string BuildShapeDescriptor(DrawingShape shape)
	{
		string result = "" + shape.ResolveLayout() + "" + shape.ComputeFillColor() + "" + CodeTranslator.anil(shape.ComputeWidthPixels()) + "" + CodeTranslator.anil(shape.ComputeHeightPixels()) + "" + shapeIndex + "";
		shapeIndex++;
		return result;
	}
}
