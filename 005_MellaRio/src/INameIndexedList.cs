/*
 * List that returns its items by position or by name and also reports its names, count and
 * read-only flag, and can be cleared.
 */
using System.Reflection;

[DefaultMember("Item")]
internal interface INameIndexedList
{
    // Methods
    string[] GetNames();
    int GetCount();
    void Clear();
    object GetItemAt(int index);
    object GetItemByName(string name);
    bool GetIsReadOnly();
}
