/// <summary>
/// Delegate that takes an ArrayList of items plus a flag and returns an object.
/// </summary>
internal delegate object CellListHandler(System.Collections.ArrayList items, bool flag);
