/*
 * Exposes two string attributes of a document element, Label and Title, which are both kept in the
 * LabelNamespace namespace. They are read with an empty-string fallback and written with
 * SetAttribute.
 */
using System.Xml;
using Spire.Presentation.Collections;

/// <summary>
/// Element with a label and a title attribute.
/// </summary>
internal class TextAttributes : DocumentNode
{
	#region Fields
	internal readonly static string AltNamespace;

	internal readonly static string LabelNamespace;

	#endregion


	#region Constructors
	/// <summary>
	/// Initializes a new instance of the TextAttributes class.
	/// </summary>
	public TextAttributes(string prefix, string localName, string nsURI, XmlDocument doc)
		: base(prefix, localName, nsURI, doc)
	{
	}

	#endregion


	#region Properties
	public string Label
	{
		get
		{
			return drr(TextLineFormatCollection.b("", 13), LabelNamespace, "");
		}
		set
		{
			SetAttribute(TextLineFormatCollection.b("", 4), LabelNamespace, value);
		}
	}

	public string Title
	{
		get
		{
			return drr(TextLineFormatCollection.b("", 15), LabelNamespace, "");
		}
		set
		{
			SetAttribute(TextLineFormatCollection.b("", 18), LabelNamespace, value);
		}
	}
	#endregion
	/// <summary>
	/// Both namespace strings are filled once, before any instance's Label or Title can be used.
	/// </summary>
	static TextAttributes()
	{
		int num = 19;
		AltNamespace = TextLineFormatCollection.b("", num);
		LabelNamespace = TextLineFormatCollection.b("", num);
	}

}
