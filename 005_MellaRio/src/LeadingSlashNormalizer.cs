/// <summary>
/// Prefixes a slash to non-empty paths lacking one; null, empty or already-slashed paths return
/// unchanged.
/// </summary>
internal class LeadingSlashNormalizer : PathNormalizer {
    public LeadingSlashNormalizer() {
    }

    public string Normalize(string path) {
        if (path == null) {
            return path;
        }
        if (path.Length <= 0) {
            return path;
        }
        if (path[0] == '/') {
            return path;
        }
        // For example, "a/b" becomes "/a/b".
        path = '/' + path;
        return path;
    }
}
