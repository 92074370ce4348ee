/*
 * Binds a part parser to its owning document. Its root reading is empty, so calling Run reads
 * nothing.
 */
using System.Xml;

internal partial class PartReader : PartParserBase
{
	internal PartReader(IPackage package, IEntry part, Document2 document) : base(package, part, document)
	{
		this.ownerDocument = document;
	}

	internal PartReader(XmlTextReader reader, Document2 document) : base(reader, document)
	{
		this.ownerDocument = document;
	}

	protected override void ReadRoot()
	{
	}

	public Document2 Document()
	{
		return this.ownerDocument;
	}
}
