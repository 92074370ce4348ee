// AttributeLookup: the holder of the name-to-case tables that the code's string switches build once, on first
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
}
