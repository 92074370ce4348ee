/*
 * Reads one XML part and names it from its root element. Namespace declarations found on the root
 * are registered under that name in the document's namespace table.
 */
using System.IO;
using System.Xml;

internal partial class PropertiesPartReader : PartReaderBase
{
	internal PropertiesPartReader(Stream stream, IEntry part, Document2 document) : base(stream, document)
	{
		this.partName = string.Empty;
		this.part = part;
	}

	/// <summary>
	/// This constructor leaves the part entry unset, so Part() returns null until a value is
	/// assigned.
	/// </summary>
	internal PropertiesPartReader(XmlTextReader reader, Document2 document) : base(reader, document)
	{
		this.partName = string.Empty;
	}

	/// <summary>
	/// The custom and extended property namespaces map to fixed names, an "hdr" element maps to
	/// "headerfooter", and any other root uses its local name. The attribute loop leaves the reader
	/// on the last attribute.
	/// </summary>
	private void ReadNamespaces(XmlReader reader)
	{
		string namespaceURI = reader.NamespaceURI;
		if (namespaceURI == "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties")
		{
			this.partName = "custProperties";
		}
		else if (namespaceURI == "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties")
		{
			this.partName = "appProperties";
		}
		else if (reader.LocalName == "hdr")
		{
			this.partName = "headerfooter";
		}
		else
		{
			this.partName = reader.LocalName;
		}
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			// Both xmlns-prefixed declarations and attributes named "uri" are recorded under the
			// current part name.
			if (reader.Prefix == "xmlns" || reader.LocalName == "uri")
			{
				this.document.NamespaceTable().Add(this.partName, reader.LocalName, reader.Value);
			}
			// An xml:space attribute set to "preserve" switches on whitespace preservation for
			// this part.
			if (reader.LocalName == "space" && reader.Value == "preserve")
			{
				this.SetPreserveSpace(true);
			}
		}
	}

	protected override ReadResult2 ReadRoot()
	{
		return ReaderHelper.ParseRoot(base.GetReader());
	}

	internal IEntry Part()
	{
		return this.part;
	}

	internal void Part(IEntry value)
	{
		this.part = value;
	}
}
