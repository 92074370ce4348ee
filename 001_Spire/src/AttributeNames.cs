using System.Collections.Generic;

// AttributeNames and AttributeNameMaps: written from their callers. The name -> index tables that the readers and
// writers (XmlNodeSerializer, Transform2D, ContentSerializer, AttributeSetElement, ...) build on first use to switch on
// an element's or attribute's local name; one field for each table, filled by its owner.
internal static class AttributeNames
{
    internal static Dictionary<string, int> ChoiceOneCreateNames;
    internal static Dictionary<string, int> ChoiceOneReadNames;
    internal static Dictionary<string, int> ChoiceOneWriteNames;
    internal static Dictionary<string, int> ContentCreateMap;
    internal static Dictionary<string, int> ContentReadMap;
    internal static Dictionary<string, int> ContentWriteMap;
    internal static Dictionary<string, int> LayoutAttributeIndex;
    internal static Dictionary<string, int> LayoutChildIndex;
    internal static Dictionary<string, int> LineFormatElements;
    internal static Dictionary<string, int> Transform2DMap;
    internal static Dictionary<string, int> adqg;
    internal static Dictionary<string, int> adrq;
    internal static Dictionary<string, int> adrr;
    internal static Dictionary<string, int> adrs;
    internal static Dictionary<string, int> aece;
    internal static Dictionary<string, int> aecf;
    internal static Dictionary<string, int> aecg;
}

internal static class AttributeNameMaps
{
    internal static Dictionary<string, int> AttributeSetIndices;
}
