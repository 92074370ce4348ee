using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;


/// <summary>
/// This class is used to manipulate a rich text string associated with a cell or chart value.
/// </summary>
internal class RichTextStringArray : RichTextString
{
	#region Fields
	sprὪ owner;
	#endregion
			
	#region Constructors

	// Creates a instance of RichTextStringArray.
	internal RichTextStringArray(ParentContainer workbook, object parent) : base(workbook, parent)
	{
		FindOwner(parent);
	}
	
	#endregion

	#region Methods

	private void FindOwner(object parent)
	{
		owner = FindParent(parent, typeof(sprὪ)) as sprὪ;
		if (owner == null)
		{
			throw new ArgumentOutOfRangeException("parent", "parent");
		}
	}
	#endregion
	
	#region RichTextStringArray implementation
	/// <summary>
	/// Gets the rich text according to the index
	/// </summary>
	public IRichTextString this[int index]
	{
		get { return owner.ᜂ(index).RichText; }
	}

	/// <summary>
	/// Gets the items count
	/// </summary>
	public int RunCount
	{
		get { return owner.ᜯ(); }
	}

	public void SetFont(int firstIndex, int lastIndex, IFont font)
	{
		for (int i = 0, len = RunCount; i < len; ++i)
			((RichTextString)this[i]).SetRichTextFont(firstIndex, lastIndex, font);
	}

	public void ResetFormatting()
	{
		for (int i = 0, len = RunCount; i < len; ++i)
			this[i].ClearFormatting();
	}

	public void Append2(string text, IFont font)
	{
		for (int i = 0, len = RunCount; i < len; ++i)
			this[i].Append(text, font);
	}

	public void Clear2()
	{
		for (int i = 0, len = RunCount; i < len; ++i)
			this[i].Clear();
	}

	#endregion

	#region RichTextString overloads

	/// <summary>
	/// Gets or sets a string representation of the rich text.
	/// </summary>
	public string PlainText
	{
		get
		{
			string first = null;
			int len = RunCount;
			if (len == 0)
				return null;
			first = this[0].Text;
			for (int i = 1; i < len; ++i)
			{
				if (first != this[i].Text)
					return null;
			}
			return first;
		}
		set
		{
			for (int i = 0, len = RunCount; i < len; ++i)
				this[i].Text = value;
		}
	}

	/// <summary>
	/// Gets a string representation of rich text.
	/// </summary>
	/// <value>A string representation of rich text.</value>
	public string RtfMarkup
	{
		get
		{
			string first = null;
			int len = RunCount;
			if (len == 0)
				return null;
			first = this[0].RtfText;
			for (int i = 1; i < len; ++i)
			{
				if (first != this[i].RtfText)
					return null;
			}
			return first;
		}
	}

	/// <summary>
	/// Gets true whether the rich text string is formatted, otherwise false.
	/// </summary>
	public bool HasFormatting
	{
		get
		{
			bool first = false;
			int len = RunCount;
			if (len == 0)
				return false;
			first = this[0].IsFormatted;
			for (int i = 1; i < len; ++i)
			{
				if (first != this[i].IsFormatted)
					return false;
			}
			return first;
		}
	}
    #endregion

    public void ResetState()
    {

    }

    public void Commit()
    {

    }
}
