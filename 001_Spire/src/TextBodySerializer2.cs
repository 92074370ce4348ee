/// <summary>
/// Reads an XML element that holds up to three optional parts, body properties, character
/// properties and a list style, and writes them back out. ReadContent builds each recognised child
/// straight from the reader and skips any other child. The factory and setter delegates made in
/// InitializeHandlers let other code create or replace the same fields, and the Current methods
/// return them. WriteXml emits only the parts that are set, in a fixed order, under its own start
/// element.
/// </summary>
internal class TextBodySerializer2 : XmlElementBase2 {
	private BodyProperties bodyProperties;
	private TextCharacterProperties textCharacterProperties;
	private FormatScheme2 listStyle;
	private BodyProperties.BodyPropertiesFactory createBodyPropertiesHandler;
	private BodyProperties.BodyPropertiesSetter setBodyPropertiesHandler;
	private TextCharacterProperties.TextCharacterPropertiesFactory createTextCharacterPropertiesHandler;
	private TextCharacterProperties.TextCharacterPropertiesSetter setTextCharacterPropertiesHandler;
	private FormatScheme2.ListStyleFactory createListStyleHandler;
	private FormatScheme2.ListStyleSetter setListStyleHandler;

	protected override void ReadContent(System.Xml.XmlReader reader) {
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		// An empty element has no children or end tag, so reading on would run into its siblings.
		if (reader.IsEmptyElement)
			return;
		bool skipped = false;
		while (true) {
			// After Skip the reader already stands on the next node, so Read is skipped that turn
			// unless EOF was reached.
			if (!skipped || reader.EOF) {
				if (!reader.Read())
					break;
			}
			// Stops at the end tag matching the name saved on entry.
			if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == elementName)
				break;
			skipped = false;
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
				continue;
			string name = reader.LocalName;
			// A repeated child of the same kind replaces the earlier object, so only the last one
			// is kept.
			if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", 6)) {
				bodyProperties = new BodyProperties(reader);
			} else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", 6)) {
				textCharacterProperties = new TextCharacterProperties(reader);
			} else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", 6)) {
				listStyle = new FormatScheme2(reader);
			} else {
				reader.Skip();
				skipped = true;
			}
		}
	}

	private void ReadAttributes(System.Xml.XmlReader reader) {
	}

	public TextBodySerializer2(System.Xml.XmlReader reader) : base(reader) {
	}

	public TextBodySerializer2() {
	}

	/// <summary>
	/// Reset clears nothing, so the three fields keep whatever they held.
	/// </summary>
	protected override void Reset() {
	}

	/// <summary>
	/// The public handler getters return null until this method has run.
	/// </summary>
	protected override void InitializeHandlers() {
		createBodyPropertiesHandler = new BodyProperties.BodyPropertiesFactory(CreateBodyProperties);
		setBodyPropertiesHandler = new BodyProperties.BodyPropertiesSetter(SetBodyProperties);
		createTextCharacterPropertiesHandler = new TextCharacterProperties.TextCharacterPropertiesFactory(CreateTextCharacterProperties);
		setTextCharacterPropertiesHandler = new TextCharacterProperties.TextCharacterPropertiesSetter(SetTextCharacterProperties);
		createListStyleHandler = new FormatScheme2.ListStyleFactory(CreateListStyle);
		setListStyleHandler = new FormatScheme2.ListStyleSetter(SetListStyle);
	}

	protected override void Finish() {
	}

	public override void WriteXml(string prefix, System.Xml.XmlWriter writer, string localName) {
		// The prefix argument is ignored; the element's prefix and namespace come from fixed
		// strings, and only localName is taken from the caller.
		writer.WriteStartElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), localName, Spire.Presentation.Collections.TextLineFormatCollection.b("", 12));
		// The extra attribute is written only when LookupPrefix finds no prefix in scope for the
		// looked-up namespace.
		if (writer.LookupPrefix(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12)) == null) {
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), null, Spire.Presentation.Collections.TextLineFormatCollection.b("", 12));
		}
		// Parts are written in the order body properties, character properties, list style, and a
		// null part is left out.
		if (bodyProperties != null) {
			bodyProperties.WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", 12));
		}
		if (textCharacterProperties != null) {
			textCharacterProperties.WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", 12));
		}
		if (listStyle != null) {
			listStyle.WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", 12));
		}
		writer.WriteEndElement();
	}

	public BodyProperties.BodyPropertiesFactory CreateBodyPropertiesHandler() {
		return createBodyPropertiesHandler;
	}

	public BodyProperties.BodyPropertiesSetter SetBodyPropertiesHandler() {
		return setBodyPropertiesHandler;
	}

	/// <summary>
	/// The factory refuses a second body properties object by throwing, while SetBodyProperties
	/// overwrites without any check.
	/// </summary>
	private BodyProperties CreateBodyProperties() {
		if (bodyProperties != null)
			throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7));
		bodyProperties = new BodyProperties();
		return bodyProperties;
	}

	private void SetBodyProperties(BodyProperties value) {
		bodyProperties = value;
	}

	public TextCharacterProperties.TextCharacterPropertiesFactory CreateTextCharacterPropertiesHandler() {
		return createTextCharacterPropertiesHandler;
	}

	public TextCharacterProperties.TextCharacterPropertiesSetter SetTextCharacterPropertiesHandler() {
		return setTextCharacterPropertiesHandler;
	}

	/// <summary>
	/// As with body properties, creating a second object throws, while the setter below replaces it
	/// freely.
	/// </summary>
	private TextCharacterProperties CreateTextCharacterProperties() {
		if (textCharacterProperties != null)
			throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19));
		textCharacterProperties = new TextCharacterProperties();
		return textCharacterProperties;
	}

	private void SetTextCharacterProperties(TextCharacterProperties value) {
		textCharacterProperties = value;
	}

	public FormatScheme2.ListStyleFactory CreateListStyleHandler() {
		return createListStyleHandler;
	}

	public FormatScheme2.ListStyleSetter SetListStyleHandler() {
		return setListStyleHandler;
	}

	/// <summary>
	/// The same one-time creation rule applies to the list style.
	/// </summary>
	private FormatScheme2 CreateListStyle() {
		if (listStyle != null)
			throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
		listStyle = new FormatScheme2();
		return listStyle;
	}

	private void SetListStyle(FormatScheme2 value) {
		listStyle = value;
	}

	/// <summary>
	/// Each Current method returns null when that part was never read, created or set.
	/// </summary>
	public BodyProperties CurrentBodyProperties() {
		return bodyProperties;
	}

	public TextCharacterProperties CurrentTextCharacterProperties() {
		return textCharacterProperties;
	}

	public FormatScheme2 CurrentListStyle() {
		return listStyle;
	}

	public delegate TextBodySerializer2 TextBodyFactory();

	public delegate void TextBodyHandler(TextBodySerializer2 value);

	public delegate void TextBodyCallback(TextBodySerializer2 value);
}
