/// <summary>
/// Callback given a name and a System.IO.Stream, returning nothing.
/// </summary>
internal delegate void WriteEntryHandler(string name, System.IO.Stream stream);
