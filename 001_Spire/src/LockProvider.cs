// LockProvider: the one process-wide lock object under which GDI+ text measurement and some drawing steps run, so
// that they do not run at the same time on several threads. Its callers ask for it as rek, GetLock, SyncRoot,
// GetSyncRoot and ᜀ; GraphicsLock is this class under another name (src/GlobalUsings.cs).
internal static class LockProvider
{
    private static readonly object syncRoot = new object();

    internal static object rek() => syncRoot;
    internal static object GetLock() => syncRoot;
    internal static object SyncRoot() => syncRoot;
    internal static object GetSyncRoot() => syncRoot;
    internal static object ᜀ() => syncRoot;
}
