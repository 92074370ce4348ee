/// <summary>
/// Carries three string values between an ElementNode's attributes and this object, alongside what
/// ElementBase2 handles. ReadAttributes fills them through the element's dcg lookups and
/// WriteAttributes passes them back through dcg, each handling its own three fields before calling
/// the base.
/// </summary>
internal class AttributeWriter : ElementBase2
{
    internal string primaryAttribute;
    internal string secondaryAttribute;
    internal string tertiaryAttribute;

    internal override void ReadAttributes(ElementNode element)
    {
        int num = 19;

        // Only this first lookup passes a non-empty third argument; the other two pass empty
        // strings.
        primaryAttribute = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "",
            Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
        secondaryAttribute = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", "");
        tertiaryAttribute = element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", "");
        base.ReadAttributes(element);
    }

    internal override void WriteAttributes(ElementNode element)
    {
        int num = 18;

        element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", primaryAttribute,
            Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
        element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", secondaryAttribute, "");
        element.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", tertiaryAttribute, "");
        base.WriteAttributes(element);
    }

    public AttributeWriter()
    {
        int num = 10;
        // These defaults let WriteAttributes run before any ReadAttributes: the first field gets a
        // looked-up string, the others stay empty.
        primaryAttribute = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
        secondaryAttribute = "";
        tertiaryAttribute = "";
    }
}
