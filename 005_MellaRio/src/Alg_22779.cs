internal partial class ChartXmlWriter
{
	/// <summary>
	/// Workbook whose external links are written out. Both constructors set it, and every write
	/// method reads from it.
	/// </summary>
	private Workbook3 book;

	/// <summary>
	/// Only set by the constructor that takes a Workbook5; it stays null when the writer is built
	/// directly from a Workbook3.
	/// </summary>
	private Workbook5 parentBook;

	internal ChartXmlWriter(Workbook5 parent)
	{
		book = parent.Book;
		parentBook = parent;
	}

	internal ChartXmlWriter(Workbook3 source)
	{
		book = source;
	}

	/// <summary>
	/// Produces one standalone document with a single externalBook root. The root's attributes are
	/// written first, then each string in links.Items is copied as is, then one sheetData element
	/// is written for each item from GetItem(0) to GetItem(Count - 1).
	/// </summary>
	internal void WritePart(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement("externalBook");
		ItemList3 links = book.GetInnerBook().GetExternalLinks();
		string value;
		// The r:id attribute appears only when Prefix has at least one character, while
		// refreshError is written whenever Title is non-null, even if it is empty.
		if (links.Prefix != null && links.Prefix.Length > 0)
		{
			writer.WriteAttributeString("r:id", null, links.Prefix);
		}
		if (links.Title != null)
		{
			writer.WriteAttributeString("refreshError", null, links.Title);
		}
		for (int i = 0; i < links.Items.Count; i++)
		{
			value = (string)links.Items[i];
			// WriteRaw passes the text through without escaping. Once this content is written the
			// root's start tag is closed, so no attributes can be added after this loop.
			writer.WriteRaw(value);
		}
		for (int j = 0; j < links.Count; j++)
		{
			CellStyle3 item = links.GetItem(j);
			WriteSheetData(writer, item);
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output to the underlying stream but leaves the writer open for the
		// caller.
		writer.Flush();
	}

	/// <summary>
	/// Emits an externalSheetNames element named after the style's sheet, holding one
	/// externalSheetName child.
	/// </summary>
	private void WriteSheetNames(System.Xml.XmlTextWriter writer, CellStyle3 style)
	{
		string name = style.SheetName;
		writer.WriteStartElement("externalSheetNames");
		writer.WriteAttributeString("name", null, name);
		writer.WriteStartElement("externalSheetName");
		writer.WriteAttributeString("val", null, "");
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one sheetData element for a style. Integers and doubles go through ValueFormatter,
	/// and each boolean flag is written as "1" or "0".
	/// </summary>
	private void WriteSheetData(System.Xml.XmlTextWriter writer, CellStyle3 style)
	{
		FillFormat fill = style.Fill;
		writer.WriteStartElement("sheetData");
		writer.WriteAttributeString("sheetId", ValueFormatter.FormatInteger(style.SheetId));
		writer.WriteAttributeString("refreshError", style.ErrorText);
		writer.WriteAttributeString("refreshedDate", style.RefreshedDate);
		writer.WriteAttributeString("sheetId", style.SheetName);
		writer.WriteAttributeString("refreshError", style.Visible ? "1" : "0");
		writer.WriteAttributeString("refreshError", style.Locked ? "1" : "0");
		writer.WriteAttributeString("refreshError", style.Hidden ? "1" : "0");
		writer.WriteAttributeString("refreshError", style.Cached ? "1" : "0");
		writer.WriteAttributeString("refreshError", style.Refreshed ? "1" : "0");
		// The row child is written only when the style has a fill. Its Text and Reference
		// attributes are skipped when null or empty.
		if (fill != null)
		{
			writer.WriteStartElement("row");
			writer.WriteAttributeString("r", fill.Enabled ? "1" : "0");
			writer.WriteAttributeString("r", ValueFormatter.FormatInteger(fill.Index));
			writer.WriteAttributeString("r", ValueFormatter.FormatDouble(fill.Value));
			if (fill.Text != null && fill.Text.Length > 0)
			{
				writer.WriteAttributeString("r", fill.Text);
			}
			if (fill.Reference != null && fill.Reference.Length > 0)
			{
				writer.WriteAttributeString("r", fill.Reference);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
internal class ReferenceTables
{
	/// <summary>
	/// Filled once in the constructor from the inner book's standard width.
	/// </summary>
	internal double valueTable;

	internal Workbook3 Workbook;

	internal System.Collections.Hashtable Fonts;

	internal System.Collections.Hashtable NumberFormats;

	internal System.Collections.Hashtable Names;

	internal System.Collections.Hashtable Borders;

	internal System.Collections.Hashtable Styles;

	internal System.Collections.Hashtable Colors;

	internal System.Collections.Hashtable Fills;

	internal System.Collections.Hashtable Alignments;

	internal RecordTable Records;

	internal System.Collections.Hashtable Protections;

	internal System.Collections.Hashtable CellFormats;

	internal System.Collections.ArrayList Entries;

	internal StyleRegistry Registry;

	internal string DefaultText = "";

	internal System.Collections.Hashtable Extensions;

	/// <summary>
	/// Returns null for a name that is not registered. Otherwise the entry resolves itself against
	/// the whole Names table, so it can look up other names.
	/// </summary>
	internal string ResolveName(string name)
	{
		NameEntry2 entry = (NameEntry2)Names[name];
		if (entry == null)
		{
			return null;
		}
		return entry.Resolve(Names);
	}

	internal void AddName(string name, string formula, System.Collections.ArrayList tokens)
	{
		// Hashtable.Add throws ArgumentException if the name is already present, so each name can
		// be added only once.
		Names.Add(name, new NameEntry2(formula, tokens));
	}

	/// <summary>
	/// Every table starts empty here, so Names and the other tables are non-null before ResolveName
	/// or AddName can run.
	/// </summary>
	internal ReferenceTables(Workbook3 workbook)
	{
		Workbook = workbook;
		valueTable = Workbook.GetInnerBook().GetStandardWidth();
		Fonts = new System.Collections.Hashtable();
		NumberFormats = new System.Collections.Hashtable();
		Borders = new System.Collections.Hashtable();
		Names = new System.Collections.Hashtable();
		Colors = new System.Collections.Hashtable();
		Fills = new System.Collections.Hashtable();
		Alignments = new System.Collections.Hashtable();
		Protections = new System.Collections.Hashtable();
		Styles = new System.Collections.Hashtable();
		CellFormats = new System.Collections.Hashtable();
		Entries = new System.Collections.ArrayList();
		Registry = new StyleRegistry();
		Extensions = new System.Collections.Hashtable();
	}
}
