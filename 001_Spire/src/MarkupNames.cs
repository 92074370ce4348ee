/*
 * Declares MarkupNames as a partial class with an empty public parameterless constructor.
 */
using Spire.Presentation.Collections;

internal partial class MarkupNames
{
    public MarkupNames()
    {
    }
}
