internal partial class DocumentProperties
{
	internal string Title;

	internal string Author;

	internal string Subject;

	internal string Keywords;
}
