/// <summary>
/// Each constructor sets ktw to FileFormat.ItemList, ignoring any format argument; the FileItem
/// overload also passes the source to kui.
/// </summary>
internal class ItemList5 : FileItem
{
	public ItemList5()
	{
		ktw = FileFormat.ItemList;
	}

	public ItemList5(FileFormat format)
	{
		ktw = FileFormat.ItemList;
	}

	internal ItemList5(FileItem source)
	{
		ktw = FileFormat.ItemList;
		kui(source);
	}
}
