/// <summary>
/// Declares a single lookup that returns an int for a string and a bool.
/// </summary>
internal interface INameLookup
{
    int IndexOf(string A_0, bool A_1);
}
