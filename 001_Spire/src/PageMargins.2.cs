using System;
using System.Linq;
using Spire.Presentation.Collections;

/// <summary>
/// Holds four margin values that are stored together in one attribute.
/// </summary>
internal partial class PageMargins
{
	#region Fields
	protected int Left;

	protected int upValue;

	protected int rightValue;

	protected int downValue;

	protected string prefix;

	protected string nameSpaceUri;

	#endregion


	#region Constructors
	/// <summary>
	/// Initializes a new instance of the PageMargins class.
	/// </summary>
	public PageMargins()
	{
		int num = 9;
		prefix = TextLineFormatCollection.b("", num);
		nameSpaceUri = TextLineFormatCollection.b("", num);
	}

	/// <summary>
	/// Initializes a new instance of the PageMargins class.
	/// </summary>
	/// <param name="element"></param>
	public PageMargins(DocumentNode element)
	{
		int num = 12;
		prefix = TextLineFormatCollection.b("", num);
		nameSpaceUri = TextLineFormatCollection.b("", num);

		if (element != null)
		{
			Load(element);
		}
	}

	/// <summary>
	/// Reads the margin values from the element.
	/// </summary>
	/// <param name="element"></param>
	internal void Load(DocumentNode element)
	{
		if (element != null)
		{
			String rectangle;

			string[] rectanglles;

			rectangle = element.drr(prefix, nameSpaceUri, "");

			if (rectangle != "")
			{
				rectanglles = rectangle.Split(' ');

				Left = Convert.ToInt32(rectanglles[0]);

				upValue = Convert.ToInt32(rectanglles[1]);

				rightValue = Convert.ToInt32(rectanglles[2]);

				downValue = Convert.ToInt32(rectanglles[3]);
			}
		}
	}

	/// <summary>
	/// Writes the margin values to the element.
	/// </summary>
	internal void Save(DocumentNode element)
	{
		string value;

		string format = TextLineFormatCollection.b("", 16);

		if (Left.ToString() != ""
			&& upValue.ToString() != ""
			&& rightValue.ToString() != ""
			&& downValue.ToString() != "")
		{
			value = string.Format(format, Left, upValue, rightValue, downValue);

			element.SetAttribute(prefix, nameSpaceUri, value);
		}
	}

	public int LeftMargin
	{
		get
		{
			return Left;
		}
		set
		{
			Left = value;
		}
	}

	public int TopMargin
	{
		get
		{
			return upValue;
		}
		set
		{
			upValue = value;
		}
	}

	public int RightMargin
	{
		get
		{
			return rightValue;
		}
		set
		{
			rightValue = value;
		}
	}

	public int BottomMargin
	{
		get
		{
			return downValue;
		}
		set
		{
			downValue = value;
		}
	}

	#endregion
}
