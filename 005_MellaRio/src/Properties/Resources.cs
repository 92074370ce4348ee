namespace Properties
{
	/// <summary>The part's string resources that the code names and no resource file holds; each gives its plain message.</summary>
	internal static class Resources
	{
		/// <summary>FontRecord.CopyTo's message when the record to copy to is no FontRecord.</summary>
		internal static string FontMismatch
		{
			get { return "The record to copy to must be a FontRecord."; }
		}
	}
}
