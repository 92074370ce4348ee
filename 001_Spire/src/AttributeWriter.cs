internal class AttributeWriter : ElementBase2
{
    internal string primaryAttribute;
    internal string secondaryAttribute;
    internal string tertiaryAttribute;

    internal override void ReadAttributes(ElementNode A_0)
    {
        int num = 19;

        primaryAttribute = A_0.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "",
            Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
        secondaryAttribute = A_0.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", "");
        tertiaryAttribute = A_0.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", "");
        base.ReadAttributes(A_0);
    }

    internal override void WriteAttributes(ElementNode A_0)
    {
        int num = 18;

        A_0.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", primaryAttribute,
            Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
        A_0.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", secondaryAttribute, "");
        A_0.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), "", tertiaryAttribute, "");
        base.WriteAttributes(A_0);
    }

    public AttributeWriter()
    {
        int num = 10;
        primaryAttribute = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
        secondaryAttribute = "";
        tertiaryAttribute = "";
    }
}
