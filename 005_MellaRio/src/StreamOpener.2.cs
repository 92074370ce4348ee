/// <summary>
/// Callback that takes a name and returns a System.IO.Stream for it.
/// </summary>
internal delegate System.IO.Stream StreamOpener(string name);
