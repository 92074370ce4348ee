// AttributeValue: one level of a text style as the document resolves it: its character settings and its paragraph
// format. A new value holds empty ones; the style resolution (PresentationDocument) fills them in or replaces them
// with clones of the record entry it reads from.
internal class AttributeValue
{
    internal ShapeSettings Settings { get; set; } = new ShapeSettings();

    internal ShapeFormat3 Format { get; set; } = new ShapeFormat3();
}
