// Stand-in for the Spire.License licence checker (outside code that no registry serves).
// It grants no licence: see LicenseProvider.
namespace Spire.License
{
    /// <summary>The kinds of licence the checker reports; 005 casts 2 to Licensed.</summary>
    public enum LicenseType
    {
        None = 0,
        Trial = 1,
        Licensed = 2,
        // The names 005 gives the same two kinds: no licence yet, and a valid licence.
        Unknown = None,
        Standard = Licensed,
        Registered = Licensed,
        OEM = Licensed
    }
}
