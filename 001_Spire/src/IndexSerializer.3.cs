/*
 * Keeps one integer, Index, as an attribute of a child element whose name is set once in the
 * static constructor; ReadIndex reads it, passing 0 as the default, and WriteIndex creates the
 * child if needed.
 */
using System;
using Spire.Presentation.Collections;

internal partial class IndexSerializer {

    static IndexSerializer() {
        ElementName = AnimationEffectCollection.GetString("", 4);
    }

    internal int Index;

    internal static String ElementName;

    internal void ReadIndex(ElementNode node) {
        ElementNode tagEle = node.SelectChild(ElementName, node.NamespaceURI);
        Index = tagEle.GetIntAttribute(AnimationEffectCollection.GetString("", 9), "", 0);
    }

    internal void WriteIndex(ElementNode node) {
        ElementNode tagEle = node.GetOrCreateChild(ElementName, node.NamespaceURI);
        tagEle.SetIntAttribute(AnimationEffectCollection.GetString("", 8), "", Index);
    }
}
