using System;

/// <summary>
/// Internal class for the search data with encoding.
/// </summary>
internal class ReplaceData : ICloneable
{

	#region Fields

	private string searchText;
	private string replaceText;
	private bool useUtf16Encoding;

	#endregion

	#region Constructor

	/// <summary>
	/// Default constructor.
	/// </summary>
	private ReplaceData()
	{ }

	/// <summary>
	/// Creates a ReplaceData instance with a specific search text and replace text.
	/// </summary>
	/// <param name="searchText">The search text.</param>
	/// <param name="replaceText">The replace text.</param>
	public ReplaceData(string searchText, string replaceText)
	{
		if (searchText == null)
			throw new ArgumentNullException("Search text");
		if (replaceText == null)
			throw new ArgumentNullException("Replace text");

		this.searchText = searchText;
		this.replaceText = replaceText;
	}

	/// <summary>
	/// Creates a ReplaceData instance with a specific search text, replace text and whether use UTF16 search encoding.
	/// </summary>
	/// <param name="searchText">The search text.</param>
	/// <param name="replaceText">The replace text.</param>
	/// <param name="encodedByUTF16">Determines whether use UTF16 search encoding.</param>
	public ReplaceData(string searchText, string replaceText, bool encodedByUTF16)
		: this(searchText, replaceText)
	{
		this.useUtf16Encoding = encodedByUTF16;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the search text.
	/// </summary>
	public string SearchText
	{
		get { return searchText; }
	}
	/// <summary>
	/// Gets the replace text.
	/// </summary>
	public string ReplaceText
	{
		get { return replaceText; }
	}
	/// <summary>
	/// Gets whether use UTF16 search encoding.
	/// </summary>
	public bool UseUtf16Encoding
	{
		get { return useUtf16Encoding; }
	}

	#endregion

	#region IClonable Members

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <returns>A new object that is a copy of this instance.</returns>
	public object Clone()
	{
		return this.MemberwiseClone();
	}
	#endregion
}
