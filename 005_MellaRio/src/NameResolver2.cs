/// <summary>
/// Maps a name string and a context string to a TimeUnit2 value.
/// </summary>
internal delegate TimeUnit2 NameResolver2(string name, string context);
