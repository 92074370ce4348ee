/// <summary>
/// Reads an XML element's child elements into a list of TabStop objects and writes them back as
/// children of one start element. ReadContent keeps only children with one local name and skips the
/// rest. The factory and adder delegates made in InitializeHandlers append to the same list, and
/// Paragraphs returns a copy of it. The list only exists after Reset runs, so Reset must come
/// before any method that reads or adds to it.
/// </summary>
internal class ParagraphListSerializer2 : XmlElementBase2 {
	private System.Collections.Generic.List<TabStop> tabStops;
	private TabStop.TabStopFactory createParagraphHandler;
	private TabStop.TabStopHandler addParagraphHandler;

	protected override void ReadContent(System.Xml.XmlReader reader) {
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		// An empty element has no children or end tag, so reading on would run into its siblings.
		if (reader.IsEmptyElement)
			return;
		bool skipped = false;
		while (true) {
			// After Skip the reader already stands on the next node, so Read is called again only
			// when EOF was reached.
			if (!skipped || reader.EOF) {
				if (!reader.Read())
					break;
			}
			// Stops at the end tag that matches the name saved on entry.
			if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == elementName)
				break;
			skipped = false;
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
				continue;
			string name = reader.LocalName;
			if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", 12)) {
				TabStop tabStop = new TabStop(reader);
				tabStops.Add(tabStop);
			} else {
				reader.Skip();
				skipped = true;
			}
		}
	}

	private void ReadAttributes(System.Xml.XmlReader reader) {
	}

	public ParagraphListSerializer2(System.Xml.XmlReader reader) : base(reader) {
	}

	public ParagraphListSerializer2() {
	}

	protected override void Reset() {
		tabStops = new System.Collections.Generic.List<TabStop>();
	}

	protected override void InitializeHandlers() {
		createParagraphHandler = new TabStop.TabStopFactory(CreateTabStop);
		addParagraphHandler = new TabStop.TabStopHandler(AddTabStop);
	}

	protected override void Finish() {
	}

	public override void WriteXml(string prefix, System.Xml.XmlWriter writer, string localName) {
		writer.WriteStartElement(prefix, localName, null);
		foreach (TabStop tabStop in tabStops) {
			tabStop.WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", 1));
		}
		writer.WriteEndElement();
	}

	public TabStop.TabStopFactory CreateParagraphHandler() {
		return createParagraphHandler;
	}

	public TabStop.TabStopHandler AddParagraphHandler() {
		return addParagraphHandler;
	}

	/// <summary>
	/// The new TabStop is already in the list when returned, so the caller fills it in place.
	/// </summary>
	private TabStop CreateTabStop() {
		TabStop tabStop = new TabStop();
		tabStops.Add(tabStop);
		return tabStop;
	}

	private void AddTabStop(TabStop tabStop) {
		tabStops.Add(tabStop);
	}

	/// <summary>
	/// ToArray gives a snapshot, so later additions do not appear in an array already handed out.
	/// </summary>
	public TabStop[] Paragraphs() {
		return tabStops.ToArray();
	}

	public delegate ParagraphListSerializer2 ParagraphListFactory();

	public delegate void ParagraphListHandler(ParagraphListSerializer2 value);

	public delegate void ParagraphListCallback(ParagraphListSerializer2 value);
}
