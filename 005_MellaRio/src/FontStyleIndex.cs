using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Stores the entries of one font by font style.
/// </summary>
class FontStyleIndex
{
	#region Fields

	private readonly string m_strName;
	private readonly Hashtable m_arrTable;

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="FontStyleIndex"/> class.
	/// </summary>
	/// <param name="aName">Name of the font.</param>
	internal FontStyleIndex(string aName)
	{
		m_strName = aName;
		m_arrTable = new Hashtable();
	}

	#endregion Constructors

	#region Properties

	/// <summary>
	/// Gets the name of the font.
	/// </summary>
	/// <value>The name of the font.</value>
	internal string FontName
	{
		get { return m_strName; }
	}

	internal int EntryCount
	{
		get
		{
			return m_arrTable.Count;
		}
	}

	#endregion Properties

	#region Methods

	internal void AddEntry(FontEntry glyphType)
	{
		if (glyphType == null)
			throw new NullReferenceException("glyphType");

		m_arrTable[glyphType.FontIndex] = glyphType;
	}

	internal FontEntry FindEntry(FontStyle glyph, bool style)
	{
		FontEntry retVal = (FontEntry)m_arrTable[glyph];
		if (retVal != null)
			return retVal;

		if (style)
			return null;

		retVal = (FontEntry)m_arrTable[glyph & ~FontStyle.Underline];
		if (retVal != null)
			return retVal;

		retVal = (FontEntry)m_arrTable[glyph & ~FontStyle.Strikeout];
		if (retVal != null)
			return retVal;

		retVal = (FontEntry)m_arrTable[glyph & ~FontStyle.Italic];
		if (retVal != null)
			return retVal;

		retVal = (FontEntry)m_arrTable[glyph & ~FontStyle.Bold];
		if (retVal != null)
			return retVal;

		retVal = (FontEntry)m_arrTable[FontStyle.Bold];
		if (retVal != null)
			return retVal;

		retVal = (FontEntry)m_arrTable[FontStyle.Italic];
		if (retVal != null)
			return retVal;

		return (FontEntry)m_arrTable[FontStyle.Regular];
	}

	#endregion
}
