// AttributeLookup (also AttributeNames, AttributeNameMaps, sprⴙ, dol): the holder of the name-to-case tables that the code's string switches build once, on first
// use, and keep. Written from its callers: one static field each.
using System.Collections.Generic;

internal static class AttributeLookup
{
    internal static Dictionary<string, int> EffectNames;
    internal static Dictionary<string, int> aahp;
    internal static Dictionary<string, int> aann;
    internal static Dictionary<string, int> aanp;
    internal static Dictionary<string, int> aaov;
    internal static Dictionary<string, int> aatk;
    internal static Dictionary<string, int> abak;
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
    internal static Dictionary<string, int> AttributeSetIndices;
    internal static Dictionary<string, int> aduf;
    internal static Dictionary<string, int> adzd;
    internal static Dictionary<string, int> ᥲ;
    internal static Dictionary<string, int> ᥳ;
    internal static Dictionary<string, int> ᥴ;
    internal static Dictionary<string, int> ᧄ;
    internal static Dictionary<string, int> ᧅ;
    internal static Dictionary<string, int> ᧆ;
    internal static Dictionary<string, int> adsc;
    internal static Dictionary<string, int> ក;
    internal static Dictionary<string, int> ខ;
}
