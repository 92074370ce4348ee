/*
 * Holds four localised descriptive strings for a diagram style, each initialised by the same
 * DecodeString call.
 */
using Spire.Presentation.Collections;

internal class LocalizedNames : DiagramStyleBase
{
    internal string Title = TextLineFormatCollection.DecodeString("", 17);

    internal string Author = TextLineFormatCollection.DecodeString("", 17);

    internal string Description = TextLineFormatCollection.DecodeString("", 17);

    internal string Category = TextLineFormatCollection.DecodeString("", 17);
}
