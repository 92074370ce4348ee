internal partial class DocumentProperties2
{
	internal CacheItem Item;
	/// <summary>
	/// Each string defaults to null until assigned.
	/// </summary>
	internal string Title;
	internal string Author;
	internal string Subject;
	internal string Keywords;
	internal string Comments;
}
