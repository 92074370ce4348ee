/*
 * Layout box with a new default character format that accepts no children and lays out nothing.
 */
using System;

internal class UnsupportedTextElement : LayoutBox
{
    internal UnsupportedTextElement(Document2 document)
		: base(document, new CharacterFormat(document))
    {
	}
    internal override void AddChild(LayoutBox child)
    {
        // Any added child throws, so this box always stays a leaf.
        throw new NotSupportedException("Text element error.");
    }

    protected override void PerformLayout()
    {
    }
}
