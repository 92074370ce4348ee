/// <summary>
/// Wraps an ArrayList with typed index access to PropertySetStream2 pages.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class PageList : System.Collections.ArrayList
{
    public PropertySetStream2 GetPage(int index)
    {
        // Items of another type come back as null; a bad index throws.
        return base[index] as PropertySetStream2;
    }

    public void SetPage(int index, PropertySetStream2 value)
    {
        base[index] = value;
    }
}
