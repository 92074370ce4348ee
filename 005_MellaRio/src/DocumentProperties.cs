internal partial class DocumentProperties
{
	internal DocumentProperties()
	{
	}

	/// <summary>
	/// Priority starts at -1 until it is assigned.
	/// </summary>
	internal int Priority { get; set; } = -1;

	internal bool IsEnabled { get; set; }

	internal string Name { get; set; }

	internal string Title { get; set; }

	internal string Description { get; set; }

	internal string Category { get; set; }

	internal string Label { get; set; }
}
