/// <summary>
/// Builds an AnimationStep from a context and returns the ContentItem from its aage method.
/// </summary>
internal class PageLoader
{
	internal bool isLoaded;
	internal AnimationStep source;

	internal PageLoader(WorkbookContext context)
	{
		source = new AnimationStep(context);
	}

	internal ContentItem GetContentItem()
	{
		return source.aage();
	}
}
